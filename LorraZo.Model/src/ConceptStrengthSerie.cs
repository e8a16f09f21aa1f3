/*
 * A strength series of a ConceptTrainItem with two targets and an order number, but no ID of its
 * own.
 */
namespace LorraZo.Model
{
    public class ConceptStrengthSerie : IFavSerie
    {
        public int ConceptTrainItemID { get; set; }
        public int SeqNr { get; set; }
        public int Target1 { get; set; }
        public int Target2 { get; set; }
        public virtual ConceptTrainItem concept_trainitems { get; set; }
    }
}
