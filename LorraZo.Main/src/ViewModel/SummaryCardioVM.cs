/*
 * Turns cardio exercise summaries into progress checks and chart models. CreateSummarySeries wraps
 * each group of result series as a Value_SummarySerieCardio. IsProgressMade compares a first and a
 * last summary. CreateSummaryGraphs builds one column chart per SummaryParamCardio value:
 * CreateGraph sets the titles and axes, and CreateSeriesData adds one point per summary, using the
 * summary's sequence number as X. ExerciseID, held by the base type, picks the unit text for each
 * chart title.
 */
using LorraZo.Business;
using LorraZo.Common;
using LorraZo.DataAccess.Repositories;
using LorraZo.Main.ViewModelHelper;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace LorraZo.Main.ViewModel
{
    public class SummaryCardioVM : SummaryExerciseVMBase
    {
        //*******************************************************
        // Made for Cardio exercises
        //*******************************************************

        public SummaryCardioVM(SummaryTrainingsVM parent, UnitOfWork uow, int exerID, List<int> trainingIDs, List<int> displayedParams) :
            base(parent, uow, exerID, trainingIDs, displayedParams)
        {

        }


        //*******************************************************
        // Create
        //*******************************************************
        protected override IValue_SummarySerie CreateSummarySeries(int seqNr, List<IResultSerie> resultSeries)
        {
            Value_SummarySerieCardio cardioSerie = new Value_SummarySerieCardio(seqNr, resultSeries, ExerciseID);
            return cardioSerie;
        }

        //*******************************************************
        // Progress was made between the first and the last?
        //*******************************************************
        protected override bool IsProgressMade(IValue_SummarySerie first, IValue_SummarySerie last)
        {
            // A missing first or last summary counts as no progress, not as an error.
            if (first == null || last == null)
            {
                return false;
            }

            // If either summary is not a Value_SummarySerieCardio, the as cast yields null and the
            // member access throws, so the catch returns false.
            try
            {

                // Progress means any one of total distance, average speed or total work went up,
                // checked in that order, and the first rise returns true. Example: distance 1000
                // then 1000 and average speed 5.0 then 5.5 gives true. If all three are equal or
                // lower, the result is false.
                if ((last as Value_SummarySerieCardio).TotalDist - (first as Value_SummarySerieCardio).TotalDist > 0)
                {
                    return true;
                }

                if ((last as Value_SummarySerieCardio).AvgSpeed - (first as Value_SummarySerieCardio).AvgSpeed > 0)
                {
                    return true;
                }

                if ((last as Value_SummarySerieCardio).TotalWork - (first as Value_SummarySerieCardio).TotalWork > 0)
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

        //*******************************************************
        // Create Summary Graphs!
        //*******************************************************
        protected override List<GraphDataViewModel> CreateSummaryGraphs(List<IValue_SummarySerie> _summaries)
        {
            List<GraphDataViewModel> summaryGraphData = new List<GraphDataViewModel>();

            // Every enum value is tried in turn; if the helper returns null, the returned list
            // stays empty.
            IEnumerable<SummaryParamCardio> enumValues = EnumUtil.GetValues<SummaryParamCardio>();
            if (enumValues != null)
            {
                foreach (SummaryParamCardio summaryEnum in enumValues)
                {
                    // The enum's numeric value is the graph ID and, in CreateGraph, also SortID1,
                    // so each chart carries its enum position.
                    int graphID = (int)summaryEnum;

                    GraphDataViewModel graphvm = CreateGraph(graphID, summaryEnum, _summaries);

                    // Graphs that fail IsGraphValid are dropped, so the result may be shorter than
                    // the enum or empty.
                    if (graphvm != null && graphvm.IsGraphValid())
                    {
                        summaryGraphData.Add(graphvm);
                    }
                }

            }

            return summaryGraphData;

        }

        private GraphDataViewModel CreateGraph(int graphID, SummaryParamCardio summaryEnum, List<IValue_SummarySerie> _summaries)
        {
            string graphTitle = StringLibrary.GetSummaryParamCardioString(summaryEnum);
            string unitString = StringLibrary.GetSummaryParamCardioUnit(summaryEnum, ExerciseID);
            // A non-empty unit is appended in parentheses, so title T with unit U becomes "T (U)".
            if (unitString != string.Empty)
            {
                graphTitle = graphTitle + " (" + unitString + ")";
            }

            GraphDataViewModel graphvm = new GraphDataViewModel(graphID);
            graphvm.GraphTitle = graphTitle;
            graphvm.XAxisTitle = X_AXIS_TITLE;
            graphvm.YAxisTitle = "";
            graphvm.SortID1 = graphID;
            graphvm.SeriesDataCollection = new ObservableCollection<SeriesData>();

            //Create SeriesData
            GraphSeriesType graphSeriesType = GraphSeriesType.COLUMN;
            SeriesData seriesData = CreateSeriesData(graphSeriesType, summaryEnum, _summaries);
            if (seriesData != null)
            {
                graphvm.SeriesDataCollection.Add(seriesData);
            }

            return graphvm;
        }


        private SeriesData CreateSeriesData(GraphSeriesType graphSeriesType, SummaryParamCardio summaryEnum, List<IValue_SummarySerie> _summaries)
        {
            SeriesData seriesData = new SeriesData();
            seriesData.SeriesTitle = "";
            seriesData.SeriesType = graphSeriesType;
            seriesData.TreatZeroAsNull = true;

            seriesData.SeriesPoints = new ObservableCollection<LorraZo.Model.ISeriesPoint>();
            if (_summaries != null)
            {
                // The foreach casts each element to Value_SummarySerieCardio, so the list must
                // hold only cardio summaries. Any other type throws InvalidCastException, while
                // null elements pass the cast and are skipped below.
                foreach (Value_SummarySerieCardio item in _summaries)
                {
                    if (item != null)
                    {

                        // X and SeqNr both take the summary's sequence number, so summary 3 plots
                        // at X = 3, and its Y is the value that summaryEnum selects.
                        SeriesPointInt point = new SeriesPointInt
                        {
                            XValue = item.SeqNr,
                            YValue = item.GetValue(summaryEnum),
                            SeqNr = item.SeqNr
                        };
                        seriesData.SeriesPoints.Add(point);

                    }

                }
            }

            return seriesData;

        }
    }
}
