/*
 * A group box whose caption carries a checkbox: a click on the glyph or caption flips the checked
 * state, enables or disables the child controls, then raises CheckChanged. OnPaint measures the
 * glyph and caption, draws an etched frame with a gap for the caption, draws the checkbox and
 * caption (greyed when the box or CheckEnable is off), and records the rectangles that OnMouseDown
 * tests. Those rectangles are set only while painting, so they stay empty until the first paint
 * and clicks before it toggle nothing. Setting Checked from code refreshes the glyph and children
 * but does not raise CheckChanged.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Quamezo.UI
{
    public class CheckGroupBox : GroupBox
    {
        #region Variables and Properties
        /// <summary>
        /// Horizontal offset of the glyph from the frame's left edge; the caption's x position is
        /// also built from it.
        /// </summary>
        private const int CheckBoxIndent = 12;
        private const int CheckBoxPadding = 5;
        /// <summary>
        /// Covers the glyph only and is used to repaint it after a state change; set in OnPaint.
        /// </summary>
        private Rectangle _checkBoxRect;
        /// <summary>
        /// Click target spanning the glyph and the caption gap, at the glyph's height; set in
        /// OnPaint.
        /// </summary>
        private Rectangle _checkBoxTextRect;
        private bool _isChecked;
        private bool _checkEnable;
        /// <summary>
        /// When true, children follow the checked state; when false, EnableControls keeps every
        /// child enabled.
        /// </summary>
        private bool _canDisableContents;

        public Color BorderColor { get; set; }

        public bool CanDisableContents
        {
            get { return _canDisableContents; }
            set
            {
                _canDisableContents = value;
                // Re-applies the child enabling at once, so switching this property takes effect
                // without a change of the checked state.
                EnableControls(_isChecked);
            }
        }

        public bool CheckEnable
        {
            get { return _checkEnable; }
            set
            {
                _checkEnable = value;
                // Repaints the caption area so the glyph and text switch between their normal and
                // greyed forms.
                Invalidate(_checkBoxRect);
                Invalidate(_checkBoxTextRect);
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Starts with an empty handler so raising the event never meets a null delegate.
        /// </summary>
        public event EventHandler<EventArgs> CheckChanged = delegate { };

        #endregion

        #region Constructors
        public CheckGroupBox()
        {
            _isChecked = false;
            _checkEnable = true;
            _canDisableContents = true;
            // There are no child controls yet, so the enable pass has nothing to change here;
            // children added later take their state from OnControlAdded.
            CheckedChanged();
        }
        #endregion

        #region Functions

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The toggle happens only inside the rectangle from the last paint and only while
            // CheckEnable is on; the state is changed and children updated before CheckChanged is
            // raised, and the base handler runs in every case.
            if (_checkBoxTextRect.Contains(e.Location) && CheckEnable)
            {
                _isChecked = !_isChecked;
                CheckedChanged();
                OnCheckChanged(new EventArgs());
            }

            base.OnMouseDown(e);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            //Set the initial state of the new control
            e.Control.Enabled = _isChecked || !CanDisableContents;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            //Draw the grouping rectangle
            Size checkSize;
            // The glyph size is measured for the state about to be drawn.
            if (_isChecked)
            {
                checkSize = CheckBoxRenderer.GetGlyphSize(e.Graphics,
                                                          System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal);
            }
            else
            {
                checkSize = CheckBoxRenderer.GetGlyphSize(e.Graphics,
                                                          System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
            }

            Size textSize = TextRenderer.MeasureText(Text, Font);

            Rectangle borderRect = new Rectangle(0, 0,
                                                 Bounds.Width - 1,
                                                 Bounds.Height - 1);
            // Moves the frame's top down by half the caption height so the top line runs through
            // the caption's middle: a 16 px high caption puts the top at y = 8 and shortens the
            // frame by 8.
            borderRect.Y += textSize.Height / 2;
            borderRect.Height -= textSize.Height / 2;

            Rectangle textRect = new Rectangle(0, 0,
                                                          Bounds.Width,
                                                          Bounds.Height);
            textRect.X += 7;
            // The caption gap starts at x = 7 and spans glyph, text and 10 px: a 13 px glyph and
            // 60 px of text give a gap from 7 to 90.
            textRect.Width = checkSize.Width + textSize.Width + 10;

            DrawBorder(e.Graphics, borderRect, textRect);

            // Centres the glyph vertically on the frame's top line: with the top at 8 and a 13 px
            // glyph, the glyph starts at y = 8 - 6 = 2.
            Point checkLoc = new Point(borderRect.Left + CheckBoxIndent,
                                       borderRect.Y - checkSize.Height / 2);
            //Draw the checkbox part
            if (Enabled && _checkEnable)
            {
                if (_isChecked)
                {
                    CheckBoxRenderer.DrawCheckBox(e.Graphics, checkLoc,
                                                  System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal);
                }
                else
                {
                    CheckBoxRenderer.DrawCheckBox(e.Graphics, checkLoc,
                                                  System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
                }
            }
            else
            {
                if (_isChecked)
                {
                    CheckBoxRenderer.DrawCheckBox(e.Graphics, checkLoc,
                                                  System.Windows.Forms.VisualStyles.CheckBoxState.CheckedDisabled);
                }
                else
                {
                    CheckBoxRenderer.DrawCheckBox(e.Graphics, checkLoc,
                                                  System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedDisabled);
                }
            }

            //Set the clickable areas
            _checkBoxRect = new Rectangle(checkLoc, checkSize);
            // The click area runs from the glyph's left to the gap's right end: with the glyph at
            // x = 12 and the gap ending at 90 it is 78 px wide.
            _checkBoxTextRect = new Rectangle(checkLoc, new Size(textRect.Left + textRect.Width - checkLoc.X,
                                                                 checkSize.Height));

            //Draw the text part
            Point textLoc = new Point(CheckBoxIndent + checkSize.Width + 3, textRect.Top);

            // The caption starts 3 px right of the glyph (12 + 13 + 3 = 28 for a 13 px glyph),
            // which lines up with the glyph because the frame's left edge is 0.
            if (Enabled && _checkEnable)
            {
                TextRenderer.DrawText(e.Graphics, Text, Font, textLoc, ForeColor, BackColor);
            }
            else
            {
                TextRenderer.DrawText(e.Graphics, Text, Font, textLoc, Color.Gray, BackColor);
            }
        }

        /// <summary>
        /// Draws an etched frame with a dark line, in BorderColor when set, and then a light line
        /// offset by one pixel, leaving the caption gap in the top edge open.
        /// </summary>
        private void DrawBorder(Graphics g, Rectangle borderRect, Rectangle textRect)
        {
            Pen darkPen = new Pen(BorderColor.IsEmpty ? SystemColors.ControlDark : BorderColor);
            Point start = new Point(borderRect.Left, borderRect.Top);
            Point end = new Point(textRect.Left, borderRect.Top);
            g.DrawLine(darkPen, start, end);

            start = new Point(textRect.Left + textRect.Width, borderRect.Top);
            end = new Point(borderRect.Left + borderRect.Width, borderRect.Y);
            g.DrawLine(darkPen, start, end);

            // The dark right edge sits at one pixel less than the frame's right edge and the light
            // one two pixels further right, which gives the etched look.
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

            start = new Point(textRect.Left + textRect.Width, borderRect.Top + 1);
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

        /// <summary>
        /// Assigning from code updates the glyph and the children but does not raise CheckChanged;
        /// only a mouse toggle raises it.
        /// </summary>
        public bool Checked {
            get { return _isChecked; }
            set {
                _isChecked = value;
                CheckedChanged();
            }
        }

        private void CheckedChanged()
        {
            // Only the glyph rectangle from the last paint is invalidated.
            Invalidate(_checkBoxRect);
            EnableControls(_isChecked);
        }

        protected virtual void OnCheckChanged(EventArgs e)
        {
            CheckChanged(this, e);
        }

        /// <summary>
        /// The argument takes effect only when CanDisableContents is true; otherwise every child is
        /// forced enabled whatever the argument.
        /// </summary>
        private void EnableControls(bool isEnabled)
        {
            if (CanDisableContents)
            {
                foreach (Control control in Controls)
                {
                    control.Enabled = isEnabled;
                }
            }
            else
            {
                foreach (Control control in Controls)
                {
                    control.Enabled = true;
                }
            }
        }

        #endregion
    }
}
