/*
 * Lists the gym's machines that have exercises, as selectable items split into a strength group
 * and a cardio group, and passes item events on to the parent ITrainingEditor. The list is built
 * from the database on first use by any public member and then kept. Each item's IsSelected means
 * its machine is in the training concept, and IsCurrent marks the item whose detail is open. A
 * selection change clears IsCurrent on every item before setting it on one, so at most one item is
 * current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using LorraZo.Common.HelperFunctions;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using LorraZo.StringResource;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// ViewModel for the available equipment in a Training.
    /// </summary>
    public class TrainingEquipmentViewModel : ViewModelBase, IEquipmentViewModel, IContainerMachineDetail
    {
        #region Fields
        /// <summary>
        /// Null until InitialiseEquipment runs; after that it is a list, which may be empty.
        /// </summary>
        private List<DisplayItemSelectableViewModel> _displayEquipItem;

        private ITrainingEditor _parent;
        /// <summary>
        /// Once true, the list is never rebuilt, so machines added to the gym later appear only in
        /// a new instance.
        /// </summary>
        private bool _areEquipmentInitialised;
        #endregion // Fields

        #region Constructors

        public TrainingEquipmentViewModel(ITrainingEditor parent) {
			this._parent = parent;
            _areEquipmentInitialised = false;
		}
	    #endregion // Constructor


        #region Properties

        /// <summary>
        /// Data Module bound to the top part of the screen
        /// Display options
        /// </summary>
		public List<DisplayItemSelectableViewModel> DisplayItems {
			get {
                if (_areEquipmentInitialised == false)
                    InitialiseEquipment();
				return _displayEquipItem;
			}
		}
		
	

		/// <summary>
		/// Returns the (possibly generated) user-friendly name for this object, including any relevant data
        /// Available Equipment
		/// </summary>
		public override String DisplayName {
			get {
				return Strings.Label_AvailableEquip;
			}
		}

        #endregion // Properties

        #region Public Control Methods

        /// <summary>
        /// Reset Equipment Items
        /// </summary>
        public void Reset() {
            // Clears both flags on every item, so nothing is in the training and no detail is
            // marked current.
            if (_areEquipmentInitialised == false)
                InitialiseEquipment();

            if (_displayEquipItem != null) {
                foreach (DisplayItemSelectableViewModel item in _displayEquipItem) {
                    item.IsSelected = false;
                    item.IsCurrent = false;
                }
            }
        }

        /// <summary>
        /// Cancel Selection of Equipment Items
        /// </summary>
        public void CancelSelection() {
            // Keeps IsSelected and clears only IsCurrent, so machines stay in the training while
            // no item is marked current.
            if (_areEquipmentInitialised == false)
                InitialiseEquipment();

            if (_displayEquipItem != null) {
                foreach (DisplayItemSelectableViewModel item in _displayEquipItem) {
                    item.IsCurrent = false;
                }
            }
        }

        /// <summary>
        /// Synchronise with ConceptTraining
        /// </summary>
        /// <param name="concept"></param>
        public void SynchroniseWithConceptTraining(TrainingConceptViewModelBase concept){
            // concept must not be null. Every item's IsSelected is overwritten, so an item that is
            // no longer in the concept is deselected, not just left as it was.
            if (_areEquipmentInitialised == false)
                InitialiseEquipment();

            if (_displayEquipItem != null) {
                foreach (DisplayItemSelectableViewModel item in _displayEquipItem) {
                    item.IsSelected = concept.ContainsMachine(item.DeviceId) ? true : false;
                }
            }
        }

        /// <summary>
        /// Called from IContainerMachineDetail interface only, when a 
        /// command from IEquipmentMachineDetail sets its _isShowingOption value to false.
        /// </summary>
        public void MachineDetailCloseOption() {
            // The current marks are cleared before the parent is told, so the parent sees no item
            // as current.
            if (_areEquipmentInitialised == false)
                InitialiseEquipment();

            if (_displayEquipItem != null) {
                foreach (DisplayItemSelectableViewModel item in _displayEquipItem) {
                    item.IsCurrent = false;
                }
            }
            _parent.OnMachineDetailCloseRequest();
        }

        #endregion //Public Control Methods

        #region Public Event Handlers

        /// <summary>
        /// Called from IEquipmentItem interface only. Option not selected anymore.
        /// </summary>
        /// <param name="item">IEquipment item</param>
        public void OnEquipmentItemSelectionChanged(DisplayItemSelectableViewModel item) {
            // For example, if A is current and the user picks B, A.IsCurrent becomes false,
            // B.IsCurrent true, and the parent gets B. The list is not built here, because only
            // items made by InitialiseEquipment call this.
            if (_displayEquipItem != null) {
                foreach (DisplayItemSelectableViewModel i in _displayEquipItem) {
                    i.IsCurrent = false;
                }
            }
            item.IsCurrent = true;
            _parent.OnEquipmentItemSelectionChanged(this, item);
        }
        #endregion // Public Event Handlers

        #region Private Helpers


        /// <summary>
        /// add Item to Training.
        /// </summary>
        /// <param name="item">MachineDetailViewModelBase</param>
        public void OnTrainingItemAdd(MachineDetailViewModelBase item) {

            // Passes the item to the parent unchanged; this class keeps no record of it.
            _parent.OnTrainingItemAdd(item);
        }

        #endregion // Private Helpers
        #region Implementations


        /// <summary>
        /// Runs the whole build inside one UnitOfWork: one query for the gym's machine IDs, then an
        /// exercise check for each ID and a type query for each machine that passes. A null ID list
        /// leaves an empty list, but it is still marked as built.
        /// </summary>
        private void InitialiseEquipment()
        {
            if (_areEquipmentInitialised)
                return;

            Stopwatch stopWatch = Stopwatch.StartNew();
            _displayEquipItem = new List<DisplayItemSelectableViewModel>();
			GroupViewModel gWeightTraining = new GroupViewModel(Strings.Label_Strength, 0);
			GroupViewModel gCardio = new GroupViewModel(Strings.Label_Cardio, 0);
            using (UnitOfWork UoW = new UnitOfWork())
            {
                //Get a list of machine ID.
                List<int> deviceIdList = UoW.Machines.GetMachineIDsInGym();
                if (deviceIdList != null)
                {
                    foreach (int deviceId in deviceIdList)
                    {
                        bool CONTAINS = UoW.Machines.ContainsExercisesInGym(deviceId);
                        if (CONTAINS)
                        {
                            // Only STRENGTH goes to the strength group; every other device
                            // type goes to cardio.
                            TypeDevice type = UoW.Machines.GetMachineType(deviceId);
                            if (type == TypeDevice.STRENGTH)
                            {
                                DisplayItemSelectableViewModel item = new DisplayItemSelectableViewModel(this, deviceId, gWeightTraining);
                                if (item != null)
                                    _displayEquipItem.Add(item);
                            }
                            else
                            {
                                DisplayItemSelectableViewModel item = new DisplayItemSelectableViewModel(this, deviceId, gCardio);
                                if (item != null)
                                    _displayEquipItem.Add(item);
                            }
                        }
                    }
                }
            }

            // The elapsed build time is written to the error log file.
            stopWatch.Stop();
            TimeSpan timeTaken = stopWatch.Elapsed;
            ErrorLogFile.LogRaw("  _____TrainingEQUIP : " + timeTaken.ToString() + ".");
            _areEquipmentInitialised = true;
        }

        #endregion Implementations
    }
}
