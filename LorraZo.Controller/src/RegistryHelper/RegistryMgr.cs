/*
 * Reads install settings for the training product, the smart-card reader driver, the .NET install
 * flag and the local database server from HKEY_LOCAL_MACHINE. It tries the 32-bit registry view
 * first and the 64-bit view only on a 64-bit operating system. Every public method appends its log
 * to the caller's statusMsg through ref, so several calls can build one report. The settings
 * readers choose a view by whether the base key exists, then read each named value through
 * RegistryUtils. The driver methods scan the Uninstall list for a subkey whose DisplayName
 * matches, and each one opens and disposes its own copy of that key.
 */
using System;
using Microsoft.Win32;
using System.Security.AccessControl;

using LorraZo.Common.Extensions;
using LorraZo.Common.Utilities;
using LorraZo.Model;

namespace LorraZo.Controller.RegistryHelper
{
    /// <summary>
    /// Holds no fields; every call reads the registry afresh, so the methods can be called in any
    /// order.
    /// </summary>
    public class RegistryMgr
    {


        /// <summary>
        /// Chooses one view by key existence. If the product key exists in the 32-bit view, only
        /// that view is read, even when some values are missing there. The 64-bit view is tried
        /// only when the 32-bit key is absent and the OS is 64-bit. Returns null when the key is in
        /// neither view or when an exception is caught, so callers must check for null.
        /// </summary>
        public static LorrazoSettings GetLorrazoSettings(ref string statusMsg)
        {
            LorrazoSettings retSettings = null;
            // The same path string, trailing backslash included, is passed both to the existence
            // check and to every value read.
            string baseKeyPath = @"SOFTWARE\ObnoVex\LorraZo\";

            statusMsg += "\r\n\r\n** Searching the Registry for LorraZo values.";

            try
            {

                statusMsg += "\r\n\r\nSearching the 32-bit Registry for LorraZo registry values.";
                if (RegistryUtils.DoesRegistryKeyExist(RegistryView.Registry32,
                        baseKeyPath, ref statusMsg))
                {
                    retSettings = GetLorrazoSettingsForView(RegistryView.Registry32,
                        baseKeyPath, ref statusMsg);
                }
                else if (Environment.Is64BitOperatingSystem)
                {
                    statusMsg += "\r\n\r\nSearching the 64-bit Registry for LorraZo registry values.";
                    if (RegistryUtils.DoesRegistryKeyExist(RegistryView.Registry64,
                        baseKeyPath, ref statusMsg))
                    {
                        retSettings = GetLorrazoSettingsForView(RegistryView.Registry64,
                           baseKeyPath, ref statusMsg);
                    }
                }
            }
            catch (Exception exc)
            {
                statusMsg += "\r\nException occurred while searching the Registry for LorraZo values.";
                statusMsg += "\r\n" + exc.ToCustomString();
                // A missing key also leaves retSettings null, so the caller gets null in both
                // cases and only statusMsg tells them apart.
                return null;
            }

            return retSettings;

        }




        /// <summary>
        /// Returns the value text, or string.Empty when the key is absent from both views, or null
        /// only when an exception was caught. Example: on a 64-bit OS with the key only in the
        /// 64-bit view, the 32-bit check fails and the value comes from the second lookup. If the
        /// 32-bit key exists but lacks this value, the 64-bit view is not consulted.
        /// </summary>
        public static string GetLorrazoRegistryValue(string keyName, ref string statusMsg)
        {
            string retValue = string.Empty;
            string baseKeyPath = @"SOFTWARE\ObnoVex\LorraZo\";
         
            try
            {

                statusMsg += "\r\nSearching the 32-bit Registry for LorraZo registry value: " + keyName;
                if (RegistryUtils.DoesRegistryKeyExist(RegistryView.Registry32,
                        baseKeyPath, ref statusMsg))
                {
                    retValue = RegistryUtils.GetPairValueInKey(RegistryView.Registry32,
                        baseKeyPath, keyName, ref statusMsg);
                }
                else if (Environment.Is64BitOperatingSystem)
                {
                    statusMsg += "\r\n\r\nSearching the 64-bit Registry for LorraZo registry value: " + keyName;
                    if (RegistryUtils.DoesRegistryKeyExist(RegistryView.Registry64,
                        baseKeyPath, ref statusMsg))
                    {
                         retValue = RegistryUtils.GetPairValueInKey(RegistryView.Registry64,
                           baseKeyPath, keyName, ref statusMsg);
 
                    }
                }
            }
            catch (Exception exc)
            {
                statusMsg += "\r\nException occurred while searching the Registry for LorraZo values.";
                statusMsg += "\r\n" + exc.ToCustomString();
                return null;
            }

            return retValue;

        }


