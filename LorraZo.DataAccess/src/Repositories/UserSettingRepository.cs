/*
 * Maps named application settings onto a key/value table and groups them into typed objects for
 * the rest of the program. Every typed getter and setter goes through GetUserSettingValue or
 * SetUserSettingValue, which find a row by the name of the enum member. The typed methods only
 * translate between stored strings and model values such as flags, unit and format enums, or
 * language codes. Setters change an existing tracked row and never add one, so a setting must
 * already exist, for instance through AddUserSetting. Failures are logged and replaced by fallback
 * values rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Interfaces;
using LorraZo.DataAccess.Model;
using LorraZo.Model;
using static LorraZo.Model.Enums;

namespace LorraZo.DataAccess.Repositories
{
    public class UserSettingRepository : GenericRepository<UserSetting>, IUserSettingRepository
    {
        public UserSettingRepository(BelroNorEntities context)
          : base(context)
          {
          }

        /// <summary>
        /// Reads the raw text of one setting. The key is the enum member's name, so renaming a
        /// UserSettingEnum member stops it finding its existing row. A missing row or any failure
        /// gives an empty string, while a row whose Value is null gives null.
        /// </summary>
        public string GetUserSettingValue(UserSettingEnum settingName)
        {
            try
            {
                UserSetting setting = Context.UserSettings.Find(settingName.ToString());
                if (setting != null)
                {
                    return setting.Value;
                }
  
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
            }

            return "";
        }

        /// <summary>
        /// Changes the value only on the tracked entity, and nothing in this method saves the
        /// context, so the database sees the new value only when the context is saved. When no row
        /// has this key, the call does nothing and reports nothing.
        /// </summary>
        public void SetUserSettingValue(UserSettingEnum settingName, string value)
        {
            try
            {
                UserSetting setting = Context.UserSettings.Find(settingName.ToString());
                if (setting != null)
                {
                    setting.Value = value;
                }
  
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
            }

        }

        /// <summary>
        /// Puts the entity into the set as added. Like the setters, it does not save, and it does
        /// not check whether the key already exists.
        /// </summary>
        public void AddUserSetting(UserSetting userSetting)
        {
            try
            {
                Context.UserSettings.Add(userSetting);
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
            }
        }


        #region Company Info
        /// <summary>
        /// Builds the company details from eight separate setting lookups. A missing row leaves its
        /// property as an empty string and does not fail the whole read.
        /// </summary>
        public CompanyInfo GetCompanyInfo()
        {
            try
            {
                CompanyInfo compinfo = new CompanyInfo();
                compinfo.CompanyName = GetUserSettingValue(UserSettingEnum.COMPANY_NAME);
                compinfo.CompanyStreet = GetUserSettingValue(UserSettingEnum.COMPANY_STREET);
                compinfo.CompanyPostcode = GetUserSettingValue(UserSettingEnum.COMPANY_POSTCODE);
                compinfo.CompanyCity = GetUserSettingValue(UserSettingEnum.COMPANY_CITY);
                compinfo.CompanyCountry = GetUserSettingValue(UserSettingEnum.COMPANY_COUNTRY);
                compinfo.CompanyEmail = GetUserSettingValue(UserSettingEnum.COMPANY_EMAIL);
                compinfo.CompanyTelNo = GetUserSettingValue(UserSettingEnum.COMPANY_TEL_NO);
                compinfo.CompanyLogo = GetUserSettingValue(UserSettingEnum.COMPANY_LOGO);

                return compinfo;
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
              return null;
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
              return null;
            }
        }

        /// <summary>
        /// Writes each property back to its own row in turn. A null argument does nothing, and a
        /// null property is stored as null. A row that does not exist is skipped without notice by
        /// SetUserSettingValue.
        /// </summary>
        public void SetCompanyInfo(CompanyInfo companyInfo)
        {
            if (companyInfo == null) return;

            try
            {
                SetUserSettingValue(UserSettingEnum.COMPANY_NAME, companyInfo.CompanyName);
                SetUserSettingValue(UserSettingEnum.COMPANY_STREET, companyInfo.CompanyStreet);
                SetUserSettingValue(UserSettingEnum.COMPANY_POSTCODE, companyInfo.CompanyPostcode);
                SetUserSettingValue(UserSettingEnum.COMPANY_CITY, companyInfo.CompanyCity);
                SetUserSettingValue(UserSettingEnum.COMPANY_COUNTRY, companyInfo.CompanyCountry);
                SetUserSettingValue(UserSettingEnum.COMPANY_EMAIL, companyInfo.CompanyEmail);
                SetUserSettingValue(UserSettingEnum.COMPANY_TEL_NO, companyInfo.CompanyTelNo);
                SetUserSettingValue(UserSettingEnum.COMPANY_LOGO, companyInfo.CompanyLogo);
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
            }
        }
        #endregion

        #region Extra Patient Fields
        public ExtraPatientFields GetExtraPatientFields()
        {
            try
            {
                ExtraPatientFields extraFields = new ExtraPatientFields();
                // Only the exact text "0" disables a field. Any other value counts as enabled,
                // including "1", "false" or the "" a missing row gives. For example, with no
                // EXTRA1_ENABLE row the lookup returns "" and Extra1Enable becomes true.
                extraFields.Extra1Enable = (GetUserSettingValue(UserSettingEnum.EXTRA1_ENABLE) == "0") ? false : true;
                extraFields.Extra1Name = GetUserSettingValue(UserSettingEnum.EXTRA1_NAME);
                extraFields.Extra2Enable = (GetUserSettingValue(UserSettingEnum.EXTRA2_ENABLE) == "0") ? false : true;
                extraFields.Extra2Name = GetUserSettingValue(UserSettingEnum.EXTRA2_NAME);

                return extraFields;
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
              return null;
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
              return null;
            }
        }

        public void SetExtraPatientFields(ExtraPatientFields extraFields)
        {
            if (extraFields == null) return;

            try
            {
                // Flags are stored as "1" or "0", which are the forms the getter reads back.
                SetUserSettingValue(UserSettingEnum.EXTRA1_ENABLE, extraFields.Extra1Enable ? "1" : "0");
                SetUserSettingValue(UserSettingEnum.EXTRA1_NAME, extraFields.Extra1Name);
                SetUserSettingValue(UserSettingEnum.EXTRA2_ENABLE, extraFields.Extra2Enable ? "1" : "0");
                SetUserSettingValue(UserSettingEnum.EXTRA2_NAME, extraFields.Extra2Name);
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
            }
        }
        #endregion
 
        #region Motion Options
        /// <summary>
        /// Returns every motion option row as loaded. Null means the query failed, which differs
        /// from the empty list returned when the table has no rows.
        /// </summary>
        public List<UserSettingMotionOption> GetAllMotionOptions()
        {
            try
            {
                return Context.UserSettingMotionOptions.ToList();
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
              return null;
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
              return null;
            }
        }

        public List<QuantityID> GetExcludedMotionTestQuanIDs()
        {
            try
            {
                List<QuantityID> excludedQuanIDs = new List<QuantityID>();
                // An InTest value of 0 marks an option as left out of tests, and any other value
                // keeps it in. The filter runs in the database, and the loop only copies each
                // row's NameEnum in the order the rows come back.
                List<UserSettingMotionOption> motionOption = Context.UserSettingMotionOptions.Where(s => s.InTest == 0).ToList();
                foreach (UserSettingMotionOption motion in motionOption)
                {
                    excludedQuanIDs.Add(motion.NameEnum);
                }
                return excludedQuanIDs;
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
              return null;
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
              return null;
            }
        }

        public List<QuantityID> GetExcludedMotionTrainingQuanIDs()
        {
            try
            {
                List<QuantityID> excludedQuanIDs = new List<QuantityID>();
                // Works like the test list but uses InTraining, so an option can be left out of
                // training while still used in tests, or the other way round.
                List<UserSettingMotionOption> motionOption = Context.UserSettingMotionOptions.Where(s => s.InTraining == 0).ToList();
                foreach (UserSettingMotionOption motion in motionOption)
                {
                    excludedQuanIDs.Add(motion.NameEnum);
                }
                return excludedQuanIDs;
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
              return null;
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
              return null;
            }
        }
        #endregion

        #region Units
        /// <summary>
        /// Energy and work share the single UNIT_ENERGY setting. Only the exact text "KJ" selects
        /// kilojoules. "kJ", "KCAL", the empty string from a missing row and any other text all
        /// fall back to kilocalories.
        /// </summary>
        public QuantityID GetUnitEnergy()
        {
            try
            {
                string unitEW = GetUserSettingValue(UserSettingEnum.UNIT_ENERGY);
                if (unitEW == "KJ") return QuantityID.ENERGY_KJ;
                else return QuantityID.ENERGY_KCAL;
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
              return QuantityID.ENERGY_KCAL;
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
              return QuantityID.ENERGY_KCAL;
            }
        }

        /// <summary>
        /// Mirrors GetUnitEnergy but returns the work quantity, so the two always agree on kJ or
        /// kCal for the same stored value.
        /// </summary>
        public QuantityID GetUnitWork()
        {
            try
            {
                string unitEW = GetUserSettingValue(UserSettingEnum.UNIT_ENERGY);
                if (unitEW == "KJ") return QuantityID.WORK_KJ;
                else return QuantityID.WORK_KCAL;
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
              return QuantityID.WORK_KCAL;
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
              return QuantityID.WORK_KCAL;
            }
        }

        public void SetUnitEnergyWork(QuantityID unit)
        {
            try
            {
                // Either kJ quantity writes "KJ", and every other QuantityID writes "KCAL",
                // including ones unrelated to energy or work. Passing WORK_KJ therefore also
                // switches energy to kJ.
                if (unit == QuantityID.ENERGY_KJ || unit == QuantityID.WORK_KJ)
                    SetUserSettingValue(UserSettingEnum.UNIT_ENERGY, "KJ");
                else
                    SetUserSettingValue(UserSettingEnum.UNIT_ENERGY, "KCAL");
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
            }
        }
        #endregion

        #region Date & Time
        public DateAndTimeFormat GetDTFormat()
        {
            try
            {
                string dtFormat = GetUserSettingValue(UserSettingEnum.DT_FORMAT);
                // The stored text is matched exactly. An unknown, lower-case or empty value, such
                // as the one a missing row gives, falls back to DMY, the same value the catches
                // return.
                switch (dtFormat)
                {
                    case "DMY":
                        return DateAndTimeFormat.DMY;
                    case "MDY":
                        return DateAndTimeFormat.MDY;
                    case "YMD":
                        return DateAndTimeFormat.YMD;
                    default:
                        return DateAndTimeFormat.DMY;
                }
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
              return DateAndTimeFormat.DMY;
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
              return DateAndTimeFormat.DMY;
            }
        }

        public void SetDTFormat(DateAndTimeFormat dtFormat)
        {
            try
            {
                // Writes the same three codes the getter recognises. Any enum value other than MDY
                // or YMD is stored as DMY, so reading the setting back always yields a known
                // format.
                switch (dtFormat)
                {
                    case DateAndTimeFormat.MDY:
                        SetUserSettingValue(UserSettingEnum.DT_FORMAT, "MDY");
                        break;
                    case DateAndTimeFormat.YMD:
                        SetUserSettingValue(UserSettingEnum.DT_FORMAT, "YMD");
                        break;
                    case DateAndTimeFormat.DMY:
                    default:
                        SetUserSettingValue(UserSettingEnum.DT_FORMAT, "DMY");
                        break;
                }
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
            }
        }
        #endregion
          
        #region Language
        public LanguageEnum GetLanguage()
        {
            try
            {
                string language = GetUserSettingValue(UserSettingEnum.LANGUAGE);

                // The stored text goes unchanged to LanguageCode.Convert, which chooses the enum
                // value. English is returned here only if an exception is thrown.
                return LorraZo.Model.LanguageCode.Convert(language);
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
              return LanguageEnum.ENGLISH;
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
              return LanguageEnum.ENGLISH;
            }
        }

        public string GetLanguageCode()
        {
            try
            {
                string language = GetUserSettingValue(UserSettingEnum.LANGUAGE);

                // Returns the stored code as it is. "en" is used when the row is missing, giving
                // an empty string, or when its Value is null. Nothing checks that the code is a
                // known one.
                return (language == null || language == string.Empty) ? "en" : language;
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
              return "en";
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
              return "en";
            }
        }

        public void SetLanguage(LanguageEnum language)
        {
            try
            {
                // LanguageCode.Convert turns the enum into the code that is stored, so a later
                // GetLanguageCode returns that same code.
                string lang = LorraZo.Model.LanguageCode.Convert(language);
                SetUserSettingValue(UserSettingEnum.LANGUAGE, lang);
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
            }
        }
        #endregion

        /// <summary>
        /// Returns the stored folder path unchanged, or an empty string when the row is missing or
        /// the read fails. Nothing checks that the folder exists.
        /// </summary>
        public string GetDBBackupDir()
        {
            try
            {
                return GetUserSettingValue(UserSettingEnum.DB_BACKUP_DIR);
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
              return "";
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
              return "";
            }
        }

        /// <summary>
        /// Stores the path as given, with no check that it is valid or exists. As with every setter
        /// here, the row must already exist.
        /// </summary>
        public void SetDBBackupDir(string dir)
        {
            try
            {
                SetUserSettingValue(UserSettingEnum.DB_BACKUP_DIR, dir);
            }
            catch (System.Data.Entity.Core.EntityException entityEx)
            {
              ErrorLogFile.LogException(entityEx);
            }
            catch (Exception ex)
            {
              ErrorLogFile.LogException(ex);
            }
        }

    }
}
