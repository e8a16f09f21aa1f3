namespace LorraZo.Model
{
  /// <summary>
  /// All supported training/test device categories.
  /// </summary>
  public enum TypeDevice
  {
    /// <summary>
    /// Cardio machine.
    /// </summary>
    CARDIO = 0,
    /// <summary>
    /// Strength machine.
    /// </summary>
    STRENGTH,
    /// <summary>
    /// Allow user to select.
    /// Not applicable.
    /// </summary>
    FREE,
  }
}
