/*
 * Marker interface for the view models that hold referring-clinic items.
 */
namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Marker for a view model that holds ReferClinicViewModel items (ManageClinicVM,
    /// PatientIndicationViewModel). An item reports deletions and edits only when its parent is a
    /// ManageClinicVM, so the interface itself has no members.
    /// </summary>
    public interface IContainerReferClinic
    {
    }
}
