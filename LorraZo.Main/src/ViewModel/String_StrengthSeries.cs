/*
 * Turns one stored strength series into strings and statuses for a results grid. The load target
 * and value use the exercise's strength-test precision. The second quantity is shown as
 * repetitions or as time, depending on q2.
 */
#region << Using >>

using System.Windows;

using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.Business;
using LorraZo.DataAccess.Repositories;

#endregion

namespace LorraZo.Main.ViewModel
{
    public class String_StrengthSeries
    {
        public String_StrengthSeries(StrengthSerie strength, int baseOneRM, int exerciseID, QuantityID q2)
        {
            // With a null series nothing is set: strings stay null, SeqNr stays 0 and statuses
            // keep their default.
            if (strength == null)
                return;

            SeqNr = strength.SeqNr;

            // A positive baseOneRM makes Target1 a percentage of it, e.g. Target1 75 with
            // baseOneRM 40 gives 30; otherwise Target1 is taken as an absolute load. The result is
            // then adjusted for the machine before display.
            int target1 = baseOneRM > 0 ? (int)((float)strength.Target1 / 100.0f * baseOneRM) : strength.Target1;
            target1 = TrainingFormula.CalculateMachineTargetLoad(target1, exerciseID);
            int prec = ConvertToDisplay.GetStrengthTestPrecision(exerciseID);
            Target1 = ConvertToDisplay.IntWithPrecisionToString(target1, prec);
            Value1 = ConvertToDisplay.IntWithPrecisionToString(strength.Resistance, prec);
            // The status compares the machine-adjusted target, not the stored Target1, with the
            // achieved resistance.
            Value1Status = TrainingFormula.GetStatusDone(target1, strength.Resistance); 

            // Any other q2 leaves Target2, Value2 and Value2Status unset.
            switch (q2)
            {
                case QuantityID.REPS:
                    Target2 = strength.Target2.ToString();
                    Value2 = strength.Reps.ToString();
                    Value2Status = TrainingFormula.GetStatusDone(strength.Target2, strength.Reps);

                    break;
                case QuantityID.TIME_S:
                    Target2 = ConvertToDisplay.SecondsToTimeString(strength.Target2);
                    Value2 = ConvertToDisplay.SecondsToTimeString(strength.Duration);
                    Value2Status = TrainingFormula.GetStatusDone(strength.Target2, strength.Duration);
                    break;
            }

            Duration = ConvertToDisplay.SecondsToTimeString(strength.Duration);
            Reps = strength.Reps.ToString();      
        }

        public int SeqNr { get; set; }
        public string Target1 { get; set; }
        public string Target2 { get; set; }
        public string Value1 { get; set; }
        public string Value2 { get; set; }
        public string Duration { get; set; }
        public string Reps { get; set; }
        public StatusDone Value1Status { get; set; }
        public StatusDone Value2Status { get; set; } 
    }
}
