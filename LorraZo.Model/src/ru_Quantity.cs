/*
 * Holds the ru_ name and unit text for one quantity, keyed by its string QuantityID.
 */
using System.CodeDom.Compiler;

namespace LorraZo.Model
{
    public class ru_Quantity : ILangQuantity
    {

        #region Basic Attributes
        public string QuantityID { get; set; }
        public string Name { get; set; }
        public string Unit { get; set; }
        #endregion
    }
}
