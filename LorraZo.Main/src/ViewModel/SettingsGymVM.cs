/*
 * Serves the gym setup page of the settings screens. Each command only asks the parent
 * SettingsViewModel to open one third-level sheet, so the navigation state lives in the parent and
 * not here. The page holds no editable data, so its settings-workspace and view-model status
 * members report a fixed state: nothing pending, nothing to save, always OK, no error.
 */
using System.ComponentModel;

using System.Windows;
using System.Windows.Input;


using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.Common.HelperFunctions;
using LorraZo.DataAccess.Repositories;
using LorraZo.Controller;
using LorraZo.StringResource;

using LorraZo.Main.ViewModelHelper;



namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class SettingsGymVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel2VM
    {
        /// <summary>
        /// Parent that owns the settings navigation; every sheet selection is routed through it.
        /// </summary>
        private SettingsViewModel _parent;
        private RelayCommand _selectEquipCommand;
        private RelayCommand _selectExerciseCommand;
        private RelayCommand _selectCardioTestCommand;
        private RelayCommand _selectExtraTestCommand;
        private RelayCommand _selectXXXCommand;


        public SettingsGymVM(SettingsViewModel parent)
        {
            _parent = parent;
        }


        public override string DisplayName
        {
            get
            {
                return Strings.Label_GymSetup;
            }
        }



        #region COMMANDS

        /// <summary>
        /// Each command is created on first read and then reused, so bindings always get the same
        /// instance. None has a can-execute check, so all of these buttons stay enabled.
        /// </summary>
        public ICommand SelectEquipCommand
        {
            get
            {
                if (_selectEquipCommand == null)
                {
                    _selectEquipCommand = new RelayCommand(
                        param => this.SelectEquip()
                        );
                }

                return _selectEquipCommand;
            }
        }

        public ICommand SelectExerciseCommand
        {
            get
            {
                if (_selectExerciseCommand == null)
                {
                    _selectExerciseCommand = new RelayCommand(
                        param => this.SelectExercise()
                        );
                }

                return _selectExerciseCommand;
            }
        }

        public ICommand SelectCardioTestCommand
        {
            get
            {
                if (_selectCardioTestCommand == null)
                {
                    _selectCardioTestCommand = new RelayCommand(
                        param => this.SelectCardioTest()
                        );
                }

                return _selectCardioTestCommand;
            }
        }




        public ICommand SelectExtraTestCommand
        {
            get
            {
                if (_selectExtraTestCommand == null)
                {
                    _selectExtraTestCommand = new RelayCommand(
                        param => this.SelectExtraTest()
                        );
                }

                return _selectExtraTestCommand;
            }
        }


        public ICommand SelectXXXCommand
        {
            get
            {
                if (_selectXXXCommand == null)
                {
                    _selectXXXCommand = new RelayCommand(
                        param => this.SelectXXX()
                        );
                }

                return _selectXXXCommand;
            }
        }

        #endregion



        // PRIVATE METHODS

        private void SelectEquip()
        {
            _parent.OnLevel3SheetSelected(SettingsLevel3.EQUIP);
        }

        private void SelectExercise()
        {
            _parent.OnLevel3SheetSelected(SettingsLevel3.EXERCISE);
        }

        private void SelectCardioTest()
        {
            _parent.OnLevel3SheetSelected(SettingsLevel3.CARDIO_TEST);
        }

        private void SelectExtraTest()
        {
            // The extra-test button opens the MANUAL_TEST sheet; the command name and the enum
            // value differ, so keep them paired when making changes.
            _parent.OnLevel3SheetSelected(SettingsLevel3.MANUAL_TEST);
        }

        private void SelectXXX()
        {
        }



        #region ISettingsWorkspaceVM MEMBERS

        /// <summary>
        /// Always false because this page edits nothing, so it never reports unsaved changes to the
        /// parent.
        /// </summary>
        public bool SavePending
        {
            get { return false; }
        }

        public void SaveSettingsSheet()
        {
        }

        #endregion



        #region IViewModel MEMBERS

        /// <summary>
        /// Fixed values: both setters discard what is assigned, so this page always reads as OK
        /// with ErrorCodeApp.NONE.
        /// </summary>
        public bool IsVMOk
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        public ErrorCodeApp LastVMError
        {
            get
            {
                return ErrorCodeApp.NONE;
            }
            set
            {
            }
        }

        #endregion IViewModel MEMBERS

    }

}
