/*
 * Maps status codes, error codes, dialog questions, settings and summary parameters to text that
 * can be shown to staff. Most methods are static switch statements that pick one or two entries
 * from the localized Strings resource class and join them with a space. Unmatched values mostly
 * give an empty string, so callers must handle "". The exceptions are the language, date-format
 * and gender methods, which fall back to a fixed value, and GetErrorCodeAppString, which falls
 * back to the enum name. The two cardio summary methods read names and units from the database
 * through a UnitOfWork created and disposed within each call, so nothing is held between calls.
 */
using System;
using System.Linq;
using System.Windows;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using ActivityState = LorraZo.Model.Enums.ActivityState;
using TrainingTargetBasis = LorraZo.Model.Enums.TrainingTargetBasis;
using TrainingClientAdjustment = LorraZo.Model.Enums.TrainingClientAdjustment;
using static LorraZo.Model.DialogEnums;
using LorraZo.DataAccess.Repositories;
using static LorraZo.Model.DBLibrary;
using LorraZo.StringResource;
using LorraZo.Common;


namespace LorraZo.Business
{
    /// <summary>
    /// Contains all necessary Model methods, as well as error messages for consumption.
    /// All classes calling this library must have Model reference before referencing this assembly.
    /// 
    /// Also serves as common access to string methods.
    /// When specific methods are not immediately available from the resource dll, this library is where they are
    /// located. (e.g. Anything is a completely new string that has no equivalent in the resource dll)
    /// </summary>
    public static class StringLibrary
    {
        // Non-localized strings go here (as constants)
        public const string TRAINING_HEADER_PROGRESSION = "% Progression";      // Applicable only to strength training result. 
        /// <summary>
        /// Fixed BMI label and unit that never pass through the resource class, so they read the
        /// same in every language.
        /// </summary>
        public const string BMI_TITLE = "BMI";
        public const string BMI_UNIT = "kg/m2";

        /// <summary>
        /// Lower-case placeholders for each date part, matching the parts used by
        /// GetFormattedDateString; for example, "dd/mm/yyyy" is DEFAULT_DAY_STRING,
        /// DEFAULT_MONTH_STRING and DEFAULT_YEAR_STRING joined by slashes.
        /// </summary>
        public const string DEFAULT_YEAR_STRING = "yyyy";
        public const string DEFAULT_MONTH_STRING = "mm";
        public const string DEFAULT_DAY_STRING = "dd";

        /// <summary>
        /// Language names are not localized and are mostly written in their own language and
        /// script, so each reads the same whatever language is active; Hebrew is the exception and
        /// is given in English. GetLanguageString returns these.
        /// </summary>
        public const string LANGUAGE_ENGLISH = "English";
        public const string LANGUAGE_DUTCH = "Nederlands";
        public const string LANGUAGE_FRENCH = "Français";
        public const string LANGUAGE_SPANISH = "Español";
        public const string LANGUAGE_GERMAN = "Deutsch";
        public const string LANGUAGE_HEBREW = "Hebrew";
        public const string LANGUAGE_CHINESE = "中文";
        public const string LANGUAGE_RUSSIAN = "Русский";
        
