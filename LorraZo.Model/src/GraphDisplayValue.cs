/*
 * Pairs a value of any type with the quantity it measures.
 */
namespace LorraZo.Model
{
    public class GraphDisplayValue<T> : IGraphDisplayValue
    {
        public Enums.QuantityID Quantity { get; set; }
        public T Value { get; set; }
    }
}
