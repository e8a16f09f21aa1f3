/*
 * The rules the card and report jobs rest on: TrainingFormula, MachineFormula (with the
 * TrainingTables they read), ConvertToDisplay, FilterTestResults and TransferErrorHandler. In the
 * Database collection because some of them read the database or the global date format.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using LorraZo.Business;
using LorraZo.Business.DataPersistServices;
using LorraZo.Controller;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using LorraZo.StringResource;
using Xunit;
using static LorraZo.Model.Enums;

namespace LorraZo.Tests
{
    [Collection("Database")]
    public class FormulaTests
    {
        [Fact]
        public void OneRepetitionMaximumUsesTheTableUpTo25RepsThenTheLogFormula()
        {
            // One repetition is 100 % of the one-repetition maximum, so the load comes back
            // unchanged.
            Assert.Equal(80, TrainingFormula.Calculate1RM(80, 1));
            // The expected values match the load divided by the table percentage and rounded: 50 /
            // 0.79 ≈ 63.3 gives 63, and 100 / 0.65 ≈ 153.8 gives 154.
            Assert.Equal(63, TrainingFormula.Calculate1RM(50, 12));     // 79 % in the table
            Assert.Equal(154, TrainingFormula.Calculate1RM(100, 25));   // 65 %, the table's last row
            // From 26 repetitions on, the percentage comes from the log formula instead of the
            // table: 100 / 0.646 ≈ 154.8 gives 155.
            Assert.Equal(155, TrainingFormula.Calculate1RM(100, 26));   // -9.88 ln 26 + 96.8 = 64.6 %
            // Zero repetitions give a maximum of 0.
            Assert.Equal(0, TrainingFormula.Calculate1RM(50, 0));
        }

        [Fact]
        public void LoadsSnapToTheMachineStepThenToItsRange()
        {
            MachineQuantity quantity = new MachineQuantity { Step = 5, MinVal = 10, MaxVal = 100 };
            // A load snaps to the nearest multiple of the step (47 down to 45, 48 up to 50), and
            // the snapped value is then held within 10 to 100, so 3 rises to 10 and 300 falls to
            // 100. With a step of 1, the load stays at 47.
            Assert.Equal(new[] { 45, 50, 10, 100, 47 },
                         new[] { TrainingFormula.CalculateMachineTargetLoad(47, quantity), TrainingFormula.CalculateMachineTargetLoad(48, quantity),
                                 TrainingFormula.CalculateMachineTargetLoad(3, quantity), TrainingFormula.CalculateMachineTargetLoad(300, quantity),
                                 TrainingFormula.CalculateMachineTargetLoad(47, new MachineQuantity { Step = 1, MinVal = 0, MaxVal = 100 }) });
            Assert.Equal(45, TrainingFormula.GetPercentOfAbsoluteValueForMachine(quantity, 75, 62));   // 46.5 -> 46 -> 45
        }

        [Fact]
        public void StatusDoneComparesTheLoadWithTheTargetWithinTheBand()
        {
            // Without a band, a load above the target is MORE, an equal load is OK, a load below
            // it is ALMOST, and a load of 0 is NOT_STARTED.
            Assert.Equal(new[] { StatusDone.MORE, StatusDone.OK, StatusDone.ALMOST, StatusDone.NOT_STARTED },
                         new[] { TrainingFormula.GetStatusDone(50, 51), TrainingFormula.GetStatusDone(50, 50),
                                 TrainingFormula.GetStatusDone(50, 49), TrainingFormula.GetStatusDone(50, 0) });
            // With a band of 1, loads within one of the target (49 to 51) count as OK; 52 is MORE
            // and 48 is ALMOST.
            Assert.Equal(new[] { StatusDone.MORE, StatusDone.OK, StatusDone.OK, StatusDone.ALMOST },
                         new[] { TrainingFormula.GetStatusDone(50, 52, 1), TrainingFormula.GetStatusDone(50, 51, 1),
                                 TrainingFormula.GetStatusDone(50, 49, 1), TrainingFormula.GetStatusDone(50, 48, 1) });
        }

        [Fact]
        public void DoneDateIsTheCardsDayBetweenItsCreationAndNow()
        {
            // The span crosses a year end, so the year of the card's day comes from the span:
            // 12/28 falls in 2023 and 1/5 falls in 2024.
            DateTime created = new DateTime(2023, 12, 20, 10, 0, 0), now = new DateTime(2024, 1, 5, 15, 30, 0);
            // A day strictly between creation and now keeps the creation time of day, 10:00.
            Assert.Equal(new DateTime(2023, 12, 28, 10, 0, 0), TrainingFormula.CalcTrainingDoneDate(12, 28, created, now));
            Assert.Equal(now, TrainingFormula.CalcTrainingDoneDate(1, 5, created, now));          // today: now's time
            Assert.Equal(created, TrainingFormula.CalcTrainingDoneDate(12, 20, created, now));    // creation day: its time
            // 2024 has a February 29, but it lies after now, and 2023 has none, so no date in the
            // span matches.
            Assert.Equal(now, TrainingFormula.CalcTrainingDoneDate(2, 29, created, now));         // no such day in the span
            // Here creation and now are the same moment, so the result equals both.
            Assert.Equal(created, TrainingFormula.CalcTrainingDoneDate(12, 28, created, created)); // created after now: now
        }

        [Fact]
        public void MaxHeartRateComesFromTheLastConconiTestElseThePatientElseTheAge()
        {
            // The data layer needs the working settings before the patient can be saved.
            DatabaseTests.Start();
            ErrorCodeApp error;
            Patient patient = new Patient { FirstName = "Max", Surname = "Heart", Gender = 0, DateOfBirth = new DateTime(1970, 1, 15), CreationDate = DateTime.Now };
            // The new patient has no MaxHR; SaveNewPatient returns the new patient's ID.
            int patientID = DB_Patient.SaveNewPatient(patient, out error);
            MaxHrType type;
            // With no stored maximum and no test, the maximum is 220 minus the patient's age,
            // marked FORMULA.
            Assert.Equal(220 - patient.Age, TrainingFormula.GetMaxHr(patientID, 0, out type));
            Assert.Equal(MaxHrType.FORMULA, type);

            using (UnitOfWork uow = new UnitOfWork())
            {
                // The patient fetched through this unit of work is changed in place and is saved,
                // together with the new indication, by the SaveUow below.
                uow.Patients.GetByPrimaryKey(patientID).MaxHR = 185;
                Indication indication = new Indication { PatientID = patientID, CreationDate = DateTime.Now };
                uow.Indications.Insert(indication);
                // Saving gives the indication its IndicationID, which the test result below needs.
                uow.SaveUow(out int saved);
                // GetMaxHr reads what was saved, so the patient's own 185 now wins over the age
                // formula.
                Assert.Equal(185, TrainingFormula.GetMaxHr(patientID, 0, out type));
                Assert.Equal(MaxHrType.MANUAL, type);

                TestResult conconi = new TestResult { IndicationID = indication.IndicationID, DoneDate = DateTime.Now, Name = "" };
                // A motion result with the Conconi exercise ID and a measured heart rate of 178.
                conconi.motiontest_results.Add(new MotiontestResult { ExerciseID = (int)CardioTestID.MOTION_CONCONI, HrMeasure = 178 });
                uow.TestResults.Insert(conconi);
                uow.SaveUow(out saved);
            }
            // The Conconi measurement of 178 now wins over the patient's stored 185.
            Assert.Equal(178, TrainingFormula.GetMaxHr(patientID, 0, out type));
            Assert.Equal(MaxHrType.CONCONI, type);
        }

        [Fact]
        public void BodyMassIndexAndAgeFormulasGuardTheirLimits()
        {
            // With the height in centimetres, 80 / 1.8² ≈ 24.69. A height of 0 gives 0 instead of
            // dividing by zero.
            Assert.Equal(24.69, TrainingFormula.GetBMI(80, 180), 2);
            Assert.Equal(0, TrainingFormula.GetBMI(80, 0));
            // 220 − 45 = 175; for an age of 230 the result is held at 1 instead of going negative.
            Assert.Equal(new[] { 175, 1 }, new[] { TrainingFormula.GetDefaultHRMaxWithAge(45), TrainingFormula.GetDefaultHRMaxWithAge(230) });
            // 70 / 1.75² ≈ 22.857, returned in thousandths as 22857; a weight of 0 gives 0.
            Assert.Equal(new[] { 22857, 0 }, new[] { MachineFormula.SerieMotion_getMilliBMI(70, 175), MachineFormula.SerieMotion_getMilliBMI(0, 175) });
        }

        [Fact]
        public void TestSettingsFollowTheAgeAndSexBands()
        {
            // The heart rate limit drops from 170 to 160 at age 60.
            Assert.Equal(new[] { 170, 160 }, new[] { MachineFormula.GetHrLimitForTest(59), MachineFormula.GetHrLimitForTest(60) });
            // Male start speeds change at 30 and again after 50: age 29 gives 750, ages 30 and 50
            // give 600, and age 51 gives 450. A 51-year-old woman starts at 350.
            Assert.Equal(new[] { 750, 600, 600, 450, 350 },
                         new[] { MachineFormula.GetQualaFenStartSpeed(29, Gender.MALE), MachineFormula.GetQualaFenStartSpeed(30, Gender.MALE),
                                 MachineFormula.GetQualaFenStartSpeed(50, Gender.MALE), MachineFormula.GetQualaFenStartSpeed(51, Gender.MALE),
                                 MachineFormula.GetQualaFenStartSpeed(51, Gender.FEMALE) });
            Assert.Equal(new[] { 1200, 650 }, new[] { MachineFormula.GetQualaFenMaxSpeed(29, Gender.MALE), MachineFormula.GetQualaFenMaxSpeed(51, Gender.FEMALE) });
            // Age and sex choose each value: a 30-year-old man starts at 60, while a 29-year-old
            // woman starts at 65.
            Assert.Equal(new[] { 60, 65 }, new[] { MachineFormula.GetENMillStartSpeed(30, Gender.MALE), MachineFormula.GetENMillStartSpeed(29, Gender.FEMALE) });
            Assert.Equal(new[] { 144, 148 }, new[] { MachineFormula.GetCB12Hr(40, Gender.MALE), MachineFormula.GetCB12Hr(41, Gender.FEMALE) });
        }

        [Fact]
        public void WalkingTestsAreRatedInTheirNormBands()
        {
            int min, max;
            Assert.Equal(255, MachineFormula.SerieMotion_TwoKmWalkingPercentage(40, Gender.FEMALE, 120, 22000, 15));
            // A percentage of 125 lies in the band from 110 to 130 and rates 3; the band limits
            // come back through min and max.
            Assert.Equal(new[] { 3, 110, 130 }, new[] { MachineFormula.SerieMotion_TwoKmWalkingIndex(125, out min, out max), min, max });
            // 40 falls in the lowest band, which rates 0 and is reported as 0 to 70.
            Assert.Equal(new[] { 0, 0, 70 }, new[] { MachineFormula.SerieMotion_TwoKmWalkingIndex(40, out min, out max), min, max });
            Assert.Equal(new[] { 0, 0, 70 }, new[] { MachineFormula.SerieMotion_TwoKmWalkingIndex(60, out min, out max), min, max });
            // 130, equal to the top threshold, reaches rating 4, and the open top band reports its
            // max as 0.
            Assert.Equal(new[] { 4, 130, 0 }, new[] { MachineFormula.SerieMotion_TwoKmWalkingIndex(130, out min, out max), min, max });

            // Cooper: a distance equal to a threshold reaches the next rating; ages 30-39 and 12 and under have their own tables.
            Assert.Equal(new[] { 2, 1900, 2300 }, new[] { MachineFormula.SerieMotion_CooperFitnessIndex(35, Gender.MALE, 1900, out min, out max), min, max });
            // An 11-year-old uses the table for ages 12 and under, where 1000 lies below the first
            // threshold of 1662 and rates 0.
            Assert.Equal(new[] { 0, 0, 1662 }, new[] { MachineFormula.SerieMotion_CooperFitnessIndex(11, Gender.FEMALE, 1000, out min, out max), min, max });
            // 3000 passes the top threshold of 2400 for a 65-year-old man; again the open band
            // reports its max as 0.
            Assert.Equal(new[] { 4, 2400, 0 }, new[] { MachineFormula.SerieMotion_CooperFitnessIndex(65, Gender.MALE, 3000, out min, out max), min, max });

            int norm = MachineFormula.SerieMotion_Metric_SixMWTNormMilli(170, 40, 70, Gender.MALE);
            // 600 against a norm of 804310 thousandths is about 74.6 %, returned as 74, so the
            // percentage is cut rather than rounded.
            Assert.Equal(new[] { 804310, 74 }, new[] { norm, MachineFormula.SerieMotion_SixMWTNormPercentage(600, norm) });
            // 74 rates 4 and 60 rates 2, while 40 and 45 both rate 0.
            Assert.Equal(new[] { 4, 2, 0 }, new[] { MachineFormula.SerieMotion_SixMinutesWalkingFitnessIndex(74),
                                                    MachineFormula.SerieMotion_SixMinutesWalkingFitnessIndex(60),
                                                    MachineFormula.SerieMotion_SixMinutesWalkingFitnessIndex(40) });
            Assert.Equal(0, MachineFormula.SerieMotion_SixMinutesWalkingFitnessIndex(45));
        }

        [Fact]
        public void ValuesTimesAndDatesAreShownInTheChosenFormat()
        {
            // The culture and the date format are global, so both are saved here and restored in
            // the finally block, leaving them unchanged for other tests.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            DateAndTimeFormat format = GlobalSettings.DtFormat;
            // The invariant culture fixes the decimal point, so 1234 at precision 2 reads "12.34".
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // 3725 seconds show as 62:05, because minutes are not carried into hours. A
                // fitness level of 95 shows as empty text, and 100 shows as "+/-".
                Assert.Equal(new[] { "12.34", "1234", "02:05", "62:05", "", "+/-" },
                             new[] { ConvertToDisplay.IntWithPrecisionToString(1234, 2), ConvertToDisplay.IntWithPrecisionToString(1234, 0),
                                     ConvertToDisplay.SecondsToTimeString(125), ConvertToDisplay.SecondsToTimeString(3725),
                                     ConvertToDisplay.GetStrFitnessNivo(95), ConvertToDisplay.GetStrFitnessNivo(100) });
                // Doubles are cut, not rounded: 12.349 at precision 2 gives 1234, and 12.9 at
                // precision 0 gives 12. 50.0 kcal converts to 209 kJ, and 209 kJ converts back to
                // 49.9 kcal, one tenth below the start.
                Assert.Equal(new[] { 1234, 12, 209, 499 },
                             new[] { ConvertToDisplay.DoubleWithPrecisionToInt(12.349, 2), ConvertToDisplay.DoubleWithPrecisionToInt(12.9, 0),
                                     ConvertToDisplay.KcalWithPrecisionTokJ(500, 1), ConvertToDisplay.kJToKcalWithPrecision(209, 1) });

                DateTime day = new DateTime(2024, 3, 1);
                List<string> shown = new List<string>();
                foreach (DateAndTimeFormat f in new[] { DateAndTimeFormat.DMY, DateAndTimeFormat.MDY, DateAndTimeFormat.YMD })
                {
                    // InitDTFormat changes the global format that GetDateFormattedString reads, so
                    // each pass shows March 1 in its own order.
                    GlobalSettings.InitDTFormat(f);
                    shown.Add(ConvertToDisplay.GetDateFormattedString(day));
                }
                Assert.Equal(new[] { "01/03/2024", "03/01/2024", "2024/03/01" }, shown);
            }
            finally
            {
                GlobalSettings.InitDTFormat(format);
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ResultsPassTheFilterOnlyForSelectedIdsAndWithinTheDates()
        {
            // A result done at 14:00 on March 10 under indication 3.
            TestResult result = new TestResult { IndicationID = 3, DoneDate = new DateTime(2024, 3, 10, 14, 0, 0) };
            List<int> three = new List<int> { 3 };
            DateTime day = new DateTime(2024, 3, 10);
            // The 14:00 result still passes an end date of midnight on the same day, so the end is
            // compared by day. A checked start one day later or a checked end one day earlier
            // excludes it, and a null result does not pass.
            Assert.Equal(new[] { true, false, true, false, true, false, false },
                         new[] { FilterTestResults.DataPassesFilter(result, three, false, false, day, day),
                                 FilterTestResults.DataPassesFilter(result, new List<int> { 4 }, false, false, day, day),
                                 FilterTestResults.DataPassesFilter(result, three, true, true, day, day),                 // both ends inclusive
                                 FilterTestResults.DataPassesFilter(result, three, true, false, day.AddDays(1), day),
                                 FilterTestResults.DataPassesFilter(result, three, false, true, day.AddDays(-1), day),    // unchecked start ignored
                                 FilterTestResults.DataPassesFilter(result, three, false, true, day, day.AddDays(-1)),
                                 FilterTestResults.DataPassesFilter((TestResult)null, three, false, false, day, day) });
            // Each overload filters by its own ID: a strength result by ExerciseID, an extra test
            // by ExtraTestID and an indication by IndicationID. A null indication does not pass.
            Assert.Equal(new[] { true, false, true, false },
                         new[] { FilterTestResults.DataPassesFilter(new StrengthtestResult { ExerciseID = 1 }, new List<int> { 1 }),
                                 FilterTestResults.DataPassesFilter(new ExtratestResult { ExtraTestID = 5 }, new List<int> { 1 }),
                                 FilterTestResults.DataPassesFilter(new Indication { IndicationID = 3 }, three),
                                 FilterTestResults.DataPassesFilter((Indication)null, three) });
        }

        [Fact]
        public void OnlyAForcedReadGoesOnWithACardWithoutNewDataAndAWriteIsRefusedOnACardError()
        {
            WpfStandIn.Install();
            UserResultStatus result;
            // A passive read stops on a card without new data and reports an error whose message
            // joins two strings with a space.
            Assert.False(TransferErrorHandler.ValidForPassiveRetrieval(ErrorCodeTransferModule.E_NO_NEW_DATA, out result));
            Assert.Equal(new object[] { ResultStatusCode.ERROR, Strings.ErrCC_DataNoNew + " " + Strings.ErrCC_DataNotPerformed },
                         new object[] { result.StatusCode, result.StatusMsg });
            // A forced read goes on with the same card and reports success.
            Assert.True(TransferErrorHandler.ValidForForcedRetrieval(ErrorCodeTransferModule.E_NO_NEW_DATA, out result));
            Assert.Equal(ResultStatusCode.SUCCESS, result.StatusCode);
            // A missing card stops even a forced read, with the no-card message.
            Assert.False(TransferErrorHandler.ValidForForcedRetrieval(ErrorCodeTransferModule.E_NO_MCARD, out result));
            Assert.Equal(Strings.ErrCC_NoCard, result.StatusMsg);
            // A corrupt card still lets a forced read go on.
            Assert.True(TransferErrorHandler.ValidForcedRead(ErrorCodeTransferModule.E_CARD_CORRUPT, out result));

            // A write is refused on an invalid header, with an ERROR status and the invalid-header
            // message.
            Assert.False(TransferErrorHandler.ValidWrite(ErrorCodeTransferModule.E_HEADER_INVALID, out result));
            Assert.Equal(new object[] { ResultStatusCode.ERROR, Strings.ErrCC_InvalidHeader }, new object[] { result.StatusCode, result.StatusMsg });
        }
    }
}
