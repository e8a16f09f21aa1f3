/*
 * Records one cardio series: its sequence number, whether it was completed, target settings,
 * measured results such as speed, work, distance, MET, power and VO2, and heart-rate figures. It
 * implements IExportSeries, so it can be handled by SeqNr alongside the strength series. Every
 * value is a plain integer with no units, range or validation in this class. Whatever the caller
 * sets is kept and later echoed by ToString.
 */
using System;

namespace LorraZo.TransferInterface
{
    /// <summary>
    /// Exported series data.
    /// </summary>
    public class ExportSeriesMotion : IExportSeries
    {
        #region Private properties
        /// <summary>
        /// Each field backs exactly one public property below and is also written by ToString.
        /// Adding a field therefore means updating the property list, both constructors and
        /// ToString together.
        /// </summary>
        private int seqNr;
        private bool done;
        private int targetAngle;
        private int targetLoad;
        private int targetDuration;
        private int speedMax;
        private int autoSpeed;
        private int angle;
        private int speed;
        private int duration;
        private int work;
        private int distance;
        private int met;
        private int power;
        private int vo2;
        private int hrMeasure;
        private int hrMin;
        private int hrMax;
        private int hrAvg;
        #endregion

        #region Public properties
        /// <summary>
        /// SeqNr is the only member IExportSeries requires, so code working through that interface
        /// sees nothing else of the series.
        /// </summary>
        public int SeqNr { get { return seqNr; } set { seqNr = value; } }
        /// <summary>
        /// Done is independent of the measured values; nothing here sets it from Duration or
        /// TargetDuration.
        /// </summary>
        public bool Done { get { return done; } set { done = value; } }
        public int TargetAngle { get { return targetAngle; } set { targetAngle = value; } }
        public int TargetLoad { get { return targetLoad; } set { targetLoad = value; } }
        public int TargetDuration { get { return targetDuration; } set { targetDuration = value; } }
        public int SpeedMax { get { return speedMax; } set { speedMax = value; } }
        public int AutoSpeed { get { return autoSpeed; } set { autoSpeed = value; } }
        public int Angle { get { return angle; } set { angle = value; } }
        public int Speed { get { return speed; } set { speed = value; } }
        public int Duration { get { return duration; } set { duration = value; } }
        public int Work { get { return work; } set { work = value; } }
        public int Distance { get { return distance; } set { distance = value; } }
        public int MET { get { return met; } set { met = value; } }
        public int Power { get { return power; } set { power = value; } }
        public int VO2 { get { return vo2; } set { vo2 = value; } }
        public int HrMeasure { get { return hrMeasure; } set { hrMeasure = value; } }
        public int HrMin { get { return hrMin; } set { hrMin = value; } }
        public int HrMax { get { return hrMax; } set { hrMax = value; } }
        public int HrAvg { get { return hrAvg; } set { hrAvg = value; } }
        #endregion

        #region Constructor
        /// <summary>
        /// Every field starts at zero or false except hrMax, which starts at 170, so a
        /// default-constructed series reports HrMax = 170 rather than zero.
        /// </summary>
        public ExportSeriesMotion()
        {
            seqNr = 0;
            done = false;
            targetAngle = 0;
            targetLoad = 0;
            targetDuration = 0;
            speedMax = 0;
            autoSpeed = 0;
            angle = 0;
            speed = 0;
            duration = 0;
            work = 0;
            distance = 0;
            met = 0;
            power = 0;
            vo2 = 0;
            hrMeasure = 0;
            hrMin = 0;
            hrMax = 170;
            hrAvg = 0;
        }

        /// <summary>
        /// Takes nineteen positional parameters in field order. All of them except done are int, so
        /// swapping two arguments compiles without error and stores values in the wrong fields. No
        /// argument is checked, so negative or zero values are kept as given.
        /// </summary>
        public ExportSeriesMotion(int seqNr, bool done, int targetAngle, int targetLoad, int targetDuration, int speedMax, int autoSpeed,
            int angle, int speed, int duration, int work, int distance, int met, int power, int vo2,
            int hrMeasure, int hrMin, int hrMax, int hrAvg)
        {
            this.seqNr = seqNr;
            this.done = done;
            this.targetAngle = targetAngle;
            this.targetLoad = targetLoad;
            this.targetDuration = targetDuration;
            this.speedMax = speedMax;
            this.autoSpeed = autoSpeed;
            this.angle = angle;
            this.speed = speed;
            this.duration = duration;
            this.work = work;
            this.distance = distance;
            this.met = met;
            this.power = power;
            this.vo2 = vo2;
            this.hrMeasure = hrMeasure;
            this.hrMin = hrMin;
            this.hrMax = hrMax;
            this.hrAvg = hrAvg;
        }
        #endregion

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            String str;
            // Builds nineteen 'Name = value' lines in field declaration order, joined by CRLF with
            // no trailing line break. Done prints as True or False. Example: a default instance
            // yields lines running from 'SeqNr = 0' through 'HrMax = 170' to 'HrAvg = 0'.
            str = "SeqNr" + " = " + seqNr.ToString() + "\r\n" +
                  "Done" + " = " + done.ToString() + "\r\n" +
                  "TargetAngle" + " = " + targetAngle.ToString() + "\r\n" +
                  "TargetLoad" + " = " + targetLoad.ToString() + "\r\n" +
                  "TargetDuration" + " = " + targetDuration.ToString() + "\r\n" +
                  "SpeedMax" + " = " + speedMax.ToString() + "\r\n" +
                  "AutoSpeed" + " = " + autoSpeed.ToString() + "\r\n" +
                  "Angle" + " = " + angle.ToString() + "\r\n" +
                  "Speed" + " = " + speed.ToString() + "\r\n" +
                  "Duration" + " = " + duration.ToString() + "\r\n" +
                  "Work" + " = " + work.ToString() + "\r\n" +
                  "Distance" + " = " + distance.ToString() + "\r\n" +
                  "MET" + " = " + met.ToString() + "\r\n" +
                  "Power" + " = " + power.ToString() + "\r\n" +
                  "VO2" + " = " + vo2.ToString() + "\r\n" +
                  "HrMeasure" + " = " + hrMeasure.ToString() + "\r\n" +
                  "HrMin" + " = " + hrMin.ToString() + "\r\n" +
                  "HrMax" + " = " + hrMax.ToString() + "\r\n" +
                  "HrAvg" + " = " + hrAvg.ToString();
            return str;

        }
    }
}
