/*
 * Builds the OngoingTest model of a physical test that is about to be written to a card, from the
 * indication it belongs to (0 for an anonymous test) and the exercise and extra test IDs of the
 * plan. Nothing is stored here: the callers hand the result to
 * LorraZo.Business.PhysicalTestCreation.CreatePhysicalTestCard on a worker thread, which saves it
 * (giving the OngoingTests row its ID) and writes the card. A plan without any valid ID, or a
 * negative indication, gives null, so no card write starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using static LorraZo.Controller.Logger;
using LorraZo.Model;
using LorraZo.StringResource;

namespace LorraZo.Main.ViewModelHelper
{
    public static class TestCreation
    {
        /// <summary>
        /// Creates a new, unsaved ongoing test. IDs of 0 or less are skipped and repeated IDs are
        /// added once, because the stored links are keyed by test and ID; they are added in the
        /// plan's order. Example: indication 12 with exercises [101, 101, 205] and extra tests [3]
        /// gives a test named Label_Test ("Test"), written now, for indication 12, holding exercises 101
        /// and 205 and extra test 3.
        /// </summary>
        /// <param name="indicationID">The patient's indication, or 0 for an anonymous test.</param>
        /// <param name="exerciseIDs">Strength exercise and cardio test IDs; may be null.</param>
        /// <param name="extraTestIDs">Manual (extra) test IDs; may be null.</param>
        /// <returns>The new test, or null when there is nothing to test or building it failed.</returns>
        public static OngoingTest CreateOngoingTest(int indicationID, List<int> exerciseIDs, List<int> extraTestIDs)
        {
            try
            {
                if (indicationID < 0)
                {
                    ErrorLogFile.LogRaw("Precondition FAILED: TestCreation.CreateOngoingTest(): indicationID=" + indicationID);
                    return null;
                }

                List<int> exercises = (exerciseIDs != null)
                    ? exerciseIDs.Where(id => id > 0).Distinct().ToList()
                    : new List<int>();
                List<int> extraTests = (extraTestIDs != null)
                    ? extraTestIDs.Where(id => id > 0).Distinct().ToList()
                    : new List<int>();

                // A test without a single item would give an empty card, so it is not created.
                if (exercises.Count == 0 && extraTests.Count == 0)
                {
                    ErrorLogFile.LogRaw("TestCreation.CreateOngoingTest(): no exercises and no extra tests, no test created.");
                    return null;
                }

                // The name goes onto the card; a test that is not linked to an indication is
                // marked as anonymous. WrittenDate is the moment the card write is requested.
                OngoingTest test = new OngoingTest()
                {
                    Name = (indicationID == 0) ? Strings.Label_AnonymousTest : Strings.Label_Test,
                    IndicationID = indicationID,
                    WrittenDate = DateTime.Now
                };

                foreach (int exerciseID in exercises)
                {
                    test.AddExerciseID(exerciseID);
                }

                foreach (int extraTestID in extraTests)
                {
                    test.AddExtraTestID(extraTestID);
                }

                return test;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }
    }
}
