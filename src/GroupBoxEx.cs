/*
 * Draws a group box by hand so its frame and caption take the colors in BorderColor and TextColor.
 * OnPaint picks text flags for keyboard cues and right-to-left layout and greys the caption when
 * disabled. It then draws through DrawUnthemedGroupBoxWithText and raises Paint for subscribers.
 * The frame is five lines, with the top edge broken around the caption.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;


namespace InterfaceShared
{
    public class GroupBoxEx   : GroupBox
    {
        Color borderColor = Color.Black;
        /// <summary>
        /// Setting either color invalidates the control so the next paint uses it. DefaultValue
        /// lets the designer skip serializing Black.
        /// </summary>
        [DefaultValue(typeof(Color), "Black")]
        public Color BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                borderColor = value;
                Invalidate();
            }
        }

        Color textColor = Color.Black;
        [DefaultValue(typeof(Color), "Black")]
        public Color TextColor
        {
            get { return textColor; }
            set
            {
                textColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// base.OnPaint is not called, so the stock frame is not drawn; RaisePaintEvent at the end
        /// still lets Paint handlers draw on top.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            GroupBoxState boxState =
                (Enabled ? GroupBoxState.Normal
                         : GroupBoxState.Disabled);

            TextFormatFlags flags = TextFormatFlags.TextBoxControl |
                          TextFormatFlags.WordBreak |
                          TextFormatFlags.PreserveGraphicsClipping |
                          TextFormatFlags.PreserveGraphicsTranslateTransform;

            Color textColor = TextColor;

            if (!ShowKeyboardCues)
            {
                flags |= TextFormatFlags.HidePrefix;
            }

            if (RightToLeft == RightToLeft.Yes)
            {
                flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
            }

            if (!Enabled)
            {
                textColor = SystemColors.GrayText;
            }

            DrawUnthemedGroupBoxWithText(e.Graphics,
              new Rectangle(0, 0, Width, Height), Text, Font,
              textColor, flags, boxState);
            RaisePaintEvent(this, e);
        }

        /// <summary>
        /// Measures the caption within the width less 8 and sets it 8 pixels in from the left edge,
        /// or from the right edge for right-to-left text.
        /// </summary>
        void DrawUnthemedGroupBoxWithText(Graphics g, Rectangle bounds,
            string groupBoxText, Font font, Color titleColor,
            TextFormatFlags flags, GroupBoxState state)
        {
            Rectangle textRect = bounds;
            textRect.Width -= 8;

            Size textSize = TextRenderer.MeasureText(g, groupBoxText, font,
                new Size(textRect.Width, textRect.Height), flags);

            textRect.Width = textSize.Width;
            textRect.Height = textSize.Height;

            if ((flags & TextFormatFlags.Right) == TextFormatFlags.Right)
            {
                textRect.X = bounds.Right - textRect.Width - 8;
            }
            else
            {
                textRect.X += 8;
            }

            TextRenderer.DrawText(g, groupBoxText, font, textRect, titleColor, flags);

            if (textRect.Width > 0)
            {
                // Widens the caption box by 2 on each side, so the top line stops short of the
                // caption.
                textRect.Inflate(2, 0);
            }

            using (Pen pen = new Pen(BorderColor))
            {
                // The top line runs through the middle of the caption. With a 15 pixel font it
                // sits at y 6; a caption at x 8 and 50 wide inflates to x 6 and 54 wide, so the
                // line stops at x 3 and resumes at x 62.
                int borderAdjust = bounds.Top + font.Height / 2;
                g.DrawLine(pen, bounds.Left, borderAdjust - 1, bounds.Left, bounds.Height - 2);
                g.DrawLine(pen, bounds.Left, bounds.Height - 2, bounds.Width - 1, bounds.Height - 2);
                g.DrawLine(pen, bounds.Left, borderAdjust - 1, textRect.X - 3, borderAdjust - 1);
                g.DrawLine(pen, textRect.X + textRect.Width + 2, borderAdjust - 1, bounds.Width - 2, borderAdjust - 1);
                g.DrawLine(pen, bounds.Width - 2, borderAdjust - 1, bounds.Width - 2, bounds.Height - 2);
            }
        }
    }
}
