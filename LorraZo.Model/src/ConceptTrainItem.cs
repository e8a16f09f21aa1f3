/*
 * Describes one exercise step of a concept training: its order, exercise, training stage, pause
 * and two flags. It keeps its strength, cardio and mill series in three sets that the constructor
 * creates, so AddSeries works at once. The three Enum properties convert the stored int and sbyte
 * fields through TrainingStage, TrainingClientAdjustment and TrainingTargetBasis on every access.
 * The raw fields therefore stay the stored values, and the enums are views of them.
 */
using System;
using System.Collections.Generic;

namespace LorraZo.Model
{
    public partial class ConceptTrainItem : ITrainingItem, INonActiveTrainingItem
    {
        public ConceptTrainItem()
        {
            this.concept_cardioserieses = new HashSet<ConceptCardioSerie>();
            this.concept_millserieses = new HashSet<ConceptMillSerie>();
            this.concept_strengthserieses = new HashSet<ConceptStrengthSerie>();
        }

        public int ConceptTrainItemID { get; set; }
        public int ConceptTrainingID { get; set; }
        public int SeqNr { get; set; }
        public int ExerciseID { get; set; }
        public int TrainingStageID { get; set; }
        public int Pause { get; set; }
        public sbyte ClientCanAdjust { get; set; }
        public sbyte UseTestResult { get; set; }
   
        /// <summary>
        /// Reads and writes ConceptTrainItemID, so both names always hold the same key.
        /// </summary>
        public int TrainingItemID { get { return ConceptTrainItemID; } set { ConceptTrainItemID = value; } }

        public virtual ICollection<ConceptCardioSerie> concept_cardioserieses { get; set; }
        public virtual ICollection<ConceptMillSerie> concept_millserieses { get; set; }
        public virtual ICollection<ConceptStrengthSerie> concept_strengthserieses { get; set; }
        public virtual ConceptTraining concept_trainings { get; set; }
        public virtual TrainingStage training_stage { get; set; }

        /// <summary>
        /// The three type checks run one after another and are independent. A series of none of
        /// these types, or null, is not added and no error is raised. Add runs on whatever
        /// collection the property holds at the time, including one that was assigned after
        /// construction.
        /// </summary>
        public void AddSeries(IFavSerie series)
        {
            if (series is ConceptStrengthSerie)
            {
                concept_strengthserieses.Add(series as ConceptStrengthSerie);
            }
            if (series is ConceptCardioSerie)
            {
                concept_cardioserieses.Add(series as ConceptCardioSerie);
            }
            if (series is ConceptMillSerie)
            {
                concept_millserieses.Add(series as ConceptMillSerie);
            }
        }

        #region Enums
        /// <summary>
        /// Assigning an enum value immediately replaces TrainingStageID with its converted number.
        /// </summary>
        public Enums.TrainStage TrainingStageIDEnum
        {
            get { return TrainingStage.Convert(TrainingStageID); }
            set { TrainingStageID = TrainingStage.Convert(value); }
        }
        public Enums.TrainingClientAdjustment ClientCanAdjustEnum
        {
            get { return TrainingClientAdjustment.Convert(ClientCanAdjust); }
            set { ClientCanAdjust = TrainingClientAdjustment.Convert(value); }
        }
        public Enums.TrainingTargetBasis UseTestResultEnum
        {
            get{ return TrainingTargetBasis.Convert(UseTestResult);}
            set{ UseTestResult = TrainingTargetBasis.Convert(value);}
        }
        #endregion
    }
}
