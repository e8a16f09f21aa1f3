/*
 * Adds a selection flag and a select command to an ExtraTestViewModel built from an ExtraTest.
 * Running the command does not change IsSelected. It hands this item to the parent
 * PhysicalTestExtratestViewModel, and the flag is changed only through its setter.
 */
using LorraZo.Model;
using System.Windows.Input;
using LorraZo.Common.HelperFunctions;

namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// decorated ExtraTestViewModel that can be selected
    /// </summary>
    public class ExtraTestSelectableViewModel : ExtraTestViewModel
    {
        /// <summary>
        /// Changed only through IsSelected, which raises a notification only on a real change.
        /// </summary>
        private bool _isSelected;
        private PhysicalTestExtratestViewModel _parent;
        private RelayCommand _selectExtraTestCommand;

        public ExtraTestSelectableViewModel(PhysicalTestExtratestViewModel parent, ExtraTest extra)
            : base(extra)
        {
            _parent = parent;
        }


        /// <summary>
        /// Gets the select extratest command
        /// </summary>
        public ICommand SelectExtraTestCommand
        {
            get
            {
                if (_selectExtraTestCommand == null)
                {
                    // Created on first use and cached for all later reads.
                    _selectExtraTestCommand = new RelayCommand(param => SelectExtraTest());
                }

                return _selectExtraTestCommand;
            }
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

        /// <summary>
        /// Propagate the selection to the parent
        /// </summary>
        private void SelectExtraTest()
        {
            // Passes this item, so the parent knows which extra test was chosen.
            _parent.OnPhysicalTestExtraTestSelectionChanged(this);
        }

    }
}