        /// <summary>
        /// Reads ten named values from one view into a new settings object, and each read appends
        /// its own log. The caller has already confirmed that the key exists in regView. Exceptions
        /// from GetPairValueInKey are not caught here; they reach the caller's catch block, which
        /// then returns null.
        /// </summary>
        private static LorrazoSettings GetLorrazoSettingsForView(RegistryView regView, string baseKeyPath, ref string statusMsg)
        {
            var lorrazoSettings = new LorrazoSettings();

            lorrazoSettings.InstallDir = RegistryUtils.GetPairValueInKey(regView, baseKeyPath, "InstallDir", ref statusMsg);
            lorrazoSettings.Author = RegistryUtils.GetPairValueInKey(regView, baseKeyPath, "Author", ref statusMsg);
            lorrazoSettings.Manufacturer = RegistryUtils.GetPairValueInKey(regView, baseKeyPath, "Manufacturer", ref statusMsg);
            lorrazoSettings.ProductCode = RegistryUtils.GetPairValueInKey(regView, baseKeyPath, "ProductCode", ref statusMsg);
            lorrazoSettings.ProductName = RegistryUtils.GetPairValueInKey(regView, baseKeyPath, "ProductName", ref statusMsg);
            lorrazoSettings.ProductVersion = RegistryUtils.GetPairValueInKey(regView, baseKeyPath, "ProductVersion", ref statusMsg);
            lorrazoSettings.ProductDataDir = RegistryUtils.GetPairValueInKey(regView, baseKeyPath, "ProductDataDir", ref statusMsg);
            lorrazoSettings.CompanyDataDir = RegistryUtils.GetPairValueInKey(regView, baseKeyPath, "CompanyDataDir", ref statusMsg);
            lorrazoSettings.ComputerName = RegistryUtils.GetPairValueInKey(regView, baseKeyPath, "ComputerName", ref statusMsg);
            lorrazoSettings.DBVersion = RegistryUtils.GetPairValueInKey(regView, baseKeyPath, "DBVersion", ref statusMsg);
            
            // The whole object is logged after all reads, so the report shows the final values
            // together.
            string msg = lorrazoSettings.ToCustomString();
            statusMsg += "\r\n\r\n" + msg;

            return lorrazoSettings;

        }

       


