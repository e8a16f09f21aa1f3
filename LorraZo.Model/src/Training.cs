/*
 * A training plan under an indication that keeps its normal and motion training items in two sets,
 * along with order, state, remarks and a test flag.
 */
using System;
using System.Collections.Generic;

namespace LorraZo.Model
{
    public class Training : IFavTraining
    {
        #region IFavTraining's Members
        /// <summary>
        /// Puts the item in the set matching its runtime type; null and other ITrainingItem types
        /// are dropped silently. Both checks run, so an item of both types would join both sets.
        /// </summary>
        public void AddTrainingItem(ITrainingItem item)
        {
            if (item is TrainingItem)
            {
                training_items.Add(item as TrainingItem);
            }
            if (item is MotionTrainingItem)
            {
                motiontraining_items.Add(item as MotionTrainingItem);
            }
        }
        #endregion

        /// <summary>
        /// Both sets start empty, so AddTrainingItem works on a new instance.
        /// </summary>
        public Training()
        {
            this.motiontraining_items = new HashSet<MotionTrainingItem>();
            this.training_items = new HashSet<TrainingItem>();
        }
        public int TrainingID { get; set; }
        public int IndicationID { get; set; }
        public int SeqNr { get; set; }
        public System.DateTime CreationDate { get; set; }
        public sbyte FixedOrder { get; set; }
        public int ActivityStateID { get; set; }
        public string Name { get; set; }
        public string Remarks { get; set; }
        public sbyte TestDone { get; set; }
        public virtual ICollection<MotionTrainingItem> motiontraining_items { get; set; }
        public virtual ICollection<TrainingItem> training_items { get; set; }
        public virtual ActivityState activity_state { get; set; }
    }
}
