/*
 * Top-level settings sections; CLINICAL is zero, the default of unset fields.
 */
namespace LorraZo.Main.ViewModel
{
    public enum SettingsLevel2
    {
        CLINICAL, TRAINING, GYM, CLIENTMODE, SERVICE, SYSTEM, DATABASE, CHIPCARD, INIT_IMPORT, TECH_ANALYSIS
    }
}
