namespace LorraZo.Model
{
  /// <summary>
  /// Abstraction to template tests.
  /// </summary>
  public interface ILangTemplateTest
  {
    /// <summary>
    /// Up to 5 chars.
    /// For controlling of code flow.
    /// </summary>
    string Code { get; set; }
    /// <summary>
    /// Up to 20 chars.
    /// For display on UI.
    /// </summary>
    string Name { get; set; }
  }
}
