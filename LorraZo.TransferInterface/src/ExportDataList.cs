/*
 * Collects IExportData items for a transfer, lets callers fetch the first item of a given type,
 * and writes each item's ToString to a log file.
 */
using System;
using System.Collections.Generic;
using LorraZo.Common.Logging;

namespace LorraZo.TransferInterface
{
    /// <summary>
    /// Data used in export
    /// </summary>
    public class ExportDataList
    {
        #region Private Properties
        private List<IExportData> exportData;
        public List<IExportData> ExportData { get { return exportData; } }
        #endregion

        #region Constructor
        /// <summary>
        /// Empty constructor. 
        /// </summary>
        public ExportDataList()
        {
            exportData = new List<IExportData>();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Add exportData.
        /// </summary>
        /// <param name="data"></param>
        public void Add(IExportData data)
        {
            // Null items are dropped silently, so Add never stores null. The exposed List can
            // still be changed directly.
            if (data != null)
                exportData.Add(data);
        }

        /// <summary>
        /// Get ExportData of specified type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetExportData<T>() where T : class
        {
            // Returns the first item in insertion order that is a T, or null if none matches.
            // Later items of the same type are never returned.
            if (exportData != null)
            {
                foreach (IExportData data in exportData)
                {
                    if ((data != null) && (data is T))
                        return (data) as T;
                }
            }

            return null;
        }

        /// <summary>
        /// Log tranferdata to logfile
        /// </summary>
        /// <param name="fullFileName"></param>
        public void WriteExportDataToLog(string fullFileName)
        {
            // A new LogFile is opened on every call at the All level. Its header line is written
            // before the null check, so even an empty list leaves a log entry.
            LogFile logFile = new LogFile(fullFileName, LogFile.LogLevel.All);
            logFile.Log("**WriteExportDataToLog()  " + logFile.Version + " is loaded");

            if (exportData == null)
                return;

            foreach (IExportData data in exportData)
            {
                if (data != null)
                {
                    logFile.LogRaw(data.ToString());
                    // A blank raw line separates consecutive items in the log.
                    logFile.LogRaw(" ");
                }
            }
        }
        #endregion
    }
}
