/*
 * Describes a test in progress by its name, indication and written date, plus the exercise IDs and
 * extra test IDs it includes. Each ID is wrapped in a link object and kept in one of two sets that
 * the constructor creates. TestID and TestDate read and write OngoingTestID and WrittenDate, so
 * code that uses the shared test properties sees this test's own key and date.
 */
using LorraZo.Model;
using System;
using System.Collections.Generic;

namespace LorraZo.Model
{
    public class OngoingTest : IPhysicalTest
    {
        public OngoingTest()
        {
            this.ongoingtest_exercises = new HashSet<OngoingTestExercise>();
            this.ongoingtest_extratests = new HashSet<OngoingTestExtratest>();
        }

        public int OngoingTestID { get; set; }
        public string Name { get; set; }
        public int IndicationID { get; set; }
        public System.DateTime WrittenDate { get; set; }

        public int TestID { get { return OngoingTestID; } set { OngoingTestID = value; } }
        public DateTime TestDate { get { return WrittenDate; } set { WrittenDate = value; } }

        public virtual ICollection<OngoingTestExercise> ongoingtest_exercises { get; set; }
        public virtual ICollection<OngoingTestExtratest> ongoingtest_extratests { get; set; }

        /// <summary>
        /// Wraps the ID in a new link object that sets only ExerciseID, leaving the link's other
        /// fields at their defaults.
        /// </summary>
        public void AddExerciseID(int exerID)
        {
            ongoingtest_exercises.Add(new OngoingTestExercise
                {
                    ExerciseID = exerID
                });
        }

        public void AddExtraTestID(int extraID)
        {
            ongoingtest_extratests.Add(new OngoingTestExtratest
                {
                    ExtraTestID = extraID
                });
        }

        /// <summary>
        /// Empties the exercise set without replacing it, so any reference to the same collection
        /// sees it empty too.
        /// </summary>
        public void ClearAllExercises()
        {
            ongoingtest_exercises.Clear();
        }

        public void ClearAllExtraTests()
        {
            ongoingtest_extratests.Clear();
        }
    }
}
