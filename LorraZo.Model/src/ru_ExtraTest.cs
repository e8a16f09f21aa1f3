/*
 * Holds the ru_ display name of one extra test, keyed by its integer ExtraTestID.
 */
using System.CodeDom.Compiler;

namespace LorraZo.Model
{
    public class ru_ExtraTest : ILangExtraTest
    {
        #region Basic Attributes
        public int ExtraTestID { get; set; }
        public string Name { get; set; }
        #endregion
    }
}
