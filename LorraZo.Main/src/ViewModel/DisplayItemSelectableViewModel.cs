/*
 * A display item that can be selected, with flags for selected and current and a command that
 * reports a selection to the equipment parent. The command does not set either flag itself; it
 * only calls OnEquipmentItemSelectionChanged on the parent. Both setters raise PropertyChanged
 * only when the value actually changes, and unlike the filter item they do not notify the parent.
 */
using LorraZo.Common.HelperFunctions;
using System.Windows.Input;

namespace LorraZo.Main.ViewModel
{
    public class DisplayItemSelectableViewModel : DisplayItemViewModel
    {
        #region variable
        private bool _isSelected;
        private bool _isCurrent;
        /// <summary>
        /// Set once in the constructor and used only by SelectItem to report this item.
        /// </summary>
        private IEquipmentViewModel _parent;
        private RelayCommand _selectItemCommand;
        #endregion variable

        #region Constructor
        public DisplayItemSelectableViewModel(IEquipmentViewModel parent, int machineID, GroupViewModel displayGroup)
            : base(machineID, displayGroup)
        {
            _parent = parent;
        }
        #endregion Constructor

        public ICommand SelectItemCommand
        {
            get
            {
                // The command is created on the first read and then reused; its parameter is
                // ignored.
                if (_selectItemCommand == null)
                    _selectItemCommand = new RelayCommand((param) => SelectItem());
                return _selectItemCommand;
            }
        }

        private void SelectItem()
        {
            // The parent gets the item itself. Whether IsSelected or IsCurrent changes as a result
            // is left to the code that sets them.
            _parent.OnEquipmentItemSelectionChanged(this);
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value == _isSelected)
                    return;
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public bool IsCurrent
        {
            get { return _isCurrent; }
            set
            {
                if (value == _isCurrent)
                    return;
                _isCurrent = value;
                OnPropertyChanged("IsCurrent");
            }
        }
    }
}
