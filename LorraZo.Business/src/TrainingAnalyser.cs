/*
 * Copies a workout's results, read from the card into export objects, onto the stored Training
 * entity and its items, after checking that both sides describe the same plan. The constructor
 * stores the card header, exercise list and training. Analyse then sets the training's state and
 * date, pairs each card exercise with a stored item by SeqNr, and hands that exercise's series to
 * the FillSeriesResults overload for its series type. Every stage first calls a Match overload,
 * and any mismatch or exception ends the run with false. A static routine logs
 * CalcTrainingDoneDate output for a fixed set of inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LorraZo.StringResource;
using LorraZo.Model;
using LorraZo.TransferInterface;
using static LorraZo.Model.Enums;
using ActivityState = LorraZo.Model.Enums.ActivityState;
using static LorraZo.Controller.Logger;
using LorraZo.TransferController;

namespace LorraZo.Business
{
    /// <summary>
    /// The constructor sets the fields and nothing changes them afterwards, so one instance can be
    /// run against several stored trainings.
    /// </summary>
    public class TrainingAnalyser
    {
        /// <summary>
        /// Card creation time, which Analyse passes to the date calculation.
        /// </summary>
        private ExportCardheader _cardheader;
        /// <summary>
        /// Card exercises, which must equal the stored plan's items in number; they are paired by
        /// SeqNr, not by position.
        /// </summary>
        private ExportExerciseList _exercises;
        private ExportPatient _patient;
        /// <summary>
        /// Null when the parameterless constructor was used, which makes Analyse return false at
        /// once.
        /// </summary>
        private ExportTraining _training;

        public TrainingAnalyser(ExportCardheader cardheader, ExportExerciseList newExercises, ExportPatient patient, ExportTraining training)
        {
            _cardheader = cardheader;
            _exercises = newExercises;
            _patient = patient;
            _training = training;
        }

        /// <summary>
        /// Leaves all fields null, so Analyse on such an instance returns false before it touches
        /// the entity.
        /// </summary>
        public TrainingAnalyser()
        {
        }

        /// <summary>
        /// Writes the card results into DBTraining and returns true only if every exercise and
        /// every written series matched. The entity is changed in place step by step. On a false
        /// return, the state, the date and any series already filled keep their new values, because
        /// nothing here undoes them. Any exception, such as a failed cast of an item or a series,
        /// is logged and turned into false.
        /// </summary>
        public bool Analyse(Training DBTraining)
        {
            try
            {
                if (DBTraining == null || _training == null)
                    return false;

                bool trainingDone = _training.Done;
                bool trainingStarted = _training.Started;

                // Done takes priority over Started. A training the card reports as neither keeps
                // its state and is rejected.
                if (trainingDone)
                    DBTraining.ActivityStateID = LorraZo.Model.ActivityState.Convert(ActivityState.Done);

                else if (trainingStarted)
                    DBTraining.ActivityStateID = LorraZo.Model.ActivityState.Convert(ActivityState.Started);
                
                else
                    return false;


                int month = _training.Month; //Date is about startDate
                int day = _training.Day;

                // _cardheader is not checked for null; a null header throws here and the catch
                // returns false.
                DateTime ccCreationDate = _cardheader.CardCreationDate;
                DateTime dbLocalCreationDate = DateTime.Now;

                // The card stores only a month and a day. The year is left to
                // CalcTrainingDoneDate, which receives both the card creation time and the current
                // local time.
                DBTraining.CreationDate = TrainingFormula.CalcTrainingDoneDate(month, day, ccCreationDate, dbLocalCreationDate);

                // Exercises
                List<ExportExercise> CCExercises = _exercises.Exercises;
                // The two item collections are merged so that one count check and one SeqNr lookup
                // cover both kinds of item.
                List<ITrainingItem> DBExercises = new List<ITrainingItem>();
                DBExercises.AddRange(DBTraining.training_items.ToList());
                DBExercises.AddRange(DBTraining.motiontraining_items.ToList());

                // Only the counts are compared here. A plan with 3 items and a card with 3
                // exercises passes even if their SeqNr values differ; the per-exercise lookup
                // below catches that case.
                if (!Match(DBExercises, CCExercises))
                    return false;

                foreach (ExportExercise CCExercise in CCExercises)
                {
                    // find time item
                    ITrainingItem timedItem = DBExercises.Where(t => t.SeqNr == CCExercise.SeqNr).FirstOrDefault();

                    // A SeqNr with no stored item yields null and fails. If stored SeqNr values
                    // repeat, the first item is used. Exercise ID, pause and training stage must
                    // also agree.
                    if (!Match(timedItem, CCExercise))
                        return false;

                    // Match ok => update ActivityStateID, also the series state if started/done
                    bool exerciseStarted = CCExercise.Started;
                    // A done training forces every exercise to done, so every series of every
                    // exercise is filled below, whatever the card's per-series flags say.
                    bool exerciseDone = CCExercise.Done || trainingDone;

                    if (exerciseDone)
                    {
                        // Items that do not implement IActiveTrainingItem keep their state, but
                        // their series are still filled.
                        if (timedItem is IActiveTrainingItem)
                            (timedItem as IActiveTrainingItem).ActivityStateID = LorraZo.Model.ActivityState.Convert(ActivityState.Done);
                    }
                    else if (exerciseStarted)
                    {
                        if (timedItem is IActiveTrainingItem)
                            (timedItem as IActiveTrainingItem).ActivityStateID = LorraZo.Model.ActivityState.Convert(ActivityState.Started);
                    }

                    // Exercises that are neither started nor done are checked by Match and
                    // otherwise left unchanged.
                    if (exerciseDone || exerciseStarted)
                    {
                        // Series completion
                        List<IExportSeries> CCSerieses = CCExercise.SeriesList;
                        SeriesType seriesType = CCExercise.SeriesType;

                        // A series type outside these four cases skips series filling, and the
                        // exercise still counts as matched.
                        switch (seriesType)
                        {
                            case SeriesType.SERIES_STRENGTH:
                                // The as-cast gives null when the item is not a TrainingItem; the
                                // member access then throws, and Analyse returns false through its
                                // catch.
                                List<StrengthSerie> DBStrengthSerieses = (timedItem as TrainingItem).strength_serieses.ToList();

                                if (!FillSeriesResults(DBStrengthSerieses, CCSerieses, exerciseDone))
                                    return false;
                                break;

                            case SeriesType.SERIES_CARDIO:
                                List<CardioSerie> DBCardioSerieses = (timedItem as TrainingItem).cardio_serieses.ToList();

                                if (!FillSeriesResults(DBCardioSerieses, CCSerieses, exerciseDone))
                                    return false;
                                break;

                            case SeriesType.SERIES_MILL:
                                List<MillSerie> DBMillSerieses = (timedItem as TrainingItem).mill_serieses.ToList();

                                if (!FillSeriesResults(DBMillSerieses, CCSerieses, exerciseDone))
                                    return false;
        
                                break;

                            case SeriesType.SERIES_MOTION:
                                // Motion series are read only from a MotionTrainingItem, so a
                                // motion-type exercise stored as any other item type fails the
                                // same way.
                                List<MotionSerie> DBMotionSerieses = (timedItem as MotionTrainingItem).motion_serieses.ToList();

                                if (!FillSeriesResults(DBMotionSerieses, CCSerieses, exerciseDone))
                                    return false;
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Strength variant. After the count check it writes reps, duration and last load into the
        /// stored series with the same SeqNr. Example: if the exercise is not done and the card
        /// marks series 1 Done but not series 2, only series 1 is written; with
        /// completeExerciseDone true, both are written.
        /// </summary>
        private bool FillSeriesResults(List<StrengthSerie> DBSerieses, List<IExportSeries> CCSerieses, bool completeExerciseDone)
        {
            if (!Match(DBSerieses, CCSerieses))
                return false;

            // Each element is cast to ExportSeries; an element of another type throws, and the
            // caller's catch returns false.
            foreach (ExportSeries CCSeries in CCSerieses)
            {
                if (completeExerciseDone || CCSeries.Done)
                {
                    // A series whose DurationDone is above 5400 is skipped without failing the run
                    // and keeps its stored values; 5400 passes and 5401 does not.
                    if (CCSeries.DurationDone <= 5400)
                    {
                        // match with DB
                        StrengthSerie DBSeries = DBSerieses.Where(s => s.SeqNr == CCSeries.SeqNr).FirstOrDefault();

                        // The stored Target2 must equal the card's target reps. Otherwise the
                        // whole analysis fails, possibly after earlier series in this loop were
                        // already written.
                        if (!Match(DBSeries, CCSeries))
                            return false;

                        DBSeries.Reps = CCSeries.RepsDone;
                        DBSeries.Duration = CCSeries.DurationDone;
                        DBSeries.Resistance = CCSeries.LastLoad;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Cardio variant. It follows the same flow and copies power, torque, heart rate values,
        /// duration, work, distance and both speeds.
        /// </summary>
        private bool FillSeriesResults(List<CardioSerie> DBSerieses, List<IExportSeries> CCSerieses, bool completeExerciseDone)
        {
            if (!Match(DBSerieses, CCSerieses))
                return false;

            foreach (ExportSeriesCardio CCSeries in CCSerieses)
            {
                if (completeExerciseDone || CCSeries.Done)
                {
                    // A Duration above 5995 skips the series silently; the same Duration value is
                    // the one stored when it passes.
                    if (CCSeries.Duration <= 5995)
                    {
                        // match with DB
                        CardioSerie DBSeries = DBSerieses.Where(s => s.SeqNr == CCSeries.SeqNr).FirstOrDefault();

                        // Here Target2 is compared with the card's target duration.
                        if (!Match(DBSeries, CCSeries))
                            return false;

                        DBSeries.PowerW = CCSeries.Power;
                        DBSeries.Torque = CCSeries.Torque;
                        DBSeries.HR = CCSeries.Hr;
                        DBSeries.Duration = CCSeries.Duration;
                        DBSeries.Work = CCSeries.Work;
                        DBSeries.Distance = CCSeries.Distance;
                        DBSeries.HRMeasure = CCSeries.HrMeasure;
                        DBSeries.Speed1 = CCSeries.Speed1;
                        DBSeries.Speed2 = CCSeries.Speed2;

                        int test = CCSeries.HrLimit;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Mill variant. It follows the same flow, but matching also requires the target angle. It
        /// copies angle, speed, duration, work, distance and the heart rate measure.
        /// </summary>
        private bool FillSeriesResults(List<MillSerie> DBSerieses, List<IExportSeries> CCSerieses, bool completeExerciseDone)
        {
            if (!Match(DBSerieses, CCSerieses))
                return false;

            foreach (ExportSeriesMill CCSeries in CCSerieses)
            {
                if (completeExerciseDone || CCSeries.Done)
                {
                    if (CCSeries.Duration <= 5995)
                    { 
                        // match with DB
                        MillSerie DBSeries = DBSerieses.Where(s => s.SeqNr == CCSeries.SeqNr).FirstOrDefault();

                        if (!Match(DBSeries, CCSeries))
                            return false;

                        DBSeries.Angle = CCSeries.Angle;
                        DBSeries.Speed = CCSeries.Speed;
                        DBSeries.Duration = CCSeries.Duration;
                        DBSeries.Work = CCSeries.Work;
                        DBSeries.Distance = CCSeries.Distance;
                        DBSeries.HRMeasure = CCSeries.HrMeasure;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Motion variant. Matching works as in the mill variant, and it copies the widest set of
        /// fields, including MET, power, VO2 and heart rate minimum, maximum and average.
        /// </summary>
        private bool FillSeriesResults(List<MotionSerie> DBSerieses, List<IExportSeries> CCSerieses, bool completeExerciseDone)
        {
            if (!Match(DBSerieses, CCSerieses))
                return false;

            foreach (ExportSeriesMotion CCSeries in CCSerieses)
            {
                if (completeExerciseDone || CCSeries.Done)
                {
                    if (CCSeries.Duration <= 5995)
                    { 
                        // match with DB
                        MotionSerie DBSeries = DBSerieses.Where(s => s.SeqNr == CCSeries.SeqNr).FirstOrDefault();

                        if (!Match(DBSeries, CCSeries))
                            return false;

                        DBSeries.Angle = CCSeries.Angle;
                        DBSeries.Speed = CCSeries.Speed;
                        DBSeries.Duration = CCSeries.Duration;
                        DBSeries.Work = CCSeries.Work;
                        DBSeries.Distance = CCSeries.Distance;
                        DBSeries.MET = CCSeries.MET;
                        DBSeries.PowerW = CCSeries.Power;
                        DBSeries.VO2 = CCSeries.VO2;
                        DBSeries.HRMeasure = CCSeries.HrMeasure;
                        DBSeries.HRMin = CCSeries.HrMin;
                        DBSeries.HRMax = CCSeries.HrMax;
                        DBSeries.HRAvg = CCSeries.HrAvg;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The list-level Match overloads only check that both lists exist and have equal counts;
        /// elements are paired later by SeqNr.
        /// </summary>
        private bool Match(List<ITrainingItem> DBExercises, List<ExportExercise> CCExercises)
        {
            if (DBExercises == null || CCExercises == null)
                return false;

            if (DBExercises.Count != CCExercises.Count)
                return false;

            return true;
        }

        /// <summary>
        /// Exercise ID, pause and training stage must all be equal.
        /// </summary>
        private bool Match(ITrainingItem DBExercise, ExportExercise CCExercise)
        {
            if (DBExercise == null || CCExercise == null)
                return false;

            if (DBExercise.ExerciseID != CCExercise.ExerciseID)
                return false;

            if (DBExercise.Pause != CCExercise.Pause)
                return false;

            if (DBExercise.TrainingStageIDEnum != CCExercise.TrainStage)
                return false;

            return true;
        }

        private bool Match(List<StrengthSerie> DBSerieses, List<IExportSeries> CCSerieses)
        {
            if (DBSerieses == null || CCSerieses == null)
                return false;

            if (DBSerieses.Count != CCSerieses.Count)
                return false;

            return true;
        }
        private bool Match(List<CardioSerie> DBSerieses, List<IExportSeries> CCSerieses)
        {
            if (DBSerieses == null || CCSerieses == null)
                return false;

            if (DBSerieses.Count != CCSerieses.Count)
                return false;

            return true;
        }
        private bool Match(List<MillSerie> DBSerieses, List<IExportSeries> CCSerieses)
        {
            if (DBSerieses == null || CCSerieses == null)
                return false;

            if (DBSerieses.Count != CCSerieses.Count)
                return false;

            return true;
        }
        private bool Match(List<MotionSerie> DBSerieses, List<IExportSeries> CCSerieses)
        {
            if (DBSerieses == null || CCSerieses == null)
                return false;

            if (DBSerieses.Count != CCSerieses.Count)
                return false;

            return true;
        }
        /// <summary>
        /// The series-level overloads check that the card series carries this stored target.
        /// Strength compares Target2 with target reps, cardio with target duration, and mill and
        /// motion with target duration and target angle.
        /// </summary>
        private bool Match(StrengthSerie DBSeries, ExportSeries CCSeries)
        {
            if (DBSeries == null || CCSeries == null)
                return false;

            if (DBSeries.Target2 != CCSeries.TargetReps)
                return false;

            return true;
        }
        private bool Match(CardioSerie DBSeries, ExportSeriesCardio CCSeries)
        {
            if (DBSeries == null || CCSeries == null)
                return false;

            if (DBSeries.Target2 != CCSeries.TargetDuration)
                return false;

            return true;
        }
        private bool Match(MillSerie DBSeries, ExportSeriesMill CCSeries)
        {
            if (DBSeries == null || CCSeries == null)
                return false;

            if (DBSeries.Target2 != CCSeries.TargetDuration)
                return false;

            if (DBSeries.TargetAngle != CCSeries.TargetAngle)
                return false;

            return true;
        }
        private bool Match(MotionSerie DBSeries, ExportSeriesMotion CCSeries)
        {
            if (DBSeries == null || CCSeries == null)
                return false;

            if (DBSeries.Target2 != CCSeries.TargetDuration)
                return false;

            if (DBSeries.TargetAngle != CCSeries.TargetAngle)
                return false;

            return true;
        }

        /// <summary>
        /// Diagnostic routine with no assertions. It logs CalcTrainingDoneDate results for a fixed
        /// current time against several creation dates and month/day pairs, so the output must be
        /// checked by hand. The pairs include the creation day, the current day, a 29 February, and
        /// out-of-range values such as month 22 and day 40. An exception from CalcTrainingDoneDate
        /// is not caught here.
        /// </summary>
        public static void TEST_CalcTrainingDoneDate()
        {
            ErrorLogFile.LogRaw(System.Environment.NewLine + "Testing CalcTrainingDoneDate()...");

            int tr_month, tr_day;
            DateTime creationDate;
            DateTime now = new DateTime(2014, 5, 1, 13, 54, 44);

            ErrorLogFile.LogRaw("DateTime.NOW : " + now.ToString());

            creationDate = now.AddHours(-4);
            tr_month = now.Month;
            tr_day = now.Day; 
            DateTime test = TrainingFormula.CalcTrainingDoneDate(tr_month, tr_day, creationDate, now);
            ErrorLogFile.LogRaw("creationDate = " + creationDate.ToString() + " ::: day=" + tr_day + ", month=" + tr_month + " ::: => trainingDate = " + test.ToString());

            creationDate = new DateTime(2014, 1, 21, 14, 40, 40);
            tr_month = creationDate.Month;
            tr_day = creationDate.Day; 
            test = TrainingFormula.CalcTrainingDoneDate(tr_month, tr_day, creationDate, now);
            ErrorLogFile.LogRaw("creationDate = " + creationDate.ToString() + " ::: day=" + tr_day + ", month=" + tr_month + " ::: => trainingDate = " + test.ToString());

            creationDate = new DateTime(2014, 1, 21, 14, 40, 40);
            tr_month = now.Month;
            tr_day = now.Day; 
            test = TrainingFormula.CalcTrainingDoneDate(tr_month, tr_day, creationDate, now);
            ErrorLogFile.LogRaw("creationDate = " + creationDate.ToString() + " ::: day=" + tr_day + ", month=" + tr_month + " ::: => trainingDate = " + test.ToString());

            creationDate = new DateTime(2014, 1, 21, 14, 40, 40);
            tr_month = 3;
            tr_day = 30; 
            test = TrainingFormula.CalcTrainingDoneDate(tr_month, tr_day, creationDate, now);
            ErrorLogFile.LogRaw("creationDate = " + creationDate.ToString() + " ::: day=" + tr_day + ", month=" + tr_month + " ::: => trainingDate = " + test.ToString());

            creationDate = new DateTime(2013, 9, 15, 17, 30, 44);
            tr_month = creationDate.Month;
            tr_day = creationDate.Day; 
            test = TrainingFormula.CalcTrainingDoneDate(tr_month, tr_day, creationDate, now);
            ErrorLogFile.LogRaw("creationDate = " + creationDate.ToString() + " ::: day=" + tr_day + ", month=" + tr_month + " ::: => trainingDate = " + test.ToString());

            creationDate = new DateTime(2013, 9, 15, 17, 30, 44);
            tr_month = 12;
            tr_day = 30; 
            test = TrainingFormula.CalcTrainingDoneDate(tr_month, tr_day, creationDate, now);
            ErrorLogFile.LogRaw("creationDate = " + creationDate.ToString() + " ::: day=" + tr_day + ", month=" + tr_month + " ::: => trainingDate = " + test.ToString());

            creationDate = new DateTime(2013, 9, 15, 17, 30, 44);
            tr_month = 2;
            tr_day = 20; 
            test = TrainingFormula.CalcTrainingDoneDate(tr_month, tr_day, creationDate, now);
            ErrorLogFile.LogRaw("creationDate = " + creationDate.ToString() + " ::: day=" + tr_day + ", month=" + tr_month + " ::: => trainingDate = " + test.ToString());

            creationDate = new DateTime(2013, 9, 15, 17, 30, 44);
            tr_month = now.Month;
            tr_day = now.Day; 
            test = TrainingFormula.CalcTrainingDoneDate(tr_month, tr_day, creationDate, now);
            ErrorLogFile.LogRaw("creationDate = " + creationDate.ToString() + " ::: day=" + tr_day + ", month=" + tr_month + " ::: => trainingDate = " + test.ToString());

            creationDate = new DateTime(2008, 9, 15, 17, 30, 44);
            tr_month = 2;
            tr_day = 29;
            test = TrainingFormula.CalcTrainingDoneDate(tr_month, tr_day, creationDate, now);
            ErrorLogFile.LogRaw("creationDate = " + creationDate.ToString() + " ::: day=" + tr_day + ", month=" + tr_month + " ::: => trainingDate = " + test.ToString());

            creationDate = new DateTime(2014, 11, 21, 14, 40, 40);
            tr_month = 2;
            tr_day = 20;
            test = TrainingFormula.CalcTrainingDoneDate(tr_month, tr_day, creationDate, now);
            ErrorLogFile.LogRaw("creationDate = " + creationDate.ToString() + " ::: day=" + tr_day + ", month=" + tr_month + " ::: => trainingDate = " + test.ToString());

            creationDate = new DateTime(2014, 1, 21, 14, 40, 40);
            tr_month = 22;
            tr_day = 20;
            test = TrainingFormula.CalcTrainingDoneDate(tr_month, tr_day, creationDate, now);
            ErrorLogFile.LogRaw("creationDate = " + creationDate.ToString() + " ::: day=" + tr_day + ", month=" + tr_month + " ::: => trainingDate = " + test.ToString());

            creationDate = new DateTime(2014, 1, 21, 14, 40, 40);
            tr_month = 2;
            tr_day = 40;
            test = TrainingFormula.CalcTrainingDoneDate(tr_month, tr_day, creationDate, now);
            ErrorLogFile.LogRaw("creationDate = " + creationDate.ToString() + " ::: day=" + tr_day + ", month=" + tr_month + " ::: => trainingDate = " + test.ToString());

            creationDate = new DateTime(2014, 1, 21, 14, 40, 40);
            tr_month = 10;
            tr_day = 1;
            test = TrainingFormula.CalcTrainingDoneDate(tr_month, tr_day, creationDate, now);
            ErrorLogFile.LogRaw("creationDate = " + creationDate.ToString() + " ::: day=" + tr_day + ", month=" + tr_month + " ::: => trainingDate = " + test.ToString());

            // The last case moves the current time forward and uses a creation date almost a year
            // earlier, with a month/day one day before the creation day.
            now = new DateTime(2014, 6, 19, 13, 54, 44);
            creationDate = new DateTime(2013, 6, 21, 14, 40, 40);
            tr_month = 6;
            tr_day = 20;
            test = TrainingFormula.CalcTrainingDoneDate(tr_month, tr_day, creationDate, now);
            ErrorLogFile.LogRaw("creationDate = " + creationDate.ToString() + " ::: day=" + tr_day + ", month=" + tr_month + " ::: => trainingDate = " + test.ToString());
        }
    }
}
