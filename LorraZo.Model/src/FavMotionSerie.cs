/*
 * One series of a favourite motion training item: sequence number, two targets, target angle and a
 * link back to its item.
 */
namespace LorraZo.Model
{
    public class FavMotionSerie : IFavSerie
    {
        public int FavMotionTrainingItemID { get; set; }
        public int SeqNr { get; set; }
        public int Target1 { get; set; }
        public int Target2 { get; set; }
        public int TargetAngle { get; set; }
        public virtual FavMotionTrainingItem fav_motiontrainingitems { get; set; }
    }
}
