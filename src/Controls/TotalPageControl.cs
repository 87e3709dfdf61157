/*
 * Wraps an integer entry box in a user control that reports how many results to show per page,
 * lets callers change its upper limit and label, and forwards the box's text changes as its own
 * event.
 */
using System;
using System.Windows.Forms;

namespace InterfaceShared.Controls
{
    public partial class TotalPageControl : UserControl
    {
        public TotalPageControl()
        {
            InitializeComponent();

            intTxtResPage.DeselectAll();
        }

        public void SetMaxPage(int maxPage)
        {
            intTxtResPage.MaxValue = maxPage;

            lblMaxShow.Text = "(max show up to " + maxPage.ToString() + " res / page)";
        }

        public int GetValue()
        {
            int tmpInt = 500;
            int parsedInt;
            // Commas are removed before parsing, so "1,000" yields 1000; empty or non-numeric text
            // falls back to 500.
            if (int.TryParse(intTxtResPage.Text.Replace(",", "").Trim(), out parsedInt))
            {
                tmpInt = parsedInt;
            }

            return tmpInt;
        }

        private void intTxtResPage_TextChanged(object sender, EventArgs e)
        {
            // Raised only when a subscriber is attached.
            if (intTxtResPageTextChanged != null)
            {
                intTxtResPageTextChanged(sender, e);
            }
        }
        public event EventHandler intTxtResPageTextChanged;
    }
}
