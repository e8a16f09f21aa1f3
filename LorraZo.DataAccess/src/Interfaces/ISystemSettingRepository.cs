using LorraZo.DataAccess.Model;
using LorraZo.Model;

namespace LorraZo.DataAccess.Interfaces
{
    /// <summary>
    /// Definition of methods for access of the system settings of the program.
    /// </summary>
    public interface ISystemSettingRepository : IGenericRepository<SystemSetting>
    {
        /// <summary>
        /// Gets the value of a system setting for a given setting.
        /// </summary>
        /// <param name="settingName">The name of the setting to retrieve.</param>
        string GetSystemSettingValue(SystemSettingEnum settingName);

        /// <summary>
        /// Updates the value a of system setting for a given setting.
        /// </summary>
        /// <param name="settingName">The name of the setting to update.</param>
        /// <param name="value">The new value for the setting.</param>
        void SetSystemSettingValue(SystemSettingEnum settingName, string value);
    }
}
