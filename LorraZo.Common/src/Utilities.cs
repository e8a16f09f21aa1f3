/*
 * File, registry, password, version and Windows service helpers. Each helper that takes a ref
 * message appends what went wrong to it and returns an empty or false result.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace LorraZo.Common.Utilities
{
    /// <summary>
    /// Each failure appends a newline and then the message, so the text starts with a line break.
    /// For example, "" becomes "\r\nFile not found: C:\a.txt" on Windows. A null message is
    /// concatenated as if it were empty.
    /// </summary>
    public static class FileUtils
    {
        public static bool DoesDirectoryExist(string path, ref string errorMsg)
        {
            // Directory.Exists returns false rather than throwing for a null, empty or malformed
            // path, or one the process cannot access. All of these are reported as not found.
            if (Directory.Exists(path)) return true;
            errorMsg += Environment.NewLine + "Directory not found: " + path;
            return false;
        }

        public static bool DoesFileExist(string path, ref string errorMsg)
        {
            // File.Exists is false for a directory path as well as for a missing file, so passing
            // a folder here reports "File not found".
            if (File.Exists(path)) return true;
            errorMsg += Environment.NewLine + "File not found: " + path;
            return false;
        }

        /// <summary>The named group of the first line of the file that matches the pattern.</summary>
        public static string GetPatternValueFromFile(string file, string pattern, string groupName, ref string errorMsg)
        {
            // The try block also covers Regex.Match. An invalid pattern is therefore reported as a
            // read failure of the file instead of being thrown.
            try
            {
                // The whole file is read into memory before any line is matched.
                foreach (string line in File.ReadAllLines(file))
                {
                    // Each line is trimmed first, so a pattern anchored with ^ and $ still matches
                    // a line with leading spaces or a trailing carriage return.
                    string value = GetPatternValue(line.Trim(), pattern, groupName);
                    // An empty group value cannot be told apart from no match. For example,
                    // pattern "V=(?<v>\d*)" on the line "V=" gives "", so the search moves on to
                    // the next line.
                    if (value != string.Empty) return value;
                }
                // This is reached only when no line gave a non-empty value, which includes an
                // empty file.
                errorMsg += Environment.NewLine + "No line of " + file + " matches " + pattern;
            }
            catch (Exception exc)
            {
                errorMsg += Environment.NewLine + "Could not read " + file + ": " + exc.Message;
            }
            return string.Empty;
        }

        /// <summary>The named group where the pattern matches the text.</summary>
        public static string GetPatternValueFromString(string text, string pattern, string groupName, ref string errorMsg)
        {
            // A null text is matched as "". The message still shows it as '' because null
            // concatenates as empty.
            string value = GetPatternValue(text ?? string.Empty, pattern, groupName);
            if (value == string.Empty) errorMsg += Environment.NewLine + "'" + text + "' does not match " + pattern;
            return value;
        }

        /// <summary>
        /// Regex.Match throws on a null or invalid pattern. Only GetPatternValueFromFile catches
        /// this; GetPatternValueFromString passes it on to its caller.
        /// </summary>
        private static string GetPatternValue(string text, string pattern, string groupName)
        {
            Match match = Regex.Match(text, pattern);
            // If groupName is not in the pattern, Groups returns an unsuccessful group whose Value
            // is "", so a wrong group name looks like no match.
            return match.Success ? match.Groups[groupName].Value : string.Empty;
        }
    }

    /// <summary>Keys under HKEY_LOCAL_MACHINE in the 32 or 64-bit view.</summary>
    public static class RegistryUtils
    {
        public static bool DoesRegistryKeyExist(RegistryView view, string keyPath, ref string errorMsg)
        {
            try
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                using (RegistryKey key = baseKey.OpenSubKey(keyPath))
                {
                    // OpenSubKey returns null for a missing key; a denied key throws and is caught
                    // below. Returning inside the using blocks still disposes both keys.
                    if (key != null) return true;
                }
                errorMsg += Environment.NewLine + "Registry key not found: " + keyPath;
            }
            catch (Exception exc)
            {
                errorMsg += Environment.NewLine + "Could not open registry key " + keyPath + ": " + exc.Message;
            }
            return false;
        }

        public static string GetPairValueInKey(RegistryView view, string keyPath, string valueName, ref string errorMsg)
        {
            try
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                using (RegistryKey key = baseKey.OpenSubKey(keyPath))
                {
                    // GetValue returns null for a value name that does not exist. An empty or null
                    // name reads the key's default value.
                    object value = key == null ? null : key.GetValue(valueName);
                    // ToString gives the text of string and number values, but a multi-string or
                    // binary value comes back as its type name, such as System.String[].
                    if (value != null) return value.ToString();
                }
                errorMsg += Environment.NewLine + "Registry value not found: " + keyPath + valueName;
            }
            catch (Exception exc)
            {
                errorMsg += Environment.NewLine + "Could not read registry value " + valueName + ": " + exc.Message;
            }
            return string.Empty;
        }

        /// <summary>
        /// The key must already be open, and the caller keeps ownership of it. Each value becomes
        /// one line, for example "\r\n  Path = C:\x".
        /// </summary>
        public static string ConvertNameValuePairsToString(RegistryKey key)
        {
            StringBuilder text = new StringBuilder();
            foreach (string name in key.GetValueNames())
            {
                text.Append(Environment.NewLine + "  " + name + " = " + key.GetValue(name));
            }
            return text.ToString();
        }

        public static string ConvertSubkeysToString(RegistryKey key)
        {
            StringBuilder text = new StringBuilder();
            foreach (string name in key.GetSubKeyNames())
            {
                text.Append(Environment.NewLine + "  " + name);
            }
            return text.ToString();
        }

        /// <summary>The first subkey whose value contains one of the texts, or null.</summary>
        public static RegistryKey GetSubKeyBasedOnValue(RegistryKey key, string valueName, string[] values, ref string errorMsg)
        {
            foreach (string name in key.GetSubKeyNames())
            {
                // The subkey is opened read-only. It can be null if it was deleted between listing
                // the names and opening it.
                RegistryKey subKey = key.OpenSubKey(name);
                // The "as string" cast lets only string-typed values take part, so a DWORD value
                // with that name is skipped.
                string value = subKey == null ? null : subKey.GetValue(valueName) as string;
                // The match is a case-sensitive substring test: "Ab" matches "xAbc" but not
                // "xabc". An empty string in values matches any string value, and an empty array
                // matches none. The caller owns the returned open key and must dispose it.
                if (value != null && Array.Exists(values, v => value.Contains(v))) return subKey;
                // Only keys that did not match are disposed here.
                if (subKey != null) subKey.Dispose();
            }
            errorMsg += Environment.NewLine + "No subkey of " + key.Name + " has a " + valueName + " like " + string.Join(", ", values);
            return null;
        }
    }

    public static class SecureStringUtils
    {
        public static string ConvertToUnsecureString(SecureString secure)
        {
            if (secure == null) return string.Empty;
            // It starts at zero so the finally block has a defined value to pass if the copy
            // throws.
            IntPtr text = IntPtr.Zero;
            try
            {
                text = Marshal.SecureStringToGlobalAllocUnicode(secure);
                // The result is an ordinary managed string that stays in memory until it is
                // collected. Only the unmanaged copy is wiped.
                return Marshal.PtrToStringUni(text);
            }
            finally
            {
                // This runs on return as well as on failure, clearing the unmanaged copy once
                // PtrToStringUni has made the managed string.
                Marshal.ZeroFreeGlobalAllocUnicode(text);
            }
        }

        public static SecureString ConvertToSecureString(string text)
        {
            SecureString secure = new SecureString();
            foreach (char c in text ?? string.Empty) secure.AppendChar(c);
            // After this call, AppendChar on the result throws. The caller owns the SecureString
            // and disposes it.
            secure.MakeReadOnly();
            return secure;
        }
    }

    /// <summary>A version number of two to four dot-separated numbers, e.g. 4.3.2.</summary>
    public class VersionType : IComparable<VersionType>
    {
        private readonly Version _version;

        public VersionType(string version, ref string statusMsg)
        {
            // TryParse accepts two to four components; "4" fails and "4.3" passes. On failure it
            // sets the out value to null, so the fallback below is needed.
            if (!Version.TryParse(version, out _version))
            {
                statusMsg += Environment.NewLine + "Invalid version number: " + version;
                // With 0.0, CompareTo and ToString still work, and an invalid version sorts below
                // any valid one, for example below 0.1.
                _version = new Version(0, 0);
            }
        }

        public static bool ValidVersion(string version, ref string statusMsg)
        {
            Version parsed;
            // The pattern allows only digits and dots in two to four parts. TryParse then adds a
            // range check: "1.99999999999" passes the pattern but fails because its second part
            // overflows an int.
            if (version != null && Regex.IsMatch(version, @"^\d+(\.\d+){1,3}$") && Version.TryParse(version, out parsed)) return true;
            statusMsg += Environment.NewLine + "Invalid version number: " + version;
            return false;
        }

        /// <summary>"major.minor" of the version, or the text itself when it is no version.</summary>
        public static string MajorMinor(string version)
        {
            Version parsed;
            // For example, "4.3.2" gives "4.3" and "abc" is returned unchanged. A null input is
            // also returned as null.
            return Version.TryParse(version ?? string.Empty, out parsed) ? parsed.Major + "." + parsed.Minor : version;
        }

        public int CompareTo(VersionType other)
        {
            // A null other counts as smaller. Components that were not given count as -1, so 4.3
            // sorts before 4.3.0.
            return other == null ? 1 : _version.CompareTo(other._version);
        }

        public override string ToString()
        {
            // Only the parsed components are printed, so "4.3" stays "4.3" and an invalid input
            // prints "0.0".
            return _version.ToString();
        }
    }

    /// <summary>
    /// The members after NotFound must keep this order. Stopped through Paused take the values 1 to
    /// 7, the same as ServiceControllerStatus, and the cast in ServiceStatus depends on that.
    /// </summary>
    public enum WINDOWS_SERVICE_STATUS
    {
        /// <summary>
        /// NotFound is 0, a value ServiceControllerStatus does not use, so it cannot be confused
        /// with a real status.
        /// </summary>
        NotFound,
        Stopped,
        StartPending,
        StopPending,
        Running,
        ContinuePending,
        PausePending,
        Paused
    }

    public static class WindowsServiceMgr
    {
        public static WINDOWS_SERVICE_STATUS ServiceStatus(string serviceName, ref string errorMsg)
        {
            try
            {
                // The constructor does not look up the service. An unknown name throws when Status
                // is read, and that exception lands in the catch below.
                using (ServiceController service = new ServiceController(serviceName))
                {
                    // The value is converted through int, so each status maps to the member with
                    // the same number, for example Running (4) to Running.
                    return (WINDOWS_SERVICE_STATUS)(int)service.Status;
                }
            }
            catch (Exception exc)
            {
                // Every exception, including one caused by missing access rights, is reported here
                // as not found.
                errorMsg += Environment.NewLine + "Service " + serviceName + " not found: " + exc.Message;
                return WINDOWS_SERVICE_STATUS.NotFound;
            }
        }
    }
}
