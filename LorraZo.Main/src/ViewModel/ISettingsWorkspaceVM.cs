/*
 * Contract for settings pages: whether a save is pending, a save call, a settable OK flag and the
 * last error.
 */
using LorraZo.Model;

namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Interface to be implemented by settings viewmodels
    /// </summary>
    public interface ISettingsWorkspaceVM
    {
        bool SavePending { get; }
        void SaveSettingsSheet();
        bool IsVMOk { get; set; }
        ErrorCodeApp LastVMError { get; set; }
    }
}
