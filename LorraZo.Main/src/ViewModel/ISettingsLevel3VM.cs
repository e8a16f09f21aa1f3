/*
 * Marker interface for the third level of the settings pages (the Manage*VM sheets).
 */
namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Marker for the third level of the settings pages: the Manage*VM sheets that edit one kind
    /// of setting. SettingsViewModel asks about unsaved changes (ISettingsWorkspaceVM.SavePending) before
    /// Back leaves such a sheet, and disposes the sheet when it returns to level 2.
    /// </summary>
    public interface ISettingsLevel3VM
    {
    }
}
