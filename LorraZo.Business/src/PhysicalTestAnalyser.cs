/*
 * Turns the data read back from a returned training card into one TestResult. Analyse derives the
 * done date, looks up the test's indication when the card has a client, then walks the done
 * exercises. Each exercise is dispatched by series type to an analysis that reads only its first
 * series. Analyse needs the four card parts from the full constructor, because the parameterless
 * one leaves them unset. The motion analysis also reads the patient's age, gender, weight and
 * height to score walking tests against norms.
 */
using System;
using LorraZo.DataAccess.Repositories;
using LorraZo.TransferInterface;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.DataAccess.Interfaces;

namespace LorraZo.Business
{
    public class PhysicalTestAnalyser
    {
        /// <summary>
        /// The card parts are kept for one Analyse call and shared with MotionAnalysis, which reads
        /// _patient.
        /// </summary>
        private ExportCardheader _cardheader;
        private ExportExerciseList _exercises;
        private ExportPatient _patient;
        private ExportTraining _training;

        public PhysicalTestAnalyser(ExportCardheader cardheader, ExportExerciseList newExercises, ExportPatient patient, ExportTraining training)
        {
            _cardheader = cardheader;
            _exercises = newExercises;
            _patient = patient;
            _training = training;
        }

        /// <summary>
        /// Leaves every card part null, so Analyse and MotionAnalysis need instances built with the
        /// other constructor.
        /// </summary>
        public PhysicalTestAnalyser()
        {
        }

        /// <summary>
        /// Always returns true and passes the result out through test. Exercises that are not done,
        /// have no series, or whose analysis gives null are left out of the result lists.
        /// </summary>
        public bool Analyse(out TestResult test)
        {
            int month = _training.Month;
            int day = _training.Day;
            DateTime cardCreationDate = _cardheader.CardCreationDate;
            DateTime now = DateTime.Now;
            // Only month and day come from the training record. The formula derives the full done
            // date from them together with the card creation date and the current time.
            var doneDate = TrainingFormula.CalcTrainingDoneDate(month, day, cardCreationDate, now);
            test = new TestResult { DoneDate = doneDate, Name = "" };

            // With a client ID of 0, the indication stays 0 and no database lookup is made.
            if (_patient.ClientID == 0)
            {
                test.IndicationID = 0;
            }
            else
            {
                using (UnitOfWork uow = new UnitOfWork())
                {
                    int indicationID;
                    // The training's unique ID is cast to int and used as the ongoing test ID for
                    // this lookup.
                    uow.OngoingTests.GetIndicationIDByTestID((int)_training.UniqueID, out indicationID);
                    test.IndicationID = indicationID;
                }
            }

            // A card without an exercise list still yields a result that has only the date and
            // indication.
            if ((_exercises != null) && (_exercises.Exercises != null))
            {
                foreach (ExportExercise exe in _exercises.Exercises)
                {
                    if (exe.Done && exe.SeriesList != null && exe.SeriesList.Count > 0)
                    {
                        // Series types without a case here are ignored.
                        switch (exe.SeriesType)
                        {
                            case SeriesType.SERIES_STRENGTH:
                                StrengthtestResult sres = StrengthAnalysis(exe);
                                if (sres != null)
                                {
                                    test.strengthtest_results.Add(sres);
                                }
                                break;
                            case SeriesType.SERIES_CARDIO:
                                CardiotestResult cres = CardioAnalysis(exe);
                                if (cres != null)
                                {
                                    test.cardiotest_results.Add(cres);
                                }
                                break;
                            case SeriesType.SERIES_MILL:
                                MilltestResult mres = MillAnalysis(exe);
                                if (mres != null)
                                {
                                    test.milltest_results.Add(mres);
                                }
                                break;
                            case SeriesType.SERIES_MOTION:
                                MotiontestResult motres = MotionAnalysis(exe);
                                if (motres != null)
                                {
                                    test.motiontest_results.Add(motres);
                                }
                                break;
                        }
                    }
                }
            }

            return true;

        }

        /// <summary>
        /// Takes repetitions, duration and last load from the first series only, then derives the
        /// one-repetition maximum from that load and those reps. Manual is set to 0 in every
        /// analysis here.
        /// </summary>
        private static StrengthtestResult StrengthAnalysis(ExportExercise exercise)
        {
            ExportSeries ser = exercise.SeriesList[0] as ExportSeries;
            var res = new StrengthtestResult { ExerciseID = exercise.ExerciseID, Reps = ser.RepsDone, Manual = 0, Duration = ser.DurationDone, Resistance = ser.LastLoad };
            res.OneRM = TrainingFormula.Calculate1RM(res.Resistance, res.Reps);
            return res;
        }

