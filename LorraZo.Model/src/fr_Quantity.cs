/*
 * French-language name and unit for one quantity, keyed by a string QuantityID and read through
 * ILangQuantity.
 */
using LorraZo.StringResource;

namespace LorraZo.Model
{
  /// <summary>
  /// Defines the quantities.
  /// Only for language French.
  /// Implements <see cref="ILangQuantity"/> abstraction.
  /// </summary>
  public class fr_Quantity : ILangQuantity
  {
    public string QuantityID { get; set; }
    public string Name { get; set; }
    public string Unit { get; set; }
  }
}
