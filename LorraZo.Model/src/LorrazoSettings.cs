/*
 * Holds installation and product settings as ten independent, unvalidated strings. ToCustomString
 * renders all of them as multi-line text.
 */
using System;


namespace LorraZo.Model
{
    public class LorrazoSettings
    {
        public String InstallDir { get; set; }
        public String Author { get; set; }
        public String Manufacturer { get; set; }
        public String ProductCode { get; set; }
        public String ProductName { get; set; }
        public String ProductVersion { get; set; }
        public String ProductDataDir { get; set; }
        public String CompanyDataDir { get; set; }
        public String ComputerName { get; set; }
        public String DBVersion { get; set; }

        /// <summary>
        /// Starts with the header, then adds one line per setting, each led by CRLF and two spaces,
        /// in Name = value form. A null setting leaves nothing after the equals sign. With only
        /// InstallDir set to bin, the second line is '  InstallDir = bin' and the other nine
        /// setting lines end in '= '.
        /// </summary>
        public String ToCustomString()
        {
            String s = "LorrazoSettings:" + String.Format("\r\n  InstallDir = {0}", this.InstallDir)
                                           + String.Format("\r\n  Author = {0}", this.Author)
                                           + String.Format("\r\n  Manufacturer = {0}", this.Manufacturer)
                                           + String.Format("\r\n  ProductCode = {0}", this.ProductCode)
                                           + String.Format("\r\n  ProductName = {0}", this.ProductName)
                                           + String.Format("\r\n  ProductVersion = {0}", this.ProductVersion)
                                           + String.Format("\r\n  ProductDataDir = {0}", this.ProductDataDir)
                                           + String.Format("\r\n  CompanyDataDir = {0}", this.CompanyDataDir)
                                           + String.Format("\r\n  ComputerName = {0}", this.ComputerName)
                                           + String.Format("\r\n  DBVersion = {0}", this.DBVersion);
            return s;
        }
    }
}
