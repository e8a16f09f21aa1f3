/*
 * Loads the stored favourite trainings once through its own UnitOfWork, wraps each in a
 * FavTrainingViewModel and exposes them through a collection view sorted by name. A save-as
 * request turns the concept training's warm-up, main and cool-down items and their series into a
 * new favourite record, deleting any favourite of the same name first, then swaps the matching
 * view model in the list and selects it. A delete request asks a yes/no question over the
 * Messenger, deletes by ID, and only then removes the view model and tells the parent. The same
 * UnitOfWork serves every load, save and delete until Dispose releases it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Interfaces;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using TrainingTargetBasis = LorraZo.Model.Enums.TrainingTargetBasis;
using LorraZo.Common.HelperFunctions;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// General training view model to list, select and delete various stored trainings. Inherits from TrainingListViewModelBase.
    /// </summary>
    public class TrainingGeneralFavsViewModel : TrainingListViewModelBase
    {
        /// <summary>
        /// Shared by the load, save and delete paths for the life of this view model; disposed and
        /// set to null in Dispose.
        /// </summary>
        private UnitOfWork _trainingListUoW = null;
        /// <summary>
        /// Name captured from the latest save-as request; SaveAsConfirmed and
        /// DB_SaveConceptTraining read it, so it must be set before either runs.
        /// </summary>
        private string _conceptName = string.Empty;
        /// <summary>
        /// Source of the items to save; when null, DB_SaveConceptTraining returns null and the
        /// save-as counts as failed.
        /// </summary>
        private TrainingConceptViewModelBase _conceptTraining = null;

        private string _listName;
        
        /// <summary>
        /// Public constructor that creates a list of training_viewmodels and initialise these. Finally, listens for Messages.
        /// </summary>
        /// <param name="parent"> Reference to the parent viewmodel.</param>
        /// <param name="listName">Name of the list.</param>
        public TrainingGeneralFavsViewModel(TrainingCreationViewModelBase parent, string listName)
            : base(parent)
        {
            _listName = listName;

            _trainingListUoW = new UnitOfWork();
            
            List<IFavTraining> favTrainings;

            ErrorCodeApp errorFav = _trainingListUoW.FavTrainings.GetTrainings(out favTrainings);

            // On a failed load the view model is marked not OK and returns early, so no list,
            // collection view or message registration exists; callers must check IsVMOk before
            // using it.
            if (errorFav != ErrorCodeApp.NONE)
            {
                IsVMOk = false;
                LastVMError = errorFav;
                return;
            }

            this.InitialiseTrainings(favTrainings);
            this.RegisterForMessages();
            this.IsVMOk = true;
        }

        /// <summary>
        /// Initialises the trainings.
        /// </summary>
        /// <param name="favTrainings">The favorite trainings from database.</param>
        private void InitialiseTrainings(List<IFavTraining> favTrainings)
        {
            // The list is rebuilt from scratch, so a null favTrainings gives an empty but usable
            // collection view.
            _trainings = new ObservableCollection<TrainingViewModelBase>();

            if (favTrainings != null)
            {
                foreach (IFavTraining training in favTrainings)
                {
                    FavTrainingViewModel trainingVM = new FavTrainingViewModel(this, training, true);

                    if (trainingVM != null)
                    {
                        this._trainings.Add(trainingVM);
                    }
                }
            }

            // The default view is the one shared by every control bound to this collection, so the
            // sort and current item set here are what the view shows.
            this._collectionView = CollectionViewSource.GetDefaultView(this._trainings);
            if (this._collectionView == null)
            {
                throw new NullReferenceException("collectionView");
            }

            // Sorting applies to the view only; _trainings keeps insertion order, which is why
            // MoveToTrainingWithID searches by ID rather than by index.
            this._collectionView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            
            // No item is current at first, and the handler is attached only afterwards, so this
            // reset does not fire OnCollectionViewCurrentChanged.
            this._collectionView.MoveCurrentToPosition(-1);
            this._collectionView.CurrentChanged += new EventHandler(this.OnCollectionViewCurrentChanged);
        }
        
        /// <summary>
        /// Registers for messages.
        /// </summary>
        private void RegisterForMessages()
        {
        }

        /// <summary>
        /// Unregisters the messages.
        /// </summary>
        public override void UnregisterMessages()
        {
            // Removes every Messenger registration of this instance before the base class does its
            // own unregistering.
            Messenger.Unregister(this);

            base.UnregisterMessages();
        }

        /// <summary>
        /// Repeats this class's registration and then the base class's, in the same order that
        /// UnregisterMessages uses.
        /// </summary>
        public override void ReregisterForMessages()
        {
            this.RegisterForMessages();

            base.ReregisterForMessages();
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                // The list name given to the constructor is the title and never changes.
                return _listName;
            }
        }

        public void OnTrainingSaveAsRequest(TrainingSaveAsViewModel saveAs)
        {
            // A null request is ignored, leaving the name and concept from any earlier request in
            // place.
            if (saveAs == null)
                return;

            // The name and concept are kept in fields because SaveAsConfirmed, called below, takes
            // no arguments.
            this._conceptName = saveAs.FavName;
            this._conceptTraining = saveAs.Concept;
            
            // Check if the name already exists in the list, if so, ask for yes or no
            bool exists = this.TrainingExists(this._conceptName);

            if (exists)
            {
                DialogQuestion question = new DialogQuestion(DialogEnums.DialogQuestionType.OVERWRITE_FAV, LorraZo.StringResource.Strings.Button_Overwrite, LorraZo.StringResource.Strings.Button_Cancel);
                // Result is read right after NotifyColleagues returns, so the dialog must be
                // answered within that call; any answer other than YES leaves the favourite and
                // saveAs.IsSaved untouched.
                Messenger.NotifyColleagues("SHOW_DIALOG_QUESTION", question);

                if (question.Result == DialogQuestionResult.BUTTON1)
                {
                    saveAs.IsSaved = this.SaveAsConfirmed();
                }
            }
            else
            {
                // A new name needs no confirmation; IsSaved becomes false when the database save
                // returns no training.
                saveAs.IsSaved = this.SaveAsConfirmed();
            }

            // Raised after every save-as attempt, even when nothing was saved.
            this.OnPropertyChanged("IsSearchVisible");
        }

        public override void OnTrainingDeleteRequest(TrainingViewModelBase item)
        {
            DialogQuestion question = new DialogQuestion(DialogEnums.DialogQuestionType.DELETE_FAV, LorraZo.StringResource.Strings.Misc_Yes, LorraZo.StringResource.Strings.Misc_No);
            // Asked before every delete; only a YES answer reaches the database.
            Messenger.NotifyColleagues("SHOW_DIALOG_QUESTION", question);

            if (question.Result == DialogQuestionResult.BUTTON1)
            {
                // The view model is removed and the parent informed only after the database delete
                // and save succeed, so a failure keeps the list in step with the database.
                if (this.DB_DeleteTraining(item.TrainingID))
                {
                    this._trainings.Remove(item);

                    if (this._parent is TrainingCreationViewModelBase)
                    {
                        (this._parent as TrainingCreationViewModelBase).OnTrainingDeleted();
                    }
                }
            }

            this.OnPropertyChanged("IsSearchVisible");
        }

        
        /// <summary>
        /// Saves the as confirmed.
        /// </summary>
        /// <returns>True, if saved. False if some kind of error.</returns>
        private bool SaveAsConfirmed()
        {
            // Example: saving as "Knee" when "Knee" exists deletes the old record, inserts the new
            // one, removes the old view model, adds the new one and makes it current.
            IFavTraining training = this.DB_SaveConceptTraining();
            if (training == null)
            {
                return false;
            }

            // The new view model is built from the saved training, so its TrainingID comes from
            // the saved record that MoveToTrainingWithID then looks for.
            FavTrainingViewModel favTrainingVM = new FavTrainingViewModel(this, training, true);

            // Overwrite existing vm if any, else insert
            this.OverwriteTrainingVMViaName(favTrainingVM);

            if (this._conceptTraining != null)
            {
                // Renames the concept to the favourite name only after a successful save.
                this._conceptTraining.Name = this._conceptName;
            }

            // The save-as dialog is asked to close only on success; on failure it stays open.
            Messenger.NotifyColleagues("CLOSE_DIALOG_TRAINING_SAVEAS");

            return true;
        }

        
        /// <summary>
        /// Saves the concept training in database. Overwrites if already existing training with this name.
        /// NOTE: The FavTrainingItems only contain the QuantityIDs and TrainingStageID. Later when the FavTraining
        /// is shown, we must get the string representation of those ID's via extra function calls.
        /// </summary>
        /// <returns>The saved training, or null if there is no concept training or the save fails.</returns>
        private IFavTraining DB_SaveConceptTraining()
        {
            // Returns null with no database change when there is no concept.
            if (this._conceptTraining == null)
            {
                return null;
            }

            // If already existing training, we delete this item before create a new with same name
            if (this.TrainingExists(this._conceptName))
            {
                // The name check runs against the in-memory list, not the database, so a record
                // with this name that is absent from the list is not deleted here.
                this._trainingListUoW.FavTrainings.DeleteTrainingByName(_conceptName);
            }

            // Only a FixedOrder value equal to true is stored as 1; anything else is stored as 0.
            // The creation date carries no time of day.
            IFavTraining favTraining = new FavTraining()
            {
                Name = this._conceptName,
                FixedOrder = (this._conceptTraining.FixedOrder == true ? (sbyte)1 : (sbyte)0),
                CreationDate = DateTime.Today
            };
            ((IGenericRepository<FavTraining>)this._trainingListUoW.FavTrainings).Insert((FavTraining)favTraining);

            // The training is inserted before its items are attached; items are attached in
            // warm-up, main, cool-down order, and each keeps the SeqNr of its view model.
            if (this._conceptTraining.WarmupItems != null)
            {
                foreach (TrainItemViewModelBase item in this._conceptTraining.WarmupItems)
                {
                    ITrainingItem trainingItem = CreateFavTrainingItem(item);
                    favTraining.AddTrainingItem(trainingItem);
                }
            }

            if (this._conceptTraining.TrainingItems != null)
            {
                foreach (TrainItemViewModelBase item in this._conceptTraining.TrainingItems)
                {
                    ITrainingItem trainingItem = CreateFavTrainingItem(item);
                    favTraining.AddTrainingItem(trainingItem);
                }
            }

            if (this._conceptTraining.CooldownItems != null)
            {
                foreach (TrainItemViewModelBase item in this._conceptTraining.CooldownItems)
                {
                    ITrainingItem trainingItem = CreateFavTrainingItem(item);
                    favTraining.AddTrainingItem(trainingItem);
                }
            }

            // A single save on the shared UnitOfWork covers the earlier delete, the insert and the
            // attached items.
            if (!ApplicationController.Instance.SaveUowAndInformUser(this._trainingListUoW))
            {
                return null;
            }
            
            return favTraining;
        }

        /// <summary>
        /// Creates the training item favorite.
        /// </summary>
        /// <param name="item">Item from training viewmodel.</param>
        /// <returns>The new ITrainingItem. Possible subclass FavMotionTrainingItem.</returns>
        private static ITrainingItem CreateFavTrainingItem(TrainItemViewModelBase item)
        {
            // A null item gives a null result.
            if (item == null)
            {
                return null;
            }

            ITrainingItem returnItem;

            // Motion items add speed data: Autospeed holds the selected value as an int when
            // autospeed is on, else 0; for example, autospeed off with any selection stores 0.
            if (item is MotionTrainItemViewModel)
            {
                MotionTrainItemViewModel motionItem = item as MotionTrainItemViewModel;
                returnItem = new FavMotionTrainingItem()
                {
                    SpeedMax = motionItem.MaxSpeed,
                    Autospeed = (motionItem.AutospeedEnabled ? (int)motionItem.SelectedAutospeedValue : 0)
                };
            }
            else
            {
                returnItem = new FavTrainingItem();
            }

            returnItem.SeqNr = item.SeqNr;
            returnItem.ExerciseID = item.GetSelectedExerciseID();
            returnItem.TrainingStageIDEnum = item.SelectedTrainingStageValue;
            returnItem.Pause = item.SelectedPause;
            returnItem.ClientCanAdjustEnum = item.SelectedClientCanAdjustValue;
            // Relative items store their chosen test-result basis; all others store MACHINE_MAX.
            returnItem.UseTestResultEnum = (item.IsRelativeQ1 ? item.SelectedTrainingBaseValue : TrainingTargetBasis.MACHINE_MAX);

            SeriesType type;
            // The series type comes from the item's machine and holds for all of its series; a
            // separate short-lived UnitOfWork, disposed at the end of the using block, does the
            // lookup.
            using(UnitOfWork uowMachine = new UnitOfWork())
            {
                type = uowMachine.Machines.GetSeriesTypeFromMachine(item.MachineID);
            }
            if (item.SeriesList != null && item.SeriesList.SeriesList != null)
            {
                IFavSerie series;
                foreach (SeriesViewModelBase serieVM in item.SeriesList.SeriesList)
                {
                    // STRENGTH and CARDIO series carry only the common fields; MILL and MOTION
                    // also copy the target angle, which requires the series view models to be
                    // MillSeriesViewModel or MotionSeriesViewModel respectively.
                    switch (type)
                    {
                        case SeriesType.SERIES_STRENGTH:
                            series = new FavStrengthSerie();
                            break;

                        case SeriesType.SERIES_CARDIO:
                            series = new FavCardioSerie();
                            break;

                        case SeriesType.SERIES_MILL:
                            series = new FavMillSerie();
                            (series as FavMillSerie).TargetAngle = (serieVM as MillSeriesViewModel).AngleValue;
                            break;

                        case SeriesType.SERIES_MOTION:
                            series = new FavMotionSerie();
                            (series as FavMotionSerie).TargetAngle = (serieVM as MotionSeriesViewModel).AngleValue;
                            break;

                        // Any other series type yields no series object, so the common fields
                        // below are skipped.
                        default:
                            series = null;
                            break;
                    }

                    if (series != null)
                    {
                        // Each series keeps its number and both quantity targets from the view
                        // model.
                        series.SeqNr = serieVM.SeriesNr;
                        series.Target1 = serieVM.Quantity1Value;
                        series.Target2 = serieVM.Quantity2Value;
                    }

                    returnItem.AddSeries(series);
                }
            }

            return returnItem;
        }


        /// <summary>
        /// Deletes the current Favorite training in database.
        /// </summary>
        /// <returns>True, if OK, else false.</returns>
        private Boolean DB_DeleteTraining(int trainingID)
        {
            // Any exception from the delete or the save is logged and reported as false, so the
            // caller leaves the list unchanged.
            try
            {
                this._trainingListUoW.FavTrainings.DeleteTraining(trainingID);
                // A false from the save also counts as failure.
                if (!ApplicationController.Instance.SaveUowAndInformUser(this._trainingListUoW))
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Checks if the training exists in the current Trainings list.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private bool TrainingExists(string name)
        {
            // A null list is treated as holding no names.
            if (this._trainings == null)
            {
                return false;
            }

            // The comparison is exact string equality, so "Back" and "back" count as different
            // names; the first match ends the search.
            foreach (TrainingViewModelBase tr in this._trainings)
            {
                if (tr.Name == name)
                {
                    return true;
                }
            }

            return false;
        }

        
        /// <summary>
        /// Method that overwrites if already exists in List, else insert vm to root.
        /// </summary>
        /// <param name="training"> General Training view model.</param>
        private void OverwriteTrainingVMViaName(TrainingViewModelBase training)
        {
            // Sanity check
            if (training == null || this._trainings == null)
            {
                return;
            }

            // Overwrite the ViewModel in list with name
            foreach (TrainingViewModelBase oldVM in this._trainings)
            {
                // Only the first view model with the same name is removed, and the loop breaks
                // right after it, because continuing to enumerate a collection that has just been
                // changed would throw.
                if (oldVM != null && oldVM.Name == training.Name)
                {
                    this._trainings.Remove(oldVM);
                    break;
                }
            }

            // The new view model goes at the end of the source list; the sorted view still shows
            // it in name order.
            this._trainings.Add(training);
            
            // Move currentItem to the newly added training.
            this.MoveToTrainingWithID(training.TrainingID);
        }

        /// <summary>
        /// Moves the current position to training with a specific ID.
        /// </summary>
        /// <param name="trainingID">The training ID.</param>
        /// <returns>The position. If training not existing, return -1.</returns>
        private int MoveToTrainingWithID(int trainingID)
        {
            if (this._collectionView == null)
            {
                return -1;
            }

            if (this._collectionView.SourceCollection != null)
            {
                // The search runs over the unsorted source, but MoveCurrentTo and CurrentPosition
                // work on the sorted view, so the returned position is the item's place in name
                // order.
                foreach (TrainingViewModelBase training in _collectionView.SourceCollection)
                {
                    if (training.TrainingID == trainingID)
                    {
                        this._collectionView.MoveCurrentTo(training);
                        return this._collectionView.CurrentPosition;
                    }
                }
            }

            // Returns -1 when no training has the ID.
            return -1;
        }

        #region IDisposable Members and Finalizer

        /// <summary>
        /// Guards against disposing twice; it is set only when the cleanup block finishes without
        /// an exception.
        /// </summary>
        private bool disposed = false;

        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // If cleanup throws, the exception is logged, the flag stays false so a later call
                // tries again, and base.Dispose still runs from the finally block.
                try
                {
                    // Managed cleanup runs only when disposing is true: unregister messages,
                    // dispose each favourite view model this list created, then release the shared
                    // UnitOfWork.
                    if (disposing)
                    {
                        this.UnregisterMessages();

                        if (this._trainings != null)
                        {
                            foreach (TrainingViewModelBase localTrainingVM in this._trainings)
                            {
                                if (localTrainingVM != null && localTrainingVM is FavTrainingViewModel)
                                {
                                    (localTrainingVM as FavTrainingViewModel).Dispose();
                                }
                            }
                        }

                        if (this._trainingListUoW != null)
                        {
                            this._trainingListUoW.Dispose();
                            // Setting the field to null keeps a repeated cleanup from touching the
                            // released UnitOfWork.
                            this._trainingListUoW = null;
                        }
                    }

                    // Indicate that the instance has been disposed.
                    this.disposed = true;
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

        #endregion //IDisposable Members and Finalizer
    }
}
