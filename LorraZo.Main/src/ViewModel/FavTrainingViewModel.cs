/*
 * Wraps one stored favourite training (IFavTraining) as an entry of a training list. Name, ID and
 * fixed-order flag are read straight from the model. On the first read of an item list the stored
 * training items are loaded in SeqNr order through a short-lived UnitOfWork; each becomes the train
 * item view model that matches its exercise's series type (strength, cardio, mill or motion), with
 * this entry as owner and no patient, and is filed under its stored training stage. A load failure
 * is shown once as a status dialog through the Messenger and leaves the lists empty. Items on other
 * series types are left out.
 */
using System;
using System.Collections.Generic;

using LorraZo.Business;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// A favourite training in a TrainingListViewModelBase; the list is the parent of every command.
    /// </summary>
    public class FavTrainingViewModel : TrainingViewModelBase
    {
        #region Fields
        private IFavTraining _training;     // Lower level model: name, ID and fixed order of the favourite

        private bool disposed;
        #endregion // Fields

        #region Constructor
        /// <summary>
        /// Convenience constructor for entries that are not deletable.
        /// </summary>
        public FavTrainingViewModel(TrainingListViewModelBase parent, IFavTraining training)
            : this(parent, training, false)
        { }

        /// <summary>
        /// If isDeletable is TRUE, the entry can be deleted from its list (this needs edit rights).
        /// </summary>
        /// <param name="parent">The list that owns this entry.</param>
        /// <param name="training">The stored favourite training.</param>
        /// <param name="isDeletable">Whether the delete command is offered.</param>
        public FavTrainingViewModel(TrainingListViewModelBase parent, IFavTraining training, bool isDeletable)
            : base(parent, isDeletable)
        {
            _training = training;
        }
        #endregion // Constructor

        #region Properties

        /// <summary>
        /// An entry without a model has an empty name, so searching and sorting by name still work.
        /// </summary>
        public override string Name
        {
            get
            {
                if (_training == null || _training.Name == null)
                    return string.Empty;
                return _training.Name;
            }
        }

        public override int TrainingID
        {
            get { return (_training != null) ? _training.TrainingID : 0; }
        }

        /// <summary>
        /// The favourite stores the flag as 1 or 0; any value other than 0 counts as fixed order.
        /// </summary>
        public override bool FixedOrder
        {
            get { return (_training != null && _training.FixedOrder != 0); }
        }

        #endregion // Properties

        #region Private Functions

        /// <summary>
        /// Example: stored items 1 (warm-up, strength), 2 (main, cardio) and 3 (main, motion) give
        /// one warm-up item and two main items in that order. Without a model nothing is loaded.
        /// </summary>
        protected override void InitialiseTrainingItems()
        {
            if (_training == null)
                return;

            List<ITrainingItem> favItems;
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                // Returns the normal and the motion items of the favourite merged and sorted by
                // SeqNr, or null when the read failed (already logged by the repository).
                favItems = unitOfWork.FavTrainings.GetTrainingItemListOrderedBySeqNr(_training.TrainingID);
            }

            if (favItems == null)
            {
                GeneralStatusViewModel vm = new GeneralStatusViewModel(Strings.ErrENT_Error,
                    StringLibrary.GetErrorCodeAppString(ErrorCodeApp.EF_CONNECT_FAIL));
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", vm);
                return;
            }

            foreach (ITrainingItem favItem in favItems)
            {
                if (favItem == null)
                    continue;

                TrainItemViewModelBase item;
                // The exercise's series type picks the wrapper, as for quickstart trainings. A
                // favourite is not tied to a patient, so no 1RM or maximum heart rate is shown;
                // merging into a patient's concept converts the copies for that patient.
                switch (GlobalData.ExerIDTestID_Series(favItem.ExerciseID))
                {
                    case SeriesType.SERIES_STRENGTH: item = new StrengthTrainItemViewModel(this, favItem); break;
                    case SeriesType.SERIES_CARDIO: item = new CardioTrainItemViewModel(this, favItem); break;
                    case SeriesType.SERIES_MILL: item = new MillTrainItemViewModel(this, favItem); break;
                    case SeriesType.SERIES_MOTION: item = new MotionTrainItemViewModel(this, favItem); break;
                    default:
                        ErrorLogFile.LogRaw("FavTrainingViewModel: exercise " + favItem.ExerciseID +
                            " of favourite training " + _training.TrainingID + " has no known series type; item left out.");
                        item = null;
                        break;
                }

                AddTrainingItem(item, favItem.TrainingStageIDEnum);
            }
        }

        #endregion // Private Functions

        #region IDisposable Support
        /// <summary>
        /// *** Registered for De-registering Only ! The items are disposed by the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        Messenger.Unregister(this);
                    }
                    disposed = true;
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
        #endregion  // IDisposable Support
    }
}
