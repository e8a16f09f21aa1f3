/*
 * Row for one non-physical test, with a name, an optional unit and two sbyte flags.
 */
using LorraZo.StringResource;

namespace LorraZo.Model
{
  /// <summary>
  /// Defines an extra, non-physical test.
  /// </summary>
  public class ExtraTest
  {
    #region Properties................................................
    public int ExtraTestID { get; set; }        // PK
    public string Name { get; set; }
    /// <summary>
    /// No unit is required, but present anyway for consistency with cardio tests.
    /// </summary>
    public string Unit { get; set; }
    /// <summary>
    /// InGym and CanDelete are stored as sbyte rather than bool, so callers read them as numbers
    /// and not as true or false.
    /// </summary>
    public sbyte InGym { get; set; }        // can be done in the gym
    /// <summary>
    /// Whether or not this item can be deleted by user.
    /// </summary>
    public sbyte CanDelete { get; set; }  // the system extra tests cannot be deleted by user

    #endregion ........................................... Properties
  }
}