        /// <summary>
        /// Finds the driver's Uninstall subkey (32-bit view first), logs all of its name/value
        /// pairs, and returns its InstallLocation as text. Returns string.Empty when the subkey or
        /// the value is missing. The using block disposes the subkey on every return path.
        /// </summary>
        public static string GetSCRDriverInstallLocation(ref string statusMsg)
        {
            statusMsg += "\r\nSearching the Registry for InstallLocation of SCR Smart Card Driver.";


            using (RegistryKey uninstallKey = GetSCRDriverUninstallKey(ref statusMsg))
            {

                if (uninstallKey == null)
                {
                    statusMsg += "\r\n\r\nSCR Driver key was not found in the list of uninstall programs.";
                    // An empty string, not null, signals absence to callers of all three driver
                    // methods.
                    return string.Empty;
                }

                statusMsg += "\r\n\r\nFOUND sub-key : " + uninstallKey.Name;

                // All pairs are dumped before the lookup, so the report shows what was present
                // even when InstallLocation is absent.
                string subKeyVals = RegistryUtils.ConvertNameValuePairsToString(uninstallKey);
                statusMsg += "\r\n" + subKeyVals;


                // 32-bit: Registry Key: HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{93AA2462-0D0C-40A6-8BB9-221AC5082B42}
                // 64-bit: Registry Key: HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{93AA2462-0D0C-40A6-8BB9-221AC5082B42}
                if (uninstallKey.GetValue("InstallLocation") == null)
                {
                    statusMsg += "\r\nInstallLocation value not found.";
                    return string.Empty;
                }

                // ToString turns a non-string registry value, such as a DWORD, into its text form.
                string installLocation = uninstallKey.GetValue("InstallLocation").ToString();
                statusMsg += "\r\n  InstallLocation: " + installLocation;
                return installLocation;
            }


        }


        /// <summary>
        /// Uses the same lookup as GetSCRDriverInstallLocation, but reads DisplayVersion and does
        /// not dump the subkey's pairs. Returns string.Empty if the subkey or the value is absent.
        /// </summary>
        public static string GetSCRDriverDisplayVersion(ref string statusMsg)
        {
            statusMsg += "\r\nSearching the Registry for DisplayVersion of SCR Smart Card Driver.";

            using (RegistryKey uninstallKey = GetSCRDriverUninstallKey(ref statusMsg))
            {

                if (uninstallKey == null)
                {
                    statusMsg += "\r\n\r\nSCR Driver key was not found in the list of uninstall programs.";
                    return string.Empty;
                }

                statusMsg += "\r\n\r\nFOUND sub-key : " + uninstallKey.Name;
           
                // 32-bit: Registry Key: HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{93AA2462-0D0C-40A6-8BB9-221AC5082B42}
                // 64-bit: Registry Key: HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{93AA2462-0D0C-40A6-8BB9-221AC5082B42}
                if (uninstallKey.GetValue("DisplayVersion") == null)
                {
                    statusMsg += "\r\nDisplayVersion value not found.";
                    return string.Empty;
                }

                string displayVersion = uninstallKey.GetValue("DisplayVersion").ToString();
                statusMsg += "\r\n  DisplayVersion: " + displayVersion;
                return displayVersion;
            }


        }


        /// <summary>
        /// Takes the product code from the matched subkey's name rather than from a value stored
        /// inside it. Returns string.Empty when no subkey is found or the name does not end in a
        /// braced segment.
        /// </summary>
        public static string GetSCRDriverProductCode(ref string statusMsg)
        {

            statusMsg += "\r\n\r\nSearching the Registry for ProductCode of SCR Smart Card Driver.";

            using (RegistryKey uninstallKey = GetSCRDriverUninstallKey(ref statusMsg))
            {
                if (uninstallKey == null)
                {
                    statusMsg += "\r\n\r\nSCR Driver key was not found in the list of uninstall programs.";
                    return string.Empty;
                }

                statusMsg += "\r\n\r\nFOUND sub-key : " + uninstallKey.Name;
               
                // Example: for a key name ending in \Uninstall\{ABC-123}, the pattern matches the
                // last backslash followed by a braced run that contains no closing brace and sits
                // at the very end. _prodCode then captures {ABC-123}, braces included. A subkey
                // whose name is not braced yields no match.
                string subKey = uninstallKey.Name;
                //HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{93AA2462-0D0C-40A6-8BB9-221AC5082B42}
                string patternStrToFind = @"\\(?<_prodCode>{[^}]*})$";
                string namedPatternToExtract = "_prodCode";
                string productCode = FileUtils.GetPatternValueFromString(subKey, patternStrToFind, namedPatternToExtract, ref statusMsg);
                // Only string.Empty is treated as not found; any other result is logged and
                // returned as the code.
                if (productCode == string.Empty)
                {
                    statusMsg += "\r\nProductCode value not found.";
                    return string.Empty;
                }

                statusMsg += "\r\n  ProductCode: " + productCode;
                return productCode;
            }
  

        }



