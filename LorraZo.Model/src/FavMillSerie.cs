/*
 * Holds one mill series of a FavTrainingItem, with its order number, two targets and a target
 * angle, and is tied to that item by FavTrainingItemID.
 */
namespace LorraZo.Model
{
    public partial class FavMillSerie : IFavSerie
    {
        public int FavTrainingItemID { get; set; }
        public int SeqNr { get; set; }
        public int Target1 { get; set; }
        public int Target2 { get; set; }
        public int TargetAngle { get; set; }

        public virtual FavTrainingItem fav_trainingitems { get; set; }
    }
}
