/*
 * Reads the database connection settings from a chosen application config file through
 * System.Configuration. GetDatabaseSettings checks that the file exists and has LoadConfigFile
 * open it as a mapped exe configuration. It then reads the databaseSettings section as a
 * DatabaseConfigSection and copies its mysqlDatabase attributes into a new DBSettings. Every exit
 * sets errorCode and every failure returns null, with details appended to statusMsg.
 */
using System;
using System.Configuration;


using LorraZo.Common.Extensions;
using LorraZo.Model;


namespace LorraZo.Controller.AppConfiguration
{




    public class ConfigMgr
    {

        /// <summary>
        /// Load a specified configuration file, open an DatabaseConfigSection element, 
        /// and return the entries as DBSettings properties.
        /// 
        /// Typical:
        ///<configuration>
        ///  <configSections>
        ///    <section name="databaseSettings" type="LorraZo.Controller.AppConfiguration.DatabaseConfigSection, LorraZo.Controller" />
        ///  </configSections> 
        ///
        ///  <databaseSettings>
        ///    <mysqlDatabase server="" port="" username="lorrazouser" password="..." database="lorrazo"/>
        ///  </databaseSettings>
        ///</configuration> 
        /// 
        /// </summary>
        /// <param name="configFile"></param>
        /// <param name="statusMsg"></param>
        /// <returns></returns>
        public static DBSettings GetDatabaseSettings(string configFile, 
            out ErrorCodeApp errorCode, ref string statusMsg)
        {
            // errorCode is an out parameter and every return path assigns it; null always comes
            // with a non-success code.
            if (! System.IO.File.Exists(configFile))
            {
                errorCode = ErrorCodeApp.CONFIG_FILE_NOT_FOUND;
                return null;
            }

            var dbSettings = new DBSettings();
            DatabaseConfigSection dbConfigSection = null;
            string sectionGroupName = "databaseSettings";
 
            var config = LoadConfigFile(configFile, ref statusMsg);
            if (config == null)
            {
                errorCode = ErrorCodeApp.CONFIG_FILE_LOAD_FAIL;
                return null;
            }

            try
            {
                // GetSection returns null when the file has no section of this name, which is
                // reported as CONFIG_FILE_EXTRACT_DB_FAIL. Invalid section content, or a declared
                // section type that fails to load, raises ConfigurationErrorsException, which the
                // catch below maps to the same code.
                dbConfigSection = (DatabaseConfigSection)config.GetSection(sectionGroupName);

                if (dbConfigSection == null)
                {
                    statusMsg += "\r\nERROR: could not find databaseSettings section of application config file: " + config.FilePath;
                    errorCode = ErrorCodeApp.CONFIG_FILE_EXTRACT_DB_FAIL;
                    return null;
                }

                // Attributes missing from the element come back as their declared defaults rather
                // than as empty strings.
                dbSettings.Server = dbConfigSection.MysqlDatabase.Server;
                dbSettings.Port = dbConfigSection.MysqlDatabase.Port;
                dbSettings.Username = dbConfigSection.MysqlDatabase.Username;
                dbSettings.Password = dbConfigSection.MysqlDatabase.Password;
                dbSettings.Database = dbConfigSection.MysqlDatabase.Database;
            }
            catch (ConfigurationErrorsException exc)
            {
                statusMsg += "\r\nERROR reading databaseSettings section of application config file: " + config.FilePath;
                statusMsg += "\r\n" + exc.ToCustomString();
                errorCode = ErrorCodeApp.CONFIG_FILE_EXTRACT_DB_FAIL;
                return null;
            }

            errorCode = ErrorCodeApp.NONE;
            return dbSettings;
        }



        /// <summary>
        /// Setting ExeConfigFilename makes OpenMappedExeConfiguration read the given file instead
        /// of the running program's own config. ConfigurationUserLevel.None leaves out per-user
        /// config files. Any exception is logged and turned into null.
        /// </summary>
        private static Configuration LoadConfigFile(string fileName, ref string statusMsg)
        {
            Configuration localConfig = null;
            // Load the configuration file
            try
            {
                ExeConfigurationFileMap configFile = new ExeConfigurationFileMap();
                configFile.ExeConfigFilename = fileName;

                // the file contains elements which are associated w/specific sections / namespaces.
                // http://msdn.microsoft.com/en-us/library/ms228046.aspx
                localConfig =
                    ConfigurationManager.OpenMappedExeConfiguration(configFile,
                    ConfigurationUserLevel.None);
            }
            catch (Exception exc)
            {
                statusMsg += "\r\nERROR: exception loading config file: " + fileName;
                statusMsg += "\r\n" + exc.ToCustomString();
                return null;
            }

            if (localConfig == null)
            {
                statusMsg += "\r\nERROR: could not load config file: " + fileName;
                return null;
            }

            statusMsg += "Loaded config file: " + fileName;
            return localConfig;
        }


        


    }
}
