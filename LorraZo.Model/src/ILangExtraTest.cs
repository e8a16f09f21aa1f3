using System;

namespace LorraZo.Model
{
  /// <summary>
  /// Abstraction to extra tests.
  /// </summary>
  public interface ILangExtraTest
  {
    /// <summary>
    /// Index ID.
    /// PK
    /// </summary>
    int ExtraTestID { get; set; }
    /// <summary>
    /// E.g. body height.
    /// Full name of item.
    /// </summary>
    string Name { get; set; }
  }
}
