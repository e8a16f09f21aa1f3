/*
 * Marks a view model that can fill the session detail area of the training program page: the
 * preview, the result and the edit sheet of one session. The program page holds whichever is shown
 * through this type and only disposes it, so the contract needs no members.
 */
namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Contract for the view models shown in the session detail area of a training program.
    /// </summary>
    public interface ISessionDetail
    {
    }
}
