/*
 * Records one series of a treadmill exercise for export. It holds a sequence number, a done flag,
 * a target angle, load and duration, and the angle, speed, duration, work, distance and heart-rate
 * measure values. It has no torque, power or heart-rate fields, which the cycle and cardio series
 * carry, and adds the two angle values instead. ToString prints everything one per line in field
 * order.
 */
using System;  

namespace LorraZo.TransferInterface
{
    /// <summary>
    /// Implements IExportSeries, so it can sit in ExportExercise.SeriesList beside the other series
    /// types.
    /// </summary>
    public class ExportSeriesMill : IExportSeries
    {
        private int seqNr;
        private bool done;
        /// <summary>
        /// The target angle is the one field of this type that the cycle and cardio series lack,
        /// and it comes first among the targets in the constructor.
        /// </summary>
        private int targetAngle;
        private int targetLoad;
        private int targetDuration;
        private int angle;
        private int speed;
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

        public int TargetAngle
        {
            get { return this.targetAngle; }
            set { this.targetAngle = value; }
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

        public int Angle
        {
            get { return this.angle; }
            set { this.angle = value; }
        }

        public int Speed
        {
            get { return this.speed; }
            set { this.speed = value; }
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
        /// All ints start at 0 and Done at false.
        /// </summary>
        public ExportSeriesMill()
        {
            this.seqNr = 0;
            this.done = false;
            this.targetAngle = 0;
            this.targetLoad = 0;
            this.targetDuration = 0;
            this.angle = 0;
            this.speed = 0;
            this.duration = 0;
            this.work = 0;
            this.distance = 0;
            this.hrMeasure = 0;
        }

        /// <summary>
        /// Arguments follow the field order exactly: targetAngle, targetLoad and targetDuration
        /// come before angle and speed. All of them are ints, so a swapped pair is not caught at
        /// compile time.
        /// </summary>
        public ExportSeriesMill(int seqNr, bool done, int targetAngle, int targetLoad, int targetDuration, int angle, int speed,
                                int duration, int work, int distance, int hrMeasure)
        {
            this.seqNr = seqNr;
            this.done = done;
            this.targetAngle = targetAngle;
            this.targetLoad = targetLoad;
            this.targetDuration = targetDuration;
            this.angle = angle;
            this.speed = speed;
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
            // The output has no heading and no trailing line break, because ExportExercise adds
            // both when it lists the series. A default object prints eleven lines, from "SeqNr =
            // 0" to "HrMeasure = 0".
            string s = "SeqNr = " + this.seqNr.ToString() + "\r\n"
                    + "Done = " + this.done.ToString() + "\r\n"
                    + "TargetAngle = " + this.targetAngle.ToString() + "\r\n"
                    + "TargetLoad = " + this.targetLoad.ToString() + "\r\n"
                    + "TargetDuration = " + this.targetDuration.ToString() + "\r\n"
                    + "Angle = " + this.angle.ToString() + "\r\n"
                    + "Speed = " + this.speed.ToString() + "\r\n"
                    + "Duration = " + this.duration.ToString() + "\r\n"
                    + "Work = " + this.work.ToString() + "\r\n"
                    + "Distance = " + this.distance.ToString() + "\r\n"
                    + "HrMeasure = " + this.hrMeasure.ToString();

               

            return s;

        }
        #endregion
    }
}
