/*
 * Probes the database in two ways and reports progress by appending text to a status string
 * supplied by the caller. CheckConnection uses the Entity Framework context given at construction
 * and reads one row from VersionDatas, then from Machines. CheckDataProvider ignores that context,
 * lists the installed ADO.NET providers and opens a raw MySQL connection built from a DBSettings
 * object. Both methods catch every exception, append its text to the message and return an
 * ErrorCodeApp value instead of throwing.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using LorraZo.Common.Extensions;
using LorraZo.DataAccess.Model;
using LorraZo.Model;

namespace LorraZo.DataAccess.Repositories
{
    public class CHECK_DB
    {
        /// <summary>
        /// Used only by CheckConnection; a null context is reported as Error11 rather than thrown.
        /// </summary>
        private readonly BelroNorEntities context;

        public CHECK_DB(BelroNorEntities context)
        {
            this.context = context;
        }

        /// <summary>
        /// Error11 means the context or its VersionDatas set is missing, Error12 means the query
        /// failed or both tables are empty, and Success means a row was read. statusMsg is appended
        /// to and never reset, so text the caller put there stays at the front.
        /// </summary>
        public ErrorCodeApp CheckConnection(ref string statusMsg)
        {
            try
            {
                statusMsg += "Checking database connection via EF..";

                if (context == null)
                {
                    statusMsg += "\r\nError: BelroNorEntities context is null";
                    return ErrorCodeApp.EF_CONTEXT_ERROR;
                }

                if (context.VersionDatas == null)
                {
                    statusMsg += "\r\nError: BelroNorEntities.context.VersionDatas is null";
                    return ErrorCodeApp.EF_CONTEXT_ERROR;
                }

                VersionData versionData;
                // FirstOrDefault runs a real query, so an unreachable server throws here and lands
                // in the catch with Error12.
                if ((versionData = context.VersionDatas.FirstOrDefault()) != null)
                {
                    statusMsg += "\r\n" + versionData.Name + ": " + versionData.Value;
                    return ErrorCodeApp.NONE;
                }

                // An empty VersionData table does not prove the connection is bad, so a second
                // table is tried before giving up.
                statusMsg += "\r\nVersionData table returned no results. Try Machine table.";
                Machine machine;
                if ((machine = context.Machines.FirstOrDefault()) != null)
                {
                    statusMsg += "\r\nFirst machine in list: " + machine.Name;
                    return ErrorCodeApp.NONE;
                }

                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
            catch (Exception ex)
            {
                statusMsg += "\r\n" + ex.ToCustomString();
                return ErrorCodeApp.EF_CONNECT_FAIL;
            }
        }

        /// <summary>
        /// Returns Success once a connection opens, or Error13 for any exception, such as the MySQL
        /// provider failing to load, bad settings or a refused login.
        /// </summary>
        public ErrorCodeApp CheckDataProvider(DBSettings dbSettings, ref string statusMsg)
        {
            try
            {
                // Reads the providers registered in configuration; this list only goes into
                // statusMsg and is not used to pick the provider below.
                DataTable dt = DbProviderFactories.GetFactoryClasses();
                         
                statusMsg += "\r\n ** Listing Data Providers ...";
                if (dt.Rows != null)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        statusMsg += "\r\n" + string.Format("{0}\n\r  {1}\n\r  {2}\n\r  {3}\n\r"
                                                            , row["Name"]
                                                            , row["Description"]
                                                            , row["InvariantName"]
                                                            , row["AssemblyQualifiedName"]);
                    }
                }

                // A one-row table with the same four columns lets GetFactory load the MySQL
                // factory from its assembly-qualified type name, even when MySQL is not registered
                // in configuration.
                using (DataTable table = new DataTable())
                {
                    table.Columns.Add("Name");
                    table.Columns.Add("Description");
                    table.Columns.Add("InvariantName");
                    table.Columns.Add("AssemblyQualifiedName");

                    // use the MySQL drivers
                    table.Rows.Add("Mysql something"
                                   , "mysql more"
                                   , "MySql.Data.MySqlClient"
                                   , "MySql.Data.MySqlClient.MySqlClientFactory, MySql.Data, Version=6.9.5.0, Culture=neutral, PublicKeyToken=c5687fc88969c44d");

                    DbProviderFactory factory = DbProviderFactories.GetFactory(table.Rows[0]);

                    using (DbConnection connection = factory.CreateConnection())
                    {
                        // we use this provider, because this has been used to compilie the app.


                        // IMPORTANT: Must use "persist security info=True" in the connection string. Otherwise it won't work
                        DbConnectionStringBuilder builtConnection = new DbConnectionStringBuilder();
                        builtConnection["server"] = dbSettings.Server;
                        builtConnection["user id"] = dbSettings.Username;
                        builtConnection["password"] = dbSettings.Password;
                        builtConnection["persist security info"] = "True";
                        builtConnection["port"] = dbSettings.Port;
                        builtConnection["database"] = dbSettings.Database;
                        connection.ConnectionString = builtConnection.ConnectionString;

                        // Open is the actual test; any failure throws here and skips the success
                        // line.
                        connection.Open();

                        // The connection string is copied into a builder so the password key can
                        // be dropped before the string goes into the status message.
                        DbConnectionStringBuilder shownConnection = new DbConnectionStringBuilder { ConnectionString = connection.ConnectionString };
                        shownConnection.Remove("password");

                        statusMsg += "\r\nCheckDataProvider() succeeded. Provider: " + connection + " with connection string: " + shownConnection.ConnectionString;
                    }
                }

                return ErrorCodeApp.NONE;
            }
            catch (Exception ex)
            {
                statusMsg += "\r\n" + ex.ToCustomString();
                return ErrorCodeApp.DB_PROVIDER_FAIL;
            }
        }
    }
}
