/*
 * Draws a palette of colour boxes on a 16-column grid and tracks the box under the mouse.
 * OnMouseMove turns the pointer position into an index into colors, moves the focus frame with
 * DrawFocus and sets the tooltip. OnClick stores the hovered colour and raises ItemSelected.
 * GetRectFromColorPos is the inverse of the hit test in OnMouseMove, and OnPaint, DrawFocus and
 * OnMouseMove all rely on the same layout: a first row of 16 boxes at y=2, further rows from y=17,
 * and boxes 12 pixels square.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace EvreMex.Tool {
    public class ColorSelectorControl : Control {
        /// <summary>
        /// Raised by OnClick after SelectedColor has been updated.
        /// </summary>
        public event EventHandler ItemSelected;
        public Color SelectedColor {
            get { return selcolor; }
        }

        enum FocusType {
            None,
            Focus,
            Select
        };


        const int box_size = 12;
        const int box_margin = 2;

        /// <summary>
        /// The first 16 entries fill the top row, and the rest continue row by row from y=17. The
        /// SystemColors.WindowText entry stands for the default colour and shows ExtraColorName as
        /// its tooltip.
        /// </summary>
        Color[] colors = new Color[] {
                Color.Black, Color.Green, Color.Lime, Color.Teal, Color.Aqua, Color.Navy, Color.Blue,
                Color.Purple, Color.Fuchsia, Color.Maroon, Color.Red, Color.Olive, Color.Yellow, Color.White,
                Color.Silver, Color.Gray, Color.DimGray, Color.DarkOliveGreen, Color.DarkGreen, Color.DarkSlateGray,
                Color.SlateGray, Color.DarkBlue, Color.MidnightBlue, Color.Indigo, Color.DarkMagenta, Color.Brown,
                Color.DarkRed, Color.Sienna, Color.SaddleBrown, Color.DarkGoldenrod, Color.Beige, Color.Honeydew,
                Color.DarkGray, Color.OliveDrab, Color.ForestGreen, Color.DarkCyan, Color.LightSlateGray, Color.MediumBlue,
                Color.DarkSlateBlue, Color.DarkViolet, Color.MediumVioletRed, Color.IndianRed, Color.Firebrick, Color.Chocolate,
                Color.Peru, Color.Goldenrod, Color.LightGoldenrodYellow, Color.MintCream, Color.LightGray, Color.YellowGreen,
                Color.SeaGreen, Color.CadetBlue, Color.SteelBlue, Color.RoyalBlue, Color.BlueViolet, Color.DarkOrchid,
                Color.DeepPink, Color.RosyBrown, Color.Crimson, Color.DarkOrange, Color.BurlyWood, Color.DarkKhaki,
                Color.LightYellow, Color.Azure, Color.Gainsboro, Color.LawnGreen, Color.MediumSeaGreen, Color.LightSeaGreen,
                Color.DeepSkyBlue, Color.DodgerBlue, Color.SlateBlue, Color.MediumOrchid, Color.PaleVioletRed, Color.Salmon,
                Color.OrangeRed, Color.SandyBrown, Color.Tan, Color.Gold, Color.Ivory, Color.GhostWhite,
                Color.WhiteSmoke, Color.Chartreuse, Color.LimeGreen, Color.MediumAquamarine, Color.DarkTurquoise, Color.CornflowerBlue,
                Color.MediumSlateBlue, Color.Orchid, Color.HotPink, Color.LightCoral, Color.Tomato, Color.Orange,
                Color.Bisque, Color.Khaki, Color.Cornsilk, Color.Linen, Color.GhostWhite, Color.GreenYellow,
                Color.DarkSeaGreen, Color.Turquoise, Color.MediumTurquoise, Color.SkyBlue, Color.MediumPurple, Color.Violet,
                Color.LightPink, Color.DarkSalmon, Color.Coral, Color.NavajoWhite, Color.BlanchedAlmond, Color.PaleGoldenrod,
                Color.OldLace, Color.SeaShell, Color.PapayaWhip, Color.PaleGreen, Color.SpringGreen, Color.Aquamarine,
                Color.PowderBlue, Color.LightSkyBlue, Color.LightSteelBlue, Color.Plum, Color.Pink, Color.LightSalmon,
                Color.Wheat, Color.Moccasin, Color.AntiqueWhite, Color.LemonChiffon, Color.FloralWhite, Color.Snow,
                Color.AliceBlue, Color.LightGreen, Color.MediumSpringGreen, Color.PaleTurquoise, Color.LightCyan, Color.LightBlue,
                Color.Lavender, Color.Thistle, Color.MistyRose, Color.PeachPuff, SystemColors.WindowText
            };


        /// <summary>
        /// Index of the box under the mouse, or -1 when there is none.
        /// </summary>
        int colorpos = -1;
        Color selcolor = Color.Black;
        string extracolor = "Default";

        public ColorSelectorControl() {
            tooltip = new ToolTip();
            // The width of 196 is 16 boxes of 12 pixels plus a 2-pixel margin on each side.
            ClientSize = new Size(196, 117);
        }


        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);

            Graphics g = e.Graphics;

            Rectangle rc = new Rectangle();
            rc.X = 2;
            rc.Y = 2;
            rc.Width = 192;
            rc.Height = box_size;
            // Background strip behind the top row, 16 × 12 = 192 pixels wide.
            g.FillRectangle(new SolidBrush(SystemColors.InactiveBorder), rc);

            // ytop is 15, so the second area starts at y=17, and its 96-pixel height holds eight
            // 12-pixel rows.
            int ytop = rc.Bottom + 1;
            rc.X = 2;
            rc.Y = 2 + ytop;
            rc.Width = 192;
            rc.Height = 96;
            g.FillRectangle(new SolidBrush(SystemColors.InactiveBorder), rc);

            for (int i = 0; i < colors.Length; i++) {
                Rectangle rectbox = GetRectFromColorPos(i);
                // Shrinks each box by one pixel on every side, leaving a background border for the
                // focus frame drawn by DrawFocus.
                rectbox.Inflate(-1, -1);

                g.FillRectangle(new SolidBrush(colors[i]), rectbox);
            }

            // Redraws the hover frame, because repainting the boxes covers any frame that was
            // drawn outside OnPaint.
            DrawFocus(colorpos, FocusType.Focus);
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);

            int x = 0, y = 0;
            // For example, at (30, 40) x = 28/12 = 2 and y = 1 + 23/12 = 2, giving pos 2 + 2*16 =
            // 34. Columns past 15 are set to 1000 so that pos falls out of range.
            x = (e.Location.X - 2) / box_size;
            if (x >= 16) {
                x = 1000;
            }
            if (e.Location.Y < 14) {
                y = 0;
            }
            else {
                y = 1 + (e.Location.Y - 17) / box_size;
            }

            int pos = x + y * 16;
            // Outside the grid the old frame is erased, the tooltip is cleared and colorpos is
            // reset, so a click selects nothing.
            if (pos < 0 || pos >= colors.Length) {
                DrawFocus(colorpos, FocusType.None);
                tooltip.SetToolTip(this, string.Empty);
                colorpos = -1;
            }
            else {
                // Acts only when the pointer reaches a different box, so the frame and tooltip are
                // not redrawn on every move within one box.
                if (colorpos != pos) {
                    // 以前の物をフォーカス解除
                    DrawFocus(colorpos, FocusType.None);

                    // 新しいフォーカス
                    DrawFocus(pos, FocusType.Focus);

                    // SystemColors.WindowText は既定色として特殊処理
                    if (colors[pos] == SystemColors.WindowText) {
                        tooltip.SetToolTip(this, extracolor);
                    }
                    else {
                        tooltip.SetToolTip(this, colors[pos].Name);
                    }

                    colorpos = pos;
                }
            }
        }

        public string ExtraColorName {
            get { return extracolor; }
            set { extracolor = value; }
        }


        protected override void OnClick(EventArgs e) {
            base.OnClick(e);
            // Ignores clicks when no box is hovered.
            if (colorpos >= 0 && colorpos < colors.Length) {
                selcolor = colors[colorpos];
                ItemSelected(this, e);
            }
        }

        ToolTip tooltip;

        /// <summary>
        /// Row 0 sits at y=2 and later rows at 17 plus 12 per row. Index 34 gives x = 2 + 2*12 = 26
        /// and y = 17 + 1*12 = 29, the box that the mouse example at (30, 40) falls into.
        /// </summary>
        private Rectangle GetRectFromColorPos(int cpos) {
            Rectangle rc = new Rectangle();
            rc.Width = box_size;
            rc.Height = box_size;
            rc.X = 2 + (cpos % 16) * box_size;
            if (cpos < 16) {
                rc.Y = 2;
            }
            else {
                rc.Y = 17;
                rc.Y += ((cpos - 16) / 16) * (box_size);
            }
            return rc;
        }

        /// <summary>
        /// Draws directly on the control through CreateGraphics. FocusType.None draws in the
        /// background colour, which erases an earlier frame. Out-of-range indexes such as -1 are
        /// ignored.
        /// </summary>
        private void DrawFocus(int cpos, FocusType type) {
            if (cpos < 0 || cpos >= colors.Length) {
                return;
            }

            Graphics g = this.CreateGraphics();
            Pen pen;
            switch (type) {
                case FocusType.Focus:
                    pen = new Pen(SystemColors.ActiveBorder);
                    break;
                case FocusType.Select:
                    pen = new Pen(SystemColors.Highlight);
                    break;
                default:
                    pen = new Pen(SystemColors.InactiveBorder);
                    break;
            }

            Rectangle rc = GetRectFromColorPos(cpos);
            // DrawRectangle with a one-pixel pen covers Width+1 by Height+1 pixels, so shrinking
            // by one keeps the frame inside the box's 12 pixels.
            rc.Width -= 1;
            rc.Height -= 1;
            g.DrawRectangle(pen, rc);

            pen.Dispose();
            g.Dispose();
        }
    }
}
