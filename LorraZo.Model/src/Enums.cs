/*
 * Groups the program's enumerations as nested types of Enums, so each is named Enums.X. Most
 * members take implicit values counting up by one from the member before, so inserting a member
 * shifts every later value; enums with gaps or a start at 1 set their values explicitly.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace LorraZo.Model
{
    public class Enums
    {
        /// <summary>
        /// Compile-time defaults; DEFAULT_AUTOSPEED_PROFILE uses QualaFenAutospeed, which is
        /// declared at namespace level rather than inside this class.
        /// </summary>
        public const TrainStage DEFAULT_TRAIN_STAGE = TrainStage.TRAIN_POWER;
        public const LorraZo.Model.QualaFenAutospeed DEFAULT_AUTOSPEED_PROFILE = LorraZo.Model.QualaFenAutospeed.THREE;

        #region QuantityID
        /// <summary>
        /// NONE is 0 and the rest count up: F_KG is 1, TIME_S is 14, MET is 24 and ONE_RM_PERC is
        /// 40. Quantity stores this value as a string and converts it through QuantityIDConversion.
        /// </summary>
        public enum QuantityID
        {
            NONE = 0,
            F_KG,
            HR_BPM,
            V_KMH,
            V_RPM,
            V_MPM,
            V_STEPPM,
            POWER_W,
            POWER_MAX_W,
            TORQUE_NM,
            LEVEL,
            DIST_KM,
            ENERGY_KCAL,
            ENERGY_KJ,
            TIME_S,
            REPS,
            DIST_M,
            VO2_KG,
            VO2_LMIN,
            WORK_KCAL,
            WORK_KJ,
            PACE_MIN_KM,
            GAIT_M_S,
            ONE_MIN_AVG,
            MET,
            FIT_INDEX,
            HR_MIN,
            HR_MAX,
            HR_AVG,
            V_AVG_KMH,
            HR_VO2,
            HR_MAX_PERC,
            NORM_PERC,
            ANGLE_PERC,
            ONE_RM,
            CON_HR_BPM,
            CON_V_KMH,
            PF_DIST_M,
            PF_TIME_S,
            BASIC_FIT_PERC,
            ONE_RM_PERC,
            // Added after ONE_RM_PERC, so the values above keep their numbers: EFFICIENCY is 41
            // and STEP_COUNT 60.
            EFFICIENCY,
            CROSSTRAINER_LEVEL,
            ROWING_LEVEL,
            GRIP_ID,
            TRAINING_LOAD,
            SAO2,
            SAO2_DROP,
            VE,
            FEV1_BTPS,
            FVC_BTPS,
            FEV1_FVC,
            PEF,
            PEF_PREDICTED,
            BMI,
            BODY_HEIGHT,
            BODY_WEIGHT,
            HEIGHT,
            TEMPERATURE,
            ISWT_INCREMENTING,
            STEP_COUNT,
        }
        #endregion

        #region CardData
        /// <summary>
        /// INIT is 0 and LOC_DEFINE ends at 5.
        /// </summary>
        public enum CardType
        {
            INIT = 0,
            INTAKE,
            ONE_TREAT,
            MULTI_TREAT,
            SERVICE,
            LOC_DEFINE,
        }

        /// <summary>
        /// Starts at 1, so READ is 1 and INVALID is 4; default(CardDataState), which is 0, matches
        /// no named member.
        /// </summary>
        public enum CardDataState
        {
            READ = 1,
            WRITTEN,
            INITIAL,
            INVALID,
        }
        #endregion

        #region TrainingEnums
        public enum TrainStage
        {
            TRAIN_POWER = 0,
            WARMING_UP,
            COOLING_DOWN
        }

        public enum ActivityState
        {
            Initial = 0,
            Written = 1,
            Started = 2,
            Done = 3
        }

        /// <summary>
        /// LIMITED is 0; QuickstartTrainItem always reports UNLIMITED, which is 1.
        /// </summary>
        public enum TrainingClientAdjustment
        {
            LIMITED = 0,
            UNLIMITED
        }

        /// <summary>
        /// MACHINE_MAX is 0 and TEST_RESULT is 1; training items store this as the sbyte
        /// UseTestResult.
        /// </summary>
        public enum TrainingTargetBasis
        {
            MACHINE_MAX = 0,
            TEST_RESULT
        }
        #endregion

        #region ErrorCodeTransferModule
         /// <summary>
         /// Status codes numbered 0 to 26 without gaps. User text sits in Description attributes,
         /// which ToString does not return; reading it needs reflection over
         /// System.ComponentModel.DescriptionAttribute. Codes without the attribute, such as
         /// E_READ_FAIL or E_CARD_FULL, carry no text.
         /// </summary>
         public enum ErrorCodeTransferModule
         {
             [Description("Status is Unknown")]
             UNKNOWN = 0,

             [Description("Successful")]
             SUCCESS = 1,

             [Description("Could not establish a context with the PC/SC resource manager")]
             E_PCSC_RES_MGR = 2,

             [Description("Could not connect to a valid reader. Please make sure that the reader is properly connected.")]
             E_NO_READERS = 3,

             [Description("Error initialising Memory Card Reader")]
             E_MCARD_INIT = 4,

             [Description("MCSCM.dll / MCCHIPDR.dll  could not be loaded.")]
             E_MCARD_DLL_NOT_FOUND = 5,

             [Description("No card detected in reader. Make sure a card is inserted.")]
             E_NO_MCARD = 6,

             [Description("Could not connect to card. Make sure the card is not damaged.")]
             E_MCARD_CONNECT = 7,

             [Description("Failed to set MCard attribute. Make sure the card is not damaged.")]
             ERROR_SET_MCARD_ATTRIB = 8,

             [Description("Connection to MCard could not be verified. Make sure the card is not damaged.")]
             ERROR_GET_MCARD_ATTRIB = 9,

             E_READ_FAIL = 10,

             E_WRITE_FAIL = 11,

             [Description("Error converting data to Chipcard format.")]
             ERROR_CONVERT_EXPORT_DATA_TO_CC = 12,

             [Description("Error creating write buffer to be written to Chipcard.")]
             ERROR_CREATE_WRITE_BUFFER = 13,

             E_READ_INVALID_DATA = 14,

             E_WRITE_INVALID_DATA = 15,

             E_HEADER_INVALID = 16,

             E_DATA_NOT_YET_READ = 17,

             E_NO_NEW_DATA = 18,

             E_DATA_ALREADY_READ = 19,

             [Description("Error converting data from Chipcard format.")]
             ERROR_CONVERT_CC_TO_EXPORT_DATA = 20,

             E_CARD_CORRUPT = 21,

             E_CARD_ERROR = 22,

             E_UNRESPONSIVE_CARD = 23,

             E_CARD_FULL = 24,

             [Description("Chipcard reader is already busy writing to Chipcard.")]
             E_BUSY_WRITING_TO_CC = 25,

             ERROR = 26,

             // States of a machine link that TransferErrorHandler lists beside the card codes; the
             // chip card module never returns them, and no card code above means them.
             Machine_WorkoutInProcess = 27,
             Machine_WorkoutPauseInProcess = 28,
             User_ForceUser = 29,
             User_SelectedSameAlreadyRead = 30,
             User_SelectedNewUserInMachine = 31
         }
        #endregion

        #region DateAndTimeFormat
         /// <summary>
         /// DMY is 0, MDY 1 and YMD 2.
         /// </summary>
         public enum DateAndTimeFormat
         {
             DMY = 0,
             MDY,
             YMD
         }
        #endregion

        #region Translation
        public enum KeyboardMouse
        {
            KEYBOARD = 0,
            MOUSE
        }
        #endregion

        #region ExerciseAttributes
        /// <summary>
        /// ONE is written as 1, the same value implicit numbering would give it; TWO and THREE
        /// follow as 2 and 3.
        /// </summary>
        public enum ExercisePrecision
        {
            ZERO = 0,
            ONE = 1,
            TWO,
            THREE
        }        
        #endregion

        #region Belronor File Transfer

        /// <summary>
        /// NONE is 0, TEST_REPORT 1 and TRAINING_REPORT 2.
        /// </summary>
        public enum FileLocationType
        {
            NONE = 0,
            TEST_REPORT,
            TRAINING_REPORT
        };

        #endregion

        #region Profile Gender
        /// <summary>
        /// FEMALE is 0 and MALE is 1, both explicit; Constants.DEFAULT_SEX is MALE.
        /// </summary>
        public enum Gender
        {
            FEMALE = 0,
            MALE = 1
        }
        #endregion

        #region HR Types
        /// <summary>
        /// CONCONI is 0, MANUAL 1 and FORMULA 2.
        /// </summary>
        public enum MaxHrType
        {
            CONCONI = 0,
            MANUAL,
            FORMULA
        }
        #endregion

        #region HR Formula Types
        /// <summary>
        /// Has the single member AGE1 with value 0, which is also the default value of the type.
        /// </summary>
        public enum MaxHrFormulaType
        {
            AGE1 = 0,
        }
        #endregion


        #region Training Setting Progression values
        /// <summary>
        /// Explicit values; BOTH is 3, which equals LOAD plus REPS, though the enum carries no
        /// Flags attribute.
        /// </summary>
        public enum ProgressionType
        {
            NONE = 0,
            LOAD = 1,
            REPS = 2,
            BOTH = 3,
        }
        #endregion

        #region PatientField
        /// <summary>
        /// PATIENT_ID is 0, MIDDLE_NAME 14 and REST_HR 20; inserting a member moves every later
        /// value by one.
        /// </summary>
        public enum PatientField
        {
            PATIENT_ID = 0,
            FIRST_NAME,
            SURNAME,
            MAX_HR,
            HEIGHT,
            WEIGHT,
            GENDER,
            CREATION_DATE,
            EMAIL,
            STREET,
            CITY,
            POSTCODE,
            COUNTRY,
            DOB,
            MIDDLE_NAME,
            PHONE_NO,
            UPDATE_DATE,
            CUSTOM_ID,
            EXTRA1,
            EXTRA2,
            REST_HR
        }
        #endregion

        #region SeriesType
        /// <summary>
        /// Values are set one by one with gaps at 2, 8, 14, 17 and 20; a member added without a
        /// value takes the previous value plus one, for example 21 after SERIES_MOTION.
        /// </summary>
        public enum SeriesType
        {
            NONE = 0,
            SERIES_STRENGTH = 2,
            SERIES_CYCLE = 8,
            SERIES_MILL = 14,
            SERIES_CARDIO = 17,
            SERIES_MOTION = 20
        }
        #endregion

        #region Training Summary Parameters for Cardio Exercises
        /// <summary>
        /// Starts at 1: TOTAL_DIST is 1 and TOTAL_WORK 4, so 0 has no name.
        /// </summary>
        public enum SummaryParamCardio
        {
            TOTAL_DIST = 1,
            TOTAL_TIME,
            AVG_SPEED,
            TOTAL_WORK,
            SLOPE       // 5; GetValue of the summaries has no case for it, so its chart holds only zeros
        };
        #endregion

        #region Training Summary for Strength/Cycle Exercises
        /// <summary>
        /// Also starts at 1, running from AVG_LOAD at 1 to TOTAL_VOLUME at 4.
        /// </summary>
        public enum SummaryParamStrength
        {
            AVG_LOAD = 1,
            TOTAL_REPS,
            PERC_ONE_RM,
            TOTAL_VOLUME
        }
        #endregion

       #region Status Done Completion
        /// <summary>
        /// MORE is 0, so it is the default value, and NOT_STARTED is 3.
        /// </summary>
        public enum StatusDone
        {
            MORE = 0,
            OK,
            ALMOST,
            NOT_STARTED
        };
        #endregion

       #region StatusTestComplete Completion
        /// <summary>
        /// MANUAL is 0 and NOT_OK is 3.
        /// </summary>
        public enum TestCompleteStatus
        {
            MANUAL = 0,
            OK,
            ALMOST_OK,
            NOT_OK
        };
        #endregion

        #region E2Language StringID
        /// <summary>
        /// Starts at 1: TO_PC is 1 through READONLY at 4.
        /// </summary>
        public enum EndynStringID
        {
            TO_PC = 1,
            STOP,
            DAY,
            READONLY,
        }
        #endregion

        #region Mill Language StringID
        /// <summary>
        /// Three blocks with explicit starts: REMOVE counts from 1 to EOD at 6, the exercise names
        /// sit at 70 and 71, and UKK_RES_LEVEL begins at 100, so V_PAUSE ends at 108. Adding a
        /// member inside a block shifts only the rest of that block.
        /// </summary>
        public enum MillStringID
        {
            // popup message option
            REMOVE = 1,
            CONFIRM,
            CANCEL,
            GOTOPC,
            CARDERROR,	// "Card error/No new data/not done"
            EOD,
            // exercise name
            EXER_HR_CONCONI = 70,
            EXER_V_UKK = 71,
            // UKK Result levels
            UKK_RES_LEVEL = 100,
            UKK_RES_ZEER_SLECHT,
            UKK_RES_SLECHT,
            UKK_RES_GEMIDDELD,
            UKK_RES_GOED,
            UKK_RES_ZEER_GOED,
            HR_FLIKKER,
            V_FLIKKER,
            V_PAUSE
        }
        #endregion

        #region One Rep Max Types
        public enum OneRMType
        {
            TEST = 0,
            DEFAULT
        }
        #endregion

        #region Test Group
        /// <summary>
        /// STRENGTH is 0, CARDIO 1 and MANUAL 2.
        /// </summary>
        public enum TestGroup
        {
            STRENGTH = 0,
            CARDIO,
            MANUAL
        }
        #endregion
    }
}
