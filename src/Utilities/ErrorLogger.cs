using System;
using System.IO;
using Helper;

namespace Utilities.Diagnostic
{
    public class ErrorLogger
    {
        /// <summary>
        /// Appends the time, message and stack trace to ErrorLog.txt in the program's folder.
        /// </summary>
        public ErrorLogger(Exception error)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ErrorLog.txt");
            File.AppendAllText(path, DataHelper.GetSQLDATETIME(DateTime.Now) + " " + error.Message + Environment.NewLine + error.StackTrace + Environment.NewLine);
        }
    }
}
