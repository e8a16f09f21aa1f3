/*
 * Lists the gym's strength machines that have testable exercises, as selectable tiles for a
 * physical test, and passes a tile's selection change on to the parent creation view model. The
 * list is built from the database on first use by any public member and then kept: one
 * DisplayPTStrengthSelectVM per strength machine in the gym that has at least one in-gym exercise
 * measured in weight, carrying those exercise IDs. A tile's IsSelected means its machine is in the
 * concept test; SynchroniseEquipWithConceptTest copies that state, down to the single exercises of
 * machines with several, from the concept. The machine icon folder is the parent's.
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
    /// ViewModel for the strength equipment sheet of the physical test creation page.
    /// </summary>
    public class PTStrengthEquipViewModel : ViewModelBase, IPhysicalTestWorkspaceViewModel
    {
        #region Fields
        /// <summary>
        /// Null until InitialiseEquipment runs; after that it is a list, which may be empty.
        /// </summary>
        private List<DisplayPTStrengthSelectVM> _displayEquipItem;

        /// <summary>
        /// The creation page that receives selection changes and supplies the icon folder.
        /// </summary>
        private PTCreationViewModelBase _parent;

        /// <summary>
        /// Once true, the list is never rebuilt, so machines added to the gym later appear only in
        /// a new instance.
        /// </summary>
        private bool _areEquipmentInitialised;

        private bool disposed;
        #endregion // Fields

        #region Constructor
        public PTStrengthEquipViewModel(PTCreationViewModelBase parent)
        {
            _parent = parent;
            // The tiles read the folder from here while they are built, so it is fixed first. The
            // parent reads it once at its own construction.
            MachineIconDir = (parent != null) ? parent.MachineIconDir : IconHelper.GetMachineIconDir();
            _areEquipmentInitialised = false;
        }
        #endregion // Constructor

        #region Properties

        /// <summary>
        /// One tile per strength machine with testable exercises in the gym.
        /// </summary>
        public List<DisplayPTStrengthSelectVM> DisplayItems
        {
            get
            {
                if (_areEquipmentInitialised == false)
                    InitialiseEquipment();
                return _displayEquipItem;
            }
        }

        /// <summary>
        /// Folder of the machine icons, read by each tile for its icon.
        /// </summary>
        public String MachineIconDir
        {
            get;
            private set;
        }

        #endregion // Properties

        #region Public Control Methods

        /// <summary>
        /// Makes the tiles show what the concept test holds. Every tile's IsSelected is overwritten,
        /// so a machine no longer in the concept is deselected. For a machine with several
        /// exercises the exercise choice is set the same way, so the choice dialog opens with the
        /// exercises the concept holds. A null concept changes nothing.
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

            foreach (DisplayPTStrengthSelectVM item in _displayEquipItem)
            {
                item.IsSelected = concept.ContainsStrengthTest(item.DeviceId);

                if (item.ContainsMultipleSubExercises && item.ExerciseList != null && item.ExerciseList.Exercises != null)
                {
                    foreach (ExerciseViewModel exercise in item.ExerciseList.Exercises)
                    {
                        if (exercise != null)
                            exercise.IsSelected = concept.ContainsStrengthTestExercise(item.DeviceId, exercise.ExerciseID);
                    }
                }
            }
        }

        #endregion // Public Control Methods

        #region Public Event Handlers

        /// <summary>
        /// Called by a tile's select command. The tile's IsSelected is left as the binding set it;
        /// the parent adds or removes the machine (asking for the exercises first when it has
        /// several) and resets the other sheets.
        /// </summary>
        /// <param name="item">The tile whose selection changed.</param>
        public void OnPTStrengthSelectionChanged(DisplayPTStrengthSelectVM item)
        {
            if (item == null || _parent == null)
                return;

            _parent.OnPTStrengthEquipSelectionChanged(item);
        }

        #endregion // Public Event Handlers

        #region Implementations

        /// <summary>
        /// Runs the whole query inside one UnitOfWork: the strength machine IDs in the gym, then
        /// the testable exercise IDs of each. Machines without any are left out. A failed machine
        /// query leaves an empty list, which is still marked as built.
        /// </summary>
        private void InitialiseEquipment()
        {
            if (_areEquipmentInitialised)
                return;

            Stopwatch stopWatch = Stopwatch.StartNew();
            _displayEquipItem = new List<DisplayPTStrengthSelectVM>();

            // Machine ID -> testable exercise IDs, collected first so that the tiles, which open
            // their own units of work, are built after this one is disposed.
            List<KeyValuePair<int, List<int>>> machines = new List<KeyValuePair<int, List<int>>>();
            using (UnitOfWork UoW = new UnitOfWork())
            {
                List<int> deviceIdList = UoW.Machines.GetMachineIDsInGym(TypeDevice.STRENGTH);
                if (deviceIdList != null)
                {
                    foreach (int deviceId in deviceIdList)
                    {
                        // In-gym exercises whose secondary quantity is weight; null on a failed read.
                        List<int> exerIDs = UoW.Tests.GetTestableExerIDsForMachineInGym(deviceId);
                        if (exerIDs != null && exerIDs.Count > 0)
                            machines.Add(new KeyValuePair<int, List<int>>(deviceId, exerIDs));
                    }
                }
            }

            foreach (KeyValuePair<int, List<int>> machine in machines)
            {
                DisplayPTStrengthSelectVM item = new DisplayPTStrengthSelectVM(this, machine.Key, machine.Value);
                if (item != null)
                    _displayEquipItem.Add(item);
            }

            // The elapsed build time is written to the error log file, as for the training
            // equipment.
            stopWatch.Stop();
            ErrorLogFile.LogRaw("  _____PTStrengthEQUIP : " + stopWatch.Elapsed.ToString() + ".");
            _areEquipmentInitialised = true;
        }

        #endregion // Implementations

        #region IDisposable Support
        /// <summary>
        /// Unregisters from the messenger and disposes the tiles. Any exception is logged, and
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
                            foreach (DisplayPTStrengthSelectVM item in _displayEquipItem)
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
