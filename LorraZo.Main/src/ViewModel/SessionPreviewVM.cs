/*
 * Shows a read-only preview of one stored training session for a patient. It loads the session
 * record by ID, builds one item view model per stored training item grouped by stage, and exposes
 * name, state, column headers and sequence-sorted item lists to the view. All loading happens in
 * the constructor through short-lived units of work, and nothing reloads afterwards. Edit and
 * cancel requests go back to the parent TrainingProgramCreationViewModel, the edit request
 * carrying the session ID. Disposal disposes every item view model the preview created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using LorraZo.Common.HelperFunctions;
using LorraZo.Model;
using LorraZo.DataAccess;
using LorraZo.StringResource;
using LorraZo.Business;
using LorraZo.Controller;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Passed as the owning container (this) to every item view model it creates.
    /// </summary>
    public class SessionPreviewVM : ViewModelBase, IContainerTrainingItem, ISessionDetail
    {
        #region private members
        /// <summary>
        /// Handed to each item view model built in InitialiseTrainingItems.
        /// </summary>
        private int _patientID;
        /// <summary>
        /// Loaded once in the constructor; name, sequence number, fixed order and state are all
        /// read from it on demand.
        /// </summary>
        private Training _session;
        /// <summary>
        /// Kept unsorted; the public list properties return copies ordered by SeqNr.
        /// </summary>
        protected List<TrainItemViewModelBase> _warmupItems;
        protected List<TrainItemViewModelBase> _trainingItems;
        protected List<TrainItemViewModelBase> _cooldownItems;

        // command
        RelayCommand _editPreviewCommand;
        RelayCommand _cancelPreviewCommand;

        // Parent
        TrainingProgramCreationViewModel _parent;
        #endregion    

        /// <summary>
        /// The lists are created before initialisation, so that when no session is found the list
        /// and visibility properties still see empty lists.
        /// </summary>
        public SessionPreviewVM(TrainingProgramCreationViewModel parent, int trainingID, int patientID)
        {
            _parent = parent;
            _patientID = patientID;

            // collect basic info
            using (DataAccess.Repositories.UnitOfWork _unitOfWork = new DataAccess.Repositories.UnitOfWork())
            {
                _session = _unitOfWork.Trainings.GetByPrimaryKey(trainingID);
            }

            _warmupItems = new List<TrainItemViewModelBase>();
            _trainingItems = new List<TrainItemViewModelBase>();
            _cooldownItems = new List<TrainItemViewModelBase>();
            
            #region initialise training items
            InitialiseTrainingItems(_session);
            #endregion
        }
        /// <summary>
        /// Rebuilds the three stage lists from the session's ordered stored items. It returns
        /// without touching the lists when the session is null, and leaves them empty when the
        /// repository returns no item list. Every stored item with a supported series type is
        /// shown; there is no gym check here.
        /// </summary>
        private void InitialiseTrainingItems(Training session)
        {
            if (session == null)
                return;

            // collect training items
            this._warmupItems = new List<TrainItemViewModelBase>();
            this._trainingItems = new List<TrainItemViewModelBase>();
            this._cooldownItems = new List<TrainItemViewModelBase>();

            List<ITrainingItem> infoTrainingItems;
            using (var _unitOfWork = new DataAccess.Repositories.UnitOfWork())
            {
                infoTrainingItems = _unitOfWork.Trainings.GetOrderedTrainItems(session.TrainingID);
            }
            if (infoTrainingItems == null)
                return;

            foreach (ITrainingItem trainingItem2 in infoTrainingItems)
            {
                TrainItemViewModelBase item;
                Model.Enums.SeriesType seriesType;
                using (var _unitOfWork = new DataAccess.Repositories.UnitOfWork())
                {
                    // The series type comes from the machines repository, with one unit of work
                    // opened per item.
                    seriesType = _unitOfWork.Machines.GetSeriesTypeFromExercise(trainingItem2.ExerciseID);
                }
                switch (seriesType)
                {
                    case Model.Enums.SeriesType.SERIES_STRENGTH: item = new StrengthTrainItemViewModel(this, trainingItem2, _patientID); break;
                    case Model.Enums.SeriesType.SERIES_CARDIO: item = new CardioTrainItemViewModel(this, trainingItem2, _patientID); break;
                    case Model.Enums.SeriesType.SERIES_MILL: item = new MillTrainItemViewModel(this, trainingItem2, _patientID); break;
                    case Model.Enums.SeriesType.SERIES_MOTION: item = new MotionTrainItemViewModel(this, trainingItem2, _patientID); break;
                    // Unsupported series types give null and are left out of the preview.
                    default: item = null; break;
                }
                if (item != null)
                {
                    switch (trainingItem2.TrainingStageIDEnum)
                    {
                        case Model.Enums.TrainStage.WARMING_UP: this._warmupItems.Add(item); break;
                        case Model.Enums.TrainStage.TRAIN_POWER: this._trainingItems.Add(item); break;
                        case Model.Enums.TrainStage.COOLING_DOWN: this._cooldownItems.Add(item); break;
                        // An unrecognised stage is shown under the main training.
                        default: this._trainingItems.Add(item); break;
                    }
                }
            }
        }

        public string Name
        {
            get { return _session.Name; }
        }
        public bool FixedOrderSelected
        {
            // Fixed order is only reported when the main stage has at least two items. For
            // example, FixedOrder 1 with a single main item gives false.
            get { return _trainingItems.Count > 1 && _session.FixedOrder != 0; }
        }
        public List<TrainItemViewModelBase> WarmupItems
        {
            // Each read builds a new list sorted by SeqNr, so callers cannot change the internal
            // list. LINQ ordering is stable, so equal numbers keep their stored order.
            get { return (from i in this._warmupItems orderby i.SeqNr select i).ToList(); }
        }
        public List<TrainItemViewModelBase> TrainingItems
        {
            get { return (from i in this._trainingItems orderby i.SeqNr select i).ToList(); }
        }
        public List<TrainItemViewModelBase> CooldownItems
        {
            get { return (from i in this._cooldownItems orderby i.SeqNr select i).ToList(); }
        }
        public bool WarmupItemsVisible
        {
            get { return this._warmupItems.Count > 0; }
        }
        public bool TrainingItemsVisible
        {
            get { return this._trainingItems.Count > 0; }
        }
        public bool CooldownItemsVisible
        {
            get { return this._cooldownItems.Count > 0; }
        }
        /// <summary>
        /// Session editable only while new and part of the active training program.
        /// </summary>
        public bool IsSessionEditable
        {
            get { return this.TrainingStateEnum == Model.Enums.ActivityState.Initial && _parent.IsThisActiveTrainingProgram; } 
        }
        public string ExerciseHeader
        {
            get { return Strings.Label_Exercise; }
        }
        public string SeriesCountHeader
        {
            get { return "# " + Strings.Label_Series; }
        }
        public string TotalQ2Header
        {
            get { return Strings.Quantity_Total; }
        }
        public string ProgressionHeader
        {
            get { return "% Progression"; }
        }
        public int SeqNr
        {
            get { return _session.SeqNr; }
        }
        public string TrainingState
        {
            get
            {
                // Converts the stored state ID to the enum and then to display text;
                // TrainingStateEnum does the same conversion without the text.
                Model.Enums.ActivityState activityState = Model.ActivityState.Convert(_session.ActivityStateID);
                return StringLibrary.GetTrainingActivityState(activityState);
            }
        }
        public Model.Enums.ActivityState TrainingStateEnum
        {
            get { return Model.ActivityState.Convert(_session.ActivityStateID); }
        }

        #region commands
        public ICommand EditPreviewCommand
        {
            get
            {
                if (_editPreviewCommand == null)
                _editPreviewCommand = new RelayCommand(param => this.EditPreview());
                return _editPreviewCommand;
            }
        }
        public ICommand CancelPreviewCommand
        {
            get
            {
                if (_cancelPreviewCommand == null)
                _cancelPreviewCommand = new RelayCommand(param => this.CancelPreview());
                return _cancelPreviewCommand;
            }
        }
        #endregion

        #region command actions
        private void EditPreview()
        {
            // Only passes the session ID on; the preview itself never changes the session.
            this._parent.OnPreviewEditRequest(_session.TrainingID);
        }
        private void CancelPreview()
        {
            this._parent.OnPreviewCancelRequest();
        }
        #endregion

        #region IDisposable overloads
        private bool disposed = false;

        /// <summary>
        /// Disposes the item view models only on explicit disposal, and the disposed flag makes
        /// repeated calls do nothing. If disposing an item throws, the exception is logged and the
        /// flag stays false, so a later call tries again. The base disposal runs in every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        if (_warmupItems != null)
                        {
                            foreach (TrainItemViewModelBase item in _warmupItems)
                            {
                                if (item != null)
                                    if (item != null) item.Dispose();
                            }
                        }

                        if (this._trainingItems != null)
                        {
                            foreach (TrainItemViewModelBase item in this._trainingItems)
                            {
                                if (item != null)
                                    if (item != null) item.Dispose();
                            }
                        }

                        if (this._cooldownItems != null)
                        {
                            foreach (TrainItemViewModelBase item in this._cooldownItems)
                            {
                                if (item != null)
                                    if (item != null) item.Dispose();
                            }
                        }
                    }

                    // Reached only when all three lists were processed without an exception.
                    disposed = true;
                }
                catch (Exception e)
                {
                    Logger.ErrorLogFile.LogException(e);
                }
                finally
                {
                    // Runs even when item disposal threw, so the base class is always disposed on
                    // the first call.
                    base.Dispose(disposing);
                }
            }
        }
        #endregion
    }
}
