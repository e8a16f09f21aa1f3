/*
 * Holds database helper data: fragments of MySQL error messages paired with a status enum, a
 * lookup that turns each status into a hint for the user, and the maximum character lengths of
 * patient text fields. The constant names tie each fragment to a ConnStringStatus value, such as
 * the two SERVER_INVALID fragments to SERVER_INVALID. The length table lists only twelve text
 * fields, so fields such as PATIENT_ID, MAX_HR or DOB have no limit entry.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LorraZo.Common.Extensions;

namespace LorraZo.Model
{
    public class DBLibrary
    {
        /// <summary>
        /// Another MySQL message fragment, kept apart from the connection-string checks below and
        /// with no ConnStringStatus of its own.
        /// </summary>
        public const string ERROR_UNKNOWN_DATABASE = "Unknown database";
        #region === Test connection string while entering application setting ===
        public enum ConnStringStatus { SUCCESS = 0, SERVER_INVALID, PORT_INVALID, PWD_INVALID, ERROR }
        /// <summary>
        /// Each fragment is a substring of a MySQL error message; the suffix numbers only tell
        /// apart fragments that lead to the same status, such as the three PWD_INVALID ones.
        /// </summary>
        public const string CONN_STRING_SERVER_INVALID_1 = "Call to GetHostEntry failed";
        public const string CONN_STRING_SERVER_INVALID_2 = "No such host is known";
        public const string CONN_STRING_PORT_INVALID = "Unable to connect to any of the specified MySQL hosts";
        public const string CONN_STRING_PWD_INVALID_1 = "Access denied for user";
        public const string CONN_STRING_PWD_INVALID_2 = "using method 'mysql_native_password' failed";
        public const string CONN_STRING_PWD_INVALID_3 = "Authentication to host";
        /// <summary>
        /// Maps a status to its hint text; SUCCESS, and any value outside the enum, matches no case
        /// and returns the initial result with no text. ERROR gets a general instruction instead of
        /// a "Hint:" line.
        /// </summary>
        public static string GetConnStringError(ConnStringStatus connStringStatus)
        {
            string result = "";
            switch (connStringStatus)
            {
                case ConnStringStatus.SERVER_INVALID:
                    result = "Hint: Server name may be incorrect.";
                    break;
                case ConnStringStatus.PORT_INVALID:
                    result = "Hint: Port number may be incorrect.";
                    break;
                case ConnStringStatus.PWD_INVALID:
                    result = "Hint: Password may be incorrect.";
                    break;
                case ConnStringStatus.ERROR:
                    result = "Ensure MySQL server is started and connection parameters are correct.";
                    break;
            }
            return result;
        }
        #endregion

        #region === [QUERY] FIELD SIZE OF TABLES ===
        /// <summary>
        /// (field name, maximum character length)
        /// </summary>
        public static readonly ReadOnlyDictionary<Enums.PatientField, int> TablePatientFieldMaxLen = new ReadOnlyDictionary<Enums.PatientField, int>(new Dictionary<Enums.PatientField, int>
            { { Enums.PatientField.FIRST_NAME, 40 },
              { Enums.PatientField.MIDDLE_NAME, 20 },
              { Enums.PatientField.SURNAME, 40},
              { Enums.PatientField.EMAIL, 40 },
              { Enums.PatientField.STREET, 40 },
              { Enums.PatientField.CITY, 20 },
              { Enums.PatientField.POSTCODE, 10 },
              { Enums.PatientField.COUNTRY, 20 },
              { Enums.PatientField.PHONE_NO, 20 },
              { Enums.PatientField.CUSTOM_ID, 40 },
              { Enums.PatientField.EXTRA1, 60 },
              { Enums.PatientField.EXTRA2, 60 }
        });
        #endregion
    }
}
