/*
 * The Messenger's message keys, one const string per key, each equal to the literal the
 * registrations use, so a sender written with a constant and a handler registered with the literal
 * (or the other way round) meet. The SHOW_/CLOSE_ pairs open and close one dialog or window through
 * ApplicationController; the MSG_ keys come from the transfer module; the data keys carry card or
 * user data to the pages.
 */
namespace LorraZo.Common
{
    /// <summary>
    /// Because the members are const, each value is copied into every assembly compiled against it,
    /// so changing a value means rebuilding every sender and handler. Each value must also stay
    /// unique, since two keys with equal text would reach each other's handlers.
    /// </summary>
    public static class MsgTypes
    {
        // Transfer module (ApplicationController)
        public const string MSG_READ_CC = "MSG_READ_CC";
        /// <summary>
        /// Insertion and removal are separate keys, so code that tracks whether the module is
        /// present has to register for both of them.
        /// </summary>
        public const string MSG_TRANSFER_MODULE_INSERTED = "MSG_TRANSFER_MODULE_INSERTED";
        public const string MSG_TRANSFER_MODULE_REMOVED = "MSG_TRANSFER_MODULE_REMOVED";
        public const string MSG_TRANSFER_MODULE_STARTUP_ERROR = "MSG_TRANSFER_MODULE_STARTUP_ERROR";

        // Dialogs and windows (ApplicationController)
        public const string SHOW_DIALOG_CC_STATUS = "SHOW_DIALOG_CC_STATUS";
        /// <summary>
        /// CCStatusDialog is opened with ShowDialog, which blocks its caller until the window
        /// closes. While the dialog is up, this key therefore has to be sent by code other than
        /// that caller.
        /// </summary>
        public const string CLOSE_DIALOG_CC_STATUS = "CLOSE_DIALOG_CC_STATUS";
        public const string SHOW_DIALOG_CHANGE_PWD = "SHOW_DIALOG_CHANGE_PWD";
        public const string CLOSE_DIALOG_CHANGE_PWD = "CLOSE_DIALOG_CHANGE_PWD";
        /// <summary>
        /// This is a separate key from SHOW_DIALOG_PROGRESS. Keys match on their whole text, so
        /// neither one reaches the other's handler, and each dialog needs its own CLOSE_ key.
        /// </summary>
        public const string SHOW_DIALOG_CONTINUE_PROGRESS = "SHOW_DIALOG_CONTINUE_PROGRESS";
        public const string CLOSE_DIALOG_CONTINUE_PROGRESS = "CLOSE_DIALOG_CONTINUE_PROGRESS";
        public const string SHOW_DIALOG_CREATE_STRENGTH_EXERCISE = "SHOW_DIALOG_CREATE_STRENGTH_EXERCISE";
        public const string CLOSE_DIALOG_CREATE_STRENGTH_EXERCISE = "CLOSE_DIALOG_CREATE_STRENGTH_EXERCISE";
        public const string SHOW_DIALOG_EDIT_MANUAL_RESULT = "SHOW_DIALOG_EDIT_MANUAL_RESULT";
        public const string CLOSE_DIALOG_EDIT_MANUAL_RESULT = "CLOSE_DIALOG_EDIT_MANUAL_RESULT";
        public const string SHOW_DIALOG_EDIT_STRENGTH_RESULT = "SHOW_DIALOG_EDIT_STRENGTH_RESULT";
        public const string CLOSE_DIALOG_EDIT_STRENGTH_RESULT = "CLOSE_DIALOG_EDIT_STRENGTH_RESULT";
        public const string SHOW_DIALOG_LINK_TO_PATIENT = "SHOW_DIALOG_LINK_TO_PATIENT";
        public const string CLOSE_DIALOG_LINK_TO_PATIENT = "CLOSE_DIALOG_LINK_TO_PATIENT";
        public const string SHOW_DIALOG_PROGRESS = "SHOW_DIALOG_PROGRESS";
        public const string CLOSE_DIALOG_PROGRESS = "CLOSE_DIALOG_PROGRESS";
        public const string SHOW_DIALOG_PROT_CARDIO_EQUIP = "SHOW_DIALOG_PROT_CARDIO_EQUIP";
        public const string CLOSE_DIALOG_PROT_CARDIO_EQUIP = "CLOSE_DIALOG_PROT_CARDIO_EQUIP";
        public const string SHOW_DIALOG_PROT_STRENGTH_EQUIP = "SHOW_DIALOG_PROT_STRENGTH_EQUIP";
        public const string CLOSE_DIALOG_PROT_STRENGTH_EQUIP = "CLOSE_DIALOG_PROT_STRENGTH_EQUIP";
        public const string SHOW_DIALOG_QUESTION = "SHOW_DIALOG_QUESTION";
        public const string CLOSE_DIALOG_QUESTION = "CLOSE_DIALOG_QUESTION";
        public const string SHOW_DIALOG_RESULTS_LINK_TO_PATIENT = "SHOW_DIALOG_RESULTS_LINK_TO_PATIENT";
        public const string CLOSE_DIALOG_RESULTS_LINK_TO_PATIENT = "CLOSE_DIALOG_RESULTS_LINK_TO_PATIENT";
        public const string SHOW_DIALOG_STATUS = "SHOW_DIALOG_STATUS";
        public const string CLOSE_DIALOG_STATUS = "CLOSE_DIALOG_STATUS";
        public const string SHOW_DIALOG_TEST_EXERCISE_DELETABLE = "SHOW_DIALOG_TEST_EXERCISE_DELETABLE";
        public const string CLOSE_DIALOG_TEST_EXERCISE_DELETABLE = "CLOSE_DIALOG_TEST_EXERCISE_DELETABLE";
        public const string SHOW_DIALOG_TEST_EXERCISE_LIST = "SHOW_DIALOG_TEST_EXERCISE_LIST";
        public const string CLOSE_DIALOG_TEST_EXERCISE_LIST = "CLOSE_DIALOG_TEST_EXERCISE_LIST";
        /// <summary>
        /// Test and training each have their own PDF-options and save-as keys. Each pair opens and
        /// closes its own dialog, so a CLOSE_ key from the training pair leaves a test dialog open,
        /// and the reverse.
        /// </summary>
        public const string SHOW_DIALOG_TEST_PDF_OPTIONS = "SHOW_DIALOG_TEST_PDF_OPTIONS";
        public const string CLOSE_DIALOG_TEST_PDF_OPTIONS = "CLOSE_DIALOG_TEST_PDF_OPTIONS";
        public const string SHOW_DIALOG_TEST_SAVEAS = "SHOW_DIALOG_TEST_SAVEAS";
        public const string CLOSE_DIALOG_TEST_SAVEAS = "CLOSE_DIALOG_TEST_SAVEAS";
        public const string SHOW_DIALOG_TEST_USER_INPUT = "SHOW_DIALOG_TEST_USER_INPUT";
        public const string CLOSE_DIALOG_TEST_USER_INPUT = "CLOSE_DIALOG_TEST_USER_INPUT";
        public const string SHOW_DIALOG_TEXT_INPUT = "SHOW_DIALOG_TEXT_INPUT";
        public const string CLOSE_DIALOG_TEXT_INPUT = "CLOSE_DIALOG_TEXT_INPUT";
        public const string SHOW_DIALOG_TRAINING_PDF_OPTIONS = "SHOW_DIALOG_TRAINING_PDF_OPTIONS";
        public const string CLOSE_DIALOG_TRAINING_PDF_OPTIONS = "CLOSE_DIALOG_TRAINING_PDF_OPTIONS";
        public const string SHOW_DIALOG_TRAINING_SAVEAS = "SHOW_DIALOG_TRAINING_SAVEAS";
        public const string CLOSE_DIALOG_TRAINING_SAVEAS = "CLOSE_DIALOG_TRAINING_SAVEAS";
        public const string SHOW_DIALOG_VERIFY_PWD = "SHOW_DIALOG_VERIFY_PWD";
        public const string CLOSE_DIALOG_VERIFY_PWD = "CLOSE_DIALOG_VERIFY_PWD";
        /// <summary>
        /// Its prefix is SHOW_TIMED_DIALOG_ rather than SHOW_DIALOG_, so a search for the
        /// SHOW_DIALOG_ prefix misses this pair. It is also a different key from
        /// SHOW_DIALOG_STATUS, so CLOSE_DIALOG_STATUS does not close it.
        /// </summary>
        public const string SHOW_TIMED_DIALOG_STATUS = "SHOW_TIMED_DIALOG_STATUS";
        public const string CLOSE_TIMED_DIALOG_STATUS = "CLOSE_TIMED_DIALOG_STATUS";
        /// <summary>
        /// This is the only pair among these keys that names a window rather than a dialog.
        /// </summary>
        public const string SHOW_WINDOW_CLIENT_MODE = "SHOW_WINDOW_CLIENT_MODE";
        public const string CLOSE_WINDOW_CLIENT_MODE = "CLOSE_WINDOW_CLIENT_MODE";