        /// <summary>
        /// Unlike the settings readers, this falls back to the 64-bit view whenever the 32-bit
        /// search returns no key. That covers a missing Uninstall key, no matching subkey, or a
        /// caught exception. The returned key is open and belongs to the caller, which must dispose
        /// it; null means it was not found in any searched view.
        /// </summary>
        private static RegistryKey GetSCRDriverUninstallKey(ref string statusMsg)
        {
            RegistryKey retKey = null;

            statusMsg += "\r\nSearching the 32-bit Registry for SCR Driver.";
            RegistryView regView = RegistryView.Registry32;
            retKey = GetSCRDriverUninstallKeyForView(regView, ref statusMsg);

            // On a 32-bit OS only the 32-bit view is searched.
            if (retKey == null && Environment.Is64BitOperatingSystem)
            {
                statusMsg += "\r\n\r\nSearching the 64-bit Registry for SCR Driver.";
                regView = RegistryView.Registry64;
                retKey = GetSCRDriverUninstallKeyForView(regView, ref statusMsg);
            }

            return retKey;
        }



        /// <summary>
        /// Opens HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall in the given view. It
        /// passes that key, the DisplayName value name and two candidate strings to
        /// RegistryUtils.GetSubKeyBasedOnValue, and hands the subkey it returns up to the caller.
        /// Exceptions are logged and turned into null so the caller can still try the other view.
        /// </summary>
        private static RegistryKey GetSCRDriverUninstallKeyForView(RegistryView regView, ref string statusMsg)
        {
            string baseKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
            statusMsg += "\r\nSearching for SCR Smart Card Driver 'uninstall' key in:";
            statusMsg += "\r\n   baseKeyPath: " + baseKeyPath;

            try
            {

                // 32-bit: Registry Key: HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{93AA2462-0D0C-40A6-8BB9-221AC5082B42}
                // 64-bit: Registry Key: HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{93AA2462-0D0C-40A6-8BB9-221AC5082B42}

                // OPEN the 'Uninstall' key
                using (RegistryKey uninstallKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, regView).OpenSubKey(baseKeyPath))
                {
                    // OpenSubKey returns null when the path is missing in this view; the null lets
                    // the caller fall back to the other view.
                    if (uninstallKey == null)
                    {
                        statusMsg += "\r\n\r\nCould not open Registry key " + baseKeyPath;
                        return null;
                    }

                    // We know how to find the key, now we have to loop 
                    // through all the subkeys looking for an item which says 
                    // it is the Smart Card Driver
                    string displayNameKey = "DisplayName";
                    // These are the display-name candidates checked against each subkey's
                    // DisplayName value; GetSubKeyBasedOnValue decides how they are matched.
                    string[] displayNameVal = { "SCR3xxx", "Smart Card Reader" };
                    var retKey = RegistryUtils.GetSubKeyBasedOnValue(uninstallKey, displayNameKey, displayNameVal, ref statusMsg);
                    return retKey;

                }
            }
            catch (Exception exc)
            {
                statusMsg += "\r\nException occurred while searching for SCR Smart Card Driver in list of uninstall programs in HKEY_LOCAL_MACHINE\\" + baseKeyPath + ".";
                statusMsg += "\r\n" + exc.ToCustomString();
                return null;
            }



        }


