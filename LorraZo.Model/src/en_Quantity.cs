/*
 * English name and unit of one quantity, keyed by the string QuantityID.
 */
namespace LorraZo.Model
{
    public class en_Quantity : ILangQuantity
    {
        public string QuantityID { get; set; }
        public string Name { get; set; }
        public string Unit { get; set; }
    }
}
