/*
 * Computes the numbers a training plan is built from: one-repetition maximum (1RM), maximum heart
 * rate, BMI, default treadmill speed and machine loads. Each estimate follows a fallback chain
 * that takes the patient's latest test result first, then stored patient data, and then a table or
 * an age-and-sex default. Every database read opens and disposes its own UnitOfWork, so the
 * methods share no state and can be called in any order. Loads pass through RoundToStep, which
 * snaps them to the machine's step and clamps them to its MinVal and MaxVal. Further helpers turn
 * reps into a 1RM, place a missed session's done date, and rate a set against its target.
 */
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using System;
using System.Collections.Generic;
using System.Linq;


namespace LorraZo.Business
{
  public class TrainingFormula
  {
    /// <summary>
    /// Always returns DateTime(1,1,1), which equals DateTime.MinValue.
    /// </summary>
    public static DateTime DEFAULT_DOB() { return new DateTime(1,1,1);}

    //------------------------------------------------------------------------
    #region Patient

    // Get Body Mass Index
    public static double GetBMI(int weight, int height)
    {
      // A zero weight or height returns 0 instead of dividing by zero; other values are not
      // range-checked.
      if (weight == 0 || height == 0)
        return 0;
      // The 100 × 100 factor converts a height in centimetres to metres, giving kg/m²; weight 80
      // and height 180 give 800000 / 32400 ≈ 24.7.
      double BMI = weight * 100.0 * 100.0 / (height * height);
      return BMI;
    }

    // Get 1 RM & RmType
    public static int Get1RM(int patientID, int exerciseID, out OneRMType oneRMType, out DateTime oneRMDate)
    {
      // GetPatientLast1RM may fall back to the exercise 100 lower, and it sets oneRMDate even when
      // the weighted default is used below.
      int _1RM = GetPatientLast1RM(patientID, exerciseID, out oneRMDate);

      if (_1RM > 0)
      {
        oneRMType = OneRMType.TEST;
      }
      else
      {
        oneRMType = OneRMType.DEFAULT;
        _1RM = GetWeightedDefault1RM(exerciseID, patientID);
      }

      // Both paths are rounded to the machine step and clamped to its range; an exercise without a
      // MachineQuantity keeps the raw value.
      _1RM = CalculateMachineTargetLoad(_1RM, exerciseID);      
     
      return  _1RM;
    }

    // Get Max Hr & HrType
    public static int GetMaxHr(int patientID, int preferredExerID, out MaxHrType maxHrType)
    {
      // The fallback order is the newest Conconi heart rate from a cardio test, then the max HR
      // stored on the patient, then 220 minus age; maxHrType reports which source gave the value.
      int maxHr = GetPatientLastConconiHr(patientID, preferredExerID);
      if (maxHr > 0)
      {
        maxHrType = MaxHrType.CONCONI;
        return maxHr;
      }

      using (UnitOfWork unitOfWork = new UnitOfWork())
      {
        maxHr = unitOfWork.Patients.GetPatientMaxHR(patientID);
      }

      if (maxHr>0)
      {
        maxHrType = MaxHrType.MANUAL;
        return maxHr;
      }

      maxHrType = MaxHrType.FORMULA;

      return GetDefaultHRMaxForPatient(patientID);
    }

    //------------------------------------------------------------------------
    public static int Get1RMTestResistanceBasedOnPatient(int patientID, int exerciseID)
    {
      int resistance = 0;

      using (UnitOfWork unitOfWork = new UnitOfWork())
      {
        resistance = unitOfWork.TestResults.GetPatientLast1RMResistance(patientID, exerciseID);

        if (resistance ==0)
        {
          DateTime oneRMDate;
          // When the last 1RM test has no resistance, the method uses 75% of the last 1RM value,
          // truncated; a 1RM of 83 gives (int)62.25 = 62, and with no 1RM at all the result stays
          // 0.
          resistance = (int)(0.75 *  unitOfWork.TestResults.GetPatientLast1RMValue(patientID, exerciseID, out oneRMDate));
        }
      }


      return resistance;

    }

    //------------------------------------------------------------------------
    public static int Calculate1RMTestResistanceBasedOnAgeSex(int exerciseID, int age, Gender sex)
    {
      // The same 75% rule is applied to the weighted default, so it works for a patient with no
      // history; a default 1RM of 100 for a woman aged 30 gives 100 × 1.2 = 120 and then 90.
      int resistance = (int)(0.75 * TrainingFormula.GetWeightedDefault1RM(exerciseID, age, sex));
      return resistance;
    }

