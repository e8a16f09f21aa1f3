/*
 * Marker interface for the second level of the settings pages.
 */
namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Marker for the second level of the settings pages (SettingsClinicalVM, SettingsTrainingVM,
    /// SettingsChipcardVM, ...: the list of sheets of one group). SettingsViewModel keeps the current one
    /// so that Back on a level-3 sheet returns to it; Back on this level returns to level 1.
    /// </summary>
    public interface ISettingsLevel2VM
    {
    }
}
