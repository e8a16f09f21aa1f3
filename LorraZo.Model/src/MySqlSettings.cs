/*
 * Holds the paths, version and service name found for a local database server installation, plus
 * two flags derived from them and a multi-line text dump of everything.
 */
using System;

namespace LorraZo.Model
{
    public class MySqlSettings
    {

        #region Constructor
        /// <summary>
        /// Every setting starts as an empty string, so LocationOk and DataLocationOk are false
        /// until MysqldFile and IniFile are filled in.
        /// </summary>
        public MySqlSettings()
        {
            this.InstallDir = string.Empty;
            this.DataDir = string.Empty;
            this.Version = string.Empty;
            this.ServiceName = string.Empty;
            this.MysqldFile = string.Empty;
            this.DumpFile = string.Empty;
            this.IniFile = string.Empty;
            this.DefaultBackupDir = string.Empty;
        }
        #endregion

        #region Basic Attributes
        public string InstallDir { get; set; }
        public string DataDir { get; set; }
        public string Version { get; set; }
        public string ServiceName { get; set; }
        public string MysqldFile { get; set; }
        public string DumpFile { get; set; }
        public string IniFile { get; set; }
        public string DefaultBackupDir { get; set; }
        #endregion

        #region Useful Methods
        /// <summary>
        /// Builds one line per setting, each indented by two spaces as name = value and joined by
        /// CRLF with no trailing line break; the two flags are computed at call time.
        /// </summary>
        public string ToCustomString()
        {
            var aString = "  LocationOk = " + this.LocationOk.ToString() + "\r\n" + "  InstallDir = " + this.InstallDir + "\r\n" + "  DataLocationOk = " + this.DataLocationOk.ToString() + "\r\n" + "  DataDir = " + this.DataDir + "\r\n" + "  Version = " + this.Version + "\r\n" + "  ServiceName = " + this.ServiceName + "\r\n" + "  MysqldFile = " + this.MysqldFile + "\r\n" + "  DumpFile = " + this.DumpFile + "\r\n" + "  IniFile = " + this.IniFile + "\r\n" + "  DefaultBackupDir = " + this.DefaultBackupDir;
            return aString;
        }

        public bool LocationOk
        {
            // Compares only with the empty string, so a null MysqldFile also counts as found.
            get { return this.MysqldFile != string.Empty; }
        }

        public bool DataLocationOk
        {
            get { return this.IniFile != string.Empty; }
        }
        #endregion
    }
}
