/*
 * Records one strength series of a training item: its order, two targets, the resistance, duration
 * and repetitions, and the sbyte flags Done and NewData. TrainingItemID ties it to its item.
 */
namespace LorraZo.Model
{
    public partial class StrengthSerie : IFavSerie
    {
        public int StrengthSeriesID { get; set; }
        public int TrainingItemID { get; set; }
        public int SeqNr { get; set; }
        public int Target1 { get; set; }
        public int Target2 { get; set; }
        public int Resistance { get; set; }
        public int Duration { get; set; }
        public int Reps { get; set; }
        public sbyte Done { get; set; }
        public sbyte NewData { get; set; }
        public virtual TrainingItem training_items { get; set; }
    }
}
