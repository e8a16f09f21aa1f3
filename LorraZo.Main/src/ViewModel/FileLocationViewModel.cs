/*
 * Wraps one FileLocation record for display in a list of storage locations and routes its edit and
 * delete commands to the owning ManageFileLocationVM. The parent picks the new name or carries out
 * the removal. This view model only writes an accepted name into the wrapped model, which marks a
 * save as pending in the parent and refreshes the binding.
 */
using System;
using System.Windows;
using System.Windows.Input;

using LorraZo.Common.HelperFunctions;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.DBHelper;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main.ViewModel
{
    public class FileLocationViewModel : ViewModelBase
    {
        #region Data

        /// <summary>
        /// Model object edited in place; writes to Name go straight into it.
        /// </summary>
        FileLocation _fileLocation;
        
        ManageFileLocationVM _parent;

        RelayCommand _editFileLocationCommand;
        RelayCommand _deleteFileLocationCommand;
        #endregion Data

        #region Constructor

        public FileLocationViewModel(ManageFileLocationVM parent, FileLocation fileLocation)
        {
            _parent = parent;
            _fileLocation = fileLocation;
        }

        #endregion Constructor

        #region Commands

        public ICommand EditFileLocationCommand
        {
            get
            {
                if (_editFileLocationCommand == null)
                    _editFileLocationCommand = new RelayCommand(param => this.EditFileLocation());
                return _editFileLocationCommand;
            }
        }

        public ICommand DeleteFileLocationCommand
        {
            get
            {
                if (_deleteFileLocationCommand == null)
                    _deleteFileLocationCommand = new RelayCommand(param => this.DeleteFileLocation());
                return _deleteFileLocationCommand;
            }
        }

        #endregion Commands

        #region Command Execute

        void EditFileLocation()
        {
            // The parent returns the chosen name; null or an empty string means nothing was
            // chosen, so the current name is kept.
            string sName = _parent.OnFileLocationEditRequest(this);
            if (sName != null && sName != "")
                this.Name = sName;            
        }

        void DeleteFileLocation()
        {
            _parent.OnFileLocationDeleteRequest(this);
        }
        #endregion Command Execute

        #region Properties

        public LorraZo.Model.FileLocation DBFileLocation
        {
            get { return _fileLocation; }
        }
        public string Name
        {
            get { return _fileLocation.Name; }
            set
            {
                // Setting the same name returns early, so re-entering an unchanged name neither
                // marks a save as pending nor raises PropertyChanged.
                if (value == _fileLocation.Name) return;
                _fileLocation.Name = value;
                // The parent is told before PropertyChanged fires, so its pending-save state is
                // already updated when the view refreshes.
                _parent.OnFileLocationSavePending();
                base.OnPropertyChanged("Name");
            }
        }

        public LorraZo.Model.Enums.FileLocationType DirType
        {
            get { return _fileLocation.DirTypeEnum; }
        }
        #endregion Properties

        #region Member Functions

        private bool disposed = false;

        protected override void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                // Only the flag is handled here; the parent and the model are left untouched, and
                // base.Dispose runs from the finally block.
                try
                {
                    // Note disposing has been done.
                    disposed = true;

                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    // don't work after this point because it could incorrectly set disposed to false!!!
                    base.Dispose(disposing);
                }
            }
        }

        #endregion Member Functions
    }
}
