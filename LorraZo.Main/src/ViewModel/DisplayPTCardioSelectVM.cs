/*
 * One selectable cardio test entry, tied to a machine, in a selection list owned by a
 * PTCardioEquipViewModel. The constructor loads the machine and the test by id in one unit of work
 * and copies their names, icon and in-gym flag into read-only properties. It reads the icon
 * directory from the parent. SelectItemCommand reports the entry back to the parent, which
 * receives every selection. IsSelected only raises change notification, and disposing drops the
 * icon reference.
 */
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Repositories;
using LorraZo.Main.ViewModelHelper;
using LorraZo.Model;
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace LorraZo.Main.ViewModel
{
    #region DisplayPTCardioSelectVM
    public class DisplayPTCardioSelectVM : ViewModelBase
    {
        private bool _isSelected;
        /// <summary>
        /// Supplies MachineIconDir and receives selection notifications; it must be set before the
        /// icon is loaded below.
        /// </summary>
        private PTCardioEquipViewModel _parent;
        private RelayCommand _selectItemCommand;

        public DisplayPTCardioSelectVM(PTCardioEquipViewModel parent, int machineID, int testID, GroupViewModel displayGroup)
        {
            _parent = parent;
            Machine machine;
            CardioTest test;

            using (UnitOfWork work = new UnitOfWork())
            {
                machine = work.Machines.GetByPrimaryKey(machineID);
                test = work.Tests.GetCardioTest(testID);
            }
            // If either lookup finds nothing, all properties keep their defaults: no names or
            // icon, DeviceId and TestId 0 and DisplayGroup null.
            if (machine == null || test == null) return;

            ItemShortName = test.ShortName;
            ItemLongName = test.Name;
            //fill in the icon
            IconBitmapImage = IconHelper.GetIconAsBitmapImage(_parent.MachineIconDir, machine.Icon);

            // True only when both the machine and the test have a nonzero InGym; for example,
            // machine 1 and test 0 gives false.
            if (machine.InGym == 0 || test.InGym == 0) InGym = false; else InGym = true;
            DeviceId = machineID;
            TestId = testID;
            DisplayGroup = displayGroup;
        }

        #region public properties
        public string ItemShortName { get; private set; }

        public string ItemLongName { get; private set; }

        public BitmapImage IconBitmapImage { get; private set; }

        public bool InGym{ get; private set; }

        public int DeviceId{ get; private set; }

        public int TestId { get; private set; }
        
        public GroupViewModel DisplayGroup { get; private set; }

        public bool ContainsValidIcon
        {
            get
            {
                // False when the icon helper returned null and after Dispose has cleared the icon.
                if (IconBitmapImage != null) return true;

                return false;
            }
        }

        public string GroupName
        {
            get
            {
                // Reads through DisplayGroup, so it needs the constructor to have run past the
                // lookup check.
                return DisplayGroup.GroupName;
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // An unchanged value raises no PropertyChanged.
                if (value == _isSelected) return;
                _isSelected = value;
                base.OnPropertyChanged("IsSelected");
            }
        }
        #endregion

        #region Commands
        public ICommand SelectItemCommand
        {
            get
            {
                // The command is created on first access and reused afterwards.
                if (_selectItemCommand == null)
                    _selectItemCommand = new RelayCommand(param => this.SelectItem());
                return _selectItemCommand;
            }
        }
        private void SelectItem()
        {
            // The parent handles the change; this method does not set IsSelected itself.
            _parent.OnPTCardioSelectionChanged(this);
        }
        #endregion

        #region Dispose methods
        private bool disposed = false;
        /// <summary>
        /// The disposed flag makes repeated calls do nothing, and base.Dispose runs in finally even
        /// if clearing the icon throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        IconBitmapImage = null;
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
        #endregion
    }
    #endregion //Display
}
