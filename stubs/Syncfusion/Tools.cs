// Stand-in for the Syncfusion WinForms tool controls (IntegerTextBox, DoubleTextBox, NumericUpDownExt,
// ToolStripEx, ToolStripCheckBox, ComboBoxAdv), built on plain WinForms classes; no code of that library.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>
    /// Any text can be typed here; it is only read as a number and clamped on losing focus, whereas
    /// Syncfusion's IntegerTextBox accepts only numeric input as it is typed.
    /// </summary>
    public class IntegerTextBox : TextBox, ISupportInitialize
    {
        public long MinValue { get; set; } = long.MinValue;
        public long MaxValue { get; set; } = long.MaxValue;
        public string NumberDecimalSeparator { get; set; } = ".";
        public Size BeforeTouchSize { get; set; }
        public Color FocusBorderColor { get; set; }
        public IntegerTextBoxThemeStyle ThemeStyle { get; } = new IntegerTextBoxThemeStyle();

        /// <summary>
        /// Text read as a number, thousands separators allowed (0 when unreadable); a set value is
        /// first held within MinValue..MaxValue.
        /// </summary>
        public long IntegerValue
        {
            get
            {
                long v;
                TryRead(out v);
                return v;
            }
            set { Text = Math.Max(MinValue, Math.Min(MaxValue, value)).ToString(); }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void OnLostFocus(EventArgs e)
        {
            Clamp();
            base.OnLostFocus(e);
        }

        private bool TryRead(out long v)
        {
            return long.TryParse(Text, NumberStyles.Integer | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out v);
        }

        private void Clamp()
        {
            long v;
            if (TryRead(out v) && (v < MinValue || v > MaxValue))
                IntegerValue = v;
        }
    }

    public class IntegerTextBoxThemeStyle
    {
        public Color FocusedBorderColor { get; set; }
        public Font Font { get; set; }
    }

    public class DoubleTextBox : TextBox
    {
        public double MinValue { get; set; } = double.MinValue;
        public double MaxValue { get; set; } = double.MaxValue;
        /// <summary>
        /// Only stored: DoubleValue writes the general number form, where Syncfusion's
        /// DoubleTextBox shows this many decimal digits.
        /// </summary>
        public int NumberDecimalDigits { get; set; } = 2;
        public string NumberDecimalSeparator { get; set; } = ".";

        /// <summary>
        /// Text read and written with NumberDecimalSeparator as the decimal point (0 when unreadable); a
        /// set value is first held within MinValue..MaxValue.
        /// </summary>
        public double DoubleValue
        {
            get
            {
                double v;
                TryRead(out v);
                return v;
            }
            set { Text = Math.Max(MinValue, Math.Min(MaxValue, value)).ToString(Format); }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            Clamp();
            base.OnLostFocus(e);
        }

        private NumberFormatInfo Format
        {
            get { return new NumberFormatInfo { NumberDecimalSeparator = NumberDecimalSeparator }; }
        }

        private bool TryRead(out double v)
        {
            return double.TryParse(Text, NumberStyles.Float, Format, out v);
        }

        private void Clamp()
        {
            double v;
            if (TryRead(out v) && (v < MinValue || v > MaxValue))
                DoubleValue = v;
        }
    }

    public class NumericUpDownExt : NumericUpDown
    {
    }

    public class ToolStripEx : ToolStrip
    {
    }

    public class ToolStripCheckBox : ToolStripButton
    {
        public ToolStripCheckBox()
        {
            CheckOnClick = true;
        }
    }

    public class ComboBoxAdv : ComboBox
    {
    }
}
