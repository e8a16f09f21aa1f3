/*
 * Marker interface for the view models that hold a patient's personal-data sheet.
 */
namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Marker for a view model that holds a PatientViewModel sheet (CreatePatientViewModel,
    /// PatientDetailsViewModel). The sheet keeps its parent under this type and checks the concrete class
    /// before it calls back, so the interface itself has no members.
    /// </summary>
    public interface IContainerPatient
    {
    }
}
