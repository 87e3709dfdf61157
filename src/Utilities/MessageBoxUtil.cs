using System.Collections.Generic;
using System.Windows.Forms;

namespace Utilities
{
    public static class MessageBoxUtil
    {
        private static readonly Dictionary<string, string> _messages = new Dictionary<string, string>
        {
            { "sys_editor", "Please close the spreadsheet editor first." },
            { "sys_oadraw", "Please close the drawing window first." },
            { "sys_closewindow", "Do you want to close {0}?" },
            { "success_filesaved", "The file has been saved." },
            { "err_filesaved", "The file could not be saved." },
            { "err_noselect", "Please select an item first." }
        };

        /// <summary>
        /// Shows the message kept under key (the key itself when unknown) with arg in place of
        /// {0}; sys_closewindow asks Yes/No, the others have OK.
        /// </summary>
        public static DialogResult GetDialogResult(string key, string arg)
        {
            string text = _messages.TryGetValue(key, out string message) ? message : key;
            var buttons = key == "sys_closewindow" ? MessageBoxButtons.YesNo : MessageBoxButtons.OK;
            return MessageBox.Show(text.Replace("{0}", arg ?? ""), "Message", buttons);
        }
    }
}
