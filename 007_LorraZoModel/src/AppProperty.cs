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
  }
}
