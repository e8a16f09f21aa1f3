/*
 * Groups cardio machines into bikes and step machines, with NOGROUP as the zero default.
 */
namespace LorraZo.Model
{
  /// <summary>
  /// Supported groups of cardio machines.
  /// </summary>
  public enum JalroRoMachineGroup
  {
    NOGROUP = 0,
    FIETSGROUP,       // stationary bikes
    STAPGROUP,        // step machines (cruiser, crossbow, stepper etc)
  }
}
