/*
 * Links an ongoing test to one extra test through the pair of IDs.
 */
namespace LorraZo.Model
{
    public class OngoingTestExtratest
    {
        public int OngoingTestID { get; set; }
        public int ExtraTestID { get; set; }
        public virtual OngoingTest ongoingtest { get; set; }
    }
}
