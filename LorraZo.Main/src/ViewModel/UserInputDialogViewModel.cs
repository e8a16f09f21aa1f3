/*
 * Edits a group of user input items in a dialog before a physical test, then hands the same group
 * back. The constructor reads each item by its ItemType into a field and marks that field visible,
 * and OkButton walks the same items with the same switch to write the edited values back. It then
 * broadcasts "PhysicalTestConfirmUserInput" with the group through Messenger. Option lists for
 * gender, autospeed on/off and autospeed level are built when needed. Speed limits are read from
 * the database only for the speed items the group holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using LorraZo.Common.HelperFunctions;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.Business;
using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class UserInputDialogViewModel: ViewModelBase
    {

        #region Field
        /// <summary>
        /// The caller's group itself, not a copy; OkButton writes into its items, so the caller
        /// sees the edits on the objects it passed in.
        /// </summary>
        private UserInputGroup _inputGroup;

        /// <summary>
        /// Each visibility flag becomes true only when the group holds an item of that kind; for
        /// kinds not present, the value fields keep their defaults (0, or default(DateTime)).
        /// </summary>
        private bool _heightVisibility;
        private int _heightValue;
        private bool _weightVisibility;
        private int _weightValue;
        
        private List<OptionGender> _genderOptions;
        private OptionGender _selectedGender;

        private bool _DOBVisibility;
        private DateTime _DOBValue;

        private List<OptionOnOff> _autospeedOnOffOptions;
        private OptionOnOff _selectedAutospeedOnOff;
        private List<OptionAutospeed> _autospeedOptions;
        private OptionAutospeed _selectedAutospeed;

        private bool _motionSpeedVisibility;
        private int _motionSpeedValue;
        private bool _millSpeedVisibility;
        private int _millSpeedValue;

        private bool _ageVisibility;
        private int _ageValue;


        private string _displayName;

        private RelayCommand _dialogOkCommand;
        #endregion

        #region Constructor

        /// <summary>
        /// A null group or null Items returns at once, which leaves every flag false and
        /// _inputGroup null; OkButton then skips the write-back and sends null with its message.
        /// </summary>
        public UserInputDialogViewModel(UserInputGroup inputGroup) {
            if (inputGroup == null || inputGroup.Items == null)
                return;

            _displayName = inputGroup.GroupName;
            _inputGroup = inputGroup;
            

            foreach (IUserInputItem userInput in inputGroup.Items) {
                // Each case casts with "as" to the generic type for that ItemType; if an item's
                // ItemType and its generic type disagree, the cast gives null and reading Value
                // throws NullReferenceException. Item kinds with no case are ignored here and in
                // OkButton.
                switch (userInput.ItemType) { 
                    case UserInputItemName.Height:
                        _heightVisibility = true;
                        _heightValue =  (userInput as UserInputItem<int>).Value;
                        break;
                    case UserInputItemName.Weight:
                        _weightVisibility = true;
                        _weightValue = (userInput as UserInputItem<int>).Value;
                        break;
                    case UserInputItemName.Gender:
                        GenderVisibility = true;
                        // The options must exist before the lookup, because GetSelectedGender
                        // searches this list and would return null for a null list.
                        CreateGenderOptions();
                        Gender gender = (userInput as UserInputItem<Gender>).Value;
                        _selectedGender = GetSelectedGender(_genderOptions, gender);
                        break;
                    case UserInputItemName.DateOfBirth:
                        _DOBVisibility = true;
                        _DOBValue = (userInput as UserInputItem<DateTime>).Value;
                        break;
                    case UserInputItemName.Autospeed:

                        QualaFenAutospeedVisibility = true;
                        CreateAutospeedOnOffOptions();
                        CreateAutospeedOptions();

                        // Off is split into the on/off choice plus a level: a stored FOUR gives
                        // On and FOUR, while a stored Off gives Off with THREE preselected, so
                        // switching autospeed on shows a level.
                        bool autoSpeedOn = (userInput as UserInputItem<QualaFenAutospeed>).Value == QualaFenAutospeed.ZERO ? false : true;
                        QualaFenAutospeed autoSpeed =
                            autoSpeedOn ? (userInput as UserInputItem<QualaFenAutospeed>).Value : QualaFenAutospeed.THREE;

                        _selectedAutospeedOnOff = GetSelectedAutospeedOnOff(_autospeedOnOffOptions, autoSpeedOn);
                        _selectedAutospeed = GetSelectedAutospeed(_autospeedOptions, autoSpeed);

                        break;
                    case UserInputItemName.MotionSpeed:
                        _motionSpeedVisibility = true;
                        _motionSpeedValue = (userInput as UserInputItem<int>).Value;
                        // The limits are loaded only when this item is present; otherwise
                        // MotionSpeedValueMin, Max, Step and Prec stay 0 and the unit stays null.
                        InitMotionSpeedValueLimits();
                        break;
                    case UserInputItemName.MillSpeed:
                        _millSpeedVisibility = true;
                        _millSpeedValue = (userInput as UserInputItem<int>).Value;
                        InitMillSpeedValueLimits();
                        break;
                    case UserInputItemName.Age:
                        _ageVisibility = true;
                        _ageValue = (userInput as UserInputItem<int>).Value;
                        break;
                }
            }
        }
        #endregion

        #region Property
        public string HeightTitle {
            get {
                return Strings.Quantity_Height + " (" + Strings.Unit_Height + ")";
            }
        }

        public bool HeightVisibility {
            get {
                return _heightVisibility;
            }
        }

        /// <summary>
        /// The setter stores the value without raising PropertyChanged; the value only flows from
        /// the view into the field, which OkButton reads.
        /// </summary>
        public int HeightValue {
            get {
                return _heightValue;
            }
            set {
                _heightValue = value;
            }
        }

        public string WeightTitle {
            get {
                return Strings.Quantity_Weight + " (" + Strings.Unit_Weight + ")";
            }
        }

        public bool WeightVisibility {
            get {
                return _weightVisibility;
            }
        }

        public int WeightValue {
            get {
                return _weightValue;
            }
            set {
                _weightValue = value;
            }
        }

        public string GenderTitle {
            get {
                return Strings.Label_Gender;
            }
        }

        public bool GenderVisibility { get; private set; }

        /// <summary>
        /// If the group had no gender item, the list is built on the first read, but SelectedGender
        /// stays null, so SelectedGenderValue reports Male.
        /// </summary>
        public List<OptionGender> GenderOptions {
            get {
                if (_genderOptions == null)
                    CreateGenderOptions();

                return _genderOptions;
            }

        }

        public OptionGender SelectedGender {
            get {
                return _selectedGender;
            }
            set {
                // Setting the option already selected does nothing and raises no event.
                if (value == _selectedGender)
                    return;

                _selectedGender = value;
                OnPropertyChanged("SelectedGender");
            }
        }

        /// <summary>
        /// Falls back to Male when no option is selected; OkButton writes this value into the
        /// gender item.
        /// </summary>
        public Gender SelectedGenderValue {
            get {
                if (SelectedGender == null)
                    return Gender.MALE;

                return SelectedGender.Value;
            }
        }

        /// <summary>
        /// Returns the first option whose Value matches, or null when none matches or the list is
        /// null.
        /// </summary>
        private OptionGender GetSelectedGender(List<OptionGender> options, Gender val) { 
            if (options != null)
                return options.Where(o => o.Value == val).FirstOrDefault();

            return null;
        }

        private void CreateGenderOptions() { 
            _genderOptions = new List<OptionGender>();
            _genderOptions.Add(new OptionGender(StringLibrary.GetGenderString(Gender.MALE), Gender.MALE));
            _genderOptions.Add(new OptionGender(StringLibrary.GetGenderString(Gender.FEMALE), Gender.FEMALE));
        }


        public string DOBTitle {
            get {
                return Strings.Label_DOB;
            }
        }

        public bool DOBVisibility {
            get {
                return _DOBVisibility;
            }
        }

        public DateTime DOBValue {
            get {
                return _DOBValue;
            }
            set {
                _DOBValue = value;
            }
        }

        public bool QualaFenAutospeedVisibility { get; private set; }


        /// <summary>
        /// True only when the On option is selected; it controls whether the level list shows,
        /// which MotionSpeedTitle is used, and whether OkButton writes a level or Off.
        /// </summary>
        public bool AutospeedOptionsVisible {
            get {
                if (SelectedAutospeedOnOff == null)
                    return false;

                return SelectedAutospeedOnOff.Value;
            }        
        }

         
        public string AutospeedOptionsTitle {
            get {
                return Strings.Label_AutospeedReactionProfile;
            }
        }

        public List<OptionOnOff> AutospeedOnOffOptions {
            get {
                // Only reached when the group had no autospeed item; the new list then starts with
                // Off selected.
                if (_autospeedOnOffOptions == null) {
                    CreateAutospeedOnOffOptions();
                    _selectedAutospeedOnOff = GetSelectedAutospeedOnOff(_autospeedOnOffOptions, false);
                }

                return _autospeedOnOffOptions;
            }

        }

        public OptionOnOff SelectedAutospeedOnOff {
            get {
                return _selectedAutospeedOnOff;
            }
            set {
                // Setting the option already selected does nothing and raises no event.
                if (value == _selectedAutospeedOnOff)
                    return;

                _selectedAutospeedOnOff = value;
                OnPropertyChanged("SelectedAutospeedOnOff");
                // MotionSpeedTitle and AutospeedOptionsVisible are computed from this selection
                // and have no fields of their own, so they must be raised here for the view to
                // update.
                OnPropertyChanged("MotionSpeedTitle");
                OnPropertyChanged("AutospeedOptionsVisible");
            }
        }

        public List<OptionAutospeed> QualaFenAutospeedOptions {
            get {
                // Only reached when the group had no autospeed item; the new list then starts with
                // THREE selected.
                if (_autospeedOptions == null) {
                    CreateAutospeedOptions();
                    _selectedAutospeed = GetSelectedAutospeed(_autospeedOptions, QualaFenAutospeed.THREE);
                }

                return _autospeedOptions;
            }

        }

        public OptionAutospeed SelectedAutospeed {
            get {
                return _selectedAutospeed;
            }
            set {
                if (value == _selectedAutospeed)
                    return;

                _selectedAutospeed = value;
                OnPropertyChanged("SelectedAutospeed");
            }
        }

        /// <summary>
        /// Falls back to THREE when no level is selected.
        /// </summary>
        public QualaFenAutospeed SelectedAutospeedValue {
            get {
                if (SelectedAutospeed == null)
                    return QualaFenAutospeed.THREE;

                return SelectedAutospeed.Value;
            }
        }

        /// <summary>
        /// Off maps to false and On to true; GetSelectedAutospeedOnOff finds an entry by this bool.
        /// </summary>
        private void CreateAutospeedOnOffOptions() {
            List<OptionOnOff> options = new List<OptionOnOff>();
            options.Add(new OptionOnOff(Strings.Misc_Off, false));
            options.Add(new OptionOnOff(Strings.Misc_On, true));

            _autospeedOnOffOptions = options;
        }


        private void CreateAutospeedOptions() {
            List<OptionAutospeed> options = new List<OptionAutospeed>();
            options.Add(new OptionAutospeed(StringLibrary.GetAutospeedString(QualaFenAutospeed.ONE), QualaFenAutospeed.ONE));
            options.Add(new OptionAutospeed(StringLibrary.GetAutospeedString(QualaFenAutospeed.TWO), QualaFenAutospeed.TWO));
            options.Add(new OptionAutospeed(StringLibrary.GetAutospeedString(QualaFenAutospeed.THREE), QualaFenAutospeed.THREE));
            options.Add(new OptionAutospeed(StringLibrary.GetAutospeedString(QualaFenAutospeed.FOUR), QualaFenAutospeed.FOUR));
            options.Add(new OptionAutospeed(StringLibrary.GetAutospeedString(QualaFenAutospeed.FIVE), QualaFenAutospeed.FIVE));

            _autospeedOptions = options;
        }

        /// <summary>
        /// Returns the first option whose bool matches, or null when none matches or the list is
        /// null.
        /// </summary>
        private OptionOnOff GetSelectedAutospeedOnOff(List<OptionOnOff> options, bool val) {
            if (options != null)
                return options.Where(o => o.Value == val).FirstOrDefault();

            return null;
        }


        /// <summary>
        /// Returns the first level option whose value matches, or null when none matches or the
        /// list is null; Off has no entry in the level list.
        /// </summary>
        private OptionAutospeed GetSelectedAutospeed(List<OptionAutospeed> options, QualaFenAutospeed val) {
            if (options != null)
                return options.Where(o => o.Value == val).FirstOrDefault();

            return null;
        }



        /// <summary>
        /// With autospeed on, the speed field shows the max speed label; with it off or unset, it
        /// shows the start speed label.
        /// </summary>
        public string MotionSpeedTitle {
            get {
                if (AutospeedOptionsVisible)
                    return Strings.Label_MaxSpeed;
                else
                    return Strings.Label_StartSpeed;
            }
        }

        public bool MotionSpeedVisibility {
            get {
                return _motionSpeedVisibility;
            }
        }
        
        public int MotionSpeedValue {
            get {
                return _motionSpeedValue;
            }
            set {
                if (value == _motionSpeedValue)
                    return;

                _motionSpeedValue = value;
                OnPropertyChanged("MotionSpeedValue");
            }
        }

        /// <summary>
        /// These limits stay 0 and the unit null until InitMotionSpeedValueLimits finds its row.
        /// </summary>
        public int MotionSpeedValueMin { get; private set; }
        public int MotionSpeedValueMax { get; private set; }
        public int MotionSpeedValueStep { get; private set; }
        public int MotionSpeedValuePrec { get; private set; }
        public string MotionSpeedValueUnit { get; private set; }

        /// <summary>
        /// Opens a UnitOfWork only for this lookup and disposes it at once. It reads the
        /// MachineQuantity keyed by 50 and the ID converted from QuantityID.V_KMH; if there is no
        /// such row, the limits keep their current values.
        /// </summary>
        private void InitMotionSpeedValueLimits() {
            using (UnitOfWork context = new UnitOfWork()) {
                MachineQuantity machineQuantity =
                    context.MachineQuantities.GetByPrimaryKey(
                              50, QuantityIDConversion.Convert(QuantityID.V_KMH));
                if (machineQuantity != null) {
                    MotionSpeedValueMin = machineQuantity.MinVal;
                    MotionSpeedValueMax = machineQuantity.MaxVal;
                    MotionSpeedValueStep = machineQuantity.Step;
                    MotionSpeedValuePrec = machineQuantity.Prec;
                    MotionSpeedValueUnit = machineQuantity.quantity.Unit;
                }
            }
        }

        public string MillSpeedTitle {
            get {
                return Strings.Label_StartSpeed;
            }
        }

        public bool MillSpeedVisibility {
            get {
                return _millSpeedVisibility;
            }
        }

        public int MillSpeedValue {
            get {
                return _millSpeedValue;
            }
            set {
                if (value == _millSpeedValue)
                    return;

                _millSpeedValue = value;
                OnPropertyChanged("MillSpeedValue");
            }
        }

        public int MillSpeedValueMin { get; private set; }
        public int MillSpeedValueMax { get; private set; }
        public int MillSpeedValueStep { get; private set; }
        public int MillSpeedValuePrec { get; private set; }
        public string MillSpeedValueUnit { get; private set; }
        /// <summary>
        /// Same lookup as InitMotionSpeedValueLimits, but keyed by 26, and the results fill the
        /// mill speed limits.
        /// </summary>
        private void InitMillSpeedValueLimits() {
            using (UnitOfWork context = new UnitOfWork()) {
                MachineQuantity machineQuantity =
                    context.MachineQuantities.GetByPrimaryKey(
                              26, QuantityIDConversion.Convert(QuantityID.V_KMH));
                if (machineQuantity != null) {
                    MillSpeedValueMin = machineQuantity.MinVal;
                    MillSpeedValueMax = machineQuantity.MaxVal;
                    MillSpeedValueStep = machineQuantity.Step;
                    MillSpeedValuePrec = machineQuantity.Prec;
                    MillSpeedValueUnit = machineQuantity.quantity.Unit;
                }
            }
        }



        public string AgeTitle {
            get {
                return Strings.Misc_Age;
            }
        }

        public bool AgeVisibility {
            get {
                return _ageVisibility;
            }
        }

        public int AgeValue {
            get {
                return _ageValue;
            }
            set {
                _ageValue = value;
            }
        }


        public override string DisplayName {
            get {
                return _displayName;
            }
        }

        #endregion 


        #region Commands

        /// <summary>
        /// Created on first read and then reused; it has no CanExecute, so OK is always enabled,
        /// and the command parameter is ignored.
        /// </summary>
        public ICommand DialogOkCommand {
            get {
                if(_dialogOkCommand == null)
                    _dialogOkCommand = new RelayCommand(
                        param=>OkButton());
                
                return _dialogOkCommand;
            }
        }

        

        #endregion

        #region CommandHandler

        /// <summary>
        /// Mirrors the constructor's switch, so a new item kind must be added to both places to be
        /// read and written back.
        /// </summary>
        private void OkButton() {
            if (_inputGroup != null && _inputGroup.Items != null) { 
                foreach (IUserInputItem userInput in _inputGroup.Items) {
                    switch (userInput.ItemType) { 
                        case UserInputItemName.Height:
                            (userInput as UserInputItem<int>).Value = _heightValue;
                            break;
                        case UserInputItemName.Weight:
                            (userInput as UserInputItem<int>).Value = _weightValue;
                            break;
                        case UserInputItemName.Gender:
                            (userInput as UserInputItem<Gender>).Value = SelectedGenderValue;
                            break;
                        case UserInputItemName.DateOfBirth:
                            (userInput as UserInputItem<DateTime>).Value = _DOBValue;
                            break;
                        case UserInputItemName.Autospeed:
                            (userInput as UserInputItem<QualaFenAutospeed>).Value = 
                                 AutospeedOptionsVisible ? SelectedAutospeedValue : QualaFenAutospeed.ZERO;
                            break;
                        case UserInputItemName.MotionSpeed:
                            (userInput as UserInputItem<int>).Value = _motionSpeedValue;
                            break;                        
                        case UserInputItemName.MillSpeed:
                            (userInput as UserInputItem<int>).Value = _millSpeedValue;
                            break;
                        case UserInputItemName.Age:
                            (userInput as UserInputItem<int>).Value = _ageValue;
                            break;
                    }
                }
            }

            // Sent even when no items were written back; the message name must match the string
            // the receiver registers with Messenger.
            Messenger.NotifyColleagues("PhysicalTestConfirmUserInput", _inputGroup); 
        }

        #endregion
    }
}
