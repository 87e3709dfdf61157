/*
 * Presents a date or month pick as a combo box holding a "Please Select" placeholder with value
 * "-1" and at most one chosen entry. A calendar backs it and stays hidden until a pick is needed.
 * The combo's own list is kept one pixel in size, so opening it or changing its item shows the
 * calendar instead. A calendar click rebuilds the list with the formatted date, stores it in
 * _dtSelected and raises sfCalendarCellClick. Reload and Reload(DateTime) rebuild the list in
 * code, and _loading stops the calendar from popping up during those rebuilds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataShared;
using System.Windows.Forms;
using InterfaceHelper;

namespace InterfaceShared.Controls
{
    public partial class DateSelectionControl : UserControl
    {
        /// <summary>
        /// Custom display format. When empty, months show as "MM/yyyy" and day picks from the
        /// calendar use DateTime.ToString(); Reload(DateTime) ignores it in day mode.
        /// </summary>
        public string Format { get; set; } = "";


        private bool _monthSelection = true;
        private bool _allowNullSelection = true;
        /// <summary>
        /// True while the list is rebuilt in code, so the SelectedValueChanged raised by
        /// reassigning DataSource and SelectedItem does not open the calendar. It starts true until
        /// the constructor's Reload finishes.
        /// </summary>
        private bool _loading = true;

        private DateTime? _dtSelected;
        public DateSelectionControl()
        {
            InitializeComponent();

            sfCalendar.Visible = false;

            Reload();
        }

        /// <summary>
        /// Sets the pick mode and whether the placeholder is offered. Month mode switches the
        /// calendar to its year view of months; passing false leaves the view mode as it was, and
        /// the current list is not rebuilt.
        /// </summary>
        public void ReloadSelection(bool monthSelection = true, bool allowNullSelection = true)
        {
            _monthSelection = monthSelection;
            _allowNullSelection = allowNullSelection;

            if (monthSelection)
            {
                sfCalendar.ViewMode = Syncfusion.WinForms.Input.Enums.CalendarViewType.Year;
            }

        }

        /// <summary>
        /// Shows the calendar over the combo box and keeps the combo's own drop-down at one pixel,
        /// so only the calendar is seen.
        /// </summary>
        private void activateSelection()
        {
            if (!_loading)
            {
                BringToFront();

                comboBox.DropDownWidth = 1;
                comboBox.DropDownHeight = 1;

                sfCalendar.Visible = true;
                sfCalendar.BringToFront();
            }
        }

        public void ReloadNull()
        {
            Reload();
        }

        /// <summary>
        /// Resets to the placeholder alone and clears the selection, whatever _allowNullSelection
        /// says.
        /// </summary>
        public void Reload()
        {
            _loading = true;
            List<CBData> cBoxList = new List<CBData>();

            CBData select = new CBData("Please Select", "-1");
            cBoxList.Add(select);

            comboBox.DataSource = cBoxList;
            comboBox.DisplayMember = "Display";
            comboBox.ValueMember = "Value";
            comboBox.SelectedItem = cBoxList[0];

            _dtSelected = null;

            _loading = false;
        }

        /// <summary>
        /// Shows dt as the chosen entry, preceded by the placeholder only when null selection is
        /// allowed. Month mode formats with Format or "MM/yyyy"; day mode uses
        /// Helper.DataHelper.GetSQLDATE.
        /// </summary>
        public void Reload(DateTime dt)
        {
            _loading = true;
            sfCalendar.SelectedDate = dt;

            List<CBData> cBoxList = new List<CBData>();

            if (_allowNullSelection)
            {
                CBData select = new CBData("Please Select", "-1");
                cBoxList.Add(select);
            }


            string selected = "";

            if (_monthSelection)
            {
                if (Format == "")
                {
                    selected = dt.ToString("MM/yyyy");
                }
                else
                {
                    selected = dt.ToString(Format);
                }
            }
            else
            {
                selected = Helper.DataHelper.GetSQLDATE(dt);
            }

            CBData selectedData = new CBData(selected, selected);
            cBoxList.Add(selectedData);

            comboBox.DataSource = cBoxList;
            comboBox.DisplayMember = "Display";
            comboBox.ValueMember = "Value";
            comboBox.SelectedItem = cBoxList.Last();

            // Comparing the texts means a null _dtSelected, whose text is empty, is always
            // replaced.
            if (_dtSelected.ToString() != dt.ToString())
            {
                _dtSelected = dt;
            }
            _loading = false;
        }

        /// <summary>
        /// Null while the placeholder is chosen.
        /// </summary>
        public DateTime? Value
        {
            get { return _dtSelected; }
        }

        public bool MonthSelection
        {
            get { return _monthSelection; }
        }

        public event EventHandler sfCalendarCellClick;
        /// <summary>
        /// A placeholder selection, or a control that must always hold a date, opens the calendar.
        /// Otherwise the calendar goes behind and the list is widened to the combo and made two
        /// rows high, so the user can choose between the placeholder and the current date.
        /// </summary>
        private void comboBox_DropDown(object sender, EventArgs e)
        {
            if (comboBox.GetSelectedItem().Value == "-1")
            {
                activateSelection();
                return;
            }

            if (!_allowNullSelection)
            {
                activateSelection();
                return;
            }
            else
            {
                sfCalendar.SendToBack();

                comboBox.DropDownWidth = comboBox.Width;
                comboBox.DropDownHeight = comboBox.Height * 2;
            }

        }

        /// <summary>
        /// The list is built before the mode checks. In month mode a click whose ViewType is not
        /// Month leaves the list, the selection and the open calendar unchanged.
        /// </summary>
        private void sfCalendar_CellClick(object sender, Syncfusion.WinForms.Input.Events.CalendarCellEventArgs e)
        {
            _loading = true; 
            List<CBData> cBoxList = new List<CBData>();

            if (_allowNullSelection)
            {
                CBData select = new CBData("Please Select", "-1");
                cBoxList.Add(select);
            }


            if (_monthSelection)
            {
                if (e.ViewType == Syncfusion.WinForms.Input.Enums.CalendarViewType.Month)
                {
                    sfCalendar.Visible = false;

                    DateTime dt = e.Value.Value;
                    // Unlike Reload(DateTime), month picks ignore Format and always use "MM/yyyy".
                    string selected = dt.ToString("MM/yyyy");

                    CBData selectedData = new CBData(selected, selected);
                    cBoxList.Add(selectedData);

                    comboBox.DataSource = cBoxList;
                    comboBox.DisplayMember = "Display";
                    comboBox.ValueMember = "Value";
                    comboBox.SelectedItem = cBoxList.Last();

                    if (_dtSelected.ToString() != dt.ToString())
                    {
                        _dtSelected = dt;
                    }

                    if (sfCalendarCellClick != null)
                    {
                        sfCalendarCellClick(sender, e);
                    }

                }
            }
            else
            {
                sfCalendar.Visible = false;

                DateTime dt = e.Value.Value;
                string selected = Format =="" ? dt.ToString() : dt.ToString(Format);

                CBData selectedData = new CBData(selected, selected);
                cBoxList.Add(selectedData);

                comboBox.DataSource = cBoxList;
                comboBox.DisplayMember = "Display";
                comboBox.ValueMember = "Value";
                comboBox.SelectedItem = cBoxList.Last();

                if (_dtSelected.ToString() != dt.ToString())
                {
                    _dtSelected = dt;
                }

                if (sfCalendarCellClick != null)
                {
                    sfCalendarCellClick(sender, e);
                }
            }

            _loading = false;
        }

        /// <summary>
        /// Choosing the placeholder clears the value when that is allowed. Otherwise, and for any
        /// real date, the calendar opens, unless _loading is set.
        /// </summary>
        private void comboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            if(comboBox.GetSelectedItem().Value == "-1")
            {
                if (_allowNullSelection)
                {
                    _dtSelected = null;
                    return;
                }
                else
                {
                    activateSelection();
                    return;
                }
            }

            activateSelection();
        }
    }
}
