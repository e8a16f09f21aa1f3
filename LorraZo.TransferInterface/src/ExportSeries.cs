/*
 * Records one strength series: its sequence number, a completion flag, the target repetitions and
 * load, and what was achieved in repetitions, duration and last load used. Like the cardio series,
 * it implements IExportSeries through SeqNr and stores its values unchecked.
 */
using System;

namespace LorraZo.TransferInterface
{
    /// <summary>
    /// Exported series data.
    /// </summary>
    public class ExportSeries : IExportSeries
    {
        #region Private properties
        private int seqNr;
        private bool done;
        private int targetReps;
        private int targetLoad;
        private int repsDone;
        private int durationDone;
        private int lastLoad;
        #endregion

        #region Public properties
        public int SeqNr { get { return seqNr; } set { seqNr = value; } }
        public bool Done { get { return done; } set { done = value; } }
        public int TargetReps { get { return targetReps; } set { targetReps = value; } }
        public int TargetLoad { get { return targetLoad; } set { targetLoad = value; } }
        public int RepsDone { get { return repsDone; } set { repsDone = value; } }
        public int DurationDone { get { return durationDone; } set { durationDone = value; } }
        /// <summary>
        /// LastLoad is stored separately from TargetLoad, so a series can record a load that
        /// differs from its target.
        /// </summary>
        public int LastLoad { get { return lastLoad; } set { lastLoad = value; } }
        #endregion

        #region Constructor
        /// <summary>
        /// Unlike the cardio series, every field here defaults to zero or false, with no nonzero
        /// starting value.
        /// </summary>
        public ExportSeries()
        {
            seqNr = 0;
            done = false;
            targetReps = 0;
            targetLoad = 0;
            repsDone = 0;
            durationDone = 0;
            lastLoad = 0;
        }
        /// <summary>
        /// Parameters follow the field order, with targets before results. Because the int
        /// parameters share one type, swapping two of them goes unnoticed by the compiler.
        /// </summary>
        public ExportSeries(int seqNr, bool done, int targetReps, int targetLoad,
                            int repsDone, int durationDone, int lastLoad)
        {
            this.seqNr = seqNr;
            this.done = done;
            this.targetReps = targetReps;
            this.targetLoad = targetLoad;
            this.repsDone = repsDone;
            this.durationDone = durationDone;
            this.lastLoad = lastLoad;
        }
        #endregion
        /// <summary>
        /// ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            String str;
            // Builds seven CRLF-joined 'Name = value' lines, the last without a line break. The
            // labels match the property names exactly.
            str = "SeqNr" + " = " + seqNr.ToString() + "\r\n" +
                  "Done" + " = " + done.ToString() + "\r\n" +
                  "TargetReps" + " = " + targetReps.ToString() + "\r\n" +
                  "TargetLoad" + " = " + targetLoad.ToString() + "\r\n" +
                  "RepsDone" + " = " + repsDone.ToString() + "\r\n" +
                  "DurationDone" + " = " + durationDone.ToString() + "\r\n" +
                  "LastLoad" + " = " + lastLoad.ToString();
            return str;

        }
    }
}
