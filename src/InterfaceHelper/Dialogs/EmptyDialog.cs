using System.Windows.Forms;
using Utilities;

namespace InterfaceHelper.Dialogs
{
    /// <summary>
    /// A blank dialog to host a control; while showFormClosing is true, closing asks first.
    /// </summary>
    public class EmptyDialog : Form
    {
        public bool showFormClosing = true;

        public EmptyDialog()
        {
            FormClosing += EmptyDialog_FormClosing;
        }

        private void EmptyDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (showFormClosing)
                e.Cancel = MessageBoxUtil.GetDialogResult("sys_closewindow", Text) == DialogResult.No;
        }
    }
}
