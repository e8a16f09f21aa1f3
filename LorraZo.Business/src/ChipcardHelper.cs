/*
 * Runs chip card operations through the shared transfer module: formatting a card, saving its raw
 * bytes to a file, writing a file's bytes back to a card, and logging what was read. Each card
 * operation first asks the module to validate the card. TransferErrorHandler then decides whether
 * a failed check still allows going on and turns module error codes into a UserResultStatus. Log
 * and backup files go to a DataTransfer folder below the path in the LOG_FILE_PATH
 * system setting and are named by a timestamp to the second.
 */
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.StringResource;
using System;
using System.IO;
using LorraZo.DataAccess.Repositories;
using LorraZo.Common.Logging;
using LorraZo.Controller;
using LorraZo.TransferController;
using LorraZo.TransferInterface;

namespace LorraZo.Business
{
  public class ChipcardHelper
  {
    #region Chipcard - Format
    public static UserResultStatus FormatChipcard()
    {
      UserResultStatus result = new UserResultStatus();
      ITransferModule module = Transfer.Instance.TransferModule;

      // Call cardreadercode
      ErrorCodeTransferModule rCode = module.FormatCard();
      // A failed format is logged with its code and mapped to a user message by
      // TransferErrorHandler.
      if (rCode != ErrorCodeTransferModule.SUCCESS)
      {
        Logger.ErrorLogFile.LogRaw("ERROR FormatChipcard(): " + rCode.ToString());

        result = TransferErrorHandler.GetInvalidUserResult(rCode);
        return result;
      }

      result.StatusCode = ResultStatusCode.SUCCESS;
      result.StatusMsg = Strings.Info_CardFormatted;
      return result;
    }
    #endregion

    // Logs what was read and read-in data (decrypted if such)
    public static void LogChipcardData(ITransferModule transferModule, ExportDataList newData)
    {
      // No byte string is passed, so only the data log and the table log can be written.
      LogChipcardData(transferModule, newData, null);
    }

    public static void LogChipcardData(ITransferModule transferModule, ExportDataList newData, string byteString)
    {
      // read target directory for logging
      string directory;
      using (var unitOfWork = new UnitOfWork())
      {
        directory = unitOfWork.SystemSettings.GetSystemSettingValue(SystemSettingEnum.LOG_FILE_PATH);
      }

      // One timestamp is shared by all files of this call, so logs of the same read carry the same
      // name prefix.
      string logGenerationString = string.Format("{0:yyyyMMdd HH.mm.ss}", DateTime.Now);

      // Each of the three logs is written only when its input is present; with all three absent,
      // nothing is written, although the setting is still read.
      if (newData != null)
      { // read and successfully determined current card content
        string filenameDataLog = directory + @"\DataTransfer\" + logGenerationString + " ExportDataRead.log";
        newData.WriteExportDataToLog(filenameDataLog);
      }

      if (transferModule != null)
      { // read raw data
        string filenameTableLog = directory + @"\DataTransfer\" + logGenerationString + " CCTablesRead.log";
        transferModule.SendContentToLog(filenameTableLog);
      }

      if (!string.IsNullOrEmpty(byteString))
      { // log bytestring that should be written, or have been read in
        // used to compare results while writing
        string filenameByteLog = directory + @"\DataTransfer\" + logGenerationString + " CCBytesRead.log";
        LogFile logFile = new LogFile(filenameByteLog, LogFile.LogLevel.All);
        logFile.LogRaw(byteString);
      }

    }

    #region Chipcard - Save/restore

