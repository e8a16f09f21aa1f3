/*
 * Builds what a strength training item's result view shows: the exercise name, one
 * String_StrengthSeries per result series, and the column headings. The constructor does all the
 * work, and only for an IActiveTrainingItem. A first unit of work reads the display name, the
 * ordered result series and the exercise's secondary quantity. The series are then wrapped
 * together with the test result. A second unit of work builds the headings, where the secondary
 * quantity picks the second target/value column and the other of reps and duration becomes an
 * extra, visible column.
 */
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using TrainingTargetBasis = LorraZo.Model.Enums.TrainingTargetBasis;
using LorraZo.StringResource;
using System.Collections.Generic;

namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// View model holding the result series data for all series in the supplied training item. 
    /// </summary>
    public class StrengthResultTrainingItemDetail : IResultTrainingItemDetail
    {
        /// <summary>
        /// Set only in the constructor; stays null when the item is not an IActiveTrainingItem.
        /// </summary>
        private string _resultTrainingItemName;
        private List<String_StrengthSeries> _results;

        public StrengthResultTrainingItemDetail(ITrainingItem dbItem, int patientID)
        {
            // Any other item type leaves every name and the series list null and both visibility
            // flags false.
            if (dbItem is IActiveTrainingItem)
            {
                List<IFavSerie> favSerList;
                QuantityID secondQty;

                //get data
                using (UnitOfWork work = new UnitOfWork())
                {
                    //set name
                    _resultTrainingItemName = work.Exercises.GetExerciseDisplayName(dbItem.ExerciseID);

                    // Get Orderd series list
                    work.Trainings.GetOrderedSeriesList(dbItem.TrainingItemID, SeriesType.SERIES_STRENGTH, out favSerList);

                    // Get Quantity for secondary quanity for exercise
                    secondQty = work.Exercises.GetSecondaryQuantityForExercise(dbItem.ExerciseID);
                }

                // populate series view model
                int testResult = (dbItem.UseTestResultEnum == TrainingTargetBasis.TEST_RESULT && dbItem is IActiveTrainingItem) ? (dbItem as IActiveTrainingItem).TestResult : 0;
                _results = new List<String_StrengthSeries>();
                // The series list may come back null from GetOrderedSeriesList, in which case the
                // result list stays empty rather than null.
                if (favSerList != null)
                {
                    String_StrengthSeries seriesItem;
                    foreach (IFavSerie item in favSerList)
                    {
                        // Each series gets the item's test result only when its target basis is
                        // TestResult, otherwise 0, and keeps the order given by the ordered list.
                        seriesItem = new String_StrengthSeries((item as StrengthSerie), testResult, dbItem.ExerciseID, secondQty);

                        _results.Add(seriesItem);
                    }
                }

                // Both flags are cleared first, so a secondary quantity other than Reps or
                // Duration hides both extra columns and leaves Target2Name, Value2Name, RepsName
                // and DurationName null.
                IsRepsVisible = false;
                IsDurationVisible = false;
                using (UnitOfWork work = new UnitOfWork())
                {
                    SeqNrName = Strings.Label_Nr;
                    // The load columns always take the Kg unit, whatever the secondary quantity
                    // is.
                    Target1Name = Strings.Quantity_TargetLoad + " (" + work.Quantities.GetUnit(QuantityID.F_KG) + ")";
                    Value1Name = Strings.Quantity_Load + " (" + work.Quantities.GetUnit(QuantityID.F_KG) + ")";
                    // Example: with Reps, the second column shows reps and an extra duration
                    // column is shown; with Duration it is the other way round, with reps as the
                    // extra column.
                    switch (secondQty)
                    {
                        case QuantityID.REPS:
                            Target2Name = Strings.Quantity_Target + " " + work.Quantities.GetName(QuantityID.REPS);
                            Value2Name = work.Quantities.GetName(QuantityID.REPS);
                            DurationName = work.Quantities.GetNameAndUnit(QuantityID.TIME_S);
                            IsDurationVisible = true;
                            break;

                        case QuantityID.TIME_S:
                            Target2Name = Strings.Quantity_Target + " " + work.Quantities.GetNameAndUnit(QuantityID.TIME_S);
                            Value2Name = work.Quantities.GetNameAndUnit(QuantityID.TIME_S);
                            RepsName = work.Quantities.GetName(QuantityID.REPS);
                            IsRepsVisible = true;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the name of the result training item.
        /// </summary>
        public string ResultTrainingItemName
        {
            get{return _resultTrainingItemName;}
        }

        /// <summary>
        /// Gets the series results view model.
        /// </summary>
        public List<String_StrengthSeries> ResultSeriesItems
        {
            get { return _results; }
        }

        public string SeqNrName { get; set; }

        public string Target1Name { get; set; }

        public string Target2Name { get; set; }

        public string Value1Name { get; set; }

        public string Value2Name { get; set; }

        public string RepsName { get; set; }

        public bool IsRepsVisible { get; set; }

        public string DurationName { get; set; }

        public bool IsDurationVisible { get; set; }
    }
}
