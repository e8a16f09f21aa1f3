/*
 * Describes one exercise of a training for export and carries the series that belong to it. The
 * exercise data covers its place in the sequence, its exercise and equipment identity, a min, max
 * and step range with a precision, the series type and progression, a pause and several flags.
 * Series are held as IExportSeries, so ExportSeriesCycle, ExportSeriesMill and ExportSeriesCardio
 * objects can share one list. Callers build the exercise with a constructor or setters and then
 * append series with AddSeries. ToString prints the exercise fields followed by every series in
 * list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static LorraZo.Model.Enums;

namespace LorraZo.TransferInterface
{
    /// <summary>
    /// Unlike the other top-level records, this class does not implement IExportData. It is held in
    /// the list of ExportExerciseList.
    /// </summary>
    public class ExportExercise
    {
        private int seqNr;
        private int exerciseID;
        private string exerShortName;
        /// <summary>
        /// Min, Max and Step are stored as given. Nothing here checks that Min is not above Max or
        /// that Step is positive.
        /// </summary>
        private int min;
        private int max;
        private int step;
        private ExercisePrecision precision;
        private int equipID;
        private string equipShortName;
        private SeriesType seriesType;
        private int lastTrainingNr;
        private int pause;
        private ProgressionType progType;
        private bool blankLoad;
        private bool topDetect;
        /// <summary>
        /// NumSeries is stored on its own and never derived from SeriesList.Count, so adding a
        /// series does not change it. A caller that needs the two to agree must set NumSeries
        /// itself.
        /// </summary>
        private int numSeries;
        private TrainStage trainStage;
        private bool exerciseOnTime;
        private bool modify;
        private bool started;
        private bool done;

        // Series Info
        private List<IExportSeries> seriesList;


        #region Fields

        public int SeqNr
        {
            get { return seqNr; }
            set { seqNr = value; }
        }

        public int ExerciseID
        {
            get { return exerciseID; }
            set { exerciseID = value; }
        }

        public string ExerShortName
        {
            get { return exerShortName; }
            set { exerShortName = value; }
        }

        public int Min
        {
            get { return min; }
            set { min = value; }
        }

        public int Max
        {
            get { return max; }
            set { max = value; }
        }

        public int Step
        {
            get { return step; }
            set { step = value; }
        }

        public ExercisePrecision Precision
        {
            get { return precision; }
            set { precision = value; }
        }

        public int EquipID
        {
            get { return equipID; }
            set { equipID = value; }
        }

        public string EquipShortName
        {
            get { return equipShortName; }
            set { equipShortName = value; }
        }

        public SeriesType SeriesType
        {
            get { return seriesType; }
            set { seriesType = value; }
        }

        public int LastTrainingNr
        {
            get { return lastTrainingNr; }
            set { lastTrainingNr = value; }
        }

        public int Pause
        {
            get { return pause; }
            set { pause = value; }
        }

        public ProgressionType ProgType
        {
            get { return progType; }
            set { progType = value; }
        }

        public bool BlankLoad
        {
            get { return blankLoad; }
            set { blankLoad = value; }
        }

        public bool TopDetect
        {
            get { return topDetect; }
            set { topDetect = value; }
        }

        public int NumSeries
        {
            get { return numSeries; }
            set { numSeries = value; }
        }

        public TrainStage TrainStage
        {
            get { return trainStage; }
            set { trainStage = value; }
        }

        public bool ExerciseOnTime
        {
            get { return exerciseOnTime; }
            set { exerciseOnTime = value; }
        }

        public bool Modify
        {
            get { return modify; }
            set { modify = value; }
        }

        public bool Started
        {
            get { return started; }
            set { started = value; }
        }

        public bool Done
        {
            get { return done; }
            set { done = value; }
        }

        
        /// <summary>
        /// The getter hands out the live list, so changes made through it change this exercise. The
        /// setter replaces the list reference without copying.
        /// </summary>
        public List<IExportSeries>SeriesList
        {
            get { return seriesList; }
            set { seriesList = value; }
        }

        #endregion

        /// <summary>
        /// A few defaults are not zero: SeqNr starts at 1, NumSeries at 1 and Modify at true, and
        /// the names are empty strings rather than null. The enum defaults are Fifthkg precision,
        /// LoadedSeries, ReducingTime progression and the Active stage.
        /// </summary>
        public ExportExercise()
        {
            this.seqNr = 1;
            this.exerciseID = 0;
            this.exerShortName = string.Empty;
            this.min = 0;
            this.max = 0;
            this.step = 0;
            this.precision = ExercisePrecision.ZERO;
            this.equipID = 0;
            this.equipShortName = string.Empty;
            this.seriesType = SeriesType.SERIES_STRENGTH;
            this.lastTrainingNr = 0;
            this.pause = 0;
            this.progType = ProgressionType.NONE;
            this.blankLoad = false;
            this.topDetect = false;
            this.numSeries = 1;
            this.trainStage = TrainStage.TRAIN_POWER;
            this.exerciseOnTime = false;
            this.modify = true;
            this.started = false;
            this.done = false;

            this.seriesList = new List<IExportSeries>();
        }

        /// <summary>
        /// Takes every value positionally and copies it without checks. The series list always
        /// starts empty, even when numSeries is above zero, so series must be added afterwards with
        /// AddSeries.
        /// </summary>
        public ExportExercise(int seqNr, int exerciseID, string exerShortName, int min, int max, int step, ExercisePrecision precision, int equipID,
                              string equipShortName, SeriesType seriesType, int lastTrainingNr, int pause, ProgressionType progType,
                              bool blankLoad, bool topDetect, int numSeries, TrainStage trainStage, bool exerciseOnTime,  bool modify, bool started, bool done)
        {
            this.seqNr = seqNr;
            this.exerciseID = exerciseID;
            this.exerShortName = exerShortName;
            this.min = min;
            this.max = max;
            this.step = step;
            this.precision = precision;
            this.equipID = equipID;
            this.equipShortName = equipShortName;
            this.seriesType = seriesType;
            this.lastTrainingNr = lastTrainingNr;
            this.pause = pause;
            this.progType = progType;
            this.blankLoad = blankLoad;
            this.topDetect = topDetect;
            this.numSeries = numSeries;
            this.trainStage = trainStage;
            this.exerciseOnTime = exerciseOnTime;
            this.modify = modify;
            this.started = started;
            this.done = done;

            this.seriesList = new List<IExportSeries>();
        }

        #region Methods

        /// <summary>
        /// Recreates the list if the setter left it null, then appends the series at the end. Null
        /// and repeated entries are accepted as they are, and NumSeries is not touched.
        /// </summary>
        public void AddSeries(IExportSeries series)
        {
            if (seriesList == null)
            {
                seriesList = new List<IExportSeries>();
            }

            seriesList.Add(series);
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
            // The series block follows a blank line and "SeriesList =" with a line break and one
            // space, so the first series header is indented by one space. Null names print as
            // nothing, because string concatenation treats null as empty.
            string s = "SeqNr = " + this.seqNr.ToString() + "\r\n"
                    + "ExerciseID = " + this.exerciseID.ToString() + "\r\n"
                    + "ExerShortName = " + this.exerShortName + "\r\n"
                    + "Min = " + this.min.ToString() + "\r\n"
                    + "Max = " + this.max.ToString() + "\r\n"
                    + "Step = " + this.step.ToString() + "\r\n"
                    + "Precision = " + this.precision.ToString() + "\r\n"
                    + "EquipID = " + this.equipID.ToString() + "\r\n"
                    + "EquipShortName = " + this.equipShortName + "\r\n"
                    + "SeriesType = " + this.seriesType.ToString() + "\r\n"
                    + "LastTrainingNr = " + this.lastTrainingNr.ToString() + "\r\n"
                    + "Pause = " + this.pause.ToString() + "\r\n"
                    + "ProgType = " + this.progType.ToString() + "\r\n"
                    + "BlankLoad = " + this.blankLoad.ToString() + "\r\n"
                    + "TopDetect = " + this.topDetect.ToString() + "\r\n"
                    + "NumSeries = " + this.numSeries.ToString() + "\r\n"
                    + "TrainStage = " + this.trainStage.ToString() + "\r\n"
                    + "ExerciseOnTime = " + this.exerciseOnTime.ToString() + "\r\n"
                    + "Modify = " + this.modify.ToString() + "\r\n"
                    + "Started = " + this.started.ToString() + "\r\n"
                    + "Done = " + this.done.ToString()
                    + "\r\n \r\n"
                    + "SeriesList =\r\n " + this.SeriesListToString();

            return s;
        }


        /// <summary>
        /// Numbers each series by its position in the list, not by its SeqNr. Example: for a list
        /// holding a series and then null, the output is "ExportSeries[0]", a dashed line, the
        /// series text and a line break. Then come "ExportSeries[1]", the dashed line and a bare
        /// line break.
        /// </summary>
        private string SeriesListToString()
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < this.seriesList.Count; i++)
            {
                IExportSeries s = this.seriesList[i];

                sb.AppendLine("ExportSeries[" + i + "]");
                sb.AppendLine("-----------------");
                // A null entry still gets its header, so the printed indexes stay aligned with the
                // list positions.
                if (s != null)
                {
                    sb.Append(s.ToString());
                }

                // Series text ends without a line break, so this line closes it before the next
                // header.
                sb.AppendLine();
            }

            return sb.ToString();
        }

        #endregion
    }
}
