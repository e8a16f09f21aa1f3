/*
 * Holds an extra test's name in one language, keyed by ExtraTestID.
 */
namespace LorraZo.Model
{
    public partial class zh_ExtraTest : ILangExtraTest
    {
        public int ExtraTestID { get; set; }
        public string Name { get; set; }
    }
}
