/*
 * Stores one step of a saved favourite training: which exercise, in which stage and position, the
 * pause after it, and its strength, cardio and mill series. The raw int and sbyte columns are
 * exposed again as enums through static Convert methods on TrainingStage, TrainingClientAdjustment
 * and TrainingTargetBasis. Callers can therefore read and write either form, and both stay in
 * step. AddSeries sorts a series object into the collection that matches its concrete type.
 */
using System.Collections.Generic;
using System;
using System.Text;

namespace LorraZo.Model
{
    public class FavTrainingItem : ITrainingItem, INonActiveTrainingItem
    {
        /// <summary>
        /// The series sets start empty so AddSeries can add to them on a new item.
        /// </summary>
        public FavTrainingItem()
        {
            this.fav_cardioserieses = new HashSet<FavCardioSerie>();
            this.fav_millserieses = new HashSet<FavMillSerie>();
            this.fav_strengthserieses = new HashSet<FavStrengthSerie>();
        }

        #region Basic Attributes
        public int FavTrainingItemID { get; set; }

        public int FavTrainingID { get; set; }
        public int SeqNr { get; set; }
        public int ExerciseID { get; set; }
        public int TrainingStageID { get; set; }
        public int Pause { get; set; }
        public sbyte ClientCanAdjust { get; set; }
        public sbyte UseTestResult { get; set; }
        #endregion

        /// <summary>
        /// Aliases FavTrainingItemID, so code working through ITrainingItem reads and writes the
        /// same key.
        /// </summary>
        public int TrainingItemID { get { return this.FavTrainingItemID; } set { this.FavTrainingItemID = value; } }

        #region Navigation Properties
        public virtual ICollection<FavCardioSerie> fav_cardioserieses { get; set; }
        public virtual ICollection<FavMillSerie> fav_millserieses { get; set; }
        public virtual ICollection<FavStrengthSerie> fav_strengthserieses { get; set; }
        public virtual FavTraining fav_trainings { get; set; }

        public virtual TrainingStage training_stage { get; set; }
        #endregion

        #region Useful Methods
        public LorraZo.Model.Enums.TrainStage TrainingStageIDEnum
        {
            // A stored stage id of 5, for instance, reads back as TRAIN_POWER, because
            // TrainingStage.Convert maps unknown ids to that stage.
            get { return LorraZo.Model.TrainingStage.Convert(this.TrainingStageID); }
            set { this.TrainingStageID = LorraZo.Model.TrainingStage.Convert(value); }
        }

        public LorraZo.Model.Enums.TrainingClientAdjustment ClientCanAdjustEnum
        {
            get { return LorraZo.Model.TrainingClientAdjustment.Convert(this.ClientCanAdjust); }
            set { this.ClientCanAdjust = LorraZo.Model.TrainingClientAdjustment.Convert(value); }
        }

        public LorraZo.Model.Enums.TrainingTargetBasis UseTestResultEnum
        {
            get { return LorraZo.Model.TrainingTargetBasis.Convert(this.UseTestResult); }
            set { this.UseTestResult = LorraZo.Model.TrainingTargetBasis.Convert(value); }
        }

        /// <summary>
        /// Each check is separate and uses a type test, so a null or a series of any other
        /// IFavSerie type, such as QuickstartMillSerie, is silently not added anywhere.
        /// </summary>
        public void AddSeries(IFavSerie series)
        {
            if (series as FavStrengthSerie != null)
            {
                this.fav_strengthserieses.Add(series as FavStrengthSerie);
            }
            if (series as FavCardioSerie != null)
            {
                this.fav_cardioserieses.Add(series as FavCardioSerie);
            }
            if (series as FavMillSerie != null)
            {
                this.fav_millserieses.Add(series as FavMillSerie);
            }
        }
        #endregion
    }
}