    //------------------------------------------------------------------------
    public static int CalculateMachineTargetLoad(int resistance, int exerciseID)
    {
      int returnResistance = resistance;

      // Step and limits come from GlobalData; an exercise without an entry is returned unrounded.
      MachineQuantity machineQuantity = GlobalData.ExerIDTestID_Quantity(exerciseID);

      if (machineQuantity != null)
        returnResistance = RoundToStep(resistance, machineQuantity);

      return returnResistance;

    }

    //------------------------------------------------------------------------
    public static int CalculateMachineTargetLoad(int resistance, MachineQuantity machineQuantity)
    {
      int returnResistance = resistance;

      if (machineQuantity != null)
        returnResistance = RoundToStep(resistance, machineQuantity);
      return returnResistance;
    }


    //------------------------------------------------------------------------
    private static float GetAgeSexFactor(int age, Gender sex)
    {
      // Any Gender other than FEMALE uses the second table. The bands are half-open, so age 20
      // falls in the 20–39 band and an age of 0 or below falls in the first band.
      float factor = 1;

      if (sex == Gender.FEMALE)
      {
        // below assumptions has no validity
        if (age < 20) factor = 0.6f;
        else if (age >= 20 && age < 40) factor = 1.2f;
        else if (age >= 40 && age < 60) factor = 1f;
        else if (age >= 60) factor = 0.8f;
      }
      else
      {
        // below assumptions has no validity
        if (age < 20) factor = 0.4f;
        else if (age >= 20 && age < 40) factor = 0.8f;
        else if (age >= 40 && age < 60) factor = 0.66f;
        else if (age >= 60) factor = 0.53f;
      }

      return factor;
    }
    //------------------------------------------------------------------------
    public static int GetWeightedDefault1RM(int exerciseID, int age, Gender sex)
    {
      float weightedDefault1RM = 0;

      using (var unitOfWork = new UnitOfWork())
      {
        weightedDefault1RM = unitOfWork.Tests.GetDefault1RM(exerciseID);
      }

      // The float product is truncated; a default of 60 for a man aged 65 gives 60 × 0.53 = 31.8,
      // which is returned as 31.
      weightedDefault1RM *= GetAgeSexFactor(age, sex);

      return (int)weightedDefault1RM;
    }

    public static int GetWeightedDefault1RM(int exerciseID, int patientID)
    {
      int age = 0;
      Gender sex = Gender.FEMALE;

      using (var unitOfWork = new UnitOfWork())
      {
        Patient patient;
        if (unitOfWork.Patients.GetByPrimaryKey(patientID, out patient) == ErrorCodeApp.NONE)
        {
          if (patient != null)
          {
            age = patient.Age;
            sex = patient.GenderEnum;
          }
        }
         
      }

      // If the patient lookup fails, the method keeps FEMALE and age 0, and a non-positive age
      // becomes 50, which selects the 40–59 band.
      if (age <= 0)
        age = 50;

      return GetWeightedDefault1RM(exerciseID, age, sex);

    }

    public static int GetDefaultHRMaxForPatient(int patientID)
    {
      int age = 0;

      using (var unitOfWork = new UnitOfWork())
      {
        Patient patient;
        if (unitOfWork.Patients.GetByPrimaryKey(patientID, out patient) == ErrorCodeApp.NONE)
        {
          if (patient != null)
          {
            age = patient.Age;
          }
        }
      }

      // Unlike the 1RM and speed defaults, age 0 from a failed lookup is not replaced by 50, so
      // such a patient gets 220.
      return GetDefaultHRMaxWithAge(age);
    }

    public static int GetDefaultHRMaxWithAge(int age)
    {
      // Age 45 gives 175; a negative result, which only happens for an age above 220, is raised to
      // 1.
      int hrMax = 220 - age;

      if (hrMax < 0)
        hrMax = 1;

      return hrMax;
    }

    
    
    

    public static int GetDefaultQualaFenMaxSpeedForPatient(int patientID)
    {
      int age = 0;
      Gender sex = Gender.FEMALE;

      using (var unitOfWork = new UnitOfWork())
      {
        Patient patient;
        if (unitOfWork.Patients.GetByPrimaryKey(patientID, out patient) == ErrorCodeApp.NONE)
        {
          if (patient != null)
          {
            age = patient.Age;
            sex = patient.GenderEnum;
          }
        }
      }

      if (age <= 0)
        age = 50;

      // The same age fallback of 50 as the 1RM default is applied before the speed is taken from
      // MachineFormula.GetQualaFenMaxSpeed.
      return MachineFormula.GetQualaFenMaxSpeed(age, sex);
    }


    #endregion
    //------------------------------------------------------------------------
    #region 1RM/Hr

