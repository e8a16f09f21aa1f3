/*
 * Records one series of a cardio exercise for export. It holds a sequence number, a done flag, a
 * target load and duration, power, torque, heart rate, duration, work, distance, heart-rate
 * measure, a heart-rate limit and two speeds. It carries the widest set of values of the three
 * series types and, like them, implements IExportSeries so ExportExercise can list it. Every value
 * is a plain int or bool with a public setter and no checks. ToString prints them one per line in
 * field order.
 */
using System;
using static LorraZo.Model.Enums;

namespace LorraZo.TransferInterface
{
    public class ExportSeriesCardio : IExportSeries
    {
        private int seqNr;
        private bool done;
        private int targetLoad;
        private int targetDuration;
        /// <summary>
        /// Power is declared before torque here, the reverse of ExportSeriesCycle. The constructor
        /// and ToString both follow this order.
        /// </summary>
        private int power;
        private int torque;
        private int hr;
        private int duration;
        private int work;
        private int distance;
        private int hrMeasure;
        /// <summary>
        /// HrLimit, Speed1 and Speed2 exist only in this series type.
        /// </summary>
        private int hrLimit;
        private int speed1;
        private int speed2;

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

        public int Power
        {
            get { return this.power; }
            set { this.power = value; }
        }

        public int Torque
        {
            get { return this.torque; }
            set { this.torque = value; }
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

        public int HrLimit
        {
            get { return this.hrLimit; }
            set { this.hrLimit = value; }
        }

        public int Speed1
        {
            get { return this.speed1; }
            set { this.speed1 = value; }
        }

        public int Speed2
        {
            get { return this.speed2; }
            set { this.speed2 = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Sets all thirteen int values to 0 and Done to false.
        /// </summary>
        public ExportSeriesCardio()
        {
            this.seqNr = 0;
            this.done = false;
            this.targetLoad = 0;
            this.targetDuration = 0;
            this.power = 0;
            this.torque = 0;
            this.hr = 0;
            this.duration = 0;
            this.work = 0;
            this.distance = 0;
            this.hrMeasure = 0;
            this.hrLimit = 0;
            this.speed1 = 0;
            this.speed2 = 0;
        }

        /// <summary>
        /// Takes fourteen positional arguments in field order, with power fifth and torque sixth.
        /// In the cycle constructor torque comes before power, so code that builds both types
        /// should check the argument order. The values are stored without checks.
        /// </summary>
        public ExportSeriesCardio(int seqNr, bool done, int targetLoad, int targetDuration, int power,
                    int torque, int hr, int duration, int work, int distance, int hrMeasure, int hrLimit, int speed1, int speed2)
        {
            this.seqNr = seqNr;
            this.done = done;
            this.targetLoad = targetLoad;
            this.targetDuration = targetDuration;
            this.power = power;
            this.torque = torque;
            this.hr = hr;
            this.duration = duration;
            this.work = work;
            this.distance = distance;
            this.hrMeasure = hrMeasure;
            this.hrLimit = hrLimit;
            this.speed1 = speed1;
            this.speed2 = speed2;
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
            // The output has no heading and no trailing line break, as ExportExercise supplies
            // both. A default object prints fourteen lines ending with "Speed2 = 0".
            string s = "SeqNr = " + this.seqNr.ToString() + "\r\n"
                    + "Done = " + this.done.ToString() + "\r\n"
                    + "TargetLoad = " + this.targetLoad.ToString() + "\r\n"
                    + "TargetDuration = " + this.targetDuration.ToString() + "\r\n"
                    + "Power = " + this.power.ToString() + "\r\n"
                    + "Torque = " + this.torque.ToString() + "\r\n"
                    + "Hr = " + this.hr.ToString() + "\r\n"
                    + "Duration = " + this.duration.ToString() + "\r\n"
                    + "Work = " + this.work.ToString() + "\r\n"
                    + "Distance = " + this.distance.ToString() + "\r\n"
                    + "HrMeasure = " + this.hrMeasure.ToString() + "\r\n"
                    + "HrLimit = " + this.hrLimit.ToString() + "\r\n"
                    + "Speed1 = " + this.speed1.ToString() + "\r\n"
                    + "Speed2 = " + this.speed2.ToString();

            return s;
        }
        #endregion
    }
}
