/*
 * Paints the group box itself: a background patch behind the caption, then the caption, then an
 * etched two-line frame whose top edge breaks where the caption sits. BorderStyle None skips only
 * the frame; every other ButtonBorderStyle value draws the same etched frame. BorderColor and
 * BorderStyle are read only while painting, so a change shows after the next repaint.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Quamezo.UI
{
    /// <summary>
    /// A group box with a configurable border style. The frame's dark line takes BorderColor when
    /// set, else the system colour.
    /// </summary>
    public class ExtendedGroupBox : GroupBox
    {
        #region Variables and Properties

        /// <summary>
        /// Displays the border of the groupbox
        /// </summary>
        [Description("Color of the border."), Category("Appearance")]
        public Color BorderColor { get; set; }
        /// <summary>
        /// Style of the border to be drawn
        /// </summary>
        [Description("Style of the border."), Category("Appearance")]
        public ButtonBorderStyle BorderStyle { get; set; }

        #endregion

        #region Functions

        protected override void OnPaint(PaintEventArgs e)
        {
            //Draw the grouping rectangle
            Size textSize = TextRenderer.MeasureText(Text, Font);

            // When the caption measures with no height, a single letter is measured instead so the
            // frame still sits half a line down, and the width is zeroed so no caption gap opens.
            if (textSize.Height <= 0)
            {
                textSize = TextRenderer.MeasureText("H", Font);
                textSize.Width = 0;
            }

            Rectangle borderRect = new Rectangle(0, 0,
                                                 Bounds.Width - 1,
                                                 Bounds.Height - 1);
            // A caption 14 px high puts the frame's top line at y = 7, through the middle of the
            // text.
            borderRect.Y += textSize.Height / 2;
            borderRect.Height -= textSize.Height / 2;

            int textPadding = 2;
            Rectangle textRect = new Rectangle(0, 0,
                                               Bounds.Width,
                                               Bounds.Height);
            textRect.X += 6;
            // The caption patch starts at x = 6 and is the text width plus 2: 50 px of text gives
            // a patch from 6 to 58.
            textRect.Width = textSize.Width + textPadding;
            textRect.Height = textSize.Height;

            //create the backgorund for the text
            Brush backBrush = new SolidBrush(BackColor);
            // The fill runs before the text and the frame are drawn, so nothing drawn earlier
            // shows behind the caption.
            e.Graphics.FillRectangle(backBrush, textRect);
            backBrush.Dispose();

            // Half the padding, 1 px, on each side centres the text in the patch.
            Point textLoc = new Point(textRect.X + textPadding / 2, textRect.Y);
            TextRenderer.DrawText(e.Graphics, Text, Font, textLoc, ForeColor, BackColor);

            DrawBorder(e.Graphics, borderRect, textRect);
        }

        #region Helper Functions
        /// <summary>
        /// Draws the border around the supplied points
        /// </summary>
        private void DrawBorder(Graphics g, Rectangle borderRect, Rectangle textRect)
        {
            // Returns before any pen is created, so None draws no frame lines at all.
            if (BorderStyle == ButtonBorderStyle.None)
            {
                return;
            }

            Pen darkPen = new Pen(BorderColor.IsEmpty ? SystemColors.ControlDark : BorderColor);
            Point start = new Point(borderRect.Left, borderRect.Top);
            Point end = new Point(textRect.Left, borderRect.Top);
            g.DrawLine(darkPen, start, end);

            // The top line resumes one pixel inside the patch's right edge, at 57 for a patch
            // ending at 58.
            start = new Point(textRect.Left + textRect.Width - 1, borderRect.Top);
            end = new Point(borderRect.Left + borderRect.Width, borderRect.Y);
            g.DrawLine(darkPen, start, end);

            start = new Point(end.X - 1, end.Y);
            end = new Point(end.X - 1, borderRect.Height + 5);
            g.DrawLine(darkPen, start, end);

            start = new Point(end.X, end.Y);
            end = new Point(borderRect.Left, end.Y);
            g.DrawLine(darkPen, start, end);

            start = new Point(end.X, end.Y + 2);
            end = new Point(end.X, borderRect.Top + 1);
            g.DrawLine(darkPen, start, end);
            darkPen.Dispose();

            Pen lightPen = new Pen(SystemColors.ControlLightLight);
            start = new Point(borderRect.Left + 1, borderRect.Top + 1);
            end = new Point(textRect.Left, borderRect.Top + 1);
            g.DrawLine(lightPen, start, end);

            start = new Point(textRect.Left + textRect.Width - 1, borderRect.Top + 1);
            end = new Point(borderRect.Left + borderRect.Width - 2, borderRect.Y + 1);
            g.DrawLine(lightPen, start, end);

            start = new Point(end.X + 2, end.Y - 1);
            end = new Point(end.X + 2, borderRect.Height + 6);
            g.DrawLine(lightPen, start, end);

            start = new Point(end.X, end.Y);
            end = new Point(borderRect.Left, end.Y);
            g.DrawLine(lightPen, start, end);

            start = new Point(end.X + 1, end.Y - 2);
            end = new Point(end.X + 1, borderRect.Top + 2);
            g.DrawLine(lightPen, start, end);
            lightPen.Dispose();
        }
        #endregion
        #endregion
    }
}
