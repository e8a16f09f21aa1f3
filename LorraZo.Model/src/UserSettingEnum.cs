/*
 * Keys for user settings: company contact details and logo, two optional extra fields that each
 * have an enable key and a name key, the energy unit, date format, language and backup directory.
 */
using LorraZo.StringResource;

namespace LorraZo.Model
{
  /// <summary>
  /// All custom settings strings are converted to enum before using.
  /// Defines the user settings parameters for the <see cref="SystemSettingsViewModel"/>
  /// configuration.
  /// Keyword: AdvSettingsValueEnum.
  /// </summary>
  public enum UserSettingEnum
  {
    COMPANY_NAME,

    COMPANY_STREET,
    COMPANY_POSTCODE,
    COMPANY_CITY,
    COMPANY_COUNTRY,
    COMPANY_EMAIL,
    COMPANY_TEL_NO,
    COMPANY_LOGO,

    EXTRA1_ENABLE,
    EXTRA1_NAME,

    EXTRA2_ENABLE,
    EXTRA2_NAME,

    UNIT_ENERGY,    // eg, kcal or kJ
    DT_FORMAT,      // eg, dd/mm/yyyy
    LANGUAGE,      // all supported languages
    DB_BACKUP_DIR, // DB backup directory (user config)
  }
}
