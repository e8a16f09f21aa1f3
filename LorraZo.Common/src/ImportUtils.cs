/*
 * Checks on a patient export file (.txt): one patient a line, quoted fields between separators.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace LorraZo.Common.ImportUtils
{
    public static class PatientFileImport
    {
        /// <summary>
        /// The separator after the first field of the file's first line, with the number of fields
        /// on that line; empty and 0 when the line does not start with a field and a separator.
        /// </summary>
        public static string GetFirstFieldSeparator(string fileName, string fieldPattern, string separatorPattern, out int count)
        {
            count = 0;
            string line = File.ReadLines(fileName).FirstOrDefault(l => l.Trim().Length > 0);
            if (line == null) return string.Empty;
            Match match = Regex.Match(line, "^" + fieldPattern + "(?<_separator>" + separatorPattern + ")" + fieldPattern);
            if (!match.Success) return string.Empty;
            count = Regex.Matches(line, fieldPattern).Count;
            return match.Groups["_separator"].Value;
        }

        /// <summary>
        /// Whether the pattern matches every line that is not blank (validateAll) or only the first
        /// one; with concat the lines are joined and matched as one text.
        /// </summary>
        public static bool IsFileValid(string fileName, string pattern, bool validateAll, bool concat)
        {
            string[] lines = File.ReadAllLines(fileName).Where(l => l.Trim().Length > 0).ToArray();
            if (lines.Length == 0) return false;
            if (concat) return Regex.IsMatch(string.Concat(lines), pattern);
            return validateAll ? lines.All(l => Regex.IsMatch(l, pattern)) : Regex.IsMatch(lines[0], pattern);
        }

        /// <summary>A date written year, month, day (yyyyMMdd, with or without separators), else null.</summary>
        public static DateTime? GetDateFromStringYYYYMMDD(string text)
        {
            string digits = new string((text ?? string.Empty).Where(char.IsDigit).ToArray());
            DateTime date;
            if (DateTime.TryParseExact(digits, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) return date;
            return null;
        }
    }
}
