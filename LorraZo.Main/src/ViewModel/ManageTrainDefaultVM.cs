/*
 * Holds the default values for new training programmes while staff edit them on a settings sheet.
 * One TrainingDefault entity per setting is loaded through a UnitOfWork that lives as long as this
 * object, and each one is exposed as a bindable property beside its allowed minimum, maximum,
 * step, precision and unit. Some limits are fixed and some are read from machine quantity rows.
 * Edits go straight into the loaded entities, except motion energy, which is kept in the display
 * unit until save. Saving commits that UnitOfWork and asks the parent to close the sheet.
 */
using LorraZo.Business;
using LorraZo.Common.HelperFunctions;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.Report;
using LorraZo.StringResource;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using LorraZo.Main.ViewModelHelper;
using TrainingClientAdjustment = LorraZo.Model.Enums.TrainingClientAdjustment;
using TrainingTargetBasis = LorraZo.Model.Enums.TrainingTargetBasis;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Settings sheet view model driven by SettingsViewModel, which reads SavePending and calls
    /// SaveSettingsSheet. This class calls OnLevel3SheetCancelled on the parent to close itself
    /// after a successful save or a cancel. The constructor must finish loading the entities before
    /// the option selections are resolved, because those selections read the loaded values.
    /// </summary>
    public class ManageTrainDefaultVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM
    {
        #region Fields

        /// <summary>
        /// Used only to call OnLevel3SheetCancelled, which closes the sheet after save or cancel.
        /// </summary>
        private SettingsViewModel _parent;
        /// <summary>
        /// Every TrainingDefault below is fetched through this instance, so saving it writes back
        /// the edits made through the setters. It stays open for the object's whole life and is
        /// disposed and set to null in Dispose.
        /// </summary>
        protected UnitOfWork _UoW;
        /// <summary>
        /// Set by every setter that actually changes a value and by the three selection setters. It
        /// is the CanExecute of the save command and is cleared only after SaveUowAndInformUser
        /// succeeds. The DB_ setters do not touch it.
        /// </summary>
        private bool _savePending;
        /// <summary>
        /// Guards Dispose so the cleanup runs once. It is set only after the cleanup completes
        /// without an exception.
        /// </summary>
        private bool disposed;

        #region fields from database

        /// <summary>
        /// Returned by SelectedStrengthTrainBaseValue and SelectedHrTrainBaseValue when no option
        /// is selected, so a save with an empty combo box writes RM into the entity.
        /// </summary>
        private TrainingTargetBasis _defaultTrainingBase = TrainingTargetBasis.TEST_RESULT; //for safe, in case problems between ListSelectedItem and enum

        #endregion

        #region helpers

        /// <summary>
        /// Read once in the constructor from the user's energy unit setting. It decides whether the
        /// energy limits and value are shown in kJ. A later change to that setting is not seen by
        /// this instance.
        /// </summary>
        private bool _useJoules;
        /// <summary>
        /// Prec of the energy quantity for 50, passed to both kcal/kJ conversions. It stays 0 when
        /// that row is missing.
        /// </summary>
        private int _kcalPrecision;
        /// <summary>
        /// Motion energy in the display unit (kJ when _useJoules, else kcal). It is kept apart from
        /// _motionEnergyDist.DefaultVal, which stays in kcal, and the two are reconciled only in
        /// SaveTrainDefault.
        /// </summary>
        private int _energyDefaultValue; //could oscillate between different units

        #endregion

        /// <summary>
        /// One entity per setting, loaded from _UoW in the constructor. Any of them may be null
        /// when the lookup returned nothing or threw; the matching property then reads 0 and
        /// ignores writes.
        /// </summary>
        TrainingDefault _strengthTrainBaseDist;
        TrainingDefault _strengthTargetPercDist;
        TrainingDefault _strengthRepsDist;
        TrainingDefault _strengthTimeDist;
        TrainingDefault _strengthSeriesDist;
        TrainingDefault _strengthPauseDist;
        TrainingDefault _hrTrainBaseDist;
        TrainingDefault _cardioTimeDist;
        TrainingDefault _cardioStepsDist;
        TrainingDefault _cardioPauseDist;
        TrainingDefault _bikePercMaxHRDist;
        TrainingDefault _bikePowerDist;
        TrainingDefault _bikeTorqueDist;
        TrainingDefault _bikeDistDist;
        TrainingDefault _stepPercMaxHRDist;
        TrainingDefault _stepLevelDist;
        TrainingDefault _stepDistDist;
        TrainingDefault _motionPercMaxHRDist;
        TrainingDefault _motionSpeedDist;
        TrainingDefault _motionDistDist;
        TrainingDefault _motionEnergyDist;
        TrainingDefault _millPercMaxHRDist;
        TrainingDefault _millSpeedDist;
        TrainingDefault _trainClientAdjustmentDist;
        /// <summary>
        /// Option lists are built in the constructor. The selected item is matched by Value against
        /// the stored setting and is null when nothing matches.
        /// </summary>
        List<OptionTrainingBase> _strengthTrainBaseOptions;
        OptionTrainingBase _selectedStrengthTrainBase;
        List<OptionTrainingBase> _hrTrainBaseOptions;
        OptionTrainingBase _selectedHrTrainBase;

        List<OptionClientAdjust> _clientCanAdjustOptions;
        OptionClientAdjust _selectedClientAdjust;

        /// <summary>
        /// Created on first access by the matching ICommand property and then reused.
        /// </summary>
        private RelayCommand _resetTrainDefaultCommand;
        private RelayCommand _saveTrainDefaultCommand;
        private RelayCommand _cancelTrainDefaultCommand;


        #endregion // Fields

        #region Constructor

        /// <summary>
        /// Order matters here: entities first, then the selections that read them, then fixed
        /// limits, then database limits and the energy unit, and the energy value last, because it
        /// needs _useJoules and _kcalPrecision.
        /// </summary>
        public ManageTrainDefaultVM(SettingsViewModel parent)
        {
            _parent = parent;
            // Kept until Dispose; saving this instance persists the edits to the entities read
            // below.
            _UoW = new UnitOfWork();

            _savePending = false;

            #region load training defaults

            // A single try covers all the lookups, so an exception leaves that entity and every
            // later one null. It is only logged, and construction carries on with 0 values for
            // those settings.
            try
            {
                _strengthTrainBaseDist = _UoW.TrainingDefaults.GetTrainingDefaultSetting(TrainingDefaultEnum.STRENGTH_TRAIN_BASE);

                _strengthTargetPercDist = _UoW.TrainingDefaults.GetTrainingDefaultSetting(TrainingDefaultEnum.STRENGTH_TARGET_PERC);
                _strengthRepsDist = _UoW.TrainingDefaults.GetTrainingDefaultSetting(TrainingDefaultEnum.STRENGTH_REPS);
                _strengthTimeDist = _UoW.TrainingDefaults.GetTrainingDefaultSetting(TrainingDefaultEnum.STRENGTH_TIME);
                _strengthSeriesDist = _UoW.TrainingDefaults.GetTrainingDefaultSetting(TrainingDefaultEnum.STRENGTH_SERIES);
                _strengthPauseDist = _UoW.TrainingDefaults.GetTrainingDefaultSetting(TrainingDefaultEnum.STRENGTH_PAUSE);

                _hrTrainBaseDist = _UoW.TrainingDefaults.GetTrainingDefaultSetting(TrainingDefaultEnum.HR_TRAIN_BASE);

                _cardioTimeDist = _UoW.TrainingDefaults.GetTrainingDefaultSetting(TrainingDefaultEnum.CARDIO_TIME);
                _cardioStepsDist = _UoW.TrainingDefaults.GetTrainingDefaultSetting(TrainingDefaultEnum.CARDIO_STEPS);
                _cardioPauseDist = _UoW.TrainingDefaults.GetTrainingDefaultSetting(TrainingDefaultEnum.CARDIO_PAUSE);

                _bikePercMaxHRDist = _UoW.TrainingDefaults.GetTrainingDefaultSetting(TrainingDefaultEnum.BIKE_PERC_MAX_HR);
                _bikePowerDist = _UoW.TrainingDefaults.GetTrainingDefaultSetting(TrainingDefaultEnum.BIKE_POWER);
                _bikeTorqueDist = _UoW.TrainingDefaults.GetTrainingDefaultSetting(TrainingDefaultEnum.BIKE_TORQUE);
                _bikeDistDist = _UoW.TrainingDefaults.GetTrainingDefaultSetting(TrainingDefaultEnum.BIKE_DIST);

                _stepPercMaxHRDist = _UoW.TrainingDefaults.GetTrainingDefaultSetting(TrainingDefaultEnum.STEP_PERC_MAX_HR);
                _stepLevelDist = _UoW.TrainingDefaults.GetTrainingDefaultSetting(TrainingDefaultEnum.STEP_LEVEL);
                _stepDistDist = _UoW.TrainingDefaults.GetTrainingDefaultSetting(TrainingDefaultEnum.STEP_DIST);

                _motionPercMaxHRDist = _UoW.TrainingDefaults.GetTrainingDefaultSetting(TrainingDefaultEnum.MOTION_PERC_MAX_HR);
                _motionSpeedDist = _UoW.TrainingDefaults.GetTrainingDefaultSetting(TrainingDefaultEnum.MOTION_SPEED);
                _motionDistDist = _UoW.TrainingDefaults.GetTrainingDefaultSetting(TrainingDefaultEnum.MOTION_DIST);
                _motionEnergyDist = _UoW.TrainingDefaults.GetTrainingDefaultSetting(TrainingDefaultEnum.MOTION_ENERGY);

                _millPercMaxHRDist = _UoW.TrainingDefaults.GetTrainingDefaultSetting(TrainingDefaultEnum.MILL_PERC_MAX_HR);
                _millSpeedDist = _UoW.TrainingDefaults.GetTrainingDefaultSetting(TrainingDefaultEnum.MILL_SPEED);

                _trainClientAdjustmentDist = _UoW.TrainingDefaults.GetTrainingDefaultSetting(TrainingDefaultEnum.TRAIN_CLIENT_ADJUST);
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
            }

            #endregion

            #region Training base

            // DB_StrengthTrainBase reads _strengthTrainBaseDist, so this must follow the loading
            // block. With no entity it returns None, and the selection is null unless the list has
            // an option with Value None.
            _strengthTrainBaseOptions = TrainingBaseOptionsCreation.InitialiseStrengthList();
            _selectedStrengthTrainBase = GetSelectedTrainingBase(_strengthTrainBaseOptions, this.DB_StrengthTrainBase);

            #endregion

            #region Strength Defaults

            // Fixed limits, not read from the database. A target percentage can range 5..100 in
            // steps of 1, and reset writes 60.
            StrengthTargetPercMin = 5;
            StrengthTargetPercMax = 100;
            StrengthTargetPercStep = 1;

            // Repetitions 1..199, step 1.
            StrengthRepsMin = 1;
            StrengthRepsMax = 199;
            StrengthRepsStep = 1;


            // Strength time 5..5400 in steps of 5, so the view offers 5, 10, 15 and so on; reset
            // writes 30.
            StrengthTimeMin = 5;
            StrengthTimeMax = 5400;
            StrengthTimeStep = 5;

            // Series 1..9, step 1; reset writes 3.
            StrengthSeriesMin = 1;
            StrengthSeriesMax = 9;
            StrengthSeriesStep = 1;

            // Strength pause 0..600 in steps of 5, so zero pause is allowed.
            StrengthPauseMin = 0;
            StrengthPauseMax = 600;
            StrengthPauseStep = 5;

            #endregion

            #region HR train base

            // Same matching as for strength: DB_HrTrainBase is read from _hrTrainBaseDist, and a
            // value not in the HR list leaves the selection null.
            _hrTrainBaseOptions = TrainingBaseOptionsCreation.InitialiseHRList();
            _selectedHrTrainBase = GetSelectedTrainingBase(_hrTrainBaseOptions, this.DB_HrTrainBase);

            #endregion

            #region Cardio Defaults

            // Cardio time 30..5995 in steps of 5; reset writes 600, which lies inside the range.
            CardioTimeMin = 30;
            CardioTimeMax = 5995;
            CardioTimeStep = 5;

            CardioStepsMin = 1;
            // Traced: Math.Min(9, 9) is 9, and Math.Min(9, 30) below is also 9, so CardioStepsMax
            // ends up 9.
            int maxSteps = Math.Min(9, 9);//don't allow to choose more steps than arrays can handle - added value of multistep
            CardioStepsMax = Math.Min(maxSteps, 30);
            CardioStepsStep = 1;

            // Cardio pause 0..600 in steps of 5, matching the strength pause.
            CardioPauseMin = 0;
            CardioPauseMax = 600;
            CardioPauseStep = 5;

            #endregion

            #region Bike Defaults

            // Percent of maximum heart rate, 5..100 in steps of 1. The same limits are repeated
            // for stepper, motion and mill below.
            BikePercMaxHRMin = 5;
            BikePercMaxHRMax = 100;
            BikePercMaxHRStep = 1;

            #endregion

            #region Step Defaults

            StepPercMaxHRMin = 5;
            StepPercMaxHRMax = 100;
            StepPercMaxHRStep = 1;

            #endregion

            #region Motion Defaults

            MotionPercMaxHRMin = 5;
            MotionPercMaxHRMax = 100;
            MotionPercMaxHRStep = 1;

            #endregion

            #region Mill Defaults

            MillPercMaxHRMin = 5;
            MillPercMaxHRMax = 100;
            MillPercMaxHRStep = 1;

            #endregion

            #region machine quantities defaults

            // A separate short-lived UnitOfWork used only to read limits, units and names. It is
            // disposed at the end of the block, so nothing read through it is saved with _UoW.
            using (UnitOfWork uow = new UnitOfWork())
            {
                MachineQuantity mq;
                // Keyed by 100, the first of the ids whose names form BikeName, and by the
                // converted POWER quantity id.
                mq = uow.MachineQuantities.GetByPrimaryKey((int)CardioMachineID.BIKE, QuantityIDConversion.Convert(QuantityID.POWER_W));
                // When the row is missing, Min, Max, Step and Prec stay 0 and the unit stays null.
                // The same holds for every lookup in this block.
                if (mq != null)
                {
                    BikePowerMin = mq.MinVal;
                    BikePowerMax = mq.MaxVal;
                    BikePowerStep = mq.Step;
                    BikePowerPrec = mq.Prec;
                    BikePowerUnit = mq.quantity.Unit;
                }

                // Torque limits come from the same key 100 with the CYCLE_TORQUE quantity.
                mq = uow.MachineQuantities.GetByPrimaryKey((int)CardioMachineID.BIKE, QuantityIDConversion.Convert(QuantityID.TORQUE_NM));
                if (mq != null)
                {
                    BikeTorqueMin = mq.MinVal;
                    BikeTorqueMax = mq.MaxVal;
                    BikeTorqueStep = mq.Step;
                    BikeTorquePrec = mq.Prec;
                    BikeTorqueUnit = mq.quantity.Unit;
                }

                // Bike distance limits, also read from 100 only, although BikeName joins the names
                // of 100, 101 and 102.
                mq = uow.MachineQuantities.GetByPrimaryKey((int)CardioMachineID.BIKE, QuantityIDConversion.Convert(QuantityID.DIST_KM));
                if (mq != null)
                {
                    BikeDistMin = mq.MinVal;
                    BikeDistMax = mq.MaxVal;
                    BikeDistStep = mq.Step;
                    BikeDistPrec = mq.Prec;
                    BikeDistUnit = mq.quantity.Unit;
                }

                // The stepper level has no Prec or Unit; only the range and the step are read.
                mq = uow.MachineQuantities.GetByPrimaryKey((int)CardioMachineID.STEPPER, QuantityIDConversion.Convert(QuantityID.LEVEL));
                if (mq != null)
                {
                    StepLevelMin = mq.MinVal;
                    StepLevelMax = mq.MaxVal;
                    StepLevelStep = mq.Step;
                }

                // Stepper distance from 130, the first id in StepName.
                mq = uow.MachineQuantities.GetByPrimaryKey((int)CardioMachineID.STEPPER, QuantityIDConversion.Convert(QuantityID.DIST_M));
                if (mq != null)
                {
                    StepDistMin = mq.MinVal;
                    StepDistMax = mq.MaxVal;
                    StepDistStep = mq.Step;
                    StepDistPrec = mq.Prec;
                    StepDistUnit = mq.quantity.Unit;
                }

                // Motion speed limits from 50, the id whose name is QualaFenName.
                mq = uow.MachineQuantities.GetByPrimaryKey((int)CardioMachineID.MOTION, QuantityIDConversion.Convert(QuantityID.V_KMH));
                if (mq != null)
                {
                    MotionSpeedMin = mq.MinVal;
                    MotionSpeedMax = mq.MaxVal;
                    MotionSpeedStep = mq.Step;
                    MotionSpeedPrec = mq.Prec;
                    MotionSpeedUnit = mq.quantity.Unit;
                }

                // Motion distance is read with the DIST_M quantity for 50, the same
                // quantity used for MotionDistanceName below.
                mq = uow.MachineQuantities.GetByPrimaryKey((int)CardioMachineID.MOTION, QuantityIDConversion.Convert(QuantityID.DIST_M));
                if (mq != null)
                {
                    MotionDistMin = mq.MinVal;
                    MotionDistMax = mq.MaxVal;
                    MotionDistStep = mq.Step;
                    MotionDistPrec = mq.Prec;
                    MotionDistUnit = mq.quantity.Unit;
                }

                // Must be set before the energy block, which picks its unit and its conversion
                // from it.
                _useJoules = uow.UserSettings.GetUnitEnergy() == QuantityID.ENERGY_KJ;

                // The energy row for 50 supplies the kcal limits and the precision used for every
                // later kcal/kJ conversion.
                mq = uow.MachineQuantities.GetByPrimaryKey((int)CardioMachineID.MOTION, QuantityIDConversion.Convert(QuantityID.ENERGY_KCAL));
                if (mq != null)
                {
                    _kcalPrecision = mq.Prec;

                    // In kJ mode the kcal limits are converted, while step and precision are fixed
                    // rather than taken from the row.
                    if (_useJoules)
                    {
                        // The lower limit in kJ is the kcal minimum converted with the row's
                        // precision.
                        MotionEnergyMin = ConvertToDisplay.KcalWithPrecisionTokJ(mq.MinVal, _kcalPrecision);
                        // Raises a converted minimum below 1 to 1; for example a converted 0
                        // becomes 1, so the lowest kJ value offered is 1.
                        if (MotionEnergyMin < 1)
                        {
                            MotionEnergyMin = 1;
                        }
                        MotionEnergyMax = ConvertToDisplay.KcalWithPrecisionTokJ(mq.MaxVal, _kcalPrecision);
                        // Whole-number kJ: step 1 and no decimals, whatever the kcal row says.
                        MotionEnergyStep = 1;
                        MotionEnergyPrec = 0;
                        // The unit text comes from the joules quantity because the row's own unit
                        // is the kcal one.
                        MotionEnergyUnit = uow.Quantities.GetUnit(QuantityID.ENERGY_KJ);
                    }
                    else
                    {
                        // In kcal mode the row's values are used unchanged.
                        MotionEnergyMin = mq.MinVal;
                        MotionEnergyMax = mq.MaxVal;
                        MotionEnergyStep = mq.Step;
                        MotionEnergyPrec = mq.Prec;
                        MotionEnergyUnit = mq.quantity.Unit;
                    }
                }

                // With no entity the value starts at 0. MotionEnergy still accepts edits, but
                // SaveTrainDefault has nowhere to write them.
                if (_motionEnergyDist == null)
                {
                    _energyDefaultValue = 0; 
                }
                else
                {
                    // The stored default is always kcal and is converted only for display; in kcal
                    // mode the value is taken as is.
                    _energyDefaultValue = _useJoules 
                        ? ConvertToDisplay.KcalWithPrecisionTokJ(_motionEnergyDist.DefaultVal, _kcalPrecision)
                        : _motionEnergyDist.DefaultVal;
                }

                // Treadmill speed from 26, the id whose name is ENMillName.
                mq = uow.MachineQuantities.GetByPrimaryKey((int)CardioMachineID.MILL, QuantityIDConversion.Convert(QuantityID.V_KMH));
                if (mq != null)
                {
                    MillSpeedMin = mq.MinVal;
                    MillSpeedMax = mq.MaxVal;
                    MillSpeedStep = mq.Step;
                    MillSpeedPrec = mq.Prec;
                    MillSpeedUnit = mq.quantity.Unit;
                }

                // Fixed minute unit text, not read from the database.
                TimeUnit = LorraZo.StringResource.Strings.Unit_Minute;
                //load machine names and combine if more than one equipment is affected
                BikeName = uow.Machines.GetMachineName((int)CardioMachineID.BIKE) + " / " + uow.Machines.GetMachineName((int)CardioMachineID.CROSSWALKER) + " / " + uow.Machines.GetMachineName((int)CardioMachineID.CRUISER);
                // Stepper label joins the names of 130 and 131, in the same way the bike label
                // above joins three.
                StepName = uow.Machines.GetMachineName((int)CardioMachineID.STEPPER) + " / " + uow.Machines.GetMachineName((int)CardioMachineID.STAIRS);
                ENMillName = uow.Machines.GetMachineName((int)CardioMachineID.MILL);
                QualaFenName = uow.Machines.GetMachineName((int)CardioMachineID.MOTION);
                // Percent unit plus the 1RM label with a space between, for the strength target
                // field.
                Perc1RMName = PercentUnit + " " + Strings.Quantity_1RM;
                PercHrMaxName = uow.Quantities.GetName(QuantityID.HR_MAX_PERC);
                RepsName = uow.Quantities.GetName(QuantityID.REPS);
                TimeName = uow.Quantities.GetName(QuantityID.TIME_S);
                PowerName = uow.Quantities.GetName(QuantityID.POWER_W);
                TorqueName = uow.Quantities.GetName(QuantityID.TORQUE_NM);
                BikeDistanceName = uow.Quantities.GetName(QuantityID.DIST_KM);
                StepDistanceName = uow.Quantities.GetName(QuantityID.DIST_M);
                // Uses the same DIST_M quantity name as the stepper distance.
                MotionDistanceName = uow.Quantities.GetName(QuantityID.DIST_M);
                LevelName = uow.Quantities.GetName(QuantityID.LEVEL);
                SpeedName = uow.Quantities.GetName(QuantityID.V_KMH);
                EnergyName = uow.Quantities.GetName(QuantityID.ENERGY_KCAL);
            }

            #endregion

            #region Client can adjust

            // Built after the entities so the stored value can be matched. With no entity,
            // DB_TrainClientAdjustment returns LIMITED, so LIMITED is preselected.
            _clientCanAdjustOptions = InitialiseClientCanAdjustOptions();
            _selectedClientAdjust = GetSelectedClientAdjust(_clientCanAdjustOptions, this.DB_TrainClientAdjustment);

            #endregion

            // Set even when the loading block logged an exception, so it does not show whether the
            // entities were read.
            IsVMOk = true;
        }

        /// <summary>
        /// Two options in this order, UNLIMITED then LIMITED. Their labels come from StringLibrary
        /// and their Value is the enum used to match the stored setting.
        /// </summary>
        private List<OptionClientAdjust> InitialiseClientCanAdjustOptions()
        {
            List<OptionClientAdjust> options = new List<OptionClientAdjust>();
            options.Add(new OptionClientAdjust(StringLibrary.GetTrainingClientAdjustment(TrainingClientAdjustment.UNLIMITED), TrainingClientAdjustment.UNLIMITED));
            options.Add(new OptionClientAdjust(StringLibrary.GetTrainingClientAdjustment(TrainingClientAdjustment.LIMITED), TrainingClientAdjustment.LIMITED));

            return options;
        }

        #endregion // Constructor

        #region Register and Unregister messages

        private void RegisterForMessages()
        {
        }

        /// <summary>
        /// Removes every messenger registration of this instance; called from Dispose.
        /// </summary>
        public void UnregisterMessages()
        {
            Messenger.Unregister(this);
        }

        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }

        #endregion //Register and Unregister messages 

        #region Properties to pass through to GUI

        #region properties from DB

        /// <summary>
        /// Same pattern for every numeric default below. The getter gives 0 when no entity was
        /// loaded. The setter ignores writes with no entity or an unchanged value, so neither marks
        /// a save as pending nor raises a notification. Any other value is written straight into
        /// the tracked entity without being checked against its Min and Max.
        /// </summary>
        public int StrengthTargetPerc
        {
            get 
            {
                if (_strengthTargetPercDist != null)
                {
                    return this._strengthTargetPercDist.DefaultVal; 
                }
                return 0;
            }
            set
            {
                if (_strengthTargetPercDist == null)
                {
                    return;
                }
                if (value == this._strengthTargetPercDist.DefaultVal)
                {
                    return;
                }
                // The change lives only in the entity tracked by _UoW until SaveTrainDefault
                // commits it; cancel does not undo it.
                this._strengthTargetPercDist.DefaultVal = value;
                _savePending = true;
                base.OnPropertyChanged("StrengthTargetPerc");
            }
        }


        /// <summary>
        /// Paired with StrengthRepsMin, Max and Step of 1, 199 and 1; reset writes 4.
        /// </summary>
        public int StrengthReps
        {
            get 
            {
                if (_strengthRepsDist != null)
                {
                    return _strengthRepsDist.DefaultVal;
                }
                return 0;
            }
            set
            {
                if (_strengthRepsDist == null)
                {
                    return;
                }
                if (value == this._strengthRepsDist.DefaultVal)
                {
                    return;
                }
                this._strengthRepsDist.DefaultVal = value;
                _savePending = true;
                base.OnPropertyChanged("StrengthReps");
            }
        }


        /// <summary>
        /// Paired with StrengthTime limits 5..5400, step 5; reset writes 30, which is a multiple of
        /// the step.
        /// </summary>
        public int StrengthTime
        {
            get 
            {
                if (_strengthTimeDist != null)
                {
                    return _strengthTimeDist.DefaultVal;
                }
                return 0;
            }
            set
            {
                if (_strengthTimeDist == null)
                {
                    return;
                }
                if (value == this._strengthTimeDist.DefaultVal)
                {
                    return;
                }
                this._strengthTimeDist.DefaultVal = value;
                _savePending = true;
                base.OnPropertyChanged("StrengthTime");
            }
        }

        /// <summary>
        /// Paired with series limits 1..9; reset writes 3.
        /// </summary>
        public int StrengthSeries
        {
            get 
            {
                if (_strengthSeriesDist != null)
                {
                    return _strengthSeriesDist.DefaultVal;
                }
                return 0;
            }
            set
            {
                if (_strengthSeriesDist == null)
                {
                    return;
                }
                if (value == this._strengthSeriesDist.DefaultVal)
                {
                    return;
                }
                this._strengthSeriesDist.DefaultVal = value;
                _savePending = true;
                base.OnPropertyChanged("StrengthSeries");
            }
        }

        /// <summary>
        /// Paired with pause limits 0..600, step 5; reset writes 15.
        /// </summary>
        public int StrengthPause
        {
            get 
            {
                if (_strengthPauseDist != null)
                {
                    return _strengthPauseDist.DefaultVal;
                }
                return 0;
            }
            set
            {
                if (_strengthPauseDist == null)
                {
                    return;
                }
                if (value == this._strengthPauseDist.DefaultVal)
                {
                    return;
                }
                this._strengthPauseDist.DefaultVal = value;
                _savePending = true;
                base.OnPropertyChanged("StrengthPause");
            }
        }

        /// <summary>
        /// Paired with cardio time limits 30..5995, step 5; reset writes 600.
        /// </summary>
        public int CardioTime
        {
            get 
            {
                if (_cardioTimeDist != null)
                {
                    return _cardioTimeDist.DefaultVal;
                }
                return 0;
            }
            set
            {
                if (_cardioTimeDist == null)
                {
                    return;
                }
                if (value == this._cardioTimeDist.DefaultVal)
                {
                    return;
                }
                this._cardioTimeDist.DefaultVal = value;
                _savePending = true;
                base.OnPropertyChanged("CardioTime");
            }
        }

        /// <summary>
        /// Paired with CardioStepsMax, which the constructor sets to 9; reset writes 1.
        /// </summary>
        public int CardioSteps
        {
            get 
            {
                if (_cardioStepsDist != null)
                {
                    return _cardioStepsDist.DefaultVal;
                }
                return 0;
            }
            set
            {
                if (_cardioStepsDist == null)
                {
                    return;
                }
                if (value == this._cardioStepsDist.DefaultVal)
                {
                    return;
                }
                this._cardioStepsDist.DefaultVal = value;
                _savePending = true;
                base.OnPropertyChanged("CardioSteps");
            }
        }

        /// <summary>
        /// Paired with cardio pause limits 0..600; reset writes 0.
        /// </summary>
        public int CardioPause
        {
            get 
            {
                if (_cardioPauseDist != null)
                {
                    return _cardioPauseDist.DefaultVal;
                }
                return 0;
            }
            set
            {
                if (_cardioPauseDist == null)
                {
                    return;
                }
                if (value == this._cardioPauseDist.DefaultVal)
                {
                    return;
                }
                this._cardioPauseDist.DefaultVal = value;
                _savePending = true;
                base.OnPropertyChanged("CardioPause");
            }
        }
        
        /// <summary>
        /// Percent of maximum heart rate for the bike, limits 5..100; reset writes 60.
        /// </summary>
        public int BikePercMaxHR
        {
            get 
            {
                if (_bikePercMaxHRDist != null)
                {
                    return _bikePercMaxHRDist.DefaultVal;
                }
                return 0;
            }
            set
            {
                if (_bikePercMaxHRDist == null)
                {
                    return;
                }
                if (value == this._bikePercMaxHRDist.DefaultVal)
                {
                    return;
                }
                this._bikePercMaxHRDist.DefaultVal = value;
                _savePending = true;
                base.OnPropertyChanged("BikePercMaxHR");
            }
        }

        /// <summary>
        /// Limits come from the bike power row and are 0 when it is missing, yet the setter still
        /// accepts any value. Reset writes 100.
        /// </summary>
        public int BikePower
        {
            get 
            {
                if (_bikePowerDist != null)
                {
                    return _bikePowerDist.DefaultVal;
                }
                return 0;
            }
            set
            {
                if (_bikePowerDist == null)
                {
                    return;
                }
                if (value == this._bikePowerDist.DefaultVal)
                {
                    return;
                }
                this._bikePowerDist.DefaultVal = value;
                _savePending = true;
                base.OnPropertyChanged("BikePower");
            }
        }

        /// <summary>
        /// Limits come from the bike torque row; reset writes 300.
        /// </summary>
        public int BikeTorque
        {
            get 
            {
                if (_bikeTorqueDist != null)
                {
                    return _bikeTorqueDist.DefaultVal;
                }
                return 0;
            }
            set
            {
                if (_bikeTorqueDist == null)
                {
                    return;
                }
                if (value == this._bikeTorqueDist.DefaultVal)
                {
                    return;
                }
                this._bikeTorqueDist.DefaultVal = value;
                _savePending = true;
                base.OnPropertyChanged("BikeTorque");
            }
        }

        /// <summary>
        /// Limits come from the bike distance row; reset writes 100.
        /// </summary>
        public int BikeDist
        {
            get 
            {
                if (_bikeDistDist != null)
                {
                    return _bikeDistDist.DefaultVal;
                }
                return 0;
            }
            set
            {
                if (_bikeDistDist == null)
                {
                    return;
                }
                if (value == this._bikeDistDist.DefaultVal)
                {
                    return;
                }
                this._bikeDistDist.DefaultVal = value;
                _savePending = true;
                base.OnPropertyChanged("BikeDist");
            }
        }

        /// <summary>
        /// Stepper percent of maximum heart rate, 5..100; reset writes 60.
        /// </summary>
        public int StepPercMaxHR
        {
            get 
            {
                if (_stepPercMaxHRDist != null)
                {
                    return _stepPercMaxHRDist.DefaultVal;
                }
                return 0;
            }
            set
            {
                if (_stepPercMaxHRDist == null)
                {
                    return;
                }
                if (value == this._stepPercMaxHRDist.DefaultVal)
                {
                    return;
                }
                this._stepPercMaxHRDist.DefaultVal = value;
                _savePending = true;
                base.OnPropertyChanged("StepPercMaxHR");
            }
        }

        /// <summary>
        /// Stepper level; its limits come from the LEVEL row, which supplies no precision. Reset
        /// writes 6.
        /// </summary>
        public int StepLevel
        {
            get 
            {
                if (_stepLevelDist != null)
                {
                    return _stepLevelDist.DefaultVal;
                }
                return 0;
            }
            set
            {
                if (_stepLevelDist == null)
                {
                    return;
                }
                if (value == this._stepLevelDist.DefaultVal)
                {
                    return;
                }
                this._stepLevelDist.DefaultVal = value;
                _savePending = true;
                base.OnPropertyChanged("StepLevel");
            }
        }

        /// <summary>
        /// Stepper distance; reset writes 1.
        /// </summary>
        public int StepDist
        {
            get 
            {
                if (_stepDistDist != null)
                {
                    return _stepDistDist.DefaultVal;
                }
                return 0;
            }
            set
            {
                if (_stepDistDist == null)
                {
                    return;
                }
                if (value == this._stepDistDist.DefaultVal)
                {
                    return;
                }
                this._stepDistDist.DefaultVal = value;
                _savePending = true;
                base.OnPropertyChanged("StepDist");
            }
        }

        /// <summary>
        /// Motion percent of maximum heart rate, 5..100; reset writes 60.
        /// </summary>
        public int MotionPercMaxHR
        {
            get 
            {
                if (_motionPercMaxHRDist != null)
                {
                    return _motionPercMaxHRDist.DefaultVal;
                }
                return 0;
            }
            set
            {
                if (_motionPercMaxHRDist == null)
                {
                    return;
                }
                if (value == this._motionPercMaxHRDist.DefaultVal)
                {
                    return;
                }
                this._motionPercMaxHRDist.DefaultVal = value;
                _savePending = true;
                base.OnPropertyChanged("MotionPercMaxHR");
            }
        }

        /// <summary>
        /// Motion speed; reset writes 600.
        /// </summary>
        public int MotionSpeed
        {
            get 
            {
                if (_motionSpeedDist != null)
                {
                    return _motionSpeedDist.DefaultVal;
                }
                return 0;
            }
            set
            {
                if (_motionSpeedDist == null)
                {
                    return;
                }
                if (value == this._motionSpeedDist.DefaultVal)
                {
                    return;
                }
                this._motionSpeedDist.DefaultVal = value;
                _savePending = true;
                base.OnPropertyChanged("MotionSpeed");
            }
        }

        /// <summary>
        /// Motion distance; reset writes 5000.
        /// </summary>
        public int MotionDist
        {
            get 
            {
                if (_motionDistDist != null)
                {
                    return _motionDistDist.DefaultVal;
                }
                return 0;
            }
            set
            {
                if (_motionDistDist == null)
                {
                    return;
                }
                if (value == this._motionDistDist.DefaultVal)
                {
                    return;
                }
                this._motionDistDist.DefaultVal = value;
                _savePending = true;
                base.OnPropertyChanged("MotionDist");
            }
        }

        /// <summary>
        /// Unlike the other values, this never touches _motionEnergyDist. It keeps the display-unit
        /// value in _energyDefaultValue, works without an entity and still marks a save as pending.
        /// For example, in kJ mode a typed value is stored in kJ here, and only SaveTrainDefault
        /// converts it back to kcal.
        /// </summary>
        public int MotionEnergy //Unit of DefaultValue saved in DB is in kcal
        {
            get 
            {
                return _energyDefaultValue;
            }
            set
            {
                if (value == _energyDefaultValue)
                {
                    return;
                }
                _energyDefaultValue = value;
                _savePending = true;
                base.OnPropertyChanged("MotionEnergy");
            }
        }

        /// <summary>
        /// Treadmill percent of maximum heart rate, 5..100; reset writes 60.
        /// </summary>
        public int MillPercMaxHR
        {
            get 
            {
                if (_millPercMaxHRDist != null)
                {
                    return _millPercMaxHRDist.DefaultVal;
                }
                return 0;
            }
            set
            {
                if (_millPercMaxHRDist == null)
                {
                    return;
                }
                if (value == this._millPercMaxHRDist.DefaultVal)
                {
                    return;
                }
                this._millPercMaxHRDist.DefaultVal = value;
                _savePending = true;
                base.OnPropertyChanged("MillPercMaxHR");
            }
        }

        /// <summary>
        /// Treadmill speed; reset writes 60.
        /// </summary>
        public int MillSpeed
        {
            get 
            {
                if (_millSpeedDist != null)
                {
                    return _millSpeedDist.DefaultVal;
                }
                return 0;
            }
            set
            {
                if (_millSpeedDist == null)
                {
                    return;
                }
                if (value == this._millSpeedDist.DefaultVal)
                {
                    return;
                }
                this._millSpeedDist.DefaultVal = value;
                _savePending = true;
                base.OnPropertyChanged("MillSpeed");
            }
        }

        #endregion

        #region selected items in lists
        
        /// <summary>
        /// Items are compared by reference, so choosing the same option again does nothing. Null is
        /// accepted; the matching ...Value property then falls back to RM.
        /// </summary>
        public OptionTrainingBase SelectedStrengthTrainBase
        {
            get { return _selectedStrengthTrainBase; }
            set
            {
                if (value == _selectedStrengthTrainBase) return;

                _selectedStrengthTrainBase = value;
                _savePending = true;

                base.OnPropertyChanged("SelectedStrengthTrainBase");
            }
        }
        
        /// <summary>
        /// Read by SaveTrainDefault to fill DB_StrengthTrainBase; it never returns null.
        /// </summary>
        public TrainingTargetBasis SelectedStrengthTrainBaseValue
        {
            get 
            {
                if (SelectedStrengthTrainBase == null)
                {
                    return _defaultTrainingBase;
                }
                return SelectedStrengthTrainBase.Value; 
            }
        }

        /// <summary>
        /// Maps the stored integer to the enum through an sbyte cast. With no entity it reads None
        /// and ignores writes. The setter neither sets _savePending nor raises a notification, so
        /// writing it alone does not enable save; SaveTrainDefault writes it just before
        /// committing.
        /// </summary>
        public TrainingTargetBasis DB_StrengthTrainBase
        {
            get 
            {
                if (_strengthTrainBaseDist != null)
                {
                    return LorraZo.Model.TrainingTargetBasis.Convert((sbyte)_strengthTrainBaseDist.DefaultVal);
                }
                return TrainingTargetBasis.TEST_RESULT;
            }
            set
            {
                if (_strengthTrainBaseDist == null)
                {
                    return;
                }
                // Skips the write when the stored value already converts to the same enum.
                if (value == LorraZo.Model.TrainingTargetBasis.Convert((sbyte)_strengthTrainBaseDist.DefaultVal))
                {
                    return;
                }
                // Converts the enum back to its stored number and keeps it in the entity tracked
                // by _UoW.
                this._strengthTrainBaseDist.DefaultVal = (int)LorraZo.Model.TrainingTargetBasis.Convert(value);
            }
        }

        /// <summary>
        /// Same reference comparison and pending flag as the strength selection.
        /// </summary>
        public OptionTrainingBase SelectedHrTrainBase
        {
            get { return _selectedHrTrainBase; }
            set
            {
                if (value == _selectedHrTrainBase) return;

                _selectedHrTrainBase = value;
                _savePending = true;

                base.OnPropertyChanged("SelectedHrTrainBase");
            }
        }
        
        /// <summary>
        /// Falls back to _defaultTrainingBase (RM) when nothing is selected, the same fallback as
        /// for strength.
        /// </summary>
        public TrainingTargetBasis SelectedHrTrainBaseValue
        {
            get 
            {
                if (SelectedHrTrainBase == null)
                {
                    return _defaultTrainingBase;
                }
                return SelectedHrTrainBase.Value;
            }
        }

        /// <summary>
        /// Same conversion and null handling as DB_StrengthTrainBase, working on _hrTrainBaseDist.
        /// </summary>
        public TrainingTargetBasis DB_HrTrainBase
        {
            get 
            {
                if (_hrTrainBaseDist != null)
                {
                    return LorraZo.Model.TrainingTargetBasis.Convert((sbyte)_hrTrainBaseDist.DefaultVal);
                }
                return TrainingTargetBasis.TEST_RESULT;
            }
            set
            {
                if (_hrTrainBaseDist == null)
                {
                    return;
                }
                if (value == LorraZo.Model.TrainingTargetBasis.Convert((sbyte)_hrTrainBaseDist.DefaultVal))
                {
                    return;
                }
                this._hrTrainBaseDist.DefaultVal = (int)LorraZo.Model.TrainingTargetBasis.Convert(value);
            }
        }

        /// <summary>
        /// Reference comparison; a change marks a save as pending.
        /// </summary>
        public OptionClientAdjust SelectedClientAdjust
        {
            get { return _selectedClientAdjust; }
            set
            {
                if (value == _selectedClientAdjust) return;

                _selectedClientAdjust = value;
                _savePending = true;

                base.OnPropertyChanged("SelectedClientAdjust");
            }
        }

        /// <summary>
        /// With no selection this gives UNLIMITED, while DB_TrainClientAdjustment gives LIMITED
        /// when the entity is missing; the two fallbacks differ.
        /// </summary>
        public TrainingClientAdjustment SelectedClientAdjustValue
        {
            get 
            {
                if (SelectedClientAdjust == null)
                {
                    return TrainingClientAdjustment.UNLIMITED;
                }
                return SelectedClientAdjust.Value; 
            }
        }

        /// <summary>
        /// Stored value converted through an sbyte cast. The setter does nothing without an entity
        /// and does not mark a save as pending.
        /// </summary>
        public TrainingClientAdjustment DB_TrainClientAdjustment
        {
            get 
            {
                if (_trainClientAdjustmentDist != null)
                {
                    return LorraZo.Model.TrainingClientAdjustment.Convert((sbyte)_trainClientAdjustmentDist.DefaultVal);
                }
                return TrainingClientAdjustment.LIMITED;
            }
            set
            {
                if (_trainClientAdjustmentDist == null)
                {
                    return;
                }
                if (value == LorraZo.Model.TrainingClientAdjustment.Convert((sbyte)_trainClientAdjustmentDist.DefaultVal))
                {
                    return;
                }
                this._trainClientAdjustmentDist.DefaultVal = (int)LorraZo.Model.TrainingClientAdjustment.Convert(value);
            }
        }
                
        #endregion

        #region min and max values

        /// <summary>
        /// Every limit below is set only in the constructor and raises no change notification. The
        /// view sees the values present when it binds, and they stay fixed for the object's life.
        /// </summary>
        public int StrengthTargetPercMin { get; private set; }
        public int StrengthTargetPercMax { get; private set; }
        public int StrengthTargetPercStep { get; private set; }

        public int StrengthRepsMin { get; private set; }
        public int StrengthRepsMax { get; private set; }
        public int StrengthRepsStep { get; private set; }

        public int StrengthTimeMin { get; private set; }
        public int StrengthTimeMax { get; private set; }
        public int StrengthTimeStep { get; private set; }

        public int StrengthSeriesMin { get; private set; }
        public int StrengthSeriesMax { get; private set; }
        public int StrengthSeriesStep { get; private set; }

        public int StrengthPauseMin { get; private set; }
        public int StrengthPauseMax { get; private set; }
        public int StrengthPauseStep { get; private set; }

        public int CardioTimeMin { get; private set; }
        public int CardioTimeMax { get; private set; }
        public int CardioTimeStep { get; private set; }

        public int CardioStepsMin { get; private set; }
        public int CardioStepsMax { get; private set; }
        public int CardioStepsStep { get; private set; }

        public int CardioPauseMin { get; private set; }
        public int CardioPauseMax { get; private set; }
        public int CardioPauseStep { get; private set; }

        public int BikePercMaxHRMin { get; private set; }
        public int BikePercMaxHRMax { get; private set; }
        public int BikePercMaxHRStep { get; private set; }

        /// <summary>
        /// Limits from machine quantity rows stay 0, and their units stay null, when the row was
        /// missing.
        /// </summary>
        public int BikePowerMin { get; private set; }
        public int BikePowerMax { get; private set; }
        public int BikePowerStep { get; private set; }
        public int BikePowerPrec { get; private set; }
        public string BikePowerUnit { get; private set; }

        public int BikeTorqueMin { get; private set; }
        public int BikeTorqueMax { get; private set; }
        public int BikeTorqueStep { get; private set; }
        public int BikeTorquePrec { get; private set; }
        public string BikeTorqueUnit { get; private set; }

        public int BikeDistMin { get; private set; }
        public int BikeDistMax { get; private set; }
        public int BikeDistStep { get; private set; }
        public int BikeDistPrec { get; private set; }
        public string BikeDistUnit { get; private set; }

        public int StepPercMaxHRMin { get; private set; }
        public int StepPercMaxHRMax { get; private set; }
        public int StepPercMaxHRStep { get; private set; }

        public int StepLevelMin { get; private set; }
        public int StepLevelMax { get; private set; }
        public int StepLevelStep { get; private set; }

        public int StepDistMin { get; private set; }
        public int StepDistMax { get; private set; }
        public int StepDistStep { get; private set; }
        public int StepDistPrec { get; private set; }
        public string StepDistUnit { get; private set; }

        public int MotionPercMaxHRMin { get; private set; }
        public int MotionPercMaxHRMax { get; private set; }
        public int MotionPercMaxHRStep { get; private set; }

        public int MotionSpeedMin { get; private set; }
        public int MotionSpeedMax { get; private set; }
        public int MotionSpeedStep { get; private set; }
        public int MotionSpeedPrec { get; private set; }
        public string MotionSpeedUnit { get; private set; }

        public int MotionDistMin { get; private set; }
        public int MotionDistMax { get; private set; }
        public int MotionDistStep { get; private set; }
        public int MotionDistPrec { get; private set; }
        public string MotionDistUnit { get; private set; }

        /// <summary>
        /// These limits are in the display unit. In kJ mode Step is 1 and Prec 0, and Min is at
        /// least 1.
        /// </summary>
        public int MotionEnergyMin { get; private set; }
        public int MotionEnergyMax { get; private set; }
        public int MotionEnergyStep { get; private set; }
        public int MotionEnergyPrec { get; private set; }
        public string MotionEnergyUnit { get; private set; }
 
        public int MillPercMaxHRMin { get; private set; }
        public int MillPercMaxHRMax { get; private set; }
        public int MillPercMaxHRStep { get; private set; }

        public int MillSpeedMin { get; private set; }
        public int MillSpeedMax { get; private set; }
        public int MillSpeedStep { get; private set; }
        public int MillSpeedPrec { get; private set; }
        public string MillSpeedUnit { get; private set; }
        
        #endregion

        #region machine names & units

        /// <summary>
        /// Labels filled once in the constructor from string resources and the database.
        /// </summary>
        public string TimeUnit { get; private set; }

        public string BikeName { get; private set; }
        public string StepName { get; private set; }
        public string ENMillName { get; private set; }
        public string QualaFenName { get; private set; }

        public string Perc1RMName { get; private set; }

        public string PercHrMaxName { get; private set; }
        
        public string RepsName { get; private set; }
        public string TimeName { get; private set; }

        public string PowerName { get; private set; }
        public string TorqueName { get; private set; }
        public string BikeDistanceName { get; private set; }
        
        public string StepDistanceName { get; private set; }
        
        public string MotionDistanceName { get; private set; }

        public string LevelName { get; private set; }
        public string SpeedName { get; private set; }
        public string EnergyName { get; private set; }
        
        /// <summary>
        /// Read on each access from the string resources; also used to build Perc1RMName.
        /// </summary>
        public string PercentUnit
        {
            get { return Strings.Unit_Percent; }
        }

        #endregion

        #region lists for comboboxes

        /// <summary>
        /// The list is normally built by the constructor. The fallback only runs if the field is
        /// null, and it selects RM rather than the stored value without raising a notification.
        /// </summary>
        public List<OptionTrainingBase> StrengthTrainBaseOptions
        {
            get
            {
                if (_strengthTrainBaseOptions == null)
                {
                    _strengthTrainBaseOptions = TrainingBaseOptionsCreation.InitialiseStrengthList();
                    _selectedStrengthTrainBase = GetSelectedTrainingBase(_strengthTrainBaseOptions, TrainingTargetBasis.TEST_RESULT);
                }
                return _strengthTrainBaseOptions;
            }
        }

        /// <summary>
        /// Same fallback as StrengthTrainBaseOptions, with the HR list and RM.
        /// </summary>
        public List<OptionTrainingBase> HrTrainBaseOptions
        {
            get
            {
                if (_hrTrainBaseOptions == null)
                {
                    _hrTrainBaseOptions = TrainingBaseOptionsCreation.InitialiseHRList();
                    _selectedHrTrainBase = GetSelectedTrainingBase(_hrTrainBaseOptions, TrainingTargetBasis.TEST_RESULT);
                }
                return _hrTrainBaseOptions;
            }
        }

        /// <summary>
        /// The fallback selects UNLIMITED, not the stored value.
        /// </summary>
        public List<OptionClientAdjust> ClientCanAdjustOptions
        {
            get
            {
                if (_clientCanAdjustOptions == null)
                {
                    _clientCanAdjustOptions = InitialiseClientCanAdjustOptions();
                    _selectedClientAdjust = GetSelectedClientAdjust(_clientCanAdjustOptions, TrainingClientAdjustment.UNLIMITED);
                }
                return _clientCanAdjustOptions;
            }
        }
        
        #endregion

        #region tab header

        /// <summary>
        /// Tab header text for this sheet.
        /// </summary>
        public override string DisplayName
        { get { return Strings.Label_TrainingDefaults; } }

        #endregion // DisplayName

        #endregion // Properties to pass through to GUI

        #region helper functions for lists

        /// <summary>
        /// Returns the first option whose Value equals val, or null when none matches or the list
        /// is null.
        /// </summary>
        OptionTrainingBase GetSelectedTrainingBase(List<OptionTrainingBase> options, TrainingTargetBasis val)
        {
            if (options != null)
            {
                return options.Where(o => o.Value == val).FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Same lookup for the client adjustment options: first match or null.
        /// </summary>
        OptionClientAdjust GetSelectedClientAdjust(List<OptionClientAdjust> options, TrainingClientAdjustment val)
        {
            if (options != null)
            {
                return options.Where(o => o.Value == val).FirstOrDefault();
            }
            return null;
        }

        #endregion //  helper functions for lists

        #region button commands - reset, save, cancel

        #region reset

        /// <summary>
        /// Created on first access; it has no CanExecute, so reset is always available.
        /// </summary>
        public ICommand ResetTrainDefaultCommand
        {
            get
            {
                if (_resetTrainDefaultCommand == null)
                {
                    _resetTrainDefaultCommand = new RelayCommand(param => ResetTrainDefault());
                }
                return _resetTrainDefaultCommand;
            }
        }

        /// <summary>
        /// Writes the factory values through the public setters. Only values that differ mark a
        /// save as pending and notify the view, and settings with no loaded entity stay at 0.
        /// Nothing is stored until save.
        /// </summary>
        void ResetTrainDefault()
        {
            StrengthTargetPerc = 60;
            StrengthReps = 4;
            StrengthTime = 30;
            StrengthSeries = 3;
            StrengthPause = 15;

            CardioTime = 600;
            CardioSteps = 1;
            CardioPause = 0;

            BikePercMaxHR = 60;
            BikePower = 100;
            BikeTorque = 300;
            BikeDist = 100;

            StepPercMaxHR = 60;
            StepLevel = 6;
            StepDist = 1;

            MotionPercMaxHR = 60;
            MotionSpeed = 600;
            MotionDist = 5000;
            // 200 kcal, converted with the row's precision when the display unit is kJ, so that
            // SaveTrainDefault converts it back.
            MotionEnergy = _useJoules 
                ? ConvertToDisplay.KcalWithPrecisionTokJ(200, _kcalPrecision)
                : 200;

            MillPercMaxHR = 60;
            MillSpeed = 60;

            // Uses the fields, not the lazy properties. If RM is missing from a list, the
            // selection becomes null and a later save still writes RM through the fallback.
            SelectedStrengthTrainBase = GetSelectedTrainingBase(_strengthTrainBaseOptions, TrainingTargetBasis.TEST_RESULT);
            SelectedHrTrainBase = GetSelectedTrainingBase(_hrTrainBaseOptions, TrainingTargetBasis.TEST_RESULT);

            // Resets the client adjustment to UNLIMITED, the first option in the list.
            SelectedClientAdjust = GetSelectedClientAdjust(_clientCanAdjustOptions, TrainingClientAdjustment.UNLIMITED);
        }

        #endregion

        #region save

        /// <summary>
        /// CanExecute follows _savePending, so the button is enabled only after a real change.
        /// </summary>
        public ICommand SaveTrainDefaultCommand
        {
            get
            {
                if (_saveTrainDefaultCommand == null)
                {
                    _saveTrainDefaultCommand = new RelayCommand(param => SaveTrainDefault(),
                                                      param => this.CanSaveTrainDefault);
                }
                return _saveTrainDefaultCommand;
            }
        }

        bool CanSaveTrainDefault
        {
            get { return _savePending; }
        }

        /// <summary>
        /// Copies the selections and the energy value into the entities, commits _UoW, then closes
        /// the sheet through the parent. On failure it returns early with _savePending still true.
        /// The entities keep the values written here either way.
        /// </summary>
        void SaveTrainDefault()
        {
            try
            {
                // Must come before the commit, because the selections are written into the
                // entities only here and not when they change.
                this.DB_StrengthTrainBase = SelectedStrengthTrainBaseValue;
                this.DB_HrTrainBase = SelectedHrTrainBaseValue;
                this.DB_TrainClientAdjustment = SelectedClientAdjustValue;

                #region check validity of Motion Energy by converting back to kcal and check if kcal is in range

                // Energy is written only when an entity exists; otherwise the edited value is
                // simply not stored.
                if (_motionEnergyDist != null)
                {
                    // Converts the display value back to kcal using the same precision as on load.
                    // In kcal mode the value is used as is.
                    int kcal = _useJoules
                               ? ConvertToDisplay.kJToKcalWithPrecision(_energyDefaultValue, _kcalPrecision)
                               : _energyDefaultValue;
                    MachineQuantity mq;
                    // Reads the limits again through a fresh UnitOfWork so the check uses kcal
                    // bounds rather than the kJ display limits.
                    using (UnitOfWork uow = new UnitOfWork())
                    {
                        mq = uow.MachineQuantities.GetByPrimaryKey((int)CardioMachineID.MOTION, QuantityIDConversion.Convert(QuantityID.ENERGY_KCAL));
                    }
                    // Without the row the kcal value is stored unclamped.
                    if (mq != null)
                    {
                        // Clamps to the kcal range; for example, with MinVal 10 and MaxVal 999, 4
                        // becomes 10 and 1200 becomes 999.
                        if (kcal < mq.MinVal)
                        {
                            kcal = mq.MinVal;
                        }
                        if (kcal > mq.MaxVal)
                        {
                            kcal = mq.MaxVal;
                        }
                    }
                    // Written in kcal, as the stored default always is, and committed with the
                    // other entities just below.
                    _motionEnergyDist.DefaultVal = kcal;
                } 

                #endregion


                // Returns early when the commit fails, leaving _savePending true and the sheet
                // open.
                if (!ApplicationController.Instance.SaveUowAndInformUser(_UoW))
                {
                    return;
                }

                // Cleared only after a successful commit, which disables the save command again.
                _savePending = false;

                // Closes the sheet through the same parent handler as cancel.
                _parent.OnLevel3SheetCancelled();

            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown. _savePending keeps its value, so save
                // stays enabled.
                ErrorLogFile.LogException(e);
            }
        }

        #endregion
        
        #region cancel

        /// <summary>
        /// Created on first access, with no CanExecute.
        /// </summary>
        public ICommand CancelTrainDefaultCommand
        {
            get
            {
                if (_cancelTrainDefaultCommand == null)
                {
                    _cancelTrainDefaultCommand = new RelayCommand(param => CancelTrainDefault());
                }
                return _cancelTrainDefaultCommand;
            }
        }

        /// <summary>
        /// Only closes the sheet and restores nothing. Edits already written into the entities stay
        /// in _UoW until it is disposed.
        /// </summary>
        void CancelTrainDefault()
        {
            _parent.OnLevel3SheetCancelled();
        }

        #endregion

        #endregion //button commands - reset, save, cancel

        #region Feedback from SettingsViewModel

        /// <summary>
        /// Lets the parent ask whether unsaved changes exist before leaving this sheet.
        /// </summary>
        public bool SavePending 
        {
            get
            {
                return _savePending;
            }
        }

        //part of save process if another item of Level1 is selected
        public void SaveSettingsSheet()
        {
            // Takes the full save path, including closing the sheet on success. A failed commit
            // returns silently to the caller, which can check SavePending.
            this.SaveTrainDefault();
        }

        #endregion // Feedback from SettingsViewModel

        #region IDataErrorInfo Members

        #region general properties of IDataErrorInfo implementation

        /// <summary>
        /// Set to true at the end of the constructor and not changed anywhere in this class.
        /// </summary>
        public bool IsVMOk { get; set; }
        
        /// <summary>
        /// Never assigned in this class.
        /// </summary>
        public ErrorCodeApp LastVMError { get; set; }
        
        #endregion

        #endregion

        #region IDisposable functions

        /// <summary>
        /// Standard dispose pattern. Managed cleanup runs only when disposing is true, and the base
        /// class is disposed in the finally block even when the cleanup throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            #region managed resources

            if (disposed == false)
            {
                try
                {
                    if (disposing)
                    {
                        // Unregisters first so no message reaches this object while _UoW is being
                        // released.
                        UnregisterMessages();

                        if (_UoW != null)
                        {
                            // Releases the long-lived UnitOfWork; anything not committed is not
                            // saved.
                            _UoW.Dispose();
                            _UoW = null;
                        }
                    }

                    // Reached only when the cleanup did not throw, so a failed cleanup leaves the
                    // flag false and a later call tries again.
                    disposed = true;
                }
                catch (Exception e)
                {
                    // The exception is logged and swallowed, and base.Dispose still runs in the
                    // finally block.
                    ErrorLogFile.LogException(e);
                }
                finally
                {
                    // call dispose of base class at end of derived class managed resources
                    base.Dispose(disposing);
                }
            }

            #endregion
        }
        #endregion
    }
}
