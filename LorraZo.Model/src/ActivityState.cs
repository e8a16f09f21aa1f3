/*
 * Activity state lookup row linked to motion training items, training items and trainings. It also
 * has static maps between the enum and the stored integer ID. Both maps fall back to the first
 * state on unmatched input.
 */
using System;
using System.Collections.Generic;

namespace LorraZo.Model
{
    public class ActivityState
    {
        public ActivityState()
        {
            this.motiontraining_items = new HashSet<MotionTrainingItem>();
            this.training_items = new HashSet<TrainingItem>();
            this.trainings = new HashSet<Training>();
        }
    
        public int ActivityStateID { get; set; }
        public string Name { get; set; }
        public virtual ICollection<MotionTrainingItem> motiontraining_items { get; set; }
        public virtual ICollection<TrainingItem> training_items { get; set; }
        public virtual ICollection<Training> trainings { get; set; }

        /// <summary>
        /// Maps Initial to 1, Written to 2, Started to 3 and Done to 4; any enum value outside
        /// these four, for example one cast from 9, also returns 1.
        /// </summary>
        public static int Convert(Enums.ActivityState input)
        {
            switch (input)
            {
                case Enums.ActivityState.Initial: { return 1; }
                case Enums.ActivityState.Written: { return 2; }
                case Enums.ActivityState.Started: { return 3; }
                case Enums.ActivityState.Done: { return 4; }
            };

            return 1;
        }
        /// <summary>
        /// Reverse map; an ID such as 0 or 5 returns Initial, so bad data never throws here.
        /// </summary>
        public static Enums.ActivityState Convert(int input)
        {

            switch (input)
            {
                case 1: { return Enums.ActivityState.Initial; }
                case 2: { return Enums.ActivityState.Written; }
                case 3: { return Enums.ActivityState.Started; }
                case 4: { return Enums.ActivityState.Done; }
            };

            return Enums.ActivityState.Initial;
        }
    }
}
