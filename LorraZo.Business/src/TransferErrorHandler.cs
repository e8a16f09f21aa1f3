/*
 * Decides whether a transfer can go on from the status code the transfer module reports. Each
 * method takes one ErrorCodeTransferModule value and returns a bool, and also fills a
 * UserResultStatus out parameter. On failure that status carries ERROR and a message from
 * GetErrorCodeTransferModuleString or GetErrorCodeAppString. The read and retrieval checks only
 * look at the code. ValidWrite can also read a flag in Application.Current.Properties or ask the
 * user through a Messenger dialog, so it must run where that application state and the dialog
 * handling are available.
 */
using System.Windows;
using LorraZo.Common;
using System;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.Controller;

using LorraZo.Common.Extensions;
using LorraZo.TransferController;


using LorraZo.Business.DataPersistServices;
using static LorraZo.Model.DialogEnums;

using LorraZo.StringResource;

namespace LorraZo.Business
{
    using static LorraZo.Controller.Msg;
    public class TransferErrorHandler
    {
        /// <summary>
        /// Builds a failure status straight from the code without checking it, so even No_Error
        /// comes back as ERROR with that code's own text.
        /// </summary>
        public static UserResultStatus GetInvalidUserResult(ErrorCodeTransferModule validStatus)
        {
            return new UserResultStatus()
            {
                StatusCode = ResultStatusCode.ERROR,
                StatusMsg = validStatus.GetErrorCodeTransferModuleString(),
            };
        }

        public static bool ValidForPassiveRetrieval(ErrorCodeTransferModule validStatus, out UserResultStatus result)
        {
            bool valid = false;
            // An out parameter must be assigned on every path, so a default status is created
            // first and filled in below.
            result = new UserResultStatus();

            // The listed codes and the default case both just break, so valid keeps the value it
            // was given above.
            switch (validStatus)
            {
                case ErrorCodeTransferModule.SUCCESS:
                case ErrorCodeTransferModule.E_BUSY_WRITING_TO_CC:
                case ErrorCodeTransferModule.E_NO_NEW_DATA:
                case ErrorCodeTransferModule.E_NO_READERS:
                case ErrorCodeTransferModule.Machine_WorkoutInProcess:
                case ErrorCodeTransferModule.Machine_WorkoutPauseInProcess:
                case ErrorCodeTransferModule.E_READ_INVALID_DATA:
                case ErrorCodeTransferModule.E_DATA_ALREADY_READ:
                
                case ErrorCodeTransferModule.UNKNOWN:
                case ErrorCodeTransferModule.E_CARD_CORRUPT:
                case ErrorCodeTransferModule.User_ForceUser:
                case ErrorCodeTransferModule.E_NO_MCARD:
                case ErrorCodeTransferModule.User_SelectedSameAlreadyRead:
                case ErrorCodeTransferModule.User_SelectedNewUserInMachine:
                    break;

                default:
                    break;
            }

            // When valid is false, the caller gets ERROR together with the text for the
            // code that was passed in.
            if (false == valid)
            {
                result.StatusCode = ResultStatusCode.ERROR;
                result.StatusMsg = validStatus.GetErrorCodeTransferModuleString();
            }

            return valid;
        }

        /// <summary>
        /// Only three machine codes let a forced retrieval go on. For example, Machine_NoData
        /// returns true with SUCCESS, while No_Error or Machine_WorkoutInProcess return false with
        /// ERROR and that code's text.
        /// </summary>
        public static bool ValidForForcedRetrieval(ErrorCodeTransferModule validStatus, out UserResultStatus result)
        {
            bool valid = false;
            result = new UserResultStatus();

            switch (validStatus)
            {
                #region VALID
                case ErrorCodeTransferModule.E_NO_NEW_DATA:
                case ErrorCodeTransferModule.E_READ_INVALID_DATA:
                case ErrorCodeTransferModule.E_DATA_ALREADY_READ:
                    result.StatusCode = ResultStatusCode.SUCCESS;
                    valid = true;
                    break;
                #endregion

                default:
                    result.StatusCode = ResultStatusCode.ERROR;
                    result.StatusMsg = validStatus.GetErrorCodeTransferModuleString();
                    break;
            }

            return valid;
        }

        /// <summary>
        /// Its case list and flow match ValidForPassiveRetrieval line for line, so a change to one
        /// list should be made to the other.
        /// </summary>
        public static bool ValidPassiveRead(ErrorCodeTransferModule validStatus, out UserResultStatus result)
        {
            bool valid = false;
            result = new UserResultStatus();

            switch (validStatus)
            {
                case ErrorCodeTransferModule.SUCCESS:
                case ErrorCodeTransferModule.E_BUSY_WRITING_TO_CC:
                case ErrorCodeTransferModule.E_NO_NEW_DATA:
                case ErrorCodeTransferModule.E_NO_READERS:
                case ErrorCodeTransferModule.Machine_WorkoutInProcess:
                case ErrorCodeTransferModule.Machine_WorkoutPauseInProcess:
                case ErrorCodeTransferModule.E_READ_INVALID_DATA:
                case ErrorCodeTransferModule.E_DATA_ALREADY_READ:
                case ErrorCodeTransferModule.UNKNOWN:
                case ErrorCodeTransferModule.E_CARD_CORRUPT:
                case ErrorCodeTransferModule.User_ForceUser:
                case ErrorCodeTransferModule.E_NO_MCARD:
                case ErrorCodeTransferModule.User_SelectedSameAlreadyRead:
                case ErrorCodeTransferModule.User_SelectedNewUserInMachine:
                    break;

                default:
                    break;
            }

            if (false == valid)
            {
                result.StatusCode = ResultStatusCode.ERROR;
                result.StatusMsg = validStatus.GetErrorCodeTransferModuleString();
            }

            return valid;
        }