		/// <summary>
		/// Reads the value named Install under the caller-supplied key path. Here the 64-bit view
		/// is also consulted when the 32-bit key exists but yields an empty value, not only when
		/// the key is missing. No try block surrounds these reads, so exceptions reach the caller.
		/// </summary>
		public static string GetDotNetInstallValue(string dotNetKeyPath, ref string statusMsg)
		{
			string keyName = "Install";
			string retValue = string.Empty;

			statusMsg += "\r\nSearching the 32-bit Registry.";
			RegistryView regView = RegistryView.Registry32;
			if (RegistryUtils.DoesRegistryKeyExist(regView, dotNetKeyPath, ref statusMsg))
			{
				retValue = RegistryUtils.GetPairValueInKey(regView, dotNetKeyPath, keyName, ref statusMsg);
			}

			// Example: if the 32-bit key is present with Install set, retValue is non-empty and
			// the 64-bit view is skipped even on a 64-bit OS. If the 32-bit path is absent,
			// retValue stays string.Empty and the 64-bit read decides the result.
			if (retValue == string.Empty && Environment.Is64BitOperatingSystem)
			{
				statusMsg += "\r\n\r\nSearching the 64-bit Registry.";
				regView = RegistryView.Registry64;
				if (RegistryUtils.DoesRegistryKeyExist(regView, dotNetKeyPath, ref statusMsg))
				{
					retValue = RegistryUtils.GetPairValueInKey(regView, dotNetKeyPath, keyName, ref statusMsg);
				}

			}

			return retValue;
		}



        /// <summary>
        /// Applies the same view choice as GetLorrazoSettings to the database server key: the
        /// 32-bit key's existence alone decides the view. Logs whether settings were found. Returns
        /// null when the key is in neither view or when an exception occurred.
        /// </summary>
        public static MySqlSettings GetMySqlServerSettings(ref string statusMsg)
        {
            MySqlSettings retSettings = null;
            string baseKeyPath = @"SOFTWARE\ObnoVex\MySQLServer\";

            statusMsg += "\r\n\r\n** Searching the Registry for MySql Server values.";

            try
            {
                    statusMsg += "\r\n\r\n** Searching the 32-bit Registry for MySQL Server Database values.";
                if (RegistryUtils.DoesRegistryKeyExist(RegistryView.Registry32,
                        baseKeyPath, ref statusMsg))
                {
                    retSettings = GetMySqlServerSettingsForView(RegistryView.Registry32,
                        baseKeyPath, ref statusMsg);
                }
                else if (Environment.Is64BitOperatingSystem)
                {
                    statusMsg += "\r\n\r\n** Searching the 64-bit Registry for MySQL Server Database values.";
                    if (RegistryUtils.DoesRegistryKeyExist(RegistryView.Registry64,
                        baseKeyPath, ref statusMsg))
                    {
                        retSettings = GetMySqlServerSettingsForView(RegistryView.Registry64,
                           baseKeyPath, ref statusMsg);
                    }
                }

                // retSettings is non-null whenever a view's key existed, so this message reports
                // key presence, not whether the individual values were filled.
                statusMsg += retSettings == null ? "\r\n\r\n** MySQL Server Settings NOT found in registry" : "\r\n\r\n** MySQL Server Settings found in registry";
            }
            catch (Exception exc)
            {
                statusMsg += "\r\nException occurred while searching the Registry for MySQL Server Database values.";
                statusMsg += "\r\n" + exc.ToCustomString();
                return null;
            }

            return retSettings;

        }







