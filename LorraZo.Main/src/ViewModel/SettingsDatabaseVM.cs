/*
 * Database section of the settings. Each command is created on first read and asks the parent
 * SettingsViewModel to open one third-level sheet: automatic backup, locations, info, backup,
 * restore or diagnose. Like the other settings pages, it holds no settings of its own, so the save
 * and status members always report nothing pending, success and no error.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using LorraZo.Business;
using LorraZo.Model;
using LorraZo.StringResource;
using RelayCommand = LorraZo.Common.HelperFunctions.RelayCommand;


namespace LorraZo.Main.ViewModel
{
	/*===========================================================================
	 * CLASS SettingsDatabaseVM --> VIEWMODEL
	 *=========================================================================*/
	public class SettingsDatabaseVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel2VM
	{
		#region global variables
		/// <summary>
		/// Every command on this page forwards to this parent, which switches the visible sheet.
		/// </summary>
		private SettingsViewModel _parent;

		private RelayCommand _selectDBAutoBackupCommand;
		private RelayCommand _selectDBLocationsCommand;
		private RelayCommand _selectDBInfoCommand;
		private RelayCommand _selectDBBackupCommand;
		private RelayCommand _selectDBRestoreCommand;
		private RelayCommand _selectDBDiagnoseCommand;

		private RelayCommand _selectXXXCommand;
		#endregion global variables


		#region PROPERTIES
		public SettingsDatabaseVM(SettingsViewModel parent)
		{
			_parent = parent;
		}


		public override string DisplayName 
		{ 
			get
			{
				// The page title is the localized database-settings label.
				return Strings.Label_DBSettings;
			}
		}



		public ICommand SelectDBAutoBackupCommand
		{
			get
			{
				// Each command is created once, the first time it is read, and reused afterwards.
				if (_selectDBAutoBackupCommand == null)
					_selectDBAutoBackupCommand = new RelayCommand(param => this.SelectDBAutoBackup());

				return _selectDBAutoBackupCommand;
			}
		}

		public ICommand SelectDBLocationsCommand
		{
			get
			{
				if (_selectDBLocationsCommand == null)
					_selectDBLocationsCommand = new RelayCommand(param => this.SelectDBLocations());

				return _selectDBLocationsCommand;
			}
		}

		public ICommand SelectDBInfoCommand
		{
			get
			{
				if (_selectDBInfoCommand == null)
					_selectDBInfoCommand = new RelayCommand(param => this.SelectDBInfo());

				return _selectDBInfoCommand;
			}
		}

		public ICommand SelectDBBackupCommand
		{
			get
			{
				if (_selectDBBackupCommand == null)
					_selectDBBackupCommand = new RelayCommand(param => this.SelectDBBackup());

				return _selectDBBackupCommand;
			}
		}

		public ICommand SelectDBRestoreCommand
		{
			get
			{
				if (_selectDBRestoreCommand == null)
					_selectDBRestoreCommand = new RelayCommand(param => this.SelectDBRestore());

				return _selectDBRestoreCommand;
			}
		}

		public ICommand SelectDBDiagnoseCommand
		{
			get
			{
				if (_selectDBDiagnoseCommand == null)
					_selectDBDiagnoseCommand = new RelayCommand(param => this.SelectDBDiagnose());

				return _selectDBDiagnoseCommand;
			}
		}

		public ICommand SelectXXXCommand
		{
			get
			{
				if (_selectXXXCommand == null)
					_selectXXXCommand = new RelayCommand(param => this.SelectXXX());

				return _selectXXXCommand;
			}
		}


		#region PRIVATE FUNCTIONS
		private void SelectDBAutoBackup()
		{
			// Each private Select method here passes one fixed SettingsLevel3 value to the parent.
			_parent.OnLevel3SheetSelected(SettingsLevel3.DB_AUTO_BACKUP);
		}

		private void SelectDBLocations()
		{
			_parent.OnLevel3SheetSelected(SettingsLevel3.DB_LOCATION);
		}
		
		private void SelectDBInfo()
		{
			_parent.OnLevel3SheetSelected(SettingsLevel3.DB_INFO);
		}
		
		private void SelectDBBackup()
		{
			_parent.OnLevel3SheetSelected(SettingsLevel3.DB_BACKUP);
		}
		
		private void SelectDBRestore()
		{
			_parent.OnLevel3SheetSelected(SettingsLevel3.DB_RESTORE);
		}
		
		private void SelectDBDiagnose()
		{
			// Diagnose goes through the same path as the other sheets; only the sheet ID differs.
			_parent.OnLevel3SheetSelected(SettingsLevel3.DB_DIAGNOSE);
		}
		
		
		private void SelectXXX()
		{
		}


		#endregion PRIVATE FUNCTIONS


		#endregion PROPERTIES





		#region ISettingsWorkspaceVM MEMBERS
		//
		// INTERFACE: ISettingsWorkspaceVM
		//
		public bool SavePending
		{
			get 
			{
				// Always false, so leaving this page never triggers a save prompt.
				return false;
			}
		}

		/// <summary>
		/// Empty, because this page has nothing to save.
		/// </summary>
		public void SaveSettingsSheet()
		{
		}
		#endregion ISettingsWorkspaceVM




		#region ISettingsLevel2VM MEMBERS

		public bool IsVMOk
		{
			get
			{
				// Always true. The setter discards any value it is given.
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
				// Always NoError. Assigned values are ignored.
				return ErrorCodeApp.NONE;
			}
			set
			{
			}
		}
		#endregion ISettingsLevel2VM
	}
}
