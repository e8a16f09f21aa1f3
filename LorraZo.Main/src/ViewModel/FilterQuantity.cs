/*
 * Represents one result quantity that can be switched on or off in a test-item filter, with its
 * ID, display name and ordering number. Changing IsSelected notifies the owning filter item before
 * raising the property change; the constructor sets the initial state without notifying anyone.
 */
using LorraZo.Common.HelperFunctions;

using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    public class FilterQuantity : ViewModelBase
    {
        FilterTestItemViewModel _parent;
        bool _isSelected;

        public FilterQuantity(FilterTestItemViewModel parent, 
            QuantityID quantityID, string name,
            int seqNr, bool isSelected)
        {
            _parent = parent;
            QuantityID = quantityID;
            QuantityName = name;
            SeqNr = seqNr;
            _isSelected = isSelected;
        }
          
        #region Interface

        public QuantityID QuantityID { get; set; }
        public string QuantityName { get; set; }
        public int SeqNr { get; private set; } 


        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Setting the current value again does nothing, so the parent is never told about
                // a change that did not happen.
                if (value == _isSelected)
                    return;

                _isSelected = value;
                _parent.FilterQuantitySelectionChanged(this);
                OnPropertyChanged("IsSelected");
            }
        }

        #endregion //Interface 
    }
}