        /// <summary>
        /// The exercise ID selects the cardio test, and each test keeps its results in different
        /// series fields. For example, CARDIO_BIKE_VO2 takes VO2Max per kg from Speed1 and VO2Max from
        /// Speed2, while CARDIO_BIKE_CB12 takes the fitness index from HrMeasure. An unknown ID returns
        /// null, which Analyse skips.
        /// </summary>
        private static CardiotestResult CardioAnalysis(ExportExercise exercise)
        {
            ExportSeriesCardio ser = exercise.SeriesList[0] as ExportSeriesCardio;
            CardiotestResult res = null;

            switch ((CardioTestID)exercise.ExerciseID)
            {
                case CardioTestID.CARDIO_BIKE_VO2:
                    res = new CardiotestResult() { ExerciseID = exercise.ExerciseID, Manual = 0, TargetLoad = ser.TargetLoad, Hr = ser.Hr, HrMax = ser.HrLimit, HrMeasure = ser.HrMeasure, Power = ser.Power, Work = ser.Work, Duration = ser.Duration, VO2MaxKg = ser.Speed1, VO2Max = ser.Speed2 };
                    break;
                case CardioTestID.CARDIO_BIKE_CB12:
                    res = new CardiotestResult() { ExerciseID = exercise.ExerciseID, Manual = 0, TargetDuration = ser.TargetDuration, TargetLoad = ser.TargetLoad, HrMax = ser.HrLimit, FitnessIndex = ser.HrMeasure, Power = ser.Power, Work = ser.Work, Duration = ser.Duration, FitnessLevel = ser.Speed2 };
                    break;
                case CardioTestID.CARDIO_BIKE_CP3:
                    // The fitness index is Torque divided by 5, so a Torque of 150 stores 30.
                    // Efficiency comes from Speed1.
                    res = new CardiotestResult() { ExerciseID = exercise.ExerciseID, Manual = 0, TargetDuration = ser.TargetDuration, TargetLoad = ser.TargetLoad, Hr = ser.Hr, HrMax = ser.HrLimit, Work = ser.Work, Duration = ser.Duration, FitnessLevel = ser.Speed2, FitnessIndex = ser.Torque / 5, Efficiency = ser.Speed1 };
                    break;
                case CardioTestID.CARDIO_BIKE_STEEPRAMP:
                    // For the bike test, the fitness index comes from Speed1, VO2Max from Speed2
                    // and efficiency from Distance.
                    res = new CardiotestResult() { ExerciseID = exercise.ExerciseID, Manual = 0, Duration = ser.Duration, HrMeasure = ser.HrMeasure, Power = ser.Power, Work = ser.Work, FitnessIndex = ser.Speed1, VO2Max = ser.Speed2, Efficiency = ser.Distance };
                    break;
            }

            return res;
        }

        /// <summary>
        /// Only MILL_CONCONI and MILL_UKK are handled, and any other ID returns null.
        /// </summary>
        private static MilltestResult MillAnalysis(ExportExercise exercise)
        {
            ExportSeriesMill ser = exercise.SeriesList[0] as ExportSeriesMill;
            MilltestResult res = null;

            switch ((CardioTestID)exercise.ExerciseID)
            {
                case CardioTestID.MILL_CONCONI:
                    res = new MilltestResult() { ExerciseID = exercise.ExerciseID, Manual = 0, Duration = ser.Duration, Work = ser.Work };
                    // A positive Angle decides where the Cooper values sit. With Angle above 0,
                    // heart rate comes from Angle and speed from Speed, and the test counts as
                    // complete. Otherwise heart rate comes from HrMeasure and speed from Distance,
                    // and the test is incomplete.
                    if (ser.Angle > 0)
                    {
                        res.Hr = ser.Angle;
                        res.Speed = ser.Speed;
                        res.TestComplete = 1;
                    }
                    else
                    {
                        res.Hr = ser.HrMeasure;
                        res.Speed = ser.Distance;
                        res.TestComplete = 0;
                    }                    
                    break;
                case CardioTestID.MILL_UKK:
                    res = new MilltestResult() { ExerciseID = exercise.ExerciseID, Manual = 0, Speed = ser.Speed, Duration = ser.Duration, Hr = ser.HrMeasure, Distance = ser.Distance };
                    // A distance of at least 200 counts as complete, and the fitness index is then
                    // taken from Angle. A distance of 199 gives TestComplete 0 and index 0.
                    if (ser.Distance >= 200)
                    {
                        res.TestComplete = 1;
                        res.FitnessIndex = ser.Angle;
                    }
                    else
                    {
                        res.TestComplete = 0;
                        res.FitnessIndex = 0;
                    }
                    break;
            }

            return res;
        }

