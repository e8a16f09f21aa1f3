/*
 * One motion training step within a Training, holding its exercise, stage, pause, speed settings
 * and its motion series. The int and sbyte columns are the stored form. The ...Enum properties
 * convert to and from them through the matching helper classes. TrainingItemID renames
 * MotionTrainingItemID, so the item can be handled through the shared training item interfaces.
 */
using System;
using System.Collections.Generic;

namespace LorraZo.Model
{
    public class MotionTrainingItem : ITrainingItem, IActiveTrainingItem, IMotionTrainingItem
    {
        public int TrainingItemID
        {
            get { return MotionTrainingItemID; }
            set { MotionTrainingItemID = value; }
        }
        public Enums.TrainStage TrainingStageIDEnum
        {
            get { return LorraZo.Model.TrainingStage.Convert(TrainingStageID); }
            set { TrainingStageID = LorraZo.Model.TrainingStage.Convert(value); }
        }
        public Enums.TrainingClientAdjustment ClientCanAdjustEnum
        {
            get { return LorraZo.Model.TrainingClientAdjustment.Convert(ClientCanAdjust); }
            set { ClientCanAdjust = LorraZo.Model.TrainingClientAdjustment.Convert(value); }
        }
        public Enums.TrainingTargetBasis UseTestResultEnum
        {
            get { return TrainingTargetBasis.Convert(UseTestResult); }
            set { UseTestResult = TrainingTargetBasis.Convert(value); }
        }
        /// <summary>
        /// Adds only MotionSerie objects to motion_serieses; other series types and null fail the
        /// check and are ignored. The constructor fills the set, but if motion_serieses is later
        /// set to null, adding a MotionSerie throws NullReferenceException.
        /// </summary>
        public void AddSeries(IFavSerie series)
        {
            if (series is MotionSerie)
            {
                motion_serieses.Add(series as MotionSerie);
            }
        }

        public MotionTrainingItem()
        {
            this.motion_serieses = new HashSet<MotionSerie>();
        }
        public int MotionTrainingItemID { get; set; }
        public int TrainingID { get; set; }
        public int SeqNr { get; set; }
        public int ExerciseID { get; set; }
        public int TrainingStageID { get; set; }
        public int Pause { get; set; }
        public sbyte ClientCanAdjust { get; set; }
        public sbyte UseTestResult { get; set; }
        /// <summary>
        /// This TestResult is a plain int, not the TestResult entity.
        /// </summary>
        public int TestResult { get; set; }
        public int ActivityStateID { get; set; }
        public int SpeedMax { get; set; }
        public int Autospeed { get; set; }
        public virtual ICollection<MotionSerie> motion_serieses { get; set; }
        public virtual Training training { get; set; }
        public virtual TrainingStage training_stage { get; set; }
        public virtual ActivityState activity_state { get; set; }
    }
}
