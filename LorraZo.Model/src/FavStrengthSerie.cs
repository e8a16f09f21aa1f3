/*
 * One series of a favourite strength training item: sequence number, two targets and its item
 * link.
 */
namespace LorraZo.Model
{
    public class FavStrengthSerie : IFavSerie
    {
        public int FavTrainingItemID { get; set; }
        public int SeqNr { get; set; }
        public int Target1 { get; set; }
        public int Target2 { get; set; }
        public virtual FavTrainingItem fav_trainingitems { get; set; }
    }
    
}
