/*
 * Wraps one cardio protocol as a selectable item in a list owned by TrainingProtCardioViewModel.
 * The name and goal are looked up in ProtocolStrings by protocol ID each time they are read. The
 * selection flag raises change notification, and ShowProtocolCommand hands this item back to the
 * parent's OnProtCardioShow.
 */
using System;
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using LorraZo.Model;
using LorraZo.StringResource.StringHelpers;
using System.Windows.Input;

namespace LorraZo.Main.ViewModel
{
    public class ProtCardioVM : ViewModelBase
    {
        private ProtCardio _protCardio;
        private bool _isSelected;

        private TrainingProtCardioViewModel _parent;
        private RelayCommand _showProtocolCommand;

        private bool disposed;

        public ProtCardioVM(TrainingProtCardioViewModel parent, ProtCardio protCardio)
        {
            _parent = parent;
            _protCardio = protCardio;
        }

        public string ProtCardioID
        {
            get
            {
                return _protCardio.ProtID;
            }
        }

        public string Name
        {
            get
            {
                return ProtocolStrings.GetName(_protCardio.ProtID);
            }
        }

        public string Goal
        {
            get
            {
                return ProtocolStrings.GetGoal(_protCardio.ProtID);
            }
        }

        /// <summary>
        /// Setting the same value returns early, so no change notification is raised.
        /// </summary>
        public bool IsProtCardioSelected
        {
            get { return _isSelected; }
            set
            {
                if (value == _isSelected)
                    return;

                _isSelected = value;
                OnPropertyChanged("IsProtCardioSelected");
            }
        }

        public ICommand ShowProtocolCommand
        {
            get { return _showProtocolCommand ?? (_showProtocolCommand = new RelayCommand(param => ShowProtocol())); }
        }

        /// <summary>
        /// With no parent, the command does nothing.
        /// </summary>
        private void ShowProtocol()
        {
            if (_parent != null)
            {
                _parent.OnProtCardioShow(this);
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Managed disposal clears the protocol reference, so ProtCardioID, Name and Goal must not
        /// be read afterwards. base.Dispose is called even if clearing throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        _protCardio = null;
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

        #endregion
    }
}
