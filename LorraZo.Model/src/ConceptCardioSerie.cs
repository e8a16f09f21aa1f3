/*
 * One series of a concept training item: sequence number, two targets and its item link.
 */
namespace LorraZo.Model
{
    public class ConceptCardioSerie : IFavSerie
    {
        public int ConceptTrainItemID { get; set; }
        public int SeqNr { get; set; }
        public int Target1 { get; set; }
        public int Target2 { get; set; }
        public virtual ConceptTrainItem concept_trainitems { get; set; }
    }
}
