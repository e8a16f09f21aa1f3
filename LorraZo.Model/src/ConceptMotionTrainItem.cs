/*
 * Concept motion training item: one exercise step of a concept training with stage, pause,
 * client-adjust and test-result settings, SpeedMax, Autospeed and its own series. TrainingItemID
 * is another name for ConceptMotionTrainItemID. The three Enum properties read and write the raw
 * int and sbyte fields through the Convert methods of TrainingStage, TrainingClientAdjustment and
 * TrainingTargetBasis.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace LorraZo.Model
{
    public class ConceptMotionTrainItem : ITrainingItem, INonActiveTrainingItem, IMotionTrainingItem
    {
        /// <summary>
        /// Writing it changes ConceptMotionTrainItemID directly.
        /// </summary>
        public int TrainingItemID
        {
            get { return this.ConceptMotionTrainItemID; }
            set { this.ConceptMotionTrainItemID = value; }
        }

        public Enums.TrainStage TrainingStageIDEnum
        {
            get { return TrainingStage.Convert(this.TrainingStageID); }
            set { this.TrainingStageID = TrainingStage.Convert(value); }
        }

        public Enums.TrainingClientAdjustment ClientCanAdjustEnum
        {
            get { return TrainingClientAdjustment.Convert(this.ClientCanAdjust); }
            set { this.ClientCanAdjust = TrainingClientAdjustment.Convert(value); }
        }

        public Enums.TrainingTargetBasis UseTestResultEnum
        {
            get { return TrainingTargetBasis.Convert(this.UseTestResult); }
            set { this.UseTestResult = TrainingTargetBasis.Convert(value); }
        }


        /// <summary>
        /// Adds only ConceptMotionSerie; other types and null are ignored without error.
        /// </summary>
        public void AddSeries(IFavSerie series)
        {
            if (series is ConceptMotionSerie)
                this.concept_motionserieses.Add(series as ConceptMotionSerie);
        }

        /// <summary>
        /// Creates the empty series set before any AddSeries call.
        /// </summary>
        public ConceptMotionTrainItem()
        {
            this.concept_motionserieses = new HashSet<ConceptMotionSerie>();
        }
    
        public int ConceptMotionTrainItemID { get; set; }
        public int ConceptTrainingID { get; set; }
        public int SeqNr { get; set; }
        public int ExerciseID { get; set; }
        public int TrainingStageID { get; set; }
        public int Pause { get; set; }
        public sbyte ClientCanAdjust { get; set; }
        public sbyte UseTestResult { get; set; }
        public int SpeedMax { get; set; }
        public int Autospeed { get; set; }
    
        public virtual ICollection<ConceptMotionSerie> concept_motionserieses { get; set; }
        public virtual ConceptTraining concept_trainings { get; set; }
        public virtual TrainingStage training_stage { get; set; }
    }
}