        /// <summary>
        /// Transfer module error codes to displayable strings.
        /// </summary>
        public static string GetErrorCodeTransferModuleString(this ErrorCodeTransferModule errCode)
        {
            string errorString = "";    // Empty will mean no error string available (i.e. only the consumer has specific info).

            // Several codes share one message, so the text alone can't tell them apart:
            // E_MCARD_CONNECT, ERROR_SET_MCARD_ATTRIB and ERROR_GET_MCARD_ATTRIB all give
            // ErrCC_CardConnect, and ERROR_CONVERT_EXPORT_DATA_TO_CC and ERROR_CREATE_WRITE_BUFFER both give
            // ErrCC_ConvertToCC.
            switch (errCode)
            {
                // Unknown has its own resource message and does not give "", which only unlisted
                // codes produce.
                case ErrorCodeTransferModule.UNKNOWN: errorString = Strings.ErrCC_Unknown; break;
                // Successful maps to an info message, not an error, so a caller that always shows
                // this text also reports success.
                case ErrorCodeTransferModule.SUCCESS: errorString = Strings.Info_Successful; break;
                case ErrorCodeTransferModule.E_PCSC_RES_MGR: errorString = Strings.ErrCC_ResMgr; break;

                case ErrorCodeTransferModule.E_NO_READERS: errorString = Strings.ErrCC_NoReader; break;
                case ErrorCodeTransferModule.E_MCARD_INIT: errorString = Strings.ErrCC_MCardInit; break;
                case ErrorCodeTransferModule.E_MCARD_DLL_NOT_FOUND: errorString = Strings.ErrCC_MCardDllNotFound; break;
                case ErrorCodeTransferModule.E_NO_MCARD: errorString = Strings.ErrCC_NoCard; break;
                case ErrorCodeTransferModule.E_MCARD_CONNECT: errorString = Strings.ErrCC_CardConnect; break;
                case ErrorCodeTransferModule.ERROR_SET_MCARD_ATTRIB: errorString = Strings.ErrCC_CardConnect; break;
                case ErrorCodeTransferModule.ERROR_GET_MCARD_ATTRIB: errorString = Strings.ErrCC_CardConnect; break;
                case ErrorCodeTransferModule.ERROR_CONVERT_EXPORT_DATA_TO_CC: errorString = Strings.ErrCC_ConvertToCC; break;
                case ErrorCodeTransferModule.ERROR_CREATE_WRITE_BUFFER: errorString = Strings.ErrCC_ConvertToCC; break;
                case ErrorCodeTransferModule.E_READ_INVALID_DATA: errorString = Strings.ErrCC_InvalidDataRead; break;          // From controller
                case ErrorCodeTransferModule.E_WRITE_INVALID_DATA: errorString = Strings.ErrCC_InvalidDataWrite; break;          // From consumer
                case ErrorCodeTransferModule.E_HEADER_INVALID: errorString = Strings.ErrCC_InvalidHeader; break;                // From controller
                case ErrorCodeTransferModule.E_DATA_NOT_YET_READ: errorString = Strings.ErrCC_DataUnsaved; break;
                // Two resource entries are joined with one space. E_NO_NEW_DATA and
                // E_DATA_ALREADY_READ share the first sentence, ErrCC_DataNoNew, and differ only
                // in the second, which gives the reason there is no new data.
                case ErrorCodeTransferModule.E_NO_NEW_DATA: errorString = Strings.ErrCC_DataNoNew + " " + Strings.ErrCC_DataNotPerformed; break;
                case ErrorCodeTransferModule.E_DATA_ALREADY_READ: errorString = Strings.ErrCC_DataNoNew + " " + Strings.ErrCC_DataAlreadyRead; break;

                // The following are operation n-specific, not module-specific, since there can be separate operations in this module (e.g. read data vs write data)
                case ErrorCodeTransferModule.E_READ_FAIL: errorString = Strings.ErrCC_FailRead; break;
                case ErrorCodeTransferModule.E_WRITE_FAIL: errorString = Strings.ErrCC_FailWrite; break;
                case ErrorCodeTransferModule.ERROR_CONVERT_CC_TO_EXPORT_DATA: errorString = Strings.ErrCC_ConvertFromCC; break;
                // A description of the card problem is followed by advice. E_CARD_ERROR and
                // E_UNRESPONSIVE_CARD both end with ErrCC_CardInsertProperly.
                case ErrorCodeTransferModule.E_CARD_CORRUPT: errorString = Strings.ErrCC_CardAccessProblem + " " + Strings.ErrCC_CardCorrupt; break;
                case ErrorCodeTransferModule.E_CARD_ERROR: errorString = Strings.ErrCC_CardError + " " + Strings.ErrCC_CardInsertProperly; break;
                case ErrorCodeTransferModule.E_UNRESPONSIVE_CARD: errorString = Strings.ErrCC_CardUnresponsive + " " + Strings.ErrCC_CardInsertProperly; break;
                // The last card case; every code above yields non-empty text as long as its
                // resource entries are non-empty.
                case ErrorCodeTransferModule.E_CARD_FULL: errorString = Strings.ErrCC_CardFull; break;

                // Unlisted codes give "". GetErrorCodeAppString differs here: it falls back to the
                // enum member's name.
                default: errorString = ""; break;
            }
            
            return errorString;
        }

