/*
 * Builds per-exercise progress charts across a client's training sessions. The base class walks
 * the given trainings in order, asks a subclass to turn each session's stored series into a
 * summary, asks it whether the last summary beats the first, and has it build one graph per
 * parameter. Graphs whose IDs are in the displayed list go into an observable collection bound to
 * the view, the rest into a hidden list, and show and hide calls move graphs between the two. The
 * cardio summary class totals one session's distance, time and work and derives an average speed.
 */
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.StringResource;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public abstract class SummaryExerciseVMBase : ViewModelBase
    {
        protected ObservableCollection<GraphDataViewModel> _displayGraphs;
        protected List<GraphDataViewModel> _hideGraphs;

        protected SummaryTrainingsVM _parent;
        /// <summary>
        /// Supplied by the caller and never disposed here; it must stay open at least until
        /// construction finishes, since all the constructor's queries go through it.
        /// </summary>
        protected UnitOfWork _UoW;
        protected String X_AXIS_TITLE = Strings.Label_TrainingSession;

        public SummaryExerciseVMBase(SummaryTrainingsVM parent,
                                     UnitOfWork uow,
                                     Int32 exerID,
                                     List<Int32> trainingIDs,
                                     List<Int32> displayedParams)
        {
            _parent = parent;
            _UoW = uow;

            this.ExerciseID = exerID;
            this.ExerciseTitle = _UoW.Exercises.GetExerciseDisplayName(exerID);

            // This calls abstract methods from the base constructor, so subclass overrides run
            // before the subclass constructor body and can rely only on the fields set above and
            // on field initialisers.
            InitialiseGraphs(exerID, trainingIDs, displayedParams);
        }

        protected void InitialiseGraphs(Int32 exerID, List<Int32> trainingIDs, List<Int32> displayedParams)
        {
            List<IValue_SummarySerie> summaries = CreateTrainingSummaries(exerID, trainingIDs);

            // The first and last summaries are both null when no training had results, and are the
            // same object when only one did.
            this.ExerProgressMade = IsProgressMade(summaries.FirstOrDefault(), summaries.LastOrDefault());

            List<GraphDataViewModel> graphs = CreateSummaryGraphs(summaries);
            // When no graph list is produced, both graph collections stay null.
            if (graphs == null)
                return;

            _displayGraphs = new ObservableCollection<GraphDataViewModel>();
            _hideGraphs = new List<GraphDataViewModel>();

            foreach (GraphDataViewModel graph in graphs)
            {
                // A graph is displayed only when displayedParams contains its GraphID; a null
                // displayedParams or a null graph sends it to the hidden list.
                if (graph != null && displayedParams != null && displayedParams.Contains(graph.GraphID))
                {
                    _displayGraphs.Add(graph);
                }
                else
                {
                    _hideGraphs.Add(graph);
                }
            }
        }

        private List<IValue_SummarySerie> CreateTrainingSummaries(Int32 exerID, List<Int32> trainingIDs)
        {
            List<IValue_SummarySerie> summaries = new List<IValue_SummarySerie>();

            int seqNr = 0;
            if (trainingIDs != null)
            {
                List<IResultSerie> seriesRes;
                IValue_SummarySerie summary;
                foreach (int trainID in trainingIDs)
                {
                    // Sequence numbers count positions in trainingIDs, not sessions with results:
                    // for IDs 7, 9 and 12 where 9 has no series, the summaries get SeqNr 1 and 3.
                    seqNr++;
                    seriesRes = _UoW.Trainings.GetTrainStageResultSeries(exerID, trainID);
                    if (seriesRes != null && seriesRes.Count > 0)
                    {
                        summary = CreateSummarySeries(seqNr, seriesRes);
                        if (summary != null)
                            summaries.Add(summary);
                    }
                }
            }

            return summaries;
        }

        public Int32 ExerciseID { get; private set; }

        public String ExerciseTitle { get; private set; }

        public Boolean ExerProgressMade { get; private set; }

        public ObservableCollection<GraphDataViewModel> SummaryExerciseGraphs { get { return _displayGraphs; } }

        public void OnShowGraphID(Int32 graphID)
        {
            // Moves the first hidden graph with this ID to the end of the displayed collection, so
            // the view adds it; an ID that is not hidden changes nothing.
            GraphDataViewModel graph = _hideGraphs.Where(g => g.GraphID == graphID).FirstOrDefault();

            if (graph != null)
            {
                _hideGraphs.Remove(graph);
                _displayGraphs.Add(graph);
            }
        }

        public void OnHideGraphID(Int32 graphID)
        {
            // Reverse of OnShowGraphID; the removed graph is appended to the hidden list.
            GraphDataViewModel graph = _displayGraphs.Where(g => g.GraphID == graphID).FirstOrDefault();

            if (graph != null)
            {
                _displayGraphs.Remove(graph);
                _hideGraphs.Add(graph);
            }
        }

        public Boolean IsValid()
        {
            // True when at least one graph exists, displayed or hidden.
            return (_displayGraphs.Count + _hideGraphs.Count) > 0;
        }

        /// <summary>
        /// Subclass hooks, called in this order during construction: one summary per session, then
        /// the progress test, then the graphs.
        /// </summary>
        protected abstract IValue_SummarySerie CreateSummarySeries(Int32 seqNr, List<IResultSerie> resultSeries);
        protected abstract Boolean IsProgressMade(IValue_SummarySerie first, IValue_SummarySerie last);
        protected abstract List<GraphDataViewModel> CreateSummaryGraphs(List<IValue_SummarySerie> _summaries);


        private bool disposed;
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        // Drops the graph lists only; the graphs themselves and the shared unit of
                        // work are not disposed.
                        if (_displayGraphs != null)
                        {
                            _displayGraphs = null;
                        }

                        if (_hideGraphs != null)
                        {
                            _hideGraphs = null;
                        }
                    }

                    disposed = true;
                }
                catch (Exception exc)
                {
                    ErrorLogFile.LogException(exc);
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }
    }

    public class Value_SummarySerieCardio : IValue_SummarySerie
    {
        public Int32 SeqNr { get; set; }
        public Double TotalDist { get; set; }
        public Int32 TotalTime { get; set; }
        public Double AvgSpeed { get; set; }
        public Double TotalWork { get; set; }
        
        public Value_SummarySerieCardio(Int32 seqNr, List<IResultSerie> resultSeries, Int32 exerID)
        {
            // Totals are summed as integers in stored units, then scaled by each exercise's
            // precision below.
            Int32 totalDist = 0;
            Int32 totalTime = 0;
            Int32 totalWork = 0;

            if (resultSeries != null)
            {
                ResultSerieCardio serie;
                foreach (IResultSerie serieRes in resultSeries)
                {
                    // Every series must be a ResultSerieCardio; the cast throws otherwise.
                    serie = (ResultSerieCardio)serieRes;

                    totalDist += serie.Distance;
                    totalTime += serie.Duration;
                    totalWork += serie.Work;
                }
            }

            // A separate unit of work used only for the exercise's unit and precision lookups,
            // released in finally even when a lookup throws.
            UnitOfWork _UoW = new UnitOfWork();
            QuantityID distQuantID = new QuantityID();
            Int32 distPrec;
            Int32 workPrec;
            try
            {
                distQuantID = _UoW.Exercises.GetDistQuanIDForExer(exerID);
                distPrec = _UoW.Exercises.GetDistPrecisionForExer(exerID);
                workPrec = _UoW.Exercises.GetWorkPrecisionForExer(exerID);
            }
            finally
            {
                _UoW.Dispose();
            }

            this.SeqNr = seqNr;
            this.TotalDist = Business.ConvertToDisplay.IntWithPrecisionToDouble(totalDist, distPrec);
            this.TotalTime = totalTime;
            this.TotalWork = Business.ConvertToDisplay.kJOrKcalToDouble(totalWork, workPrec);

            Double avgSpd = 0.0;

            // Speed stays 0 unless both totals are positive, which also avoids dividing by a zero
            // time.
            if (TotalDist > 0.0 && TotalTime > 0)
            {
                switch(distQuantID)
                {
                    case QuantityID.DIST_KM:
                        // For metres: TotalDist times 3600 over TotalTime; for example 2.5 and 900
                        // give 2.5 × 3600 / 900 = 10.
                        avgSpd = (this.TotalDist * 3600.0) / (Double)this.TotalTime;
                        break;

                    case QuantityID.DIST_M:
                        // For steps: TotalDist × 36 / (10 × TotalTime); 500 and 600 give 18000 /
                        // 6000 = 3. Any other quantity leaves the speed at 0.
                        avgSpd = (this.TotalDist * 36.0) / (10.0 * (Double)this.TotalTime);
                        break;
                }
            }
            
            // Rounded to two places with halves away from zero, so 2.125 becomes 2.13.
            this.AvgSpeed = Math.Round(avgSpd, 2, MidpointRounding.AwayFromZero);
        }

        public Double GetValue(SummaryParamCardio param)
        {
            switch (param)
            {
                case SummaryParamCardio.TOTAL_DIST:
                    return TotalDist;

                case SummaryParamCardio.TOTAL_TIME:
                    // Time is returned as the integer total widened to Double.
                    return TotalTime;

                case SummaryParamCardio.AVG_SPEED:
                    return AvgSpeed;

                case SummaryParamCardio.TOTAL_WORK:
                    return TotalWork;
            }

            // Any parameter not handled above yields 0.
            return 0.0;
        }
    }
}
