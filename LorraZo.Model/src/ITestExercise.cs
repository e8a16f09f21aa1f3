/*
 * Describes a test exercise: its machine, its names, its primary and secondary quantities given as
 * enum, as string and as entity, and a default value for each quantity.
 */
using LorraZo.StringResource;
using LorraZo.Common;

namespace LorraZo.Model
{
  /// <summary>
  /// Test exercise.
  /// </summary>
  public interface ITestExercise
  {
    Enums.QuantityID QuantityPrimaryEnum { get; set; }
    Enums.QuantityID QuantitySecondaryEnum { get; set; }
    int ExerciseID { get; set; }
    int MachineID { get; set; }
    string Name { get; set; }
    string ShortName { get; set; }
    string QuantityPrimary { get; set; }
    string QuantitySecondary { get; set; }
    int DefQuanPrimary { get; set; }  // default quantity
    int DefQuanSecondary { get; set; }  // default quantity
    Machine machine { get; set; }
    /// <summary>
    /// quantity pairs with the Primary members and quantity1 with the Secondary ones.
    /// </summary>
    Quantity quantity { get; set; }   // primary quantity
    Quantity quantity1 { get; set; }  // secondary quantity
  }
}
