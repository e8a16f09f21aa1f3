/*
 * Holds two optional extra patient fields, each with an enabled flag and a label.
 */
namespace LorraZo.Model
{
    public class ExtraPatientFields
    {
        // Extra 1
        public bool Extra1Enable { get; set; }
        public string Extra1Name { get; set; }

        // Extra 2
        public bool Extra2Enable { get; set; }
        public string Extra2Name { get; set; }
    }
}
