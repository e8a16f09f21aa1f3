/*
 * Keys for system-wide settings: an image path, icon and logo directories, and the log file path.
 * The values follow declaration order, starting with IMAGE_PATH at 0.
 */
using LorraZo.StringResource;

namespace LorraZo.Model
{
  /// <summary>
  /// All custom settings strings are converted to enum before using.
  /// Defines the system settings parameters for the <see cref="SystemSettingsViewModel"/>
  /// configuration.
  /// Keyword: AdvSettingsValueEnum.
  /// </summary>
  public enum SystemSettingEnum
  {
    IMAGE_PATH = 0,

    COMPANY_LOGO_DIR,   // where company logo is saved in chipcard
    MACHINE_ICON_DIR,   // where machine icons are
    EXERCISE_ICON_DIR,  // where exercise icons are
    CARDIO_TEST_ICON_DIR, // icon dir for cardio tests

    LOG_FILE_PATH,        // where log file is saved
  }
}