        /// <summary>
        /// Accepts the same codes as ValidForForcedRetrieval plus User_MachineLimitedDetails, so a
        /// forced read can go on when a forced retrieval of that code would fail.
        /// </summary>
        public static bool ValidForcedRead(ErrorCodeTransferModule validStatus, out UserResultStatus result)
        {
            bool valid = false;
            result = new UserResultStatus();

            switch (validStatus)
            {
                #region VALID
                case ErrorCodeTransferModule.E_NO_NEW_DATA:
                case ErrorCodeTransferModule.E_READ_INVALID_DATA:
                case ErrorCodeTransferModule.E_DATA_ALREADY_READ:
                case ErrorCodeTransferModule.E_CARD_CORRUPT:
                    result.StatusCode = ResultStatusCode.SUCCESS;
                    valid = true;
                    break;
                #endregion

                default:
                    result.StatusCode = ResultStatusCode.ERROR;
                    result.StatusMsg = validStatus.GetErrorCodeTransferModuleString();
                    break;
            }

            return valid;
        }

        /// <summary>
        /// Only Machine_DataAlreadyExists can return true, and only after the user agrees to
        /// overwrite. Every other code, No_Error included, ends in the failure branch.
        /// </summary>
        public static bool ValidWrite(ErrorCodeTransferModule validStatus, out UserResultStatus result)
        {
            bool valid = false;
            result = new UserResultStatus();

            switch (validStatus)
            {
                case ErrorCodeTransferModule.E_DATA_NOT_YET_READ:
                    // Contains is checked first because reading a missing key gives null, and
                    // unboxing null to bool throws. The stored value must also be a bool, or the
                    // cast throws.
                    if (Application.Current?.Properties.Contains(AppProperty.OVERWRITE_PROGRAM) == true &&
                        (bool)Application.Current.Properties[AppProperty.OVERWRITE_PROGRAM])
                    {
                        // With the flag set, no dialog is shown and the write is refused with an
                        // application-level message instead of the transfer code's text.
                        result.StatusCode = ResultStatusCode.ERROR;
                        result.StatusMsg = ErrorCodeApp.CARD_UNSAVED_PHYSIO.GetErrorCodeAppString();

                    }
                    else
                    {
                        // notify the user
                        DialogQuestion dq = new DialogQuestion(DialogQuestionType.CC_OVERWRITE, Strings.Button_Overwrite, Strings.Button_Cancel);
                        // dq.Result is read right after this call, so whoever shows the dialog
                        // must set the answer on dq before NotifyColleagues returns.
                        Messenger.NotifyColleagues("SHOW_DIALOG_QUESTION", dq);

                        // The left button is the only answer taken as overwrite. On that path the
                        // result keeps its default status code and no message.
                        if (DialogQuestionResult.BUTTON1 == dq.Result)
                        {
                            // Overwrite: 
                            valid = true;
                        }
                        else
                        {
                            // Any other answer refuses the write with the cancelled-overwrite
                            // message.
                            result.StatusCode = ResultStatusCode.ERROR;
                            result.StatusMsg = ErrorCodeApp.ACTION_CANCEL.GetErrorCodeAppString();
                        }
                    }
                    break;

                // These codes lead to the same failure as default, so removing one from this list
                // changes nothing.
                case ErrorCodeTransferModule.SUCCESS:
                case ErrorCodeTransferModule.E_BUSY_WRITING_TO_CC:
                case ErrorCodeTransferModule.E_NO_NEW_DATA:
                case ErrorCodeTransferModule.E_NO_READERS:
                case ErrorCodeTransferModule.E_READ_INVALID_DATA:
                case ErrorCodeTransferModule.E_DATA_ALREADY_READ:
                case ErrorCodeTransferModule.Machine_WorkoutInProcess:
                case ErrorCodeTransferModule.Machine_WorkoutPauseInProcess:
                case ErrorCodeTransferModule.UNKNOWN:
                case ErrorCodeTransferModule.E_CARD_CORRUPT:
                case ErrorCodeTransferModule.User_ForceUser:
                case ErrorCodeTransferModule.E_NO_MCARD:
                case ErrorCodeTransferModule.User_SelectedSameAlreadyRead:
                case ErrorCodeTransferModule.User_SelectedNewUserInMachine:
                default:
                    result.StatusCode = ResultStatusCode.ERROR;
                    result.StatusMsg = validStatus.GetErrorCodeTransferModuleString();
                    break;
            }

            return valid;
        }
    }
}
