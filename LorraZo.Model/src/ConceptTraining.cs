/*
 * Keeps one patient's concept training plan and collects its items in two sets, one for plain
 * train items and one for motion train items. The constructor creates both sets, so
 * AddTrainingItem can add to them straight away. TrainingID reads and writes ConceptTrainingID, so
 * both names always hold the same key.
 */
using System;
using System.Collections.Generic;

namespace LorraZo.Model
{

    public partial class ConceptTraining
    {
        public ConceptTraining()
        {
            this.concept_motiontrainitems = new HashSet<ConceptMotionTrainItem>();
            this.concept_trainitems = new HashSet<ConceptTrainItem>();
        }

        public int ConceptTrainingID { get; set; }
        public int PatientID { get; set; }
        public string Name { get; set; }
        public sbyte FixedOrder { get; set; }
        public System.DateTime CreationDate { get; set; }

        public int TrainingID
        {
            get
            {
                return ConceptTrainingID;
            }
            set
            {
                ConceptTrainingID = value;
            }
        }

        /// <summary>
        /// Sorts the item into a set by its concrete type. An item of neither type, or null, passes
        /// both checks as false and is not added, and no error is raised.
        /// </summary>
        public void AddTrainingItem(ITrainingItem item)
        {
            if (item is ConceptTrainItem)
            {
                concept_trainitems.Add(item as ConceptTrainItem);
            }
            if (item is ConceptMotionTrainItem)
            {
                concept_motiontrainitems.Add(item as ConceptMotionTrainItem);
            }
        }

        public virtual ICollection<ConceptMotionTrainItem> concept_motiontrainitems { get; set; }
        public virtual ICollection<ConceptTrainItem> concept_trainitems { get; set; }
        public virtual Patient patient { get; set; }
    }
}
