/*
 * Backs a dialog that lists the gym's strength-protocol machines so that exercises can be chosen
 * for a strength test. The constructor loads the machines once through a unit of work and wraps
 * each one with the shared icon folder. SelectedExerIDs gathers exercise IDs from the selected
 * machines. OK is enabled only when at least one exercise is chosen, and it tells the parent.
 * Cancel sends a close-dialog message, and ResetSelection clears every machine's choices.
 */
using LorraZo.Main.ViewModelHelper;
using LorraZo.StringResource;
using System.Collections.Generic;
using System.Windows.Input;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
	/*===========================================================================
	 * CLASS ProtocolStrengthEquipVM --> VIEWMODEL
	 *=========================================================================*/
	public class ProtocolStrengthEquipVM : ViewModelBase
	{
		#region global variables
		private ITrainingEditor _parent;
		private Common.HelperFunctions.RelayCommand _dialogOkCommand;
		private Common.HelperFunctions.RelayCommand _dialogCancelCommand;
		#endregion global variables


		/*=======================================================================
		 * CONSTRUCTOR
		 *=====================================================================*/
		public ProtocolStrengthEquipVM(ITrainingEditor parent)
		{
			_parent = parent;

			// The icon folder is looked up once and given to every machine wrapper.
			string machineDir = LorraZo.Main.ViewModelHelper.IconHelper.GetMachineIconDir();

			// get all strength machines in gym
			List<Model.MachineDetail> machines = null;

			using (var uow = new DataAccess.Repositories.UnitOfWork())
			{
				machines = uow.Machines.GetStrengthProtocolMachinesInGym();
			}

			ProtocolMachines = new List<MachineDetailVM>();

			// When the query returns null, the dialog shows an empty machine list.
			if (machines != null)
			{
				foreach (Model.MachineDetail md in machines)
				{
					var machine = new MachineDetailVM(md, machineDir);

					if (machine != null)
						ProtocolMachines.Add(machine);
				}
			}
		}


		#region PROPERTIES
		public List<MachineDetailVM> ProtocolMachines { get; set; }


		public string MachinesHeader
		{
			get
			{ 
				return Strings.Label_AvailableEquip; 
			}
		}

		public List<int> SelectedExerIDs
		{
			get
			{
				// A new list is built on every read. IDs appear in machine order, and exercises of
				// machines that are not selected are left out.
				var list = new List<int>();

				foreach(MachineDetailVM md in ProtocolMachines)
				{
					if (md.IsSelected)
					{
						list.AddRange(md.SelectedExerIDs);
					}
				}

				return list;
			}
		}
		#endregion PROPERTIES


		#region BUTTON COMMANDS
		public ICommand DialogOkCommand
		{
			get
			{
				if (_dialogOkCommand == null)
					_dialogOkCommand = new Common.HelperFunctions.RelayCommand(
						param => this.OkButton(),
						param => this.CanOkButton);

				return _dialogOkCommand;
			}
		}


		public ICommand DialogCancelCommand
		{
			get
			{
				if (_dialogCancelCommand == null)
					_dialogCancelCommand = new Common.HelperFunctions.RelayCommand(
						param => this.CancelButton());

				return _dialogCancelCommand;
			}
		}
		#endregion BUTTON COMMANDS


		#region PRIVATE FUNCTIONS
		bool CanOkButton
		{
			get
			{
				return SelectedExerIDs.Count > 0;
			}
		}

		void OkButton()
		{
			// OK does not close the dialog here; it only tells the parent that a strength protocol
			// preview has been added.
			_parent.OnProtStrengthPreviewAdded();
		}


		void CancelButton()
		{
			// The dialog is closed by broadcasting this message instead of calling the parent.
			Messenger.NotifyColleagues("CLOSE_DIALOG_PROT_STRENGTH_EQUIP");
		}
		#endregion PRIVATE FUNCTIONS


		public void ResetSelection()
		{
			// Clears the selection on every machine while keeping the loaded machine list.
			foreach (MachineDetailVM md in ProtocolMachines)
			{
				md.ResetSelection();
			}
		}
	}
}