        /// <summary>
        /// Reads only the IniFile value from the database server key, using the same key-existence
        /// view choice. Unlike GetLorrazoRegistryValue, it returns an empty string rather than null
        /// when an exception is caught, so empty covers both missing and failed.
        /// </summary>
        public static string GetMySqlServerIniFile(ref string statusMsg)
        {
            string retValue = "";
            string baseKeyPath = @"SOFTWARE\ObnoVex\MySQLServer\";
            string keyName = "IniFile";

            statusMsg += "\r\n\r\n** Searching the Registry for MySql Server .ini file.";

            try
            {
                statusMsg += "\r\n\r\n** Searching the 32-bit Registry for MySQL Server Database .ini file.";
                if (RegistryUtils.DoesRegistryKeyExist(RegistryView.Registry32,
                        baseKeyPath, ref statusMsg))
                {
                    retValue = RegistryUtils.GetPairValueInKey(RegistryView.Registry32,
                        baseKeyPath, keyName, ref statusMsg);
                }
                else if (Environment.Is64BitOperatingSystem)
                {
                    statusMsg += "\r\n\r\n** Searching the 64-bit Registry for MySQL Server Database .ini file.";
                    if (RegistryUtils.DoesRegistryKeyExist(RegistryView.Registry64,
                        baseKeyPath, ref statusMsg))
                    {
                        retValue = RegistryUtils.GetPairValueInKey(RegistryView.Registry64,
                           baseKeyPath, keyName, ref statusMsg);
                    }
                }
            }
            catch (Exception exc)
            {
                statusMsg += "\r\nException occurred while searching the Registry for MySQL Server Database .ini file.";
                statusMsg += "\r\n" + exc.ToCustomString();
                return "";
            }

            return retValue;
        }




        /// <summary>
        /// Reads eight named values from one view into a new settings object. Each read logs
        /// itself, and exceptions propagate to the caller's try block.
        /// </summary>
        private static MySqlSettings GetMySqlServerSettingsForView(RegistryView regView, string baseKeyPath, ref string statusMsg)
        {
            var settings = new MySqlSettings();

            settings.InstallDir = RegistryUtils.GetPairValueInKey(regView, baseKeyPath, "InstallDir", ref statusMsg);
            settings.DataDir = RegistryUtils.GetPairValueInKey(regView, baseKeyPath, "DataDir", ref statusMsg);
            settings.MysqldFile = RegistryUtils.GetPairValueInKey(regView, baseKeyPath, "MysqldFile", ref statusMsg);
            settings.DefaultBackupDir = RegistryUtils.GetPairValueInKey(regView, baseKeyPath, "DefaultBackupDir", ref statusMsg);
            settings.DumpFile = RegistryUtils.GetPairValueInKey(regView, baseKeyPath, "DumpFile", ref statusMsg);
            settings.IniFile = RegistryUtils.GetPairValueInKey(regView, baseKeyPath, "IniFile", ref statusMsg);
            settings.ServiceName = RegistryUtils.GetPairValueInKey(regView, baseKeyPath, "ServiceName", ref statusMsg);
            settings.Version = RegistryUtils.GetPairValueInKey(regView, baseKeyPath, "Version", ref statusMsg);

            string msg = settings.ToCustomString();
            statusMsg += "\r\n" + msg;

            return settings;

        }














