/*
 * Strength protocol step keyed by ProtID, with two targets, a Series value and a pause.
 */
namespace LorraZo.Model
{
    public class ProtStrengthDef
    {
        public string ProtID { get; set; }
        public int Target1 { get; set; }
        public int Target2 { get; set; }
        public int Series { get; set; }
        public int Pause { get; set; }
    }
}
