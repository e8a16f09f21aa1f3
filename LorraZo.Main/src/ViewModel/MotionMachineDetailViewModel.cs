/*
 * Holds the options for one motion-machine exercise: the maximum speed with its allowed range,
 * step, precision and unit, and whether autospeed is on and which reaction profile it uses. Both
 * constructor paths first load the speed limits and build the fixed Off/On list and the
 * five-profile list, and only then pick initial values. A new item gets a patient-based default
 * speed, autospeed Off and profile Normal. An edited item takes its values from an existing
 * MotionTrainItemViewModel. Every selection is looked up in those lists, so the lists must exist
 * before any selection is made, and the summary properties turn the current values into text for
 * the concept view.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections.Generic;

using LorraZo.Common.HelperFunctions;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.TransferController;

using LorraZo.Model;
using static LorraZo.Model.Enums;

using LorraZo.DataAccess;
using LorraZo.DataAccess.Interfaces;
using LorraZo.DataAccess.Repositories;

using LorraZo.StringResource;
using LorraZo.Business;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// The logic of motion machine ui element. 
    /// Handles machine-specific options
    /// </summary>
    public class MotionMachineDetailViewModel : MachineDetailViewModelBase
    {
        #region Fields

        /// <summary>
        /// Raw integer speed, with no clamping in this class. Its displayed form depends on
        /// MaxSpeedPrec and MaxSpeedUnit, and new items start from the patient default.
        /// </summary>
        private int _maxSpeed;

        /// <summary>
        /// Option lists are built once per instance. The selected fields below hold entries taken
        /// from these lists, or null when no entry matched the requested value.
        /// </summary>
        private List<OptionOnOff> _autospeedOnOffOptions;
        private OptionOnOff _selectedAutospeedOnOff;
        private List<OptionAutospeed> _autospeedOptions;
        private OptionAutospeed _selectedAutospeed;

        #endregion

        #region Constructors

        /// <summary>
        /// Create viewmodel for machine that physiotherapist is adding to concept. Default patient.
        /// </summary>
        /// <param name="parent">Parent viewmodel</param>
        /// <param name="machineID">Machine who this viewmodel represents</param>
        public MotionMachineDetailViewModel(TrainingEquipmentViewModel parent, int machineID)
            : this(parent, machineID, 0)
        {
        }

        /// <summary>
        /// Create viewmodel for machine that physiotherapist is adding to concept.
        /// </summary>
        /// <param name="parent">Parent viewmodel</param>
        /// <param name="machineID">Machine who this viewmodel represents</param>
        /// <param name="patientID">Information about patient is used to initialize viewmodel. 0 is default patient </param>
        public MotionMachineDetailViewModel(TrainingEquipmentViewModel parent, int machineID, int patientID)
            : base(parent, machineID, patientID)
        {
            // initialize max speed limits
            InitMaxSpeedLimits();

            // on off options
            CreateAutospeedOnOffOptions();

            // autospeed profile
            CreateAutospeedOptions();

            // Fields are set directly rather than through the properties, so no change
            // notifications fire during construction. The lists built above must already exist
            // here, otherwise both lookups return null.
            _maxSpeed = GetDefaultMaxSpeed();

            // New items start with autospeed Off and the Normal profile, which is the third of the
            // five entries built by CreateAutospeedOptions.
            _selectedAutospeedOnOff = GetSelectedAutospeedOnOff(_autospeedOnOffOptions, false);
            _selectedAutospeed = GetSelectedAutospeed(_autospeedOptions, QualaFenAutospeed.THREE);
        }

        /// <summary>
        /// Create viewmodel that is used by physiotherapist when modifying a training concept.
        /// </summary>
        /// <param name="parent">Parent viewmodel</param>
        /// <param name="item">Information about item that is used to initialize the viewmodel</param>
        public MotionMachineDetailViewModel(TrainingConceptViewModelBase parent, TrainItemViewModelBase item)
            : base(parent,item)
        {
            // initialize max speed limits
            InitMaxSpeedLimits();

            // on off options
            CreateAutospeedOnOffOptions();

            // autospeed profile
            CreateAutospeedOptions();

            // The as-cast yields null for any item that is not a MotionTrainItemViewModel.
            // CopyItemValues then returns at once, leaving max speed at 0 and both selections
            // null, which AutospeedEnabled and SelectedAutospeedValue read as Off and Normal.
            CopyItemValues(item as MotionTrainItemViewModel);
        }

        private int GetDefaultMaxSpeed()
        {
            // Uses PatientID as set by the base constructor, so this is only meaningful after base
            // construction has run.
            return TrainingFormula.GetDefaultQualaFenMaxSpeedForPatient(PatientID);
        }

        /// <summary>
        /// Initializes max speed limits from the machine quantity configuration.
        /// </summary>
        private void InitMaxSpeedLimits()
        {
            // get max speed config from DB. set member variables from that db maxspeed config part (spinbox step = interval)
            using (var uow = new UnitOfWork())
            {
                // First get the proper maxspeed from machineQuantity (machine 50).
                MachineQuantity maxSpeedConfig = uow.MachineQuantities.GetByPrimaryKey((int)CardioMachineID.MOTION, QuantityIDConversion.Convert(QuantityID.V_KMH));
                // The lookup always uses key 50 with the MaxSpeed quantity, whatever machineID
                // this viewmodel was built for. When no row exists, all limits keep their int
                // default 0 and the unit stays null, so the summary strings end in a bare space
                // with no unit.
                if(maxSpeedConfig != null)
                {
                    // initialize range values
                    MaxSpeedLow = maxSpeedConfig.MinVal;
                    // Step is the spinbox interval. Prec is passed to ConvertToDisplay together
                    // with MaxSpeed when formatting, and the MaxSpeed setter does not check Low or
                    // High.
                    MaxSpeedHigh = maxSpeedConfig.MaxVal;
                    MaxSpeedStep = maxSpeedConfig.Step;
                    MaxSpeedPrec = maxSpeedConfig.Prec;
                    MaxSpeedUnit = maxSpeedConfig.quantity.Unit;
                }
            }
        }

        private void CreateAutospeedOnOffOptions()
        {
            // "on/off"-buttons
            List<OptionOnOff> onOffOptions = new List<OptionOnOff>();
            // Off is listed first and On second, but lookups match by the bool value, not by
            // position.
            onOffOptions.Add(new OptionOnOff(Strings.Misc_Off, false));
            onOffOptions.Add(new OptionOnOff(Strings.Misc_On, true));

            _autospeedOnOffOptions = onOffOptions;
        }

        private void CreateAutospeedOptions()
        {
            // create autospeed options
            List<OptionAutospeed> options = new List<OptionAutospeed>();
            // Order runs from ONE to FIVE, which is the order AutospeedOptions exposes;
            // each label comes from StringLibrary for its enum value.
            options.Add(new OptionAutospeed(StringLibrary.GetAutospeedString(QualaFenAutospeed.ONE), QualaFenAutospeed.ONE));
            options.Add(new OptionAutospeed(StringLibrary.GetAutospeedString(QualaFenAutospeed.TWO), QualaFenAutospeed.TWO));
            options.Add(new OptionAutospeed(StringLibrary.GetAutospeedString(QualaFenAutospeed.THREE), QualaFenAutospeed.THREE));
            options.Add(new OptionAutospeed(StringLibrary.GetAutospeedString(QualaFenAutospeed.FOUR), QualaFenAutospeed.FOUR));
            options.Add(new OptionAutospeed(StringLibrary.GetAutospeedString(QualaFenAutospeed.FIVE), QualaFenAutospeed.FIVE));

            _autospeedOptions = options;
        }

        private void CopyItemValues(MotionTrainItemViewModel item)
        {
            if(item == null)
            {
                return;
            }

            // Copies the stored values. If the item's profile is not one of the five built
            // options, the lookup yields null and SelectedAutospeedValue then reports Normal.
            _maxSpeed = item.MaxSpeed;
            _selectedAutospeedOnOff = GetSelectedAutospeedOnOff(_autospeedOnOffOptions, item.AutospeedEnabled);
            _selectedAutospeed = GetSelectedAutospeed(_autospeedOptions, item.SelectedAutospeedValue);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Max speed value. Update binding when changed to get spinbox updated
        /// </summary>
        public int MaxSpeed
        {
            get { return _maxSpeed; }
            set
            {
                // No change in value?
                if (value == _maxSpeed) return;

                // Update value to the given new value
                _maxSpeed = value;
                // Notification fires only on an actual change, so assigning the same number again
                // does nothing.
                OnPropertyChanged("MaxSpeed");
            }
        }

        /// <summary>
        /// The range, step, precision and unit below are written only by InitMaxSpeedLimits during
        /// construction, and stay 0 or null when the config row is missing.
        /// </summary>
        public int MaxSpeedLow
        {
            get;
            private set;
        }

        public int MaxSpeedHigh
        {
            get;
            private set;
        }

        public int MaxSpeedStep
        {
            get;
            private set;
        }

        public int MaxSpeedPrec
        {
            get;
            private set;
        }

        public string MaxSpeedUnit
        {
            get;
            private set;
        }

        /// <summary>
        /// Max speed summary string for concept view
        /// </summary>
        public string MaxSpeedSummary
        {
            // Uses the same formatting as the max-speed part of AutospeedSummary, but is returned
            // whether or not autospeed is on.
            get { return ConvertToDisplay.IntWithPrecisionToString(MaxSpeed, MaxSpeedPrec) + " " + MaxSpeedUnit; }
        }

        /// <summary>
        /// Translated title for options group box.
        /// </summary>
        public string AutospeedOptionsTitle
        {
            get { return Strings.Label_AutospeedReactionProfile; }
        }

        /// <summary>
        /// Options for machine autospeed enabling.
        /// </summary>
        public List<OptionOnOff> AutospeedOnOffOptions
        {
            get
            {
                // Rebuilds the list if it is absent and resets the selection to Off, so reading
                // this property never returns null.
                if (_autospeedOnOffOptions == null)
                {
                    CreateAutospeedOnOffOptions();
                    _selectedAutospeedOnOff = GetSelectedAutospeedOnOff(_autospeedOnOffOptions, false);
                }
                return _autospeedOnOffOptions;
            }
        }

        public OptionOnOff SelectedAutospeedOnOff
        {
            get { return _selectedAutospeedOnOff; }
            set
            {
                // No change in value?
                if (value == _selectedAutospeedOnOff) return;

                _selectedAutospeedOnOff = value;
                // AutospeedEnabled is derived from this selection, so its change is raised as
                // well.
                OnPropertyChanged("SelectedAutospeedOnOff");
                OnPropertyChanged("AutospeedEnabled");
            }
        }

        /// <summary>
        /// Is Autospeed on or off
        /// </summary>
        public bool AutospeedEnabled
        {
            get
            {
                // A null selection, for example when a lookup found no matching option, counts as
                // Off.
                return SelectedAutospeedOnOff == null ? false : SelectedAutospeedOnOff.Value;
            }
        }

        /// <summary>
        /// Options for adjusting the QualaFen autospeed profile.
        /// </summary>
        public List<OptionAutospeed> AutospeedOptions
        {
            get
            {
                // Same lazy rebuild as the on/off list, resetting the profile selection to Normal.
                if (_autospeedOptions == null)
                {
                    CreateAutospeedOptions();
                    _selectedAutospeed = GetSelectedAutospeed(_autospeedOptions, QualaFenAutospeed.THREE);
                }
                return _autospeedOptions;
            }
        }

        public OptionAutospeed SelectedAutospeed
        {
            get { return _selectedAutospeed; }
            set
            {
                // No change in value?
                if (value == _selectedAutospeed) return;

                _selectedAutospeed = value;
                OnPropertyChanged("SelectedAutospeed");
            }
        }

        /// <summary>
        /// Selected autospeed value (param to use with QualaFen)
        /// </summary>
        public QualaFenAutospeed SelectedAutospeedValue
        {
            get
            {
                // A null selection falls back to Normal, the same default used for new items.
                return SelectedAutospeed == null ? QualaFenAutospeed.THREE : SelectedAutospeed.Value;
            }
        }

        public string AutospeedSummary
        {
            get
            {
                // Callers get an empty string whenever autospeed is Off, even though a max speed
                // is still set.
                if (AutospeedEnabled)
                {
                    // Shape: the title, the quoted profile label and a comma, then a line break,
                    // then the max-speed label with the formatted value and unit.
                    string summary = this.AutospeedOptionsTitle + ": '" + StringLibrary.GetAutospeedString(this.SelectedAutospeedValue) + "', " + Environment.NewLine +
                            Strings.Label_MaxSpeed + ": " + 
                            ConvertToDisplay.IntWithPrecisionToString(MaxSpeed, MaxSpeedPrec) + " " + MaxSpeedUnit;
                    return summary;
                }
                return "";
            }
        }

        #endregion

        #region Select single item methods

        /// <summary>
        /// Returns the first option whose Value equals val, or null if options is null or nothing
        /// matches. With the Off/On list exactly one entry can match.
        /// </summary>
        private OptionOnOff GetSelectedAutospeedOnOff(List<OptionOnOff> options, bool val)
        {
            if (options != null)
            {
                // filter options
                return options.Where(o => o.Value == val).FirstOrDefault();
            }
            return null;
        }

        private OptionAutospeed GetSelectedAutospeed(List<OptionAutospeed> options, QualaFenAutospeed val)
        {
            if (options != null)
            {
                // Example: with the five-entry list and val Normal this returns the third entry; a
                // value absent from the list gives null.
                return options.Where(o => o.Value == val).FirstOrDefault();
            }
            return null;
        }

        #endregion
    }
}
