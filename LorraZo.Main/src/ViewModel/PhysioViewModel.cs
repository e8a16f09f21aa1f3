/*
 * Wraps one stored physiotherapist record in a management list, switching the row between display
 * and edit mode and passing name changes and delete requests up to the owning container. Renaming
 * writes straight into the wrapped Physio object and then tells the container that a save is
 * pending, so saving is left to the container. The delete and save-pending callbacks fire only
 * when the container is a ManagePhysioVM; any other IContainerPhysio gets no notification. The
 * edit and confirm commands only toggle EditMode and save nothing themselves.
 */
using System;
using System.Windows.Input;
using LorraZo.Common.HelperFunctions;
using LorraZo.Controller;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;


namespace LorraZo.Main.ViewModel
{
    #region PhysioViewModel
    public class PhysioViewModel : ViewModelBase
    {
        #region Fields

        Physio _physio;
        bool _editMode;

        /// <summary>
        /// The owning container; it is typed as the interface, but the callbacks below need the
        /// concrete ManagePhysioVM.
        /// </summary>
        protected IContainerPhysio _parent;

        RelayCommand _editPhysioCommand;
        RelayCommand _confirmEditPhysioCommand;
        RelayCommand _deletePhysioCommand;

        #endregion Fields

        #region Constructor

        public PhysioViewModel(IContainerPhysio parent, Physio physio)
        {
            _parent = parent;
            _physio = physio;
            _editMode = false;
        }        

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Exposes the same Physio instance that Name edits, so the container sees renamed values
        /// directly through it.
        /// </summary>
        public Physio DBPhysio
        {
            get
            {
                return _physio;
            }
        }

        #endregion Public Properties

        #region Commands

        public ICommand EditPhysioCommand
        {
            get
            {
                if (_editPhysioCommand == null)
                {
                    _editPhysioCommand = new RelayCommand
                    (
                        param => EditPhysio()
                    );
                }
                return _editPhysioCommand;
            }
        }

        public ICommand ConfirmEditPhysioCommand
        {
            get
            {
                if (_confirmEditPhysioCommand == null)
                {
                    _confirmEditPhysioCommand = new RelayCommand
                    (
                        param => ConfirmEditPhysio()
                    );
                }
                return _confirmEditPhysioCommand;
            }
        }

        public ICommand DeletePhysioCommand
        {
            get
            {
                if (_deletePhysioCommand == null)
                {
                    _deletePhysioCommand = new RelayCommand
                    (
                        param => DeletePhysio()
                    );
                }
                return _deletePhysioCommand;
            }
        }

        private void EditPhysio()
        {
            //Switch edit mode
            EditMode = true;
        }

        /// <summary>
        /// Leaving edit mode does not save anything; the name was already written into the record
        /// when the setter ran.
        /// </summary>
        private void ConfirmEditPhysio()
        {
            //Switch edit mode
            EditMode = false;
        }

        private void DeletePhysio()
        {
            // notify parent to ask confirmation of deletion
            if (_parent is ManagePhysioVM)
            {
                (_parent as ManagePhysioVM).OnPhysioDeleteRequest(this);
            }
        }        

        #endregion Commands
        #region Properties

        public bool EditMode
        {
            get
            {
                return _editMode;
            }
            set
            {
                if (value == _editMode)
                {
                    return;
                }

                _editMode = value;

                base.OnPropertyChanged("EditMode");
            }
        }

        /// <summary>
        /// A new name updates the record first, then marks a save as pending, then notifies
        /// bindings; an equal name does nothing, so no save is flagged.
        /// </summary>
        public string Name
        {
            get
            {
                return _physio.Name;
            }
            set
            {
                if (value == _physio.Name)
                {
                    return;
                }

                _physio.Name = value;

                OnPhysioSavePending();

                base.OnPropertyChanged("Name");
            }
        }

        public int PhysioID
        {
            get
            {
                return _physio.PhysioID;
            }
        }

        #endregion Properties

        #region Helpers

        /// <summary>
        /// Called when the underlying physio item is changed.
        /// </summary>
        private void OnPhysioSavePending()
        {
            if (_parent is ManagePhysioVM)
            {
                (_parent as ManagePhysioVM).OnPhysioSavePending();
            }
        }

        #endregion Helpers
        #region IDisposable Implementation

        /// <summary>
        /// Ensures the disposal steps run once; only the first call sets this flag and reaches
        /// base.Dispose.
        /// </summary>
        private bool disposed = false;

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    disposed = true;
                }
                catch (Exception ex)
                {
                    Logger.ErrorLogFile.LogException(ex);
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }

        }

        #endregion IDisposable Implementation
    }
    #endregion
}
