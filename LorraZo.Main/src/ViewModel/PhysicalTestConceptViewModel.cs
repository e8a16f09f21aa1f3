/*
 * Adds a save-as-anonymous command to the concept. It is enabled only while the parent has no
 * sub-sheet enabled, changes are pending and the concept has items, and running it hands the save
 * to a PhysicalTestCreationViewModel parent.
 */
using System.Windows.Input;
using LorraZo.Common.HelperFunctions;

namespace LorraZo.Main.ViewModel
{
    public class PhysicalTestConceptViewModel : PTConceptViewModelBase
	{
        private RelayCommand _saveAsAnonymousCommand;
        //*** CONSTRUCTORS ****************************************
        public PhysicalTestConceptViewModel(PTCreationViewModelBase parent)
            : base(parent)
		{
		}

        public ICommand SaveAsAnonymousCommand
        {
            get
            {
                if (_saveAsAnonymousCommand == null)
                    _saveAsAnonymousCommand = new RelayCommand(param => SaveAsAnonymous(), param => CanSaveAsAnonymous);

                return _saveAsAnonymousCommand;
            }
        }

        private bool CanSaveAsAnonymous
        {
            get { return (!_parent.SubSheetEnabled && ConceptSavePending && !IsEmpty); }
        }

        private void SaveAsAnonymous()
        {
            // With any other parent type the command does nothing.
            if (_parent is PhysicalTestCreationViewModel)
                (_parent as PhysicalTestCreationViewModel).SaveAsAnonymous();
        }
    }
}
