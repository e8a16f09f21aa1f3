/*
 * Holds one machine's limits for one quantity: its minimum, maximum, step and precision.
 * QuantityIDEnum converts the stored code string through QuantityIDConversion on every access.
 */
namespace LorraZo.Model
{
    public partial class MachineQuantity
    {
        public int MachineID { get; set; }
        public string QuantityID { get; set; }
        public int MinVal { get; set; }
        public int MaxVal { get; set; }
        public int Step { get; set; }
        public int Prec { get; set; }
    
        public virtual Machine machine { get; set; }
        public virtual Quantity quantity { get; set; }

        public Enums.QuantityID QuantityIDEnum
        {
            get { return QuantityIDConversion.Convert(QuantityID); }
            set { QuantityID = QuantityIDConversion.Convert(value); }
        }
    }
}
