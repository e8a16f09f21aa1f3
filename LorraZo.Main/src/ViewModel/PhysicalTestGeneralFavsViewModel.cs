/*
 * Keeps an in-memory list of favourite physical tests in step with the favourites store, using one
 * unit of work that is created in the constructor and disposed in Dispose. The constructor loads
 * every stored test. If the load fails, it records the error in IsVMOk and LastVMError and returns
 * before filling the list or registering for messages. A save-as request first stores the concept
 * and its name in fields, because SaveAsPTConfirmed and DB_SaveConceptTest read those fields
 * instead of taking arguments. Save and delete both send a question through the messenger and read
 * its Result as soon as NotifyColleagues returns, so the dialog handler has to fill Result
 * synchronously.
 */
namespace LorraZo.Main.ViewModel {
    using static LorraZo.Controller.Msg;
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Threading;
    using LorraZo.Business;
    using LorraZo.Common;
    using LorraZo.Common.Extensions;
    using LorraZo.Controller;
    using LorraZo.DataAccess.Repositories;
    using LorraZo.Model;
    using LorraZo.StringResource;

    /// <summary>
    /// Class Favourite test
    /// </summary>
    public class PhysicalTestGeneralFavsViewModel : PTListViewModelBase {
        #region Private Fields

        /// <summary>
        /// Shared by load, save and delete. It is set to null after disposal, so a second dispose
        /// skips it.
        /// </summary>
        protected UnitOfWork _PTListUoW;

        /// <summary>
        /// Written on every save-as request and read later by DB_SaveConceptTest and
        /// SaveAsPTConfirmed.
        /// </summary>
        protected PTConceptViewModelBase _conceptPT;
        protected string _conceptName = string.Empty;
        private string _listName;
        private bool disposed;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the PhysicalTestGeneralFavsViewModel class
        /// </summary>
        public PhysicalTestGeneralFavsViewModel(PTCreationViewModelBase parent, string listName)
            : base(parent) {
            _listName = listName;

            // Create UOW for DB access.
            _PTListUoW = new UnitOfWork();

            // Load all physical tests into ViewModel.
            var tests = default(System.Collections.Generic.List<IPhysicalTest>);
            // Failure is reported through the returned code rather than an exception; tests is
            // only used when the code is None.
            ErrorCodeApp ErrorCode = _PTListUoW.FavTests.GetTests(out tests);
            // On failure the view model has no tests and no message registration, and IsVMOk stays
            // false, so callers can tell it is unusable.
            if (ErrorCode != ErrorCodeApp.NONE) {
                this.IsVMOk = false;
                this.LastVMError = ErrorCode;
                return;
            }

            InitialisePhysicalTests(tests, true); // Include generated tests.

            // Register for messages
            RegisterForMessages();

            this.IsVMOk = true;
        }

        #endregion Public Constructors

        #region Public Properties

        override public string DisplayName {
            get { return _listName; }
        }

        public bool IsVMOk {
            get;
            set;
        }

        public ErrorCodeApp LastVMError {
            get;
            set;
        }

        #endregion Public Properties

        #region Public Methods

        public bool DoesTestNameExist(string name) {
            // An empty name counts as not existing, and the list is not scanned.
            if (name.IsStringEmpty()) {
                return false;
            }

            return PhysicalTestExists(name);
        }

        public void OnPhysicalTestSaveAsRequest(PhysicalTestSaveAsViewModel saveAs) {
            // Store pt info, so can use it in confirm event.
            _conceptName = saveAs.FavName;
            _conceptPT = saveAs.Concept;

            // Uses exact string equality against the names already in the list, so names differing
            // only in case are treated as different tests.
            bool exists = PhysicalTestExists(_conceptName);
            if (exists) {
                var question = new DialogQuestion(DialogEnums.DialogQuestionType.OVERWRITE_FAV
                                                    , Strings.Button_Overwrite, Strings.Button_Cancel);
                Messenger.NotifyColleagues("SHOW_DIALOG_QUESTION", question);
                // Any answer other than Result_1 writes nothing and leaves saveAs.IsSaved
                // untouched.
                if (question.Result == DialogQuestionResult.BUTTON1) {
                    saveAs.IsSaved = SaveAsPTConfirmed();
                }
            }
            else {
                saveAs.IsSaved = SaveAsPTConfirmed();
            }

            OnPropertyChanged("IsSearchVisible");
        }

        public void OnPhysicalTestDeleteRequest(PhysicalTestViewModel item) {
            // Ask user for confirmation.
            var question = new DialogQuestion(DialogEnums.DialogQuestionType.DELETE_FAV
                                                , Strings.Misc_Yes, Strings.Misc_No);
            Messenger.NotifyColleagues("SHOW_DIALOG_QUESTION", question);

            // The && short-circuits, so the store delete runs only after a Yes, and the list entry
            // is removed only when both the delete and the save succeed.
            if ((question.Result == DialogQuestionResult.BUTTON1)
                    && (DB_DeletePhysicalTest(item.TestID))) {
                DeletePhysicalTestVM(item);

                // Remove pt from combobox, when applicable.
                _parent.OnPhysicalTestDeleted();
            }

            OnPropertyChanged("IsSearchVisible");
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// If unregistering or disposing the unit of work throws, disposed stays false and the
        /// exception is logged, not rethrown. base.Dispose still runs through the finally block.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (!disposed) {
                try {
                    if (disposing) {
                        // Unregister for messages
                        UnregisterMessages();

                        if (_PTListUoW != null) {
                            _PTListUoW.Dispose();
                            _PTListUoW = null;
                        }
                    }

                    // There are no unmanaged resources to release.
                    disposed = true;
                }
                catch (Exception x) {
                    LorraZo.Controller.Logger.ErrorLogFile.LogException(x);
                }
                finally {
                    base.Dispose(disposing);
                }
            }
        }
        #endregion Protected Methods

