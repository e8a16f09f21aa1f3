/*
 * Marks a side sheet of the physical test creation page: the options toolbox, the favourite and
 * template lists, the strength and cardio equipment lists and the extra test list. The creation page
 * keeps its sheets in one dictionary of this type and tells them apart by their concrete class, so
 * the contract needs no members.
 */
namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Contract for the worksheets of the physical test creation page.
    /// </summary>
    public interface IPhysicalTestWorkspaceViewModel
    {
    }
}
