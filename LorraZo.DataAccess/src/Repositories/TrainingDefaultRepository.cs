/*
 * Reads and updates default training settings kept as rows of the TrainingDefaults set. Each row
 * is keyed by the name of a TrainingDefaultEnum member and holds an integer DefaultVal.
 * GetTrainingDefaultValue is the core lookup. The machine-specific getters pick a setting from a
 * machine ID and a QuantityID and then call it, and the last three getters cast the stored integer
 * to sbyte before converting it into a model enum. Every lookup logs failures and returns a
 * neutral result instead of throwing, so a missing row, an unmapped machine and a database error
 * all look the same to callers.
 */
using System;
using System.Linq;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Interfaces;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.DataAccess.Model;
using System.Data;
using System.Data.Entity.Core;


namespace LorraZo.DataAccess.Repositories
{
    /// <summary>
    /// create new functions here if necessary, never run any sql command outside repositories
    /// </summary>
    public class TrainingDefaultRepository : GenericRepository<TrainingDefault>, ITrainingDefaultRepository
    {
        public TrainingDefaultRepository(BelroNorEntities context)
            : base(context)
        {
            
        }

        public TrainingDefault GetTrainingDefaultSetting(TrainingDefaultEnum settingName)
        {
            try
            {
                // The key is the enum member's name, so
                // TrainingDefaultEnum.STRENGTH_TRAIN_BASE looks up the row
                // "STRENGTH_TRAIN_BASE". Renaming an enum member breaks the lookup.
                return Context.TrainingDefaults.Find(settingName.ToString());
            }
            catch (EntityException exception)
            {
                ErrorLogFile.LogException(exception);
            }
            catch (Exception exception)
            {
                ErrorLogFile.LogException(exception);
            }
            // Null means either that no row exists for the name or that an exception was logged.
            return null;
        }
        public int GetTrainingDefaultValue(TrainingDefaultEnum settingName)
        {
            try
            {
                var settingValue = Context.TrainingDefaults.Find(settingName.ToString());

                if (settingValue != null)
                {
                    return settingValue.DefaultVal;
                }
            }
            catch (EntityException exception)
            {
                ErrorLogFile.LogException(exception);
            }
            catch (Exception exception)
            {
                ErrorLogFile.LogException(exception);
            }
            // Both a missing row and a logged exception give 0, which cannot be told apart from a
            // stored value of zero.
            return 0;
        }

        public void SetTrainingDefaultValue(TrainingDefaultEnum settingName, int value)
        {
            try
            {
                var settingValue = Context.TrainingDefaults.Find(settingName.ToString());
                
                if (settingValue != null)
                {
                    // Only the tracked entity changes here; nothing in this method calls
                    // SaveChanges, so the new value reaches the database only when the context is
                    // saved. A name with no row is ignored without any logging.
                    settingValue.DefaultVal = value;
                }
            }
            catch (EntityException exception)
            {
                ErrorLogFile.LogException(exception);
            }
            catch (Exception exception)
            {
                ErrorLogFile.LogException(exception);
            }
        }

        public int GetDefStrengthRelativeValue()
        {
            try
            {
                // GetTrainingDefaultValue catches and logs its own exceptions and returns 0, so
                // this wrapper normally returns exactly what that method returns.
                return GetTrainingDefaultValue(TrainingDefaultEnum.STRENGTH_TARGET_PERC);
            }
            catch (EntityException exception)
            {
                ErrorLogFile.LogException(exception);
            }
            catch (Exception exception)
            {
                ErrorLogFile.LogException(exception);
            }
            return 0;
        }

        public int GetDefHRMaxRelativeValue(int machineID)
        {
            int val=0;
            try
            {
                // Each machine ID maps to one heart-rate setting. IDs 100 to 102 share the talent
                // setting and 130 to 131 share the rczx setting, while any other ID leaves val at
                // 0.
                switch (machineID)
                {
                    case 50: //escape, normal cardio machine
                        val = GetTrainingDefaultValue(TrainingDefaultEnum.MOTION_PERC_MAX_HR);
                        break;
                    case 26: //g4, cardio machine
                        val = GetTrainingDefaultValue(TrainingDefaultEnum.MILL_PERC_MAX_HR);
                        break;
                    case 100: //talent 1
                    case 101: //talent 2
                    case 102: //talent 3
                        val = GetTrainingDefaultValue(TrainingDefaultEnum.BIKE_PERC_MAX_HR);
                        break;
                    case 130: //rczx 1
                    case 131: //rczx 2
                        val = GetTrainingDefaultValue(TrainingDefaultEnum.STEP_PERC_MAX_HR);
                        break;
                }
            }
            catch (EntityException exception)
            {
                ErrorLogFile.LogException(exception);
            }
            catch (Exception exception)
            {
                ErrorLogFile.LogException(exception);
            }
            return val;
        }

        /// <summary>
        /// for strength training (repetitions, time, or speed and incline on the treadmill), get value from traindefault table
        /// </summary>
        public int GetDefStrengthAbsoluteValue(QuantityID quan)
        {
            int val=0;
            try
            {
                // Repetitions and time come from the strength defaults of the settings screen;
                // Speed and Curve have treadmill defaults; any other quantity returns 0.
                switch (quan)
                {
                    case QuantityID.REPS:
                        val = GetTrainingDefaultValue(TrainingDefaultEnum.STRENGTH_REPS);
                        break;
                    case QuantityID.TIME_S:
                        val = GetTrainingDefaultValue(TrainingDefaultEnum.STRENGTH_TIME);
                        break;
                    case QuantityID.V_KMH:
                        val = GetTrainingDefaultValue(TrainingDefaultEnum.STRENGTH_TREADMILL_SPEED);
                        break;
                    case QuantityID.ANGLE_PERC:
                        val = GetTrainingDefaultValue(TrainingDefaultEnum.STRENGTH_TREADMILL_INCLINE);
                        break;

                }
            }
            catch (EntityException exception)
            {
                ErrorLogFile.LogException(exception);
            }
            catch (Exception exception)
            {
                ErrorLogFile.LogException(exception);
            }
            return val;
        }

