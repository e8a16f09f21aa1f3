/*
 * Holds one numbered mill series of a quick-start item: its position within QuickstartID, two
 * targets and a target angle, linked back to its QuickstartTrainItem.
 */
namespace LorraZo.Model
{
    public class QuickstartMillSerie : IFavSerie
    {
        #region Basic Attributes
        public int QuickstartID { get; set; }
        public int SeqNr { get; set; }
        public int Target1 { get; set; }
        public int Target2 { get; set; }
        public int TargetAngle { get; set; }
        #endregion

        #region Navigation Properties
        public virtual QuickstartTrainItem quickstart_trainitems { get; set; }
        #endregion
    }
}
