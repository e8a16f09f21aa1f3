/*
 * One series of a training item, carrying targets, load and measured values, ordered by SeqNr and
 * linked to its TrainingItem through TrainingItemID and training_items.
 */
namespace LorraZo.Model
{
    public class CardioSerie : IFavSerie
    {
        public int CardioSeriesID { get; set; }
        public int TrainingItemID { get; set; }
        public int SeqNr { get; set; }
        public int Target1 { get; set; }
        public int Target2 { get; set; }
        public int HR { get; set; }
        public int Torque { get; set; }
        public int PowerW { get; set; }
        public int Duration { get; set; }
        public int Work { get; set; }
        public int Distance { get; set; }
        public int HRMeasure { get; set; }
        public int Speed1 { get; set; }
        public int Speed2 { get; set; }
        /// <summary>
        /// Done and NewData are sbyte flags, not bool.
        /// </summary>
        public sbyte Done { get; set; }
        public sbyte NewData { get; set; }
        public virtual TrainingItem training_items { get; set; }
    }
}
