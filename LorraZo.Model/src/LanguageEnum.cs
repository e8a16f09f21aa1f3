/*
 * Supported languages with fixed numbers 0 to 10; LanguageCode maps 0 to 7 to their code strings,
 * while ENGLISH_US, HUNGARIAN and ITALIAN have no code there and fall back to English.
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
    ENGLISH_US      = 8,
    HUNGARIAN       = 9,
    ITALIAN         = 10,
  }
}
