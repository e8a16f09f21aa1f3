/*
 * Wraps one Injury entity for the injury list, exposing its name and ID. It keeps an edit mode
 * that the view uses to switch between a label and an edit box. Deletions and name changes are
 * passed up to the parent, but only when that parent is a ManageInjuryVM; with any other
 * IContainerInjury these calls do nothing. Name writes go straight into the wrapped entity.
 */
using LorraZo.Common.HelperFunctions;
using LorraZo.Model;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// ViewModel encapsulating a Injury and exposing its properties. 
    /// Also responsible for handling adding of name, modifying and deleting Injury.
    /// </summary>
    public class InjuryViewModel : ViewModelBase
    {
        /// <summary>
        /// The entity is held by reference, so setting Name changes it directly for anyone else
        /// holding it.
        /// </summary>
        private Injury _injury;

        #region Fields & properties

        /// <summary>
        /// When set it makes the view show a lineedit instead of a label,
        /// helping the user to edit the name property of this injury.
        /// </summary>

        private bool _editMode;

        /// <summary>
        /// Only used after a runtime check that it is a ManageInjuryVM.
        /// </summary>
        protected IContainerInjury _parent;  // ManageInjuryVM - typically

        #endregion
        #region Constructors & init methods

        public InjuryViewModel(IContainerInjury parent, Injury injury)
        {
            _parent = parent;
            _injury = injury;
            _editMode = false;
        }
        #endregion

        #region Commands (EditInjuryCommand, ConfirmEditInjuryCommand, DeleteInjuryCommand)

        RelayCommand _editInjuryCommand;

        public System.Windows.Input.ICommand EditInjuryCommand
        {
            get
            {
                if (_editInjuryCommand == null)
                    _editInjuryCommand = new RelayCommand(
                        param => EditInjury()
                       );
                return _editInjuryCommand;
            }
        }

        RelayCommand _confirmEditInjuryCommand;

        public System.Windows.Input.ICommand ConfirmEditInjuryCommand
        {
            get
            {
                if (_confirmEditInjuryCommand == null)
                    _confirmEditInjuryCommand = new RelayCommand(
                        param => ConfirmEditInjury()
                       );
                return _confirmEditInjuryCommand;
            }
        }
        RelayCommand _deleteInjuryCommand;

        public System.Windows.Input.ICommand DeleteInjuryCommand
        {
            get
            {
                if (_deleteInjuryCommand == null)
                    _deleteInjuryCommand = new RelayCommand(
                        param => DeleteInjury()
                       );
                return _deleteInjuryCommand;
            }
        }
        #endregion

        #region Commands private methods

        private void EditInjury()
        {
            // EditInjury and ConfirmEditInjury only switch EditMode; the name is already written
            // into the entity while the user types.
            EditMode = true;
        }

        private void ConfirmEditInjury()
        {
            EditMode = false;
        }

        private void DeleteInjury()
        {
            // Deletion is left to the parent, which receives this view model; with a different
            // kind of parent the request does nothing.
            if (_parent is ManageInjuryVM)
            {
                (_parent as ManageInjuryVM).OnInjuryDeleteRequest(this);
            }
        }
        #endregion

        #region Properties (DBProfile - use utilities to copy propertylist)

        public Injury DBInjury                                 { get { return _injury; } }

        /// <summary>
        /// When set it makes the view show a lineedit instead of a label,
        /// helping the user to edit the name property of this injury.
        /// </summary>
        public bool EditMode
        {
            get { return _editMode; }
            set
            {
                // Returning on an unchanged value avoids raising a notification when nothing
                // changed.
                if (value == _editMode) return;
                _editMode = value;
                base.OnPropertyChanged("EditMode");
            }
        }


        public string Name
        {
            get { return _injury.Name; }
            set
            {
                // An unchanged name neither marks a save as pending nor raises a notification.
                // Otherwise the entity is updated first, then the parent is told, then the view.
                if (value == _injury.Name) return;
                _injury.Name = value;
                OnInjurySavePending();  // informs Parent (ManageInjuryVM) about save pending in order to enable parent Save button
                base.OnPropertyChanged("Name");
            }
        }

        public int InjuryID
        {
            // Read-only; it comes from the wrapped entity and cannot be changed here.
            get { return _injury.InjuryID; }
        }

        #endregion

        #region Signal to Parent that a save state is pending
        private void OnInjurySavePending()
        {
            if (_parent is ManageInjuryVM)
            {
                (_parent as ManageInjuryVM).OnInjurySavePending();
            }
        }
        #endregion

        #region Dispose new/remove

        bool disposed = false;

        /// <summary>
        /// Dispose data binding sources registered in this class and dispose 
        /// lower level ViewModels.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                try
                {
                    // Holds nothing to release, so disposal only sets the flag and calls the base
                    // class.
                    this.disposed = true;
                }
                catch (System.Exception ex)
                {
                    ErrorLogFile.LogException(ex);  // dispose should not ordinarly throw exceptions, so just log in error file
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
