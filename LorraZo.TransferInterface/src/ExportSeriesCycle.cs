/*
 * Records one series of a cycle exercise for export. It holds a sequence number, a done flag, a
 * target load and duration, and the torque, power, heart rate, duration, work, distance and
 * heart-rate measure values. All values are plain ints or a bool with public setters. ToString
 * prints them one per line in field order. It implements IExportSeries, so ExportExercise can hold
 * it next to the mill and cardio series types.
 */
using System;
using static LorraZo.Model.Enums;

namespace LorraZo.TransferInterface
{
    public class ExportSeriesCycle : IExportSeries
    {
        /// <summary>
        /// SeqNr defaults to 0 here, while ExportExercise starts its own SeqNr at 1. The two
        /// numberings are independent of each other.
        /// </summary>
        private int seqNr;
        private bool done;
        private int targetLoad;
        private int targetDuration;
        private int torque;
        private int power;
        private int hr;
        private int duration;
        private int work;
        private int distance;
        private int hrMeasure;

        #region Fields

        public int SeqNr
        {
            get { return this.seqNr; }
            set { this.seqNr = value; }
        }

        public bool Done
        {
            get { return this.done; }
            set { this.done = value; }
        }

        public int TargetLoad
        {
            get { return this.targetLoad; }
            set { this.targetLoad = value; }
        }

        public int TargetDuration
        {
            get { return this.targetDuration; }
            set { this.targetDuration = value; }
        }

        public int Torque
        {
            get { return this.torque; }
            set { this.torque = value; }
        }

        public int Power
        {
            get { return this.power; }
            set { this.power = value; }
        }

        public int Hr
        {
            get { return this.hr; }
            set { this.hr = value; }
        }

        public int Duration
        {
            get { return this.duration; }
            set { this.duration = value; }
        }

        public int Work
        {
            get { return this.work; }
            set { this.work = value; }
        }

        public int Distance
        {
            get { return this.distance; }
            set { this.distance = value; }
        }

        public int HrMeasure
        {
            get { return this.hrMeasure; }
            set { this.hrMeasure = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Sets every int to 0 and Done to false, the same state the runtime gives the fields,
        /// written out explicitly.
        /// </summary>
        public ExportSeriesCycle()
        {
            this.seqNr = 0;
            this.done = false;
            this.targetLoad = 0;
            this.targetDuration = 0;
            this.torque = 0;
            this.power = 0;
            this.hr = 0;
            this.duration = 0;
            this.work = 0;
            this.distance = 0;
            this.hrMeasure = 0;
        }

        /// <summary>
        /// Parameters follow field order, with torque before power, the reverse of
        /// ExportSeriesCardio's constructor. With ten adjacent ints, a swapped argument compiles
        /// without warning.
        /// </summary>
        public ExportSeriesCycle(int seqNr, bool done, int targetLoad, int targetDuration, int torque, int power, int hr,
                                 int duration, int work, int distance, int hrMeasure)
        {
            this.seqNr = seqNr;
            this.done = done;
            this.targetLoad = targetLoad;
            this.targetDuration = targetDuration;
            this.torque = torque;
            this.power = power;
            this.hr = hr;
            this.duration = duration;
            this.work = work;
            this.distance = distance;
            this.hrMeasure = hrMeasure;
        }
        #endregion

        #region Object

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // The output has no heading and no final line break. ExportExercise supplies the
            // heading and the closing line break when it lists its series.
            string s = "SeqNr = " + seqNr.ToString() + "\r\n"
                     + "Done = " + done.ToString() + "\r\n"
                     + "TargetLoad = " + targetLoad.ToString() + "\r\n"
                     + "TargetDuration = " + targetDuration.ToString() + "\r\n"
                     + "Torque = " + torque.ToString() + "\r\n"
                     + "Power = " + power.ToString() + "\r\n"
                     + "Hr = " + hr.ToString() + "\r\n"
                     + "Duration = " + duration.ToString() + "\r\n"
                     + "Work = " + work.ToString() + "\r\n"
                     + "Distance = " + distance.ToString() + "\r\n"
                     + "HrMeasure = " + hrMeasure.ToString();

            return s;
        }
        #endregion
    }
}
