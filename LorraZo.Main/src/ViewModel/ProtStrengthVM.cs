/*
 * Presents one strength training protocol from a ProtStrength model. Title, name and goal are not
 * stored. They are looked up by protocol ID through ProtocolStrings on every read. The title is
 * hidden when that lookup returns string.Empty. The selection flag is set from outside, and the
 * show command reports this protocol to the parent TrainingProtStrengthViewModel.
 */
using System;
using LorraZo.Model;
using LorraZo.StringResource.StringHelpers;
using System.Windows.Input;
using LorraZo.Common.HelperFunctions;

namespace LorraZo.Main.ViewModel
{
    public class ProtStrengthVM : ViewModelBase
    {
        #region member

        /// <summary>
        /// The wrapped protocol; it is dropped on explicit disposal, and every text property reads
        /// its ProtID.
        /// </summary>
        private ProtStrength _protStrength;
        private bool _isSelected;
        private TrainingProtStrengthViewModel _parent;

        private RelayCommand _showProtocolCommand;

        private bool disposed;

        #endregion member

        #region constructor

        public ProtStrengthVM(TrainingProtStrengthViewModel parent, ProtStrength protStrength)
        {
            _parent = parent;
            _protStrength = protStrength;
        }

        #endregion constructor

        #region properties

        /// <summary>
        /// Gets the Protocol ID of the ProtStrength object (e.g. P1T1)
        /// </summary>
        public string ProtStrengthID
        {
            get
            {
                // Example: a protocol ID such as P1T1 is returned unchanged and is also the key
                // for the title, name and goal lookups.
                return _protStrength.ProtID;
            }
        }

        public string Title
        {
            get
            {
                return ProtocolStrings.GetTitle(_protStrength.ProtID);
            }
        }
        
        public bool IsTitleVisible
        {
            get
            {
                // Visible unless the looked-up title equals string.Empty; a null title still
                // counts as visible.
                return Title != string.Empty;
            }
        }

        public string Name
        {
            get
            {
                return ProtocolStrings.GetName(_protStrength.ProtID);
            }
        }

        public string Goal
        {
            get
            {
                return ProtocolStrings.GetGoal(_protStrength.ProtID);
            }
        }

        public bool IsProtStrengthSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Only real changes raise IsProtStrengthSelected.
                if (value == _isSelected)
                    return;
                _isSelected = value;
                OnPropertyChanged("IsProtStrengthSelected");
            }
        }

        /// <summary>
        /// Gets the show Protocol command
        /// </summary>
        public ICommand ShowProtocolCommand
        {
            get
            {
                if (_showProtocolCommand == null)
                {
                    _showProtocolCommand = new RelayCommand(param => ShowProtocol());
                }

                return _showProtocolCommand;
            }
        }

        /// <summary>
        /// inform parent about showing this ProtocolStrength
        /// </summary>
        private void ShowProtocol()
        {
            // Without a parent the command does nothing.
            if (_parent != null)
            {
                _parent.OnProtStrengthShow(this);
            }
        }

        #endregion properties

        #region destructor

        /// <summary>
        /// dispose of resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The body runs only once; the model reference is dropped only on explicit disposal,
            // errors are logged, and base disposal always runs.
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        _protStrength = null;
                    }
                    // Note disposing has been done.
                    disposed = true;
                }
                catch (Exception exc)
                {
                    LorraZo.Controller.Logger.ErrorLogFile.LogException(exc);
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }

        #endregion destructor

    }
}
