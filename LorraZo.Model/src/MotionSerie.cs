/*
 * One series of a motion training item, with target values, target angle and measured speed,
 * distance, work and heart rate figures, ordered by SeqNr. It belongs to its MotionTrainingItem
 * through MotionTrainingItemID and motiontraining_items, and is the only series type that
 * MotionTrainingItem.AddSeries accepts.
 */
namespace LorraZo.Model
{
    public class MotionSerie : IFavSerie
    {
        public int MotionSeriesID { get; set; }
        public int MotionTrainingItemID { get; set; }
        public int SeqNr { get; set; }
        public int Target1 { get; set; }
        public int Target2 { get; set; }
        public int TargetAngle { get; set; }
        public int Angle { get; set; }
        public int Speed { get; set; }
        public int Duration { get; set; }
        public int Distance { get; set; }
        public int Work { get; set; }
        public int MET { get; set; }
        public int PowerW { get; set; }
        public int VO2 { get; set; }
        public int HRMeasure { get; set; }
        public int HRMin { get; set; }
        public int HRMax { get; set; }
        public int HRAvg { get; set; }
        public sbyte Done { get; set; }
        public sbyte NewData { get; set; }
        public virtual MotionTrainingItem motiontraining_items { get; set; }
    }
}
