/*
 * French-language machine name row keyed by MachineID, read through ILangMachine so callers need
 * not know the language.
 */
using LorraZo.StringResource;

namespace LorraZo.Model
{
  /// <summary>
  /// Defines the strength/cardio machines.
  /// Only for language French.
  /// Implements <see cref="ILangMachine"/> abstraction.
  /// </summary>
  public class fr_Machine  : ILangMachine
  {
    // PK
    public int MachineID { get; set; }
    public string Name { get; set; }
  }
}
