/*
 * Holds a localized quantity name and unit, keyed by string QuantityID.
 */
namespace LorraZo.Model
{
    public class de_Quantity : ILangQuantity
    {
        public string QuantityID { get; set; }
        public string Name { get; set; }
        public string Unit { get; set; }
    }
}
