/*
 * Top page of the settings area. Each command is created the first time it is read, and each one
 * asks the parent SettingsViewModel to open a second-level sheet. The initial-import command is
 * the exception: it goes straight to the third-level patient import sheet. The technical analysis
 * entry depends on an application property. The page holds no settings of its own, so its save and
 * error members always report nothing pending, success and no error.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using LorraZo.Business;
using LorraZo.DBHelper;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using RelayCommand = LorraZo.Common.HelperFunctions.RelayCommand;


namespace LorraZo.Main.ViewModel
{
	/*===========================================================================
	 * CLASS SettingsLevel1VM --> VIEWMODEL
	 *=========================================================================*/
	public class SettingsLevel1VM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel1VM
	{
		#region global variables
		/// <summary>
		/// The parent decides which sheet is shown; this page only passes the chosen sheet ID to
		/// it.
		/// </summary>
		private SettingsViewModel _parent;

		private RelayCommand _selectClinicalCommand;
		private RelayCommand _selectTrainingCommand;
		private RelayCommand _selectGymCommand;
		private RelayCommand _selectClientModeCommand;
		private RelayCommand _selectServiceCommand;
		private RelayCommand _selectSystemCommand;
		private RelayCommand _selectDatabaseCommand;
		private RelayCommand _selectChipcardCommand;
		private RelayCommand _selectInitialImportCommand;
		private RelayCommand _techAnalysisCommand;
		#endregion global variables


		#region PROPERTIES
		public SettingsLevel1VM(SettingsViewModel parent)
		{
			_parent = parent;
		}


		public override string DisplayName 
		{ 
			get
			{
				// The title comes from localized string resources, not from a stored field.
				return StringResource.Strings.Label_Settings;
			}
		}


		public ICommand SelectClinicalCommand
		{
			get
			{
				// The same create-once-and-reuse pattern is used by every command on this page.
				if (_selectClinicalCommand == null)
					_selectClinicalCommand = new RelayCommand(param => this.SelectClinical());

				return _selectClinicalCommand;
			}
		}

		public ICommand SelectTrainingCommand
		{
			get
			{
				if (_selectTrainingCommand == null)
					_selectTrainingCommand = new RelayCommand(param => this.SelectTraining());

				return _selectTrainingCommand;
			}
		}

		public ICommand SelectGymCommand
		{
			get
			{
				if (_selectGymCommand == null)
					_selectGymCommand = new RelayCommand(param => this.SelectGym());

				return _selectGymCommand;
			}
		}

		public ICommand SelectClientModeCommand
		{
			get
			{
				if (_selectClientModeCommand == null)
					_selectClientModeCommand = new RelayCommand(param => this.SelectClientMode());

				return _selectClientModeCommand;
			}
		}

		public ICommand SelectServiceCommand
		{
			get
			{
				if (_selectServiceCommand == null)
					_selectServiceCommand = new RelayCommand(param => this.SelectService());

				return _selectServiceCommand;
			}
		}

		public ICommand SelectSystemCommand
		{
			get
			{
				if (_selectSystemCommand == null)
					_selectSystemCommand = new RelayCommand(param => this.SelectSystem());

				return _selectSystemCommand;
			}
		}

		public ICommand SelectDatabaseCommand
		{
			get
			{
				if (_selectDatabaseCommand == null)
					_selectDatabaseCommand = new RelayCommand(param => this.SelectDatabase());

				return _selectDatabaseCommand;
			}
		}

		public ICommand SelectChipcardCommand
		{
			get
			{
				if (_selectChipcardCommand == null)
					_selectChipcardCommand = new RelayCommand(param => this.SelectChipcard());

				return _selectChipcardCommand;
			}
		}


		public ICommand SelectInitialImportCommand
		{
			get
			{
				if (_selectInitialImportCommand == null)
					_selectInitialImportCommand = new RelayCommand(param => this.SelectInitialImport());

				return _selectInitialImportCommand;
			}
		}


		#region PRIVATE FUNCTIONS
		private void SelectClinical()
		{
			// Each private Select method passes one fixed SettingsLevel2 value to the parent.
			_parent.OnLevel2SheetSelected(SettingsLevel2.CLINICAL);
		}

		private void SelectTraining()
		{
			_parent.OnLevel2SheetSelected(SettingsLevel2.TRAINING);
		}

		private void SelectGym()
		{
			_parent.OnLevel2SheetSelected(SettingsLevel2.GYM);
		}

		private void SelectClientMode()
		{
			_parent.OnLevel2SheetSelected(SettingsLevel2.CLIENTMODE);
		}


		private void SelectService()
		{
			_parent.OnLevel2SheetSelected(SettingsLevel2.SERVICE);
		}

		private void SelectSystem()
		{
			_parent.OnLevel2SheetSelected(SettingsLevel2.SYSTEM);
		}

		private void SelectDatabase()
		{
			_parent.OnLevel2SheetSelected(SettingsLevel2.DATABASE);
		}

		private void SelectChipcard()
		{
			_parent.OnLevel2SheetSelected(SettingsLevel2.CHIPCARD);
		}


		private void SelectInitialImport()
		{
			// Skips the second level and opens the import sheet directly at the third level.
			_parent.OnLevel3SheetSelected(SettingsLevel3.IMPORT_PATIENTS);
		}


		public ICommand TechAnalysisCommand
		{
			get
			{
				if (_techAnalysisCommand == null)
					_techAnalysisCommand = new RelayCommand(param => this.TechAnalysis());

				return _techAnalysisCommand;
			}
		}


		private void TechAnalysis()
		{
			_parent.OnLevel2SheetSelected(SettingsLevel2.TECH_ANALYSIS);
		}


		public bool TechAnalysisEnabled
		{
			get 
			{
				// When the property was never set, technical analysis counts as disabled.
				if (!Application.Current.Properties.Contains(AppProperty.TECH_ANALYSIS_ENABLED))
					return false;

				// When the property is present, its stored value is read as a bool.
				return (bool)Application.Current.Properties[AppProperty.TECH_ANALYSIS_ENABLED];
			}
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
				// Always false, so the parent never finds unsaved changes on this page.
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





		#region ISettingsLevel1VM MEMBERS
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
		#endregion ISettingsLevel1VM
	}
}
