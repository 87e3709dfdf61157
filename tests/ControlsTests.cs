/*
 * Drives the shared WinForms controls as a user would, each test on a real form that is shown and
 * pumped with Application.DoEvents before its controls are touched. User actions with no public
 * entry point, a day click on the calendar and opening a combo's drop-down, are made by invoking
 * the protected OnDateSelected and OnDropDown methods through reflection, and a private label is
 * read the same way. Message boxes go through MessageBoxes.Answer, whose results are compared with
 * the expected message texts. The search test runs its steps from a timer tick, because
 * ShowSearchDialog holds the call open while its dialog is shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using InterfaceHelper.Dialogs;
using InterfaceShared.Controls;
using Syncfusion.Windows.Forms.Tools;
using Xunit;

namespace InterfaceShared.Tests
{
    public class ControlsTests
    {
        /// <summary>
        /// Reaches the protected OnDateSelected and OnDropDown methods and the private lblMaxShow
        /// field.
        /// </summary>
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Showing the form and pumping its messages gives it a live window before the test runs;
        /// the using block disposes the form and every control the test added to it.
        /// </summary>
        private static void OnShownForm(Action<Form> test)
        {
            using (var form = new Form())
            {
                form.Show();
                Application.DoEvents();
                test(form);
            }
        }

        private static T Add<T>(Form form, T control) where T : Control
        {
            form.Controls.Add(control);
            Application.DoEvents();
            return control;
        }

        private static DateTime Date(int year, int month, int day)
        {
            return new DateTime(year, month, day);
        }

        /// <summary>
        /// Sets start, then end, then the month limit, so the limit trims an end lying too far out:
        /// 31 January to 31 March comes back ending 28 February.
        /// </summary>
        private static DateRangeControl Range(Form form, DateTime start, DateTime end)
        {
            var range = Add(form, new DateRangeControl());
            range.sfDateStart.Value = start;
            range.sfDateEnd.Value = end;
            range.SetLimit("Month");
            return range;
        }

        // What a user's click on a day of the drop-down calendar does.
        private static void Pick(DateSelectionControl selection, DateTime day)
        {
            // The SfCalendar stub hosts a MonthCalendar; its protected OnDateSelected raises
            // DateSelected, which the stub turns into a SelectedDate and a Month CellClick, as a
            // mouse click on that day would.
            var calendar = selection.sfCalendar.Controls.OfType<MonthCalendar>().First();
            typeof(MonthCalendar).GetMethod("OnDateSelected", Hidden).Invoke(calendar, new object[] { new DateRangeEventArgs(day, day) });
        }

        private static void DropDown(DateSelectionControl selection)
        {
            // Raises the combo box's DropDown event as opening it by mouse does.
            typeof(ComboBox).GetMethod("OnDropDown", Hidden).Invoke(selection.comboBox, new object[] { EventArgs.Empty });
        }

        private static List<string> Items(ComboBox comboBox)
        {
            // Item texts as the combo shows them, so date items compare as their ToString text.
            return comboBox.Items.Cast<object>().Select(comboBox.GetItemText).ToList();
        }

        [Fact]
        public void DateRangeControl_KeepsRangeWithinOneMonthAndReportsEachChange()
        {
            OnShownForm(form =>
            {
                var range = Add(form, new DateRangeControl());
                range.sfDateStart.Value = Date(2026, 3, 15);
                range.sfDateEnd.Value = Date(2026, 4, 30);
                var senders = new List<object>();
                range.dateValueChanged += (sender, e) => senders.Add(sender);

                // The end is pulled back to one month from the start less a day: 15 March gives 14
                // April.
                range.SetLimit("Month");
                Assert.Equal(Date(2026, 4, 14), range.sfDateEnd.Value);

                // An end more than a month after the start drags the start up: 30 April gives 1
                // April.
                range.sfDateEnd.Value = Date(2026, 4, 30);
                Assert.Equal(Date(2026, 4, 1), range.sfDateStart.Value);

                // A start after the end moves the end to that same day.
                range.sfDateStart.Value = Date(2026, 12, 20);
                Assert.Equal(Date(2026, 12, 20), range.sfDateEnd.Value);

                range.sfDateEnd.Value = Date(2027, 1, 31);
                Assert.Equal(Date(2027, 1, 1), range.sfDateStart.Value);

                object start = range.sfDateStart, end = range.sfDateEnd;
                // Seven events: one for SetLimit's change to the end, then for each of the three
                // edits the partner that was moved comes before the control that was set.
                Assert.Equal(new[] { end, start, end, end, start, start, end }, senders);

                // Moving the end forward to follow the start leaves no floor behind.
                range.sfDateStart.Value = Date(2026, 3, 1);
                // The end of 31 January 2027 is ten months past a start of 1 March 2026, so it is
                // pulled down to 31 March.
                Assert.Equal(Date(2026, 3, 31), range.sfDateEnd.Value);
            });
        }

        [Fact]
        public void DateRangeControl_MonthCapHandlesMonthEndsAndYearTurn()
        {
            OnShownForm(form =>
            {
                var range = Range(form, Date(2027, 1, 31), Date(2027, 3, 31));
                // A 31 January start caps the end at 28 February, the last day of the next month,
                // not a day before it as 15 March gave 14 April.
                Assert.Equal(Date(2027, 2, 28), range.sfDateEnd.Value);

                range = Range(form, Date(2027, 3, 1), Date(2027, 4, 15));
                // 1 March caps the end at 31 March and leaves the start alone.
                Assert.Equal(Date(2027, 3, 31), range.sfDateEnd.Value);
                Assert.Equal(Date(2027, 3, 1), range.sfDateStart.Value);
                range.sfDateEnd.Value = Date(2027, 4, 20);
                // An end of 20 April pulls the start up to 21 March.
                Assert.Equal(Date(2027, 3, 21), range.sfDateStart.Value);

                range = Range(form, Date(2027, 2, 15), Date(2027, 3, 14));
                range.sfDateEnd.Value = Date(2027, 3, 30);
                // An end of 30 March pulls the start only as far back as 28 February, the last day
                // of that month.
                Assert.Equal(Date(2027, 2, 28), range.sfDateStart.Value);

                range = Range(form, Date(2026, 12, 15), Date(2027, 1, 31));
                // The cap works across the year turn: 15 December 2026 gives 14 January 2027.
                Assert.Equal(Date(2027, 1, 14), range.sfDateEnd.Value);
                Assert.Equal(Date(2026, 12, 15), range.sfDateStart.Value);

                range.sfDateEnd.Value = Date(2027, 1, 20);
                // An end of 20 January is past the 14 January cap, so the start moves up to 21
                // December rather than the end being held back.
                Assert.Equal(Date(2026, 12, 21), range.sfDateStart.Value);
                Assert.Equal(Date(2027, 1, 20), range.sfDateEnd.Value);

                // Moving the start back to follow the end leaves no ceiling behind.
                range.sfDateEnd.Value = Date(2026, 12, 1);
                range.sfDateStart.Value = Date(2026, 12, 10);
                Assert.Equal(Date(2026, 12, 10), range.sfDateStart.Value);
            });
        }

        [Fact]
        public void DateSelectionControl_PicksMonthOrDayFromCalendarAndClears()
        {
            OnShownForm(form =>
            {
                var selection = Add(form, new DateSelectionControl());
                int clicks = 0;
                selection.sfCalendarCellClick += (sender, e) => clicks++;
                // With true, whole months are picked: the day stays as Value but the text shows
                // only month and year.
                selection.ReloadSelection(true);
                Pick(selection, Date(2026, 3, 15));
                Assert.Equal(Date(2026, 3, 15), selection.Value);
                Assert.Equal("03/2026", selection.comboBox.Text);

                // With false, single days are picked and shown in the Format set next.
                selection.ReloadSelection(false);
                selection.Format = "dd/MM/yyyy";
                Pick(selection, Date(2026, 4, 20));
                Assert.Equal(Date(2026, 4, 20), selection.Value);
                Assert.Equal("20/04/2026", selection.comboBox.Text);
                // Each pick is forwarded once through sfCalendarCellClick.
                Assert.Equal(2, clicks);

                selection.comboBox.SelectedIndex = 0;
                Assert.Null(selection.Value);

                // Reload shows the date as 2026-05-07, not in the dd/MM/yyyy Format set above.
                selection.Reload(Date(2026, 5, 7));
                Assert.Equal(Date(2026, 5, 7), selection.Value);
                Assert.Equal("2026-05-07", selection.comboBox.Text);

                selection.Reload();
                Assert.Equal("Please Select", selection.comboBox.Text);
                Assert.Null(selection.Value);
            });
        }

        [Fact]
        public void DateSelectionControl_PlaceholderAndDropDownFollowNullRule()
        {
            OnShownForm(form =>
            {
                var selection = Add(form, new DateSelectionControl());
                Assert.False(selection.sfCalendar.Visible);
                DropDown(selection);
                Assert.True(selection.sfCalendar.Visible);

                // With false as the second argument, a pick hides the calendar and leaves only
                // that date in the list, and opening the drop-down shows the calendar again.
                selection.ReloadSelection(false, false);
                Pick(selection, Date(2026, 6, 9));
                Assert.False(selection.sfCalendar.Visible);
                Assert.Equal(new[] { Date(2026, 6, 9).ToString() }, Items(selection.comboBox));
                DropDown(selection);
                Assert.True(selection.sfCalendar.Visible);
                selection.Reload();
                Assert.Null(selection.Value);

                // With true, the placeholder stays ahead of the picked date and opening the
                // drop-down leaves the calendar hidden.
                selection.ReloadSelection(false, true);
                Pick(selection, Date(2026, 6, 10));
                Assert.Equal(new[] { "Please Select", Date(2026, 6, 10).ToString() }, Items(selection.comboBox));
                DropDown(selection);
                Assert.False(selection.sfCalendar.Visible);
            });
        }

        [Fact]
        public void TotalPageControl_CapsResultsPerPageAtSetMaximum()
        {
            OnShownForm(form =>
            {
                var pages = Add(form, new TotalPageControl());
                var other = Add(form, new TextBox { Top = 60 });
                // Found by name and Tag, and it must be the only such box.
                var box = pages.Controls.Find("intTxtResPage", true).OfType<IntegerTextBox>().Single(c => (string)c.Tag == "maxResultsPerPage");
                var label = (Label)typeof(TotalPageControl).GetField("lblMaxShow", Hidden).GetValue(pages);
                int changes = 0;
                pages.intTxtResPageTextChanged += (sender, e) => changes++;
                Assert.Equal(500, pages.GetValue());

                // 2000, not 1000: the designer's label already says 1000.
                pages.SetMaxPage(2000);
                Assert.Contains("2000", label.Text);
                // Thousands separators are accepted, as the stub IntegerTextBox reads with
                // NumberStyles.AllowThousands.
                box.Text = "1,800";
                Assert.Equal(1800, pages.GetValue());

                // The clamp happens only on losing focus: 2,500 is held at the 2000 maximum once
                // focus moves to the other box and the messages are pumped.
                box.Focus();
                box.Text = "2,500";
                other.Focus();
                Application.DoEvents();
                Assert.Equal(2000, pages.GetValue());
                // Three events are expected: the two typed texts and the text the clamp writes.
                Assert.Equal(3, changes);

                box.Text = "";
                // Empty text gives 500 here, not the 0 the stub's IntegerValue gives for
                // unreadable text.
                Assert.Equal(500, pages.GetValue());
            });
        }

        /// <summary>
        /// Exposes the protected OnPaint so the box can be painted onto a white bitmap and its
        /// pixels read.
        /// </summary>
        private class PaintedGroupBox : GroupBoxEx
        {
            public Bitmap PaintToBitmap()
            {
                var bitmap = new Bitmap(Width, Height);
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    OnPaint(new PaintEventArgs(g, ClientRectangle));
                }
                return bitmap;
            }
        }

        /// <summary>
        /// Needs an exact colour match within columns 8 to 89 and rows 0 to 19, so blended glyph
        /// edges never count.
        /// </summary>
        private static bool CaptionHas(Bitmap bitmap, Color color)
        {
            for (int x = 8; x < 90; x++)
                for (int y = 0; y < 20; y++)
                    if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb())
                        return true;
            return false;
        }

        [Fact]
        public void GroupBoxEx_PaintsBorderAndCaptionInItsColours()
        {
            OnShownForm(form =>
            {
                // A bold 12-point font gives strokes wide enough to hold pixels of the exact
                // caption colour.
                var box = Add(form, new PaintedGroupBox
                {
                    Size = new Size(120, 60),
                    Text = "Caption",
                    Font = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold),
                    BorderColor = Color.Red,
                    TextColor = Color.Blue
                });
                using (var bitmap = box.PaintToBitmap())
                {
                    int red = Color.Red.ToArgb();
                    // Points on the left, bottom and right sides of the 120 by 60 box must be in
                    // the border colour.
                    Assert.Equal(red, bitmap.GetPixel(0, 40).ToArgb());
                    Assert.Equal(red, bitmap.GetPixel(60, 58).ToArgb());
                    Assert.Equal(red, bitmap.GetPixel(118, 40).ToArgb());
                    Assert.True(CaptionHas(bitmap, Color.Blue));
                }

                // Disabled, the caption turns system grey text instead of TextColor.
                box.Enabled = false;
                using (var bitmap = box.PaintToBitmap())
                {
                    Assert.True(CaptionHas(bitmap, SystemColors.GrayText));
                    Assert.False(CaptionHas(bitmap, Color.Blue));
                }
            });
        }

        [Fact]
        public void FormTemplate_RefusesToCloseWhileEditorsOpenAndAsksFirst()
        {
            // Not inside OnShownForm, because the test closes main itself and checks that it is
            // disposed.
            var main = new FormTemplate { Text = "Main window" };
            var editor = new FpSpreadForm();
            var draw = new Form { Name = "FormOADraw" };
            try
            {
                main.Show();
                editor.Show();
                Application.DoEvents();
                Assert.Equal(new[] { "Please close the spreadsheet editor first." }, MessageBoxes.Answer(main.Close));
                Assert.False(main.IsDisposed);

                editor.Close();
                // A plain Form named FormOADraw counts as an open drawing window.
                draw.Show();
                Assert.Equal(new[] { "Please close the drawing window first." }, MessageBoxes.Answer(main.Close));
                Assert.False(main.IsDisposed);

                main.IgnoreOADraw = true;
                // With the drawing window ignored, closing asks one question naming the window
                // title, and No keeps the window open and visible.
                var texts = MessageBoxes.Answer(main.Close, DialogResult.No);
                Assert.Contains("Main window", texts.Single());
                Assert.False(main.IsDisposed);
                Assert.True(main.Visible);

                // A form shown with Show is disposed when it closes, so IsDisposed proves the Yes
                // answer let the close go through.
                Assert.Single(MessageBoxes.Answer(main.Close, DialogResult.Yes));
                Assert.True(main.IsDisposed);
            }
            finally
            {
                draw.Dispose();
                editor.Dispose();
                main.Dispose();
            }
        }

        [Fact]
        public void ShowSearchDialog_FindsNextMatchWrapsAndClosesWithoutAsking()
        {
            var sv = new SheetView();
            sv.Cells[0, 3].Value = "Green APPLE";
            sv.Cells[2, 1].Value = "apple";
            sv.Cells[4, 4].Value = "pear";
            EmptyDialog dialog = null, opened = null;
            SearchControl sc = null;
            var visited = new List<Point>();
            bool shown = false;
            // Its ticks arrive through the dialog's message loop while ShowSearchDialog is still
            // running.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                // ShowSearchDialog has filled dialog and sc through its ref arguments by now;
                // opened keeps the dialog for disposal.
                opened = dialog;
                shown = dialog.Visible && dialog.Controls.Contains(sc);
                sc.txtSearch.Text = "Apple";
                var find = sc.Controls.OfType<Button>().Single(b => b.Text == "Find");
                // Matching ignores case and finds substrings: Find goes to row 0, column 3, then
                // row 2, column 1, then wraps back to row 0, column 3, skipping pear. Row 0 coming
                // before column 1 shows the search runs by rows.
                for (int i = 0; i < 3; i++)
                {
                    find.PerformClick();
                    visited.Add(new Point(sv.ActiveRowIndex, sv.ActiveColumnIndex));
                }
                // Closes the modal dialog and lets ShowSearchDialog return.
                dialog.DialogResult = DialogResult.Cancel;
            };
            try
            {
                timer.Start();
                var texts = MessageBoxes.Answer(() => Interface.ShowSearchDialog(sv, ref dialog, ref sc));
                // No message box is shown, neither for the wrap nor on closing.
                Assert.Empty(texts);
            }
            finally
            {
                timer.Dispose();
                opened?.Dispose();
            }
            Assert.True(shown);
            Assert.Equal(new[] { new Point(0, 3), new Point(2, 1), new Point(0, 3) }, visited);
            // ShowSearchDialog sets its ref dialog back to null once the dialog closes.
            Assert.Null(dialog);
        }
    }
}
