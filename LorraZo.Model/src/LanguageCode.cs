/*
 * Maps LanguageEnum values to language code strings and back again; both directions fall back to
 * English for anything they don't recognise.
 */
using LorraZo.StringResource;

namespace LorraZo.Model
{
  /// <summary>
  /// This is used to combine LanguageEnum and language code string.
  /// E.g. English is of type LanguageEnum (db, option) and "en" in reverse xml etc.
  /// </summary>
  public class LanguageCode
  {
    public const string DEFAULT_LANG_CODE = "en";                                     // main language codes used in program & metadata
    public const LanguageEnum DEFAULT_LANG = LanguageEnum.ENGLISH;                    // initial language

    /// <summary>
    /// Example: FRENCH gives "fr", while a value outside the enum such as (LanguageEnum)9 reaches
    /// default and gives "en".
    /// </summary>
    public static string Convert(LanguageEnum input)
    {
      switch (input)
      {
        case LanguageEnum.ENGLISH:
          return DEFAULT_LANG_CODE;
        case LanguageEnum.DUTCH:
          return "nl";
        case LanguageEnum.FRENCH:
          return "fr";
        case LanguageEnum.SPANISH:
          return "es";
        case LanguageEnum.GERMAN:
          return "de";
        case LanguageEnum.HEBREW:
          // Hebrew is the only code that carries a region, so the reverse lookup needs the full
          // "he-IL"; a plain "he" converts back to ENGLISH.
          return "he-IL";
        case LanguageEnum.CHINESE:
          return "zh";
        case LanguageEnum.RUSSIAN:
          return "ru";
        default:
          return DEFAULT_LANG_CODE;
      }
    }

    /// <summary>
    /// Matching is exact and case-sensitive. "fr" gives FRENCH, but "FR", "fr-FR" or null all fall
    /// to default and give ENGLISH.
    /// </summary>
    public static LanguageEnum Convert(string input)
    {
      switch (input)
      {
        case DEFAULT_LANG_CODE:
          return LanguageEnum.ENGLISH;
        case "nl":
          return LanguageEnum.DUTCH;
        case "fr":
          return LanguageEnum.FRENCH;
        case "es":
          return LanguageEnum.SPANISH;
        case "de":
          return LanguageEnum.GERMAN;
        case "he-IL":
          return LanguageEnum.HEBREW;
        case "zh":
          return LanguageEnum.CHINESE;
        case "ru":
          return LanguageEnum.RUSSIAN;
        default:
          return LanguageEnum.ENGLISH;
      }
    }
  }
}
