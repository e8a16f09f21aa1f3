/*
 * Describes a reusable test template by its code and name, plus the exercise IDs and extra test
 * IDs it includes. Each ID is wrapped in a link object and kept in one of two sets that the
 * constructor creates. TestID reads and writes TemplateTestID, so code that uses the shared test
 * properties reaches this template's own key.
 */
using LorraZo.Model;
using System;
using System.Collections.Generic;

namespace LorraZo.Model
{
    public partial class TemplateTest : IPhysicalTest
    {
        public TemplateTest()
        {
            this.templatetest_exercises = new HashSet<TemplateTestExercise>();
            this.templatetest_extratests = new HashSet<TemplateTestExtratest>();
        }

        public int TemplateTestID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }

        public int TestID { get { return TemplateTestID; } set { TemplateTestID = value; } }
        /// <summary>
        /// A template has no stored date, so TestDate always returns today's date and any value
        /// assigned to it is discarded.
        /// </summary>
        public DateTime TestDate { get { return DateTime.Today; } set { } }

        public virtual ICollection<TemplateTestExercise> templatetest_exercises { get; set; }
        public virtual ICollection<TemplateTestExtratest> templatetest_extratests { get; set; }

        /// <summary>
        /// Wraps the ID in a new link object that sets only ExerciseID.
        /// </summary>
        public void AddExerciseID(int exerID)
        {
            templatetest_exercises.Add(new TemplateTestExercise
                {
                    ExerciseID = exerID
                });
        }

        public void AddExtraTestID(int extraID)
        {
            templatetest_extratests.Add(new TemplateTestExtratest
                {
                    ExtraTestID = extraID
                });
        }

        public void ClearAllExercises()
        {
            templatetest_exercises.Clear();
        }

        public void ClearAllExtraTests()
        {
            templatetest_extratests.Clear();
        }
    }
}
