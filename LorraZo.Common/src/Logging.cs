/*
 * A log file that many threads append to. The folder is created on the first write.
 */
using System;
using System.IO;
using System.Reflection;

namespace LorraZo.Common.Logging
{
    public class LogFile
    {
        public enum LogLevel
        {
            None,
            All,
            LOG_LEVEL_ALL = All
        }

        private readonly string _path;
        private readonly LogLevel _level;
        private readonly object _lock = new object();

        public LogFile(string path, LogLevel level)
        {
            _path = path;
            _level = level;
        }

        public string Version
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        /// <summary>Writes the text as it is.</summary>
        public void LogRaw(string text)
        {
            Write(text);
        }

        public void LogRaw(object value)
        {
            Write(Convert.ToString(value));
        }

        /// <summary>Writes the text behind the date and time.</summary>
        public void LogDate(string text)
        {
            Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "  " + text);
        }

        public void Log(string text)
        {
            LogDate(text);
        }

        public void LogException(Exception exc)
        {
            LogDate(exc == null ? "(null exception)" : exc.ToString());
        }

        /// <summary>Throws and logs an exception, to show that exceptions reach the file.</summary>
        public void TEST_LOG_VIA_EXCEPTION()
        {
            try
            {
                throw new InvalidOperationException("Test of logging via an exception.");
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        private void Write(string line)
        {
            if (_level == LogLevel.None || string.IsNullOrEmpty(_path)) return;
            lock (_lock)
            {
                try
                {
                    string dir = Path.GetDirectoryName(_path);
                    if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                    File.AppendAllText(_path, line + Environment.NewLine);
                }
                catch (IOException)
                {
                    // A log line that cannot be written is dropped: logging must not stop the program.
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
