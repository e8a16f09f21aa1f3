/*
 * Loads one quickstart training by ID and wraps it in a train item view model that matches the
 * exercise's series type. It also lets the user pick a training stage before confirming. The OK
 * command passes the detail and the chosen stage to the parent editor, then calls CloseQuickstart.
 * The parent therefore always receives the cancel/close notification, and it is expected to remove
 * the dialog in both the OK and close cases. A load error is reported to the messenger as a status
 * dialog, and the name and detail are left unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.StringResource;
using LorraZo.DataAccess;
using LorraZo.Controller;
using LorraZo.Common.HelperFunctions;
using LorraZo.DataAccess.Repositories;
using LorraZo.Business;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main.ViewModel
{
    // ViewModel of quick start preview dialog
    public class QuickstartTrainPreviewVM : ViewModelBase, IContainerTrainingItem
    {
        #region Fields

        private OptionTrainingStage _selectedTrainingStage;
        private List<OptionTrainingStage> _trainingStageOptions;
        private ITrainingEditor _parent;
        private RelayCommand _closeQuickstartCommand;
        private RelayCommand _okQuickstartCommand;

        #endregion // Fields

        #region Constructor

        public QuickstartTrainPreviewVM(ITrainingEditor parent, int quickstartID, int patientID)
        {
            // init
            _trainingStageOptions = InitialiseTrainingStageOptions();
            // The default selection is the Training option. The field was filled on the previous
            // line, so the selected instance is the same object as an entry in the bound list. A
            // freshly built list would not contain it.
            _selectedTrainingStage = GetSelectedTrainingStage(TrainingStageOptions, TrainStage.TRAIN_POWER);

            // Holds the editor that receives both the added item and the close request. Every
            // command path calls it, so it must not be null.
            _parent = parent; // parent will call QuickstartTrainPreviewVM.CloseQuickstart()
            QuickstartID = quickstartID;
                        
            QuickstartTrainItem quickstartTrainItem;
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                // On a load error the constructor shows a status dialog and returns early.
                // QuickstartName and QuickstartDetail stay null, and QuickstartTotal then yields
                // an empty string.
                ErrorCodeApp errcode = unitOfWork.QuickstartTrainings.GetQuickstart(quickstartID, out quickstartTrainItem);
                if (errcode != ErrorCodeApp.NONE)
                {
                    GeneralStatusViewModel generalStatusViewModel = new GeneralStatusViewModel(
                        LorraZo.StringResource.Strings.ErrENT_Error,
                        StringLibrary.GetErrorCodeAppString(errcode));
                    LorraZo.Controller.Msg.Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", generalStatusViewModel);
                    return;
                }
            }
            // No error code but no item also leaves the name and detail unset.
            if (quickstartTrainItem == null)
            {
                return;
            }
            QuickstartName = quickstartTrainItem.Name;

            // load exercise detail VM
            var type = GlobalData.ExerIDTestID_Series(quickstartTrainItem.ExerciseID);
            // The exercise's series type picks the wrapper. Each wrapper gets this instance as its
            // container plus the patient ID. Any other type leaves QuickstartDetail null.
            switch (type)
            {
                case SeriesType.SERIES_STRENGTH:
                    QuickstartDetail = new StrengthTrainItemViewModel(this, quickstartTrainItem, patientID);
                    break;
                case SeriesType.SERIES_CARDIO:
                    QuickstartDetail = new CardioTrainItemViewModel(this, quickstartTrainItem, patientID);
                    break;
                case SeriesType.SERIES_MILL:
                    QuickstartDetail = new MillTrainItemViewModel(this, quickstartTrainItem, patientID);
                    break;
                case SeriesType.SERIES_MOTION:
                    QuickstartDetail = new MotionTrainItemViewModel(this, quickstartTrainItem, patientID);
                    break;
                default:
                    QuickstartDetail = null; // either training item or invalid type
                    break;
            }
        }

        #endregion // Constructor

        #region properties

        // Quickstart training ID
        public int QuickstartID { get; set; }

        // Quickstart training name
        public string QuickstartName { get; set; }

        // Quickstart training detail
        public TrainItemViewModelBase QuickstartDetail { get; set; }

        // Total repetitions or duration string
        public string QuickstartTotal
        {
            get
            {
                // Builds the label text, a colon and a space, then the detail's total. For
                // example, a Quantity_Total text of "Total" and a TotalQ2String of "12" give
                // "Total: 12".
                if (QuickstartDetail != null)
                {
                    return LorraZo.StringResource.Strings.Quantity_Total + ": "
                        + QuickstartDetail.TotalQ2String;
                }
                else
                {
                    return "";
                }
            }
        }

        // OptionTrainingStage value
        public OptionTrainingStage SelectedTrainingStage
        {
            get
            {
                return _selectedTrainingStage;
            }
            set
            {
                // Null assignments and re-assignments of the current option are ignored. A binding
                // that clears the selection therefore cannot lose the stage, and no redundant
                // change notification is raised.
                if ((value == null) || (value == _selectedTrainingStage))
                {
                    return;
                }
                _selectedTrainingStage = value;
                OnPropertyChanged("SelectedTrainingStage");
            }
        }

        // trainStage value
        public TrainStage SelectedTrainingStageValue
        {
            get
            {
                // Falls back to Training when nothing is selected, which matches the constructor's
                // default.
                if (SelectedTrainingStage == null)
                {
                    return TrainStage.TRAIN_POWER;
                }
                else
                {
                    return SelectedTrainingStage.Value;
                }
            }
        }

        // List of items that can be selected to be TrainingStageValue
        public List<OptionTrainingStage> TrainingStageOptions
        {
            get
            {
                // The constructor already fills the field, so this branch only rebuilds the list
                // if the field has become null.
                if (_trainingStageOptions == null)
                {
                    _trainingStageOptions = InitialiseTrainingStageOptions();
                }
                return _trainingStageOptions;
            }
        }

        // Command used to close quickstart dialog
        public ICommand CloseQuickstartCommand
        {
            get
            {
                if (_closeQuickstartCommand == null)
                {
                    // Created on first access and cached, so the view always binds to the same
                    // command instance.
                    _closeQuickstartCommand = new RelayCommand(param => this.CloseQuickstart());
                }
                return _closeQuickstartCommand;
            }
        }

        // Command that add quickstart training item to plan
        public ICommand OkQuickstartCommand
        {
            get
            {
                if (_okQuickstartCommand == null)
                {
                    _okQuickstartCommand = new RelayCommand(param => this.OkQuickstart());
                }
                return _okQuickstartCommand;
            }
        }

        #endregion // properties

        /// <summary>
        /// "parent" is expected to do the removal
        /// </summary>
        public void CloseQuickstart()
        {
            // Runs both from the close command and after OK, so the parent gets this call even
            // when an item was just added.
            _parent.OnQuickstartPreviewCancelled();
        }

        private void OkQuickstart()
        {
            // The parent learns about the added item and its stage before the close call, so the
            // item is handed over while the dialog still exists.
            _parent.OnQuickstartPreviewAdded(QuickstartDetail, SelectedTrainingStageValue);
            CloseQuickstart();
        }

        #region Private Methods

        // Returns the option that has the specified value.
        private OptionTrainingStage GetSelectedTrainingStage(
            List<OptionTrainingStage> options,
            TrainStage val)
        {
            if (options != null)
            {
                // Returns the first option whose Value equals val, or null when none matches. A
                // null list also yields null.
                return options.Where(o => o.Value.Equals(val)).FirstOrDefault();
            }
            else
            {
                return null;
            }
        }

        #endregion // Private Methods

        #region Private Methods to Initialise Collections

        private List<OptionTrainingStage> InitialiseTrainingStageOptions()
        {
            // Builds three options in fixed order: warm-up maps to Preparing, train to Training,
            // and cool-down to Cooldown. Each call creates new instances, so the selection must be
            // taken from the cached list.
            return new List<OptionTrainingStage>
            {
                new OptionTrainingStage(LorraZo.StringResource.Strings.TrainStage_Warmup, TrainStage.WARMING_UP),
                new OptionTrainingStage(LorraZo.StringResource.Strings.TrainStage_Train, TrainStage.TRAIN_POWER),
                new OptionTrainingStage(LorraZo.StringResource.Strings.TrainStage_CoolDown, TrainStage.COOLING_DOWN)
            };
        }

        #endregion

        #region Implementation of IDisposable

        private bool disposed = false; // old practice for detecting redundant calls.

        protected override void Dispose(bool disposing)
        {
            // The flag stops repeated Dispose calls from running the body again. The finally block
            // makes sure base.Dispose runs even if releasing throws and the exception is logged.
            if (!this.disposed)
            {
                try
                {
                    // Release...
                    if (disposing && QuickstartDetail != null)
                        QuickstartDetail.Dispose();
                    disposed = true; // set wence Dispose(true) called
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }

        #endregion
    }
}