        /// <summary>
        /// Dialog question enum to string.
        /// </summary>
        public static string GetDialogQuestionString(DialogQuestionType question)
        {
            // The switch has no default, so any question type without a case returns this empty
            // string.
            string questionString = "";

            switch (question)
            {
                case DialogQuestionType.OVERWRITE_FAV: questionString = Strings.Ques_OverwriteFav; break;
                case DialogQuestionType.DELETE_FAV: questionString = Strings.Ques_DeleteFav; break;
                // Reuses the card text about unsaved data, the same first part that
                // E_DATA_NOT_YET_READ gives in GetErrorCodeTransferModuleString, and appends
                // ErrCC_DataOverwrite to make it a question.
                case DialogQuestionType.CC_OVERWRITE: questionString = Strings.ErrCC_DataUnsaved + " " + Strings.ErrCC_DataOverwrite; break;
                case DialogQuestionType.SAVE_EDITS: questionString = Strings.Ques_SaveEdit; break;
                case DialogQuestionType.DELETE_PERMANENTLY: questionString = Strings.Ques_DeletePermanent; break;
                case DialogQuestionType.DELETE_PATIENT_DATA: questionString = Strings.Ques_DeletePatientData; break;
                case DialogQuestionType.DELETE_PHYSIO: questionString = Strings.Ques_DeletePhysio; break;
                case DialogQuestionType.DELETE_CLINIC: questionString = Strings.Ques_DeleteClinic; break;
            }

            return questionString;
        }

        /// <summary>
        /// Test group enum to string.
        /// </summary>
        public static string GetTestGroupName(TestGroup group)
        {
            switch (group)
            {
                case TestGroup.STRENGTH: return Strings.Label_Strength;
                case TestGroup.CARDIO: return Strings.Label_Cardio;
                // Extra uses a button caption entry, not a label entry, so changing that caption
                // also changes the name shown for this group.
                case TestGroup.MANUAL: return Strings.Button_ExtraTests;
                default: return "";
            }
        }

        /// <summary>
        /// Training target basis (Strength) to displayable string.
        /// </summary>
        public static string GetStrengthTrainingTargetBasis(TrainingTargetBasis targetEnum)
        {
            // With no default branch, values other than Manual and TestResult return "".
            string targetBasis = "";

            switch (targetEnum)
            {
                case TrainingTargetBasis.MACHINE_MAX: targetBasis = Strings.Label_ManualSetting; break;
                case TrainingTargetBasis.TEST_RESULT:
                    using (UnitOfWork unitOfWork = new UnitOfWork())
                    {
                        // The test-result label is followed by the 1RM quantity in parentheses;
                        // for example, "Test result" and "1RM" give "Test result (1RM)".
                        targetBasis = Strings.Label_TestResult + " (" + Strings.Quantity_1RM + ")";
                    }
                    break;
            }

            return targetBasis;
        }

        /// <summary>
        /// Training target basis (HR) to displayable string.
        /// </summary>
        public static string GetHrTrainingTargetBasis(TrainingTargetBasis targetEnum)
        {
            // Values other than Manual and TestResult return "".
            string targetBasis = "";

            switch (targetEnum)
            {
                case TrainingTargetBasis.MACHINE_MAX: targetBasis = Strings.Label_ManualSetting; break;
                // Unlike the strength version, a test-result basis is shown as the HR max quantity
                // name alone, with no test label.
                case TrainingTargetBasis.TEST_RESULT: targetBasis = Strings.Quantity_HrMax; break;
            }

            return targetBasis;
        }

