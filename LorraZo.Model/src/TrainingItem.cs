/*
 * Active training item: one exercise step of a training with stage, pause, client-adjust and
 * test-result settings, an activity state, and three series sets for strength, cardio and mill
 * series. The Enum properties convert the stored TrainingStageID, ClientCanAdjust and
 * UseTestResult fields through the matching static Convert methods, so those raw fields are the
 * only state. AddSeries lets callers hold any IFavSerie and have it routed to the right set by its
 * runtime type.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace LorraZo.Model
{
    public class TrainingItem : ITrainingItem, IActiveTrainingItem
    {
        /// <summary>
        /// All three series sets start empty rather than null.
        /// </summary>
        public TrainingItem()
        {
            this.cardio_serieses = new HashSet<CardioSerie>();
            this.mill_serieses = new HashSet<MillSerie>();
            this.strength_serieses = new HashSet<StrengthSerie>();
        }
    
        public int TrainingItemID { get; set; }
        public int TrainingID { get; set; }
        public int SeqNr { get; set; }
        public int ExerciseID { get; set; }
        public int TrainingStageID { get; set; }
        public int Pause { get; set; }
        public sbyte ClientCanAdjust { get; set; }
        public sbyte UseTestResult { get; set; }
        public int TestResult { get; set; }
        public int ActivityStateID { get; set; }
        public virtual ICollection<CardioSerie> cardio_serieses { get; set; }
        public virtual ICollection<MillSerie> mill_serieses { get; set; }
        public virtual ICollection<StrengthSerie> strength_serieses { get; set; }
        public virtual Training training { get; set; }
        public virtual TrainingStage training_stage { get; set; }
        public virtual ActivityState activity_state { get; set; }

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
        /// Each type test is separate, so a series joins every set whose type it matches. An
        /// IFavSerie of any other type, or null, is dropped silently.
        /// </summary>
        public void AddSeries(IFavSerie series)
        {
            if (series is StrengthSerie)
                this.strength_serieses.Add(series as StrengthSerie);
            if (series is CardioSerie)
                this.cardio_serieses.Add(series as CardioSerie);
            if (series is MillSerie)
                this.mill_serieses.Add(series as MillSerie);

        }


    }
}
