/*
 * Contract for a patient-details worksheet: it flags unsaved changes, reports validity, saves on
 * request, and is called on moving to a sheet so current data can be checked.
 */
namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Interface for the workspace in which patient details are managed.
    /// </summary>
    public interface IPatientWorkspaceViewModel
    {
        bool PatientSavePending { get; set; }
        bool IsValid {get;}

        /// <summary>
        /// Saves the patient details
        /// </summary>
        void SaveSheet();

        /// <summary>
        /// To check data current if proceeding to next worksheet
        /// </summary>
        void OnMovingToSheet();
    }

}