        /// <summary>
        /// Training client adjustment enum to displayable string.
        /// </summary>
        public static string GetTrainingClientAdjustment(TrainingClientAdjustment adjustmentEnum)
        {
            // Values other than Permitted and Restricted return "".
            string clientAdjustment = "";

            switch (adjustmentEnum)
            {
                case TrainingClientAdjustment.UNLIMITED: clientAdjustment = Strings.ClientAdjust_Allowed; break;
                case TrainingClientAdjustment.LIMITED: clientAdjustment = Strings.ClientAdjust_Restricted; break;
            }

            return clientAdjustment;
        }

        /// <summary>
        /// Training activity state enum to displayable string.
        /// </summary>
        public static string GetTrainingActivityState(ActivityState stateEnum)
        {
            // Only the four listed states get text; any other value returns "".
            string actState = "";

            switch (stateEnum)
            {
                case ActivityState.Initial: actState = Strings.ActivityState_Initial; break;
                case ActivityState.Written: actState = Strings.ActivityState_OnCC; break;
                case ActivityState.Started: actState = Strings.ActivityState_Started; break;
                case ActivityState.Done: actState = Strings.ActivityState_Done; break;
            }

            return actState;
        }

        /// <summary>
        /// HR Max formula.
        /// </summary>
        public static string GetHrMaxFormulaString()
        {
            // Builds the formula as text from the literal 220 and the localized word for age; for
            // example, "220 - Age" when Misc_Age is "Age". No number is computed.
            return 220.ToString() + " - " + Strings.Misc_Age;
        }

        /// <summary>
        /// HR Max Conconi.
        /// </summary>
        public static string GetHrMaxConconiString()
        {
            // Returns the resource label unchanged. It sits beside GetHrMaxFormulaString and
            // GetHrMaxCustomString, so all three give text of the same kind.
            return Strings.Label_ConconiTest;
        }

        /// <summary>
        /// HR Max custom.
        /// </summary>
        public static string GetHrMaxCustomString()
        {
            return Strings.Label_Custom;
        }

        /// <summary>
        /// 1RM default (typically shown on strength exercise table on editing training)
        /// </summary>
        public static string Get1RMDefaultString()
        {
            // The localized word for default, unchanged.
            return Strings.Misc_Default;
        }

        /// <summary>
        /// Autospeed enum to displayable string.
        /// </summary>
        public static string GetAutospeedString(QualaFenAutospeed autospeedEnum)
        {
            // Each autospeed type maps one-to-one to its numbered resource entry; any other value
            // returns "".
            string mode = "";

            switch (autospeedEnum)
            {
                case QualaFenAutospeed.ONE: mode = Strings.Autospeed_1; break;
                case QualaFenAutospeed.TWO: mode = Strings.Autospeed_2; break;
                case QualaFenAutospeed.THREE: mode = Strings.Autospeed_3; break;
                case QualaFenAutospeed.FOUR: mode = Strings.Autospeed_4; break;
                case QualaFenAutospeed.FIVE: mode = Strings.Autospeed_5; break;
            }

            return mode;
        }

        /// <summary>
        /// Date and time format to displayable date format.
        /// </summary>
        public static string GetFormattedDateString(DateAndTimeFormat dtFormat)
        {
            string dateFormat = "";

            switch (dtFormat)
            {
                case DateAndTimeFormat.MDY: dateFormat = "mm/dd/yyyy"; break;
                case DateAndTimeFormat.YMD: dateFormat = "yyyy/mm/dd"; break;
                // DMY shares its branch with default, so any unlisted format gives
                // "dd/mm/yyyy" and this method never returns "". In .NET custom format strings,
                // lower-case "mm" means minutes, so these patterns are display text and are not
                // meant to be passed to DateTime.ToString.
                case DateAndTimeFormat.DMY: default: dateFormat = "dd/mm/yyyy"; break;     // No "Not translated" condition.
            }

            return dateFormat;
        }

