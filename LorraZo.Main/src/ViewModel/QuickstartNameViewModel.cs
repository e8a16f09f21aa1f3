/*
 * Wraps one QuickstartName entry for a quickstart list, exposing its ID, name and exercise ID plus
 * a selection flag. Selecting the entry tells the parent TrainingQuickstartViewModel through
 * OnQuickstartSelectionChanged. The show command first calls OnQuickstartShow and then marks the
 * entry selected, which can trigger the selection callback as well.
 */
using LorraZo.Model;
using LorraZo.Common.HelperFunctions;
using System.Windows.Input;

namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Viewmodel for using quickstart
    /// </summary>
    public class QuickstartNameViewModel : ViewModelBase
    {
        #region Fields

        private QuickstartName _quickstartName = null;
        private bool _isSelected = false;

        private TrainingQuickstartViewModel _parent;

        RelayCommand _showQuickstartCommand;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Parent may be null, in which case both parent callbacks are skipped. quickstartName is
        /// read by every display property.
        /// </summary>
        public QuickstartNameViewModel(TrainingQuickstartViewModel parent, QuickstartName quickstartName)
        {
            _parent = parent;
            _quickstartName = quickstartName;
        }

        #endregion Constructors

        #region Displayprops

        public int QuickstartID
        {
            get { return _quickstartName.QuickstartID; }
        }

        public string Name
        {
            get { return _quickstartName.Name; }
        }

        public int ExerciseID
        {
            get { return _quickstartName.ExerciseID; }
        }

        /// <summary>
        /// Signal show in the whole viewmodel group that this viewmodel should be shown in detail.
        /// </summary>
        public bool IsQuickstartSelected
        {
            get { return _isSelected; }
            set
            {
                // Only an actual change does anything, and the parent hears only of selection,
                // never deselection, before PropertyChanged is raised. Example: going from false
                // to true calls OnQuickstartSelectionChanged and then raises the change; going
                // back to false only raises the change.
                if (value != _isSelected)
                {
                    _isSelected = value;

                    // Do something special when the quickstart is selected in the list
                    if (_isSelected && _parent != null)
                    {
                        _parent.OnQuickstartSelectionChanged(this);
                    }
                    base.OnPropertyChanged("IsQuickstartSelected");
                }
            }
        }

        #endregion DisplayProps

        #region Commands

        /// <summary>
        /// Returns the command that shows this quickstart and marks it selected.
        /// </summary>
        public ICommand ShowQuickstartCommand
        {
            get
            {
                if (_showQuickstartCommand == null)
                    _showQuickstartCommand = new RelayCommand(param => this.ShowQuickstart());

                return _showQuickstartCommand;
            }
        }
        
        #endregion Commands

        private void ShowQuickstart()
        {
            if (_parent != null)
            {
                // If the entry is already selected, the assignment below changes nothing, so only
                // OnQuickstartShow reaches the parent.
                _parent.OnQuickstartShow(this);
            }
            // Mark as selected
            IsQuickstartSelected = true;
        }
    }
}
