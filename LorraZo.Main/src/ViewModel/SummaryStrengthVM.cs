/*
 * Builds the summary graphs for one strength exercise across a patient's selected trainings, on
 * top of SummaryExerciseVMBase. Each training series is wrapped in a Value_SummarySerieStrength
 * that also carries the patient's one-repetition maximum, which is fetched once on first use and
 * formatted into OneRMString. One graph is created for every SummaryParamStrength value, each
 * holding a single row series that plots the series sequence number against that parameter.
 * Progress between the first and last summaries counts when either average load or total
 * repetitions went up.
 */
using System;

using LorraZo.Business;
using LorraZo.Common;

using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.DataAccess.Repositories;

using LorraZo.StringResource;

using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace LorraZo.Main.ViewModel
{
    public class SummaryStrengthVM : SummaryExerciseVMBase
    {
        /// <summary>
        /// Cached one-repetition maximum for the patient and exercise, filled by Initialise1RM
        /// together with its type and date.
        /// </summary>
        int _patient1RM;
        OneRMType _1RMType;
        DateTime _1RMDate;
        /// <summary>
        /// Guards the lazy load; stays false until PatientOneRM is first read.
        /// </summary>
        bool _is1RMInitialised;

        public SummaryStrengthVM(   SummaryTrainingsVM parent, 
                                    UnitOfWork uow, 
                                    int exerID,
                                    List<int> trainingIDs, 
                                    List<int> displayedParams)
            : base(parent, uow, exerID, trainingIDs, displayedParams)
        {
            // the reason why this is done everytime the user selects a differnt exercise (a new object is created) is that we want to pick up any changes that have been made in the test workspace
        }

        private void Initialise1RM()
        {
            // Reads the value, how it was obtained and its date from TrainingFormula, then builds
            // OneRMString as label, value formatted with the exercise's precision, and unit. A
            // TEST value appends the test label and short date in parentheses, a
            // DEFAULT value appends the default text in parentheses, and any other type
            // gets no suffix.
            _patient1RM = TrainingFormula.Get1RM(_parent.PatientID, ExerciseID, out _1RMType, out _1RMDate);

            _is1RMInitialised = true;

            // Build string
            int precision = _UoW.Exercises.GetOneRMPrecisionForExer(ExerciseID);
            OneRMString = Strings.Quantity_1RM + ": ";
            OneRMString += ConvertToDisplay.IntWithPrecisionToString(_patient1RM, precision);
            OneRMString += " " + _UoW.Quantities.GetUnit(QuantityID.ONE_RM);

            switch (_1RMType)
            {
                case OneRMType.TEST:
                    OneRMString += "  (" + Strings.Label_Test;
                    OneRMString += " " + ConvertToDisplay.GetShortDateFormattedString(_1RMDate);
                    OneRMString += ")";
                    break;

                case OneRMType.DEFAULT:
                    OneRMString += "  (" + StringLibrary.Get1RMDefaultString();
                    OneRMString += ")";
                    break;
            }
        }
        
        private int PatientOneRM
        {
            get
            {
                // create on demand
                if (!_is1RMInitialised)
                {
                    Initialise1RM();
                }
                return _patient1RM;
            }
        }

        /// <summary>
        /// Null until PatientOneRM is first read, which happens when the first summary series is
        /// created.
        /// </summary>
        public string OneRMString { get; set; }

        protected override IValue_SummarySerie CreateSummarySeries(int seqNr, List<IResultSerie> resultSeries)
        {
            // for each serie, always the session is on the first Y-axis, so always the same values need to be filled in into Summary result objects

            Value_SummarySerieStrength summarySerie = new Value_SummarySerieStrength(seqNr, resultSeries, PatientOneRM, ExerciseID);

            return summarySerie;
        }

        protected override bool IsProgressMade(IValue_SummarySerie first, IValue_SummarySerie last)
        {
            // Either summary being null gives false, as does a summary that is not a strength
            // summary, since the cast yields null and the access throws into the catch.
            if (first == null || last == null)
            {
                return false;
            }

            try
            {
                // For example, average load 40 in both first and last with total reps rising from
                // 30 to 36 counts as progress; equal or lower values for both do not.
                if ((last as Value_SummarySerieStrength).AvgLoad - (first as Value_SummarySerieStrength).AvgLoad > 0)
                {
                    return true;
                }
                if ((last as Value_SummarySerieStrength).TotalReps- (first as Value_SummarySerieStrength).TotalReps > 0)
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }

            return false;
        }

        protected override List<GraphDataViewModel> CreateSummaryGraphs(List<IValue_SummarySerie> _summaries)
        {
            List<GraphDataViewModel> localGraphs = new List<GraphDataViewModel>();

            // Create ALL summary graphs
            var allSummaries = EnumUtil.GetValues<SummaryParamStrength>();
            // Walks every value of SummaryParamStrength, using each value's integer as graph ID
            // and sort key; a graph is kept only when it is non-null and IsGraphValid accepts it.
            if (allSummaries != null)
            {
                // DISPLAY ALL GRAPHS
                foreach (SummaryParamStrength summaryEnum in allSummaries)
                {
                    int graphID = (int)summaryEnum;
                    GraphDataViewModel graph = CreateGraph(graphID, summaryEnum, _summaries);

                    if (graph != null && graph.IsGraphValid())
                    {
                        localGraphs.Add(graph);
                    }
                }
            }

            return localGraphs;
        }

        private GraphDataViewModel CreateGraph(int graphID, SummaryParamStrength summaryEnum, List<IValue_SummarySerie> _summaries)
        {
            string graphTitle = StringLibrary.GetSummaryParamStrengthString(summaryEnum);
            string unit = StringLibrary.GetSummaryParamStrengthUnit(summaryEnum);

            // A non-empty unit is appended in parentheses, giving a title of the form "Name
            // (unit)".
            if (unit != String.Empty)
            {
                graphTitle = graphTitle + " (" + unit + ")";
            }

            GraphDataViewModel graph = new GraphDataViewModel(graphID);

            graph.GraphTitle = graphTitle;
            graph.XAxisTitle = X_AXIS_TITLE;
            graph.YAxisTitle = "";

            graph.SortID1 = graphID;


            graph.SeriesDataCollection = new ObservableCollection<SeriesData>();

            // Each graph holds exactly one row series.
            GraphSeriesType graphSeriesType;
            {
                // row
                graphSeriesType = GraphSeriesType.COLUMN;

                SeriesData series = CreateSeriesData(graphSeriesType, summaryEnum, _summaries);
                if (series != null)
                {
                    graph.SeriesDataCollection.Add(series);
                }
            }

            return graph;
        }

        private SeriesData CreateSeriesData(GraphSeriesType graphSeriesType, SummaryParamStrength summaryEnum, List<IValue_SummarySerie> _summaries)
        {
            SeriesData series = new SeriesData();

            series.SeriesTitle = "";

            series.SeriesType = graphSeriesType;
            series.TreatZeroAsNull = true;

            series.SeriesPoints = new ObservableCollection<ISeriesPoint>();

            // Points follow the order of _summaries and skip null entries; XValue and SeqNr both
            // take the series sequence number and YValue the parameter value. A null list gives an
            // empty series, which is still returned and added to the graph.
            if (_summaries != null)
            {
                foreach (var summarySerie in _summaries)
                {
                    if (summarySerie != null)
                    {
                        SeriesPointInt point = new SeriesPointInt();

                        point.XValue = summarySerie.SeqNr;
                        point.YValue = (summarySerie as Value_SummarySerieStrength).GetValue(summaryEnum);

                        // SeqNr for info purposes only
                        point.SeqNr = summarySerie.SeqNr;
                        series.SeriesPoints.Add(point);
                    }
                }
            }

            return series;
        }
    }
}
