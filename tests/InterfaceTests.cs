/*
 * xUnit facts exercise the static Interface helpers against real WinForms, Syncfusion and FarPoint
 * Spread controls, placed on a shown form so that handles, layout and data binding exist.
 * Interface finds controls by their Tag string, so each test tags its controls with the keys the
 * helpers read and write. The private helpers build tagged controls, CBData lists, standalone
 * spread cells and a template sheet. BoundForm and Template serve the binding tests:
 * InitializeControl turns the template rows into value, action, min and max maps, and later calls
 * such as AssignMinMaxValue, AssignActionValue, AssignChanges and AssignValue take those maps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DataShared;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using InterfaceShared.Controls;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.WinForms.Controls;
using Syncfusion.WinForms.ListView;
using Xunit;

namespace InterfaceShared.Tests
{
    public class InterfaceTests
    {
        /// <summary>
        /// Adds the controls to a new form, shows it and pumps pending messages with DoEvents, so
        /// handles and binding contexts exist before any assertion; the caller owns the form and
        /// disposes it with using.
        /// </summary>
        private static Form Shown(params Control[] controls)
        {
            var form = new Form();
            form.Controls.AddRange(controls);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Sets Tag and returns the same control, so a control can be created and keyed in one
        /// expression; the Tag is what the Interface lookups match on.
        /// </summary>
        private static T Tagged<T>(T ctr, object tag) where T : Control
        {
            ctr.Tag = tag;
            return ctr;
        }

        /// <summary>
        /// Looks a tagged control up below ctr and casts it; a control of another type throws
        /// InvalidCastException.
        /// </summary>
        private static T Get<T>(Control ctr, string tag) where T : Control => (T)Interface.GetControl(ctr, tag);

        private static List<T> ListOf<T>(params T[] items) => items.ToList();

        /// <summary>
        /// Reads the arguments as display/value pairs, e.g. ("Low","1","High","2") gives Low→1 and
        /// High→2; an odd trailing argument is dropped by the integer division.
        /// </summary>
        private static List<CBData> CBDataList(params string[] displayValue) =>
            Enumerable.Range(0, displayValue.Length / 2).Select(i => new CBData(displayValue[2 * i], displayValue[2 * i + 1])).ToList();

        /// <summary>
        /// Renders the items as "Display=Value" joined by commas, e.g. "Low=1,High=2"; every item
        /// must be a CBData or Cast throws.
        /// </summary>
        private static string Texts(ComboBox cb) =>
            string.Join(",", cb.Items.Cast<CBData>().Select(d => d.Display + "=" + d.Value));

        /// <summary>
        /// Each call creates its own sheet, so cells made here share no state; a null type is
        /// assigned as given.
        /// </summary>
        private static Cell NewCell(object value, ICellType type = null)
        {
            var cell = new SheetView("s").Cells[0, 0];
            cell.Value = value;
            cell.CellType = type;
            return cell;
        }

        /// <summary>
        /// Items carry a "(n) " prefix and ItemData holds the values; the tests expect Interface to
        /// display "Low"/"High" bound to "1"/"2".
        /// </summary>
        private static ComboBoxCellType Combo() =>
            new ComboBoxCellType { Items = new[] { "(1) Low", "(2) High" }, ItemData = new[] { "1", "2" } };

        /// <summary>
        /// Nonzero time parts let the assertions tell the full timestamp apart from Day.Date.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2024, 5, 6, 7, 8, 9);

        // Header row 0; rows 3..10 lie between START (row 2) and END (row 11); the "out" rows outside.
        private static SheetView Template()
        {
            // Header tags give each column its role; column 1 ("Values") is the cell that
            // Interface binds, and the other columns feed it.
            var sv = new SheetView("tpl") { RowCount = 13, ColumnCount = 8 };
            string[] header = { "Tag", "Values", "Name", "Unit", "Default", "Action", "Min", "Max" };
            for (int c = 0; c < 8; c++)
                sv.Cells[0, c].Tag = header[c];
            // START and END are cell Tags in different columns, not values; the rows tagged "out"
            // lie outside them and must stay unbound, which BoundForm's "keep" box checks.
            sv.Cells[2, 3].Tag = "START";
            sv.Cells[11, 2].Tag = "END";
            Row(sv, 1, "out", null, "x");
            // Default "2" selects High, the Name column feeds the lvl_name label, and LOCK(1) is
            // expected to lock the row and select value 1 (index 0) once the actions run.
            Row(sv, 3, "lvl", Combo(), "2", "Level", null, "LOCK(1)");
            // The Min/Max columns (1..50) are narrower than the cell type's 0..100, and the test
            // expects the box to take 1..50; FILL(42) is expected to set 42 and leave the row
            // unlocked.
            Row(sv, 4, "num", new NumberCellType { MinimumValue = 0, MaximumValue = 100 }, 7, null, "mm", "FILL(42)", 1, 50);
            Row(sv, 5, "txt", null, "dflt");
            // A formula cell: the test expects "computed" to win over the default "dflt" and the
            // txt box to stay empty, and later edits to the box leave the cell unchanged.
            sv.Cells[5, 1].Formula = "=B4";
            sv.Cells[5, 1].Value = "computed";
            // The user format and date range are expected to be copied onto the bound
            // DateTimePicker.
            var dtt = new DateTimeCellType
            {
                DateTimeFormat = DateTimeFormat.UserDefined, UserDefinedFormat = "yyyy/MM/dd",
                MinimumDate = new DateTime(2020, 1, 1), MaximumDate = new DateTime(2030, 12, 31)
            };
            Row(sv, 6, "day", dtt, Day);
            // Default "1" checks the box and is stored as true; LOCK//UNLOCK runs both steps in
            // order, so the row ends unlocked and enabled.
            Row(sv, 7, "flag", null, "1", null, null, "LOCK//UNLOCK");
            // Bound to a ToolStripCheckBox inside the ToolStripEx; the text "true" is stored as
            // the boolean true.
            Row(sv, 8, "tsc", null, "true");
            Row(sv, 9, "tcb", Combo(), "1");
            // Two decimals with a comma separator: the double box is expected to show "2,50" while
            // ExtractValue still returns 2.5.
            var comma = new NumberCellType { DecimalPlaces = 2, DecimalSeparator = "," };
            Row(sv, 10, "dbl", comma, 2.5);
            sv.Cells[10, 4].CellType = comma;
            Row(sv, 12, "out", null, "x");
            return sv;
        }

        /// <summary>
        /// Writes one row in header order: tag, an empty Values cell, name, unit, default, action,
        /// min, max; only the Values cell gets a cell type.
        /// </summary>
        private static void Row(SheetView sv, int r, string tag, ICellType type, object dflt, string name = null,
            string unit = null, string action = null, object min = null, object max = null)
        {
            object[] values = { tag, null, name, unit, dflt, action, min, max };
            for (int c = 0; c < 8; c++)
                sv.Cells[r, c].Value = values[c];
            sv.Cells[r, 1].CellType = type;
        }

        /// <summary>
        /// Labels tagged "&lt;tag&gt;_name" and "&lt;tag&gt;_unit" receive the Name and Unit
        /// columns. The tool strip items are not Controls, so they are reached through their
        /// ToolStripEx. The "out" box holds "keep" to show that rows outside START..END are not
        /// applied.
        /// </summary>
        private static Form BoundForm()
        {
            var tse = new ToolStripEx();
            tse.Items.Add(new ToolStripCheckBox { Tag = "tsc" });
            tse.Items.Add(new ToolStripComboBox { Tag = "tcb" });
            return Shown(Tagged(new DoubleTextBox(), "dbl"), Tagged(new ComboBox(), "lvl"), Tagged(new Label(), "lvl_name"), Tagged(new IntegerTextBox(), "num"),
                Tagged(new Label(), "num_unit"), Tagged(new TextBox(), "txt"), Tagged(new DateTimePicker { ShowCheckBox = true }, "day"),
                Tagged(new CheckBox(), "flag"), Tagged(new TextBox { Text = "keep" }, "out"), tse);
        }

        /// <summary>
        /// Row helpers act on RowStyles and on the controls in the given row indexes; an optional
        /// trailing argument limits the change to one column.
        /// </summary>
        [Fact]
        public void TablePanelRowsAreHiddenDeletedEnabledCheckedShownAndSwapped()
        {
            // Four absolute rows of height 20 with a check box in each cell; the panel does not
            // overflow, so its padding of 5 must survive hideHorizontalScrollBar.
            var tlp = new TableLayoutPanel { ColumnCount = 2, RowCount = 4, Padding = new Padding(5) };
            // A 300-wide button in a 100-wide auto-scroll panel overflows, and
            // hideHorizontalScrollBar is expected to set its right padding to twice the vertical
            // scroll bar width.
            var wide = new TableLayoutPanel { AutoScroll = true, Width = 100 };
            wide.Controls.Add(new Button { Width = 300 });
            var cells = new CheckBox[4, 2];
            for (int r = 0; r < 4; r++)
            {
                tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, 20));
                for (int c = 0; c < 2; c++)
                    tlp.Controls.Add(cells[r, c] = new CheckBox(), c, r);
            }
            // Joins the row heights into one string, so a whole layout state compares in one
            // assertion.
            Func<string> heights = () => string.Join(",", tlp.RowStyles.Cast<RowStyle>().Select(s => s.Height));
            using (Shown(tlp, wide))
            {
                Interface.hideHorizontalScrollBar(tlp);
                Interface.hideHorizontalScrollBar(wide);
                Assert.Equal(5, tlp.Padding.Right);
                Assert.Equal(2 * SystemInformation.VerticalScrollBarWidth, wide.Padding.Right);
                // hideRows reports 40 (2 × 20) for rows 1 and 2 and zeroes them; deleteRows
                // reports 20 for row 3, zeroes it and disposes its controls, leaving 6 of the 8.
                Interface.hideRows(ListOf(1, 2), tlp, out float hidden);
                Interface.deleteRows(ListOf(3), tlp, out float deleted);
                Assert.Equal("40,20|20,0,0,0", hidden + "," + deleted + "|" + heights());
                Assert.True(cells[3, 0].IsDisposed && cells[3, 1].IsDisposed && !cells[1, 0].IsDisposed);
                Assert.Equal(6, tlp.Controls.Count);

                // Disables rows 0 and 1, then re-enables only column 0 of row 0; checking row 1
                // sets both of its cells, while the column argument checks only cell [0,0].
                Interface.enableTableControl(ListOf(0, 1), tlp, false);
                Interface.enableTableControl(ListOf(0), tlp, true, 0);
                Interface.checkTableControl(ListOf(1), tlp, true);
                Interface.checkTableControl(ListOf(0), tlp, true, 0);
                var top = new[] { cells[0, 0], cells[0, 1], cells[1, 0], cells[1, 1] };
                Assert.Equal(new[] { true, false, false, false }, top.Select(c => c.Enabled));
                Assert.Equal(new[] { true, false, true, true }, top.Select(c => c.Checked));

                // With true the listed rows get height 30 and the rest are hidden (0); with false
                // the listed rows are hidden and every other row, the deleted row 3 included, gets
                // 25.
                Interface.visibleTableControl(ListOf(0), tlp, 30, true);
                Assert.Equal("30,0,0,0", heights());
                Assert.True(cells[0, 1].Visible && !cells[2, 0].Visible);
                Interface.visibleTableControl(ListOf(0), tlp, 25, false);
                Assert.Equal("0,25,25,25", heights());
                Assert.True(!cells[0, 1].Visible && cells[2, 0].Visible);
                // Sets row 0 to 15 and is expected to make its controls visible again, after the
                // previous call hid them.
                Interface.adjustRowHeightTableControl(ListOf(0), tlp, 15);
                Assert.Equal("15,25,25,25", heights());
                Assert.True(cells[0, 0].Visible);

                // TableLayoutPanelCellPosition is (column, row): cell [0,0] moves to column 1, row
                // 2, and cell [2,1] moves to the origin.
                Interface.SwapPosition(tlp, cells[0, 0], cells[2, 1]);
                Assert.Equal(new TableLayoutPanelCellPosition(1, 2), tlp.GetCellPosition(cells[0, 0]));
                Assert.Equal(new TableLayoutPanelCellPosition(0, 0), tlp.GetCellPosition(cells[2, 1]));
            }
        }

        [Fact]
        public void ControlsAreSizedStyledGatheredAndCleared()
        {
            var cb = new ComboBox();
            cb.Items.AddRange(new object[] { "a much longer entry", "a" });
            var cba = new ComboBoxAdv();
            cba.Items.AddRange(new object[] { "wide entry of the adv box", "b" });
            Button b0 = new Button(), b1 = new Button(), b2 = new Button(), b3 = new Button();
            var inner = new Panel();
            inner.Controls.AddRange(new Control[] { b2, b3, new Label() });
            var outer = new Panel();
            outer.Controls.AddRange(new Control[] { b1, inner });
            using (var sf = new SfForm())
            using (Shown(cb, cba, outer))
            {
                // The expected drop-down width is the widest item's text width plus one vertical
                // scroll bar width, for both the ComboBox and the ComboBoxAdv.
                int bar = SystemInformation.VerticalScrollBarWidth;
                Assert.Equal(TextRenderer.MeasureText("a much longer entry", cb.Font).Width + bar, Interface.DropDownWidth(cb));
                Assert.Equal(TextRenderer.MeasureText("wide entry of the adv box", cba.Font).Width + bar, Interface.DropDownWidth(cba));

                // Colors are compared through ToArgb because Color equality also compares names,
                // and FromArgb colors carry no name.
                Interface.UpdateForm(sf);
                var title = sf.Style.TitleBar;
                Assert.Equal(50, title.Height);
                Assert.Equal(System.Drawing.Color.FromArgb(0, 126, 168).ToArgb(), title.BackColor.ToArgb());
                Assert.Equal(System.Drawing.Color.White, title.ForeColor);
                Assert.Equal(System.Drawing.Color.SkyBlue, sf.Style.Border.Color);

                // getBtnList appends to the list it is given (b0 stays first), walks nested panels
                // in control order and skips the label; AssignButtonClick then wires one handler
                // to each button.
                var list = ListOf(b0);
                Interface.getBtnList(outer, ref list);
                Assert.Equal(new[] { b0, b1, b2, b3 }, list);
                int clicks = 0;
                Interface.AssignButtonClick(list, (s, e) => clicks++);
                b1.PerformClick();
                b3.PerformClick();
                Assert.Equal(2, clicks);

                // RemoveControls disposes inner's children; ClearControls empties outer's
                // collection but leaves b1 undisposed.
                Interface.RemoveControls(inner);
                Assert.True(b2.IsDisposed && b3.IsDisposed);
                Interface.ClearControls(outer);
                Assert.Empty(outer.Controls);
                Assert.False(b1.IsDisposed);
            }
        }

        [Fact]
        public void TaggedControlsAreReadByUpdateInfoAndExtractValue()
        {
            var cb = Tagged(new ComboBox(), "cb");
            var dsc = Tagged(new DateSelectionControl(), "dsc");
            var tse = new ToolStripEx();
            tse.Items.Add(new ToolStripCheckBox { Tag = "tsc", Checked = true });
            var panel = new UserControl();
            panel.Controls.Add(Tagged(new TextBox { Text = " txt " }, "tb"));
            using (var f = Shown(panel, Tagged(new Label { Text = " lbl " }, "lbl"), Tagged(new CheckBox { Checked = true }, "chk"),
                Tagged(new RadioButton(), "rb"), cb, Tagged(new DateTimePicker { Value = Day }, "dtp"), Tagged(new NumericUpDownExt { Value = 5 }, "nud"),
                Tagged(new IntegerTextBox { Text = "12" }, "itb"), Tagged(new DoubleTextBox { Text = "2.5" }, "dbl"), dsc, tse))
            {
                // The DataSource is set after the form is shown, so the binding takes effect;
                // index 1 carries the value "2".
                cb.DataSource = CBDataList("Low", "1", "High", "2");
                cb.SelectedIndex = 1;
                dsc.Reload(Day.Date);
                // updateInfo gives strings: text trimmed, check and radio state as "1"/"0", the
                // combo's selected value, the date as "yyyy-MM-dd HH:mm:ss", and numbers as text;
                // the box inside the UserControl shows that nested controls are read.
                var info = new Dictionary<string, string>();
                Interface.updateInfo(f, ref info);
                Assert.Equal("txt|lbl|1|0|2|2024-05-06 07:08:09|5|12",
                    string.Join("|", new[] { "tb", "lbl", "chk", "rb", "cb", "dtp", "nud", "itb" }.Select(k => info[k])));

                // ExtractValue gives typed values: untrimmed text, long, double, decimal, the
                // selection control's date and "1" for the checked tool strip item, and labels are
                // left out; the overload without ref returns strings.
                var dic = new Dictionary<string, object>();
                Interface.ExtractValue(f, ref dic);
                Assert.Equal(new object[] { " txt ", "2", "1", "0", Day, 12L, 2.5, 5m, Day.Date, "1" },
                    new[] { "tb", "cb", "chk", "rb", "dtp", "itb", "dbl", "nud", "dsc", "tsc" }.Select(k => dic[k]));
                Assert.False(dic.ContainsKey("lbl"));
                var texts = Interface.ExtractValue(f);
                Assert.Equal("12|1", texts["itb"] + "|" + texts["tsc"]);
            }
        }

        [Fact]
        public void CheckedChkBoxesPickTheExtractedValues()
        {
            var chkA = Tagged(new CheckBox(), "chk_a");
            var chkD = Tagged(new CheckBox(), "chk_d");
            var other = Tagged(new CheckBox(), "x_e");
            // One box's tag names two keys separated by a comma, and "x_e" lacks the chk_ prefix,
            // so it should be ignored.
            var boxes = new Control[] { chkA, Tagged(new CheckBox(), "chk_b,chk_c"), chkD, other };
            var texts = "abcd".Select(c => (Control)Tagged(new TextBox { Text = c + "!" }, c.ToString()));
            using (var f = Shown(boxes.Concat(texts).ToArray()))
            {
                // With these arguments, boxes tagged with the chk_ prefix are expected to become
                // checked and disabled, while "x_e" keeps its state.
                Interface.CustomizeCheckBoxControl(f, false, true);
                Assert.True(chkA.Checked && !chkA.Enabled && !other.Checked && other.Enabled);
                // Unchecking chk_d removes "d"; the keys come from the tags of checked boxes with
                // the prefix removed and comma tags split.
                chkD.Checked = false;
                var names = new List<string>();
                Interface.getCheckBoxControl(f, ref names);
                Assert.Equal(new[] { "a", "b", "c" }, names);
                // Returns the text of the boxes tagged with those keys; the pairs are sorted
                // because the dictionary order is not asserted.
                var picked = Interface.ExtractValueChkBox(f);
                Assert.Equal("a=a!,b=b!,c=c!", string.Join(",", picked.OrderBy(p => p.Key).Select(p => p.Key + "=" + p.Value)));
            }
        }

        [Fact]
        public void ObjectMapsAreWrittenIntoControlsAndCells()
        {
            var cb = Tagged(new ComboBox(), "cb");
            var tb = Tagged(new TextBox { Text = "old" }, "tb");
            var dtp = Tagged(new DateTimePicker { ShowCheckBox = true }, "dtp");
            var chk = Tagged(new CheckBox(), "chk");
            var dsc = Tagged(new DateSelectionControl(), "dsc");
            var cells = new Dictionary<string, Cell>
            {
                ["cb"] = NewCell("1", Combo()), ["tb"] = NewCell("x"), ["dtp"] = NewCell(null, new DateTimeCellType())
            };
            using (var f = Shown(cb, tb, dtp, chk, dsc))
            {
                cb.DataSource = CBDataList("Low", "1", "High", "2");
                dsc.Reload(Day.Date);
                int changes = 0;
                // Only cb and tb get the handler, and AssignValue changes both (a new index, "old"
                // cleared), so exactly 2 change events are counted.
                Interface.AssignControlChange(f, ListOf("cb", "tb"), (s, e) => changes++);
                // "2" selects High and is written to the cb cell; null clears both the text box
                // and its cell; a date checks the picker and sets its value and cell.
                Interface.AssignValue(f, new Dictionary<string, object> { ["cb"] = "2", ["tb"] = null, ["dtp"] = Day }, cells);
                Assert.Equal(1, cb.SelectedIndex);
                Assert.Equal("2||" + Day, cells["cb"].Value + "|" + tb.Text + cells["tb"].Value + "|" + cells["dtp"].Value);
                Assert.True(dtp.Checked && dtp.Value == Day);
                Assert.Equal(2, changes);

                // An unknown value "9" leaves the selection and the cell as they were; null
                // unchecks the picker, nulls its cell and clears the date selection control.
                Interface.AssignValue(f, new Dictionary<string, object> { ["cb"] = "9", ["dtp"] = null, ["dsc"] = null }, cells);
                Assert.Equal(1, cb.SelectedIndex);
                Assert.Equal("2", cells["cb"].Value);
                Assert.False(dtp.Checked);
                Assert.Null(cells["dtp"].Value);
                Assert.Null(dsc.Value);

                // AssignControl writes controls without any cell map; "1" checks a check box.
                Interface.AssignControl(f, new Dictionary<string, object> { ["tb"] = "new", ["chk"] = "1" });
                Assert.True(tb.Text == "new" && chk.Checked);
            }
        }

        [Fact]
        public void LookupEmptyCheckAndInputValidationRules()
        {
            // null and "" entries are dropped, but 0 is kept.
            var filtered = Interface.FilterDic(new Dictionary<string, object> { ["a"] = null, ["b"] = "", ["c"] = 0, ["d"] = "x" });
            Assert.Equal(new[] { "c", "d" }, filtered.Keys.OrderBy(k => k));

            // The tag " x " is padded; the lookup "x " is expected to find this nested box before
            // the later top-level box tagged "x", so tags compare trimmed and the earlier panel is
            // searched first.
            var inner = Tagged(new TextBox { Text = " " }, " x ");
            var panel = new Panel();
            panel.Controls.Add(inner);
            var root = new Panel();
            root.Controls.AddRange(new Control[] { new TextBox(), panel, Tagged(new TextBox { Text = "t" }, "x") });
            Assert.Same(inner, Interface.GetControl(root, "x "));
            Assert.Null(Interface.GetControl(root, "y"));
            // A whitespace-only tagged box counts as empty; the untagged empty box does not make
            // the result true once inner has text.
            Assert.True(Interface.CheckEmptyTextBox(root));
            inner.Text = " a ";
            Assert.False(Interface.CheckEmptyTextBox(root));

            // The first list names required keys (present, not null, not ""), the second names
            // selections that must not be "-1"; a missing selection key passes, a missing required
            // key fails.
            var input = new Dictionary<string, object> { ["a"] = "1", ["n"] = null, ["e"] = "", ["cb"] = "-1", ["ok"] = "2" };
            Assert.True(Interface.VerifyInput(input, ListOf("a"), ListOf("ok", "missing")));
            Assert.False(Interface.VerifyInput(input, ListOf("missing"), ListOf<string>()));
            Assert.False(Interface.VerifyInput(input, ListOf("n"), ListOf<string>()));
            Assert.False(Interface.VerifyInput(input, ListOf("e"), ListOf<string>()));
            Assert.False(Interface.VerifyInput(input, ListOf("a"), ListOf("cb")));

            // "abc" and "-1" both give err_noselect; a valid index gives "" and is returned
            // through the out overload.
            var sel = new Dictionary<string, string> { ["x"] = "abc", ["m"] = "-1", ["s"] = "2" };
            Assert.All(new[] { "x", "m" }, k => Assert.Equal("err_noselect", Interface.checkSelection(sel, k)));
            Assert.Equal("", Interface.checkSelection(sel, "s", out int idx));
            Assert.Equal(2, idx);
        }

        [Fact]
        public void TemplateSheetBindsControlsAndTakesEditsBack()
        {
            var sv = Template();
            using (var f = BoundForm())
            {
                // The action map has one key per bound row, in sheet order, whether or not the row
                // has an action; the rows tagged "out" are absent.
                Interface.InitializeControl(f, sv, out var value, out var action, out var min, out var max);
                Interface.AssignMinMaxValue(f, value, min, max);
                var cb = Get<ComboBox>(f, "lvl");
                var itb = Get<IntegerTextBox>(f, "num");
                var dtp = Get<DateTimePicker>(f, "day");
                var tsc = (ToolStripCheckBox)f.Controls.OfType<ToolStripEx>().First().Items[0];
                Assert.Equal(new[] { "lvl", "num", "txt", "day", "flag", "tsc", "tcb", "dbl" }, action.Keys);
                var tcb = (ToolStripComboBox)f.Controls.OfType<ToolStripEx>().First().Items[1];
                // The tool strip combo gets the stripped labels, and default "1" shows "Low".
                Assert.Equal("Low=1,High=2|Low", Texts(tcb.ComboBox) + "|" + tcb.Text);
                var extracted = new Dictionary<string, object>();
                Interface.ExtractValue(f, ref extracted);
                Assert.Equal("2,50|2.5", Get<DoubleTextBox>(f, "dbl").Text + "|" + extracted["dbl"]);
                Assert.Equal("Low=1,High=2|High|Level|mm|7|1..50|", Texts(cb) + "|" + cb.Text + "|" + Get<Label>(f, "lvl_name").Text + "|"
                    + Get<Label>(f, "num_unit").Text + "|" + itb.Text + "|" + itb.MinValue + ".." + itb.MaxValue + "|" + Get<TextBox>(f, "txt").Text);
                Assert.True(dtp.Format == DateTimePickerFormat.Custom && dtp.CustomFormat == "yyyy/MM/dd" && dtp.Checked && dtp.Value == Day);
                Assert.Equal(new DateTime(2020, 1, 1), dtp.MinDate);
                Assert.Equal(new DateTime(2030, 12, 31), dtp.MaxDate);
                Assert.True(Get<CheckBox>(f, "flag").Checked && tsc.Checked);
                Assert.Equal("keep", Get<TextBox>(f, "out").Text);
                // Rows 1 and 2 stay null; defaults are copied into the Values cells, numbers as
                // text ("7") and "1"/"true" as booleans; the formula row keeps "computed".
                Assert.Equal(new object[] { null, null, "2", "7", "computed", Day, true, true },
                    Enumerable.Range(1, 8).Select(r => sv.Cells[r, 1].Value));

                cb.SelectedIndex = 0;
                itb.Text = "9";
                Get<TextBox>(f, "txt").Text = "typed";
                dtp.Value = new DateTime(2025, 1, 2);
                Get<CheckBox>(f, "flag").Checked = false;
                tsc.Checked = false;
                // AssignChanges writes the edits back: the combo's value "1", the integer 9, the
                // date and false for the flags, while the formula row stays "computed"; the object
                // overload takes the single tool strip item.
                Interface.AssignChanges(f, value);
                Interface.AssignChanges((object)tsc, value);
                Assert.Equal(new object[] { "1", 9, "computed", new DateTime(2025, 1, 2), false, false },
                    Enumerable.Range(3, 6).Select(r => sv.Cells[r, 1].Value));
                cb.SelectedIndex = 1;
                // This overload stores the num box as the text "9", unlike the integer 9 that
                // AssignChanges stored.
                Interface.AssignValue(f, value);
                Assert.Equal(new object[] { "2", "9" }, new[] { value["lvl"].Value, value["num"].Value });
            }
        }

        [Fact]
        public void TemplateHelpersFillCombosDatesAndFormulaLabels()
        {
            var cell = NewCell("2", Combo());
            var cb = new ComboBox();
            var sf = new SfComboBox();
            var dtp = new DateTimePicker();
            var dsc = new DateSelectionControl();
            var formulaLabel = Tagged(new Label(), "f");
            var plainLabel = Tagged(new Label { Text = "plain" }, "p");
            using (var f = Shown(cb, sf, dtp, dsc, formulaLabel, plainLabel))
            {
                // The "(n) " prefixes are removed from the display, ItemData becomes the values,
                // "2" selects index 1, and the cell type's own Items are rewritten to the stripped
                // labels.
                Interface.AssignComboBox(cb, cell);
                var bound = cb.DataSource;
                Assert.Equal("Low=1,High=2|1|Low,High",
                    Texts(cb) + "|" + cb.SelectedIndex + "|" + string.Join(",", ((ComboBoxCellType)cell.CellType).Items));
                // Applying the same cell again is expected to keep the same DataSource object.
                Interface.AssignComboBox(cb, cell);
                Assert.Same(bound, cb.DataSource);
                Interface.InitializeSfComboBox(sf, cell);
                Assert.Equal("High", ((List<CBData>)sf.DataSource)[1].Display);

                // LongDate, ShortDateWithTime and TimeOnly map to the picker formats Long, Short
                // and Time.
                var formats = new[] { DateTimeFormat.LongDate, DateTimeFormat.ShortDateWithTime, DateTimeFormat.TimeOnly };
                Assert.Equal("Long,Short,Time", string.Join(",", formats.Select(fmt =>
                {
                    Interface.InitializeDateTime(dtp, new DateTimeCellType { DateTimeFormat = fmt });
                    return dtp.Format;
                })));
                DateTime min = new DateTime(2001, 1, 1), max = new DateTime(2002, 1, 1);
                var dtt = new DateTimeCellType
                {
                    DateTimeFormat = DateTimeFormat.UserDefined, UserDefinedFormat = "dd.MM.yyyy", MinimumDate = min, MaximumDate = max
                };
                Interface.InitializeDateTime(dtp, dtt);
                // After dtt sets 2001..2002, neither a later maximum (2005) nor a minimum past the
                // current maximum changes the range, so the picker stays at min..max.
                Interface.InitializeDateTime(dtp, new DateTimeCellType { MinimumDate = min, MaximumDate = new DateTime(2005, 1, 1) });
                Interface.InitializeDateTime(dtp, new DateTimeCellType { MinimumDate = max.AddYears(1) });
                Assert.True(dtp.MinDate == min && dtp.MaxDate == max);
                // Reapplying dtt restores the custom format after the calls that used the default
                // format.
                Interface.InitializeDateTime(dtp, dtt);
                Assert.Equal("dd.MM.yyyy", dtp.CustomFormat);

                // Selection is reloaded first; the format and the calendar range come from dtt,
                // and a minimum past the maximum is again ignored.
                dsc.ReloadSelection(false);
                Interface.InitializeDateTimeSelect(dsc, dtt);
                Interface.InitializeDateTimeSelect(dsc, new DateTimeCellType { MinimumDate = max.AddYears(1) });
                Assert.True(dsc.Format == "dd.MM.yyyy" && dsc.sfCalendar.MinDate == min && dsc.sfCalendar.MaxDate == max);

                var nud = new NumericUpDownExt();
                // A nonzero decimal increment (0.5) is used; with 0 the integer increment 2
                // applies.
                Assert.Equal(new[] { 0.5m, 2m }, new[] { 0.5, 0 }.Select(step =>
                {
                    Interface.InitializeNumericUpDownBox(nud, new NumberCellType { SpinDecimalIncrement = step, SpinIntegerIncrement = 2 });
                    return nud.Increment;
                }));

                // The label bound to a formula cell shows the computed 3.5, while the label for a
                // plain cell keeps "plain".
                var formula = NewCell(3.5, new NumberCellType());
                formula.Formula = "=1+2.5";
                Interface.AssignFormulaValue(f, new Dictionary<string, Cell> { ["f"] = formula, ["p"] = NewCell("v") });
                Assert.Equal("3.5|plain", formulaLabel.Text + "|" + plainLabel.Text);
            }
        }

        [Fact]
        public void ActionScriptsRunOnTemplateRows()
        {
            using (var f = BoundForm())
            {
                Interface.InitializeControl(f, Template(), out var value, out var action, out _, out _);
                // The template actions are expected to lock lvl at value 1 (index 0), fill num
                // with 42 stored as the double 42.0, and leave flag unlocked after LOCK//UNLOCK.
                Interface.AssignActionValue(f, action, value);
                var cb = Get<ComboBox>(f, "lvl");
                var itb = Get<IntegerTextBox>(f, "num");
                Assert.True(value["lvl"].Locked && !cb.Enabled && cb.SelectedIndex == 0);
                Assert.True(!value["num"].Locked && itb.Enabled && itb.Text == "42");
                Assert.Equal(42.0, value["num"].Value);
                Assert.True(!value["flag"].Locked && Get<CheckBox>(f, "flag").Enabled);
            }
        }

        [Fact]
        public void ActionScriptsParseAndFillUpdateAndLockInOrder()
        {
            // Steps are split on "//", with spaces around names and parentheses trimmed; a step
            // without an argument gives null, and only the outer parentheses are removed, so "(1)
            // Low" stays whole.
            Assert.Equal(ListOf(Tuple.Create("LOCK", "3"), Tuple.Create("UNLOCK", (string)null)), Interface.getFuncValue("LOCK(3)//UNLOCK"));
            Assert.Equal(ListOf(Tuple.Create("FILL", "(1) Low,*(2) High"), Tuple.Create("LOCK", "3")),
                Interface.getFuncValue(" FILL ((1) Low,*(2) High)// LOCK (3) "));

            var cb = new ComboBox();
            var dtb = new DoubleTextBox();
            var tb = new TextBox { Text = "same" };
            using (Shown(cb, dtb, tb))
            {
                // FILL on a combo cell sets the items, uses 0-based indexes as ItemData and
                // selects the item marked "*" (value 1), with the star dropped from the item text.
                var combo = NewCell(null, new ComboBoxCellType());
                var fill = NewCell("FILL((1) Low,*(2) High)");
                Interface.AssignActionValue(fill, combo);
                var cct = (ComboBoxCellType)combo.CellType;
                Assert.Equal("(1) Low,(2) High|0,1|1", string.Join(",", cct.Items) + "|" + string.Join(",", cct.ItemData) + "|" + combo.Value);
                // With a ComboBox, the same script binds stripped labels to 0 and 1 and selects
                // index 1.
                Interface.AssignActionValue(fill, combo, cb);
                Assert.Equal("Low=0,High=1|1", Texts(cb) + "|" + cb.SelectedIndex);

                var num = NewCell(1.0, new NumberCellType());
                // The later FILL(2.5) sets the value and leaves the cell unlocked and the box
                // enabled; LOCKF(7) both locks and sets 7.
                Interface.AssignActionValue(NewCell("LOCK(3)//FILL(2.5)"), num, dtb);
                Assert.True(Equals(num.Value, 2.5) && !num.Locked && dtb.Text == "2.5" && dtb.Enabled);
                Interface.AssignActionValue(NewCell("LOCKF(7)"), num, dtb);
                Assert.True(num.Locked && !dtb.Enabled && dtb.DoubleValue == 7);

                var txt = NewCell("old");
                // UPDATE changes only the cell, the box keeps "same", FOO is ignored, and the box
                // ends disabled while the cell is unlocked.
                Interface.AssignActionValue(NewCell("LOCK//UPDATE(new text)//FOO(1)"), txt, tb);
                Assert.True(Equals(txt.Value, "new text") && !txt.Locked && tb.Text == "same" && !tb.Enabled);
            }
        }

        [Fact]
        public void ComboListsFromDataKeepTheSelectionAndCheckedItemsRead()
        {
            var table = new DataTable();
            table.Columns.Add("fruit_list");
            // The combo tagged "fruit" reads the column "fruit_list"; "a, b,,c" is split on
            // commas, trimmed, and the empty entry is dropped.
            var row = table.Rows.Add("a, b,,c");
            var fruit = Tagged(new ComboBox(), "fruit");
            var veg = Tagged(new ComboBox(), "veg");
            var cb = new ComboBox();
            var sf = new SfComboBox();
            using (Shown(fruit, veg, cb, sf))
            {
                Interface.InitializeComboBox(row, fruit);
                Assert.Equal("a=a,b=b,c=c", Texts(fruit));
                // With false, a blank first item with value -1 is added; "veg" has no veg_list
                // column, so it gets only that blank item.
                Interface.InitializeComboBox(row, fruit, false);
                Interface.InitializeComboBox(row, veg, false);
                Assert.Equal("=-1,a=a,b=b,c=c|=-1", Texts(fruit) + "|" + Texts(veg));

                // The same list keeps the same DataSource and selection; a new list rebinds, and
                // the selected "z" moves to index 3.
                Interface.InitializeComboBox(cb, ListOf("x", "y", "z"));
                cb.SelectedIndex = 2;
                var bound = cb.DataSource;
                Interface.InitializeComboBox(cb, ListOf("x", "y", "z"));
                Assert.True(bound == cb.DataSource && cb.SelectedIndex == 2);
                Interface.InitializeComboBox(cb, ListOf("w", "x", "y", "z"));
                Assert.Equal("w=w,x=x,y=y,z=z|3", Texts(cb) + "|" + cb.SelectedIndex);

                // Dictionary keys become values and dictionary values become the displayed text;
                // with a reordered dictionary, the selection follows the value, so Blue stays
                // selected.
                var colours = new Dictionary<string, string> { ["1"] = "Red", ["2"] = "Blue" };
                Interface.InitializeComboBox(cb, colours);
                cb.SelectedIndex = 1;
                bound = cb.DataSource;
                Interface.InitializeComboBox(cb, colours);
                Assert.True(bound == cb.DataSource && cb.SelectedIndex == 1);
                Interface.InitializeComboBox(cb, new Dictionary<string, string> { ["3"] = "Green", ["1"] = "Red", ["2"] = "Blue" });
                Assert.Equal("Green=3,Red=1,Blue=2|Blue", Texts(cb) + "|" + cb.Text);
                // With both flags false, a blank -1 item leads and the roles swap: the key is
                // displayed and the text is the value.
                Interface.InitializeComboBox(cb, colours, false, false);
                Assert.Equal("=-1,1=Red,2=Blue", Texts(cb));

                var items = CBDataList("Red", "1", "Green", "2", "Blue", "3");
                sf.DataSource = items;
                sf.CheckedItems.Add(items[0]);
                sf.CheckedItems.Add(items[2]);
                // Checked items come back in list order, and their display texts are joined with
                // commas.
                Assert.Equal(new[] { items[0], items[2] }, Interface.getCheckedItems(sf));
                Assert.Equal("Red,Blue", Interface.GetCheckedDisplay(sf));
            }
        }

        [Fact]
        public void SettingsRestoreTheControlValues()
        {
            var tb = Tagged(new TextBox { Text = "abc" }, "tb");
            var chk = Tagged(new CheckBox { Checked = true }, "chk");
            var cb = Tagged(new ComboBox(), "cb");
            var dtp = Tagged(new DateTimePicker { Value = Day }, "dtp");
            using (var f = Shown(tb, chk, cb, dtp))
            {
                cb.DataSource = CBDataList("Low", "1", "High", "2");
                cb.SelectedIndex = 1;
                var setting = new UserSetting();
                // Values are stored under the section "win"; loading "other" changes nothing, and
                // loading "win" restores the text, check state, index and date.
                Interface.UpdateSetting(f, setting, "win");
                tb.Text = "x";
                chk.Checked = false;
                cb.SelectedIndex = 0;
                dtp.Value = new DateTime(2000, 1, 1);
                Interface.LoadSetting(f, setting, "other");
                Assert.Equal("x|False|0", tb.Text + "|" + chk.Checked + "|" + cb.SelectedIndex);
                Interface.LoadSetting(f, setting, "win");
                Assert.Equal("abc|True|1|" + Day, tb.Text + "|" + chk.Checked + "|" + cb.SelectedIndex + "|" + dtp.Value);
            }
        }
    }
}