        /// <summary>
        /// for cardio training, get value from traindefault table depending on machine and quantity
        /// </summary>
        public int GetDefCardioAbsoluteValue(int machineID, QuantityID quan)
        {
            int val=0;
            try
            {
                // Curve is checked before the machine ID, so every machine, even an ID not listed
                // below, gets the same generic incline default.
                if (quan == QuantityID.ANGLE_PERC)
                {
                    val = GetTrainingDefaultValue(TrainingDefaultEnum.CARDIO_INCLINE);
                    return val;
                }
                // Likewise the duration, which every cardio machine takes from one default.
                if (quan == QuantityID.TIME_S)
                {
                    return GetTrainingDefaultValue(TrainingDefaultEnum.CARDIO_TIME);
                }
                // The same quantity can map to different settings per machine. For example,
                // machine 50 with DIST_M gives MOTION_DIST, but machine 130 with DIST_M
                // gives STEP_DIST. Any machine and quantity pair not listed returns 0.
                switch (machineID)
                {
                    case 50: //escape, normal cardio machine               
                        switch (quan)
                        {
                        case QuantityID.F_KG:
                            val = GetTrainingDefaultValue(TrainingDefaultEnum.MOTION_RESISTANCE);
                            break;
                        case QuantityID.V_KMH:
                            val = GetTrainingDefaultValue(TrainingDefaultEnum.MOTION_SPEED);
                            break;
                        case QuantityID.ANGLE_PERC:
                            val = GetTrainingDefaultValue(TrainingDefaultEnum.MOTION_INCLINE);
                            break;
                        case QuantityID.DIST_M:
                            val = GetTrainingDefaultValue(TrainingDefaultEnum.MOTION_DIST);
                            break;
                        case QuantityID.ENERGY_KCAL:
                        case QuantityID.WORK_KCAL:
                            val = GetTrainingDefaultValue(TrainingDefaultEnum.MOTION_ENERGY);
                            break;
                    }
                        break;
                    case 26: //g4, cardio machine
                        switch (quan)
                        {
                            case QuantityID.F_KG:
                                val = GetTrainingDefaultValue(TrainingDefaultEnum.MILL_RESISTANCE);
                                break;
                            case QuantityID.V_KMH:
                                val = GetTrainingDefaultValue(TrainingDefaultEnum.MILL_SPEED);
                                break;
                        }
                        break;
                    case 100: //talent 1, cardio machine
                    case 101: //talent 2
                    case 102: //talent 3
                        switch (quan)
                        {
                            case QuantityID.TORQUE_NM:
                                val = GetTrainingDefaultValue(TrainingDefaultEnum.BIKE_TORQUE);
                                break;
                            case QuantityID.POWER_W:
                                val = GetTrainingDefaultValue(TrainingDefaultEnum.BIKE_POWER);
                                break;
                            case QuantityID.V_KMH:
                                val = GetTrainingDefaultValue(TrainingDefaultEnum.BIKE_SPEED);
                                break;
                            case QuantityID.DIST_KM:
                                val = GetTrainingDefaultValue(TrainingDefaultEnum.BIKE_DIST);
                                break;
                        }
                        break;
                    case 130: //rczx 1, cardio machine
                    case 131: //rczx 2
                        switch (quan)
                        {
                            case QuantityID.LEVEL:
                                val = GetTrainingDefaultValue(TrainingDefaultEnum.STEP_LEVEL);
                                break;
                            case QuantityID.V_STEPPM:
                                val = GetTrainingDefaultValue(TrainingDefaultEnum.STEP_FREQUENCY);
                                break;
                            case QuantityID.DIST_M:
                                val = GetTrainingDefaultValue(TrainingDefaultEnum.STEP_DIST);
                                break;
                        }
                        break;
                }
            }
            catch (EntityException exception)
            {
                ErrorLogFile.LogException(exception);
            }
            catch (Exception exception)
            {
                ErrorLogFile.LogException(exception);
            }
            return val;
        }



        public LorraZo.Model.Enums.TrainingTargetBasis GetDefaultStrengthTrainBaseValue()
        {
            int setVal = GetTrainingDefaultValue(TrainingDefaultEnum.STRENGTH_TRAIN_BASE);

            // In the default unchecked context the sbyte cast keeps only the low 8 bits, so a
            // stored 300 becomes 44. A missing row passes 0 to Convert.
            return LorraZo.Model.TrainingTargetBasis.Convert((sbyte)setVal);
        }

        public LorraZo.Model.Enums.TrainingTargetBasis GetDefaultHrTrainBaseValue()
        {
            // The same lookup and sbyte narrowing apply as for the strength basis, but this reads
            // the heart-rate training basis row.
            int setVal = GetTrainingDefaultValue(TrainingDefaultEnum.HR_TRAIN_BASE);

            return LorraZo.Model.TrainingTargetBasis.Convert((sbyte)setVal);
        }

        public LorraZo.Model.Enums.TrainingClientAdjustment GetDefaultTrainClientAdjustValue()
        {
            // The stored integer is narrowed to sbyte in the same way before being converted into
            // a client adjustment value. A missing row or a failed lookup passes 0.
            int setVal = GetTrainingDefaultValue(TrainingDefaultEnum.TRAIN_CLIENT_ADJUST);

            return LorraZo.Model.TrainingClientAdjustment.Convert((sbyte)setVal);
        }



    }
}
