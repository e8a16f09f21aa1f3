/*
 * Common shape of per-language quantity rows such as fr_Quantity.
 */
using LorraZo.StringResource;

namespace LorraZo.Model
{
  public interface ILangQuantity
  {
    string QuantityID { get; set; }
    string Name { get; set; }
    string Unit { get; set; }
  }
}