        /// <summary>
        /// Language enum to displayable string.
        /// </summary>
        public static string GetLanguageString(LanguageEnum lang)
        {
            string language = "";

            switch (lang)
            {
                case LanguageEnum.ENGLISH: language = LANGUAGE_ENGLISH; break;
                case LanguageEnum.DUTCH: language = LANGUAGE_DUTCH; break;
                case LanguageEnum.FRENCH: language = LANGUAGE_FRENCH; break;
                case LanguageEnum.SPANISH: language = LANGUAGE_SPANISH; break;
                case LanguageEnum.GERMAN: language = LANGUAGE_GERMAN; break;
                case LanguageEnum.HEBREW: language = LANGUAGE_HEBREW; break;
                case LanguageEnum.CHINESE: language = LANGUAGE_CHINESE; break;
                case LanguageEnum.RUSSIAN: language = LANGUAGE_RUSSIAN; break;
                // Unlisted languages fall back to English, so this method never returns "".
                default: language = LANGUAGE_ENGLISH; break;
            }

            return language;
        }

        /// <summary>
        /// Connection string status to hint.
        /// </summary>
        /// <param name="connStringStatus">Connection string status</param>
        /// <returns>Hint string</returns>
        public static string GetConnStringHint(ConnStringStatus connStringStatus)
        { 
            // The hints are fixed English text, not resource entries, so they stay in English
            // whatever language is active. Statuses without a case give "". The ERROR text
            // has no "Hint:" prefix, unlike the other three.
            string hint = "";

            switch (connStringStatus)
            {
                case ConnStringStatus.SERVER_INVALID: hint = "Hint: Server name may be incorrect."; break;
                case ConnStringStatus.PORT_INVALID: hint = "Hint: Port number may be incorrect."; break;
                case ConnStringStatus.PWD_INVALID: hint = "Hint: Password may be incorrect."; break;
                case ConnStringStatus.ERROR: hint = "Ensure MySQL server is started and connection parameters are correct."; break;
            }

            return hint;
        }

        /// <summary>
        /// Fills the arguments into the text and puts it on one line: each line break becomes a space.
        /// </summary>
        public static string GetSingleLineString(string format, params object[] args)
        {
            return string.Format(format, args).Replace("\r\n", " ").Replace('\n', ' ');
        }

