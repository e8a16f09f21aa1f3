/*
 * Message keys that Business sends through the Messenger; each equals the literal key the program
 * registers in ApplicationController.
 */
namespace LorraZo.Business
{
    public static class MessengerConstants
    {
        public const string SHOW_DIALOG_PROGRESS = "SHOW_DIALOG_PROGRESS";
        public const string CLOSE_DIALOG_PROGRESS = "CLOSE_DIALOG_PROGRESS";
        public const string SHOW_DIALOG_RESULTS_LINK_TO_PATIENT = "SHOW_DIALOG_RESULTS_LINK_TO_PATIENT";
    }
}
