/*
 * Runs one SQL script file against MySQL and returns a text log of what happened. RunScript checks
 * that the file exists, reads it as UTF-8, rejects empty content, opens a connection and hands the
 * text to MySqlScript, whose events write to the same log. The log lives in a static field that
 * the constructor resets, so each new instance starts with an empty log, and the static event
 * handlers can write to it.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Text;
using LorraZo.Common.Extensions;
using MySql.Data.MySqlClient;

namespace LorraZo.DBHelper
{
    public class ScriptRunner
    {
        /// <summary>
        /// Every out value is this field's whole contents since the last construction, so a second
        /// call on one instance repeats the earlier text.
        /// </summary>
        private static string statusMsg;

        public ScriptRunner()
        {
            statusMsg = "";
        }

        public bool RunScript(string connString, string path, out string scriptOutput)
        {
            try
            {
                if (!File.Exists(path))
                {
                    statusMsg += "\r\nERROR: Script doesn't exist: " + path;
                    scriptOutput = statusMsg;
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                statusMsg += "\r\nERROR accessing script: " + path;
                statusMsg += "\r\n" + ex.ToCustomString();
                scriptOutput = statusMsg;
                return false;
            }

            // Read file
            var scriptContents = string.Empty;

            try
            {
                statusMsg += "\r\nReading script...";
                using (StreamReader sr = new StreamReader(path, Encoding.UTF8))
                {
                    scriptContents = sr.ReadToEnd();
                }
            }

            catch (System.Exception ex)
            {
                statusMsg += "\r\nERROR reading script: " + path;
                statusMsg += "\r\n" + ex.ToCustomString();
                scriptOutput = statusMsg;
                return false;
            }


            // Only a zero-length file counts as empty; a file holding only whitespace or comments
            // still goes on to execution.
            if (scriptContents == string.Empty)
            {
                statusMsg += "\r\nScript is empty: " + path;
                scriptOutput = statusMsg;
                return false;
            }


            try
            {
                using (MySqlConnection connection = new MySqlConnection(connString))
                {
                    statusMsg += "\r\nConnecting to MySQL...";
                    connection.Open();

                    var script = new MySqlScript(connection, scriptContents);
                    // The handlers are attached before Execute. The error handler throws, which
                    // carries a failing statement out to the catch below.
                    script.Error += new MySqlScriptErrorEventHandler(script_Error);
                    script.ScriptCompleted += new EventHandler(script_ScriptCompleted);
                    script.StatementExecuted += new MySqlStatementExecutedEventHandler(script_StatementExecuted);

                    // Execute
                    statusMsg += "\r\nExecuting script...";
                    var count = script.Execute();

                    statusMsg += "\r\nExecuted " + count + " statement(s).";
                }
            }

            catch (System.Exception ex)
            {
                // Connection failures and execution failures both land here. When script_Error
                // fired, the failing statement text is inside the exception's text.
                statusMsg += "\r\nERROR executing script: " + path + ".";
                statusMsg += "\r\n";
                statusMsg += "\r\nRunScript() failed.";
                statusMsg += "\r\n  Script: " + path;
                statusMsg += "\r\n" + ex.ToCustomString();

                scriptOutput = statusMsg;
                return false;
            }

            statusMsg += "\r\nEnd of Script.\r\n";
            scriptOutput = statusMsg;
            return true;
        }

        /// <summary>
        /// Left empty, so individual statements are not logged.
        /// </summary>
        private static void script_StatementExecuted(object sender, MySqlScriptEventArgs args)
        {
        }

        private static void script_ScriptCompleted(object sender, EventArgs e)
        {
            statusMsg += "\r\nscript_ScriptCompleted!";
        }

        private static void script_Error(object sender, MySqlScriptErrorEventArgs args)
        {
            // Prepare the error output
            string errMsg = "\r\n\r\nscript_Error: " + args.StatementText;
            errMsg += "\r\n" + args.Exception.ToCustomString();

            // rethrow exception
            errMsg += "\r\n\r\nRethrowing exception...";
            // Throwing makes any statement error fail the whole run; the statement text and the
            // original exception travel in the message.
            throw new System.Exception("script_Error: " + errMsg);
        }
    }
}
