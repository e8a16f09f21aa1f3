/*
 * Builds one row of the per-series strength summary from the series recorded for an exercise.
 * Repetitions and repetition-weighted load are summed in integer internal units, and from these
 * follow the average load and the percentage of the patient's one-repetition maximum. The
 * exercise's primary-quantity precision, read from the database, then turns volume and average
 * into display values. GetValue hands these values out by summary parameter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Animation;

using LorraZo.Business;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.Main.ViewModelHelper;
using LorraZo.Common.HelperFunctions;
using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    public class Value_SummarySerieStrength : IValue_SummarySerie
    {
        /// <summary>
        /// Every element must be a ResultSerieStrength, or the cast throws InvalidCastException; a
        /// null list gives a row of zeros.
        /// </summary>
        public Value_SummarySerieStrength(int seqNr, List<IResultSerie> resultSeries, int patient1RM, int exerID)
        {
            int totalReps = 0;
            int totalVolume = 0; // ResVal * reps still has internal precision (1kg = 1000)
            double avgLoad = 0.0; // Must convert from intPrec to double (divide EVERYTHING with their precisions)
            int percOneRm = 0;

            ResultSerieStrength resSerie;
            if (resultSeries != null)
            {
                foreach (IResultSerie iSerie in resultSeries)
                {
                    resSerie = (ResultSerieStrength)iSerie;
                    totalReps += resSerie.Reps;
                    totalVolume += (resSerie.Reps * resSerie.Load);
                }
            }

            // Calc avg load - weighted average such that low load reps count less
            if ((totalReps > 0) && (totalVolume > 0)) avgLoad = (double)totalVolume / (double)totalReps;

            // Series of 10 reps at 50000 and 5 reps at 60000 give totalReps 15, totalVolume 800000
            // and avgLoad 53333.3. With patient1RM 80000 the percentage is 66.67, cut to 66 by the
            // int cast; a zero average or 1RM leaves it 0. patient1RM is divided directly, so it
            // is taken to be on the same internal scale as the loads.
            if ((avgLoad > 0.0) && (patient1RM > 0))
                percOneRm = (int)(avgLoad / (double)patient1RM * 100);  //(doubleVal / 100) is used by UI

            // A short-lived UnitOfWork per row, disposed in finally even if the precision lookup
            // throws; that exception then leaves the constructor.
            UnitOfWork uow = new UnitOfWork();
            int precExer;
            try
            {
                // Get quantity (s) for exercise from DB (Load1 quan is always ok)
                precExer = uow.Exercises.GetPrimQuanPrecisionForExer(exerID);
            }
            finally
            {
                if (uow != null) uow.Dispose();
            }

            SeqNr = seqNr;
            TotalReps = totalReps;
            // Convert totalLoad and avgLoad to double
            TotalVolume = ConvertToDisplay.IntWithPrecisionToDouble(totalVolume, precExer);
            AvgLoad = ConvertToDisplay.DoubleWithPrecisionToDouble(avgLoad, precExer);

            // Round the final number correct
            AvgLoad = Math.Round(AvgLoad, precExer, MidpointRounding.AwayFromZero);

            PercOneRm = percOneRm;
        }

        public int SeqNr { get; set; } // For debug purposes and so the serie can return the correct value as int when int is asked for.
        public int TotalReps { get; set; }
        public double TotalVolume { get; set; }
        public double AvgLoad { get; set; } // May differ due to precision used.
        public int PercOneRm { get; set; }

        /// <summary>
        /// Unknown parameters return 0.
        /// </summary>
        public double GetValue(SummaryParamStrength param)
        {
            switch (param)
            {
                case SummaryParamStrength.TOTAL_REPS:
                    return this.TotalReps;
                case SummaryParamStrength.TOTAL_VOLUME:
                    return this.TotalVolume;
                case SummaryParamStrength.AVG_LOAD: 
                    return this.AvgLoad;
                case SummaryParamStrength.PERC_ONE_RM:
                    return this.PercOneRm;
                default:
                    return 0;
            }
        }
    }
}
