using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace UtilityClasses
{
    /// <summary>
    /// Generic class to provide common methods and constants.
    /// </summary>
    public static class Utils
    {
        #region User notification

        /// <summary>
        /// Display a warning message with Yes, No buttons.
        /// </summary>
        /// <param name="message">Warning message to display.</param>
        /// <returns>True if the user clicked Yes, false otherwise.</returns>
        public static bool WarningYesNo(string message)
        {
            // The caption comes from a localised text code; a missing code gives an empty caption,
            // since the indexer returns "" for it.
            var result = MessageBox.Show(message, LocalisedText.Current["14545"], MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            return result == DialogResult.Yes;
        }

        /// <summary>
        /// Display a question message with Yes, No buttons.
        /// </summary>
        /// <param name="message">Question message to display.</param>
        /// <returns>True if the user clicked Yes, false otherwise.</returns>
        public static bool Question(string message)
        {
            var result = MessageBox.Show(message, LocalisedText.Current["14623"], MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            return result == DialogResult.Yes;
        }

        /// <summary>
        /// Display a warning message box.
        /// </summary>
        /// <param name="message">Warning message to display.</param>
        public static void Warning(string message)
        {
            MessageBox.Show(message, LocalisedText.Current["14545"], MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Display a error message box.
        /// </summary>
        /// <param name="message">Error message to display.</param>
        public static void Failed(string message)
        {
            MessageBox.Show(message, LocalisedText.Current["14546"], MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Change the extension of a file.
        /// </summary>
        /// <param name="file">File to change extension</param>
        /// <param name="extension">The new extension</param>
        /// <returns></returns>
        public static string ChangeExtension(string file, string extension)
        {
            int dotPosition = 0;
            // Accepts ".txt" or "txt", and Path.ChangeExtension adds the dot itself. An empty
            // extension throws IndexOutOfRangeException.
            if (extension[0] == '.') dotPosition = 1;
            return Path.ChangeExtension(file, extension.Substring(dotPosition));
        }

        /// <summary>
        /// Convert a string to a double.
        /// </summary>
        /// <param name="text">String to convert.</param>
        /// <returns>The double from the string.</returns>
        public static double StringToDouble(string text)
        {
            double val;
            // Invariant culture whatever the UI language, so "1,234.5" reads as 1234.5 under any
            // locale. Null text throws on Trim, and unparsable text throws a plain Exception.
            if (!double.TryParse(text.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out val))
            {
                throw new Exception("Invalid number");
            }

            return val;
        }

        private static string Newline { get { return Environment.NewLine; } }

        /// <summary>
        /// Try to log the exception and output a message in standardised format.
        /// </summary>
        /// <param name="msg1">The message.</param>
        /// <param name="e">The exception.</param>
        /// <param name="outFolder">Folder to write log file - if it exists.</param>
        /// <param name="displayMessageBox">Flag to display an error message box</param>
        public static bool LogException(string msg1, Exception e, string outFolder, bool displayMessageBox)
        {
            // Written to the event log first, so the entry exists even if the message box or file
            // write then fails.
            DBEventLog<EventId>.Write(EventLogEntryType.Error, EventId.GenericException, e);
            var msg = msg1 + (e == null ? "" : Newline + Newline + LocalisedText.Current["14547"] + " '" + e.Message + "'");

            if (displayMessageBox)
            {
                Failed(msg);
            }

            // Only folder and file errors are caught and reported as false; a failure in the event
            // log or message box propagates.
            try
            {
                if (!Directory.Exists(outFolder))
                {
                    Directory.CreateDirectory(outFolder);
                }
                // Named to the second with the 24-hour "HH", so 01:00:05 and 13:00:05 on one day
                // give two files; StreamWriter replaces an existing file of the same second.
                string outFile = string.Format("{0}{1}error_{2:dd-MM-yyyy_HH-mm-ss}.txt", outFolder,
                                               Path.DirectorySeparatorChar, DateTime.Now);
                using (var sw = new StreamWriter(outFile))
                {
                    sw.WriteLine(msg + sw.NewLine);
                    if (e != null)
                    {
                        sw.WriteLine("Source: " + e.Source + sw.NewLine);
                        sw.WriteLine("Stacktrace: " + e.StackTrace);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            

            return true;
        }

        /// <summary>
        /// Convert a FrequencyType to a localised string.
        /// </summary>
        /// <param name="freq"></param>
        /// <returns></returns>
        public static string FrequencyTypeAsLocalisedString(FrequencyType freq)
        {
            // NonNumericData, infoData and none all fall to the default text.
            string ret;
            switch (freq)
            {
                case FrequencyType.TimeStep:
                    ret = LocalisedText.Current["14902"];
                    break;
                case FrequencyType.Hourly:
                    ret = LocalisedText.Current["14903"];
                    break;
                case FrequencyType.Daily:
                    ret = LocalisedText.Current["14904"];
                    break;
                case FrequencyType.Monthly:
                    ret = LocalisedText.Current["14905"];
                    break;
                case FrequencyType.RunPeriod:
                    ret = LocalisedText.Current["14906"];
                    break;
                default:
                    ret = LocalisedText.Current["14907"];
                    break;
            }

            return ret;
        }

        #endregion
    }
}
