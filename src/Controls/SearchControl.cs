/*
 * Searches a sheet handed in through Reload; until then, or while the search text is empty, Find
 * does nothing. Cells are numbered row by row as row × ColumnCount + column. The scan starts one
 * past the active cell and wraps once through the whole sheet.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;

namespace InterfaceShared.Controls
{
    /// <summary>
    /// Finds text in a sheet: Find moves the active cell to the next cell, row by row and
    /// wrapping, whose text contains the search text (any case).
    /// </summary>
    public class SearchControl : UserControl
    {
        public TextBox txtSearch = new TextBox { Name = "txtSearch" };
        private readonly Button btnFind = new Button { Name = "btnFind", Text = "Find" };
        private SheetView _sv;

        public SearchControl()
        {
            txtSearch.SetBounds(8, 10, 200, 23);
            btnFind.SetBounds(216, 9, 75, 25);
            btnFind.Click += btnFind_Click;
            Controls.AddRange(new Control[] { txtSearch, btnFind });
            Size = new Size(300, 44);
        }

        public void Reload(SheetView sv)
        {
            _sv = sv;
        }

        private void btnFind_Click(object sender, EventArgs e)
        {
            if (_sv == null || txtSearch.Text == "")
                return;
            int columns = _sv.ColumnCount;
            int count = _sv.RowCount * columns;
            int start = _sv.ActiveRowIndex * columns + _sv.ActiveColumnIndex;
            for (int i = 1; i <= count; i++)
            {
                // With 4 rows and 3 columns (count 12) and the active cell at row 3, column 2
                // (start 11), i = 1 gives idx 0, which is row 0, column 0. The last step, i =
                // count, returns to the active cell, so that cell is checked last.
                int idx = (start + i) % count;
                if (_sv.Cells[idx / columns, idx % columns].Text.IndexOf(txtSearch.Text, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    _sv.SetActiveCell(idx / columns, idx % columns);
                    return;
                }
            }
        }
    }
}
