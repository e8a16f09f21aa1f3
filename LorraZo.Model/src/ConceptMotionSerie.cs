/*
 * One series of a concept motion training item: sequence number, two targets, target angle and a
 * link back to its item.
 */
namespace LorraZo.Model
{
    public class ConceptMotionSerie : IFavSerie
    {
        public int ConceptMotionTrainItemID { get; set; }
        public int SeqNr { get; set; }
        public int Target1 { get; set; }
        public int Target2 { get; set; }
        public int TargetAngle { get; set; }
        public virtual ConceptMotionTrainItem concept_motiontrainitems { get; set; }
    }
}
