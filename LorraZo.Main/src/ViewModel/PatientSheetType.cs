/*
 * Patient sheets; Default is value zero, so unset fields hold it.
 */
namespace LorraZo.Main.ViewModel
{
    public enum PatientSheetType
    {
        Default,
        Patient,
        Indication,
        PhysicalTest,
        Training,
        TrainingProgram,
        TestResult,
        TrainingResult,
    }
}
