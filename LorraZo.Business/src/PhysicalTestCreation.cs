/*
 * Saves a planned physical test and writes it to a training card. The steps run in a fixed order:
 * check that the transfer module can write, collect exercise IDs, find the patient through the
 * indication, save the test to get its ID, gather export data using that ID, and transfer it.
 * Every outcome is reported through the returned status. waitForCard is true only when the
 * transfer module is waiting for a card to be removed.
 */
using System;
using System.Collections.Generic;
using LorraZo.DataAccess.Repositories;
using LorraZo.DataAccess.Interfaces;
using LorraZo.Model;
using LorraZo.Controller;
using static LorraZo.Model.Enums;
using LorraZo.TransferController;
using System.Windows;
using LorraZo.TransferInterface;

namespace LorraZo.Business
{
    public class PhysicalTestCreation
    {
        public PhysicalTestCreation()
        {
        }

        /// <summary>
        /// The test is stored before the card is written, so a failing gather or transfer still
        /// leaves the saved test in the database.
        /// </summary>
        public UserResultStatus CreatePhysicalTestCard(OngoingTest newPhysicalTest, out bool waitForCard)
        {
            var result = new UserResultStatus();

            if (newPhysicalTest == null)
            {
                result.StatusCode = ResultStatusCode.ERROR;
                result.StatusMsg = StringLibrary.GetErrorCodeAppString(ErrorCodeApp.EF_CONTEXT_ERROR);
                waitForCard = false;
                return result;
            }

            var transfer = Transfer.Instance.TransferModule;
            ErrorCodeTransferModule transErrorCode = transfer.ValidateForTransfer();
            bool transferOK = true;
            if (transErrorCode != ErrorCodeTransferModule.SUCCESS)
            {
                // ValidWrite replaces result, and its return value decides whether writing still
                // goes ahead despite the code.
                transferOK = TransferErrorHandler.ValidWrite(transErrorCode, out result);
            }

            if (!transferOK)
            {
                // Only a pending card removal asks the caller to wait for the card; every other
                // refusal does not.
                waitForCard = (transErrorCode == ErrorCodeTransferModule.E_NO_MCARD);
                return result;
            }

            waitForCard = false;
            CardType cardType = CardType.INTAKE;

            List<int> exerciseIDList = new List<int>();
            // Null entries and a null list are skipped, so the card may get an empty exercise
            // list.
            if (newPhysicalTest.ongoingtest_exercises != null)
            {
                foreach (var exercise in newPhysicalTest.ongoingtest_exercises)
                {
                    if (exercise != null)
                    {
                        exerciseIDList.Add(exercise.ExerciseID);
                    }
                }
            }

            int patientID = 0;
            using (UnitOfWork uow = new UnitOfWork())
            {
                patientID = uow.Patients.GetPatientIDFromIndicationID(newPhysicalTest.IndicationID);
            }

            string name = newPhysicalTest.Name;

            ErrorCodeApp saveErrorCode;

            // The save comes first because the new ID is passed into the export data. A 0 means
            // failure, and the generic and specific messages are joined on two lines.
            int newTestID = DataPersistServices.DB_PhysicalTest.SaveOngoingTest(newPhysicalTest, out saveErrorCode);
            if (newTestID == 0)
            {
                result.StatusCode = ResultStatusCode.ERROR;
                result.StatusMsg = StringLibrary.GetErrorCodeAppString(ErrorCodeApp.DB_SAVE_ENTITY_INVALID) + "\r\n" + StringLibrary.GetErrorCodeAppString(saveErrorCode);
                return result;
            }

            ExportDataGatherer dataGatherer = new ExportDataGatherer();
            ExportDataList exlist = dataGatherer.GatherPhysicalTestData(cardType, exerciseIDList, patientID, name, newTestID);
            if (exlist == null)
            {
                result.StatusCode = ResultStatusCode.ERROR;
                result.StatusMsg = StringLibrary.GetErrorCodeTransferModuleString(ErrorCodeTransferModule.ERROR_CONVERT_EXPORT_DATA_TO_CC);
                return result;
            }

            var resTransfer = transfer.TransferData(exlist);
            if (resTransfer != ErrorCodeTransferModule.SUCCESS)
            {
                result.StatusCode = ResultStatusCode.ERROR;
                result.StatusMsg = StringLibrary.GetErrorCodeTransferModuleString(resTransfer);
                // write to log-file
                string folder;
                // On a failed transfer, the data that was meant to be written and the transfer
                // tables go to files in the DataTransfer subfolder of the configured log folder.
                // Each file name is prefixed with a timestamp in the form yyyyMMdd HH.mm.ss. The
                // two names are timestamped separately, so they can differ by a second.
                using (UnitOfWork uow = new UnitOfWork())
                {
                    folder = uow.SystemSettings.GetSystemSettingValue(SystemSettingEnum.LOG_FILE_PATH);
                }
                string logFilePathAndName = folder + @"\DataTransfer\" + String.Format("{0:yyyyMMdd HH.mm.ss}", DateTime.Now) + " ExportData2Write.log";
                exlist.WriteExportDataToLog(logFilePathAndName);

                string ctLogFileName = folder + @"\DataTransfer\" + String.Format("{0:yyyyMMdd HH.mm.ss}", DateTime.Now) + " CCTables2Write.log";
                transfer.SendContentToLog(ctLogFileName);

                return result;
            }
            else
            {                
                string folder;
                // The same two log files are written after a successful transfer, so every written
                // card leaves a record.
                using (UnitOfWork uow = new UnitOfWork())
                {
                    folder = uow.SystemSettings.GetSystemSettingValue(SystemSettingEnum.LOG_FILE_PATH);
                }
                string logFilePathAndName = folder + @"\DataTransfer\" + String.Format("{0:yyyyMMdd HH.mm.ss}", DateTime.Now) + " ExportData2Write.log";
                exlist.WriteExportDataToLog(logFilePathAndName);

                string ctLogFileName = folder + @"\DataTransfer\" + String.Format("{0:yyyyMMdd HH.mm.ss}", DateTime.Now) + " CCTables2Write.log";
                transfer.SendContentToLog(ctLogFileName);

                result.StatusCode = ResultStatusCode.SUCCESS;
                result.StatusMsg = StringLibrary.GetErrorCodeAppString(ErrorCodeApp.CARD_SUCCESS_PT_WRITE);
                return result;
            }          
        }

        
    }
}