    private static int GetPatientLast1RM(int patientID, int exerciseID, out DateTime oneRMDate)
    {
      int _1RM;
      using (var unitOfWork = new UnitOfWork())
      {
        _1RM = unitOfWork.TestResults.GetPatientLast1RMValue(patientID, exerciseID, out oneRMDate);

        // With no 1RM and TRAINING_LOAD as the secondary quantity, the lookup is retried with the
        // ID 100 lower if that ID is positive; exercise 105 falls back to 5, and oneRMDate then
        // comes from that second lookup.
        if (_1RM == 0 && (unitOfWork.Exercises.GetSecondaryQuantityForExercise(exerciseID) == QuantityID.TRAINING_LOAD))
        {
          int idOtherHand = exerciseID - 100;
          if (idOtherHand > 0)
          {
            _1RM = unitOfWork.TestResults.GetPatientLast1RMValue(patientID, idOtherHand, out oneRMDate);
          }
        }
      }

      return _1RM;
    }

    //------------------------------------------------------------------------
    private static int GetPatientLastConconiHr(int patientID, int preferredExerID)
    {
      int machineID = 0;
      if (preferredExerID != 0)
      {
        using (var unitOfWork = new UnitOfWork())
        {
          machineID = unitOfWork.Exercises.GetByPrimaryKey(preferredExerID).MachineID;
        }
      }

      List<CardioMachineID> machineIDs = new List<CardioMachineID>();

      // The preferred machine's test is tried first. Any other machine ID, including 0 when no
      // exercise is given, tries MOTION before MILL.
      switch ((CardioMachineID)machineID)
      {
        case CardioMachineID.MILL:
          machineIDs.Add(CardioMachineID.MILL);
          machineIDs.Add(CardioMachineID.MOTION);
          break;
        case CardioMachineID.MOTION:
          machineIDs.Add(CardioMachineID.MOTION);
          machineIDs.Add(CardioMachineID.MILL);
          break;
        default:
          machineIDs.Add(CardioMachineID.MOTION);
          machineIDs.Add(CardioMachineID.MILL);
          break;
      }

      // The loop returns the first positive heart rate found, and each query runs in its own
      // UnitOfWork.
      foreach (CardioMachineID machID in machineIDs)
      {
        switch (machID)
        {
          case CardioMachineID.MILL:
            using (var unitOfWork = new UnitOfWork())
            {
              var millTestResult = unitOfWork.TestResults.GetPatientLastMillTestResult(patientID, (int)CardioTestID.MILL_CONCONI);

              if (millTestResult!= null && millTestResult.Hr > 0)
              {
                return millTestResult.Hr;
              }
            }
          break;
          case CardioMachineID.MOTION:
            using (var unitOfWork = new UnitOfWork())
            {
              var motionTestResult = unitOfWork.TestResults.GetPatientLastMotionTestResult(patientID, (int)CardioTestID.MOTION_CONCONI);

              if (motionTestResult != null && motionTestResult.HrMeasure > 0)
              {
                return motionTestResult.HrMeasure;
              }
            }
          break;
        }
      }

      // A return of 0 means neither test gave a positive rate, which makes GetMaxHr fall back to
      // patient data.
      return 0;
    }

    #endregion

    //------------------------------------------------------------------------
    // Return relative value from a base absolute value in a training 
    public static int GetPercentOfAbsoluteValueForMachine(MachineQuantity machineQuantity, int relativeValue, int baseAbsoluteValue)
    {
      // The value is relativeValue percent of the base, truncated, then rounded and clamped; 75%
      // of 62 = 46.5 becomes 46, and with step 5 that becomes (46 + 2) / 5 × 5 = 45.
      int absoluteValue = (int)((float)relativeValue/100f * baseAbsoluteValue);
      absoluteValue = RoundToStep(absoluteValue, machineQuantity);
      return absoluteValue;
    }

    //------------------------------------------------------------------------

    private static int RoundToStep(int resistance, MachineQuantity machineQuantity)
    {
      if (machineQuantity == null)
        return resistance;

      // Rounding happens before clamping, so MinVal and MaxVal apply even when they are not
      // multiples of the step.
      int returnResistance = RoundToStep(resistance, machineQuantity.Step);

      if (returnResistance < machineQuantity.MinVal)
        returnResistance = machineQuantity.MinVal;
      else if (returnResistance > machineQuantity.MaxVal)
        returnResistance = machineQuantity.MaxVal;

      return returnResistance;
    }

    //------------------------------------------------------------------------

    private static  int RoundToStep(int resistance, int step)
    {
      // Step 0 would divide by zero and step 1 needs no rounding, so both return the input.
      if (step == 0 || step == 1)
        return resistance;

      // Integer rounding goes to the nearest multiple, with halves rounded up; step 5 maps 47 to
      // 45 and 48 to 50, and step 4 maps 46 to 48.
      return (resistance + (step / 2)) / step * step;
    }

