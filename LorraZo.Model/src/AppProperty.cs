/*
 * Keys for application-wide state: the UI dispatcher, database and chipcard status, busy flags,
 * client mode settings and the current language. The comment on each member says which value it
 * stands for.
 */
using System.Linq;
using LorraZo.Common;

namespace LorraZo.Model
{
  /// <summary>
  /// Defines the properties that are critical 
  /// for application's operation.
  /// </summary>
  public enum AppProperty
  {
    /// <summary>
    /// NONE has the value 0, which is the enum's default, so an AppProperty that was never set
    /// reads as NONE.
    /// </summary>
    NONE,
    UI_DISPATCHER,            // dispatcher thread of UI; used when attempting to make changes to the UI
    DATABASE_OK,              // app was able to connect to MySQL; true or false;
    CC_INIT,                  // chipcard init was successful; true or false
    TECH_ANALYSIS_BUSY,       // app is doing a technical analysis
    BUSY_CC_WRITE,            // app is transmitting to ChipCard (busy status)
    BUSY_CC_READ,             // app is reading from ChipCard (busy status)
    CLIENT_MODE_ENABLED,      // client mode active (or not)
    CLIENT_MODE_PWD,          // password from user-defined entry (xml)
    CLIENT_MODE_INPUT_DEVICE, // input device used for client mode (i.e. keyboard or card reader)
    LANGUAGE,                 // current language
    PROMPTED_USER_PERMISSION_CHECK,       // user was already asked for the permission check; set false at startup
    ENABLE_PROTOCOL_COMPARISON,           // protocol comparison is enabled; true or false
    ACTIVE_SESSION_LOG_USE_HOURS_TIMEOUT, // session log timeout in hours (text, kept in isolated storage)
    CLIENT_MODE_STARTING,                 // client mode start (password dialog) is under way
    DB_LOCKED,                            // database is locked; true or false
    CARD_INSERTED,                        // a chipcard is inserted in the reader; true or false
    TECH_ANALYSIS_ENABLED,                // technical analysis is enabled; true or false
    CARD_TEST_IS_WRITABLE_TESTING,        // test flag: the card is writable; true or false
    SIMULATION_MODE,                      // simulation mode (no chipcard); true or false
    REQUEST_STOP_CC_HANDLER,              // the chipcard handler is asked to stop; true or false
    READ_PASSIVE_PAUSED,                  // passive card reading is paused; true or false
    PHYSICAL_TEST_SAVE_HIDE_CLIENT_ID,    // test results of cards with client ID 0 are refused; true or false
    OVERWRITE_PROGRAM,                    // a program already on the machine is overwritten without asking; true or false
  }
}
