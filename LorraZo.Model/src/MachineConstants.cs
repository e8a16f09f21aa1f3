/*
 * Gathers the fixed ranges, steps, default quantities, display precisions and marker values used
 * for training series, tests and machines. Times are counted in seconds, so minute limits are
 * written as products, such as 90 * 60 = 5400. Because these are const, each value is copied into
 * any calling code when that code is built, so a change only takes effect once the calling code is
 * rebuilt.
 */
namespace LorraZo.Model
{
    public class MachineConstants
    {
        #region -- Ranges, min and max, step --
        public const int MAX_SERIE_TIME = 90 * 60; //90 minuten
        public const int MIN_NUM_SERIES = 1;

        public const int MAX_NUM_SERIES_STRENGTH = 9;
        public const int MAX_NUM_SERIES_CARDIO = 9;
        public const int MAX_NUM_SERIES_MILL = 9;
        /// <summary>
        /// Motion plans allow up to 30 series, while strength, cardio and mill plans stop at 9;
        /// every type needs at least MIN_NUM_SERIES.
        /// </summary>
        public const int MAX_NUM_SERIES_MOTION = 30;

        public const int STEP_NUM_SERIES = 1;

        public const int MIN_PAUSE = 0;
        /// <summary>
        /// 10 * 60 gives a longest pause of 600 seconds, and the shortest allowed pause is 0.
        /// </summary>
        public const int MAX_PAUSE = 10 * 60; //10 minuten
       
        /// <summary>
        /// Target percentages run from 5 to 100 in steps of 1, so 0 is not a valid target.
        /// </summary>
        public const int MIN_TARGET_PERC = 5;
        public const int MAX_TARGET_PERC = 100;
        public const int STEP_TARGET_PERC = 1;

        public const int MIN_REPS_STRENGTH = 1;
        public const int MAX_REPS_STRENGTH = 199;
        public const int STEP_REPS_STRENGTH = 1;

        #endregion

        #region -- Default Quantities --
        /// <summary>
        /// These defaults are Enums.QuantityID members, used as the first and second quantity for a
        /// new strength or cardio item.
        /// </summary>
        public const Enums.QuantityID DEFAULT_STRENGTH_PRIMARY_QUANTITY = Enums.QuantityID.F_KG;
        public const Enums.QuantityID DEFAULT_STRENGTH_SECONDARY_QUANTITY = Enums.QuantityID.REPS;
        public const Enums.QuantityID DEFAULT_CARDIO_PRIMARY_QUANTITY = Enums.QuantityID.HR_BPM;
        public const Enums.QuantityID DEFAULT_CARDIO_SECONDARY_QUANTITY = Enums.QuantityID.TIME_S;

        #endregion

        #region -- Precision (amount of decimals) --
        /// <summary>
        /// Each precision is the number of decimals shown: 0 shows whole numbers, 1 shows tenths
        /// and 2 shows hundredths.
        /// </summary>
        public const int PRECISION_DEFAULT = 0;

        public const int PAUSE_TIME_MULTIPLIER = 5;
        public const int TORQUE_MULTIPLIER = 5;
        public const int DISTANCE_MULTIPLIER = 10; //10 meter

        #region precision system test
        public const int PREC_VO2 = 2;
        public const int PREC_VO2KG = 1;
        public const int PREC_PWC = 2;
        public const int PREC_CON = 0;
        public const int PREC_CARDIO_WORK = 1;

        public const int PREC_CARDIO_BIKE_KMH = 1;
        public const int PREC_CARDIO_BIKE_RPM = 0;
        public const int PREC_CARDIO_STEP_MPM = 0;
        public const int PREC_CARDIO_STEP_STEPPM = 0;

