/*
 * Pairs a display name with a LanguageEnum value for one language choice in the settings; the
 * second constructor builds a new option by copying both properties from an existing one.
 */
using LorraZo.StringResource;

namespace LorraZo.Model
{
  /// <summary>
  /// Defines language option.
  /// Presented in settings of application.
  /// </summary>
  public class OptionLanguage
  {
    #region Constructors..............................................

    public OptionLanguage(string displayName, LanguageEnum value)
    {
      DisplayName = displayName;
      Value = value;
    }

    // copy constructor
    public OptionLanguage(OptionLanguage oldOption)
    {
      // oldOption must not be null, or this line throws a NullReferenceException; after copying,
      // the new option's properties can be changed without touching the old option.
      DisplayName = oldOption.DisplayName;
      Value = oldOption.Value;
    }

    #endregion .............................................. Constructors

    #region Public properties.........................................

    public string DisplayName {get; set;}

    public LanguageEnum Value { get; set; }

    #endregion ....................................... Public properties
  }
}
