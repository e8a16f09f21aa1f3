/*
 * Marker interface for the view models that hold injury items.
 */
namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Marker for a view model that holds InjuryViewModel items (ManageInjuryVM,
    /// PatientIndicationViewModel). An item reports deletions and edits only when its parent is a
    /// ManageInjuryVM, so the interface itself has no members.
    /// </summary>
    public interface IContainerInjury
    {
    }
}