        #region Private Methods

        private void RegisterForMessages() {
        }

        /// <summary>
        /// Used to unregister for messages at parent level
        /// </summary>
        public override void UnregisterMessages() {
            // Also called from Dispose(true), so the instance stops receiving messenger traffic
            // before its unit of work is released.
            Messenger.Unregister(this);
        }

        /// <summary>
        /// Used to reregister for messages at parent level
        /// </summary>
        public override void ReregisterForMessages() {
            // Register for messages
            RegisterForMessages();
        }

        /// <summary>
        /// Returns false only when DB_SaveConceptTest yields null; in that case the list is
        /// unchanged and the close message is not sent, so the dialog stays open.
        /// </summary>
        private bool SaveAsPTConfirmed() {
            var test = DB_SaveConceptTest();
            if (test == null) {
                return false;
            }

            // The stored record is wrapped in a new view model, which replaces any entry with the
            // same name.
            var testVM = new PhysicalTestViewModel(this, test, true);
            OverwritePhysicalTestVM(testVM);

            // Give the PhysicalTest a new name, so it can be used as new base in the combobox > SaveAs again. 
            _conceptPT.Name = _conceptName;

            Messenger.NotifyColleagues("CLOSE_DIALOG_TEST_SAVEAS");
            return true;
        }

        /// <summary>
        /// Linear scan; returns false when the list is null or has no matching name.
        /// </summary>
        private bool PhysicalTestExists(string name) {
            if (_physicalTests != null) {
                foreach (PhysicalTestViewModel pt in _physicalTests) {
                    if (pt.Name == name) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Removes at most the first entry with the same name and then appends the new one, so an
        /// overwritten test moves to the end of the collection.
        /// </summary>
        private void OverwritePhysicalTestVM(PhysicalTestViewModel test) {
            if ((test == null) || (_physicalTests == null)) {
                return;
            }

            // Find whether a pt with same name already exists.
            foreach (PhysicalTestViewModel pt in _physicalTests) {
                if ((pt != null) && (pt.Name == test.Name)) {
                    // The break is required, because continuing the foreach after Remove would
                    // throw on the next step of the enumerator.
                    _physicalTests.Remove(pt);   // Remove old pt.
                    break;
                }
            }
            // Add new pt.
            _physicalTests.Add(test);

            // Set Current item of CollectionView to the new pt.
            _collectionView.MoveCurrentTo(test);
        }

        private void DeletePhysicalTestVM(PhysicalTestViewModel test) {
            _physicalTests.Remove(test);
        }
        
        private IPhysicalTest DB_SaveConceptTest() {
            if (_conceptPT == null) {
                return null;
            }

            IPhysicalTest test;
            // The choice between insert and update is made from the in-memory list, not the store.
            // It relies on the list matching the store since the constructor loaded it.
            if (!PhysicalTestExists(_conceptName)) {
                test = new FavTest {
                    Name = _conceptName,
                    CreationDate = DateTime.Today
                };
                _PTListUoW.FavTests.Insert(test as FavTest);
            }
            else {
                test = _PTListUoW.FavTests.Find(p => p.Name == _conceptName).FirstOrDefault(); // There always is a first, becasue of previous if.
                // Reached when the list has the name but the store returns no match; the save then
                // fails without writing anything.
                if (test == null) {
                    return null;
                }

                // Clearing first makes an overwrite a replacement, not a merge. For example,
                // stored exercises {1,2} with concept {2,3} end up as {2,3}.
                test.ClearAllExercises();
                test.ClearAllExtraTests();
            }

            // At this point the universe (i.e. test) is ready for writing. Let's write the (exercise and extra) tests.
            if (_conceptPT.ExerciseIDs != null) {
                foreach (var id in _conceptPT.ExerciseIDs) {
                    test.AddExerciseID(id);
                }
            }

			if (_conceptPT.ExtraTestIDs != null) {
                foreach (var id in _conceptPT.ExtraTestIDs) {
                    test.AddExtraTestID(id);
				}
			}

            // Writes the insert or the changes in a single save through the shared unit of work.
            if (!ApplicationController.Instance.SaveUowAndInformUser(_PTListUoW)) {
                return null;
            }

            return test;
        }

        private bool DB_DeletePhysicalTest(int testID) {
            try {
                _PTListUoW.FavTests.Delete(testID);
                // A failed save returns false, and the caller then keeps the item in the list.
                if (!ApplicationController.Instance.SaveUowAndInformUser(_PTListUoW)) {
                    return false;
                }
            }
            catch (Exception x) {
                LorraZo.Controller.Logger.ErrorLogFile.LogException(x);
                return false;
            }

            return true;
        }

        #endregion Private Methods
    }
}
