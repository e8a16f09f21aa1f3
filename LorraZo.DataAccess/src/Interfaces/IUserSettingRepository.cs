using System.Collections.Generic;
using System.Linq;
using LorraZo.DataAccess.Model;
using LorraZo.Model;
using static LorraZo.Model.Enums;

namespace LorraZo.DataAccess.Interfaces
{
    /// <summary>
    /// Definition of methods for access to the UserSettings table of the DB.
    /// </summary>
    public interface IUserSettingRepository : IGenericRepository<UserSetting>
    {
        /// <summary>
        /// Gets the value of a user setting for a given setting.
        /// </summary>
        /// <param name="settingName">The name of the setting to retrieve.</param>
        string GetUserSettingValue(UserSettingEnum settingName);

        /// <summary>
        /// Updates the value a of user setting for a given setting.
        /// </summary>
        /// <param name="settingName">The name of the setting to update.</param>
        /// <param name="value">The new value for the setting.</param>
        void SetUserSettingValue(UserSettingEnum settingName, string value);

        /// <summary>
        /// Adds a new user setting to the table.
        /// </summary>
        /// <param name="userSetting">The new setting to be added.</param>
        void AddUserSetting(UserSetting userSetting);

        /// <summary>
        /// Gets the company info for the system from the user settings.
        /// </summary>
        CompanyInfo GetCompanyInfo();

        /// <summary>
        /// Sets the company info for the entire system in the user settings.
        /// </summary>
        /// <param name="companyInfo">The new company info to set.</param>
        void SetCompanyInfo(CompanyInfo companyInfo);

        /// <summary>
        /// Gets the extra patient field descriptions for the entire system.
        /// </summary>
        ExtraPatientFields GetExtraPatientFields();

        /// <summary>
        /// Sets the extra patient field descriptions for the entire system.
        /// </summary>
        /// <param name="extraFields">The new extraPatient fields to set.</param>
        void SetExtraPatientFields(ExtraPatientFields extraFields);

        /// <summary>
        /// Gets all the available options for the motion stage.
        /// </summary>
        List<UserSettingMotionOption> GetAllMotionOptions();

        /// <summary>
        /// Gets the currently excluded quantities in the motion test.
        /// </summary>
        List<QuantityID> GetExcludedMotionTestQuanIDs();

        /// <summary>
        /// Gets the currently excluded quantities in the motion training.
        /// </summary>
        List<QuantityID> GetExcludedMotionTrainingQuanIDs();

        /// <summary>
        /// Gets the current unit of energy. Ød is kJ or kcal.
        /// </summary>
        QuantityID GetUnitEnergy();

        /// <summary>
        /// Gets the current unit of work. Ød is kJ or kgm.
        /// </summary>
        QuantityID GetUnitWork();

        /// <summary>
        /// Sets the new unit of energy and work.
        /// </summary>
        /// <param name="unit">The new unit QuantityID for energy.</param>
        void SetUnitEnergyWork(QuantityID unit);

        /// <summary>
        /// Gets the DateAndTimeFormat stored in user settings.
        /// </summary>
        DateAndTimeFormat GetDTFormat();

        /// <summary>
        /// Sets the date format and save it to the user settings.
        /// </summary>
        /// <param name="dtFormat">The dtFormat of the setting.</param>
        void SetDTFormat(DateAndTimeFormat dtFormat);

        /// <summary>
        /// Gets the current language set in the user settings.
        /// </summary>
        LanguageEnum GetLanguage();
        
        /// <summary>
        /// Gets the current language default code in the user settings.
        /// </summary>
        string GetLanguageCode();

        /// <summary>
        /// Sets the current language set in the user settings.
        /// </summary>
        /// <param name="language">The language setting.</param>
        void SetLanguage(LanguageEnum language);

        /// <summary>
        /// Gets the registered database backup directory 
        /// </summary>
        string GetDBBackupDir();

        /// <summary>
        /// Sets the registered database backup directory 
        /// </summary>
        /// <param name="dir">The new directory to store.</param>
        void SetDBBackupDir(string dir);
    }
}
