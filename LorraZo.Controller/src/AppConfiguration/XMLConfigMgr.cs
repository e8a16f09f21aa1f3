/*
 * Reads and rewrites the database connection attributes of an application config file.
 * XMLConfigMgr edits the file as plain XML: it walks configuration, then databaseSettings, then
 * mysqlDatabase by exact element name, overwrites five attributes and saves in place.
 * DatabaseConfigSection and DatabaseConfigElement describe the same section for
 * System.Configuration, which ConfigMgr uses for reading. The element and attribute names must
 * therefore stay identical in both places.
 */
using System;
using System.IO;
using System.Xml;
using System.Configuration;

using LorraZo.Common.Extensions;
using LorraZo.Model;


namespace LorraZo.Controller.AppConfiguration
{
    /// <summary>
    /// This class was created to ease working with the LorraZo application
    /// configuration file. 
    /// 
    /// Options:
    /// 1. 
    /// XmlDocument config = new XmlDocument();
    /// config.Load("App.exe.config");
    /// var node = config.SelectSingleNode("//configuration/databaseSettings/mysqlDatabase");
    /// node.Attributes["username"].Value = "newuser";
    /// config.Save("App.exe.config");
    /// 
    /// 2. 
    /// Open the config file, and loop through each node until we find the entries we want to 
    /// update.
    /// 
    /// </summary>

    public class XMLConfigMgr
    {

        public XMLConfigMgr() { }



        /// <summary>
        /// Open the specified config file.  From this file, look for a mysqlDatabase Element.  
        /// If the Mysql element is found, update it's values with those specified in the 
        /// dbSettings parameter, and save the config file.
        /// 
        /// The statusMsg  string will be updated to contain old and new values of the entries 
        /// modified in the file, plus a success / fail message.
        /// </summary>
        /// <param name="configFile"></param>
        /// <param name="dbSettings"></param>
        /// <param name="statusMsg"></param>
        /// <returns></returns>
        public static ErrorCodeApp SetDBSettings(string configFile, DBSettings dbSettings,
            ref string statusMsg)
        {

            // Returns before any parsing when the path does not exist. Load sits outside the try,
            // so a file that exists but is not well-formed XML throws to the caller.
            if (!File.Exists(configFile))
                return ErrorCodeApp.CONFIG_FILE_NOT_FOUND;

            var xmlDoc = new XmlDocument();
            // A null resolver keeps Load from fetching external DTDs or entities that the file
            // references.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(configFile);

            var mysqlNode = GetMySqlNode(xmlDoc, ref statusMsg);
            if (mysqlNode == null)
            {
                statusMsg += "\r\n mysqlNode not found (mysqlNode == null)";
                return ErrorCodeApp.CONFIG_FILE_EXTRACT_DB_FAIL;
            }

            // Every attribute must already exist on the element. A missing one makes
            // Attributes[...] return null, and the resulting exception returns
            // CONFIG_FILE_WRITE_DB_FAIL. Edits stay in memory until Save, so the file is
            // written only when all five assignments succeed; a failing Save returns the same
            // code.
            try
            {
                // Change the node's values
                mysqlNode.Attributes["server"].Value = dbSettings.Server;
                mysqlNode.Attributes["port"].Value = dbSettings.Port;
                mysqlNode.Attributes["username"].Value = dbSettings.Username;
                mysqlNode.Attributes["password"].Value = dbSettings.Password;
                mysqlNode.Attributes["database"].Value = dbSettings.Database;

                statusMsg += "New database values written to config file.";


                //Save the configuration file.
                xmlDoc.Save(configFile);
                statusMsg += "Config file saved.";


            }
            catch (Exception exc)
            {
                statusMsg += "ERROR while writing database settings to app.config file.";
                statusMsg += "\r\n Configuration file: " + configFile;
                statusMsg += exc.ToCustomString();
                return ErrorCodeApp.CONFIG_FILE_WRITE_DB_FAIL;
            }

            return ErrorCodeApp.NONE;
        }

