/*
 * Turns one stored cardio series into strings and statuses for a results grid. The first quantity
 * q1 selects which measured value is compared with Target1, and the second quantity q2 selects
 * duration or distance for Target2. Number precisions are read per machine from the database
 * before any formatting. Extra columns such as power level and speeds depend on whether the
 * machine is a bike or a treadmill.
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
    public class String_CardioSeries
    {
        public String_CardioSeries(CardioSerie cardio, int baseMaxHr, int machineID, QuantityID q1, QuantityID q2)
        {
            // A null series leaves every property at its default: null strings and zero SeqNr.
            if (cardio == null)
                return;

            SeqNr = cardio.SeqNr;

            // When baseMaxHr is positive, Target1 is a percentage of it, e.g. Target1 50 with
            // baseMaxHr 180 gives 90. The int cast truncates any fraction of the float result.
            int target1 = baseMaxHr > 0 ? (int)((float)cardio.Target1 / 100.0f * baseMaxHr) : cardio.Target1;

            int precTorque, precPower, precWatt, precDist;

            // All precisions are fetched in one short-lived unit of work, before the switches
            // below need them.
            using (UnitOfWork uow = new UnitOfWork())
            {
                precTorque = uow.Machines.GetQuantityPrecision(machineID, QuantityID.TORQUE_NM);
                precPower = uow.Machines.GetQuantityPrecision(machineID, QuantityID.LEVEL);
                precWatt = uow.Machines.GetQuantityPrecision(machineID, QuantityID.POWER_W);
                precDist = uow.Machines.GetDistPrecision(machineID);
                uow.Machines.GetDistanceQuanID(machineID);
            }

            // Any q1 not listed here leaves Target1, Value1 and Value1Status unset.
            switch (q1)
            {
                case QuantityID.TORQUE_NM:
                    Target1 = ConvertToDisplay.IntWithPrecisionToString(target1, precTorque);
                    Value1 = ConvertToDisplay.IntWithPrecisionToString(cardio.Torque, precTorque);
                    Value1Status = TrainingFormula.GetStatusDone(target1, cardio.Torque); 
                    break;
                // Watt and PowerLevel both compare against PowerW, but each formats it with its
                // own machine precision.
                case QuantityID.POWER_W:
                    Target1 = ConvertToDisplay.IntWithPrecisionToString(target1, precWatt);
                    Value1 = ConvertToDisplay.IntWithPrecisionToString(cardio.PowerW, precWatt);
                    Value1Status = TrainingFormula.GetStatusDone(target1, cardio.PowerW);
                    break;
                case QuantityID.LEVEL:
                    Target1 = ConvertToDisplay.IntWithPrecisionToString(target1, precPower);
                    Value1 = ConvertToDisplay.IntWithPrecisionToString(cardio.PowerW, precPower);
                    Value1Status = TrainingFormula.GetStatusDone(target1, cardio.PowerW);
                    break;
                // Heart rate is shown as a plain integer, without precision.
                case QuantityID.HR_BPM:
                    Target1 = target1.ToString();
                    Value1 = cardio.HR.ToString();
                    Value1Status = TrainingFormula.GetStatusDone(target1, cardio.HR); 
                    break; 
            }

            switch (q2)
            {
                // Duration targets are seconds, shown as a time string.
                case QuantityID.TIME_S:
                    Target2 = ConvertToDisplay.SecondsToTimeString(cardio.Target2);
                    Value2 = ConvertToDisplay.SecondsToTimeString(cardio.Duration);
                    Value2Status = TrainingFormula.GetStatusDone(cardio.Target2, cardio.Duration);
                    break;
                // Distance and wheel revolutions share the machine's distance precision and
                // compare against Distance.
                case QuantityID.DIST_KM:
                case QuantityID.DIST_M:
                    Target2 = ConvertToDisplay.IntWithPrecisionToString(cardio.Target2, precDist);
                    Value2 = ConvertToDisplay.IntWithPrecisionToString(cardio.Distance, precDist);
                    Value2Status = TrainingFormula.GetStatusDone(cardio.Target2, cardio.Distance);
                    break;
            }

            // These columns are filled whatever q1 and q2 are, so they are still available when
            // the target columns are unset.
            Distance = ConvertToDisplay.IntWithPrecisionToString(cardio.Distance, precDist);
            Duration = ConvertToDisplay.SecondsToTimeString(cardio.Duration);
            Work = ConvertToDisplay.kJOrKcalToString(cardio.Work, 1);  
            HrMeasure = cardio.HRMeasure.ToString();

            // Bikes show PowerW with watt precision and Speed1 with precision 1, while treadmills
            // use power-level precision and precision 0. Any other machine group leaves
            // PowerLevel, Speed1 and Speed2 null.
            if (MachineLibrary.GetJalroRoMachineGroup(machineID) == JalroRoMachineGroup.FIETSGROUP)
            {
                PowerLevel = ConvertToDisplay.IntWithPrecisionToString(cardio.PowerW, precWatt);
                Speed1 = ConvertToDisplay.IntWithPrecisionToString(cardio.Speed1, 1);
                Speed2 = ConvertToDisplay.IntWithPrecisionToString(cardio.Speed2, 0);
                return;
            }

            if (MachineLibrary.GetJalroRoMachineGroup(machineID) == JalroRoMachineGroup.STAPGROUP)
            {
                PowerLevel = ConvertToDisplay.IntWithPrecisionToString(cardio.PowerW, precPower);
                Speed1 = ConvertToDisplay.IntWithPrecisionToString(cardio.Speed1, 0);
                Speed2 = ConvertToDisplay.IntWithPrecisionToString(cardio.Speed2, 0);
                return;
            }        
        }

        public int SeqNr { get; set; }
        public string Target1 { get; set; }
        public string Target2 { get; set; }
        public string Value1 { get; set; }
        public string Value2 { get; set; }

        public string PowerLevel { get; set; }
        public string Duration { get; set; }
        public string Distance { get; set; }
        public string Work { get; set; }
        public string HrMeasure { get; set; }
        public string Speed1 { get; set; }
        public string Speed2 { get; set; }
        public StatusDone Value1Status { get; set; }
        public StatusDone Value2Status { get; set; }   
    }
}