        #region TESTING CODE .......

        
        /// <summary>
        /// Opens HKLM\SOFTWARE in the 64-bit view with read-write subtree permission and logs its
        /// values, its subkeys and each subkey's contents. It then writes the integer value
        /// ENTTestvalue = 0 and creates the ENTDatabase and ENTDatabase\DBVer subkeys under it.
        /// Each stage has its own try, so a failure while listing subkeys still lets the write
        /// stage run. The return string is always the same; outcomes appear only in statusMsg.
        /// </summary>
        public static string SETLorrazoRegistryValue(string keyName, ref string statusMsg)
        {
            RegistryView regView = RegistryView.Registry64;
            string baseKeyPath = @"SOFTWARE\";
            string subKeyPath = @"ObnoVex\";
            
            try
            {
                statusMsg += "\r\n\r\n\r\nREGISTRY TESTING";


                // See if we can find a registry key in Computer\HKEY_LOCAL_MACHINE\SOFTWARE\
                statusMsg += "\r\nSearching the 32-bit Registry for BASEKEY:" + baseKeyPath;


                // Opening with write permission needs write rights on HKLM\SOFTWARE; without them
                // the open throws and the outer catch logs it.
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, regView).OpenSubKey(baseKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree))
                {
                    if (baseKey == null)
                    {
                        statusMsg += "\r\nCould not open Registry key " + baseKeyPath + ".";
                    }
                    else
                    {
                        statusMsg += "\r\nOpened Registry key " + baseKeyPath + ".";


                        // open the Lorrazo key with different permissions
                        RegistryKey tstKey1 = baseKey.OpenSubKey(subKeyPath, RegistryKeyPermissionCheck.Default);
                        RegistryKey tstKey2 = baseKey.OpenSubKey(subKeyPath, RegistryKeyPermissionCheck.ReadSubTree);
                        RegistryKey tstKey3 = baseKey.OpenSubKey(subKeyPath, RegistryKeyPermissionCheck.ReadWriteSubTree, System.Security.AccessControl.RegistryRights.WriteKey);
                        tstKey1?.Dispose();
                        tstKey2?.Dispose();
                        tstKey3?.Dispose();



                        string pairValues = RegistryUtils.ConvertNameValuePairsToString(baseKey);
                        statusMsg += "\r\n" + pairValues;

                        string subkeys = RegistryUtils.ConvertSubkeysToString(baseKey);
                        statusMsg += "\r\n" + subkeys;


                        try
                        {
                            // Each subkey is opened read-only. A null result is logged and the
                            // loop continues, but an exception ends the whole loop.
                            foreach (string subKeyName in baseKey.GetSubKeyNames())
                            {
                                statusMsg += "\r\n\r\n   Subkey: " + subKeyName;
                                using (RegistryKey openedKey = baseKey.OpenSubKey(subKeyName))
                                if (openedKey != null)
                                {
                                    statusMsg += "\r\nOpened Registry key " + openedKey.Name + ".";
                                    string keyPairs = RegistryUtils.ConvertNameValuePairsToString(openedKey);
                                    statusMsg += "\r\n" + keyPairs;

                                    string keySubKeys = RegistryUtils.ConvertSubkeysToString(openedKey);
                                    statusMsg += "\r\n" + keySubKeys;

                                }
                                else
                                {
                                    statusMsg += "\r\n" + subKeyName + " could not be opened.";
                                }
                            }

                        }
                        catch (Exception exc)
                        {
                            statusMsg += "\r\nException reading subkey" + exc.ToCustomString();
                        }


                        try
                        {
                            // CreateSubKey opens a key that already exists, so repeated runs do
                            // not fail; the nested path call finds ENTDatabase already present
                            // from the line before.
                            baseKey.SetValue("ENTTestvalue", 0);
                            baseKey.CreateSubKey("ENTDatabase")?.Dispose();
                            baseKey.CreateSubKey("ENTDatabase\\DBVer")?.Dispose();
                        }
                        catch (Exception exc)
                        {
                            statusMsg += "\r\nException creating subkey" + exc.ToCustomString();
                        }


                    }
                }

            }
            catch (Exception exc)
            {
                statusMsg += "\r\nException creating subkey" + exc.ToCustomString();
            }


            return "\r\nSETLorrazoRegistryValue DONE";
        }

        /// <summary>
        /// Add an Access Rule to the current user account to allow 
        /// read / write / delete access to the Registry.  
        /// NOTE that the regRIGHTS are not working as expected.  
        /// Setting them via GetAccessControl / ModifyAccessRule / SetAccessControl
        /// have no effect, though the RegistrySecurity object does take the new 
        /// rights into account.  
        /// https://www.experts-exchange.com/articles/1686/Setting-Registry-Permissions-in-C.html
        /// http://www.experts-exchange.com/questions/26112890/Registry-Permissions-Problem.html
        /// </summary>
        public static void TESTINGCreateNewKey()
        {

            string currentUser = Environment.UserDomainName + "\\" + Environment.UserName;

            try
            {

                /*
				 * Required: Read, Write, Delete, CreateSubKey, EnumerateSubKeys, Notify, QueryValues
				 * */
                RegistryView regView = RegistryView.Registry32;
                string baseKeyPath = @"SOFTWARE\ObnoVex\";
                RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, regView).OpenSubKey(baseKeyPath, true);
                baseKey?.Dispose();
                // InheritanceFlags.None and PropagationFlags.None make the rule apply to the new
                // key itself only, not to subkeys created under it later.
                RegistrySecurity rs = new RegistrySecurity();
                rs.AddAccessRule(new RegistryAccessRule(currentUser,
                RegistryRights.QueryValues | RegistryRights.SetValue | RegistryRights.CreateSubKey | RegistryRights.EnumerateSubKeys | RegistryRights.Notify | RegistryRights.Delete | RegistryRights.ReadPermissions,
                                InheritanceFlags.None,
                                PropagationFlags.None,
                                AccessControlType.Allow));

                // Creates or opens RegistryRightsExample under HKEY_CURRENT_USER, passing the
                // security object built above.
                Registry.CurrentUser.CreateSubKey("RegistryRightsExample", RegistryKeyPermissionCheck.Default, rs)?.Dispose();

            }
            catch (Exception ex)
            {
                // The exception text is computed and discarded, so a failure ends the method
                // without any report to the caller.
                ex.ToString();
            }


        }

        /// <summary>
        /// Reads one value directly, without checking that the key exists. On a 64-bit OS it falls
        /// back to the 64-bit view whenever the 32-bit read returns string.Empty.
        /// </summary>
        public static string TEST_GetRegistryValue_withRegView(string baseKeyPath, string keyName,
            ref string statusMsg)
        {
            string pairValue = string.Empty;

            RegistryView regView = RegistryView.Registry32;
            statusMsg += "\r\nSearching the 32-bit Registry for " + keyName;
            statusMsg += "\r\nin " + baseKeyPath;
            pairValue = RegistryUtils.GetPairValueInKey(regView, baseKeyPath, keyName, ref statusMsg);
            if (pairValue == string.Empty && Environment.Is64BitOperatingSystem)
            {
                regView = RegistryView.Registry64;
                statusMsg += "\r\n\r\nSearching the 64-bit Registry for " + keyName;
                statusMsg += "\r\nin " + baseKeyPath;
                pairValue = RegistryUtils.GetPairValueInKey(regView, baseKeyPath, keyName, ref statusMsg);
            }

            return pairValue;
        }


        /// <summary>
        /// Registry.LocalMachine carries no explicit view, so the process's default applies: a
        /// 32-bit process on a 64-bit OS is redirected to the 32-bit view.
        /// </summary>
        public static string TEST_GetRegistryValue_NORegView(string baseKeyPath, string keyName,
            ref string statusMsg)
        {

            statusMsg += "\r\nNo RegView used ............" + keyName;

            statusMsg += "\r\nSearching the LocalMachine Registry for " + keyName;
            statusMsg += "\r\nin " + baseKeyPath;

            //The code identifies the computer hosting the registry we wish to access
            RegistryKey compKey = Registry.LocalMachine;
            using (RegistryKey uninstallKey = compKey.OpenSubKey(baseKeyPath))
            // A missing key returns string.Empty, the same result as a missing value in the else
            // branch.
            if (uninstallKey == null)
            {
                statusMsg += "\r\nCould not open Registry key " + baseKeyPath + ".";
                statusMsg += "\r\n   Key not found: " + keyName;
                return string.Empty;
            }
            else
            {
                // The string.Empty default makes a missing value come back empty instead of null,
                // so ToString does not fail when the value is absent.
                string pairValue = uninstallKey.GetValue(keyName, string.Empty).ToString();
                statusMsg += "\r\nFOUND key in " + baseKeyPath + ".";
                statusMsg += "\r\n\n   " + keyName + " : " + pairValue;
                return pairValue;


            }



        }







        #endregion



    }






}