        // Card, test and patient data
        public const string CM_NEW_DATA_FROM_CC = "CM_NEW_DATA_FROM_CC";
        /// <summary>
        /// This key and NEW_TEST_DATA_FROM_USER differ only in their source word. A handler
        /// registered for one of them receives nothing sent with the other.
        /// </summary>
        public const string NEW_TEST_DATA_FROM_CC = "NEW_TEST_DATA_FROM_CC";
        /// <summary>
        /// Training data from the card travels under its own key, apart from NEW_TEST_DATA_FROM_CC,
        /// so a handler registered only for test data does not receive it.
        /// </summary>
        public const string NEW_TRAINING_DATA_FROM_CC = "NEW_TRAINING_DATA_FROM_CC";
        public const string NEW_TEST_DATA_FROM_USER = "NEW_TEST_DATA_FROM_USER";
        /// <summary>
        /// It has the MSG_ prefix but is grouped with the data keys. The grouping is only for
        /// reading; the value alone decides which handlers run.
        /// </summary>
        public const string MSG_PATIENT_DATA_UPDATED = "MSG_PATIENT_DATA_UPDATED";
        public const string MSG_NEW_ITEM_ON_TEST_QUEUE = "MSG_NEW_ITEM_ON_TEST_QUEUE";
        public const string CLIENT_MODE_HOME_ACTIVE = "CLIENT_MODE_HOME_ACTIVE";
        /// <summary>
        /// Unlike every other key, both name and value are in mixed case. Senders and handlers
        /// match on the value, so its exact spelling and letter case must be kept.
        /// </summary>
        public const string PhysicalTestConfirmUserInput = "PhysicalTestConfirmUserInput";
    }
}
