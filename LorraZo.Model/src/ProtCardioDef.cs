/*
 * Holds the default two targets, series count and pause for the cardio protocol named by ProtID.
 */
namespace LorraZo.Model
{
    public class ProtCardioDef
    {
        #region Basic Attributes
        public string ProtID { get; set; }
        public int Target1 { get; set; }
        public int Target2 { get; set; }
        public int Series { get; set; }
        public int Pause { get; set; }
        #endregion
    }
}