        public const int PREC_POWERMAX = 0;
        public const int PREC_BASICFIT = 1;
        public const int PREC_MILL_CONCONI = 0;
        public const int PREC_MILL_SPEED = 1;
        public const int PREC_MILL_DISTANCE = 2;
        public const int PREC_MILL_WORK = 1;
        public const int PREC_MOTION_CONCONI = 0;
        public const int PREC_MOTION_SPEED = 2;
        public const int PREC_MOTION_VO2 = 2;
        public const int PREC_MOTION_PAS = 2;
        public const int PREC_MOTION_DISTANCE = 0;
        #endregion
        #region resolution system test
        public const int MOTION_SPEED_RES = 2;
        public const int MOTION_VO2_RES = 1;
        public const int MOTION_MET_RES = 1;
        public const int MOTION_POWER_RES = 1;
        public const int MOTION_WORK_RES = 1;

        public const int MOTION_CONCONI_SPEED_RES = 1;
        #endregion
        #endregion

        #region -- Specific --
        /// <summary>
        /// 99 * 60 + 55 gives 5995 seconds as the longest cardio duration, against a shortest of 30
        /// seconds.
        /// </summary>
        public const int MAX_CARDIO_DURATION = 99 * 60 + 55;//99 minutes 55 seconds
        public const int MIN_CARDIO_DURATION = 30;//seconds

        /// <summary>
        /// The minimum and step are in m/min but the maximum is in km/h, so compare them only after
        /// converting: 20 km/h is 20000 / 60, about 333 m/min.
        /// </summary>
        public const int MOTION_SPEED_MIN = 40;//m/min
        public const int MOTION_SPEED_STEP = 10;//m/min
        public const int MAX_MOTION_SPEED = 20;//km/h
        /// <summary>
        /// 12 * 60 gives 720 seconds.
        /// </summary>
        public const int MOTION_COOPER_TIME = 12 * 60; //seconds
        public const int MOTION_UKK_DISTANCE = 2000; //m

        /// <summary>
        /// 360 seconds is six minutes.
        /// </summary>
        public const int MOTION_6MWT_TIME = 360; // seconden

        public const int DEFAULT_MOTION_START_SPEED = 500;
        public const int DEFAULT_MOTION_HR_START_SPEED = 200;
        public const int HRT_MOTION_START_SPEED = 750;
        public const int HRT_MOTION_MIN_ANGLE = 0;
        public const int HRT_MOTION_MAX_ANGLE = 15;             // percentage
        public const int HRT_MOTION_START_ANGLE = 0;

        public const int MOTION_DISTANCE_STEP = 1;
        /// <summary>
        /// The distance limits run from 1 to 65000 in steps of 1, and the work limits use the same
        /// maximum with steps of 10.
        /// </summary>
        public const int MOTION_DISTANCE_MAX = 65000; //meters og KCALORIE
        public const int MOTION_DISTANCE_MIN = 1; //meters
        public const int MOTION_DISTANCE_RES = 1; //as displayed

        public const int MOTION_WORK_STEP = 10;
        public const int MOTION_WORK_MAX = 65000;
        public const int MOTION_WORK_MIN = 1;

        public const int CONCONI_MOTION_START_SPEED = 800;
        public const int CLAUDICATIO_MOTION_START_SPEED = 320;

        public const int MOTION_FITNESSINDEX_MAX = 4;

        public const int DEFAULT_MILL_START_SPEED = 40;
        public const int MAX_HR = 250;
        public const int MOTION_HALF_HR_ZONE_PERCENT = 5;
        public const int MILL_HALF_BPM_BANDWIDTH = 5;

        /// <summary>
        /// MachineLibrary.IsENFreeMachine treats every machine ID of 16000 or more as an ENFree
        /// machine.
        /// </summary>
        public const int DEVICE_ENFREE_DEF = 16000;
        /// <summary>
        /// 32767 is the largest signed 16-bit value, and 65535 is the largest unsigned 16-bit
        /// value.
        /// </summary>
        public const int EXERCISE_DELIMITER = 32767;
        public const int ABSOLUTE_MAX_INDEX = 32767;
        public const int DEVICE_DELIM = 65535;
        public const int MOTION_START_ANGLE = 0;
        public const int MILL_START_ANGLE = 0;
        #endregion

        //enfree id is 16000
    }
}
