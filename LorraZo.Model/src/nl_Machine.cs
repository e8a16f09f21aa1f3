/*
 * Dutch-language machine name row keyed by MachineID, read through ILangMachine like the other
 * language variants such as fr_Machine.
 */
using LorraZo.StringResource;

namespace LorraZo.Model
{
  /// <summary>
  /// Defines the strength/cardio machines.
  /// Only for language Dutch.
  /// Implements <see cref="ILangMachine"/> abstraction.
  /// </summary>
  public class nl_Machine  : ILangMachine
  {
    // PK
    public int MachineID { get; set; }
    public string Name { get; set; }
  }
}
