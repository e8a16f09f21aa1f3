/*
 * Represents one training stage record with its name and the six kinds of training item that
 * belong to it, and maps between the TrainStage enum and the integer stage ids held in
 * TrainingStageID fields. The two Convert overloads are inverses for ids 1 to 3. Anything outside
 * that range falls back to TRAIN_POWER, whose id is 2. Other classes, such as FavTrainingItem,
 * route their enum-typed stage properties through these methods.
 */
using System.Collections.Generic;
using System;

namespace LorraZo.Model
{
    public class TrainingStage
    {
        /// <summary>
        /// Every collection starts as an empty HashSet, so a new stage can take items with Add
        /// before it is ever loaded.
        /// </summary>
        public TrainingStage()
        {
            this.concept_motiontrainitems = new HashSet<ConceptMotionTrainItem>();
            this.concept_trainitems = new HashSet<ConceptTrainItem>();
            this.fav_motiontrainingitems = new HashSet<FavMotionTrainingItem>();
            this.fav_trainingitems = new HashSet<FavTrainingItem>();
            this.motiontraining_items = new HashSet<MotionTrainingItem>();
            this.training_items = new HashSet<TrainingItem>();
        }

        public int TrainingStageID { get; set; }
        public string Name { get; set; }

        public virtual ICollection<ConceptMotionTrainItem> concept_motiontrainitems { get; set; }
        public virtual ICollection<ConceptTrainItem> concept_trainitems { get; set; }
        public virtual ICollection<FavMotionTrainingItem> fav_motiontrainingitems { get; set; }
        public virtual ICollection<FavTrainingItem> fav_trainingitems { get; set; }
        public virtual ICollection<MotionTrainingItem> motiontraining_items { get; set; }
        public virtual ICollection<TrainingItem> training_items { get; set; }

        #region Useful Methods
        /// <summary>
        /// Unknown enum values map to 2, so the result is always 1, 2 or 3.
        /// </summary>
        public static int Convert(LorraZo.Model.Enums.TrainStage input)
        {
            switch (input)
            {
                case LorraZo.Model.Enums.TrainStage.WARMING_UP:
                    return 1;
                case LorraZo.Model.Enums.TrainStage.TRAIN_POWER:
                    return 2;
                case LorraZo.Model.Enums.TrainStage.COOLING_DOWN:
                    return 3;
                default:
                    return 2;
            }
        }

        /// <summary>
        /// Example: 3 gives COOLING_DOWN, while 0 or 7 give TRAIN_POWER, the same result as 2.
        /// </summary>
        public static LorraZo.Model.Enums.TrainStage Convert(int input)
        {
            switch (input)
            {
                case 1:
                    return LorraZo.Model.Enums.TrainStage.WARMING_UP;
                case 2:
                    return LorraZo.Model.Enums.TrainStage.TRAIN_POWER;
                case 3:
                    return LorraZo.Model.Enums.TrainStage.COOLING_DOWN;
                default:
                    return LorraZo.Model.Enums.TrainStage.TRAIN_POWER;
            }
        }
        #endregion
    }
}
