// Stand-in for the Syncfusion WinForms input controls SfDateTimeEdit and SfCalendar, hosting a plain
// DateTimePicker and MonthCalendar; no code of that library.
using System;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.WinForms.Input.Enums;
using Syncfusion.WinForms.Input.Events;

namespace Syncfusion.WinForms.Input.Enums
{
    public enum DateTimePattern
    {
        ShortDate
    }

    /// <summary>
    /// Only two view types here; Syncfusion's CalendarViewType also has Decade and Century views.
    /// </summary>
    public enum CalendarViewType
    {
        Month,
        Year
    }
}

namespace Syncfusion.WinForms.Input.Events
{
    public delegate void DateTimeValueChangedEventHandler(object sender, DateTimeValueChangedEventArgs e);

    public class DateTimeValueChangedEventArgs : EventArgs
    {
        public DateTime? OldValue { get; set; }
        public DateTime? NewValue { get; set; }
    }

    public class CalendarCellEventArgs : EventArgs
    {
        public CalendarViewType ViewType { get; set; }
        public DateTime? Value { get; set; }
    }
}

namespace Syncfusion.WinForms.Input
{
    public class SfDateTimeEdit : Control
    {
        // The picker keeps its own wide limits; MinDateTime/MaxDateTime are applied here.
        private readonly DateTimePicker _picker = new DateTimePicker { Dock = DockStyle.Fill, Format = DateTimePickerFormat.Short };
        private DateTime? _value;
        private DateTime _min = DateTimePicker.MinimumDateTime;
        private DateTime _max = new DateTime(9998, 12, 31);
        private bool _showing;

        public SfDateTimeEdit()
        {
            _picker.ValueChanged += (s, e) =>
            {
                if (!_showing)
                    Value = _picker.Value;
            };
            Controls.Add(_picker);
            Value = DateTime.Today;
        }

        public event DateTimeValueChangedEventHandler ValueChanged;

        /// <summary>
        /// Only stored: the hosted picker always shows short dates, while SfDateTimeEdit formats
        /// its text by this pattern.
        /// </summary>
        public DateTimePattern DateTimePattern { get; set; }

        /// <summary>
        /// Held within MinDateTime..MaxDateTime; ValueChanged is raised once for each real change.
        /// </summary>
        public DateTime? Value
        {
            get => _value;
            set
            {
                if (value < _min)
                    value = _min;
                else if (value > _max)
                    value = _max;
                if (value.HasValue && _picker.Value != value.Value)
                {
                    _showing = true;
                    _picker.Value = value.Value;
                    _showing = false;
                }
                if (value == _value)
                    return;
                DateTime? old = _value;
                _value = value;
                ValueChanged?.Invoke(this, new DateTimeValueChangedEventArgs { OldValue = old, NewValue = value });
            }
        }

        public DateTime MinDateTime
        {
            get => _min;
            set
            {
                _min = value;
                Value = _value;
            }
        }

        public DateTime MaxDateTime
        {
            get => _max;
            set
            {
                _max = value;
                Value = _value;
            }
        }
    }

    public class SfCalendar : Control
    {
        private readonly MonthCalendar _calendar = new MonthCalendar { Dock = DockStyle.Fill, MaxSelectionCount = 1 };
        private DateTime? _selectedDate;

        public SfCalendar()
        {
            // A day picked by the user is reported as a Month view cell click.
            _calendar.DateSelected += (s, e) =>
            {
                SelectedDate = e.Start.Date;
                CellClick?.Invoke(this, new CalendarCellEventArgs { ViewType = CalendarViewType.Month, Value = e.Start.Date });
            };
            Controls.Add(_calendar);
        }

        public event EventHandler<CalendarCellEventArgs> CellClick;

        /// <summary>
        /// The style fonts are only stored and never reach the MonthCalendar, while SfCalendar
        /// draws its cells and header with them.
        /// </summary>
        public CalendarStyle Style { get; } = new CalendarStyle();

        /// <summary>
        /// Kept only: the day grid is always shown.
        /// </summary>
        public CalendarViewType ViewMode { get; set; }

        public DateTime? SelectedDate
        {
            get => _selectedDate;
            set
            {
                _selectedDate = value;
                if (value.HasValue)
                    _calendar.SetDate(value.Value);
            }
        }

        public DateTime MinDate
        {
            get => _calendar.MinDate;
            set => _calendar.MinDate = value;
        }

        public DateTime MaxDate
        {
            get => _calendar.MaxDate;
            set => _calendar.MaxDate = value;
        }
    }

    public class CalendarStyle
    {
        public CalendarCellStyle Cell { get; } = new CalendarCellStyle();
        public CalendarHeaderStyle Header { get; } = new CalendarHeaderStyle();
    }

    public class CalendarCellStyle
    {
        public Font BlackoutDatesFont { get; set; }
        public Font CellFont { get; set; }
        public Font SelectedCellFont { get; set; }
        public Font TodayFont { get; set; }
        public Font TrailingCellFont { get; set; }
        public Font WeekNumberFont { get; set; }
    }

    public class CalendarHeaderStyle
    {
        public Font DayNamesFont { get; set; }
        public Font Font { get; set; }
    }
}