        /// <summary>
        /// An instance method because scoring needs the stored patient. It copies the common motion
        /// fields, then each test ID sets completeness and, for walking tests, a norm-based score.
        /// An unknown ID keeps just the common fields.
        /// </summary>
        private MotiontestResult MotionAnalysis(ExportExercise exercise)
        {
            ExportSeriesMotion ser = exercise.SeriesList[0] as ExportSeriesMotion;
            MotiontestResult res = new MotiontestResult()
            {
                ExerciseID = exercise.ExerciseID,
                Manual = 0,

                HrMeasure = ser.HrMeasure,
                Duration = ser.Duration,
                Work = ser.Work,
                MET = ser.MET,
                Distance = ser.Distance,
                VO2 = ser.VO2,
                Angle = ser.Angle,
                HrMin = ser.HrMin,
                HrMax = ser.HrMax,
                HrAvg = ser.HrAvg          
            };
            // These are scratch values for the scoring formulas. Only normPercentage and
            // fitnessIndex end up in the result.
            int normPercentage, norm, fraction, fitnessIndex;
            
            switch ((CardioTestID)exercise.ExerciseID)
            {
                case CardioTestID.MOTION_CONCONI:
                    // AutoSpeed from the card serves as the completion flag.
                    res.TestComplete = (sbyte)ser.AutoSpeed;
                    res.Speed = ser.Speed;
                    break;
                case CardioTestID.MOTION_UKK:
                    // The test is complete only when the distance is exactly 2000. The norm
                    // percentage uses age, gender, average heart rate, the BMI value from
                    // SerieMotion_getMilliBMI and the duration. The index is then graded from that
                    // percentage.
                    res.TestComplete = (res.Distance == 2000) ? (sbyte)1 : (sbyte)0;
                    res.Speed = ser.Speed;
                    normPercentage = MachineFormula.SerieMotion_TwoKmWalkingPercentage(_patient.Age, _patient.Gender, res.HrAvg, MachineFormula.SerieMotion_getMilliBMI(_patient.Weight, _patient.Height), res.Duration);
                    fitnessIndex = MachineFormula.SerieMotion_TwoKmWalkingIndex(normPercentage, out norm, out fraction);
                    res.Norm = normPercentage;
                    res.FitnessIndex = fitnessIndex;
                    break;
                case CardioTestID.MOTION_COOPER:
                    // Duration must equal 720 exactly, so 719 or 721 marks the test incomplete.
                    // The index is scored from distance, age and gender, and no norm percentage is
                    // stored for this test.
                    res.TestComplete = (res.Duration == 720) ? (sbyte)1 : (sbyte)0;
                    res.Speed = ser.Speed;
                    fitnessIndex = MachineFormula.SerieMotion_CooperFitnessIndex(_patient.Age, _patient.Gender, res.Distance, out norm, out fraction);
                    res.FitnessIndex = fitnessIndex;
                    break;
                case CardioTestID.MOTION_6MWT:
                    // Duration must be exactly 360. The walked distance becomes a percentage of a
                    // norm distance computed from height, age, weight and gender. The index is
                    // derived from that percentage alone.
                    res.TestComplete = (res.Duration == 360) ? (sbyte)1 : (sbyte)0;
                    res.Speed = ser.Speed;
                    normPercentage = MachineFormula.SerieMotion_SixMWTNormPercentage(res.Distance, MachineFormula.SerieMotion_Metric_SixMWTNormMilli(_patient.Height, _patient.Age, _patient.Weight, _patient.Gender));
                    fitnessIndex = MachineFormula.SerieMotion_SixMinutesWalkingFitnessIndex(normPercentage);
                    res.Norm = normPercentage;
                    res.FitnessIndex = fitnessIndex;
                    break;
                case CardioTestID.MOTION_CLAUDICATIO:
                    // This test reuses fields: AutoSpeed as completion, TargetDuration as
                    // pain-free time and Speed as pain-free distance.
                    res.TestComplete = (sbyte)ser.AutoSpeed;
                    res.PainFreeTime = ser.TargetDuration;
                    res.PainFreeDistance = ser.Speed;
                    break;
            }
            return res;
        }


    }
}