        /// <summary>
        /// Converts Model error code from DLL modules or data access to user-viewable string.
        /// </summary>
        public static string GetErrorCodeAppString(this ErrorCodeApp errorCode)
        {
            string errorString = "";    // Empty will mean no error string available (i.e. only the consumer has specific info).

            switch (errorCode)
            {
                // None gives "", the same as the initial value, so success shows no text.
                case ErrorCodeApp.NONE: errorString = ""; break;
                case ErrorCodeApp.CONFIG_FILE_NOT_FOUND: errorString = Strings.ErrApp_ConfigNotFound; break;
                case ErrorCodeApp.CONFIG_FILE_LOAD_FAIL: errorString = Strings.ErrApp_ConfigLoad; break;
                // Two resource entries are joined with no separator, so any space between the
                // sentences must come from the resource text itself; the same applies to
                // ConfigDBWriteFail.
                case ErrorCodeApp.CONFIG_FILE_EXTRACT_DB_FAIL: errorString = Strings.ErrApp_ConfigExtractDB + Strings.ErrApp_ConfigCheckDB; break;
                case ErrorCodeApp.CONFIG_FILE_WRITE_DB_FAIL: errorString = Strings.ErrApp_ConfigWriteDB + Strings.ErrApp_ConfigCheckDB; break;
                // The connection error entry gets a full stop appended here, so the resource entry
                // itself is expected to have none.
                case ErrorCodeApp.DB_SERVICE_NOT_RUNNING: errorString = Strings.ErrDB_Connection + "."; break;
                case ErrorCodeApp.DB_CONN_LOST: errorString = Strings.ErrDB_ConnLost; break;  
                // The message spans two lines: the lost-connection text, then a line asking to
                // check the server. DBConnectionLostPromptSettings gives only the first line.
                case ErrorCodeApp.DB_CONN_FAIL_CHECK_SERVER: errorString = Strings.ErrDB_ConnLost + Environment.NewLine + Strings.ErrDB_CheckServer; break;       // For environment where admin on site; set in AppConfig
                case ErrorCodeApp.DB_CONN_STRING_MYSQL_FAIL: errorString = Strings.ErrDB_ConnectSettings; break;
                case ErrorCodeApp.DB_CONN_STRING_EF_FAIL: errorString = Strings.ErrDB_ConnStringEF; break;         // Application-level modified
                case ErrorCodeApp.DB_INCOMPATIBLE: errorString = Strings.ErrDB_Incompatible; break;
                // Besides None, this is the only listed code that gives "".
                case ErrorCodeApp.EF_CONTEXT_ERROR: errorString = ""; break;
                // Shares the connection-settings message with DbConnectionStringNotFound, so the
                // two codes read the same to the user.
                case ErrorCodeApp.EF_CONNECT_FAIL: errorString = Strings.ErrDB_ConnectSettings; break;
                case ErrorCodeApp.DB_PROVIDER_FAIL: errorString = Strings.ErrDB_Provider; break;       // Is a catch-all statement.
                case ErrorCodeApp.DB_SAVE_ENTITY_INVALID: errorString = Strings.ErrDB_Save; break;
                case ErrorCodeApp.ACTION_CANCEL: errorString = Strings.ErrApp_Cancel; break;
                case ErrorCodeApp.CARD_ERROR_PT_WRITE: errorString = Strings.ErrApp_CardWritePT; break;
                case ErrorCodeApp.CARD_ERROR_TRAINING_WRITE: errorString = Strings.ErrApp_CardWriteTraining; break;
                case ErrorCodeApp.CARD_ERROR_READ: errorString = Strings.ErrCC_FailRead; break;
                case ErrorCodeApp.CARD_ERROR_READ_HEADER: errorString = Strings.ErrApp_CardReadHeader; break;
                case ErrorCodeApp.CARD_UNSUPPORTED: errorString = Strings.ErrApp_CardUnsupported; break;
                case ErrorCodeApp.CARD_DB_MISMATCH: errorString = Strings.ErrApp_CardDBMismatch; break;
                case ErrorCodeApp.CARD_DB_TRAINING_MISMATCH: errorString = Strings.ErrApp_CardDBTrainMismatch; break;
                // Card text about unsaved data is joined by a space to the info line telling the
                // user to inform the physiotherapist.
                case ErrorCodeApp.CARD_UNSAVED_PHYSIO: errorString = Strings.ErrCC_DataUnsaved + " " + Strings.Info_InformPhysio; break;
                // The success codes also pass through this method, so its result is not always an
                // error.
                case ErrorCodeApp.CARD_SUCCESS_READ: errorString = Strings.ErrApp_CardSuccessRead; break;
                case ErrorCodeApp.CARD_SUCCESS_PT_WRITE: errorString = Strings.ErrApp_CardSuccessPTWrite; break;
                case ErrorCodeApp.CARD_SUCCESS_TRAINING_WRITE: errorString = Strings.ErrApp_CardSuccessTrainingWrite; break;
                case ErrorCodeApp.DB_NO_TRAINING_RESULTS: errorString = Strings.ErrApp_NoTrainResults; break;
                case ErrorCodeApp.DB_NO_TEST_RESULTS: errorString = Strings.ErrApp_NoTestResults; break;
                case ErrorCodeApp.DB_NO_DATA_FOUND: errorString = Strings.ErrApp_NoDataFound; break;
                case ErrorCodeApp.DATA_FROM_DB: errorString = Strings.ErrDB_GetData; break;
                case ErrorCodeApp.NO_PATIENT_SELECTED: errorString = Strings.ErrApp_NoPatient; break;
                case ErrorCodeApp.NO_IND_SELECTED: errorString = Strings.ErrApp_NoIndication; break;
                case ErrorCodeApp.NO_PATIENT_DOB: errorString = Strings.ErrApp_NoPatientDOB; break;
                case ErrorCodeApp.NO_TRAINING_CC: errorString = Strings.ErrApp_NoTrainingCC; break;
                case ErrorCodeApp.INVALID_DATE: errorString = Strings.ErrApp_InvalidDate; break;
                case ErrorCodeApp.INVALID_PWD: errorString = Strings.ErrApp_InvalidPwd; break;
                // FileExportError and DBDisconnect produce identical text: a general application
                // error followed by a pointer to the log.
                case ErrorCodeApp.GEN_EXCEPTION: errorString = Strings.ErrENT_ErrApp + " " + Strings.ErrENT_SeeLog; break;
                case ErrorCodeApp.GEN_ERROR: errorString = Strings.ErrENT_ErrApp + " " + Strings.ErrENT_SeeLog; break;
                // Unlisted codes return the enum member's name through ToString; for example, a
                // member named X yields "X". A new member therefore shows its identifier until it
                // gets a case here.
                default: errorString = errorCode.ToString(); break;
            }
            
            return errorString;
        }

