/*
 * Holds one series of a concept mill train item, with its order number, two targets and a target
 * angle, and is tied to that item by ConceptTrainItemID.
 */
namespace LorraZo.Model
{
    public partial class ConceptMillSerie : IFavSerie
    {
        public int ConceptTrainItemID { get; set; }
        public int SeqNr { get; set; }
        public int Target1 { get; set; }
        public int Target2 { get; set; }
        public int TargetAngle { get; set; }

        public virtual ConceptTrainItem concept_trainitems { get; set; }
    }
}