    // Writes content of Chipcard to existing or newly generated file
    public static UserResultStatus WriteCCBytesToFile(ref string filename)
    {
      UserResultStatus result = new UserResultStatus();

      // Everything, including the file write, runs inside the try; any exception is logged and
      // reported as Error with Info_Failed.
      try
      {
      //**************
      // Generate filename or check validity of existing file
      if (filename == string.Empty)
      {
          // user did not specify, create (and return) default filename

          // read default directory for log
          string directory = "";
          // An empty filename is replaced by a timestamped name, and because filename is passed by
          // ref, the caller gets that name back even when the card read later fails.
          using (var unitOfWork = new UnitOfWork())
          {
            directory = unitOfWork.SystemSettings.GetSystemSettingValue(SystemSettingEnum.LOG_FILE_PATH);
          }

          string logGenerationString = string.Format("{0:yyyyMMdd HH.mm.ss}", DateTime.Now);
          filename = directory + @"\DataTransfer\" + logGenerationString + " CCBytes.log";
      }

      //**************
      // Only the dataexchanger can access the RS232 console,
      // so we obtain the byte array from it.
      ITransferModule module = Transfer.Instance.TransferModule;

      // Retrieve data from card
      ErrorCodeTransferModule rCode = module.ValidateForRetrieval();

      // If there are problems with retrieving, check if there is 
      // any reason to NOT continue with "forced" retrieval
      bool proceed = true; ;
      if (rCode != ErrorCodeTransferModule.SUCCESS)
      {
        // A failed validation does not stop the save by itself; ValidForForcedRetrieval decides
        // whether reading may still be forced and otherwise supplies the result that is returned.
        proceed = TransferErrorHandler.ValidForForcedRetrieval(rCode, out result);
      }

      if (!proceed)
      {
        return result;
      }

      byte[] rawData = null;
      rCode = module.RetrieveCCByteData(out rawData);
      // On a read error the code is logged and mapped to a message, and no file is written.
      if (rCode != ErrorCodeTransferModule.SUCCESS)
      {
        Logger.ErrorLogFile.LogRaw("ERROR RetrieveCCByteData(): " + rCode.ToString());

        result = TransferErrorHandler.GetInvalidUserResult(rCode);
        return result;
      }


      // write binaries into file
      File.WriteAllBytes(filename, rawData);


      // Success is set only after File.WriteAllBytes returns; if it throws, the catch reports
      // failure.
      result.StatusCode = ResultStatusCode.SUCCESS;
      result.StatusMsg = Strings.Info_Successful;
      return result;
    }
    catch (Exception ex)
    {
      Logger.ErrorLogFile.LogException(ex);
      result.StatusCode = ResultStatusCode.ERROR;
      result.StatusMsg = Strings.Info_Failed;
      return result;
    }
    }


    //------------------------------------------------------------------------
    // Writes content of file to Chipcard
    public static UserResultStatus WriteFileBytesToCC(string filename, out byte[] fileBytes)
    {
      // The file is read before the card is validated and outside any try, so a missing or
      // unreadable file throws to the caller; fileBytes holds the bytes read even when the write
      // is refused.
      UserResultStatus result = new UserResultStatus();

      // Read from file
      fileBytes = File.ReadAllBytes(filename);

      //**************
      // Only the dataexchanger can access the RS232 console,
      // so we inform it that we want to write a chosen byte array
      // instead of one selected by the data system.
      ITransferModule module = Transfer.Instance.TransferModule;

      // Validate card for writing
      ErrorCodeTransferModule rCode = module.ValidateForTransfer();

      // If card is full, check if it is just a case of amputated circuit,
      // and if there are any reason to NOT continue with writing to card
      bool proceed = true;
      if (rCode != ErrorCodeTransferModule.SUCCESS)
      {
        // ValidWrite decides whether writing may go on after a failed validation and fills result
        // when it may not.
        proceed = TransferErrorHandler.ValidWrite(rCode, out result);
      }

      if (!proceed)
      {
        return result;
      }

      // The whole file is written, with its length passed as the byte count.
      rCode = module.WriteByteArrayToCard(fileBytes, fileBytes.Length);
      if (rCode != ErrorCodeTransferModule.SUCCESS)
      {
        Logger.ErrorLogFile.LogRaw("ERROR WriteFileBytesToCC(): " + rCode.ToString());

        result = TransferErrorHandler.GetInvalidUserResult(rCode);
        return result;
      }
      

      result.StatusCode = ResultStatusCode.SUCCESS;
      result.StatusMsg = Strings.Info_Successful;
      return result;
    }

    #endregion

  }
}
