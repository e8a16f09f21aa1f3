/*
 * Supported languages with fixed numbers 0 to 7; LanguageCode maps each one to its code string.
 */
namespace LorraZo.Model
{
  /// <summary>
  /// Used for UI selection of language.
  /// </summary>
  public enum LanguageEnum
  {
    ENGLISH         = 0,
    DUTCH           = 1,
    FRENCH          = 2,
    SPANISH         = 3,
    GERMAN          = 4,
    HEBREW          = 5,
    CHINESE         = 6,
    RUSSIAN         = 7,
  }
}
