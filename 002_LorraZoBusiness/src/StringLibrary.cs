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
    public class StringLibrary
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
        public static string GetErrorCodeTransferModuleString(ErrorCodeTransferModule errCode)
        {
            string errorString = "";    // Empty will mean no error string available (i.e. only the consumer has specific info).

            // Several codes share one message, so the text alone can't tell them apart:
            // FailCardConnect, FailCardAuthenticate and FailCardActivate all give
            // ErrCC_CardConnect, and FailCCConvertToCC and FailCCConvertToObj both give
            // ErrCC_ConvertToCC.
            switch (errCode)
            {
                // Unknown has its own resource message and does not give "", which only unlisted
                // codes produce.
                case ErrorCodeTransferModule.Unknown: errorString = Strings.ErrCC_Unknown; break;
                // Successful maps to an info message, not an error, so a caller that always shows
                // this text also reports success.
                case ErrorCodeTransferModule.Successful: errorString = Strings.Info_Successful; break;
                case ErrorCodeTransferModule.FailResMgr: errorString = Strings.ErrCC_ResMgr; break;

                case ErrorCodeTransferModule.FailNoReader: errorString = Strings.ErrCC_NoReader; break;
                case ErrorCodeTransferModule.FailMCardInit: errorString = Strings.ErrCC_MCardInit; break;
                case ErrorCodeTransferModule.FailMCardDll: errorString = Strings.ErrCC_MCardDllNotFound; break;
                case ErrorCodeTransferModule.FailNoCard: errorString = Strings.ErrCC_NoCard; break;
                case ErrorCodeTransferModule.FailCardConnect: errorString = Strings.ErrCC_CardConnect; break;
                case ErrorCodeTransferModule.FailCardAuthenticate: errorString = Strings.ErrCC_CardConnect; break;
                case ErrorCodeTransferModule.FailCardActivate: errorString = Strings.ErrCC_CardConnect; break;
                case ErrorCodeTransferModule.FailCCConvertToCC: errorString = Strings.ErrCC_ConvertToCC; break;
                case ErrorCodeTransferModule.FailCCConvertToObj: errorString = Strings.ErrCC_ConvertToCC; break;
                case ErrorCodeTransferModule.FailInvalidDataRead: errorString = Strings.ErrCC_InvalidDataRead; break;          // From controller
                case ErrorCodeTransferModule.FailInvalidDataWrite: errorString = Strings.ErrCC_InvalidDataWrite; break;          // From consumer
                case ErrorCodeTransferModule.FailInvalidHeader: errorString = Strings.ErrCC_InvalidHeader; break;                // From controller
                case ErrorCodeTransferModule.FailDataUnsaved: errorString = Strings.ErrCC_DataUnsaved; break;
                // Two resource entries are joined with one space. FailDataNoNew and
                // FailDataAlreadyRead share the first sentence, ErrCC_DataNoNew, and differ only
                // in the second, which gives the reason there is no new data.
                case ErrorCodeTransferModule.FailDataNoNew: errorString = Strings.ErrCC_DataNoNew + " " + Strings.ErrCC_DataNotPerformed; break;
                case ErrorCodeTransferModule.FailDataAlreadyRead: errorString = Strings.ErrCC_DataNoNew + " " + Strings.ErrCC_DataAlreadyRead; break;

                // The following are operation n-specific, not module-specific, since there can be separate operations in this module (e.g. read data vs write data)
                case ErrorCodeTransferModule.FailRead: errorString = Strings.ErrCC_FailRead; break;
                case ErrorCodeTransferModule.FailWrite: errorString = Strings.ErrCC_FailWrite; break;
                case ErrorCodeTransferModule.FailCCConvertFromCC: errorString = Strings.ErrCC_ConvertFromCC; break;
                // A description of the card problem is followed by advice. FailCCError and
                // FailCCUnresponsive both end with ErrCC_CardInsertProperly.
                case ErrorCodeTransferModule.FailCCAccessCorrupt: errorString = Strings.ErrCC_CardAccessProblem + " " + Strings.ErrCC_CardCorrupt; break;
                case ErrorCodeTransferModule.FailCCError: errorString = Strings.ErrCC_CardError + " " + Strings.ErrCC_CardInsertProperly; break;
                case ErrorCodeTransferModule.FailCCUnresponsive: errorString = Strings.ErrCC_CardUnresponsive + " " + Strings.ErrCC_CardInsertProperly; break;
                // The last card case; every code above yields non-empty text as long as its
                // resource entries are non-empty.
                case ErrorCodeTransferModule.FailCCFull: errorString = Strings.ErrCC_CardFull; break;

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
                case DialogQuestionType.OverwriteFav: questionString = Strings.Ques_OverwriteFav; break;
                case DialogQuestionType.DeleteFav: questionString = Strings.Ques_DeleteFav; break;
                // Reuses the card text about unsaved data, the same first part that
                // FailDataUnsaved gives in GetErrorCodeTransferModuleString, and appends
                // ErrCC_DataOverwrite to make it a question.
                case DialogQuestionType.DataUnsaved: questionString = Strings.ErrCC_DataUnsaved + " " + Strings.ErrCC_DataOverwrite; break;
                case DialogQuestionType.SaveEdit: questionString = Strings.Ques_SaveEdit; break;
                case DialogQuestionType.DeletePermanent: questionString = Strings.Ques_DeletePermanent; break;
                case DialogQuestionType.DeletePatientData: questionString = Strings.Ques_DeletePatientData; break;
                case DialogQuestionType.DeletePhysio: questionString = Strings.Ques_DeletePhysio; break;
                case DialogQuestionType.DeleteClinic: questionString = Strings.Ques_DeleteClinic; break;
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
                case TestGroup.Strength: return Strings.Label_Strength;
                case TestGroup.Cardio: return Strings.Label_Cardio;
                // Extra uses a button caption entry, not a label entry, so changing that caption
                // also changes the name shown for this group.
                case TestGroup.Extra: return Strings.Button_ExtraTests;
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
                case TrainingTargetBasis.Manual: targetBasis = Strings.Label_ManualSetting; break;
                case TrainingTargetBasis.TestResult:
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
                case TrainingTargetBasis.Manual: targetBasis = Strings.Label_ManualSetting; break;
                // Unlike the strength version, a test-result basis is shown as the HR max quantity
                // name alone, with no test label.
                case TrainingTargetBasis.TestResult: targetBasis = Strings.Quantity_HrMax; break;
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
                case TrainingClientAdjustment.Permitted: clientAdjustment = Strings.ClientAdjust_Allowed; break;
                case TrainingClientAdjustment.Restricted: clientAdjustment = Strings.ClientAdjust_Restricted; break;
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
                case ActivityState.OnCC: actState = Strings.ActivityState_OnCC; break;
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
                case QualaFenAutospeed.Type1: mode = Strings.Autospeed_1; break;
                case QualaFenAutospeed.Type2: mode = Strings.Autospeed_2; break;
                case QualaFenAutospeed.Type3: mode = Strings.Autospeed_3; break;
                case QualaFenAutospeed.Type4: mode = Strings.Autospeed_4; break;
                case QualaFenAutospeed.Type5: mode = Strings.Autospeed_5; break;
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
                case DateAndTimeFormat.MMDDYYYY: dateFormat = "mm/dd/yyyy"; break;
                case DateAndTimeFormat.YYYYMMDD: dateFormat = "yyyy/mm/dd"; break;
                // DDMMYYYY shares its branch with default, so any unlisted format gives
                // "dd/mm/yyyy" and this method never returns "". In .NET custom format strings,
                // lower-case "mm" means minutes, so these patterns are display text and are not
                // meant to be passed to DateTime.ToString.
                case DateAndTimeFormat.DDMMYYYY: default: dateFormat = "dd/mm/yyyy"; break;     // No "Not translated" condition.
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
                case LanguageEnum.English: language = LANGUAGE_ENGLISH; break;
                case LanguageEnum.Dutch: language = LANGUAGE_DUTCH; break;
                case LanguageEnum.French: language = LANGUAGE_FRENCH; break;
                case LanguageEnum.Spanish: language = LANGUAGE_SPANISH; break;
                case LanguageEnum.German: language = LANGUAGE_GERMAN; break;
                case LanguageEnum.Hebrew: language = LANGUAGE_HEBREW; break;
                case LanguageEnum.Chinese: language = LANGUAGE_CHINESE; break;
                case LanguageEnum.Russian: language = LANGUAGE_RUSSIAN; break;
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
            // whatever language is active. Statuses without a case give "". The MySQLIssue text
            // has no "Hint:" prefix, unlike the other three.
            string hint = "";

            switch (connStringStatus)
            {
                case ConnStringStatus.ServerNotFound: hint = "Hint: Server name may be incorrect."; break;
                case ConnStringStatus.PortNotFound: hint = "Hint: Port number may be incorrect."; break;
                case ConnStringStatus.WrongPassword: hint = "Hint: Password may be incorrect."; break;
                case ConnStringStatus.MySQLIssue: hint = "Ensure MySQL server is started and connection parameters are correct."; break;
            }

            return hint;
        }

        /// <summary>
        /// Converts Model error code from DLL modules or data access to user-viewable string.
        /// </summary>
        public static string GetErrorCodeAppString(ErrorCodeApp errorCode)
        {
            string errorString = "";    // Empty will mean no error string available (i.e. only the consumer has specific info).

            switch (errorCode)
            {
                // None gives "", the same as the initial value, so success shows no text.
                case ErrorCodeApp.None: errorString = ""; break;
                case ErrorCodeApp.ConfigFileNotFound: errorString = Strings.ErrApp_ConfigNotFound; break;
                case ErrorCodeApp.ConfigFileFail: errorString = Strings.ErrApp_ConfigLoad; break;
                // Two resource entries are joined with no separator, so any space between the
                // sentences must come from the resource text itself; the same applies to
                // ConfigDBWriteFail.
                case ErrorCodeApp.ConfigDBLoadFail: errorString = Strings.ErrApp_ConfigExtractDB + Strings.ErrApp_ConfigCheckDB; break;
                case ErrorCodeApp.ConfigDBWriteFail: errorString = Strings.ErrApp_ConfigWriteDB + Strings.ErrApp_ConfigCheckDB; break;
                // The connection error entry gets a full stop appended here, so the resource entry
                // itself is expected to have none.
                case ErrorCodeApp.DBNotConnected: errorString = Strings.ErrDB_Connection + "."; break;
                case ErrorCodeApp.DBConnectionLostPromptSettings: errorString = Strings.ErrDB_ConnLost; break;  
                // The message spans two lines: the lost-connection text, then a line asking to
                // check the server. DBConnectionLostPromptSettings gives only the first line.
                case ErrorCodeApp.DBConnectionLostPromptServer: errorString = Strings.ErrDB_ConnLost + Environment.NewLine + Strings.ErrDB_CheckServer; break;       // For environment where admin on site; set in AppConfig
                case ErrorCodeApp.DbConnectionStringNotFound: errorString = Strings.ErrDB_ConnectSettings; break;
                case ErrorCodeApp.DBConnectionStringEFNotFound: errorString = Strings.ErrDB_ConnStringEF; break;         // Application-level modified
                case ErrorCodeApp.DBIncompatibleVersion: errorString = Strings.ErrDB_Incompatible; break;
                // Besides None, this is the only listed code that gives "".
                case ErrorCodeApp.DbConnectionExceptionData: errorString = ""; break;
                // Shares the connection-settings message with DbConnectionStringNotFound, so the
                // two codes read the same to the user.
                case ErrorCodeApp.DBProviderIntegrityViolation: errorString = Strings.ErrDB_ConnectSettings; break;
                case ErrorCodeApp.DBGeneralErrorOnSaveData: errorString = Strings.ErrDB_Provider; break;       // Is a catch-all statement.
                case ErrorCodeApp.DBErrorOnSaveData: errorString = Strings.ErrDB_Save; break;
                case ErrorCodeApp.CanceledByUser: errorString = Strings.ErrApp_Cancel; break;
                case ErrorCodeApp.CCAccessFailPT: errorString = Strings.ErrApp_CardWritePT; break;
                case ErrorCodeApp.CCAccessFailTraining: errorString = Strings.ErrApp_CardWriteTraining; break;
                case ErrorCodeApp.CCFailRead: errorString = Strings.ErrCC_FailRead; break;
                case ErrorCodeApp.CCAccessFailHeader: errorString = Strings.ErrApp_CardReadHeader; break;
                case ErrorCodeApp.CCAccessInvalidData: errorString = Strings.ErrApp_CardUnsupported; break;
                case ErrorCodeApp.CCAccessWrongDB: errorString = Strings.ErrApp_CardDBMismatch; break;
                case ErrorCodeApp.CCAccessWrongDBEntity: errorString = Strings.ErrApp_CardDBTrainMismatch; break;
                // Card text about unsaved data is joined by a space to the info line telling the
                // user to inform the physiotherapist.
                case ErrorCodeApp.CCAccessNoUnsavedTrain: errorString = Strings.ErrCC_DataUnsaved + " " + Strings.Info_InformPhysio; break;
                // The success codes also pass through this method, so its result is not always an
                // error.
                case ErrorCodeApp.CCSuccessRead: errorString = Strings.ErrApp_CardSuccessRead; break;
                case ErrorCodeApp.CCSuccessPTWrite: errorString = Strings.ErrApp_CardSuccessPTWrite; break;
                case ErrorCodeApp.CCSuccessTrainingWrite: errorString = Strings.ErrApp_CardSuccessTrainingWrite; break;
                case ErrorCodeApp.DBCheckNoFab: errorString = Strings.ErrApp_NoTrainResults; break;
                case ErrorCodeApp.DBCheckNoTest: errorString = Strings.ErrApp_NoTestResults; break;
                case ErrorCodeApp.DBCheckNoData: errorString = Strings.ErrApp_NoDataFound; break;
                case ErrorCodeApp.DBGetData: errorString = Strings.ErrDB_GetData; break;
                case ErrorCodeApp.NoPatient: errorString = Strings.ErrApp_NoPatient; break;
                case ErrorCodeApp.NoIndication: errorString = Strings.ErrApp_NoIndication; break;
                case ErrorCodeApp.NoPatientDOB: errorString = Strings.ErrApp_NoPatientDOB; break;
                case ErrorCodeApp.NoCCTraining: errorString = Strings.ErrApp_NoTrainingCC; break;
                case ErrorCodeApp.InvalidDate: errorString = Strings.ErrApp_InvalidDate; break;
                case ErrorCodeApp.InvalidPassword: errorString = Strings.ErrApp_InvalidPwd; break;
                // FileExportError and DBDisconnect produce identical text: a general application
                // error followed by a pointer to the log.
                case ErrorCodeApp.FileExportError: errorString = Strings.ErrENT_ErrApp + " " + Strings.ErrENT_SeeLog; break;
                case ErrorCodeApp.DBDisconnect: errorString = Strings.ErrENT_ErrApp + " " + Strings.ErrENT_SeeLog; break;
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
                case Gender.Male: return Strings.Gender_Male;
                case Gender.Female: return Strings.Gender_Female;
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
                case SummaryParamStrength.Reps: return Strings.Quantity_TotalReps;
                case SummaryParamStrength.Volume: return Strings.Quantity_TotalVolume;
                case SummaryParamStrength.Load: return Strings.Quantity_AvgLoad;
                // The Intensity label is a percent sign, a space and the 1RM quantity, for example
                // "% 1RM". It pairs with the empty unit that GetSummaryParamStrengthUnit returns
                // for Intensity.
                case SummaryParamStrength.Intensity: return "% " + Strings.Quantity_1RM;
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
                case SummaryParamStrength.Reps: return "";
                case SummaryParamStrength.Volume: return Strings.Unit_Weight;
                case SummaryParamStrength.Load: return Strings.Unit_Weight;
                case SummaryParamStrength.Intensity: return "";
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
                    case SummaryParamCardio.Distance:
                        paramName = unitOfWork.Quantities.GetName(QuantityID.Distance);
                        break;
                    case SummaryParamCardio.Speed: paramName = unitOfWork.Quantities.GetName(QuantityID.Speed);
                        break;
                    case SummaryParamCardio.Slope:
                        paramName = unitOfWork.Quantities.GetName(QuantityID.Slope);
                        break;
                    case SummaryParamCardio.Watts:
                        // Watts is looked up under QuantityID.Power; it is the only case whose
                        // enum name differs from its quantity ID.
                        paramName = unitOfWork.Quantities.GetName(QuantityID.Power);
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
                    case SummaryParamCardio.Distance:
                        // The distance unit depends on the exercise: the exercise's own distance
                        // quantity is found first and then its unit, so two exercises can show
                        // different distance units. exerID is used only in this case.
                        QuantityID distQuanID = unitOfWork.Exercises.GetDistQuanIDForExer(exerID);     // Returns the distance quantity of the given exercise
                        paramUnit = unitOfWork.Quantities.GetUnit(distQuanID);
                        break;
                    case SummaryParamCardio.Speed:
                        // Speed and slope units come from fixed quantity IDs, so they are the same
                        // for every exercise.
                        paramUnit = unitOfWork.Quantities.GetUnit(QuantityID.Speed);
                        break;
                    case SummaryParamCardio.Slope:
                        paramUnit = unitOfWork.Quantities.GetUnit(QuantityID.Slope);
                        break;
                    case SummaryParamCardio.Watts:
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
