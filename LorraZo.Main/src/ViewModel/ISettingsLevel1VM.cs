/*
 * Marker interface for the first level of the settings pages.
 */
namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Marker for the first level of the settings pages (SettingsLevel1VM, the choice of a
    /// settings group). SettingsViewModel tells the levels apart with is-tests; Back on this level
    /// leaves the settings.
    /// </summary>
    public interface ISettingsLevel1VM
    {
    }
}
