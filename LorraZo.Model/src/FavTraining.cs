/*
 * A saved favourite training that keeps normal and motion training items in two separate sets and
 * exposes them through IFavTraining.
 */
using System;
using System.Collections.Generic;

namespace LorraZo.Model
{
    public class FavTraining : IFavTraining
    {
        public FavTraining()
        {
            this.fav_motiontrainingitems = new HashSet<FavMotionTrainingItem>();
            this.fav_trainingitems = new HashSet<FavTrainingItem>();
        }

        public int FavTrainingID { get; set; }
        public string Name { get; set; }
        public sbyte FixedOrder { get; set; }
        public System.DateTime CreationDate { get; set; }
        public virtual ICollection<FavMotionTrainingItem> fav_motiontrainingitems { get; set; }
        public virtual ICollection<FavTrainingItem> fav_trainingitems { get; set; }

        #region IFavTraining's Members
        /// <summary>
        /// TrainingID is an alias for FavTrainingID.
        /// </summary>
        public int TrainingID
        {
            get { return FavTrainingID; }
            set { FavTrainingID = value; }
        }

        /// <summary>
        /// Sorts an item into the set matching its runtime type; null and any other ITrainingItem
        /// type fail both checks and are dropped without notice. Both checks run, so an object of
        /// both types would land in both sets.
        /// </summary>
        public void AddTrainingItem(ITrainingItem item)
        {
            if (item is FavTrainingItem)
            {
                this.fav_trainingitems.Add(item as FavTrainingItem);
            }
            if (item is FavMotionTrainingItem)
            {
                this.fav_motiontrainingitems.Add(item as FavMotionTrainingItem);
            }
        }
        #endregion
    }
}
