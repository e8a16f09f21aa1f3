/*
 * Pairs one ExerciseID with one CCMachineID.
 */
namespace LorraZo.Model
{
    public class ExerID_CCMachineID
    {
        public int ExerciseID { get; set; }
        public int CCMachineID { get; set; }
    }
}
