/*
 * Outcome codes for application operations, grouped into config file, database and Entity
 * Framework, chipcard, missing data, input and general failures.
 */
namespace LorraZo.Model
{
  public enum ErrorCodeApp
  {
    /// <summary>
    /// Members after NONE take consecutive values in declaration order, so inserting one shifts the
    /// number of every later code for anything that stores or compares them as integers.
    /// </summary>
    NONE = 0,
    CONFIG_FILE_NOT_FOUND,
    CONFIG_FILE_LOAD_FAIL,
    CONFIG_FILE_EXTRACT_DB_FAIL,
    CONFIG_FILE_WRITE_DB_FAIL,

    DB_SERVICE_NOT_RUNNING,
    DB_CONN_LOST,
    DB_CONN_FAIL_CHECK_SERVER,
    DB_CONN_STRING_MYSQL_FAIL,
    DB_CONN_STRING_EF_FAIL,
    DB_INCOMPATIBLE,            
    EF_CONTEXT_ERROR,           // db context exception(e.g. attach)
    EF_CONNECT_FAIL,            // ef exception
    DB_PROVIDER_FAIL,
    DB_SAVE_ENTITY_INVALID,

    ACTION_CANCEL,

    CARD_ERROR_PT_WRITE,
    CARD_ERROR_TRAINING_WRITE,
    CARD_ERROR_READ,
    CARD_ERROR_READ_HEADER,
    CARD_UNSUPPORTED,           // e.g. unsupported ChipCard type
    CARD_DB_MISMATCH,           // e.g. chipcard committed data does not match that of DB
    CARD_DB_TRAINING_MISMATCH,  // training item doesn't match
    CARD_UNSAVED_PHYSIO,        // physio is not committed to DB
    /// <summary>
    /// The chipcard group also holds success outcomes, so a code other than NONE does not always
    /// mean failure.
    /// </summary>
    CARD_SUCCESS_READ,
    CARD_SUCCESS_PT_WRITE,
    CARD_SUCCESS_TRAINING_WRITE,

    DB_NO_TRAINING_RESULTS,
    DB_NO_TEST_RESULTS,
    DB_NO_DATA_FOUND,
    DATA_FROM_DB,

    NO_PATIENT_SELECTED,
    NO_IND_SELECTED,
    NO_PATIENT_DOB,
    /// <summary>
    /// There are no program parameters in chipcard.
    /// </summary>
    NO_TRAINING_CC,

    INVALID_DATE,
    INVALID_PWD,
    
    GEN_EXCEPTION,
    GEN_ERROR,
    ERROR,
  }
}
