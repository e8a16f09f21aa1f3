/*
 * One series of a quickstart training item with a sequence number, two targets and its item link.
 */
namespace LorraZo.Model
{
    public class QuickstartStrengthSerie : IFavSerie
    {
        public int QuickstartID { get; set; }
        public int SeqNr { get; set; }
        public int Target1 { get; set; }
        public int Target2 { get; set; }
        public virtual QuickstartTrainItem quickstart_trainitems { get; set; }
    }
}
