/*
 * Favourite motion training item: one exercise step of a favourite training with stage, pause,
 * client-adjust and test-result settings, SpeedMax and Autospeed values, and its series.
 * TrainingItemID is an alias for FavMotionTrainingItemID. The three Enum properties read and write
 * the stored int and sbyte fields through the Convert methods of TrainingStage,
 * TrainingClientAdjustment and TrainingTargetBasis, so only the raw fields hold state.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace LorraZo.Model
{
    public class FavMotionTrainingItem : ITrainingItem, INonActiveTrainingItem, IMotionTrainingItem
    {
        /// <summary>
        /// The series set starts empty, so AddSeries works on a new item.
        /// </summary>
        public FavMotionTrainingItem()
        {
            this.fav_motionserieses = new HashSet<FavMotionSerie>();
        }
    
        public int FavMotionTrainingItemID { get; set; }
        public int FavTrainingID { get; set; }
        public int SeqNr { get; set; }
        public int ExerciseID { get; set; }
        public int TrainingStageID { get; set; }
        public int Pause { get; set; }
        public sbyte ClientCanAdjust { get; set; }
        public sbyte UseTestResult { get; set; }
        public int SpeedMax { get; set; }
        public int Autospeed { get; set; }
    
        public virtual ICollection<FavMotionSerie> fav_motionserieses { get; set; }
        public virtual FavTraining fav_trainings { get; set; }
        public virtual TrainingStage training_stage { get; set; }

        /// <summary>
        /// Gives every item kind the same ID name; writes go straight to FavMotionTrainingItemID.
        /// </summary>
        public int TrainingItemID
        {
            get { return this.FavMotionTrainingItemID; }
            set { this.FavMotionTrainingItemID = value; }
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
        /// Adds only FavMotionSerie instances; other series types and null fail the type test and
        /// are dropped without error.
        /// </summary>
        public void AddSeries(IFavSerie series)
        {
            if (series is FavMotionSerie)
                this.fav_motionserieses.Add(series as FavMotionSerie);
        }
    }
}
