/*
 * Reads and updates system setting rows, keyed by the name of a SystemSettingEnum member. A read
 * returns the stored Value, or an empty string if the row is missing or an error occurs. A write
 * changes an existing row's Value in the shared context and is persisted only by a later save.
 */
using LorraZo.DataAccess.Interfaces;
using LorraZo.DataAccess.Model;
using LorraZo.Model;
using static LorraZo.Controller.Logger;
using System;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core;

namespace LorraZo.DataAccess.Repositories
{
    public class SystemSettingRepository : GenericRepository<SystemSetting>, ISystemSettingRepository
    {
        public SystemSettingRepository(BelroNorEntities context) : base(context)
        { }

        public string GetSystemSettingValue(SystemSettingEnum settingName)
        {
            try
            {
                // The key is the member name that ToString() gives, so renaming an enum member
                // changes which row is read.
                SystemSetting entityFromDb = Context.SystemSettings.Find(settingName.ToString());

                if (entityFromDb != null)
                {
                    return entityFromDb.Value;
                }
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }

            return "";
        }

        public void SetSystemSettingValue(SystemSettingEnum settingName, string value)
        {
            try
            {
                SystemSetting entityFromDb = Context.SystemSettings.Find(settingName.ToString());

                // A setting with no row is not created, and the call gives no sign of it, so only
                // existing keys can be set.
                if(entityFromDb != null)
                {
                    entityFromDb.Value = value;
                }
            }
            catch (EntityException ex)
            {
                ErrorLogFile.LogException(ex);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }
    }
}
