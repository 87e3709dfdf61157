// Stand-in for the Spread spreadsheet control: it keeps the sheet model, reads and writes it as
// XML of its own and shows it in a plain designer window; it computes no formulas and draws no grid.
// Cell types keep their settings only; every setting is a public get/set property (saved as such).
using System;

namespace FarPoint.Win.Spread.CellType
{
    public interface ICellType
    {
    }

    public enum DateTimeFormat { LongDate, LongDateWithTime, ShortDate, ShortDateWithTime, TimeOnly, UserDefined }

    public class ComboBoxCellType : ICellType
    {
        public string[] Items { get; set; } = new string[0];
        public string[] ItemData { get; set; } = new string[0];
    }

    public class DateTimeCellType : ICellType
    {
        public DateTimeFormat DateTimeFormat { get; set; } = DateTimeFormat.ShortDate;
        public string UserDefinedFormat { get; set; }
        public DateTime MinimumDate { get; set; } = new DateTime(1900, 1, 1);
        public DateTime MaximumDate { get; set; } = new DateTime(2999, 12, 31);
    }

    public class NumberCellType : ICellType
    {
        public double MinimumValue { get; set; } = -99999999;
        public double MaximumValue { get; set; } = 99999999;
        public double SpinDecimalIncrement { get; set; } = 0.1;
        public double SpinIntegerIncrement { get; set; } = 1;
        public int DecimalPlaces { get; set; } = 2;
        public string DecimalSeparator { get; set; }
    }

    public class RichTextCellType : ICellType
    {
        public bool WordWrap { get; set; }
        public bool Multiline { get; set; }
    }

    public class ButtonCellType : ICellType
    {
        public string Text { get; set; }
    }
}
