/*
 * Holds the zh_ name and unit text for one quantity, keyed by its string QuantityID.
 */
using System.CodeDom.Compiler;

namespace LorraZo.Model
{
    public class zh_Quantity : ILangQuantity
    {

        #region Basic Attributes
        public string QuantityID { get; set; }
        public string Name { get; set; }
        public string Unit { get; set; }
        #endregion
    }
}
