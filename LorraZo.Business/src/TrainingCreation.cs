/*
 * Writes a patient's training plan onto a chip card. The code checks the training ID, validates
 * the card through the shared transfer module, gathers the export data for the plan and sends it
 * to the card. On success it logs the sent data to a timestamped file under the
 * LOG_FILE_PATH setting. Every failure returns a UserResultStatus with Error and a
 * message for the module error code. The out flag waitForCard tells the caller whether the only
 * reason for refusal was a missing card.
 */
using System;
using LorraZo.Model;
using LorraZo.TransferController;
using static LorraZo.Model.Enums;
using LorraZo.StringResource;
using LorraZo.TransferInterface;
using LorraZo.DataAccess.Repositories;
using LorraZo.DataAccess;
using LorraZo.Controller;


namespace LorraZo.Business
{
  public class TrainingCreation
  {
    public TrainingCreation()
    {
    }


    public UserResultStatus CreateTrainingCard(int uniqueTrainingID, string trainingName, int patientID, out bool waitForCard)
    {
      UserResultStatus result = new UserResultStatus();

      // ID 0 is rejected before the card is touched and reported as INCONSISTENCY.
      if (uniqueTrainingID == 0)
      {
        result.StatusCode = ResultStatusCode.ERROR;
        result.StatusMsg = StringLibrary.GetErrorCodeTransferModuleString(ErrorCodeTransferModule.ERROR_CONVERT_EXPORT_DATA_TO_CC);
        waitForCard = false;
        return result;
      }

      // Only the dataexchanger can access the RS232 console,
      // so we inform it that we want to write our training data.
      ITransferModule module = Transfer.Instance.TransferModule;
      ErrorCodeTransferModule rCode = module.ValidateForTransfer();

      bool proceed = true;
      if (rCode != ErrorCodeTransferModule.SUCCESS)
      {
        // As in ChipcardHelper, ValidWrite decides whether a failed validation still allows
        // writing and fills result when it does not.
        proceed = TransferErrorHandler.ValidWrite(rCode, out result);
      }

      if (!proceed)
      {
        // waitForCard is true only when validation was refused with E_NO_MCARD; every other path sets
        // it false.
        waitForCard = (rCode == ErrorCodeTransferModule.E_NO_MCARD);
        return result;
      }

      waitForCard = false;

      // Gather all data for incoming patient data
      CardType cardType = CardType.ONE_TREAT;
      // Cards are always written as ONE_TREAT; a null export list means the data could
      // not be gathered and is reported as INCONSISTENCY.
      ExportDataGatherer dataGatherer = new ExportDataGatherer();
      ExportDataList exportData = dataGatherer.GatherTrainingData(cardType, patientID, trainingName, uniqueTrainingID);

      if (exportData == null)
      {
        result.StatusCode = ResultStatusCode.ERROR;
        result.StatusMsg = StringLibrary.GetErrorCodeTransferModuleString(ErrorCodeTransferModule.ERROR_CONVERT_EXPORT_DATA_TO_CC);
        return result;
      }

      // Contact Transfer.cs towards Writing data to Chipcard
      ErrorCodeTransferModule writeResult = module.TransferData(exportData);
      // Analyze result to adapt to groups of "problems" in the transfer process
      if (writeResult != ErrorCodeTransferModule.SUCCESS)
      {
        // Depending on number of incidents, either put in inside each of
        // these cases, or place it in the bottom.
        switch (writeResult)
        {
          // Nothing should be done... the user should try again to transfer the data
          case ErrorCodeTransferModule.E_CARD_ERROR:
          // E_CARD_ERROR and E_NO_MCARD leave the switch and reach the identical error assignment
          // below, while every other code returns inside it; either way a non-OK write ends as
          // Error with that code's message, and nothing is logged.
          case ErrorCodeTransferModule.E_NO_MCARD:
            break;
          // functions that tried to write or read data upon storage, encountered a problem related to the datalengths
          case ErrorCodeTransferModule.E_CARD_FULL:
          // failed to create the necessary tables - number of tables to be supported may lie outside feasible limits
          case ErrorCodeTransferModule.ERROR_CREATE_WRITE_BUFFER:
          // an error that should not be able to happen... internal data alignment has failed
          case ErrorCodeTransferModule.ERROR_CONVERT_EXPORT_DATA_TO_CC:
          // the loading of a card has failed - one of the individual tables and their respective entries has failed during transfer
          case ErrorCodeTransferModule.E_WRITE_FAIL:
          // the indicated table has not been created or cannot be found in the table list
          case ErrorCodeTransferModule.E_WRITE_INVALID_DATA:
          // There has been some error in entering the entry into the indicated table
          case ErrorCodeTransferModule.ERROR:
          default:
            result.StatusCode = ResultStatusCode.ERROR;
            result.StatusMsg = StringLibrary.GetErrorCodeTransferModuleString(writeResult);
            return result;
        }
        // Print error in all cases
        result.StatusCode = ResultStatusCode.ERROR;
        result.StatusMsg = StringLibrary.GetErrorCodeTransferModuleString(writeResult);
        return result;
      }

      // Log all sent training to file
      string path;
      // Only a successful transfer is logged, with the data as sent, under an ExportData2Write
      // name.
      using (var unitOfWork = new UnitOfWork())
      {
        path = unitOfWork.SystemSettings.GetSystemSettingValue(SystemSettingEnum.LOG_FILE_PATH);
      }
      string filenameDataLog = path + @"\DataTransfer\" + string.Format("{0:yyyyMMdd HH.mm.ss}", DateTime.Now) + " ExportData2Write.log";
      exportData.WriteExportDataToLog(filenameDataLog);

      result.StatusCode = ResultStatusCode.SUCCESS;
      // Success carries the application's TransferSucceeded message, not a transfer module
      // message.
      result.StatusMsg = StringLibrary.GetErrorCodeAppString(ErrorCodeApp.CARD_SUCCESS_TRAINING_WRITE);
      return result;
    }
  }
}
