/*
 * Saved favourite test with a name, a creation date and two link sets: exercises and extra tests.
 * TestID and TestDate are aliases for FavTestID and CreationDate, so the record fits
 * IPhysicalTest. The Add methods create link objects that carry only the chosen ID.
 */
using System;
using System.Collections.Generic;

namespace LorraZo.Model
{
    public class FavTest : IPhysicalTest
    {
        /// <summary>
        /// Reading or writing TestID reads or changes FavTestID itself.
        /// </summary>
        public int TestID
        {
            get { return this.FavTestID; }
            set { this.FavTestID = value; }
        }
        public DateTime TestDate
        {
            get { return CreationDate; }
            set { CreationDate = value; }
        }

        /// <summary>
        /// Each call makes a new link object with FavTestID left at 0.
        /// </summary>
        public void AddExerciseID(int exerID)
        {
            this.favtest_exercises.Add(new FavTestExercise{ ExerciseID = exerID});

        }

        public void AddExtraTestID(int extraID)
        {
            this.favtest_extratests.Add(new FavTestExtraTest { ExtraTestID = extraID});
        }

        public void ClearAllExercises()
        {
            this.favtest_exercises.Clear();
        }

        public void ClearAllExtraTests()
        {
            this.favtest_extratests.Clear();
        }

        /// <summary>
        /// Both link sets start empty, so the Add and Clear methods work on a new instance.
        /// </summary>
        public FavTest()
        {
            this.favtest_exercises = new HashSet<FavTestExercise>();
            this.favtest_extratests = new HashSet<FavTestExtraTest>();

        }

        public int FavTestID { get; set; }
        public string Name { get; set; }
        public System.DateTime CreationDate { get; set; }
        public virtual ICollection<FavTestExercise> favtest_exercises { get; set; }
        public virtual ICollection<FavTestExtraTest> favtest_extratests { get; set; }
        
    }
}
