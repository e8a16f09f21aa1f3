/*
 * Holds the state of a "save as" dialog for a training concept: the name starts as the concept's
 * current name, and OK is enabled only while that name is not blank. OK passes this view model to
 * the parent TrainingCreationViewModel, and Cancel only broadcasts a message asking for the dialog
 * to close.
 */
using System;
using LorraZo.Common.HelperFunctions;
using LorraZo.Model;
using LorraZo.StringResource;

using System.Windows;
using System.Windows.Input;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class TrainingSaveAsViewModel : ViewModelBase
    {


        #region Fields

        TrainingConceptViewModelBase _concept;
        string _favName;
        TrainingCreationViewModel _parent;
       
        private RelayCommand _dialogOkCommand;
        private RelayCommand _dialogCancelCommand;

        #endregion // Fields

        #region Constructors
        /// <summary>
        /// concept must not be null, because its Name is read at once; IsSaved starts false and has
        /// a public setter for other code.
        /// </summary>
        public TrainingSaveAsViewModel(TrainingCreationViewModel parent, TrainingConceptViewModelBase concept) {
			_parent = parent;
			_concept = concept;
			_favName = concept.Name;
			IsSaved = false;
		}
        #endregion // Constructor

        #region Commands


        public ICommand DialogOkCommand {
            get {
               
                if (_dialogOkCommand == null)
                    _dialogOkCommand = new RelayCommand(
                        param=>RequestSaveAs(),
                        param=>CanRequestSaveAs);
                return _dialogOkCommand;
            }
        }

        public ICommand DialogCancelCommand {
            get {
                if (_dialogCancelCommand == null)
                    _dialogCancelCommand = new RelayCommand(
                        param=>CancelSaveAs());
                return _dialogCancelCommand;
            }
        }
        #endregion

        #region Properties
        public String FavName {
            get {
                return _favName;
            }
            set {
                if (value == _favName)
                    return;
                _favName = value;
                OnPropertyChanged("FavName");
            }
        }

       

        public TrainingConceptViewModelBase Concept {
            get {
                return _concept;
            }
        }

        public bool IsSaved { get; set; }
      
        /// <summary>
        /// Texts displayed by Binding. 
        /// </summary>
        public override string DisplayName {
            get {
                return Strings.Misc_SaveAs;
            }
        }


        #endregion

        #region Private helpers

        /// <summary>
        /// RelayCommand asks this to enable OK. For example, null, "" and "   " give false, because
        /// Trim removes the spaces, while " A " gives true.
        /// </summary>
        private bool CanRequestSaveAs {
            //Disable OK button if the text box is blank.
            get {
                return _favName != null && _favName.Trim() != String.Empty;
            }
        }

        /// <summary>
        /// The parent gets the whole instance so it can read FavName and Concept; nothing here
        /// closes the dialog or sets IsSaved.
        /// </summary>
        void RequestSaveAs() { 
            _parent.OnTrainingSaveAsRequest(this);
        }

        void CancelSaveAs() {
            
            // Cancel changes no state; the dialog closes only if a colleague registered for this
            // message closes it.
            Messenger.NotifyColleagues("CLOSE_DIALOG_TRAINING_SAVEAS");
        }
        #endregion // Private Helpers

    }
}
