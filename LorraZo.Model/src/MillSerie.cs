/*
 * One series row of an active training item: its targets and target angle, the recorded angle,
 * speed, duration, work, distance and heart rate, and sbyte Done and NewData flags.
 */
namespace LorraZo.Model
{
    public class MillSerie : IFavSerie
    {
        public int MillSeriesID { get; set; }
        public int TrainingItemID { get; set; }
        public int SeqNr { get; set; }
        public int Target1 { get; set; }
        public int Target2 { get; set; }
        public int TargetAngle { get; set; }
        public int Angle { get; set; }
        public int Speed { get; set; }
        public int Duration { get; set; }
        public int Work { get; set; }
        public int Distance { get; set; }
        public int HRMeasure { get; set; }
        public sbyte Done { get; set; }
        public sbyte NewData { get; set; }
        public virtual TrainingItem training_items { get; set; }
    }
}
