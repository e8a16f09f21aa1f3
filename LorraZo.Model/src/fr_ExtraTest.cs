/*
 * Holds a localized extra test name keyed by ExtraTestID.
 */
namespace LorraZo.Model
{
    public class fr_ExtraTest : ILangExtraTest
    {
        public int ExtraTestID { get; set; }
        public string Name { get; set; }
    }
}