    //------------------------------------------------------------------------
    #region Calculate1RM
    //------------------------------------------------------------------------
    private static int Get1RMPercentageFromTabel(int reps)
    {
      // Returns the table's percentage of 1RM for this rep count, or 0 when the table has no
      // entry.
      int percentage;

      if (TrainingTables.Table1RM.TryGetValue(reps, out percentage))
      {
        return percentage;
      }
      else
      {
        return 0; // failvalue
      }
    }
    //------------------------------------------------------------------------
    // Calculate 1RM based on resistance and reps. And 1RM based on those reps.
    public static int Calculate1RM(int resistance, int reps)
    {
      int oneRM = 0;

      // Zero or negative reps return 0.
      if (reps > 0)
      {
        double oneRMPercent = Get1RMPercentageFromTabel(reps);
        // A rep count missing from the table uses the log formula instead; 12 reps give −9.88 × ln
        // 12 + 96.8 ≈ 72.25%, so 50 becomes 5000 / 72.25 + 0.5 ≈ 69.7, truncated to 69.
        if (oneRMPercent == 0)
        {
          // Lookup in formula if to high reps (11+)
          oneRMPercent = -9.88 * Math.Log(reps) + 96.8;
        }
        oneRM = (int)(100 * resistance / oneRMPercent + 0.5);
      }
      return oneRM;
    }

    #endregion

    //------------------------------------------------------------------------
    // Calculate done-date eg. for a session missed during an interval
    // dtNow: used to limit search; no search into future
    public static DateTime CalcTrainingDoneDate(int trainingMonth, int trainingDay, DateTime dtCardCreation, DateTime dtNow)
    {
      // created date should be before dtNow, else one start... 
      if (dtCardCreation.CompareTo(dtNow) >= 0)
      {
        // A creation time equal to or after dtNow leaves nothing to search, so dtNow is returned.
        return dtNow;
      }

      
      // The loop tries the given month and day in each year from card creation up to now and
      // returns the earliest occurrence inside that span, comparing dates without time.
      for (int year = dtCardCreation.Year; year <= dtNow.Year; year++)
      {
        try
        {
          // An impossible date, such as 29 February in a non-leap year or a month out of range,
          // throws ArgumentOutOfRangeException, and the empty catch moves on to the next year.
          DateTime trainingDay1 = new DateTime(year, trainingMonth, trainingDay);  // notice: see 29 Feb in leap-years
          int iCompareFrom = trainingDay1.CompareTo(dtCardCreation.Date);
          int iCompareUntil = trainingDay1.CompareTo(dtNow.Date);
          if (iCompareFrom >= 0 && iCompareUntil <= 0)
          {
            TimeSpan timeSpan;
            // A match on the creation day, or on any day between, keeps the creation time, and a
            // match on dtNow's day takes dtNow's time, so the result never falls before creation
            // or after dtNow.
            if (iCompareFrom == 0)  // date is equal to dtCardCreation -> same day
            {
              timeSpan = dtCardCreation.TimeOfDay;  // set to time from date
            }
            else if (iCompareUntil == 0)  // date is equal to dtNow -> same day
            {
              timeSpan = dtNow.TimeOfDay; // set to time from date
            }
            else
              timeSpan = dtCardCreation.TimeOfDay;
            

            // found day between CardCreation and now. set found day to full date time
            DateTime foundTrainingDay = trainingDay1.Add(timeSpan);
            return foundTrainingDay;
          }
        }
        catch
        {
          
        }
      }

      // No year contained the day within the span.
      return dtNow;
    }

    //------------------------------------------------------------------------
    // Calc status from targetLoad and loadDone
    public static StatusDone GetStatusDone(int targetLoad, int loadDone)
    {
      // Without a band the set must reach the target exactly; with target 50, a load of 51 is
      // MORE, 50 is OK, 49 is ALMOST and 0 is NOT_STARTED.
      return GetStatusDone(targetLoad, loadDone, 0);
    }

    //------------------------------------------------------------------------
    // Calc status from targetLoad, loadDone and band
    // Band is  0.5kg for weights < 50 and 1kg for weights >= 50.
    public static StatusDone GetStatusDone(int targetLoad, int loadDone, int band)
    {
      // The checks run from heaviest down; with target 50 and band 1, 52 is MORE, 49 to 51 are
      // OK, 1 to 48 are ALMOST, and 0 or less is NOT_STARTED.
      if (loadDone > targetLoad + band)     // Set status range
        return StatusDone.MORE;

      if (loadDone >= targetLoad || loadDone >= targetLoad - band)
        return StatusDone.OK;

      if ( loadDone > 0)                // Set status range
        return StatusDone.ALMOST;

      return StatusDone.NOT_STARTED;
    }
  }
}