        /// <summary>
        /// Gets displayable gender string.
        /// </summary>
        /// <param name="gender">Gender to be converted.</param>
        /// <returns>Displayable string.</returns>
        public static string GetGenderString(Gender gender)
        {
            switch (gender)
            {
                // Any value other than Female, including unlisted ones, gives the male text, so
                // this method never returns "".
                case Gender.MALE: return Strings.Gender_Male;
                case Gender.FEMALE: return Strings.Gender_Female;
                default: return Strings.Gender_Male;
            }
        }

        //
        // For summary screen lists
        //

        /// <summary>
        /// Gets summary parameter name.
        /// </summary>
        /// <param name="param">Summary parameter enum</param>
        /// <returns>Displayable string</returns>
        public static string GetSummaryParamStrengthString(SummaryParamStrength param)
        {
            switch (param)
            {
                case SummaryParamStrength.TOTAL_REPS: return Strings.Quantity_TotalReps;
                case SummaryParamStrength.TOTAL_VOLUME: return Strings.Quantity_TotalVolume;
                case SummaryParamStrength.AVG_LOAD: return Strings.Quantity_AvgLoad;
                // The Intensity label is a percent sign, a space and the 1RM quantity, for example
                // "% 1RM". It pairs with the empty unit that GetSummaryParamStrengthUnit returns
                // for Intensity.
                case SummaryParamStrength.PERC_ONE_RM: return "% " + Strings.Quantity_1RM;
                default: return "";
            }
        }

        /// <summary>
        /// Gets summary parameter unit.
        /// </summary>
        /// <param name="param">Summary parameter enum</param>
        /// <returns>Displayable string</returns>
        public static string GetSummaryParamStrengthUnit(SummaryParamStrength param)
        {
            // Volume and Load share the weight unit. Reps, Intensity and unlisted values return
            // "", so a caller joining name and unit gets no unit part for them.
            switch (param)
            {
                case SummaryParamStrength.TOTAL_REPS: return "";
                case SummaryParamStrength.TOTAL_VOLUME: return Strings.Unit_Weight;
                case SummaryParamStrength.AVG_LOAD: return Strings.Unit_Weight;
                case SummaryParamStrength.PERC_ONE_RM: return "";
                default: return "";
            }
        }

