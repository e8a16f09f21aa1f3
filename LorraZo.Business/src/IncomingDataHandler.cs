/*
 * Reads a rehabilitation chip card through the transfer module and checks its card header,
 * patient, training and exercise blocks against the database before saving them as test or
 * training results. HandleNewBackgroundData serves passive reads: it shows a progress dialog and
 * formats the card after saving. ForceReadCC reads on demand, accepts more transfer errors and
 * saves only when asked, while ForceReadCCByteArray just returns a formatted dump. Both reading
 * paths first store the parsed blocks in the instance fields, then call ValidateDataConsistency,
 * then AnalyseAndSaveTestData or AnalyseAndSaveTrainingData, which read those fields. When no
 * indication is known for the results, the save steps ask the user through a messenger dialog
 * which patient to link them to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using static LorraZo.Controller.Logger;
using LorraZo.TransferInterface;
using LorraZo.Common.ByteManipulation;
using LorraZo.Business.DataPersistServices;

using LorraZo.TransferController;
using LorraZo.StringResource;
using LorraZo.Common;

namespace LorraZo.Business
{
    using static LorraZo.Controller.Msg;
    public class IncomingDataHandler
    {
        #region Private Fields

        /// <summary>
        /// The parsed card blocks are kept in fields so the private validate, analyse and save
        /// methods can read them without parameters. A read overwrites only the blocks its card
        /// type uses, so values from an earlier read on the same instance can remain in the others.
        /// </summary>
        ExportPatient _patientData;
        ExportTraining _trainingData;
        ExportExerciseList _exerciseData;
        ExportMachineDefList _machineData;
        /// <summary>
        /// Every path decides what to do from the card type in this header, and a read stops with a
        /// data corrupt message when the header is missing.
        /// </summary>
        ExportCardheader _cardheaderData;

        #endregion

        #region Public Methods

        /// <summary>
        /// Passive read path. It returns a UserResultStatus for the UI and, through the out
        /// parameters, the transfer error code and, on success, a CCDataInfo naming the patient,
        /// the data ID and the kind of data. The steps run in a fixed order: pause check, reader
        /// validation, retrieval, header parse, block selection by card type, the optional client
        /// ID 0 rejection, the database consistency check, the save, then the card format.
        /// </summary>
        public UserResultStatus HandleNewBackgroundData(out ErrorCodeTransferModule errorCodeResult, out CCDataInfo _ccDataInfo)
        {
            ErrorLogFile.LogRaw("IncomingDataHandler.HandleNewBackgroundData CC ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode().ToString());
            UserResultStatus result = new UserResultStatus();
            _ccDataInfo = null;
            // Checked before the try, so a paused passive read returns without opening the
            // progress dialog and without the finally block closing one.
            if (Application.Current?.Properties.Contains(AppProperty.READ_PASSIVE_PAUSED) == true && (bool)Application.Current.Properties[AppProperty.READ_PASSIVE_PAUSED])
            {
                errorCodeResult = ErrorCodeTransferModule.E_BUSY_WRITING_TO_CC;
                result.StatusCode = ResultStatusCode.ERROR;
                result.StatusMsg = StringLibrary.GetErrorCodeTransferModuleString(errorCodeResult);
                return result;
            }

            try
            {
                // Set while the dialog is shown and reset in finally, so code reading this
                // application property sees a read in progress for exactly this span.
                if (Application.Current != null) Application.Current.Properties[AppProperty.BUSY_CC_READ] = true;   
                ProgressBar progress = new ProgressBar(Strings.Label_ReadingCC, Strings.Label_Busy, 10);

                Messenger.NotifyColleagues(MsgTypes.SHOW_DIALOG_PROGRESS, progress);

                // The transfer module comes from a shared singleton, so all three read methods
                // here talk to the same reader.
                ITransferModule tm = Transfer.Instance.TransferModule;
                errorCodeResult = tm.ValidateForRetrieval();

                bool valid = true;

                // A non-NoError code does not end the read by itself. TransferErrorHandler decides
                // whether the passive path may go on and, if not, supplies the status to return.
                if (errorCodeResult != ErrorCodeTransferModule.SUCCESS)
                {
                    valid = TransferErrorHandler.ValidForPassiveRetrieval(errorCodeResult, out result);
                }

                if (!valid)
                {
                    return result;						// validate = NO new CC data (contrary is allowed!!)
                }

                ExportDataList exportDataList = null;
                // RetrieveData fills exportDataList through the ref parameter. It can stay null
                // even when no error is reported, which the null check below turns into a read
                // error.
                errorCodeResult = tm.RetrieveData(out exportDataList);
                // Logged before the error code is looked at, so even a failed or partial read
                // leaves a trace in the log.
                ChipcardHelper.LogChipcardData(tm, exportDataList);

                valid = true;
                if (errorCodeResult != ErrorCodeTransferModule.SUCCESS)
                {
                    valid = TransferErrorHandler.ValidPassiveRead(errorCodeResult, out result);
                }

                if (!valid)
                {
                    return result;
                }

                if (exportDataList == null)
                {
                    errorCodeResult = ErrorCodeTransferModule.E_READ_FAIL;
                    result.StatusCode = ResultStatusCode.ERROR;
                    result.StatusMsg = StringLibrary.GetErrorCodeTransferModuleString(errorCodeResult);
                    return result;
                }

                _cardheaderData = exportDataList.GetExportData<ExportCardheader>();
                if (_cardheaderData == null)
                {
                    errorCodeResult = ErrorCodeTransferModule.E_READ_FAIL;
                    result.StatusCode = ResultStatusCode.ERROR;
                    // The transfer code says read error, but the user sees a data corrupt message,
                    // because the list exists yet has no card header block.
                    result.StatusMsg = StringLibrary.GetErrorCodeAppString(ErrorCodeApp.CARD_ERROR_READ);
                    return result;
                }

                // Only test, training and physical test cards fill the patient, training and
                // exercise fields. Unknown and force cards stop here with a not supported message.
                switch (_cardheaderData.CardType)
                {
                    case CardType.INTAKE:
                    case CardType.ONE_TREAT:
                    case CardType.MULTI_TREAT:
                        // Any of these three can come back null when the card lacks the block. The
                        // consistency validators turn that into a data inconsistent error.
                        _patientData = exportDataList.GetExportData<ExportPatient>();
                        _trainingData = exportDataList.GetExportData<ExportTraining>();
                        _exerciseData = exportDataList.GetExportData<ExportExerciseList>();
                        break;
                    case CardType.LOC_DEFINE:
                        _machineData = exportDataList.GetExportData<ExportMachineDefList>();
                        break;
                    case CardType.INIT:
                    case CardType.SERVICE:
                        errorCodeResult = ErrorCodeTransferModule.ERROR_CONVERT_CC_TO_EXPORT_DATA;
                        result.StatusCode = ResultStatusCode.ERROR;
                        result.StatusMsg = StringLibrary.GetErrorCodeAppString(ErrorCodeApp.CARD_UNSUPPORTED);
                        return result;
                }

                // it is not allowed to save testresult with client ID = 0
                if (_patientData.ClientID == 0 && Application.Current?.Properties.Contains(AppProperty.PHYSICAL_TEST_SAVE_HIDE_CLIENT_ID) == true
                    && (bool)Application.Current.Properties[AppProperty.PHYSICAL_TEST_SAVE_HIDE_CLIENT_ID])
                {
                    // Reached when the card's client ID is 0 and the PHYSICAL_TEST_SAVE_HIDE_CLIENT_ID
                    // property is set. Such setups reject cards not tied to a patient before the
                    // database is touched.
                    errorCodeResult = ErrorCodeTransferModule.ERROR_CONVERT_CC_TO_EXPORT_DATA;
                    result.StatusCode = ResultStatusCode.ERROR;
                    result.StatusMsg = StringLibrary.GetErrorCodeAppString(ErrorCodeApp.CARD_DB_MISMATCH);
                    return result;
                }

                UserResultStatus consistencyResult;
                // The database check runs before anything is saved, so a card whose IDs don't
                // match the database is refused without writing. The user sees the validator's own
                // message, while errorCodeResult only reports not supported.
                bool consistent = ValidateDataConsistency(out consistencyResult);
                if (!consistent)
                {
                    errorCodeResult = ErrorCodeTransferModule.ERROR_CONVERT_CC_TO_EXPORT_DATA;
                    return consistencyResult;
                }

                switch (_cardheaderData.CardType)
                {
                    case CardType.INTAKE:
                        int newTestResultID = 0;
                        result = AnalyseAndSaveTestData(out newTestResultID);
                        if (result.StatusCode == ResultStatusCode.SUCCESS)
                        {
                            // _patientData.ClientID is read after the save because
                            // SaveTestResultToDB may have replaced it with the patient the user
                            // picked. NewDataID is 0 when the user chose not to link the results.
                            _ccDataInfo = new CCDataInfo() { PatientID = _patientData.ClientID, NewDataID = newTestResultID, TypeOfData = CCDataType.TEST };
                            // Client mode identifies the test by the patient written on it and its date.
                            Patient testPatient = DB_Patient.GetPatient(_patientData.ClientID);
                            _ccDataInfo.PatientIdentification = (testPatient == null) ? new PatientIdentification() :
                                new PatientIdentification { PID = testPatient.CustomID, FirstName = testPatient.FirstName, LastName = testPatient.Surname };
                            using (UnitOfWork uow = new UnitOfWork())
                            {
                                TestResult testResult = uow.TestResults.GetByPrimaryKey(newTestResultID);
                                _ccDataInfo.TestDateTime = (testResult == null) ? DateTime.Now : testResult.DoneDate;
                            }
                        }
                        else
                        {
                            errorCodeResult = ErrorCodeTransferModule.ERROR_CONVERT_CC_TO_EXPORT_DATA;
                            return result;
                        }
                        break;
                    case CardType.ONE_TREAT:
                    case CardType.MULTI_TREAT:
                        result = AnalyseAndSaveTrainingData();
                        if (result.StatusCode == ResultStatusCode.SUCCESS)
                        {
                            // For trainings the reported ID is the card's training UniqueID, the
                            // primary key of the existing training row the results were saved
                            // through, not a newly created row.
                            _ccDataInfo = new CCDataInfo() { PatientID = _patientData.ClientID, NewDataID = (int)_trainingData.UniqueID, TypeOfData = CCDataType.TRAINING };
                        }
                        else
                        {
                            errorCodeResult = ErrorCodeTransferModule.ERROR_CONVERT_CC_TO_EXPORT_DATA;
                            return result;
                        }
                        break;
                    case CardType.LOC_DEFINE:
                    case CardType.INIT:
                    case CardType.SERVICE:
                        // Not Supported
                        errorCodeResult = ErrorCodeTransferModule.ERROR_CONVERT_CC_TO_EXPORT_DATA;
                        result.StatusCode = ResultStatusCode.ERROR;
                        result.StatusMsg = StringLibrary.GetErrorCodeAppString(ErrorCodeApp.CARD_UNSUPPORTED);
                        return result;
                }

                // passive mode, automatically format card after reading data
                ErrorCodeTransferModule formatResult = tm.FormatCard();
                // Reached only after a test, training or physical test card was saved with OK
                // status. The read is reported as successful and the status code stays the one the
                // save set.
                errorCodeResult = ErrorCodeTransferModule.SUCCESS;
                result.StatusMsg = StringLibrary.GetErrorCodeAppString(ErrorCodeApp.CARD_SUCCESS_READ);
                return result;
            }
            catch (Exception exc)
            {
                // Any exception in reading, validating, analysing or saving, including database
                // failures, ends up here. It is logged and reported as a generic read error.
                ErrorLogFile.LogException(exc);
                errorCodeResult = ErrorCodeTransferModule.E_READ_FAIL;
                result.StatusCode = ResultStatusCode.ERROR;
                result.StatusMsg = StringLibrary.GetErrorCodeTransferModuleString(errorCodeResult);
                return result;
            }
            finally
            {
                // Runs on every exit from the try, including the early returns, so the progress
                // dialog opened above is always closed and the reading flag cleared.
                if (Application.Current != null) Application.Current.Properties[AppProperty.BUSY_CC_READ] = false;   
                Messenger.NotifyColleagues(MsgTypes.CLOSE_DIALOG_PROGRESS);
            }
        }

        /// <summary>
        /// Reads the raw card bytes and formats them for display in the base chosen by baseType. It
        /// neither parses nor saves and leaves the instance fields untouched, and ccByteString
        /// stays empty on any failure.
        /// </summary>
        public UserResultStatus ForceReadCCByteArray(ByteArrayConversion.BaseType baseType, out string ccByteString)
        {
            UserResultStatus result = new UserResultStatus();
            ccByteString = string.Empty;

            ITransferModule tm = Transfer.Instance.TransferModule;
            ErrorCodeTransferModule errorCodeTMResult = tm.ValidateForRetrieval();

            bool valid = true;

            if (errorCodeTMResult != ErrorCodeTransferModule.SUCCESS)
            {
                // The forced check is a different handler method from the passive one and is
                // shared by both forced read methods.
                valid = TransferErrorHandler.ValidForForcedRetrieval(errorCodeTMResult, out result);
            }

            if (!valid)
            {
                return result;
            }

            byte[] ccBytes = null;
            errorCodeTMResult = tm.RetrieveCCByteData(out ccBytes);

            if (errorCodeTMResult != ErrorCodeTransferModule.SUCCESS)
            {
                ErrorLogFile.LogRaw("ERROR RetrieveCCByteData(): " + errorCodeTMResult.ToString());
                // GetInvalidUserResult builds the status from the transfer code, replacing the
                // result object created at the start.
                result = TransferErrorHandler.GetInvalidUserResult(errorCodeTMResult);
                return result;
            }

            ccByteString = ByteArrayConversion.ByteArrayToFormattedString(ccBytes, 8, baseType);

            result.StatusCode = ResultStatusCode.SUCCESS;
            result.StatusMsg = StringLibrary.GetErrorCodeAppString(ErrorCodeApp.CARD_SUCCESS_READ);

            return result;
        }

        /// <summary>
        /// Manual read path. Unlike HandleNewBackgroundData it opens no progress dialog, skips the
        /// client ID 0 rule and never formats the card, and it writes to the database only when
        /// saveDataToDB is true. A card that is corrupt but passes its end check is still accepted,
        /// with a warning added to the success message.
        /// </summary>
        public UserResultStatus ForceReadCC(bool saveDataToDB)
        {
            UserResultStatus result = new UserResultStatus();

            ITransferModule tm = Transfer.Instance.TransferModule;
            ErrorCodeTransferModule errorCodeTMResult = tm.ValidateForRetrieval();

            bool valid = true;

            if (errorCodeTMResult != ErrorCodeTransferModule.SUCCESS)
            {
                valid = TransferErrorHandler.ValidForForcedRetrieval(errorCodeTMResult, out result);
            }

            if (!valid)
            {
                return result;
            }

            byte[] ccBytes = null;
            // The raw bytes are read first so they can go into the log as a hex dump next to the
            // parsed data, which keeps a record even when the parse below fails.
            errorCodeTMResult = tm.RetrieveCCByteData(out ccBytes);
            if (errorCodeTMResult != ErrorCodeTransferModule.SUCCESS)
            {
                ErrorLogFile.LogRaw("ERROR RetrieveCCByteData(): " + errorCodeTMResult.ToString());
                result = TransferErrorHandler.GetInvalidUserResult(errorCodeTMResult);
                return result;
            }
            string hexEN = ByteArrayConversion.ByteArrayToFormattedString(ccBytes, 8, ByteArrayConversion.BaseType.Hex);

            ExportDataList exportDataList = null;
            bool cardCorruptButEndCheckOK = false;

            // ForceRetrieveData sets cardCorruptButEndCheckOK through the ref parameter. The flag
            // only adds a warning line to the success message.
            errorCodeTMResult = tm.ForceRetrieveData(out exportDataList, out cardCorruptButEndCheckOK);
            ChipcardHelper.LogChipcardData(tm, exportDataList, hexEN);

            valid = true;
            if (errorCodeTMResult != ErrorCodeTransferModule.SUCCESS)
            {
                valid = TransferErrorHandler.ValidForcedRead(errorCodeTMResult, out result);
            }

            if (!valid)
            {
                return result;
            }

            // Forced reads report a missing list as no data or no card, where the passive path
            // reports a read error.
            if (exportDataList == null)
            {
                result.StatusCode = ResultStatusCode.ERROR;
                result.StatusMsg = StringLibrary.GetErrorCodeAppString(ErrorCodeApp.CARD_ERROR_READ);
                return result;
            }

            _cardheaderData = exportDataList.GetExportData<ExportCardheader>();
            if (_cardheaderData == null)
            {
                result.StatusCode = ResultStatusCode.ERROR;
                result.StatusMsg = StringLibrary.GetErrorCodeAppString(ErrorCodeApp.CARD_ERROR_READ);
                return result;
            }

            switch (_cardheaderData.CardType)
            {
                case CardType.INTAKE:
                case CardType.ONE_TREAT:
                case CardType.MULTI_TREAT:
                    _patientData = exportDataList.GetExportData<ExportPatient>();
                    _trainingData = exportDataList.GetExportData<ExportTraining>();
                    _exerciseData = exportDataList.GetExportData<ExportExerciseList>();
                    break;
                case CardType.LOC_DEFINE:
                    _machineData = exportDataList.GetExportData<ExportMachineDefList>();
                    break;
                case CardType.INIT:
                case CardType.SERVICE:
                    result.StatusCode = ResultStatusCode.ERROR;
                    result.StatusMsg = StringLibrary.GetErrorCodeAppString(ErrorCodeApp.CARD_UNSUPPORTED);
                    return result;
            }

            // Consistency is checked even when saving is off. A forced read of a card that doesn't
            // match the database therefore fails instead of only showing its contents.
            UserResultStatus consistencyResult;
            bool consistent = ValidateDataConsistency(out consistencyResult);
            if (!consistent)
            {
                // Only the forced path logs the general inconsistency text here. The validators
                // log the specific ID that failed.
                ErrorLogFile.LogRaw(StringLibrary.GetErrorCodeAppString(ErrorCodeApp.CARD_DB_MISMATCH));
                return consistencyResult;
            }

            // When saving is off, result is still the fresh object from the start of the method,
            // and its status code decides whether the success message below is built.
            if (saveDataToDB)
            {
                switch (_cardheaderData.CardType)
                {
                    case CardType.INTAKE:
                        int newTestResultID = 0;
                        // The new test result ID is not passed on, because forced reads report
                        // only the status.
                        result = AnalyseAndSaveTestData(out newTestResultID);
                        break;
                    case CardType.MULTI_TREAT:
                    case CardType.ONE_TREAT:
                        result = AnalyseAndSaveTrainingData();
                        break;
                    case CardType.LOC_DEFINE:
                    case CardType.INIT:
                    case CardType.SERVICE:
                        // Not Supported
                        result.StatusCode = ResultStatusCode.ERROR;
                        result.StatusMsg = StringLibrary.GetErrorCodeAppString(ErrorCodeApp.CARD_UNSUPPORTED);
                        break;
                }
            }

            // For example, a saved training read from a corrupt card with a valid end check gives
            // three lines: the new data message, the saved-to-database note with the patient name
            // from the card's patient block, and the card corrupt warning.
            if (result.StatusCode == ResultStatusCode.SUCCESS)
            {
                result.StatusMsg = StringLibrary.GetErrorCodeAppString(ErrorCodeApp.CARD_SUCCESS_READ) +
                                   (saveDataToDB ? Environment.NewLine + Strings.Info_SavedToDB + " " + Strings.Label_Patient + ": " + this._patientData.Name : "")+
                                   (cardCorruptButEndCheckOK? Environment.NewLine + "WARNING: " + Strings.ErrCC_CardCorrupt : "");
            }
            return result;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Dispatches on card type to the matching validator and turns its error code into a
        /// UserResultStatus. Machine definition, unknown and force cards leave consistent false
        /// with errorCode NoError, so they always fail here, with the NoError message text.
        /// </summary>
        private bool ValidateDataConsistency(out UserResultStatus result)
        {
            result = new UserResultStatus();
            bool consistent = false;
            ErrorCodeApp errorCode = ErrorCodeApp.NONE;

            switch (_cardheaderData.CardType)
            {
                case CardType.INTAKE:
                    consistent = ValidateTestDataConsistency(out errorCode);
                    break;
                case CardType.ONE_TREAT:
                case CardType.MULTI_TREAT:
                    consistent = ValidateTrainingDataConsistency(out errorCode);
                    break;
                case CardType.LOC_DEFINE:
                case CardType.INIT:
                case CardType.SERVICE:
                    break;
            }

            if (!consistent)
            {
                result.StatusCode = ResultStatusCode.ERROR;
                result.StatusMsg = StringLibrary.GetErrorCodeAppString(errorCode);
            }

            return consistent;
        }

        /// <summary>
        /// subroutine for AnalyseAndSaveTestData()
        /// </summary>
        private bool ValidateTestDataConsistency(out ErrorCodeApp errorCode)
        {
            // All three card blocks are required, even though only the patient and training blocks
            // are read here. A card missing any of them counts as inconsistent.
            if (_patientData == null || _trainingData == null || _exerciseData == null)
            {
                errorCode = ErrorCodeApp.CARD_DB_MISMATCH;
                return false;
            }

            int clientID = _patientData.ClientID;
            // For test cards, the training block's UniqueID holds the ongoing test ID, cast to int
            // for the repository calls.
            int ongoingTestID = (int)_trainingData.UniqueID;

            // validation
            using (UnitOfWork uow = new UnitOfWork())
            {
                bool exists;
                // 1) validate OngoingTestID
                errorCode = uow.OngoingTests.OngoingTestExists(ongoingTestID, out exists);
                // A repository error is returned unchanged, so the user sees the database failure
                // instead of an inconsistency message.
                if (errorCode != ErrorCodeApp.NONE)
                {
                    return false;
                }
                // The ongoing test must exist even for anonymous cards. It is the only check a
                // card with client ID 0 has to pass.
                if (!exists)
                {
                    ErrorLogFile.LogRaw("LorraZo OngoingTest ID not found in database: " + ongoingTestID);
                    errorCode = ErrorCodeApp.CARD_DB_MISMATCH;
                    return false;
                }

                // 2) if clientID not 0 >> check consistency
                if (clientID != 0)
                {
                    // clientID in database?
                    errorCode = uow.Patients.PatientExists(clientID, out exists);
                    if (errorCode != ErrorCodeApp.NONE)
                    {
                        return false;
                    }
                    if (!exists)
                    {
                        ErrorLogFile.LogRaw("LorraZo Client ID not found in database: " + clientID);
                        errorCode = ErrorCodeApp.CARD_DB_MISMATCH;
                        return false;
                    }

                    // OT.Indication in database?
                    int indicationID;
                    // An existing patient is not enough: the test's indication must exist and
                    // belong to this client, or results could be filed under another patient's
                    // indication.
                    errorCode = uow.OngoingTests.GetIndicationIDByTestID(ongoingTestID, out indicationID);
                    if (errorCode != ErrorCodeApp.NONE)
                    {
                        return false;
                    }
                    errorCode = uow.Indications.IndicationExists(indicationID, out exists);
                    if (errorCode != ErrorCodeApp.NONE)
                    {
                        return false;
                    }
                    if (!exists)
                    {
                        ErrorLogFile.LogRaw("LorraZo Indication ID not found in database: " + indicationID);
                        errorCode = ErrorCodeApp.CARD_DB_MISMATCH;
                        return false;
                    }

                    // Check if OngoingTest.indicaton.patientID == patient.ID
                    bool consistent;
                    // consistent is true only when the indication's patient is clientID. For
                    // example, client 17 with an indication owned by patient 23 fails here and is
                    // logged with both IDs.
                    errorCode = uow.Indications.IndicationPatientConsistent(indicationID, clientID, out consistent);
                    if (errorCode != ErrorCodeApp.NONE)
                    {
                        return false;
                    }
                    if (!consistent)
                    {
                        ErrorLogFile.LogRaw("LorraZo Indication ID not consistent with patientID in database. PatientID: " + clientID + ". IndID: " + indicationID);
                        errorCode = ErrorCodeApp.CARD_DB_MISMATCH;
                        return false;
                    }
                }
            }

            errorCode = ErrorCodeApp.NONE;
            return true;
        }

        /// <summary>
        /// subroutine for AnalyseAndSaveTrainingData()
        /// </summary>
        private bool ValidateTrainingDataConsistency(out ErrorCodeApp errorCode)
        {
            // Runs the same checks as the test validator, but against the training table instead
            // of ongoing tests. Keep the two in step when changing either.
            if (_patientData == null || _trainingData == null || _exerciseData == null)
            {
                errorCode = ErrorCodeApp.CARD_DB_MISMATCH;
                return false;
            }

            int clientID = _patientData.ClientID;
            // For training and physical test cards, UniqueID is the training row's primary key.
            int trainingID = (int)_trainingData.UniqueID;

            // validation
            using (UnitOfWork uow = new UnitOfWork())
            {
                bool exists;
                // 1) validate TrainingID
                errorCode = uow.Trainings.TrainingExists(trainingID, out exists);
                if (errorCode != ErrorCodeApp.NONE)
                {
                    return false;
                }
                if (!exists)
                {
                    ErrorLogFile.LogRaw("LorraZo Training ID not found in database: " + trainingID);
                    errorCode = ErrorCodeApp.CARD_DB_MISMATCH;
                    return false;
                }

                // 2) if clientID not 0 >> check consistency
                if (clientID != 0)
                {
                    // clientID in database?
                    errorCode = uow.Patients.PatientExists(clientID, out exists);
                    if (errorCode != ErrorCodeApp.NONE)
                    {
                        return false;
                    }
                    if (!exists)
                    {
                        ErrorLogFile.LogRaw("LorraZo Client ID not found in database: " + clientID);
                        errorCode = ErrorCodeApp.CARD_DB_MISMATCH;
                        return false;
                    }

                    // Training.Indication in database?
                    int indicationID;
                    // The indication is looked up from the training row, not taken from the card.
                    // The card only has to carry the training ID and the client ID.
                    errorCode = uow.Trainings.GetIndicationIDByTrainingID(trainingID, out indicationID);
                    if (errorCode != ErrorCodeApp.NONE)
                    {
                        return false;
                    }
                    errorCode = uow.Indications.IndicationExists(indicationID, out exists);
                    if (errorCode != ErrorCodeApp.NONE)
                    {
                        return false;
                    }
                    if (!exists)
                    {
                        ErrorLogFile.LogRaw("LorraZo Indication ID not found in database: " + indicationID);
                        errorCode = ErrorCodeApp.CARD_DB_MISMATCH;
                        return false;
                    }

                    // Check if Training.indicaton.patientID == patient.ID
                    bool consistent;
                    errorCode = uow.Indications.IndicationPatientConsistent(indicationID, clientID, out consistent);
                    if (errorCode != ErrorCodeApp.NONE)
                    {
                        return false;
                    }
                    if (!consistent)
                    {
                        ErrorLogFile.LogRaw("LorraZo Indication ID not consistent with patientID in database. PatientID: " + clientID + ". IndID: " + indicationID);
                        errorCode = ErrorCodeApp.CARD_DB_MISMATCH;
                        return false;
                    }
                }
            }

            errorCode = ErrorCodeApp.NONE;
            return true;
        }

        /// <summary>
        /// Analyses a test card into a TestResult, adds the planned tests the card did not record,
        /// and saves it. newTestResultID is 0 on failure and also when the user declines to link an
        /// unknown test to a patient.
        /// </summary>
        private UserResultStatus AnalyseAndSaveTestData(out int newTestResultID)
        {
            UserResultStatus result = new UserResultStatus();
            newTestResultID = 0;

            TestResult testResults = null;

            // The analyser works on the parsed fields. A false return or a null result is reported
            // as no data, before any database access.
            PhysicalTestAnalyser analyser = new PhysicalTestAnalyser(_cardheaderData, _exerciseData, _patientData, _trainingData);
            bool analysisOk = analyser.Analyse(out testResults);

            if (!analysisOk || testResults == null)
            {
                result.StatusCode = ResultStatusCode.ERROR;
                result.StatusMsg = StringLibrary.GetErrorCodeAppString(ErrorCodeApp.CARD_ERROR_READ);
                return result;
            }

            // check if OngoingTest/Test exists
            OngoingTest matching_OngoingTest = null;

            using (UnitOfWork uow = new UnitOfWork())
            {
                int testID = (int)_trainingData.UniqueID;

                uow.OngoingTests.GetByPrimaryKey(testID, out matching_OngoingTest);
            }
            // A missing ongoing test gives 0. That value makes MergeOngoingTest do nothing and is
            // passed on to the save as it is.
            int matchingOngoingTestID = matching_OngoingTest != null ? matching_OngoingTest.TestID : 0;

            // load progress in UI may be incomplete, update it with series still to be done and not to be done natm
            MergeOngoingTest(testResults, matchingOngoingTestID);

            result = SaveTestResultToDB(testResults, matchingOngoingTestID, out newTestResultID);


            return result;
        }

        /// <summary>
        /// Adds empty result entries for planned tests the card reports as not done, so the saved
        /// result covers the whole plan. For example, a plan of exercises 11, 12 and 13 with only
        /// 11 done on the card adds entries with ExerciseID 12 and 13 to the lists for their series
        /// types.
        /// </summary>
        private void MergeOngoingTest(TestResult testResults, int matchingOngoingTestID)
        {
            if (testResults == null || matchingOngoingTestID == 0)
            {
                return;
            }

            List<int> testPlan = null;
            List<int> extraTestPlan = null;
            using (UnitOfWork uow = new UnitOfWork())
            {
                // The extra test list is loaded only when the exercise list loaded without error.
                // On any error the lists stay null, and the matching part of the merge is skipped
                // without a message.
                ErrorCodeApp loadError = uow.OngoingTests.GetExerciseIDList(matchingOngoingTestID, out testPlan);
                if (loadError == ErrorCodeApp.NONE)
                {
                    loadError = uow.OngoingTests.GetExtraTestIDList(matchingOngoingTestID, out extraTestPlan);
                }
            }

            if (testPlan != null)
            {
                // The done IDs come from the card's exercise block, and each plan item is looked
                // up in that list.
                List<int> progressResults = _exerciseData.GetDoneExerciseIDs();
                

                foreach (int testPlanItem in testPlan)
                {
                    // test not done >> add
                    if (!progressResults.Contains(testPlanItem))
                    {
                        // The exercise or test ID is mapped to its series type through GlobalData.
                        // Types other than the four below add nothing.
                        SeriesType testItemType = DataAccess.GlobalData.ExerIDTestID_Series(testPlanItem);
                        switch (testItemType)
                        {
                            case SeriesType.SERIES_STRENGTH:
                                testResults.strengthtest_results.Add(new StrengthtestResult() { ExerciseID = testPlanItem } );
                                break;
                            case SeriesType.SERIES_CARDIO:
                                testResults.cardiotest_results.Add(new CardiotestResult() { ExerciseID = testPlanItem });
                                break;
                            case SeriesType.SERIES_MILL:
                                testResults.milltest_results.Add(new MilltestResult() { ExerciseID = testPlanItem });
                                break;
                            case SeriesType.SERIES_MOTION:
                                testResults.motiontest_results.Add(new MotiontestResult() { ExerciseID = testPlanItem });
                                break;
                        }
                    }
                }
            }
            // extra test
            if (extraTestPlan != null)
            {
                foreach (int extraTestItem in extraTestPlan)
                {
                    // Every extra test in the plan is added as an empty entry, without checking
                    // whether the card recorded it.
                    testResults.extratest_results.Add(new ExtratestResult() { ExtraTestID = extraTestItem });
                }
            }
        }

        /// <summary>
        /// Chooses the branch by testResults.IndicationID: a nonzero value is saved straight away,
        /// while zero first asks the user for a patient. SaveTestResults returns the new ID, and 0
        /// means it failed, with the reason in its error code.
        /// </summary>
        private UserResultStatus SaveTestResultToDB(TestResult testResults, int matchingOngoingTestID, out int newTestResultID)
        {
            UserResultStatus result = new UserResultStatus();

            // there was an ongoingTestID in database >> simply save
            if (testResults.IndicationID != 0)
            {
                ErrorCodeApp errorCode;
                newTestResultID = DB_TestResult.SaveTestResults(testResults, matchingOngoingTestID, out errorCode);

                if (newTestResultID == 0)
                {
                    result.StatusCode = ResultStatusCode.ERROR;
                    result.StatusMsg = StringLibrary.GetErrorCodeAppString(errorCode);
                    return result;
                }
            }
            // ongoingTest was not known in database >> Ask user for patientID
            else
            {
                // The dialog item starts at 0 and is read right after the notification, so only a
                // value the dialog handler sets before returning counts. Anything not above 0
                // skips saving.
                UserInputGroup userInputGroup = new UserInputGroup();
                userInputGroup.GroupName = Strings.Label_LinkToPatient;
                userInputGroup.Items.Add(new UserInputItem<int> { ItemType = UserInputItemName.PatientID, Value = 0 });

                Messenger.NotifyColleagues(MsgTypes.SHOW_DIALOG_RESULTS_LINK_TO_PATIENT, userInputGroup);

                int inputPatientID = UserInputGroup.GetUserInput<int>(userInputGroup, UserInputItemName.PatientID);

                if (inputPatientID > 0)
                {
                    ErrorCodeApp errorCode;
                    int indicationIDForSelectedPatient;
                    using (UnitOfWork uow = new UnitOfWork())
                    {
                        // The results are attached to the patient's latest indication. This unit
                        // of work is closed again before saving, because SaveTestResults takes
                        // none.
                        errorCode = uow.Indications.GetLatestIndicationIDForPatient(inputPatientID, out indicationIDForSelectedPatient);
                        if (errorCode != ErrorCodeApp.NONE)
                        {
                            result.StatusCode = ResultStatusCode.ERROR;
                            result.StatusMsg = StringLibrary.GetErrorCodeAppString(errorCode);
                            newTestResultID = 0;
                            return result;
                        }
                    }

                    // Changing the shared patient field makes HandleNewBackgroundData report the
                    // chosen patient in its CCDataInfo.
                    _patientData.ClientID = inputPatientID;
                    testResults.IndicationID = indicationIDForSelectedPatient;
                    newTestResultID = DB_TestResult.SaveTestResults(testResults, matchingOngoingTestID, out errorCode);

                    if (newTestResultID == 0)
                    {
                        result.StatusCode = ResultStatusCode.ERROR;
                        result.StatusMsg = StringLibrary.GetErrorCodeAppString(errorCode);
                        return result;
                    }
                }
                else
                {
                    // user decided not to save to database, no systemic error >> give OK
                    newTestResultID = 0;
                }
            }

            // Both a successful save and a declined link end here with OK.
            result.StatusCode = ResultStatusCode.SUCCESS;
            return result;
        }

        /// <summary>
        /// Loads the card's training row and keeps the same unit of work open through analysis and
        /// save. Changes made to matching_Training are then committed by SaveUow in
        /// SaveTrainingResultToDB. A missing row or a database error returns ERROR before the
        /// analyser runs.
        /// </summary>
        private UserResultStatus AnalyseAndSaveTrainingData()
        {
            UserResultStatus result = new UserResultStatus();
            Training matching_Training = null;
            int trainingID = (int)_trainingData.UniqueID;
            using (UnitOfWork uow = new UnitOfWork())
            {
                ErrorCodeApp loadError = uow.Trainings.GetByPrimaryKey(trainingID, out matching_Training);
                if (loadError != ErrorCodeApp.NONE)
                {
                    result.StatusCode = ResultStatusCode.ERROR;
                    result.StatusMsg = StringLibrary.GetErrorCodeAppString(loadError);
                    return result;
                }

                if (matching_Training == null)
                {
                    result.StatusCode = ResultStatusCode.ERROR;
                    result.StatusMsg = StringLibrary.GetErrorCodeAppString(ErrorCodeApp.CARD_DB_MISMATCH);
                    return result;
                }

                TrainingAnalyser analyser = new TrainingAnalyser(_cardheaderData, _exerciseData, _patientData, _trainingData);
                bool analysisOk = analyser.Analyse(matching_Training);

                // A failed analysis is reported as inconsistent data, and nothing is saved because
                // SaveUow is never reached.
                if (!analysisOk)
                {
                    result.StatusCode = ResultStatusCode.ERROR;
                    result.StatusMsg = StringLibrary.GetErrorCodeAppString(ErrorCodeApp.CARD_DB_MISMATCH);
                    return result;
                }

                int inputPatientID = _patientData.ClientID;
                // These two IDs decide the branch in SaveTrainingResultToDB: only a card with no
                // client and a training with no indication goes to the link dialog.
                int indicationIDForSelectedPatient = matching_Training.IndicationID;

                result = SaveTrainingResultToDB(matching_Training, uow, inputPatientID, indicationIDForSelectedPatient);
            }
            return result;
        }

        /// <summary>
        /// Commits the training changes held in the caller's unit of work. When neither a patient
        /// nor an indication is known, it first links the training to a patient the user picks. For
        /// example, patient 0 with indication 5 takes the plain save branch, while patient 0 with
        /// indication 0 opens the dialog.
        /// </summary>
        private UserResultStatus SaveTrainingResultToDB(Training matchingTraining, UnitOfWork uow, int patientID, int indicationID)
        {
            UserResultStatus result = new UserResultStatus();

            if (patientID == 0 && indicationID == 0)
            {
                UserInputGroup userInputGroup = new UserInputGroup();
                userInputGroup.GroupName = Strings.Label_LinkToPatient;
                userInputGroup.Items.Add(new UserInputItem<int> { ItemType = UserInputItemName.PatientID, Value = 0 });

                Messenger.NotifyColleagues(MsgTypes.SHOW_DIALOG_RESULTS_LINK_TO_PATIENT, userInputGroup);

                int inputPatientID = UserInputGroup.GetUserInput<int>(userInputGroup, UserInputItemName.PatientID);
                // An input of 0 or less skips saving entirely and still returns OK, so the
                // training changes are not committed here.
                if (inputPatientID > 0)
                {
                    int indicationIDForSelectedPatient;
                    ErrorCodeApp errorCode = uow.Indications.GetLatestIndicationIDForPatient(inputPatientID, out indicationIDForSelectedPatient);
                    if (errorCode != ErrorCodeApp.NONE)
                    {
                        result.StatusCode = ResultStatusCode.ERROR;
                        result.StatusMsg = StringLibrary.GetErrorCodeAppString(errorCode);
                        return result;
                    }

                    _patientData.ClientID = inputPatientID;
                    // Linking sets the training's indication to the patient's latest one before
                    // its sequence number is placed.
                    matchingTraining.IndicationID = indicationIDForSelectedPatient;

                    // newly saved results are inserted at the last position before the 1st unconducted analysis/series
                    // 1) get last completed done SeqNr
                    int lastDoneSeqNr = uow.Trainings.GetLastDoneSeqNr(indicationIDForSelectedPatient);

                    // 2) give new exercise SeqNr = lastdone + 1
                    // 3) update trainings with same/higher SeqNr
                    uow.Trainings.InsertTrainingAtSeqNr(indicationIDForSelectedPatient, matchingTraining, lastDoneSeqNr + 1);

                    // 4) >> forced test now new & higher SeqNr, previous trainings rematerialized/corrected
                    int numberOfRecordsUpdated2;
                    // A single SaveUow commits the link, the new sequence number and the
                    // renumbered trainings together. For example, when the last done number is 4,
                    // the training is inserted at 5.
                    errorCode = uow.SaveUow(out numberOfRecordsUpdated2);
                    if (errorCode != ErrorCodeApp.NONE)
                    {
                        result.StatusCode = ResultStatusCode.ERROR;
                        result.StatusMsg = StringLibrary.GetErrorCodeAppString(errorCode);
                        return result;
                    }
                }
            }
            else
            {
                int numberOfRecordsUpdated;
                // With a known patient or indication, the training row already has its link, so
                // the changes are saved as they are.
                ErrorCodeApp saveError = uow.SaveUow(out numberOfRecordsUpdated);
                if (saveError != ErrorCodeApp.NONE)
                {
                    result.StatusCode = ResultStatusCode.ERROR;
                    result.StatusMsg = StringLibrary.GetErrorCodeAppString(saveError);
                    return result;
                }
            }

            result.StatusCode = ResultStatusCode.SUCCESS;
            return result;
        }
        #endregion

    }
}
