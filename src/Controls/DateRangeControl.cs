/*
 * Keeps two date pickers ordered as the start and end of a range and, once SetLimit is given
 * "Month", also caps the span at about one month. A change in either picker first pushes the other
 * picker so the start never passes the end. It then clamps the other side with setEndLimit or
 * setStartLimit and forwards the picker's sender and arguments through dateValueChanged. Both
 * clamp methods read _limit; while it is null only the ordering rule applies.
 */
using System;
using System.Windows.Forms;

namespace InterfaceShared.Controls
{
    public partial class DateRangeControl : UserControl
    {

        /// <summary>
        /// Span rule read by both clamp methods. Null disables clamping, and any value other than
        /// "Month" also leaves the dates untouched.
        /// </summary>
        private string _limit;
        public DateRangeControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Pulls the end back to one month after the start, less a day. Start 1 Feb gives the last
        /// day of February; start 15 Mar gives 14 Apr; start 31 Jan gives day 30, cut to 28 Feb in
        /// a common year; start 10 Dec rolls the year and gives 9 Jan.
        /// </summary>
        private void setEndLimit()
        {
            if (_limit != null)
            {
                // Both pickers must hold a value here, since Value.Value on an empty nullable
                // throws.
                DateTime dtStart = sfDateStart.Value.Value;
                DateTime dtEnd = sfDateEnd.Value.Value;
                DateTime dtMax = new DateTime(sfDateEnd.MaxDateTime.Year, sfDateEnd.MaxDateTime.Month, sfDateEnd.MaxDateTime.Day);
                
                if(_limit == "Month")
                {
                    int daysstart = DateTime.DaysInMonth(dtStart.Year, dtStart.Month);
                    if (dtStart.Day == 1)
                    {
                        dtMax = new DateTime(dtStart.Year, dtStart.Month, daysstart);
                    }
                    else
                    {
                        int days = dtStart.Day - 1;

                        // December has no Month + 1, so the cap moves to January of the next year.
                        if(dtStart.Month == 12)
                        {
                            int daysmonth = DateTime.DaysInMonth(dtStart.Year + 1, 1);
                            dtMax = new DateTime(dtStart.Year + 1, 1, Math.Min(daysmonth, days));
                        }
                        else
                        {
                            int daysmonth = DateTime.DaysInMonth(dtStart.Year, dtStart.Month + 1);
                            dtMax = new DateTime(dtStart.Year, dtStart.Month + 1, Math.Min(daysmonth, days));
                        }
                    }

                    // The end is only ever lowered, so a range shorter than the cap is kept as it
                    // is.
                    if (dtEnd > dtMax)
                    {
                        sfDateEnd.Value = dtMax;
                    }
                }

            }
        }

        /// <summary>
        /// Mirror of setEndLimit: raises the start to one month before the end, plus a day. End 14
        /// Apr gives 15 Mar; end 30 Apr, the last day, gives 1 Apr; end 30 Mar gives day 31, cut to
        /// 28 Feb in a common year.
        /// </summary>
        private void setStartLimit()
        {
            if (_limit != null)
            {
                DateTime dtStart = sfDateStart.Value.Value;
                DateTime dtEnd = sfDateEnd.Value.Value;
                DateTime dtMin = new DateTime(sfDateStart.MinDateTime.Year, sfDateStart.MinDateTime.Month, sfDateStart.MinDateTime.Day);

                if (_limit == "Month")
                {
                    int daysend = DateTime.DaysInMonth(dtEnd.Year, dtEnd.Month);
                    if (dtEnd.Day == daysend)
                    {
                        dtMin = new DateTime(dtEnd.Year, dtEnd.Month, 1);
                    }
                    else
                    {
                        int days = dtEnd.Day + 1;

                        if (dtEnd.Month == 1)
                        {
                            int daysmonth = DateTime.DaysInMonth(dtEnd.Year - 1, 12);
                            dtMin = new DateTime(dtEnd.Year - 1, 12, Math.Min(daysmonth, days));
                        }
                        else
                        {
                            int daysmonth = DateTime.DaysInMonth(dtEnd.Year, dtEnd.Month - 1);
                            dtMin = new DateTime(dtEnd.Year, dtEnd.Month - 1, Math.Min(daysmonth, days));
                        }
                    }

                    if (dtMin > dtStart)
                    {
                        sfDateStart.Value = dtMin;
                    }
                }
            }
        }


        /// <summary>
        /// Stores the rule and applies it at once. The end is clamped against the start first, then
        /// the start against the end as it now stands.
        /// </summary>
        public void SetLimit(string limit)
        {
            _limit = limit;

            setEndLimit();
            setStartLimit();
        }


        /// <summary>
        /// Raised after each change to either picker, once ordering and clamping have run.
        /// </summary>
        public event EventHandler dateValueChanged;
        private void sfDateStart_ValueChanged(object sender, Syncfusion.WinForms.Input.Events.DateTimeValueChangedEventArgs e)
        {
            DateTime start = sfDateStart.Value.Value;
            DateTime end = sfDateEnd.Value.Value;

            // Keeps start no later than end by moving the other picker.
            if (start > end)
            {
                sfDateEnd.Value = start;
            }

            // Only the end is clamped here, so editing the start drags the end along rather than
            // refusing the new start.
            setEndLimit();

            if(dateValueChanged != null)
            {
                dateValueChanged(sender, e);
            }
        }

        /// <summary>
        /// Mirrors the start handler: an end earlier than the start pulls the start back to it,
        /// then setStartLimit raises the start if the range exceeds a month.
        /// </summary>
        private void sfDateEnd_ValueChanged(object sender, Syncfusion.WinForms.Input.Events.DateTimeValueChangedEventArgs e)
        {
            DateTime start = sfDateStart.Value.Value;
            DateTime end = sfDateEnd.Value.Value;

            if (start > end)
            {
                sfDateStart.Value = end;
            }

            setStartLimit();

            if (dateValueChanged != null)
            {
                dateValueChanged(sender, e);
            }
        }
    }


}