        /// <summary>
        /// Gets summary parameter name.
        /// </summary>
        /// <param name="param">Summary parameter enum</param>
        /// <returns>Displayable string</returns>
        public static string GetSummaryParamCardioString(SummaryParamCardio param)
        {
            string paramName;

            // Unlike the strength version, names come from the database through the quantities
            // repository, not from the resource class. Each call creates its own UnitOfWork, and
            // the using block disposes it before the result is returned.
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                switch (param)
                {
                    case SummaryParamCardio.TOTAL_DIST:
                        paramName = unitOfWork.Quantities.GetName(QuantityID.DIST_KM);
                        break;
                    case SummaryParamCardio.AVG_SPEED: paramName = unitOfWork.Quantities.GetName(QuantityID.V_KMH);
                        break;
                    case SummaryParamCardio.SLOPE:
                        paramName = unitOfWork.Quantities.GetName(QuantityID.ANGLE_PERC);
                        break;
                    case SummaryParamCardio.TOTAL_WORK:
                        // Watts is looked up under QuantityID.POWER_W; it is the only case whose
                        // enum name differs from its quantity ID.
                        paramName = unitOfWork.Quantities.GetName(QuantityID.POWER_W);
                        break;
                    // Unlisted parameters give "" without any repository call, although the
                    // UnitOfWork has already been created.
                    default:
                        paramName = "";
                        break;
                }
            }
            return paramName;
        }

        /// <summary>
        /// Gets summary parameter unit.
        /// </summary>
        /// <param name="param">Summary parameter enum</param>
        /// <param name="exerID">Exercise ID for distance-specific units</param>
        /// <returns>Displayable string</returns>
        public static string GetSummaryParamCardioUnit(SummaryParamCardio param, int exerID)
        {
            string paramUnit;  // For readability's sake, not because should be universally const.

            // Same pattern as GetSummaryParamCardioString: one UnitOfWork per call, disposed when
            // the using block ends.
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                switch (param)
                {
                    case SummaryParamCardio.TOTAL_DIST:
                        // The distance unit depends on the exercise: the exercise's own distance
                        // quantity is found first and then its unit, so two exercises can show
                        // different distance units. exerID is used only in this case.
                        QuantityID distQuanID = unitOfWork.Exercises.GetDistQuanIDForExer(exerID);     // Returns the distance quantity of the given exercise
                        paramUnit = unitOfWork.Quantities.GetUnit(distQuanID);
                        break;
                    case SummaryParamCardio.AVG_SPEED:
                        // Speed and slope units come from fixed quantity IDs, so they are the same
                        // for every exercise.
                        paramUnit = unitOfWork.Quantities.GetUnit(QuantityID.V_KMH);
                        break;
                    case SummaryParamCardio.SLOPE:
                        paramUnit = unitOfWork.Quantities.GetUnit(QuantityID.ANGLE_PERC);
                        break;
                    case SummaryParamCardio.TOTAL_WORK:
                        // The power unit follows the user's work-unit setting instead of a fixed
                        // quantity, so changing that setting changes the unit shown for Watts.
                        QuantityID userMainUnit = unitOfWork.UserSettings.GetUnitWork();
                        paramUnit = unitOfWork.Quantities.GetUnit(userMainUnit);
                        break;
                    default:
                        paramUnit = "";
                        break;
                }
            }
            return paramUnit;
        }

        /// <summary>
        /// Diagnose DB task description.
        /// </summary>
        /// <param name="step">Index of current step</param>
        /// <returns>Description of current step</returns>
        public static string GetDBDiagnoseTaskDescription(int step)
        {
            // Steps are numbered from 1; steps 1 to 3 have fixed English descriptions, and 0,
            // negative numbers and anything above 3 give "".
            string desc = "";

            switch (step)
            {
                case 1: desc = "Get database settings"; break;
                case 2: desc = "Verify database server connection"; break;
                case 3: desc = "Verify LorraZo database connection"; break;
                default: desc = ""; break;
            }

            return desc;
        }        
    }
}
