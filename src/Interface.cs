/*
 * Static helpers that tie WinForms controls to spreadsheet cells. Controls are matched to
 * spreadsheet rows by their Tag string, and most methods walk a control tree recursively: they
 * handle the control itself, then every child. The main setup path reads the rows between the
 * START and END tags of a settings sheet into per-tag cell dictionaries. It then configures
 * controls from cell types, fills name and unit labels, applies defaults and writes control values
 * back to the cells. Action strings (LOCK, UNLOCK, FILL, UPDATE) are applied through
 * AssignActionValue. Other groups handle row hiding in table layouts, combo-box binding to CBData
 * lists, saved settings, translation, search and PDF export.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.WinForms.ListView;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

using DataShared;
using InterfaceHelper.Dialogs;
using InterfaceShared.Controls;
using Utilities;
using Utilities.Diagnostic;
using Helper;
using Ionic.Zip;
using FarPointHelper;
using InterfaceHelper;

namespace InterfaceShared
{
    /// <summary>
    /// Holds no fields and every member is static, so each call works only on the controls, sheets
    /// and dictionaries passed to it.
    /// </summary>
    public class Interface
    {
        #region Form/Control Change

        /// <summary>
        /// Resets the right padding to zero, then grows it one pixel at a time until the horizontal
        /// scroll bar disappears. Growth stops at twice the system vertical scroll bar width; a 17
        /// px bar gives a cap of 34 px. Because padding always restarts from zero, repeated calls
        /// don't pile padding up.
        /// </summary>
        public static void hideHorizontalScrollBar(TableLayoutPanel pan)
        {
            // A panel without a visible horizontal scroll bar returns at once and keeps whatever
            // padding it already has.
            if (!pan.HorizontalScroll.Visible)
                return;
            pan.Padding = new Padding(0, 0, 0, 0);
            while (pan.HorizontalScroll.Visible && pan.Padding.Right < SystemInformation.VerticalScrollBarWidth * 2)
            {
                pan.Padding = new Padding(0, 0, pan.Padding.Right + 1, 0);
            }
        }

        /// <summary>
        /// Get the maximum display width of the combobox
        /// </summary>
        /// <param name="myCombo"></param>
        /// <returns></returns>
        public static int DropDownWidth(ComboBox myCombo)
        {
            // Measures each item's display text through GetItemText, so DisplayMember formatting
            // is honoured, using the combo's own font, and keeps the widest. An empty item list
            // leaves maxWidth at 0, so the result is just the scroll bar width.
            int maxWidth = 0, itemWidth = 0;
            foreach (var obj in myCombo.Items)
            {
                itemWidth = TextRenderer.MeasureText(myCombo.GetItemText(obj), myCombo.Font).Width;
                if (itemWidth > maxWidth)
                {
                    maxWidth = itemWidth;
                }
            }
            // Adds the vertical scroll bar width so the widest entry still fits when the list
            // shows a scroll bar; 120 px of text with a 17 px bar returns 137.
            return maxWidth + SystemInformation.VerticalScrollBarWidth;
        }

        /// <summary>
        /// Same widest-item measurement as the ComboBox overload, applied to a ComboBoxAdv.
        /// </summary>
        public static int DropDownWidth(ComboBoxAdv myCombo)
        {
            int maxWidth = 0, itemWidth = 0;
            foreach (var obj in myCombo.Items)
            {
                itemWidth = TextRenderer.MeasureText(myCombo.GetItemText(obj), myCombo.Font).Width;
                if (itemWidth > maxWidth)
                {
                    maxWidth = itemWidth;
                }
            }
            return maxWidth + SystemInformation.VerticalScrollBarWidth;
        }

        /// <summary>
        /// Applies one fixed look to an SfForm: a 50 px title bar with white title text and
        /// caption-button glyphs, and dark blue hover and pressed backgrounds for close, maximize
        /// and minimize. It also sets 2 px borders, sky blue while active and light gray while
        /// inactive.
        /// </summary>
        public static void UpdateForm(Syncfusion.WinForms.Controls.SfForm form)
        {
            form.Style.TitleBar.Height = 50;
            form.Style.TitleBar.BackColor = Color.FromArgb(0, 126, 168);
            form.Style.TitleBar.ForeColor = Color.White;
            form.Style.TitleBar.Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);

            form.Style.TitleBar.CloseButtonForeColor = Color.White;
            form.Style.TitleBar.CloseButtonHoverBackColor = Color.DarkBlue;
            form.Style.TitleBar.CloseButtonPressedBackColor = Color.DarkBlue;

            form.Style.TitleBar.MaximizeButtonForeColor = Color.White;
            form.Style.TitleBar.MaximizeButtonHoverBackColor = Color.DarkBlue;
            form.Style.TitleBar.MaximizeButtonPressedBackColor = Color.DarkBlue;

            form.Style.TitleBar.MinimizeButtonForeColor = Color.White;
            form.Style.TitleBar.MinimizeButtonHoverBackColor = Color.DarkBlue;
            form.Style.TitleBar.MinimizeButtonPressedBackColor = Color.DarkBlue;


            // Each call creates new Pen and Font objects for the style rather than sharing
            // instances between forms.
            form.Style.Border = new Pen(Color.SkyBlue, 2);
            form.Style.InactiveBorder = new Pen(Color.LightGray, 2);
            // The active shadow uses the full 255 opacity; an inactive form falls back to the
            // weaker value of 100.
            form.Style.ShadowOpacity = 255;
            form.Style.InactiveShadowOpacity = 100;
        }

        /// <summary>
        /// Collects every Button below ctr, but not ctr itself, depth-first in collection order. A
        /// null list is created here, which is why the parameter is passed by ref. Existing entries
        /// are kept, so passing the same list twice adds each button again.
        /// </summary>
        public static void getBtnList(Control ctr, ref List<Button> btnList)
        {
            if (btnList == null)
                btnList = new List<Button>();
            foreach (Control c in ctr.Controls)
            {
                if (c is Button)
                    btnList.Add(c as Button);
                // Recursion also descends into buttons that have children, so nested buttons at
                // any depth are found.
                if (c.Controls.Count > 0)
                    getBtnList(c, ref btnList);
            }
        }

        #region Drop Down
        /// <summary>
        /// Fills a drop-down button with one checkable menu item per tagged column. The first
        /// existing drop-down item must be a ToolStripMenuItem: it serves as a template whose
        /// appearance is copied and is removed at the end. Without a supplied map, the
        /// tag-to-column dictionary is read from the sheet starting after the frozen columns.
        /// </summary>
        public static void updateDropDown(SheetView sv, ToolStripDropDownButton btn, Dictionary<string, int> dic = null)
        {
            if (dic == null)
                dic = SheetViewHelper.FindColumnHeaderTagDicEx(sv, sv.FrozenColumnCount);
            int maxCol = sv.ColumnCount;
            // An 'rpt_maxcol' entry overrides the column limit used below; without it, the sheet's
            // ColumnCount is the limit.
            if (dic.ContainsKey("rpt_maxcol"))
                maxCol = dic["rpt_maxcol"];
            ToolStripMenuItem sampleStripMenuItem = btn.DropDownItems[0] as ToolStripMenuItem;
            List<ToolStripMenuItem> addedStripMenuItemList = new List<ToolStripMenuItem>();
            foreach (string stKey in dic.Keys)
            {
                // The 'delproj_database' key is never offered as a menu entry.
                if (stKey == "delproj_database")
                    continue;
                int colIdx = dic[stKey];
                // Only columns that are both hidden and at or beyond maxCol are skipped. Hidden
                // columns below maxCol are still listed, unchecked, so they can be shown again.
                // With maxCol 10, hidden column 12 is skipped but hidden column 4 is listed.
                if (!sv.Columns[colIdx].Visible && colIdx >= maxCol)
                    continue;
                // A column with no value in the first header row has no text to show, so it gets
                // no item.
                if (sv.ColumnHeader.Cells[0, colIdx].Value == null)
                    continue;
                string stHeader = sv.ColumnHeader.Cells[0, colIdx].Value.ToString();

                var toolStripMenuItem = new ToolStripMenuItem();
                toolStripMenuItem.AutoSize = sampleStripMenuItem.AutoSize;
                toolStripMenuItem.CheckState = sampleStripMenuItem.CheckState;
                toolStripMenuItem.DisplayStyle = sampleStripMenuItem.DisplayStyle;
                toolStripMenuItem.ForeColor = sampleStripMenuItem.ForeColor;
                toolStripMenuItem.Name = stHeader;
                toolStripMenuItem.ShowShortcutKeys = sampleStripMenuItem.ShowShortcutKeys;
                toolStripMenuItem.Size = sampleStripMenuItem.Size;
                toolStripMenuItem.TextAlign = sampleStripMenuItem.TextAlign;
                toolStripMenuItem.Text = stHeader;
                // The header text serves as Name and Text, while Tag keeps the dictionary key;
                // Checked mirrors the column's current visibility.
                toolStripMenuItem.Tag = stKey;
                toolStripMenuItem.Checked = sv.Columns[colIdx].Visible;

                addedStripMenuItemList.Add(toolStripMenuItem);
            }

            // The template stays at index 0 until all new items have been appended, and
            // RemoveAt(0) then drops it. Calling again on the same button would therefore use, and
            // remove, the first generated item as the template.
            btn.DropDownItems.AddRange(addedStripMenuItemList.ToArray());
            btn.DropDownItems.RemoveAt(0);
        }
        #endregion
        /// <summary>
        /// Removes and disposes every control in the listed rows and collapses each row to zero
        /// height. The out parameter returns the sum of the removed heights, so rows of 30 and 25
        /// give 55. Row styles remain in place, so the indexes of later rows don't shift.
        /// </summary>
        public static void deleteRows(List<int> rowList, TableLayoutPanel tableLayout, out float height)
        {
            height = 0;
            foreach (int row in rowList)
            {
                for (int col = 0; col < tableLayout.ColumnCount; col++)
                {
                    // Empty cells yield null from GetControlFromPosition; the null-conditional
                    // Dispose skips them.
                    Control ctr = tableLayout.GetControlFromPosition(col, row);
                    tableLayout.Controls.Remove(ctr);
                    ctr?.Dispose();
                }
                // The height is added before it is zeroed so the total reflects the original
                // sizes. A row listed twice adds 0 the second time.
                height += tableLayout.RowStyles[row].Height;
                tableLayout.RowStyles[row].Height = 0;
             }
                }
        /// <summary>
        /// Collapses the listed rows the same way deleteRows does, but leaves their controls in
        /// place. The returned total can be used later to restore the space, for example through
        /// adjustRowHeightTableControl.
        /// </summary>
        public static void hideRows(List<int> rowList, TableLayoutPanel tableLayout, out float height)
        {
            height = 0;
            foreach (int row in rowList)
            {
                height +=  tableLayout.RowStyles[row].Height;
                tableLayout.RowStyles[row].Height = 0;
             }
                }
        /// <summary>
        /// Sets Enabled for every column of the listed rows, or only for columnIdx when it isn't
        /// -1; columnIdx 2 gives the range 2 up to but not including 3. Every addressed cell must
        /// hold a control, because the lookup result is used directly.
        /// </summary>
        public static void enableTableControl(List<int> rowList, TableLayoutPanel tableLayout, bool enable, int columnIdx = -1)
        {
            int startIdx = 0;
            int endIdx = tableLayout.ColumnCount;
            if (columnIdx != -1)
            {
                startIdx = columnIdx;
                endIdx = startIdx + 1;
            }
            foreach (int row in rowList)
            {
                for (int col = startIdx; col < endIdx; col++)
                    tableLayout.GetControlFromPosition(col, row).Enabled = enable;
            }
        }
        /// <summary>
        /// Uses the same column range rule as enableTableControl, but only CheckBox controls are
        /// changed. Empty cells and other control types are passed over.
        /// </summary>
        public static void checkTableControl(List<int> rowList, TableLayoutPanel tableLayout, bool @checked, int columnIdx = -1)
        {
            int startIdx = 0;
            int endIdx = tableLayout.ColumnCount;
            if (columnIdx != -1)
            {
                startIdx = columnIdx;
                endIdx = startIdx + 1;
            }
            foreach (int row in rowList)
            {
                for (int col = startIdx; col < endIdx; col++)
                {
                    Control ctrl = tableLayout.GetControlFromPosition(col, row);
                    if (ctrl is CheckBox)
                        (ctrl as CheckBox).Checked = @checked;
                }    
            }
        }
        /// <summary>
        /// Gives the listed rows the requested visibility and every other row the opposite,
        /// switching between two exclusive row sets. Shown rows get the supplied height and hidden
        /// rows get 0. On a 4-row panel, rows {1,2} with visible=true shows rows 1–2 and hides rows
        /// 0 and 3.
        /// </summary>
        public static void visibleTableControl(List<int> rowList, TableLayoutPanel tableLayout, float height, bool visible)
        {
            // Loops over RowCount, so RowStyles needs an entry for each of those rows.
            for (int row = 0; row < tableLayout.RowCount; row++)
            {
                bool vis = visible; 
                if (!rowList.Contains(row))
                    vis = !vis;
                for (int col = 0; col < tableLayout.ColumnCount; col++)
                {
                    Control ctrl = tableLayout.GetControlFromPosition(col, row);
                    if (ctrl != null)
                        ctrl.Visible = vis;
                }
                if (vis)
                    tableLayout.RowStyles[row].Height = height;
                else
                    tableLayout.RowStyles[row].Height = 0;
            }
        }

        /// <summary>
        /// Restores only the listed rows to the given height and makes their controls visible.
        /// Unlike visibleTableControl, all other rows are left untouched.
        /// </summary>
        public static void adjustRowHeightTableControl(List<int> rowList, TableLayoutPanel tableLayout, float height)
        {
            for (int i = 0; i < rowList.Count; i++)
            {
                int row = rowList[i];
                tableLayout.RowStyles[row].Height = height;
                for (int col = 0; col < tableLayout.ColumnCount; col++)
                {
                    Control ctrl = tableLayout.GetControlFromPosition(col, row);
                    if (ctrl != null)
                        ctrl.Visible = true;
                }
            }
        }

        /// <summary>
        /// Swap the position of the two controls
        /// </summary>
        /// <param name="tlp"></param>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        public static void SwapPosition(TableLayoutPanel tlp, Control c1, Control c2)
        {
            // Both cell positions are read before either move, so the second SetCellPosition gives
            // c1 the cell c2 originally had rather than one already changed.
            var p_c1 = tlp.GetCellPosition(c1);
            var p_c2 = tlp.GetCellPosition(c2);

            tlp.SetCellPosition(c2, p_c1);
            tlp.SetCellPosition(c1, p_c2);
        }
        #endregion

        #region Spread
        /// <summary>
        /// Opens a spreadsheet stored as an entry inside a zip archive and shows it in a non-modal
        /// FpSpreadForm. Before showing, it calls UnprotectSpread and turns on user formulas.
        /// Returns null when ZipHelper.FileExist gives null or the spread can't open the stream.
        /// The form receives the pass code, entry, archive path and BackupDrirectory through
        /// reloadZipEntry.
        /// </summary>
        public static FpSpreadForm ShowSpreadDialogZipEntry(string zipEntry, string zipFile, string passCode, string BackupDrirectory = null)
        {
            FpSpreadForm form = null;
            if (ZipHelper.FileExist(zipEntry, zipFile) != null)
            {
                // The archive is disposed when this block ends, so the spread must take everything
                // it needs from the stream during Open.
                using (ZipFile zip = new ZipFile(zipFile))
                {
                    var stream = ZipHelper.GetContentStream(zip, zipEntry, passCode);
                    var spread = new FpSpread();
                    if (spread.Open(stream))
                    {
                        SheetViewHelper.UnprotectSpread(spread);
                        // AllowUserFormulas lets users type formulas into cells of the displayed
                        // spread.
                        spread.AllowUserFormulas = true;

                        form = new FpSpreadForm(spread);
                        form.reloadZipEntry(passCode, zipEntry, zipFile, BackupDrirectory);
                        form.Show();
                    }
                }
            }
            return form;
        }
        /// <summary>
        /// Path-based counterpart of the zip variant: the same preparation and non-modal display,
        /// with null returned when the file can't be opened.
        /// </summary>
        public static FpSpreadForm ShowSpreadDialogFilePath(string filePath)
        {
            FpSpreadForm form = null;
            var spread = new FpSpread();
            if (spread.Open(filePath))
            {
                SheetViewHelper.UnprotectSpread(spread);
                spread.AllowUserFormulas = true;

                form = new FpSpreadForm(spread);
                form.reloadFilePath(filePath);
                form.Show();
            }
            return form;
        }

        #endregion
        #region Get/Assign Value for Controls
        /// <summary>
        /// Update the value in dictionary
        /// </summary>
        /// <param name="ctr"></param>
        /// <param name="info"></param>
        public static void updateInfo(Control ctr, ref Dictionary<string, string> info)
        {
            // Only controls with a non-empty Tag contribute, and the Tag becomes the key. Values
            // are stored as text: trimmed text, '1' or '0' for checked state, the selected CBData
            // Value (null if nothing is selected), or GetSQLDATETIME output for pickers.
            // Dictionary.Add throws ArgumentException if two controls share a tag or the key
            // already exists.
            if (ctr.Tag != null)
            {
                string stTag = ctr.Tag.ToString();

                if(stTag != "")
                {
                    // The type tests form an else-if chain, so a control matching an earlier
                    // branch never reaches a later one.
                    if (ctr is TextBox)
                    {
                        info.Add(stTag, (ctr as TextBox).Text.Trim());
                    }
                    else if (ctr is NumericUpDownExt)
                    {
                        info.Add(stTag, (ctr as NumericUpDownExt).Value.ToString());
                    }
                    else if (ctr is Label)
                    {
                        info.Add(stTag, (ctr as Label).Text.Trim());
                    }
                    else if (ctr is CheckBox)
                    {
                        string stVal = (ctr as CheckBox).Checked ? "1" : "0";
                        info.Add(stTag, stVal);
                    }
                    else if (ctr is RadioButton)
                    {
                        string stVal = (ctr as RadioButton).Checked ? "1" : "0";
                        info.Add(stTag, stVal);
                    }
                    else if (ctr is ComboBox)
                    {
                        string stVal = (ctr as ComboBox).GetSelectedItem()?.Value;
                        info.Add(stTag, stVal);
                    }
                    else if (ctr is DateTimePicker)
                    {
                        string stVal = DataHelper.GetSQLDATETIME((ctr as DateTimePicker).Value);
                        info.Add(stTag, stVal);
                    }
                    else if (ctr is IntegerTextBox)
                    {
                        string stVal = (ctr as IntegerTextBox).Text;
                        info.Add(stTag, stVal);
                    }
                }
                
            }
            // Children are visited even when the parent has no tag, so tagged controls inside
            // untagged panels and group boxes are still collected.
            if (ctr.Controls.Count > 0)
            {
                foreach (var childCtr in ctr.Controls)
                {
                    updateInfo(childCtr as Control, ref info);
                }
            }
        }

        /// <summary>
        /// Pushes cell content into tagged controls. A combo box is rebuilt from its cell's
        /// ComboBoxCellType and preselected by stored value. A text box receives the value as text.
        /// A check box is checked only when the value's text is exactly '1'.
        /// </summary>
        public static void AssignControl(Control ctr, Dictionary<string, Cell> dicTagCell)
        {
            if (ctr.Tag != null)
            {
                string stTag = ctr.Tag.ToString();
                if (stTag != "" && dicTagCell.ContainsKey(stTag))
                {
                    var cell = dicTagCell[stTag];
                    if(ctr is ComboBox)
                    {
                        var cb = ctr as ComboBox;
                        // DataSource is cleared before Items.Clear because WinForms doesn't allow
                        // changing Items while a data source is bound.
                        cb.DataSource = null;
                        cb.Items.Clear();
                        if(cell.CellType is ComboBoxCellType)
                        {
                            var cbCellType = cell.CellType as ComboBoxCellType;
                            List<string> itemDataList = new List<string>();
                            List<string> itemValue = new List<string>();

                            // Keeps the text after the first ')' to drop a bracketed prefix: '(A)
                            // Alpha' becomes 'Alpha', and 'x)y)z' becomes 'y'. Items without ')'
                            // are only trimmed.
                            for (int i = 0; i < cbCellType.Items.Length; i++)
                            {
                                // remove "()"
                                if (cbCellType.Items[i].Contains(")"))
                                    itemDataList.Add(cbCellType.Items[i].Split(')')[1].Trim());
                                else
                                    itemDataList.Add(cbCellType.Items[i].Trim());
                            }
                            // Display texts and ItemData values are paired by index below, so
                            // ItemData needs at least as many entries as Items.
                            for (int i = 0; i < cbCellType.ItemData.Length; i++)
                                itemValue.Add(cbCellType.ItemData[i]);

                            List<CBData> dataList = new List<CBData>();
                            // Display, Value
                            for (int i = 0; i < itemDataList.Count; i++)
                            {
                                dataList.Add(new CBData(itemDataList[i], itemValue[i]));
                            }

                            // Display and stored value come from the CBData properties named here;
                            // a combo whose cell isn't a ComboBoxCellType stays empty after the
                            // clear above.
                            cb.DataSource = dataList;
                            cb.DisplayMember = "Display";
                            cb.ValueMember = "Value";

                            if (cell.Value != null)
                            {
                                // The selection is looked up in the raw ItemData values, not in
                                // the cleaned display texts. A value not found leaves the
                                // selection chosen by binding.
                                int idx = cbCellType.ItemData.ToList().IndexOf(cell.Value.ToString());
                                if (idx != -1)
                                    cb.SelectedIndex = idx;
                            }
                        }
                    }
                    else if(ctr is TextBox)
                    {
                        var tb = ctr as TextBox;
                        // A null cell value produces an empty text box.
                        tb.ResetText();
                        string stVal = "";
                        if (cell.Value != null)
                            stVal = cell.Value.ToString();
                        tb.Text = stVal;
                    }
                    else if(ctr is CheckBox)
                    {
                        var cb = ctr as CheckBox;
                        // The box is unchecked first, so any value other than '1' ends unchecked.
                        // A bool true turns into 'True' and so stays unchecked.
                        cb.Checked = false;
                        string stVal = "0";
                        if (cell.Value != null)
                            stVal = cell.Value.ToString();
                        if (stVal == "1")
                            cb.Checked = true;
                    }
                }
            }
            if (ctr.Controls.Count > 0)
            {
                foreach (var childCtr in ctr.Controls)
                {
                    AssignControl(childCtr as Control, dicTagCell);
                }
            }
        }

        /// <summary>
        /// Same tag walk as the Cell overload, but fed with plain values that are turned into text
        /// with ToString. Check boxes are checked only for '1'. Each value found for a tag must be
        /// non-null, because ToString is called on it directly.
        /// </summary>
        public static void AssignControl(Control ctr, Dictionary<string, object> dicTagValue)
        {
            if (ctr.Tag != null)
            {
                string stTag = ctr.Tag.ToString();
                if (stTag != "" && dicTagValue.ContainsKey(stTag))
                {
                    var value = dicTagValue[stTag];
                    if (ctr is TextBox)
                    {
                        var tb = ctr as TextBox;
                        tb.ResetText();
                        tb.Text = value.ToString();
                    }
                    else if(ctr is CheckBox)
                    {
                        (ctr as CheckBox).Checked = false;
                        var cb = ctr as CheckBox;
                        string stVal = value.ToString();
                        cb.Checked = stVal == "1";
                    }
                    else if(ctr is DoubleTextBox)
                    {
                        (ctr as DoubleTextBox).Text = value.ToString();
                    }
                }
            }
            if (ctr.Controls.Count > 0)
            {
                foreach (var childCtr in ctr.Controls)
                {
                    AssignControl(childCtr as Control, dicTagValue);
                }
            }
        }
        /// <summary>
        /// Keeps a combo box and a combo-box cell in step. getDataList returns the cell's list and
        /// the index to select. The cell type's Items and ItemData are rewritten, and the control
        /// is rebound, only when that list differs from the current DataSource. The cell must have
        /// a ComboBoxCellType.
        /// </summary>
        public static void AssignComboBox(ComboBox cb, Cell cell)
        {
            var dataList = SheetViewHelper.getDataList(cell, out int selectedIdx);
            // Change DataSource
            if (!CBData.AreEqual(dataList, cb.DataSource as List<CBData>))
            {
                // Clear the item
                var cbCell = cell.CellType as ComboBoxCellType;
                // Items and ItemData are rebuilt from the same list, so display text and value
                // stay aligned by index.
                cbCell.Items = dataList.Select(obj => obj.Display).ToArray();
                cbCell.ItemData = dataList.Select(obj => obj.Value).ToArray();

                cb.DataSource = dataList;
            }
            // Select Item
            if (cb.SelectedIndex != selectedIdx)
                cb.SelectedIndex = selectedIdx;

            // The member names are set on every call, including calls that leave the data source
            // untouched.
            cb.DisplayMember = "Display";
            cb.ValueMember = "Value";
        }
        /// <summary>
        /// Binds the control to the list derived from a combo-box cell. For any other cell type the
        /// existing data source stays, and only the member names are set.
        /// </summary>
        public static void InitializeComboBox(ComboBox cb, Cell cellValue)
        {
            if (cellValue.CellType is ComboBoxCellType)
            {
                var dataList = SheetViewHelper.getDataList(cellValue);
                cb.DataSource = dataList;
            }
            cb.DisplayMember = "Display";
            cb.ValueMember = "Value";
        }
        /// <summary>
        /// Same binding as the ComboBox version, for an SfComboBox.
        /// </summary>
        public static void InitializeSfComboBox(SfComboBox cb, Cell cellValue)
        {
            if (cellValue.CellType is ComboBoxCellType)
            {
                var dataList = SheetViewHelper.getDataList(cellValue);
                cb.DataSource = dataList;
            }
            cb.DisplayMember = "Display";
            cb.ValueMember = "Value";
        }
        /// <summary>
        /// Rebuilds a combo box from a FILL argument string. getDataList is called twice: the call
        /// with false produces the list bound to the control and compared with its current source.
        /// The default call produces the list written into the cell type's Items and ItemData.
        /// </summary>
        public static void InitializeComboBox(ComboBox cb, string stValue, Cell cell)
        {
            // Get Tag Name List
            var dataList = SheetViewHelper.getDataList(stValue, out int selectedIdx, false);
            // Change DataSource
            if (!CBData.AreEqual(dataList, cb.DataSource as List<CBData>))
            {
                // This second call also overwrites selectedIdx, so when the list changes, the
                // index used below comes from this variant.
                var cbDataList = SheetViewHelper.getDataList(stValue, out selectedIdx);
                // Clear the item
                if (cell.CellType is ComboBoxCellType)
                {
                    var cbCell = cell.CellType as ComboBoxCellType;
                    cbCell.Items = cbDataList.Select(obj => obj.Display).ToArray();
                    cbCell.ItemData = cbDataList.Select(obj => obj.Value).ToArray();
                }

                cb.DataSource = dataList;
            }
            // Select Item
            if (cb.SelectedIndex != selectedIdx)
            {
                // When the selection changes, the cell value is set to the selected entry's Value.
                // dataList[selectedIdx] needs an index inside the list.
                cb.SelectedIndex = selectedIdx;
                if (cell.CellType is ComboBoxCellType)
                    cell.Value = dataList[selectedIdx].Value;
            }

            cb.DisplayMember = "Display";
            cb.ValueMember = "Value";

        }

        /// <summary>
        /// Maps the cell's date format to the picker: both long variants become Long and both short
        /// variants become Short, so the time part isn't shown. TimeOnly becomes Time, and
        /// UserDefined becomes Custom with the cell's pattern. Any other format leaves the picker's
        /// format unchanged.
        /// </summary>
        public static void InitializeDateTime(DateTimePicker dtpicker, DateTimeCellType dtt)
        {
            switch (dtt.DateTimeFormat)
            {
                case DateTimeFormat.LongDate:
                case DateTimeFormat.LongDateWithTime:
                    dtpicker.Format = DateTimePickerFormat.Long;
                    break;
                case DateTimeFormat.ShortDate:
                case DateTimeFormat.ShortDateWithTime:
                    dtpicker.Format = DateTimePickerFormat.Short;
                    break;
                case DateTimeFormat.TimeOnly:
                    dtpicker.Format = DateTimePickerFormat.Time;
                    break;
                case DateTimeFormat.UserDefined:
                    dtpicker.Format = DateTimePickerFormat.Custom;
                    dtpicker.CustomFormat = dtt.UserDefinedFormat;
                    break;
                default:
                    break;
            }
            // MinDate is set first, and MaxDate is only ever lowered, never raised. If an
            // assignment throws, for example because the cell minimum lies above the picker
            // maximum or outside the range a picker supports, the exception goes to ErrorLogger
            // and the remaining steps are skipped.
            try
            {
                dtpicker.MinDate = dtt.MinimumDate;
                if (dtpicker.MaxDate > dtt.MaximumDate)
                {
                    dtpicker.MaxDate = dtt.MaximumDate;
                }

            }
            catch (Exception error)
            {
                new ErrorLogger(error);
            }
        }

        /// <summary>
        /// A user-defined format is copied only when the control isn't in month-selection mode. The
        /// inner calendar then gets the same range rule as InitializeDateTime: MinDate set, MaxDate
        /// only lowered, and exceptions passed to ErrorLogger.
        /// </summary>
        public static void InitializeDateTimeSelect(DateSelectionControl msc, DateTimeCellType dtt)
        {
            if (!msc.MonthSelection)
            {
                if (dtt.DateTimeFormat == DateTimeFormat.UserDefined)
                {
                    msc.Format = dtt.UserDefinedFormat;
                }
            }

            try
            {
                msc.sfCalendar.MinDate = dtt.MinimumDate;
                if (msc.sfCalendar.MaxDate > dtt.MaximumDate)
                {
                    msc.sfCalendar.MaxDate = dtt.MaximumDate;
                }
            }
            catch (Exception error)
            {
                new ErrorLogger(error);
            }
        }
        /// <summary>
        /// Assigns trimmed text only when it differs from the current trimmed text, so a box
        /// holding '5 ' and a value ' 5' count as equal and nothing is assigned. stValue must not
        /// be null.
        /// </summary>
        public static void InitializeIntegerTextBox(IntegerTextBox itb, string stValue)
        {
            if (itb.Text.Trim() != stValue.Trim())
                itb.Text = stValue.Trim();
        }
        /// <summary>
        /// The cell's double bounds are cast to int, which truncates toward zero, so a maximum of
        /// 9.9 becomes 9. The decimal separator is copied only when the cell defines one.
        /// </summary>
        public static void InitializeIntegerTextBox(IntegerTextBox itb, NumberCellType nct)
        {
            itb.MinValue = (int)nct.MinimumValue;
            itb.MaxValue = (int)nct.MaximumValue;
            if (nct.DecimalSeparator != null)
                itb.NumberDecimalSeparator = nct.DecimalSeparator;
        }
        /// <summary>
        /// Same change-only, trimmed assignment as the integer box.
        /// </summary>
        public static void InitializeDoubleTextBox(DoubleTextBox dtb, string stValue)
        {
            if (dtb.Text.Trim() != stValue.Trim())
                dtb.Text = stValue.Trim();
        }
        /// <summary>
        /// Copies double bounds without conversion, plus the number of decimal places and, when
        /// present, the separator.
        /// </summary>
        public static void InitializeDoubleTextBox(DoubleTextBox dtb, NumberCellType nct)
        {
            dtb.MinValue = nct.MinimumValue;
            dtb.MaxValue = nct.MaximumValue;
            dtb.NumberDecimalDigits = nct.DecimalPlaces;
            if (nct.DecimalSeparator != null)
                dtb.NumberDecimalSeparator = nct.DecimalSeparator;
        }
        /// <summary>
        /// Same change-only, trimmed text assignment for the numeric up-down control.
        /// </summary>
        public static void InitializeNumericUpDownBox(NumericUpDownExt nud, string stValue)
        {
            if (nud.Text.Trim() != stValue.Trim())
                nud.Text = stValue.Trim();
        }
        /// <summary>
        /// Bounds are converted to decimal, and a double outside decimal's range makes that cast
        /// throw OverflowException. A non-zero decimal spin step takes priority; the integer step
        /// is used only when the decimal step is exactly 0. A decimal step of 0.5 gives 0.5, while
        /// a decimal step of 0 with an integer step of 2 gives 2.
        /// </summary>
        public static void InitializeNumericUpDownBox(NumericUpDownExt nud, NumberCellType nct)
        {
            nud.Minimum = (decimal)nct.MinimumValue;
            nud.Maximum = (decimal)nct.MaximumValue;
            nud.DecimalPlaces = nct.DecimalPlaces;
            if (nct.SpinDecimalIncrement != 0)
                nud.Increment = (decimal)nct.SpinDecimalIncrement;
            else
                nud.Increment = (decimal)nct.SpinIntegerIncrement;
        }

        /// <summary>
        /// Copies only the wrapping and multiline settings from the rich-text cell type; the text
        /// itself is set elsewhere.
        /// </summary>
        public static void InitializeRichTextBox(RichTextBox rtb, RichTextCellType rtct)
        {
            rtb.WordWrap = rtct.WordWrap;
            rtb.Multiline = rtct.Multiline;
        }
        /// <summary>
        /// Same change-only, trimmed text assignment as the other box types.
        /// </summary>
        public static void InitializeRichTextBox(RichTextBox rtb, string stValue)
        {
            if (rtb.Text.Trim() != stValue.Trim())
                rtb.Text = stValue.Trim();
        }

        /// <summary>
        /// Returns just the controls that GetControlDic maps the strip's tagged items to.
        /// </summary>
        public static List<Control> GetControlList(ToolStripEx tse)
        {
            return GetControlDic(tse).Values.ToList();
        }

        /// <summary>
        /// Turns a tool-strip item into a Control that tag-based helpers can process. Combo and
        /// text items return their own hosted control. A ToolStripCheckBox gets a new, detached
        /// CheckBox carrying only its checked state. Matching is by exact runtime type name, so
        /// subclasses of these item types return null.
        /// </summary>
        public static Control ConvertToControl(ToolStripItem item)
        {
            Control ctr = null;
            switch (item.GetType().Name)
            {
                case "ToolStripComboBox":
                    ctr = (item as ToolStripComboBox).Control;
                    break;
                case "ToolStripTextBox":
                    ctr = (item as ToolStripTextBox).Control;
                    break;
                case "ToolStripCheckBox":
                    var cb = item as ToolStripCheckBox;
                    // This CheckBox isn't linked to the item, so changes made to it reach the
                    // strip only through UpdateToolStripItem.
                    ctr = new CheckBox { Checked = cb.Checked };
                    break;
            }

            // The item's Tag is copied so the result is found by tag lookups. For hosted controls
            // this overwrites the control's own Tag.
            if (ctr != null)
                ctr.Tag = item.Tag;
            return ctr;
        }

        /// <summary>
        /// Copies a detached CheckBox state back to its ToolStripCheckBox. For combo and text
        /// items, ConvertToControl already returned the item's own hosted control, so nothing is
        /// copied for them.
        /// </summary>
        public static void UpdateToolStripItem(ToolStripItem item, Control ctrTemp)
        {
            if (item is ToolStripCheckBox)
            {
                (item as ToolStripCheckBox).Checked = (ctrTemp as CheckBox).Checked;
            }
        }

        /// <summary>
        /// Includes only items with a non-empty Tag and a type ConvertToControl supports. Every
        /// call creates new CheckBox objects for check items, so the same dictionary must be kept
        /// to write their changes back.
        /// </summary>
        public static Dictionary<ToolStripItem, Control> GetControlDic(ToolStripEx tse)
        {
            var itemCtrlDic = new Dictionary<ToolStripItem, Control>();//ToolStripItem: control
            foreach (ToolStripItem item in tse.Items)
                if (item.Tag != null && item.Tag.ToString() != "")
                {
                    Control ctr = ConvertToControl(item);
                    if (ctr != null)
                        itemCtrlDic.Add(item, ctr);
                }
            return itemCtrlDic;
        }
        /// <summary>
        /// Accepts either a control or a tool-strip item, converting the item first; any other
        /// object is ignored. Because ctr is typed Control, the call below resolves to the Control
        /// overload instead of coming back here.
        /// </summary>
        public static void AssignChanges(object obj, Dictionary<string, Cell> dicTagValueCell)
        {
            Control ctr = null;
            if (obj is Control)
                ctr = obj as Control;
            else if (obj is ToolStripItem)
                ctr = ConvertToControl(obj as ToolStripItem);
            if (ctr != null)
                AssignChanges(ctr, dicTagValueCell);
        }
        /// <summary>
        /// Writes tagged control values into their cells as typed values: the selected CBData Value
        /// or null, DateTime, a parsed int, a string, a bool, a decimal or a double. Cells holding
        /// a formula are skipped so computed values aren't overwritten.
        /// </summary>
        public static void AssignChanges(Control ctr, Dictionary<string, Cell> dicTagCell)
        {
            if (ctr.Tag != null)
            {
                string stTag = ctr.Tag.ToString();
                if (stTag != "" && dicTagCell.ContainsKey(stTag))
                {
                    var cell = dicTagCell[stTag];
                    // The formula must be exactly empty for the value to be written; any formula
                    // keeps the cell as it is.
                    if (cell.Formula == "")
                    {
                        if (ctr is ComboBox)
                        {
                            var comboBox = ctr as ComboBox;
                            if (comboBox.SelectedItem != null)
                                cell.Value = comboBox.GetSelectedItem().Value;
                            else
                                cell.Value = null;
                        }
                        else if (ctr is DateTimePicker)
                        {
                            var dtPicker = ctr as DateTimePicker;
                            cell.Value = dtPicker.Value;
                        }
                        else if (ctr is IntegerTextBox)
                        {
                            var iTextBox = ctr as IntegerTextBox;
                            // int.Parse throws FormatException on empty or non-numeric text, so an
                            // empty integer box stops the walk here.
                            cell.Value = int.Parse(iTextBox.Text);
                        }
                        else if (ctr is TextBox)
                        {
                            var tb = ctr as TextBox;
                            cell.Value = tb.Text;
                        }
                        else if (ctr is CheckBox)
                        {
                            var cb = ctr as CheckBox;
                            cell.Value = cb.Checked;
                        }
                        else if (ctr is RichTextBox)
                        {
                            var rtb = ctr as RichTextBox;
                            var rtbText = rtb.Text;
                            // Literal backslash-n sequences typed into the box become real line
                            // breaks, so the text 'a\nb' with a visible backslash is stored as two
                            // lines.
                            rtbText = rtbText.Replace("\\n", "\n");
                            if (cell != null)
                            {
                                cell.Value = rtbText;
                            }
                        }
                        else if (ctr is NumericUpDownExt)
                        {
                            var nud = ctr as NumericUpDownExt;
                            cell.Value = nud.Value;
                        }
                        else if (ctr is DoubleTextBox)
                        {
                            var dtb = ctr as DoubleTextBox;
                            cell.Value = dtb.DoubleValue;
                        }
                    }                    
                }
            }
            if (ctr.Controls.Count > 0)
            {
                foreach (var childCtr in ctr.Controls)
                {
                    AssignChanges(childCtr as Control, dicTagCell);
                }
            }
        }

        /// <summary>
        /// Convert function to its name and value
        /// </summary>
        /// <param name="stAction"></param>
        /// <returns></returns>
        public static List<Tuple<string, string>> getFuncValue(string stAction)
        {
            // Splits an action string on '//' into name/argument pairs: 'LOCK(3)//UNLOCK' gives
            // (LOCK, 3) and (UNLOCK, null). The argument is everything after the first '(' with
            // one trailing ')' removed, so inner brackets survive: 'FILL(a(b))' gives 'a(b)'.
            List<Tuple<string, string>> funcValueTupleList = new List<Tuple<string, string>>();
            string separator = "//";
            var funcList = stAction.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries).ToList();
            foreach (var func in funcList)
            {
                if (func == "")
                    continue;
                string stValue = null;
                // Whitespace-only pieces survive RemoveEmptyEntries and produce an empty name with
                // a null argument, which AssignActionValue ignores.
                string stFunc = func.Trim();
                if (stFunc.Contains("("))
                {
                    stFunc = stFunc.Split('(')[0].Trim();
                    // The prefix comes from the untrimmed piece, so its length plus one for '(' is
                    // the exact offset where the argument starts, even when the piece begins with
                    // spaces.
                    var stPrefix = func.Split('(')[0];
                    if (stPrefix.Length > 0)
                        stValue = func.Remove(0, stPrefix.Length + 1);
                    stValue = stValue.Trim();
                    // Only a single closing bracket is removed, and only when it is the last
                    // character after trimming.
                    if (stValue.Last() == ')')
                        stValue = stValue.Remove(stValue.Length - 1);
                }
                Tuple<string, string> funcValueTuple = new Tuple<string, string>(stFunc, stValue);
                funcValueTupleList.Add(funcValueTuple);
            }
            return funcValueTupleList;
        }
        /// <summary>
        /// Applies each tagged control's action cell to its value cell and to the control, but only
        /// for tags present in both dictionaries. An untagged ToolStripEx is expanded into its
        /// converted tagged items so strip entries receive actions too. Children are always visited
        /// afterwards.
        /// </summary>
        public static void AssignActionValue(Control ctr, Dictionary<string,Cell> dicTagActionCell, Dictionary<string,Cell> dicTagValueCell)
        {
            
            if (ctr.Tag != null)
            {
                string stTag = ctr.Tag.ToString();
                if (stTag != "" && dicTagValueCell.ContainsKey(stTag) && dicTagActionCell.ContainsKey(stTag))
                {
                    var cellValue = dicTagValueCell[stTag];
                    AssignActionValue(dicTagActionCell[stTag], cellValue ,ctr);
                }
            }
            else if(ctr.GetType() == typeof(ToolStripEx))
            {
                var dicItemCtr = GetControlDic(ctr as ToolStripEx);
                foreach(var item in dicItemCtr.Keys)
                {
                    AssignActionValue(dicItemCtr[item], dicTagActionCell, dicTagValueCell);
                }
            }

            if (ctr.Controls.Count > 0)
            {
                foreach (var childCtr in ctr.Controls)
                {
                    AssignActionValue(childCtr as Control, dicTagActionCell, dicTagValueCell);
                }
            }
        }

        /// <summary>
        /// Runs the parsed functions in order, so later ones override earlier ones: 'LOCK//UNLOCK'
        /// ends unlocked. LOCK and LOCKF lock the cell, disable the control and load the argument
        /// into it. UNLOCK reverses the lock. FILL reloads the cell and control from the argument,
        /// and UPDATE changes only the cell. Unknown names are ignored.
        /// </summary>
        public static void AssignActionValue(Cell cellAction, Cell cellValue, Control ctr = null)
        {
            if (cellAction.Value != null)
            {
                var stAction = cellAction.Value.ToString();
                var funcValueTupleList = getFuncValue(stAction);
                foreach (var item in funcValueTupleList)
                {
                    string stFunc = item.Item1;
                    string stValue = item.Item2;
                    switch (stFunc)
                    {
                        case "LOCKF":
                        case "LOCK":
                            cellValue.Locked = true;
                            if(ctr != null)
                            {
                                ctr.Enabled = false;
                                if(ctr is ComboBox)
                                {
                                    var cb = ctr as ComboBox;
                                    for (int i = 0; i < cb.Items.Count; i++)
                                    {
                                        // Combo items must be CBData. The argument is matched
                                        // against each Value, and no match leaves the selection as
                                        // it was.
                                        if ((cb.Items[i] as CBData).Value == stValue)
                                        {
                                            cb.SelectedIndex = i;
                                            break;
                                        }
                                    }
                                }
                                else if(ctr is DoubleTextBox)
                                {
                                    // An argument that doesn't parse leaves the numeric control's
                                    // current value.
                                    if (double.TryParse(stValue, out double doubleVal))
                                        (ctr as DoubleTextBox).DoubleValue = doubleVal;
                                }
                                else if(ctr is NumericUpDownExt)
                                {
                                    if (decimal.TryParse(stValue, out decimal deciVal))
                                        (ctr as NumericUpDownExt).Value = deciVal;
                                }
                            }
                            break;
                        case "UNLOCK":
                            cellValue.Locked = false;
                            if (ctr != null)
                                ctr.Enabled = true;
                            break;
                        case "FILL":
                            if (cellValue.CellType is ComboBoxCellType)
                            {
                                // For a combo cell, the parsed list replaces Items and ItemData,
                                // and the cell value becomes the selected index as text; index 2
                                // is stored as '2'. A number cell gets the argument through
                                // ValueAssignment.
                                var dataList = SheetViewHelper.getDataList(stValue, out int selectedIdx);
                                var cbCell = cellValue.CellType as ComboBoxCellType;
                                cbCell.Items = dataList.Select(obj => obj.Display).ToArray();
                                cbCell.ItemData = dataList.Select(obj => obj.Value).ToArray();

                                cellValue.Value = selectedIdx.ToString();                             
                            }
                            else if(cellValue.CellType is NumberCellType)
                                SheetViewHelper.ValueAssignment(cellValue, stValue);

                            // FILL always unlocks the cell and enables the control, whatever the
                            // cell type.
                            cellValue.Locked = false;
                            if (ctr != null)
                            {
                                ctr.Enabled = true;
                                // The control is refreshed from the same argument. Control types
                                // not listed here are enabled but keep their content.
                                if (ctr is ComboBox)
                                    InitializeComboBox(ctr as ComboBox, stValue, cellValue);
                                else if (ctr is IntegerTextBox)
                                    InitializeIntegerTextBox(ctr as IntegerTextBox, stValue);
                                else if (ctr is DoubleTextBox)
                                    InitializeDoubleTextBox(ctr as DoubleTextBox, stValue);
                                else if (ctr is NumericUpDownExt)
                                    InitializeNumericUpDownBox(ctr as NumericUpDownExt, stValue);
                                else if (ctr is RichTextBox)
                                    InitializeRichTextBox(ctr as RichTextBox, stValue);
                            }
                            break;
                        case "UPDATE":
                            // UPDATE stores the raw argument string and unlocks the cell; the
                            // control isn't touched.
                            cellValue.Value = stValue;
                            cellValue.Locked = false;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes eh to the change event of each tagged control whose tag is in tagList.
        /// Handlers are added, never replaced, so two calls make eh run twice per change. A
        /// DateSelectionControl is hooked through its inner comboBox's SelectedValueChanged.
        /// </summary>
        public static void AssignControlChange(Control ctr, List<string> tagList, EventHandler eh)
        {
            if (ctr.Tag != null)
            {
                string stTag = ctr.Tag.ToString();
                if (stTag != "" && tagList.Contains(stTag))
                {
                    if (ctr is ComboBox)
                    {
                        var cb = ctr as ComboBox;
                        cb.SelectedIndexChanged += new EventHandler(eh);
                    }
                    else if(ctr is DateTimePicker)
                    {
                        var dt = ctr as DateTimePicker;
                        dt.ValueChanged += new EventHandler(eh);
                    }
                    else if(ctr is DateSelectionControl)
                    {
                        var msc = ctr as DateSelectionControl;
                        msc.comboBox.SelectedValueChanged += new EventHandler(eh);
                    }
                    else if(ctr is TextBox)
                    {
                        var tb = ctr as TextBox;
                        tb.TextChanged += new EventHandler(eh);
                    }
                    else if(ctr is RichTextBox)
                    {
                        var tb = ctr as RichTextBox;
                        tb.TextChanged += new EventHandler(eh);
                    }
                }
            }
            if (ctr.Controls.Count > 0)
            {
                foreach (var childCtr in ctr.Controls)
                {
                    AssignControlChange(childCtr as Control, tagList, eh);
                }
            }
        }
        /// <summary>
        /// Loads values into tagged controls and, when dicTagCell has the same tag, mirrors them
        /// into that cell. A null value counts as an empty string. Date controls take DateTime
        /// values, and an empty value clears them.
        /// </summary>
        public static void AssignValue(Control ctr, Dictionary<string, object> dicTagObject, Dictionary<string, Cell> dicTagCell = null)
        {
            if (ctr.Tag != null)
            {
                string stTag = ctr.Tag.ToString();
                if (stTag != "")
                {
                    Cell cell = null;
                    if (dicTagCell != null && dicTagCell.ContainsKey(stTag))
                        cell = dicTagCell[stTag];
                    if (dicTagObject.ContainsKey(stTag))
                    {
                        var value = dicTagObject[stTag];
                        string stValue = "";
                        if (value != null)
                            stValue = value.ToString();
                        if (ctr is ComboBox)
                        {
                            var cb = ctr as ComboBox;
                            int indexSel = -1;
                            // Combo items must be CBData. A value matching no item leaves both the
                            // control and the cell unchanged.
                            for (int i = 0; i < cb.Items.Count; i++)
                            {
                                if ((cb.Items[i] as CBData).Value == stValue)
                                {
                                    indexSel = i;
                                    break;
                                }
                            }
                            if (indexSel != -1)
                            {
                                cb.SelectedIndex = indexSel;
                                if(cell != null && cell.CellType is ComboBoxCellType)
                                    cell.Value = cb.GetSelectedItem().Value;
                            }
                                
                        }
                        else if (ctr is TextBox)
                        {
                            var tb = ctr as TextBox;
                            tb.Text = stValue;
                            if (cell != null)
                                cell.Value = stValue;
                        }
                        else if(ctr is Label)
                        {
                            var lbl = ctr as Label;
                            lbl.Text = stValue;
                            if (cell != null)
                            {
                                cell.Value = stValue;
                                // For number cells the label shows the cell's formatted Text
                                // parsed back to double, so a cell displaying 3 as '3.00' shows
                                // '3'.
                                if (cell.CellType is NumberCellType && double.TryParse(cell.Text, out double num))
                                    lbl.Text = num.ToString();
                            }
                        }
                        else if (ctr is RichTextBox)
                        {
                            // Literal backslash-n sequences become real line breaks, the same
                            // conversion used when reading rich-text boxes back.
                            stValue = stValue.Replace("\\n", "\n");
                            var rtb = ctr as RichTextBox;
                            rtb.Text = stValue;
                            if (cell != null)
                            {
                                cell.Value = stValue;
                            }
                        }
                        else if(ctr is DateTimePicker)
                        {
                            var dateTimePicker = ctr as DateTimePicker;
                            // A boxed DateTime passes the 'is DateTime' test; the picker is then
                            // checked so the date counts as set.
                            if (value?.GetType() == typeof(DateTime?) || value is DateTime)
                            {
                                DateTime dt = (DateTime)value;
                                dateTimePicker.Value = dt;
                                dateTimePicker.Checked = true;
                                if (cell != null)
                                {
                                    // Date cells receive the DateTime itself; other cell types
                                    // receive its string form.
                                    if (cell.CellType is DateTimeCellType)
                                        cell.Value = dt;
                                    else
                                        cell.Value = stValue;
                                }
                            }
                            else if (stValue == "")
                            {
                                // An empty value unchecks the picker and clears the cell. Any
                                // other value that isn't a DateTime leaves both unchanged.
                                dateTimePicker.Checked = false;
                                if (cell != null)
                                {
                                    cell.Value = null;
                                }
                            }
                        }
                        else if(ctr is DateSelectionControl)
                        {
                            var dtSel = ctr as DateSelectionControl;
                            if (value?.GetType() == typeof(DateTime?) || value is DateTime)
                            {
                                DateTime dt = (DateTime)value;
                                dtSel.Reload(dt);
                                if (cell != null)
                                {
                                    if (cell.CellType is DateTimeCellType)
                                        cell.Value = dt;
                                    else
                                        cell.Value = stValue;
                                }
                            }
                            else if (stValue == "")
                            {
                                dtSel.ReloadNull();
                                if (cell != null)
                                {
                                    cell.Value = null;
                                }
                            }
                        }
                        else if(ctr is NumericUpDownExt)
                        {
                            var nud = ctr as NumericUpDownExt;
                            // Convert.ToDecimal turns null into 0 and throws FormatException for
                            // text that isn't numeric.
                            nud.Value = Convert.ToDecimal(value);
                            if (cell != null)
                                cell.Value = nud.Value;
                        }
                    }
                }
            }
            if (ctr.Controls.Count > 0)
            {
                foreach (var childCtr in ctr.Controls)
                {
                    AssignValue(childCtr as Control, dicTagObject, dicTagCell);
                }
            }
        }

        /// <summary>
        /// Refreshes tagged labels and text boxes from cells that do have a formula, showing the
        /// cell's computed Text; AssignChanges skips exactly these cells. Labels on number cells
        /// are normalised through double, so '3.00' shows as '3'.
        /// </summary>
        public static void AssignFormulaValue(Control ctr, Dictionary<string, Cell> dicTagCell)
        {
            if (ctr.Tag != null)
            {
                string stTag = ctr.Tag.ToString();
                if (stTag != "")
                {
                    Cell cell = null;
                    if (dicTagCell != null && dicTagCell.ContainsKey(stTag))
                        cell = dicTagCell[stTag];

                    if (cell != null && cell.Formula != "")
                    {
                        var stValue = cell.Text;
                        if (ctr is Label)
                        {
                            var lbl = ctr as Label;
                            lbl.Text = stValue;
                            if (cell.CellType is NumberCellType && double.TryParse(cell.Text, out double num))
                                lbl.Text = num.ToString();
                        }
                        else if (ctr is TextBox)
                        {
                            (ctr as TextBox).Text = stValue;
                        }
                    }
                }
            }
            if (ctr.Controls.Count > 0)
            {
                foreach (var childCtr in ctr.Controls)
                {
                    AssignFormulaValue(childCtr as Control, dicTagCell);
                }
            }
        }

        /// <summary>
        /// Gathers all tagged values as objects, then converts each to a string. Every collected
        /// value must be non-null, because ToString is called on each.
        /// </summary>
        public static Dictionary<string, string> ExtractValue(Control ctr)
        {
            var dicObj = new Dictionary<string, object>();
            ExtractValue(ctr, ref dicObj);
            return dicObj.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.ToString());
        }

        /// <summary>
        /// Three passes share one dictionary, in order. The base helper runs first. ExtractValueEx
        /// then replaces integer, double and numeric up-down entries with typed values. Check items
        /// on tool strips come last. The steps that use Add throw if the tag was already stored by
        /// an earlier pass.
        /// </summary>
        public static void ExtractValue(Control ctr, ref Dictionary<string, object> dicValue)
        {
            InterfaceHelper.InterfaceHelper.ExtractValueBase(ctr,ref dicValue);
            ExtractValueEx(ctr, ref dicValue);
            ExtractValueToolStrip(ctr, ref dicValue);
        }
    
        /// <summary>
        /// Visits every ToolStripEx in the tree and records its tagged items; other controls
        /// contribute nothing in this pass.
        /// </summary>
        private static void ExtractValueToolStrip(Control ctr, ref Dictionary<string, object> dicValue)
        {
            if (dicValue == null)
                dicValue = new Dictionary<string, object>();
            if(ctr is ToolStripEx)
            {
                var tse = ctr as ToolStripEx;
                if(tse.Items.Count > 0)
                {
                    foreach(var item in tse.Items)
                    {
                        ExtractToolStripItemValue(item as ToolStripItem, ref dicValue);
                    }
                }
            }
            if (ctr.Controls.Count > 0)
            {
                foreach (var childCtr in ctr.Controls)
                {
                    ExtractValueToolStrip(childCtr as Control, ref dicValue);
                }
            }
        }

        /// <summary>
        /// Numeric controls are written through the indexer, so their int, double or decimal value
        /// replaces an entry added earlier for the same tag. DateSelectionControl values are added
        /// and need a tag not yet present.
        /// </summary>
        private static void ExtractValueEx(Control ctr, ref Dictionary<string, object> dicValue)
        {
            if (dicValue == null)
                dicValue = new Dictionary<string, object>();
            if (ctr.Tag != null)
            {
                string stTag = ctr.Tag.ToString();
                if (stTag != "")
                {
                    if (ctr is DateSelectionControl)
                    {
                        var msc = ctr as DateSelectionControl;
                        dicValue.Add(stTag, msc.Value);
                    }
                    else if (ctr is IntegerTextBox)
                    {
                        var itb = ctr as IntegerTextBox;
                        if (dicValue.ContainsKey(stTag))
                            dicValue[stTag] = itb.IntegerValue;
                        else
                            dicValue.Add(stTag, itb.IntegerValue);

                    }
                    else if (ctr is DoubleTextBox)
                    {
                        var dtb = ctr as DoubleTextBox;
                        if (dicValue.ContainsKey(stTag))
                            dicValue[stTag] = dtb.DoubleValue;
                        else
                            dicValue.Add(stTag, dtb.DoubleValue);
                    }
                    else if (ctr is NumericUpDownExt)
                    {
                        var nud = ctr as NumericUpDownExt;
                        if (dicValue.ContainsKey(stTag))
                            dicValue[stTag] = nud.Value;
                        else
                            dicValue.Add(stTag, nud.Value);
                    }
                }
            }
            if (ctr.Controls.Count > 0)
            {
                foreach (var childCtr in ctr.Controls)
                {
                    ExtractValueEx(childCtr as Control, ref dicValue);
                }
            }
        }

        /// <summary>
        /// Only ToolStripCheckBox items are recorded, as '1' when checked and '0' otherwise.
        /// </summary>
        private static void ExtractToolStripItemValue(ToolStripItem tsi, ref Dictionary<string, object> dicValue)
        {
            if (dicValue == null)
                dicValue = new Dictionary<string, object>();
            if (tsi.Tag != null)
            {
                string stTag = tsi.Tag.ToString();

                if (stTag != "")
                {
                    if(tsi is ToolStripCheckBox)
                    {
                        var chk = tsi as ToolStripCheckBox;
                        string stValue = chk.Checked ? "1":"0";
                        dicValue.Add(stTag, stValue);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new dictionary without null or empty-string values, leaving the input
        /// unchanged. Keys are visited from last to first, so entries are added in reverse of the
        /// input's key order.
        /// </summary>
        public static Dictionary<string, object> FilterDic(Dictionary<string, object> dicValue)
        {
            Dictionary<string, object> dicFilterValue = new Dictionary<string, object>();
            var keyList = dicValue.Keys.ToList();
            for (int i = keyList.Count - 1; i >= 0; i--)
            {
                var key = keyList[i];
                var obj = dicValue[key];
                if (obj != null && obj.ToString() != "")
                    dicFilterValue.Add(key, obj);
            }
            return dicFilterValue;
        }
        #endregion

        #region Others
        /// <summary>
        /// Detaches all children from last to first, so removal doesn't shift the indexes still to
        /// be visited. The removed controls are not disposed.
        /// </summary>
        public static void ClearControls(Control ctr)
        {
            for (int i = ctr.Controls.Count - 1; i >= 0; i--)
            {
                ctr.Controls.RemoveAt(i);
            }
        }
        /// <summary>
        /// Adds eh to each button's Click event; calling again adds another subscription.
        /// </summary>
        public static void AssignButtonClick(List<Button> btnList, EventHandler eh)
        {
            foreach (var btn in btnList)
            {
                btn.Click += new EventHandler(eh);
            }
        }
        /// <summary>
        /// Disposes leaf controls only, recursing into containers; containers with children aren't
        /// disposed themselves. In WinForms, disposing a child also removes it from its parent's
        /// Controls collection.
        /// </summary>
        public static void RemoveControls(Control ctr)
        {
            if (ctr.Controls.Count == 0)
            {
                ctr.Dispose();
                ctr = null;
                // A full collection and a wait for finalizers run after every single leaf, so the
                // cost grows with the number of leaf controls.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            else
            {
                // The loop runs from the last child down because disposing a child removes it from
                // this collection, and counting down keeps the remaining indexes valid.
                for (int i = ctr.Controls.Count - 1; i >= 0; i--)
                {
                    RemoveControls(ctr.Controls[i]);
                }
            }

        }

        /// <summary>
        /// Sets checked and enabled state on every CheckBox whose tag starts with 'chk_'. Other
        /// controls are passed over, but their children are still visited.
        /// </summary>
        public static void CustomizeCheckBoxControl(Control ctr, bool isEnable, bool isChecked)
        {
            if(ctr.Tag != null)
            {
                string stTag = ctr.Tag.ToString();
                if(stTag != "" && stTag.StartsWith("chk_"))
                {
                    if(ctr is CheckBox)
                    {
                        (ctr as CheckBox).Checked = isChecked;
                        (ctr as CheckBox).Enabled = isEnable;
                    }
                }
            }
            if (ctr.Controls.Count <= 0)
                return;
            foreach (var childCtr in ctr.Controls)
            {
                CustomizeCheckBoxControl(childCtr as Control, isEnable, isChecked);
            }
        }

        /// <summary>
        /// Collects names from checked boxes whose tag starts with 'chk_'. A tag may hold several
        /// comma-separated parts, and each part starting with 'chk_' adds its name without the
        /// prefix: 'chk_a,chk_b,x' gives 'a' and 'b'. Only the first part decides whether the tag
        /// qualifies.
        /// </summary>
        public static void getCheckBoxControl(Control ctr, ref List<string> stList)
        {
            if (stList == null)
                stList = new List<string>();
            if (ctr.Tag != null)
            {
                string stTag = ctr.Tag.ToString();
                if (stTag != "" && stTag.StartsWith("chk_"))
                {
                    var splitTagList = stTag.Split(',').ToList();
                    if(ctr is CheckBox && (ctr as CheckBox).Checked)
                    {
                        foreach (var splitTag in splitTagList)
                        {
                            if (splitTag.StartsWith("chk_"))
                            {
                                string checkByName = splitTag.Remove(0,4);
                                stList.Add(checkByName);
                            }
                        }
                    }
                }
            }
            if (ctr.Controls.Count <= 0)
                return;
            foreach (var childCtr in ctr.Controls)
            {
                getCheckBoxControl(childCtr as Control, ref stList);
            }
        }
            /// <summary>
            /// Returns only the extracted values whose tags are named by checked 'chk_' boxes. A
            /// checked box tagged 'chk_width' keeps the value of the control tagged 'width', and
            /// every other value is dropped.
            /// </summary>
            public static Dictionary<string, object> ExtractValueChkBox(Control ctr)
            {
                Dictionary<string, object> dicObj = new Dictionary<string, object>();

                List<string> stList = new List<string>();
                getCheckBoxControl(ctr, ref stList);

                Dictionary<string, object> dicActValue = new Dictionary<string, object>();
                ExtractValue(ctr, ref dicActValue);
                var keyList = dicActValue.Keys.ToList();
                foreach (var key in keyList)
                    if (stList.Contains(key))
                        dicObj.Add(key, dicActValue[key]);
                return dicObj;
            }

            /// <summary>
            /// Configures tagged controls from their value cell's type without setting values:
            /// combo lists, date formats and ranges, numeric bounds and rich-text flags. Only the
            /// first matching control/cell-type pair in the else-if chain applies. The SfComboBox
            /// test stands on its own before that chain.
            /// </summary>
            public static void InitializeControl(Control ctr, Dictionary<string, Cell> dicTagValueCell)
            {
                if (ctr.Tag != null)
                {
                    string stTag = ctr.Tag.ToString();
                    if (stTag != "" && dicTagValueCell.ContainsKey(stTag))
                    {
                        var cell = dicTagValueCell[stTag];
                        if (ctr is SfComboBox && cell.CellType is ComboBoxCellType)
                        {
                            InitializeSfComboBox(ctr as SfComboBox, cell);
                        }
                        if (ctr is ComboBox && cell.CellType is ComboBoxCellType)
                        {
                            InitializeComboBox(ctr as ComboBox, cell);
                        }
                        else if (ctr is DateTimePicker && cell.CellType is DateTimeCellType)
                        {
                            var dtPicker = ctr as DateTimePicker;
                            var dtt = cell.CellType as DateTimeCellType;
                            InitializeDateTime(dtPicker, dtt);
                        }
                        else if (ctr is DateSelectionControl && cell.CellType is DateTimeCellType)
                        {
                            var msc = ctr as DateSelectionControl;
                            var dtt = cell.CellType as DateTimeCellType;
                            InitializeDateTimeSelect(msc, dtt);
                        }
                        else if (ctr is IntegerTextBox && cell.CellType is NumberCellType)
                        {
                            var itb = ctr as IntegerTextBox;
                            var nct = cell.CellType as NumberCellType;
                            InitializeIntegerTextBox(itb, nct);
                        }
                        else if (ctr is DoubleTextBox && cell.CellType is NumberCellType)
                        {
                            var dtb = ctr as DoubleTextBox;
                            var nct = cell.CellType as NumberCellType;
                            InitializeDoubleTextBox(dtb, nct);
                        }
                        else if (ctr is RichTextBox && cell.CellType is RichTextCellType)
                        {
                            var rtb = ctr as RichTextBox;
                            var rtct = cell.CellType as RichTextCellType;
                            InitializeRichTextBox(rtb, rtct);
                        }
                        else if (ctr is NumericUpDownExt && cell.CellType is NumberCellType)
                        {
                            var nud = ctr as NumericUpDownExt;
                            var nct = cell.CellType as NumberCellType;
                            InitializeNumericUpDownBox(nud, nct);
                        }

                    }
                }
                if (ctr.Controls.Count > 0)
                {
                    foreach (var childCtr in ctr.Controls)
                    {
                        InitializeControl(childCtr as Control, dicTagValueCell);
                    }
                }
                // Tool strips are processed after their children: their tagged items are converted
                // and configured as well, which for combo and text items reaches the hosted
                // control.
                if (ctr.GetType() == typeof(ToolStripEx))
                {
                    List<Control> ctrList = GetControlList(ctr as ToolStripEx);
                    foreach (Control c in ctrList)
                        InitializeControl(c, dicTagValueCell);
                }
            }
        /// <summary>
        /// Reads a settings sheet into per-tag cell maps and then prepares the control tree. The
        /// map from FindTagCellDic must contain Tag, Values, Name, Unit, Default, Action, Min and
        /// Max, or indexing throws KeyNotFoundException. Value, action, min and max maps are
        /// returned to the caller; name, unit and default maps are used only here.
        /// </summary>
        public static void InitializeControl(Control ctr, SheetView sv, 
            out Dictionary<string, Cell> dicValueCell, out Dictionary<string, Cell> dicActionCell, out Dictionary<string, Cell> dicMinCell, out Dictionary<string, Cell> dicMaxCell)
        {
            Dictionary<string, Cell> dicNameCell = new Dictionary<string, Cell>();
            Dictionary<string, Cell> dicUnitCell = new Dictionary<string, Cell>();
            Dictionary<string, Cell> dicDefaultCell = new Dictionary<string, Cell>();

            dicValueCell = new Dictionary<string, Cell>();
            dicActionCell = new Dictionary<string, Cell>();
            dicMinCell = new Dictionary<string, Cell>();
            dicMaxCell = new Dictionary<string, Cell>();

            string startTag = "START";
            string endTag = "END";
            Point startPos = sv.FindCellTagPoint(startTag);
            Point endPos = sv.FindCellTagPoint(endTag);
            Dictionary<string, Cell> dicHeaderTag = sv.FindTagCellDic(0, 0, 0, -1);
            // The X of each found point is used as a row index, and both bounding rows are
            // excluded: START at 4 and END at 10 reads rows 5 to 9.
            for (int r = startPos.X + 1; r < endPos.X; r++)
            {
                var tagValue = sv.Cells[r, dicHeaderTag["Tag"].Column.Index].Value;
                if (tagValue == null)
                    continue;
                string stTag = tagValue.ToString();
                // Rows without a tag are skipped. A tag that appears twice makes the Add calls
                // below throw.
                if (string.IsNullOrEmpty(stTag))
                    continue;

                var valueCell = sv.Cells[r, dicHeaderTag["Values"].Column.Index];
                var nameCell = sv.Cells[r, dicHeaderTag["Name"].Column.Index];
                var unitCell = sv.Cells[r, dicHeaderTag["Unit"].Column.Index];
                var defaultCell = sv.Cells[r, dicHeaderTag["Default"].Column.Index];
                var actionCell = sv.Cells[r, dicHeaderTag["Action"].Column.Index];
                var minCell = sv.Cells[r, dicHeaderTag["Min"].Column.Index];
                var maxCell = sv.Cells[r, dicHeaderTag["Max"].Column.Index];


                dicValueCell.Add(stTag, valueCell);
                dicNameCell.Add(stTag, nameCell);
                dicUnitCell.Add(stTag, unitCell);
                dicDefaultCell.Add(stTag, defaultCell);
                dicActionCell.Add(stTag, actionCell);
                dicMinCell.Add(stTag, minCell);
                dicMaxCell.Add(stTag, maxCell);

            }
            // The order matters. Controls are configured first so combo lists exist when defaults
            // select items. Labels tagged '<tag>_unit' and '<tag>_name' are filled next, then
            // defaults go into value cells and controls. Finally the controls' values are written
            // back into the value cells.
            InitializeControl(ctr, dicValueCell);
            AssignOthersValue(ctr, dicUnitCell, "unit");
            AssignOthersValue(ctr, dicNameCell, "name");
            AssignDefaultValue(ctr, dicValueCell, dicDefaultCell);

            //set value after showing up the value in the control
            AssignValue(ctr, dicValueCell);
        }

        /// <summary>
        /// Fills labels tagged with a base tag plus '_' and extraEnd; with extraEnd 'unit',
        /// 'speed_unit' shows the cell for 'speed'. A null or empty cell value leaves the label
        /// unchanged.
        /// </summary>
        public static void AssignOthersValue(Control ctr, Dictionary<string, Cell> dicTagCell, string extraEnd)
        {
            if (ctr.Tag != null)
            {
                string stTag = ctr.Tag.ToString();
                if (stTag != "" && stTag.EndsWith("_"+ extraEnd))
                {
                    // The length includes the underscore, so 'unit' gives 5, and 'speed_unit' (10
                    // characters) becomes 'speed'.
                    int strLen = extraEnd.Length + 1;
                    string stRealTag = stTag.Remove(stTag.Length - strLen, strLen);
                    if (dicTagCell.ContainsKey(stRealTag))
                    {
                        var cell = dicTagCell[stRealTag];

                        if (cell.Value != null)
                        {
                            string stValue = cell.Value.ToString();
                            if (!string.IsNullOrEmpty(stValue))
                                if (ctr is Label)
                                    (ctr as Label).Text = stValue;
                        }
                    }
                }
            }
            if (ctr.Controls.Count > 0)
            {
                foreach (var childCtr in ctr.Controls)
                {
                    AssignOthersValue(childCtr as Control, dicTagCell, extraEnd);
                }
            }
        }

        /// <summary>
        /// Copies each default cell's value into its value cell, unless that cell has a formula,
        /// then shows it in the control using a rule per control type. The value dictionary must
        /// hold every tag present in the default dictionary, since it is indexed directly. Untagged
        /// tool strips are expanded, and check items are written back through UpdateToolStripItem.
        /// </summary>
        public static void AssignDefaultValue(Control ctr, Dictionary<string, Cell> dicTagValueCell, Dictionary<string, Cell> dicTagDefaultCell)
        {
            if (ctr.Tag != null)
            {
                string stTag = ctr.Tag.ToString();
                if (stTag != "" && dicTagDefaultCell.ContainsKey(stTag))
                {
                    Cell defaultCell = dicTagDefaultCell[stTag];
                    if (defaultCell != null)
                    {
                        var valueCell = dicTagValueCell[stTag];
                        if (valueCell.Formula == "")
                        {
                            // The raw value goes into the cell before any control is updated, so
                            // the cell holds the default even for control types without a branch
                            // below.
                            valueCell.Value = defaultCell.Value;
                            if (ctr is SfComboBox)
                            {
                                var sfCombo = ctr as SfComboBox;
                                if (defaultCell.Value != null)
                                {
                                    var dataList = sfCombo.DataSource as List<CBData>;
                                    // An SfComboBox default may list several comma-separated
                                    // values, so 'a,c' checks the items whose Value is a and c;
                                    // unknown values are skipped. The data source must be a
                                    // List<CBData>.
                                    List<string> stDefaultValueList = defaultCell.Value.ToString().Split(',').ToList();
                                    
                                    sfCombo.CheckedItems.Clear();
                                    foreach (string stSelect in stDefaultValueList)
                                    {
                                        var itemCBData = dataList.Find(obj => obj.Value == stSelect);
                                        if (itemCBData != null)
                                            sfCombo.CheckedItems.Add(itemCBData);
                                    }
                                }
                            }
                            else if (ctr is ComboBox)
                            {
                                var cb = ctr as ComboBox;
                                // The selection index comes from the value cell's ItemData, so the
                                // control's list must follow the same order; the value cell needs
                                // a ComboBoxCellType.
                                var cbCell = valueCell.CellType as ComboBoxCellType;
                                if (defaultCell.Value != null)
                                {
                                    int indexSel = cbCell.ItemData.ToList().IndexOf(defaultCell.Value.ToString());
                                    if (indexSel != -1)
                                        cb.SelectedIndex = indexSel;
                                }
                            }
                            else if (ctr is IntegerTextBox)
                            {
                                var itb = ctr as IntegerTextBox;
                                itb.Clear();
                                string stValue = "";
                                if (defaultCell.Value != null)
                                {
                                    // Date defaults use the cell's formatted Text; other defaults
                                    // use the raw value's ToString.
                                    if(defaultCell.CellType is DateTimeCellType)
                                        stValue = defaultCell.Text;
                                    else
                                        stValue = defaultCell.Value.ToString();
                                }
                                itb.Text = stValue;
                            }
                            else if (ctr is DoubleTextBox)
                            {
                                var dtb = ctr as DoubleTextBox;
                                dtb.Clear();
                                string stValue = "";
                                if (defaultCell.Value != null)
                                {
                                    // Number cells also use their formatted Text here, so the box
                                    // starts with the cell's display format.
                                    if (defaultCell.CellType is DateTimeCellType || defaultCell.CellType is NumberCellType)
                                        stValue = defaultCell.Text;
                                    else
                                        stValue = defaultCell.Value.ToString();
                                }
                                dtb.Text = stValue;
                            }
                            else if (ctr is TextBox)
                            {
                                var tb = ctr as TextBox;
                                tb.ResetText();
                                string stValue = "";
                                if (defaultCell.Value != null)
                                {
                                    stValue = defaultCell.Text;
                                }
                                tb.Text = stValue;
                            }
                            else if(ctr is DateTimePicker)
                            {
                                var dtPicker = ctr as DateTimePicker;
                                // An empty default unchecks the picker and parks it at MinDate,
                                // which the cell-writing AssignValue reads back as null. Any other
                                // default must be a DateTime.
                                if (defaultCell.Value == null || defaultCell.Value?.ToString() == "")
                                {
                                    dtPicker.Checked = false;
                                    dtPicker.Value = dtPicker.MinDate;
                                }
                                else
                                {
                                    dtPicker.Checked = true;
                                    dtPicker.Value = (DateTime)(defaultCell.Value);
                                }
                            }
                            else if (ctr is DateSelectionControl)
                            {
                                var dtSel = ctr as DateSelectionControl;
                                // A null default calls the parameterless Reload. A non-null
                                // default must be a DateTime.
                                if (defaultCell.Value != null)
                                {
                                    var dt = (DateTime)(defaultCell.Value);
                                    dtSel.Reload(dt);
                                }
                                else
                                    dtSel.Reload();
                            }
                            else if (ctr is CheckBox)
                            {
                                var cb = ctr as CheckBox;
                                // The checked state comes from SheetViewHelper.IsAvailable on the
                                // default cell rather than from comparing its text.
                                cb.Checked = SheetViewHelper.IsAvailable(defaultCell);
                            }
                            else if (ctr is RichTextBox)
                            {
                                var rtb = ctr as RichTextBox;
                                rtb.ResetText();
                                string stValue = "";
                                if (defaultCell.Value != null)
                                {
                                    stValue = defaultCell.Text;
                                }
                                rtb.Text = stValue;
                            }
                            else if (ctr is Label)
                            {
                                var lbl = ctr as Label;
                                lbl.ResetText();
                                string stValue = "";
                                if (defaultCell.Value != null)
                                {
                                    stValue = defaultCell.Text;
                                }
                                lbl.Text = stValue;
                            }
                        }
                    }
                }
            }
            else if (ctr.GetType() == typeof(ToolStripEx))
            {
                var dicItemCtr = GetControlDic(ctr as ToolStripEx);
                foreach (var item in dicItemCtr.Keys)
                {
                    var itemCtr = dicItemCtr[item];
                    AssignDefaultValue(itemCtr, dicTagValueCell, dicTagDefaultCell);
                    UpdateToolStripItem(item, itemCtr);
                }
            }

            if (ctr.Controls.Count > 0)
            {
                foreach (var childCtr in ctr.Controls)
                {
                    AssignDefaultValue(childCtr as Control, dicTagValueCell, dicTagDefaultCell);
                }
            }
        }

        /// <summary>
        /// Applies per-tag minimum and maximum cells to numeric controls, overriding bounds taken
        /// from the cell type; empty or missing entries are skipped. Convert throws FormatException
        /// for non-numeric text. Convert.ToInt32 rounds half to even, so 2.5 gives 2.
        /// </summary>
        public static void AssignMinMaxValue(Control ctr, Dictionary<string, Cell> dicTagValueCell, Dictionary<string, Cell> dicTagMinCell, Dictionary<string, Cell> dicTagMaxCell)
        {
            if (ctr.Tag != null)
            {
                string stTag = ctr.Tag.ToString();
                if (stTag != "" && dicTagValueCell.ContainsKey(stTag))
                {
                    if (dicTagMinCell.ContainsKey(stTag))
                    {
                        object minValue = dicTagMinCell[stTag].Value;
                        if (minValue != null && !string.IsNullOrEmpty(minValue.ToString()))
                        {
                            if (ctr is DoubleTextBox)
                            {
                                double dVal = Convert.ToDouble(minValue);
                                (ctr as DoubleTextBox).MinValue = dVal;
                            }
                            else if (ctr is IntegerTextBox)
                            {
                                int iVal = Convert.ToInt32(minValue);
                                (ctr as IntegerTextBox).MinValue = iVal;
                            }
                            else if (ctr is NumericUpDownExt)
                            {
                                decimal dVal = Convert.ToDecimal(minValue);
                                (ctr as NumericUpDownExt).Minimum = dVal;
                            }
                        }
                    }
                    if (dicTagMaxCell.ContainsKey(stTag))
                    {
                        object maxValue = dicTagMaxCell[stTag].Value;
                        if (maxValue != null && !string.IsNullOrEmpty(maxValue.ToString()))
                        {
                            if (ctr is DoubleTextBox)
                            {
                                double dVal = Convert.ToDouble(maxValue);
                                (ctr as DoubleTextBox).MaxValue = dVal;
                            }
                            else if (ctr is IntegerTextBox)
                            {
                                int iVal = Convert.ToInt32(maxValue);
                                (ctr as IntegerTextBox).MaxValue = iVal;
                            }
                            else if (ctr is NumericUpDownExt)
                            {
                                decimal dVal = Convert.ToDecimal(maxValue);
                                (ctr as NumericUpDownExt).Maximum = dVal;
                            }
                        }
                    }
                }
            }
            if (ctr.Controls.Count > 0)
            {
                foreach (var childCtr in ctr.Controls)
                {
                    AssignMinMaxValue(childCtr as Control, dicTagValueCell, dicTagMinCell, dicTagMaxCell);
                }
            }
        }

        /// <summary>
        /// Reads each tagged control and stores its value in the matching cell, including cells
        /// with formulas. Integer and double boxes store their Text as a string. A label on a
        /// number cell stores a double when its text parses. Untagged tool strips pass their
        /// converted items through the same rules.
        /// </summary>
        public static void AssignValue(Control ctr, Dictionary<string, Cell> dicTagCell)
        {
            if (ctr.Tag != null)
            {
                string stTag = ctr.Tag.ToString();
                if (stTag != "" && dicTagCell.ContainsKey(stTag))
                {
                    var cell = dicTagCell[stTag];
                    if(cell != null)
                    {
                        if (ctr is SfComboBox)
                        {
                            var sfCb = ctr as SfComboBox;
                            // Only the first checked item's Value is stored. With nothing checked,
                            // the cell keeps its previous value.
                            if (sfCb.CheckedItems.Count > 0)
                                cell.Value = (sfCb.CheckedItems[0] as CBData).Value;
                        }
                        else if (ctr is ComboBox)
                        {
                            var cb = ctr as ComboBox;
                            // The combo must have a selected item, since GetSelectedItem's result
                            // is used directly.
                            cell.Value = cb.GetSelectedItem().Value;
                        }
                        else if (ctr is IntegerTextBox)
                        {
                            var itb = ctr as IntegerTextBox;
                            cell.Value = itb.Text;
                        }
                        else if(ctr is DoubleTextBox)
                        {
                            var dtb = ctr as DoubleTextBox;
                            cell.Value = dtb.Text;
                        }
                        else if(ctr is CheckBox)
                        {
                            var chk = ctr as CheckBox;
                            cell.Value = chk.Checked;
                        }
                        else if (ctr is RichTextBox)
                        {
                            var rtb = ctr as RichTextBox;
                            var rtbText = rtb.Text;
                            rtbText = rtbText.Replace("\\n","\n");
                            cell.Value = rtbText;
                        }
                        else if (ctr is DateSelectionControl)
                        {
                            var dtSel = ctr as DateSelectionControl;
                            cell.Value = dtSel.Value;
                        }
                        else if (ctr is DateTimePicker)
                        {
                            var dtPicker = ctr as DateTimePicker;
                            // An unchecked picker still at MinDate means no date and stores null,
                            // matching how AssignDefaultValue resets empty defaults. An unchecked
                            // picker showing any other date still stores that date.
                            if (!dtPicker.Checked && dtPicker.Value == dtPicker.MinDate)
                                cell.Value = null;
                            else
                                cell.Value = dtPicker.Value;

                        }
                        else if (ctr is Label)
                        {
                            var lbl = ctr as Label;
                            cell.Value = lbl.Text;
                            if(cell.CellType is NumberCellType)
                            {
                                if(double.TryParse(lbl.Text, out double num))
                                    cell.Value = num;
                            }
                        }

                    }
                }
            }
            else if (ctr.GetType() == typeof(ToolStripEx))
            {
                // For check items the converted control is a detached CheckBox, so the cell
                // receives the state copied at conversion time.
                List<Control> ctrList = GetControlList(ctr as ToolStripEx);
                foreach (Control c in ctrList)
                    AssignValue(c, dicTagCell);
                
            }
            if (ctr.Controls.Count > 0)
            {
                foreach (var childCtr in ctr.Controls)
                {
                    AssignValue(childCtr as Control, dicTagCell);
                }
            }
        }
        #endregion

        #region Public Get/Update Info Method
        /// <summary>
        /// Depth-first search returning the first control, including the root itself, whose trimmed
        /// Tag equals the trimmed search tag. Null means no match. An empty search tag never
        /// matches, because an empty control tag is rejected first.
        /// </summary>
        public static Control GetControl(Control ctr, string tag)
        {
            string stTagFind = "";
            if (ctr.Tag != null && ctr.Tag.ToString() != "")
                stTagFind = ctr.Tag.ToString().Trim();
            if(stTagFind != "" && stTagFind == tag.Trim())
            {
                return ctr;
            }
            else if(ctr.Controls.Count > 0)
            {
                foreach(var childCtr in ctr.Controls)
                {
                    Control foundCtr = GetControl(childCtr as Control, tag);
                    if (foundCtr != null)return foundCtr;
                }
            }
            return null;
        }


        /// <summary>
        /// Restores the saved values for stKey through the ReloadInfo extension. A missing key
        /// leaves every control untouched.
        /// </summary>
        public static void LoadSetting(Control ctr, UserSetting userSetting, string stKey)
        {
            Dictionary<string, string> dicValue = new Dictionary<string, string>();
            if (userSetting.UserInfo.ContainsKey(stKey))
            {
                dicValue = userSetting.UserInfo[stKey];
                ctr.ReloadInfo(dicValue);
            }
        }
        /// <summary>
        /// Collects the current values with updateInfo into a fresh dictionary and stores it under
        /// stKey. A saved entry is replaced whole, not merged with earlier values.
        /// </summary>
        public static void UpdateSetting(Control ctr, UserSetting userSetting, string stKey)
        {
            Dictionary<string, string> dicValue = new Dictionary<string, string>();
            updateInfo(ctr, ref dicValue);
            if (!userSetting.UserInfo.ContainsKey(stKey))
                userSetting.UserInfo.Add(stKey, new Dictionary<string, string>());
            userSetting.UserInfo[stKey] = dicValue;
        }

        #endregion

        #region Controls

        /// <summary>
        /// Fills a combo from the row column named '&lt;Tag&gt;_list'; tag 'unit' reads
        /// 'unit_list', whose entries become items with equal display and value. Nothing is bound
        /// when the combo has no Tag.
        /// </summary>
        public static void InitializeComboBox(DataRow dataRow, ComboBox comboBox, bool ignoreNull = true)
        {
            comboBox.DataSource = null;
            comboBox.Items.Clear();
            if (comboBox.Tag != null)
            {
                List<CBData> dataList = new List<CBData>();
                var key = comboBox.Tag.ToString();
                key += "_list";
                if (dataRow.Table.Columns.Contains(key))
                {
                    foreach (string item in dataRow.Field<string>(key).convertStList())
                    {
                        var cbData = new CBData(item, item);
                        dataList.Add(cbData);
                    }
                }


                // The blank entry has Value '-1'. It is the only item when the list is empty, and
                // is put first only when ignoreNull is false.
                var cbNullData = new CBData("", "-1");
                if (dataList.Count == 0)
                {
                    dataList.Add(cbNullData);
                }
                else if (!ignoreNull)
                {
                    dataList.Insert(0, cbNullData);
                }
                foreach (var data in dataList)
                {
                    comboBox.Items.Add(data);
                }

                comboBox.DataSource = dataList;
                comboBox.DisplayMember = "Display";
                comboBox.ValueMember = "Value";
            }
        }
        /// <summary>
        /// Rebinds only when the new list differs from the current items, then reselects an item
        /// equal to the previous selection. A refresh with the same strings therefore keeps the
        /// user's choice. The previous selection is deep-copied before rebinding so it stays usable
        /// for the comparison below.
        /// </summary>
        public static void InitializeComboBox(ComboBox comboBox, List<string> stList, bool ignoreNull = true)
        {
            List<CBData> currentDataList = new List<CBData>();
            foreach(var item in comboBox.Items)
                currentDataList.Add(item as CBData);

            CBData priorSelectedData = null;
            if(InterfaceHelper.InterfaceHelper.GetSelectedItem(comboBox) != null)
                priorSelectedData = DataHelperEx.CreateDeepCopy(InterfaceHelper.InterfaceHelper.GetSelectedItem(comboBox));
            
            List<CBData> dataList = new List<CBData>();
            foreach (string item in stList)
            {
                var cbData = new CBData(item, item);
                dataList.Add(cbData);
            }

            // Blank entry with Value '-1': the sole item for an empty list, or placed first when
            // ignoreNull is false.
            var cbNullData = new CBData("", "-1");
            if (dataList.Count == 0)
            {
                dataList.Add(cbNullData);
            }
            else if (!ignoreNull)
            {
                dataList.Insert(0, cbNullData);
            }


            // When CBData.AreEqual reports identical content, the existing binding and selection
            // are left as they are.
            if (!CBData.AreEqual(currentDataList, dataList))
            {
                comboBox.DataSource = null;
                comboBox.Items.Clear();

                comboBox.DataSource = dataList;
                comboBox.DisplayMember = "Display";
                comboBox.ValueMember = "Value";
            }

            // The match uses CBData.AreEqual rather than references, so a new item with the same
            // content counts as the previous selection. No match keeps whatever binding selected.
            var selectedData = comboBox.Items.Cast<CBData>().FirstOrDefault(data => CBData.AreEqual(priorSelectedData, data));

            if (selectedData != null)
            {
                int index = comboBox.Items.IndexOf(selectedData);
                if (index != -1)
                    comboBox.SelectedIndex = index;
            }
        }
        /// <summary>
        /// Dictionary variant. With reverse true (the default) the key becomes the Value and the
        /// dictionary value the Display, so {'1':'Red'} shows Red and stores 1; reverse false swaps
        /// them.
        /// </summary>
        public static void InitializeComboBox(ComboBox comboBox, Dictionary<string, string> dic, bool ignoreNull = true, bool reverse = true)
        {
            List<CBData> currentDataList = new List<CBData>();
            foreach (var item in comboBox.Items)
                currentDataList.Add(item as CBData);

            CBData priorSelectedData = null;
            if (InterfaceHelper.InterfaceHelper.GetSelectedItem(comboBox) != null)
                priorSelectedData = DataHelperEx.CreateDeepCopy(InterfaceHelper.InterfaceHelper.GetSelectedItem(comboBox));

            List<CBData> dataList = new List<CBData>();
            foreach (string item in dic.Keys)
            {
                var cbData = reverse ? new CBData(dic[item], item) : new CBData(item, dic[item]);
                dataList.Add(cbData);
            }

            var cbNullData = new CBData("", "-1");
            if (dataList.Count == 0)
            {
                dataList.Add(cbNullData);
            }
            else if (!ignoreNull)
            {
                dataList.Insert(0, cbNullData);
            }


            if (!CBData.AreEqual(currentDataList, dataList))
            {
                // Unlike the list overload, the data source is replaced without clearing Items
                // first.
                comboBox.DataSource = dataList;
                comboBox.DisplayMember = "Display";
                comboBox.ValueMember = "Value";
            }

            var selectedData = comboBox.Items.Cast<CBData>().FirstOrDefault(data => CBData.AreEqual(priorSelectedData, data));

            if (selectedData != null)
            {
                int index = comboBox.Items.IndexOf(selectedData);
                if (index != -1)
                    comboBox.SelectedIndex = index;
            }
        }
        #endregion

        /// <summary>
        /// Form Specific
        /// </summary>
        /// <param name="cb"></param>
        /// <returns></returns>
        public static List<CBData> getCheckedItems(SfComboBox cb)
        {
            // Copies the checked items in CheckedItems order; an entry that isn't CBData becomes
            // null in the result.
            List<CBData> dataList = new List<CBData>();
            for (int i = 0; i < cb.CheckedItems.Count; i++)
            {
                CBData data = cb.CheckedItems[i] as CBData;
                dataList.Add(data);
            }

            return dataList;
        }

        /// <summary>
        /// Form Specific
        /// </summary>
        /// <param name="cb"></param>
        /// <returns></returns>
        public static string GetCheckedDisplay(SfComboBox cb)
        {
            var dataList = getCheckedItems(cb);
            // Joins the display texts with commas, so Red and Blue give 'Red,Blue'; nothing
            // checked gives an empty string.
            return string.Join(",", dataList.Select(data => data.Display));
        }

        /// <summary>
        /// Show the error message when the ret is empty
        /// </summary>
        /// <param name="dicReturnSys"></param>
        /// <param name="stKey"></param>
        /// <returns></returns>
        public static string checkSelection(Dictionary<string, string> dicReturnSys, string stKey)
        {
            // Overload for callers that only need the message; the parsed index is discarded.
            int selectedIdx;
            return checkSelection(dicReturnSys, stKey, out selectedIdx);
        }

        public static string checkSelection(Dictionary<string, string> dicReturnSys, string stKey, out int selectedIdx)
        {
            // Returns 'err_noselect' unless the key exists and parses to an integer other than -1.
            // '3' gives '' with selectedIdx 3, while '-1', 'abc' or a missing key give the error
            // key. Other negatives such as '-2' pass.
            string errmsg = "";
            selectedIdx = -1;

            if (dicReturnSys.ContainsKey(stKey) && int.TryParse(dicReturnSys[stKey], out int temp))
                selectedIdx = temp;

            if (selectedIdx == -1)
                errmsg = "err_noselect"; 
            return errmsg;
        }

        /// <summary>
        /// Collects one report sheet per visible spread. 'grf_' in the active sheet's name is
        /// replaced by 'rep_' to find the sheet, so 'grf_load' leads to 'rep_load'. A clone of that
        /// sheet with its formulas cleared is returned. Spreads without such a sheet contribute
        /// nothing.
        /// </summary>
        public static List<SheetView> getReportSheets(List<FpSpread> fpSpreadList)
        {
            List<SheetView> svList = new List<SheetView>();
            for (int f = 0; f < fpSpreadList.Count; f++)
            {
                FpSpread fpSpread = fpSpreadList[f];
                if (!fpSpread.Visible)
                    continue;
                string stSheetName = fpSpread.ActiveSheet.SheetName;
                stSheetName = stSheetName.Replace("grf_", "rep_");

                var sv = fpSpread.Sheets[stSheetName];              

                if (sv != null)
                {
                    // Formula positions and cell types are read from the original before cloning.
                    // The clone has its formulas cleared, while assignCellText is applied to the
                    // original sheet.
                    var formulaPointDic = sv.getFormulaCell();
                    var cellTypeDic = sv.getCellType();
                    var svClone = sv.Clone(); //to avoid export interface issue
                    svClone.clearFormula(formulaPointDic);
                    sv.assignCellText(cellTypeDic);
                    svList.Add(svClone);
                }
            }

            return svList;
        }
        /// <summary>
        /// Returns true as soon as one spread is visible; a null or empty list gives false.
        /// </summary>
        public static bool hasSpread(List<FpSpread> fpSpreadList)
        {
            if (fpSpreadList == null)
                return false;
            for (int s = 0; s < fpSpreadList.Count; s++)
            {
                if (fpSpreadList[s].Visible)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Sets every sheet to print to one PDF file at zoom 1 without preview. The first sheet
        /// starts a new file and later sheets append, so printing the sheets in order produces one
        /// document.
        /// </summary>
        public static void updatePDFExport(FpSpread spread, string pdfFileName)
        {
            for (int s = 0; s < spread.Sheets.Count; s++)
            {
                var sv = spread.Sheets[s];
                sv.ZoomFactor = 1f;
                sv.PrintInfo.PrintToPdf = true;
                sv.PrintInfo.PdfWriteTo = PdfWriteTo.File;
                if (s == 0)
                    sv.PrintInfo.PdfWriteMode = PdfWriteMode.New;
                else
                    sv.PrintInfo.PdfWriteMode = PdfWriteMode.Append;
                sv.PrintInfo.PdfFileName = pdfFileName;
                sv.PrintInfo.Preview = false;
            }
        }
        /// <summary>
        /// Hides every spread in the list, so hasSpread then returns false and getReportSheets
        /// skips them all.
        /// </summary>
        public static void turnOffSpread(List<FpSpread> fpSpreadList)
        {
            foreach (var fpSpread in fpSpreadList)
                fpSpread.Visible = false;
        }

        /// <summary>
        /// Returns true at the first tagged TextBox or RichTextBox holding only whitespace.
        /// Untagged boxes are ignored, and the search stops at the first empty box.
        /// </summary>
        public static bool CheckEmptyTextBox (Control ctr)
        {
            if(ctr.Tag != null && ctr.Tag.ToString() != "")
            {
                if (ctr is TextBox)
                {
                    if((ctr as TextBox).Text.Trim() == ""){ return true; }
                }
                else if (ctr is RichTextBox)
                {
                    if ((ctr as RichTextBox).Text.Trim() == "") { return true; }
                }
            }
            if (ctr.Controls.Count > 0)
            {
                foreach (var childCtr in ctr.Controls)
                {
                    if(CheckEmptyTextBox(childCtr as Control)) { return true; }
                }
            }
            return false;
        }

        #region Language
        /// <summary>
        /// Builds the language list. A non-null licenseRole offers English and Chinese only to
        /// 'superAdmin' and 'superAdminEx', and nothing to other roles. Without a role, the
        /// languages listed in the scheme are offered; with neither, only English. Each item stores
        /// the enum's integer as text.
        /// </summary>
        public static void InitializeLanguageCB(SchemeData sd, string licenseRole, ComboBox cb, LanguageEnum selectedLanguage)
        {
            List<CBData> dataList = new List<CBData>();
            var cbData_English = new CBData("English", ((int)LanguageEnum.English).ToString());
            var cbData_Chinese = new CBData("Chinese", ((int)LanguageEnum.Chinese).ToString());
            if (licenseRole != null)
            {
                if (licenseRole == "superAdmin" || licenseRole == "superAdminEx")
                {
                    dataList.Add(cbData_English);
                    dataList.Add(cbData_Chinese);
                }
            }
            else if (sd != null)
            {
                if (sd.Contains(SchemeData.Language, SchemeData.EnglishLanguage))
                    dataList.Add(cbData_English);
                if (sd.Contains(SchemeData.Language, SchemeData.ChineseLanguage))
                    dataList.Add(cbData_Chinese);
            }
            else
            {
                dataList.Add(cbData_English);
            }

            cb.DataSource = dataList;
            cb.DisplayMember = "Display";

            // Without a scheme, a defined selectedLanguage leaves this at UnDefine, which matches
            // no item. FindIndex then returns -1 and nothing is selected.
            LanguageEnum selectedIndex = LanguageEnum.UnDefine;
            if (sd != null)
            {
                if (selectedLanguage == LanguageEnum.English && sd.Contains(SchemeData.Language, SchemeData.EnglishLanguage))
                    selectedIndex = selectedLanguage;
                else if (selectedLanguage == LanguageEnum.Chinese && sd.Contains(SchemeData.Language, SchemeData.ChineseLanguage))
                    selectedIndex = selectedLanguage;
            }
            if(selectedLanguage == LanguageEnum.UnDefine)
            {
                // When UnDefine is requested, the first listed language is selected instead.
                if (int.TryParse(dataList[0].Value, out int intLang))
                    selectedIndex = (LanguageEnum)intLang;
            }
            cb.SelectedIndex = dataList.FindIndex(data => data.Value == ((int)selectedIndex).ToString());


        }
        /// <summary>
        /// Spreads are translated sheet by sheet, and every other control goes through
        /// ChangeLanguageCtrBase. Recursion then continues into all children, including a spread's
        /// own child controls.
        /// </summary>
        public static void ChangeLanguageCtr(Control ctr, LanguageEnum priorLanguage, LanguageEnum selectedLanguage)
        {
            if (ctr is FpSpread)
                ChangeLanguageSpread(ctr as FpSpread, priorLanguage, selectedLanguage);
            else
                ctr.ChangeLanguageCtrBase(priorLanguage, selectedLanguage);
            if (ctr.Controls.Count > 0)
            {
                foreach (var childCtr in ctr.Controls)
                {
                    ChangeLanguageCtr(childCtr as Control, priorLanguage, selectedLanguage);
                }
            }
        }
        /// <summary>
        /// This overload always translates from English, so choosing English does nothing;
        /// switching back to English needs the three-argument overload.
        /// </summary>
        public static void ChangeLanguageCtr(Control ctr, LanguageEnum selectedLanguage)
        {
            if(selectedLanguage != LanguageEnum.English)
                ChangeLanguageCtr(ctr, LanguageEnum.English, selectedLanguage);
        }
        /// <summary>
        /// The form-level base call handles the form itself. Spreads anywhere below are then
        /// translated by the private walker, and the form is invalidated, refreshed and updated so
        /// the new text is painted at once.
        /// </summary>
        public static void ChangeLanguageForm(Form form, LanguageEnum priorLanguage, LanguageEnum selectedLanguage)
        {
            form.ChangeLanguageFormBase(priorLanguage, selectedLanguage);
            foreach (var ctr in form.Controls)
            {
                ChangeLanguageSpread(ctr as Control, priorLanguage, selectedLanguage);
            }

            form.Invalidate();
            form.Refresh();
            form.Update();
        }

        /// <summary>
        /// Translates only spreads; other controls are merely searched for spreads among their
        /// children.
        /// </summary>
        private static void ChangeLanguageSpread(Control ctr, LanguageEnum priorLanguage, LanguageEnum selectedLanguage)
        {
            if (ctr is FpSpread)
                ChangeLanguageSpread(ctr as FpSpread, priorLanguage, selectedLanguage);
            if (ctr.Controls.Count > 0)
            {
                foreach (var childCtr in ctr.Controls)
                {
                    ChangeLanguageSpread(childCtr as Control, priorLanguage, selectedLanguage);
                }
            }
        }
        /// <summary>
        /// Always translates from English, so a request for English leaves the form unchanged.
        /// </summary>
        public static void ChangeLanguageForm(Form form, LanguageEnum selectedLanguage)
        {
            if (selectedLanguage != LanguageEnum.English)
                ChangeLanguageForm(form, LanguageEnum.English, selectedLanguage);
        }
        /// <summary>
        /// Translates column header texts, button captions and cell values in place. Header and
        /// cell texts are written back only when translation changed them. Bold cells pass true as
        /// the last argument of TranslateTextSpread and plain cells pass false.
        /// </summary>
        public static void ChangeLanguageSheetView(SheetView sv, LanguageEnum priorLanguage, LanguageEnum selectedLanguage)
        {
            //Header
            for (int r = 0; r < sv.ColumnHeader.RowCount; r++)
            {
                for (int c = 0; c < sv.ColumnHeader.Columns.Count; c++)
                {
                    if (sv.ColumnHeader.Cells[r, c].Value != null)
                    {
                        var oriText = sv.ColumnHeader.Cells[r, c].Value.ToString();
                        if(oriText != "")
                        {
                            var newText = oriText.TranslateTextSpread((int)priorLanguage, (int)selectedLanguage, false);
                            if (oriText != newText)
                                sv.ColumnHeader.Cells[r, c].Value = newText;
                        }
                    }
                }
            }
            //Cell
            for (int r = 0; r < sv.RowCount; r++)
            {
                for (int c = 0; c < sv.ColumnCount; c++)
                {
                    var cell = sv.Cells[r, c];
                    if(cell.CellType is ButtonCellType)
                    {
                        var btn = cell.CellType as ButtonCellType;
                        var oriText = btn.Text;
                        // Button captions are reassigned on every pass, without the unchanged-text
                        // check used for values.
                        btn.Text = oriText.TranslateTextSpread((int)priorLanguage, (int)selectedLanguage, false);
                    }    
                    if (sv.Cells[r, c].Value != null)
                    {
                        var oriText = sv.Cells[r, c].Value.ToString();
                        if (oriText != "")
                        {
                            string newText = "";
                            // Boldness is read from the cell's style info and decides which
                            // translation flag is passed.
                            if (sv.GetStyleInfo(r, c).Font.Bold)
                            {
                                newText = oriText.TranslateTextSpread((int)priorLanguage, (int)selectedLanguage , true);
                            }
                            else
                            {
                                newText = oriText.TranslateTextSpread((int)priorLanguage, (int)selectedLanguage , false);
                            }
                            if (oriText != newText)
                                sv.Cells[r, c].Value = newText;
                        }
                    }
                }
            }
        }
        public static void ChangeLanguageSheetView(SheetView sv, LanguageEnum selectedLanguage)
        {
            if(selectedLanguage != LanguageEnum.English)
                ChangeLanguageSheetView(sv, LanguageEnum.English, selectedLanguage);
        }
        /// <summary>
        /// Only visible sheets are translated, then the spread is invalidated and refreshed.
        /// </summary>
        public static void ChangeLanguageSpread(FpSpread spread,
            LanguageEnum priorLanguage, LanguageEnum selectedLanguage)
        {
            for (int i = 0; i < spread.Sheets.Count; i++)
            {
                var sv = spread.Sheets[i];
                if(sv.Visible)
                    ChangeLanguageSheetView(sv, priorLanguage, selectedLanguage);
            }
            spread.Invalidate();
            spread.Refresh();

        }
        /// <summary>
        /// Translates from English, so selecting English returns without changes.
        /// </summary>
        public static void ChangeLanguageSpread(FpSpread spread,
            LanguageEnum selectedLanguage)
        {
            if(selectedLanguage != LanguageEnum.English)
                ChangeLanguageSpread(spread, LanguageEnum.English, selectedLanguage);

        }
        #endregion
        #region Search Dialog
        /// <summary>
        /// Shows a modal, top-most search dialog. The dialog and its SearchControl are created on
        /// first use and reused while the caller keeps the references. The dialog is sized to the
        /// control plus 45 px of height, so a 400×200 control gives 400×245. A reused dialog keeps
        /// searching the sheet it was built with.
        /// </summary>
        public static void ShowSearchDialog(SheetView sv, ref EmptyDialog searchDialog, ref SearchControl sc)
        {
            if(searchDialog == null)
            {
                sc = new SearchControl();
                sc.Reload(sv);
                searchDialog = new EmptyDialog();
                searchDialog.Text = "Search";
                searchDialog.WindowState = FormWindowState.Normal;
                searchDialog.MaximizeBox = false;
                searchDialog.showFormClosing = false;
                searchDialog.Size = new Size(sc.Width, sc.Height + 45);
                sc.Dock = DockStyle.Fill;
                searchDialog.Controls.Add(sc);
                searchDialog.TopMost = true;
            }
           
            var dialogResult = searchDialog.ShowDialog();
            // Runs after the modal dialog has closed, selecting the search text for the next
            // opening.
            sc.txtSearch.SelectAll();
            // A Cancel result drops the dialog reference, so the next call builds a new dialog and
            // reloads the given sheet.
            if (dialogResult == DialogResult.Cancel)
                searchDialog = null;
        }
        #endregion

        #region DataManagement
        /// <summary>
        /// Verify that any Important Index has been left Blank
        /// </summary>
        /// <param name="inputDic"></param>
        /// <param name="tagList"></param>
        /// <param name="cbTagList"></param>
        /// <returns></returns>
        public static bool VerifyInput(Dictionary<string, object> inputDic, List<string> tagList, List<string> cbTagList)
        {
            // Fails when any required tag is missing, null or empty.
            foreach (var tag in tagList)
            {
                if (inputDic.ContainsKey(tag))
                {
                    if (inputDic[tag] == null)
                        return false;
                    if (inputDic[tag].ToString() == "")
                        return false;
                }
                else
                    return false;
            }
            // Combo tags are optional: a missing key passes, but a value that is null, empty or
            // '-1' (the blank entry's value) fails.
            foreach (var tag in cbTagList)
            {
                if (inputDic.ContainsKey(tag))
                {
                    if (inputDic[tag] == null)
                        return false;
                    string stVal = inputDic[tag].ToString();
                    if (stVal == "" || stVal == "-1")
                        return false;
                }
            }
            return true;
        }
        #endregion

    }
}
