/*
 * Lists the cardio tests of the gym's cardio machines as selectable entries for a physical test,
 * and passes an entry's selection change on to the parent creation view model. The list is built
 * from the database on first use by any public member and then kept: for each cardio machine in
 * the gym, one DisplayPTCardioSelectVM per in-gym cardio test of that machine, all under one group
 * per machine named like the concept's cardio groups (short name, a space, then name). An entry's
 * IsSelected means its test is in the concept test; SynchroniseEquipWithConceptTest copies that
 * state from the concept. The machine icon folder is the parent's.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Repositories;
using LorraZo.Main.ViewModelHelper;
using LorraZo.Model;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// ViewModel for the cardio equipment sheet of the physical test creation page.
    /// </summary>
    public class PTCardioEquipViewModel : ViewModelBase, IPhysicalTestWorkspaceViewModel
    {
        #region Fields
        /// <summary>
        /// Null until InitialiseEquipment runs; after that it is a list, which may be empty.
        /// </summary>
        private List<DisplayPTCardioSelectVM> _displayEquipItem;

        /// <summary>
        /// The creation page that receives selection changes and supplies the icon folder.
        /// </summary>
        private PTCreationViewModelBase _parent;

        /// <summary>
        /// Once true, the list is never rebuilt, so tests added to the gym later appear only in a
        /// new instance.
        /// </summary>
        private bool _areEquipmentInitialised;

        private bool disposed;
        #endregion // Fields

        #region Constructor
        public PTCardioEquipViewModel(PTCreationViewModelBase parent)
        {
            _parent = parent;
            // The entries read the folder from here while they are built, so it is fixed first.
            MachineIconDir = (parent != null) ? parent.MachineIconDir : IconHelper.GetMachineIconDir();
            _areEquipmentInitialised = false;
        }
        #endregion // Constructor

        #region Properties

        /// <summary>
        /// One entry per in-gym cardio test, machine by machine; each entry carries its machine's
        /// group.
        /// </summary>
        public List<DisplayPTCardioSelectVM> DisplayItems
        {
            get
            {
                if (_areEquipmentInitialised == false)
                    InitialiseEquipment();
                return _displayEquipItem;
            }
        }

        /// <summary>
        /// Folder of the machine icons, read by each entry for its icon.
        /// </summary>
        public String MachineIconDir
        {
            get;
            private set;
        }

        #endregion // Properties

        #region Public Control Methods

        /// <summary>
        /// Makes the entries show what the concept test holds. Every entry's IsSelected is
        /// overwritten, so a test no longer in the concept is deselected. A null concept changes
        /// nothing.
        /// </summary>
        /// <param name="concept">The concept test of the creation page.</param>
        public void SynchroniseEquipWithConceptTest(PTConceptViewModelBase concept)
        {
            if (concept == null)
                return;

            if (_areEquipmentInitialised == false)
                InitialiseEquipment();

            if (_displayEquipItem == null)
                return;

            foreach (DisplayPTCardioSelectVM item in _displayEquipItem)
            {
                item.IsSelected = concept.ContainsCardioTest(item.DeviceId, item.TestId);
            }
        }

        #endregion // Public Control Methods

        #region Public Event Handlers

        /// <summary>
        /// Called by an entry's select command. The entry's IsSelected is left as the binding set
        /// it; the parent adds or removes the test and resets the other sheets.
        /// </summary>
        /// <param name="item">The entry whose selection changed.</param>
        public void OnPTCardioSelectionChanged(DisplayPTCardioSelectVM item)
        {
            if (item == null || _parent == null)
                return;

            _parent.OnPTCardioEquipSelectionChanged(item);
        }

        #endregion // Public Event Handlers

        #region Implementations

        /// <summary>
        /// Runs the query inside one UnitOfWork: the cardio machines in the gym, then the in-gym
        /// cardio test IDs of each. Machines without any are left out. A failed machine query
        /// leaves an empty list, which is still marked as built.
        /// </summary>
        private void InitialiseEquipment()
        {
            if (_areEquipmentInitialised)
                return;

            Stopwatch stopWatch = Stopwatch.StartNew();
            _displayEquipItem = new List<DisplayPTCardioSelectVM>();

            // Collected first so that the entries, which open their own units of work, are built
            // after this one is disposed.
            List<Machine> machines = new List<Machine>();
            Dictionary<int, List<int>> testIDs = new Dictionary<int, List<int>>();
            using (UnitOfWork UoW = new UnitOfWork())
            {
                List<Machine> cardioMachines = UoW.Machines.GetMachinesInGym(TypeDevice.CARDIO);
                if (cardioMachines != null)
                {
                    foreach (Machine machine in cardioMachines)
                    {
                        if (machine == null)
                            continue;

                        // For a cardio machine these are its in-gym cardio tests; null on a failed
                        // read.
                        List<int> ids = UoW.Tests.GetTestableExerIDsForMachineInGym(machine.MachineID);
                        if (ids != null && ids.Count > 0 && !testIDs.ContainsKey(machine.MachineID))
                        {
                            machines.Add(machine);
                            testIDs.Add(machine.MachineID, ids);
                        }
                    }
                }
            }

            foreach (Machine machine in machines)
            {
                // The same heading as the concept's cardio groups, keyed by machine ID.
                GroupViewModel group = new GroupViewModel(machine.ShortName + " " + machine.Name, machine.MachineID);
                foreach (int testID in testIDs[machine.MachineID])
                {
                    DisplayPTCardioSelectVM item = new DisplayPTCardioSelectVM(this, machine.MachineID, testID, group);
                    if (item != null)
                        _displayEquipItem.Add(item);
                }
            }

            stopWatch.Stop();
            ErrorLogFile.LogRaw("  _____PTCardioEQUIP : " + stopWatch.Elapsed.ToString() + ".");
            _areEquipmentInitialised = true;
        }

        #endregion // Implementations

        #region IDisposable Support
        /// <summary>
        /// Unregisters from the messenger and disposes the entries. Any exception is logged, and
        /// base.Dispose always runs in the finally block.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        Messenger.Unregister(this);

                        if (_displayEquipItem != null)
                        {
                            foreach (DisplayPTCardioSelectVM item in _displayEquipItem)
                                if (item != null)
                                    item.Dispose();
                        }
                    }
                    disposed = true;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }
        #endregion  // IDisposable Support
    }
}
