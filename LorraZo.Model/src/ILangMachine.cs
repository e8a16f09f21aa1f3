using System;
using LorraZo.StringResource;

namespace LorraZo.Model
{
  /// <summary>
  /// Strength/cardio machine.
  /// </summary>
  public interface ILangMachine
  {
    /// <summary>
    /// Index ID.
    /// PK
    /// </summary>
    int MachineID { get; set; }
    /// <summary>
    /// E.g. Motion.
    /// Full name of item.
    /// </summary>
    string Name { get; set; }
  }
}
