/*
 * Marker interface for the view models that hold physio items.
 */
namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Marker for a view model that holds PhysioViewModel items (ManagePhysioVM,
    /// PatientIndicationViewModel). An item reports deletions and edits only when its parent is a
    /// ManagePhysioVM, so the interface itself has no members.
    /// </summary>
    public interface IContainerPhysio
    {
    }
}
