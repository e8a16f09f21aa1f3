/*
 * Builds the equipment picker for a cardio heart-rate protocol. The constructor reads the gym's
 * eligible machines once from the database and wraps each in a MachineDetailVM along with the
 * machine icon folder. The view selects machines and exercises on those wrappers, and
 * SelectedExerIDs gathers the chosen exercise IDs from them; that list decides whether OK is
 * enabled. OK hands control back to the owning training editor, Cancel broadcasts a close message,
 * and ResetSelection clears every machine so the dialog can be reused.
 */
using System.Collections.Generic;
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
    public class ProtocolCardioEquipVM : ViewModelBase
    {
        // PRIVATE MEMBERS

        private ITrainingEditor _parent;
        private RelayCommand _dialogOkCommand;
        private RelayCommand _dialogCancelCommand;


        // CONSTRUCTOR

        public ProtocolCardioEquipVM(ITrainingEditor parent)
        {
            _parent = parent;

            string machiconpath = IconHelper.GetMachineIconDir();
            List<MachineDetail> machines = null;
            // The unit of work lives only for this query and is disposed before the wrappers are
            // built, so the machine list is a snapshot taken when the dialog is created.
            using (UnitOfWork _UoW = new UnitOfWork())
            {
                machines = _UoW.Machines.GetCardioHRProtocolMachinesInGym();
            }

            // Always assigned, even when the query returns null, so the view and SelectedExerIDs
            // get an empty list rather than null.
            ProtocolMachines = new List<MachineDetailVM>();
            if (machines != null)
            {
                MachineDetailVM newmachinevm;
                foreach (MachineDetail m in machines)
                {
                    newmachinevm = new MachineDetailVM(m, machiconpath);
                    if (newmachinevm != null)
                    {
                        ProtocolMachines.Add(newmachinevm);
                    }
                }
            }
        }



        // PROPERTIES

        public List<MachineDetailVM> ProtocolMachines
        {
            get;
            set;
        }

        public string MachinesHeader
        {
            get
            {
                return Strings.Label_AvailableEquip;
            }
        }

        /// <summary>
        /// Rebuilt on every read: only machines with IsSelected contribute, and their exercise IDs
        /// are appended in list order. Example: machine A is selected with IDs 3 and 7, and machine
        /// B is not selected with ID 9; the result is 3, 7.
        /// </summary>
        public List<int> SelectedExerIDs
        {
            get
            {
                List<int> ids = new List<int>();
                foreach (MachineDetailVM m in ProtocolMachines )
                {
                    if (m.IsSelected)
                    {
                        ids.AddRange(m.SelectedExerIDs);
                    }
                }

                return ids;
            }
        }


        #region COMMANDS

        public ICommand DialogOkCommand
        {
            get
            {
                if (_dialogOkCommand == null)
                {
                    _dialogOkCommand = new RelayCommand(
                        param => this.OkButton(),
                        param => this.CanOkButton
                        );
                }

                return _dialogOkCommand;
            }
        }

        public ICommand DialogCancelCommand
        {
            get
            {
                if (_dialogCancelCommand == null)
                {
                    _dialogCancelCommand = new RelayCommand(
                        param => this.CancelButton()
                        );
                }

                return _dialogCancelCommand;
            }
        }

        #endregion


        // PRIVATE METHODS

        private bool CanOkButton
        {
            get
            {
                // OK stays disabled until at least one exercise on a selected machine is chosen; a
                // selected machine with no chosen exercises still gives a count of zero.
                return ( SelectedExerIDs.Count > 0 );
            }
        }

        private void OkButton()
        {
            // Only signals the parent editor; nothing in this method closes the dialog.
            _parent.OnProtCardioPreviewAdded();
        }

        private void CancelButton()
        {
            // The dialog is closed through the messenger by this message name, so the listener
            // must use exactly the same string.
            Messenger.NotifyColleagues("CLOSE_DIALOG_PROT_CARDIO_EQUIP");
        }


        // PUBLIC METHODS

        public void ResetSelection()
        {
            foreach ( MachineDetailVM m in ProtocolMachines )
            {
                m.ResetSelection();
            }
        }
    }

}
