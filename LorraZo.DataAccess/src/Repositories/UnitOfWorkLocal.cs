/*
 * Owns one BelroNorEntities context built from a static connection string and hands out
 * repositories that all share it. InitLocalDBSettings must run before an instance is created,
 * because the constructor reads the string once; later calls affect only instances built
 * afterwards. Repositories are created on first access. SaveUow commits everything they tracked in
 * one SaveChanges call and reports failure as DBSaveError. Disposing drops the repositories and
 * disposes the context.
 */
using LorraZo.DataAccess.Interfaces;
using LorraZo.DataAccess.Model;
using LorraZo.Model;
using System;
using static LorraZo.Controller.Logger;
using System.Data.Entity.Validation;

namespace LorraZo.DataAccess.Repositories
{
    public class UnitOfWorkLocal : IDisposable
    {
        public UnitOfWorkLocal()
        {
            _context = new BelroNorEntities(ConnectionString);
        }

        private readonly BelroNorEntities _context;

        /// <summary>
        /// Only 1 database connection string.
        /// Can just be static since only 1 unit of work is created
        /// and used every time when the app runs.
        /// </summary>
        private static string ConnectionString = string.Empty;

        public static void InitLocalDBSettings(DBSettings dbSettings)
        {
            ConnectionString = GenerateEFConnString(dbSettings);
        }

        private static string GenerateEFConnString(DBSettings dbSettings)
        {
            // Builds the MySQL provider string by plain concatenation: Server "localhost" and Port
            // 3306 give "server=localhost;…;port=3306;…". Field values are inserted exactly as
            // given.
            string mysqlConnString = string.Concat(
                        "server=", dbSettings.Server,
                        ";user id=", dbSettings.Username,
                        ";password=", dbSettings.Password,
                        ";persist security info=True;port=", dbSettings.Port,
                        ";database=", dbSettings.Database, ";Connect Timeout=100;CHARSET=utf8;");

            string csdlModelName = "Model.ENTModel";

            string queryString = @"metadata=res://*/{0}.csdl|res://*/{0}.ssdl|res://*/{0}.msl;provider=MySql.Data.MySqlClient;provider connection string='{1}'";

            queryString = string.Format(queryString, csdlModelName, mysqlConnString);
            return queryString;
        }

        /// <summary>
        /// Each repository property builds its object on first use and then reuses it. All are
        /// built on the same _context, so their changes are committed together by SaveUow.
        /// </summary>
        public CHECK_DB CheckDB
        {
            get
            {
                if (checkDB == null)
                    checkDB = new CHECK_DB(_context);

                return checkDB;
            }
        }

        public IDBLangRepository DBLangs
        {
            get
            {
                if (dbLangRepository == null)
                    dbLangRepository = new DBLangRepository(_context);

                return dbLangRepository;
            }
        }

        public IUserSettingRepository UserSettings
        {
            get
            {
                if (userSettingRepository == null)
                    userSettingRepository = new UserSettingRepository(_context);

                return userSettingRepository;
            }
        }

        public ErrorCodeApp SaveUow(out int numSaved)
        {
            try
            {
                // SaveChanges returns the number of entries written; on any failure numSaved is
                // set to 0 and the save's transaction is rolled back.
                numSaved = UnitOfWork.SaveChangesOrRollBack(_context);
                
                return ErrorCodeApp.NONE;
            }
            catch (DbEntityValidationException ex)
            {
                // Each failing entity is logged with its validity and every failing property and
                // message, before the exception itself.
                ErrorLogFile.LogRaw("\r\nDbValidationError occurred !!!");
                //Log the validation error messages.
                foreach (var entityValidationResult in ex.EntityValidationErrors)
                {
                    var entity = entityValidationResult.Entry;
                    var entityString = entity.Entity.ToString();
                    ErrorLogFile.LogRaw("DbEntityValidationResult.Entry = " + entityString);
                    var isEntityValid = entityValidationResult.IsValid;
                    ErrorLogFile.LogRaw("DbEntityValidationResult.IsValid = " + isEntityValid.ToString());

                    foreach (var failure in entityValidationResult.ValidationErrors)
                    {
                        ErrorLogFile.LogRaw("  Property: " + failure.PropertyName + ", Error: " + failure.ErrorMessage);
                    }
                }

                ErrorLogFile.LogException(ex);
                numSaved = 0;
                return ErrorCodeApp.DB_SAVE_ENTITY_INVALID;
            }
            catch (System.Data.Entity.Core.EntityException ex)
            {
                ErrorLogFile.LogException(ex);
                numSaved = 0;
                return ErrorCodeApp.DB_SAVE_ENTITY_INVALID;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                numSaved = 0;
                return ErrorCodeApp.DB_SAVE_ENTITY_INVALID;
            }
        }

        #region IDisposable methods and fields
        private CHECK_DB checkDB;
        private IDBLangRepository dbLangRepository;
        private IUserSettingRepository userSettingRepository;

        private bool disposed = false;

        private void Dispose(bool disposing)
        {
            // The disposed flag makes repeated Dispose calls do nothing.
            if (!this.disposed)
            {
                checkDB = null;
                dbLangRepository = null;
                userSettingRepository = null;

                if (_context != null)
                    _context.Dispose();

                this.disposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
