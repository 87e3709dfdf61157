// Stand-in for the Syncfusion WinForms SfForm: a plain Form that only keeps the style values set on it;
// no code of that library.
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.WinForms.Controls
{
    /// <summary>
    /// ThemeName and Style are only stored here; nothing paints a title bar, border or shadow from
    /// them as SfForm does.
    /// </summary>
    public class SfForm : Form
    {
        public string ThemeName { get; set; }
        public SfFormStyle Style { get; } = new SfFormStyle();
    }

    public class SfFormStyle
    {
        public SfTitleBarStyle TitleBar { get; } = new SfTitleBarStyle();
        public SfMdiChildStyle MdiChild { get; } = new SfMdiChildStyle();
        public Pen Border { get; set; }
        public Pen InactiveBorder { get; set; }
        public int ShadowOpacity { get; set; }
        public int InactiveShadowOpacity { get; set; }
    }

    public class SfTitleBarStyle
    {
        public int Height { get; set; }
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Font Font { get; set; }
        public HorizontalAlignment TextHorizontalAlignment { get; set; }
        public Color CloseButtonForeColor { get; set; }
        public Color CloseButtonHoverBackColor { get; set; }
        public Color CloseButtonPressedBackColor { get; set; }
        public Color MaximizeButtonForeColor { get; set; }
        public Color MaximizeButtonHoverBackColor { get; set; }
        public Color MaximizeButtonPressedBackColor { get; set; }
        public Color MinimizeButtonForeColor { get; set; }
        public Color MinimizeButtonHoverBackColor { get; set; }
        public Color MinimizeButtonPressedBackColor { get; set; }
    }

    public class SfMdiChildStyle
    {
        public HorizontalAlignment IconHorizontalAlignment { get; set; }
        public System.Windows.Forms.VisualStyles.VerticalAlignment IconVerticalAlignment { get; set; }
    }
}
