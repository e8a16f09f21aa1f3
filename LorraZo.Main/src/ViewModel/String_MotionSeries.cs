/*
 * Turns one stored motion series into the display strings for one results row: each target beside
 * its measured value with a done status, plus common values and values derived from distance and
 * duration. All the work happens in the constructor. It reads the machine's precisions once and
 * uses them to format every number. The caller's q1 and q2 choose which quantities fill the
 * Target1/Value1 and Target2/Value2 pairs, while the angle pair is always filled. Nothing here
 * raises change notifications, so a row is built once and shown as it is.
 */
using System;
using System.Linq;
using System.Windows;
using LorraZo.Business;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;

namespace LorraZo.Main.ViewModel
{
  public class String_MotionSeries
  {    
    public String_MotionSeries(MotionSerie motion, int baseMaxHr, int machineID, QuantityID q1, QuantityID q2)
    {
      // A null series leaves every property at its default: strings null, SeqNr 0 and each status
      // at default(StatusDone).
      if (motion == null) return;

      // Note: We can only use the values from motion series when the status is done.
      this.SeqNr      = motion.SeqNr;

      // When a base max heart rate is given, the stored Target1 is read as a percentage of it. For
      // example, 80 with baseMaxHr 180 gives 0.8 * 180 = 144, and 85 with 175 gives 148.75, cut to
      // 148. This scaling happens before the q1 switch, so it applies whichever quantity q1
      // selects.
      int target1 = (baseMaxHr > 0) ? (int)(((float)motion.Target1 / 100) * baseMaxHr) : motion.Target1;

      int speedPrecision;
      int workPrecision;
      int distPrecision;
      int anglePrecision;

      // One unit of work fetches all four precisions and is disposed before any formatting starts.
      using (UnitOfWork unitOfWork = new UnitOfWork())
      {
        speedPrecision = unitOfWork.Machines.GetQuantityPrecision(machineID, QuantityID.V_KMH);
        workPrecision  = unitOfWork.Machines.GetQuantityPrecision(machineID, QuantityID.WORK_KCAL);
        distPrecision  = unitOfWork.Machines.GetDistPrecision(machineID);
        anglePrecision = unitOfWork.Machines.GetQuantityPrecision(machineID, QuantityID.ANGLE_PERC);
      }

      this.Speed      = ConvertToDisplay.IntWithPrecisionToString(motion.Speed, speedPrecision);
      this.HrMeasure  = motion.HRMeasure.ToString();

      // Only Speed and HR fill the first pair. Any other q1 leaves Target1 and Value1 null and
      // Value1Status at its default.
      switch (q1)
      {
        case QuantityID.V_KMH:
          this.Target1        = ConvertToDisplay.IntWithPrecisionToString(target1, speedPrecision);//Note: Target is saved when msm status starts. User might change it anytime.
          this.Value1         = ConvertToDisplay.IntWithPrecisionToString(motion.Speed, speedPrecision);
          // Both target1 and motion.Speed are raw stored integers that have not been scaled by
          // precision. The 5 is passed to GetStatusDone as its extra argument.
          int diffSpeed       = 5;
          this.Value1Status   = TrainingFormula.GetStatusDone(target1, motion.Speed, diffSpeed);
          break;
        case QuantityID.HR_BPM:
          this.Target1        = target1.ToString();
          this.Value1         = motion.HRMeasure.ToString();
          int diffHR          = 5;
          this.Value1Status   = TrainingFormula.GetStatusDone(target1, motion.HRMeasure, diffHR);
          break;
      }

      // Update CommonVals
      this.Work           = ConvertToDisplay.kJOrKcalToString(motion.Work, workPrecision);
      this.Duration       = ConvertToDisplay.SecondsToTimeString(motion.Duration);
      this.Distance       = ConvertToDisplay.IntWithPrecisionToString(motion.Distance, distPrecision);

      // Only Work, Duration and Distance fill the second pair, and any other q2 leaves it empty.
      // These status calls compare the raw integers without the extra argument used for the first
      // pair.
      switch (q2)
      {
        case QuantityID.WORK_KCAL:
          this.Target2 = ConvertToDisplay.IntWithPrecisionToString(motion.Target2, workPrecision);
          this.Value2 = ConvertToDisplay.kJOrKcalToString(motion.Work, workPrecision);
          this.Value2Status = TrainingFormula.GetStatusDone(motion.Target2, motion.Work);
          break;
        case QuantityID.TIME_S:
          this.Target2 = ConvertToDisplay.SecondsToTimeString(motion.Target2);
          this.Value2 = ConvertToDisplay.SecondsToTimeString(motion.Duration);
          this.Value2Status = TrainingFormula.GetStatusDone(motion.Target2, motion.Duration);
          break;
        case QuantityID.DIST_M:
          this.Target2 = ConvertToDisplay.IntWithPrecisionToString(motion.Target2, distPrecision);
          this.Value2 = ConvertToDisplay.IntWithPrecisionToString(motion.Distance, distPrecision);
          this.Value2Status = TrainingFormula.GetStatusDone(motion.Target2, motion.Distance);
          break;
      }

      // The angle pair is filled whatever q1 and q2 are.
      this.TargetAngle = ConvertToDisplay.IntWithPrecisionToString(motion.TargetAngle, anglePrecision);
      this.Angle = ConvertToDisplay.IntWithPrecisionToString(motion.Angle, anglePrecision);
      this.AngleStatus = TrainingFormula.GetStatusDone(motion.TargetAngle, motion.Angle);
      

      // MET, PowerW and VO2 are always formatted with a fixed precision of 1 instead of a machine
      // precision.
      this.MET            = ConvertToDisplay.IntWithPrecisionToString(motion.MET, 1);
      this.PowerW         = ConvertToDisplay.IntWithPrecisionToString(motion.PowerW, 1);
      this.VO2            = ConvertToDisplay.IntWithPrecisionToString(motion.VO2, 1);

      this.HrMin          = motion.HRMin.ToString();
      this.HrMax          = motion.HRMax.ToString();
      this.HrAvg          = motion.HRAvg.ToString();

      // This guard keeps both divisions below off zero. When either value is 0, AvgSpeed, Pace,
      // Gait and OneMinAvg stay null.
      if (motion.Duration > 0 && motion.Distance > 0)
      {
        // For example, 1000 m in 300 s gives 36000 / 3000 = 12.0 km/h, which is 1000 / 300 * 3.6.
        // The same series gives a pace of 300 s/km, a gait of 3.33 m/s and a one-minute value of
        // 200.
        double avgSpeed   = (motion.Distance * 36d) / (10d * motion.Duration);                            // AvgSpeed in km/h with 1 decimal when duration is in sec and distance is in meter.
        int pace          = Convert.ToInt32(1000d * motion.Duration / motion.Distance);                   // Pace in sec/km.
        double gait       = (double)motion.Distance / (double)motion.Duration;                            // Gait in m/sec.
        double onMinAvg   = (motion.Distance * 60d) / motion.Duration;

        // The number of decimals is the absolute value of the speed precision, so a precision of 1
        // or -1 both give "F1", which formats the example as 12.0.
        this.AvgSpeed     = String.Format("{0:F" + Math.Abs(speedPrecision) + "}", avgSpeed);
        this.Pace         = ConvertToDisplay.SecondsToTimeString(pace);
        this.Gait         = String.Format("{0:F2}", gait);
        this.OneMinAvg    = String.Format("{0:F2}", onMinAvg);
      }
    }

    //This sets the display property name. Starting from 1.
    public int SeqNr { get; set; }

    //Current Session Values which value should be shown in the listbox during training session.
    public String Target1 { get; set; }
    public String Target2 { get; set; }
    public String TargetAngle { get; set; }

    public String Value1 { get; set; }
    public String Value2 { get; set; }
    public String Angle { get; set; }

    public String Speed { get; set; }
    public String HrMeasure { get; set; }
    public String Work { get; set; }
    public String Duration { get; set; }
    public String Distance { get; set; }

    public String MET { get; set; }
    public String PowerW { get; set; }
    public String VO2 { get; set; }

    public String HrMin { get; set; }
    public String HrMax { get; set; }
    public String HrAvg { get; set; }

    public String AvgSpeed { get; set; }
    public String Pace { get; set; }
    public String Gait { get; set; }
    public String OneMinAvg { get; set; }

    public StatusDone Value1Status { get; set; }
    public StatusDone Value2Status { get; set; }
    public StatusDone AngleStatus { get; set; }

  }
}