        /// <summary>
        /// Searches only the direct children at each level and takes the first match, so a
        /// mysqlDatabase element anywhere else is not found. Each step logs whether its node was
        /// found, and null is returned at the first level that fails.
        /// </summary>
        private static XmlNode GetMySqlNode(XmlDocument doc, ref string statusMsg)
        {
            var cfgNode = GetNode(doc.ChildNodes, "configuration");
            if (cfgNode == null)
            {
                statusMsg += "  ERROR: 'configuration' node NOT FOUND ";
                return null;
            }

            statusMsg += "  'configuration' node FOUND ";
            var dbSettingsNode = GetNode(cfgNode.ChildNodes, "databaseSettings");
            if (dbSettingsNode == null)
            {
                statusMsg += "  ERROR: 'databaseSettings' node NOT FOUND ";
                return null;
            }

            statusMsg += "  'databaseSettings' node FOUND ";
            var returnNode = GetNode(dbSettingsNode.ChildNodes, "mysqlDatabase");
            if (returnNode == null)
            {
                statusMsg += "  ERROR: 'mysqlDatabase' node NOT FOUND ";
                return null;
            }

            statusMsg += "  'mysqlDatabase' node FOUND ";
            return returnNode;

        }

        /// <summary>
        /// Compares Name exactly and case-sensitively, prefix included. Nodes such as the XML
        /// declaration or comments have other names and never match. Returns null for a null list
        /// or when nothing matches.
        /// </summary>
        private static XmlNode GetNode(XmlNodeList nodeList, string nodeName)
        {
            if (nodeList == null)
                return null;

            foreach (XmlNode node in nodeList)
            {
                if (node.Name == nodeName)
                    return node;
            }

            return null;
        }
        
        
    }



    // http://msdn.microsoft.com/en-us/library/1xtkzwek(v=vs.80).aspx



    public class DatabaseConfigSection : ConfigurationSection
    {
        public DatabaseConfigSection() { }

        /// <summary>
        /// Binds the section's mysqlDatabase child element; reads and writes go through the base
        /// class's property store under that key.
        /// </summary>
        [ConfigurationProperty("mysqlDatabase")]
        public DatabaseConfigElement MysqlDatabase
        {
            get { return (DatabaseConfigElement)this["mysqlDatabase"]; }

            set { this["mysqlDatabase"] = value; }
        }
    }


    /// <summary>
    /// Maps the attributes of the mysqlDatabase element. When read through System.Configuration, an
    /// attribute absent from the file yields the DefaultValue declared on its property.
    /// </summary>
    public class DatabaseConfigElement : ConfigurationElement
    {
        public DatabaseConfigElement() {; }


        public DatabaseConfigElement(string server, string port, string user, string pwd)
        {
            this.Server = server;
            this.Port = port;
            this.Username = user;
            this.Password = pwd;
        }

        /// <summary>
        /// Chains to the four-argument constructor, then sets Database, the only attribute not
        /// marked required.
        /// </summary>
        public DatabaseConfigElement(string server, string port, string user, string pwd, string db)
            : this(server, port, user, pwd)
        {
            this.Database = db;
        }

        [ConfigurationProperty("server", DefaultValue = "localhost", IsRequired = true)]
        public string Server
        {
            get { return (string)this["server"]; }
            set { this["server"] = value; }
        }

        [ConfigurationProperty("port", DefaultValue = "46464", IsRequired = true)]
        public string Port
        {
            get { return (string)this["port"]; }
            set { this["port"] = value; }
        }


        [ConfigurationProperty("username", DefaultValue = "lorrazouser", IsRequired = true)]
        public string Username
        {
            get { return (string)this["username"]; }
            set { this["username"] = value; }
        }

        [ConfigurationProperty("password", DefaultValue = "<db-password>", IsRequired = true)]
        public string Password
        {
            get { return (string)this["password"]; }
            set { this["password"] = value; }
        }

        [ConfigurationProperty("database", DefaultValue = "lorrazo", IsRequired = false)]
        public string Database
        {
            get { return (string)this["database"]; }
            set { this["database"] = value; }
        }

    }


}
