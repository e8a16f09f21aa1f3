/*
 * Describes one tile on a machine or test list: a pair of names, an icon loaded from the
 * configured icon folder, whether it is in the gym, and the device and test it stands for. Three
 * constructors cover a machine test with a list of exercises, a cardio test on a machine, and a
 * machine with no exercises; each reads the machine from its own unit of work and leaves the item
 * mostly blank if the machine is missing. Sub-exercise models created here are owned by this item
 * and disposed with it.
 */
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Repositories;
using LorraZo.Main.ViewModelHelper;
using LorraZo.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class DisplayItemViewModel : ViewModelBase
    {
        private GroupViewModel _displayGroup;

        private String _itemShortName;
        private String _itemLongName;
        private BitmapImage _iconBitmapImage;

        private Boolean _containsMultipleSubExercises;
        private List<ExerciseViewModel> _exercises;

        private Boolean _inGym;

        /// <summary>
        /// Sort key within a group; only the cardio constructor changes it, to 2.
        /// </summary>
        private Int32 _groupDisplayOrder = 1;

        private Int32 _deviceId;
        private TypeDevice _deviceType;

        /// <summary>
        /// Stays -1 unless a single exercise or a cardio test identifies the test.
        /// </summary>
        private Int32 _testId = -1;

        private Boolean disposed;

        /// <summary>
        /// Constructor
        /// For MachineTest 
        /// </summary>
        /// <param name="machineID"></param>
        /// <param name="exerIDs"></param>
        /// <param name="displayGroup"></param>
        public DisplayItemViewModel(Int32 machineID, List<Int32> exerIDs, GroupViewModel displayGroup)
        {
            Machine machine;

            // Each constructor uses its own short-lived unit of work, and GetMachineIcon opens
            // another.
            using (var UoW = new UnitOfWork())
            {
                machine = UoW.Machines.GetByPrimaryKey(machineID);
            }

            // A missing machine leaves names, icon, group and device fields at their defaults,
            // with DeviceId 0 and TestId -1.
            if (machine == null)
                return;

            _displayGroup = displayGroup;

            _itemShortName = machine.ShortName;
            _itemLongName = machine.Name;
            _iconBitmapImage = GetMachineIcon(machine);

            // More than one exercise ID gives a list of sub-exercise models and sets the multiple
            // flag; for example IDs 4 and 9 give two ExerciseViewModels in that order.
            if (exerIDs != null && exerIDs.Count > 1)       // Sub-exercie titles
            {
                _containsMultipleSubExercises = true;

                this._exercises = new List<ExerciseViewModel>();

                ExerciseViewModel item;

                foreach (Int32 exerID in exerIDs)
                {
                    item = new ExerciseViewModel(exerID, machineID);
                    
                    if (item != null)
                    _exercises.Add(item);
                }
            }
            else if (exerIDs != null && exerIDs.Count == 1) 
            {
                // With exactly one ID the exercise itself is the test, so no sub-exercise list is
                // built and Exercises stays null.
                _testId = exerIDs[0];
            }

            // Checked for every ID list, including a single ID; a null or empty list gives false.
            _inGym = AreAnyExercisesInGym(machine.InGym, exerIDs);

            _deviceId = machineID;
            _deviceType = TypeDevice.STRENGTH;
        }

        /// <summary>
        /// Constructor
        /// For CardioTest
        /// </summary>
        /// <param name="machineID"></param>
        /// <param name="exerciseID"></param>
        /// <param name="displayGroup"></param>
        public DisplayItemViewModel(Int32 machineID, Int32 exerciseID, GroupViewModel displayGroup)
        {
            Machine machine;
            CardioTest cardioTest;

            using (var UoW = new UnitOfWork())
            {
                machine = UoW.Machines.GetByPrimaryKey(machineID);
                cardioTest = UoW.Tests.GetCardioTest(exerciseID);
            }

            if (machine == null || cardioTest == null)
                return;

            _displayGroup = displayGroup;

            // Names come from the cardio test, while the icon still comes from the machine.
            _itemShortName = cardioTest.ShortName;
            _itemLongName = cardioTest.Name;
            _iconBitmapImage = GetMachineIcon(machine);

            // The item counts as in the gym only when both the machine flag and the cardio test
            // flag are nonzero.
            _inGym = (machine.InGym == 0 || cardioTest.InGym == 0) ? false : true;
            _groupDisplayOrder = 2;

            _deviceId = machineID;
            _deviceType = TypeDevice.CARDIO;

            _testId = exerciseID;
        }

        /// <summary>
        /// Constructor
        /// For MachineTest without sub-exercises
        /// </summary>
        /// <param name="machineID"></param>
        /// <param name="displayGroup"></param>
        public DisplayItemViewModel(Int32 machineID, GroupViewModel displayGroup)
        {
            // Unlike the other constructors, the group is stored before the lookup, so it is kept
            // even when the machine is missing.
            _displayGroup = displayGroup;
                
            Machine machine;

            using (var UoW = new UnitOfWork())
            {
                machine = UoW.Machines.GetByPrimaryKey(machineID);
            }

            if (machine == null)
                return;

            _itemShortName = machine.ShortName;
            _itemLongName = machine.Name;
            _iconBitmapImage = GetMachineIcon(machine);

            // Only the machine flag matters here, since this variant has no exercises; TestId
            // stays -1.
            _inGym = (machine.InGym == 0) ? false : true;

            _deviceId = machineID;
            _deviceType = TypeDevice.STRENGTH;
        }

        public GroupViewModel DisplayGroup { get { return _displayGroup; } }

        public String GroupName { get { return _displayGroup.GroupName; } }

        public String ItemShortName { get { return _itemShortName; } }

        public String ItemLongName { get { return _itemLongName; } }

        public BitmapImage IconBitmapImage 
        {
            get
            {
                return _iconBitmapImage;
            }
        }

        public Boolean ContainsValidIcon
        {
            get
            {
                // False whenever the bitmap helper returned null for the icon path.
                return (_iconBitmapImage == null) ? false : true;
            }
        }

        public Boolean ContainsMultipleSubExercises 
        {
            get { return _containsMultipleSubExercises; } 
        }

        public List<ExerciseViewModel> Exercises { get { return _exercises; } }

        public Boolean InGym { get { return _inGym; } }

        public Int32 GroupDisplayOrder { get { return _groupDisplayOrder; } }

        public Int32 DeviceId { get { return _deviceId; } }

        public TypeDevice DeviceType { get { return _deviceType; } }

        public Int32 TestId { get { return _testId; } }

        static private BitmapImage GetMachineIcon(Machine machine)
        {
            String appFolder;
            using (var UoW = new UnitOfWork())
            {
                // The folder is the application directory setting, a backslash, then the icon
                // directory setting; with settings X and Icons and icon m.png the path becomes
                // X\Icons\m.png. Path.Combine returns the icon value alone if it is already a
                // rooted path.
                appFolder = UoW.SystemSettings.GetSystemSettingValue(SystemSettingEnum.IMAGE_PATH) 
                    + "\\" + UoW.SystemSettings.GetSystemSettingValue(SystemSettingEnum.MACHINE_ICON_DIR);
            }
            
            String iconPath = Path.Combine(appFolder, machine.Icon);

            return BitmapImageCreation.CreateNewBitmapImage(iconPath);
        }

        private Boolean AreAnyExercisesInGym(SByte machineInGym,  List<Int32> exerIDs)
        {
            // A machine not in the gym makes every exercise count as outside it, without any
            // database query.
            if (machineInGym == 0 || exerIDs == null)
                return false;

            using (var UoW = new UnitOfWork())
            {
                // Stops at the first exercise reported in the gym; all queries share one unit of
                // work.
                foreach (Int32 exerID in exerIDs)
                {
                    if (UoW.Exercises.IsExerciseInGym(exerID))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Tidies up resources when the class is deallocated.
        /// 
        /// Dispose is inherited from ViewModelBase. This method is then
        /// overriden so we can clean the resources specific to this VM.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        // Managed cleanup happens only on an explicit Dispose: unregister from the
                        // messenger, then dispose each owned sub-exercise model.
                        Messenger.Unregister(this);

                        if (_exercises != null)
                        {
                            foreach(ExerciseViewModel item in _exercises)
                            {
                                if (item != null)
                                    item.Dispose();
                            }
                        }
                    }
                    disposed = true;
                }
                catch (Exception exc)
                {
                    // Errors during cleanup are logged rather than thrown, and the finally block
                    // still runs the base dispose.
                    ErrorLogFile.LogException(exc);
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }
    }
}
