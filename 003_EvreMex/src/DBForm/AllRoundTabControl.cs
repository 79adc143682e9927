/*
 * Paints a tab control whose tabs can sit on any of the four sides. OnHandleCreated writes the
 * stored alignment into the native window style as single-line, vertical and bottom bits.
 * OnCreateControl looks for the native up-down scroller child and wraps it, so its presses arrive
 * in updown_OnUpDown. OnPaint fills the page pane and then draws each tab through DrawTab, which
 * frames the tab with DrawVisualStyleTab or DrawSystemTab and draws the caption through a
 * rotate-and-translate matrix. Alignment must be set before the handle exists, because the style
 * bits are applied only in OnHandleCreated. DrawingTabArea is recomputed on each read and serves
 * as the tab clip region, the hot-tracking limit and the area repainted after a scroll.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing.Drawing2D;
namespace EvreMex.DBForm
{
    //回転などいろいろ実装してみたけど、C#では1.1の頃のであまりよくないね。やはり全描画で実装すべき。

    /// <summary>
    /// Exを表す
    /// </summary>
    public class AllRoundTabControl : TabControl
    {
        
        //WINAPI用定数
        const int GW_CHILD = 5;
        /// <summary>
        /// GetWindow with GW_CHILD returns the first child window and with GW_HWNDNEXT the next
        /// sibling; UpdateUpDownButton walks the children with this pair.
        /// </summary>
        const int GW_HWNDNEXT = 2;

        /// <summary>
        /// Common-control tab styles: clearing TCS_MULTILINE keeps the tabs in one scrolling row,
        /// TCS_VERTICAL stacks them on a side, and TCS_BOTTOM moves them to the far edge (bottom,
        /// or right when vertical).
        /// </summary>
        private const int TCS_MULTILINE = 0x200;
        private const int TCS_VERTICAL = 0x80;
        private const int TCS_BOTTOM = 0x0002;
        private const int GWL_STYLE = -16;
        /// <summary>
        /// For WM_HSCROLL, wParam carries SB_THUMBPOSITION in its low word and the target tab index
        /// in its high word; updown_OnUpDown builds this value.
        /// </summary>
        private const int WM_HSCROLL = 276; // Horizontal scroll
        private const int SB_THUMBPOSITION = 4;
        
        
        /// <summary>
        /// Stays null until UpdateUpDownButton finds the native up-down. DrawingTabArea subtracts
        /// the up-down's size only while this is non-null and the window is visible.
        /// </summary>
        private UpDownControl updown = null; 

        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr GetWindow(IntPtr hwnd, int uCmd);
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        private static extern int GetClassName(IntPtr hwnd, char[] classname, int maxcount);
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern int SetWindowLong32(IntPtr hWnd, int nIndex, int dwNewLong);
        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        private static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, IntPtr dwNewLong);
        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        private static extern IntPtr GetWindowLongPtr32(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll", EntryPoint = "GetWindowLongPtr")]
        private static extern IntPtr GetWindowLongPtr64(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Picks the export by pointer size because SetWindowLongPtr and GetWindowLongPtr are real
        /// exports only in 64-bit user32; in a 32-bit process the value is narrowed with ToInt32.
        /// </summary>
        public static IntPtr SetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
        {
            if (IntPtr.Size == 8)
                return SetWindowLongPtr64(hWnd, nIndex, dwNewLong);
            return new IntPtr(SetWindowLong32(hWnd, nIndex, dwNewLong.ToInt32()));
        }
        public static IntPtr GetWindowLongPtr(IntPtr hWnd, int nIndex)
        {
            if (IntPtr.Size == 8)
                return GetWindowLongPtr64(hWnd, nIndex);
            return GetWindowLongPtr32(hWnd, nIndex);
        }

        /// <summary>
        /// Walks the direct children of this control's window and wraps the first one whose class
        /// name is msctls_updown32, hooking its OnUpDown event. If no such child exists, updown
        /// keeps its previous value. The tabalign argument is not read. The 33-char buffer with a
        /// limit of 32 leaves room for the terminator, and the returned count sizes the string.
        /// </summary>
        private void UpdateUpDownButton(TabAlignment tabalign)
        {
            char[] buf = new char[33];
            IntPtr wp = GetWindow(Handle, GW_CHILD);
            while (wp != IntPtr.Zero)
            {
                int count = GetClassName(wp, buf, 32);
                string classname = new string(buf, 0, count);
                if (classname == "msctls_updown32")
                {
                    updown = new UpDownControl(wp);
                    updown.OnUpDown += new UpDownControl.OnUpDownEventHandler(updown_OnUpDown);
                    return;
                }
                wp = GetWindow(wp, GW_HWNDNEXT);
            }
        }

        /// <summary>
        /// Returns the index of the first tab whose rectangle Top is not negative, that is, the
        /// first tab not scrolled off above. Example: tabs 0 and 1 have Top &lt; 0 and tab 2 has
        /// Top 0, so result goes -1, 0, 1, 2 and 2 is returned. updown_OnUpDown checks TabCount
        /// before calling this.
        /// </summary>
        private int GetScrollPos()
        {
            int result = -1;
            Rectangle rc;
            do
            {
                rc = GetTabRect(++result);
            } while ((rc.Top < 0) && (result < TabCount));
            return result;
        }

        /// <summary>
        /// Runs on each up-down press and timer repeat; up is true when the press fell in the left
        /// or top half of the button. It first invalidates the tab area. For Top and Bottom it
        /// stops there and leaves scrolling to the native control. For Left and Right it moves the
        /// first visible index one step and sends it as a scroll message, with Math.Max keeping the
        /// index at 0 or above.
        /// </summary>
        private void updown_OnUpDown(bool up)
        {
            //非表示タブが数えられていないみたいだ。
            Invalidate(DrawingTabArea);
            if (TabCount == 0)
                return;
            if ((tabalign == TabAlignment.Top) || (tabalign == TabAlignment.Bottom))
            {
                return;
            }

            int pos;
            if (up)
                pos = Math.Max(0, GetScrollPos() - 1) << 16;
            else
                pos = Math.Max(0, GetScrollPos() + 1) << 16;
            // Example: first visible tab 3 and up pressed gives pos = 2 << 16, so wParam is
            // 0x20004 (index 2, SB_THUMBPOSITION).
            SendMessage(this.Handle, WM_HSCROLL, (IntPtr)(pos | SB_THUMBPOSITION), IntPtr.Zero);
        }
        

        /// <summary>
        /// True when TabRenderer can draw with visual styles; selects the themed or the classic
        /// path in OnPaint and DrawTab.
        /// </summary>
        private bool TRSupport
        {
            get { return TabRenderer.IsSupported; }
        }
        /// <summary>
        /// Turns off the themed page background and replaces the default Control gray with Window
        /// color, matching the Window-filled pane of the themed path. A page with any other
        /// BackColor keeps it.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            TabPage tabPage = e.Control as TabPage;
            if (tabPage != null)
            {
                tabPage.UseVisualStyleBackColor = false;
                if (tabPage.BackColor == SystemColors.Control)
                    tabPage.BackColor = System.Drawing.SystemColors.Window;
            }
            base.OnControlAdded(e);
        }

        //この間、非公開でした。メソッドの追加時、Alignment -> aligmentの偏差によってエラーが発生するため
        private TabAlignment tabalign = TabAlignment.Top;
        /// <summary>
        /// Hides the base Alignment, so the base TabControl keeps its own value. The setter only
        /// stores the field: painting sees a new value at once, but the native layout changes only
        /// when the next handle is created.
        /// </summary>
        public new TabAlignment Alignment
        {
            get { return tabalign; }
            set { tabalign = value; }
        }

        /// <summary>
        /// Edits the style before the base handler runs. Example for Right: clear 0x200, then OR in
        /// 0x80 and 0x2. Left gets only TCS_VERTICAL, Bottom only TCS_BOTTOM, and Top neither.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            long _style = (long)GetWindowLongPtr(this.Handle, GWL_STYLE);
            _style &= ~TCS_MULTILINE;	//del multiline...
            if ((tabalign == TabAlignment.Left) || (tabalign == TabAlignment.Right))
                _style |= TCS_VERTICAL;		//set vertical...

            if ((tabalign == TabAlignment.Right) || (tabalign == TabAlignment.Bottom))
                _style |= TCS_BOTTOM;		//set bottom...

            SetWindowLongPtr(this.Handle, GWL_STYLE, (IntPtr)_style);
            base.OnHandleCreated(e);
        }
        /// <summary>
        /// Runs once the handle exists. UserPaint routes all tab and pane drawing into OnPaint, and
        /// double buffering absorbs the full repaints triggered on every mouse move.
        /// </summary>
        protected override void OnCreateControl()
        {
            UpdateUpDownButton(tabalign);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            base.OnCreateControl();
        }
        //表示領域
        public Rectangle DrawingTabArea
        {
            // Takes the client rectangle minus one ItemSize extent along the alignment's axis,
            // then trims the up-down's width (Top/Bottom) or height (Left/Right) while that button
            // is visible. Example: Left with a 300×200 client, ItemSize.Width 80 and a visible
            // 20-high up-down gives (0,0,220,180).
            get
            {
                Rectangle tbr;
                switch (tabalign)
                {
                    case TabAlignment.Top:
                        tbr = new Rectangle(0, 0, ClientRectangle.Width, ClientRectangle.Height - ItemSize.Height);
                        break;
                    case TabAlignment.Left:
                        tbr = new Rectangle(0, 0, ClientRectangle.Width - ItemSize.Width, ClientRectangle.Height);
                        break;
                    case TabAlignment.Bottom:
                        tbr = new Rectangle(0, ItemSize.Height, ClientRectangle.Width, ClientRectangle.Height - ItemSize.Height);
                        break;
                    case TabAlignment.Right:
                        tbr = new Rectangle(ItemSize.Width, 0, ClientRectangle.Width - ItemSize.Width, ClientRectangle.Height);
                        break;
                    default:
                        tbr = ClientRectangle;
                        break;
                }
                if (updown != null)
                {
                    if (updown.Visible)
                    {
                        if ((tabalign == TabAlignment.Top) || (tabalign == TabAlignment.Bottom))
                            tbr.Width = tbr.Width - updown.Bound.Width;
                        else if ((tabalign == TabAlignment.Left) || (tabalign == TabAlignment.Right))
                            tbr.Height = tbr.Height - updown.Bound.Height;
                    };
                };
                return tbr;
            }
        }
        /// <summary>
        /// Invalidates everything on each move and on leave, so the Hot state chosen in
        /// DrawVisualStyleTab follows the mouse.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            Invalidate();
            base.OnMouseMove(e);
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            Invalidate();
            base.OnMouseLeave(e);
        }

        //タブ部分を描画してそこに選択中のページ分の領域を空けることで表現してます。
        protected override void OnPaint(PaintEventArgs e)
        {
            if (!Visible)
                return;

            Graphics g = e.Graphics;
            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
            //コントロール全体の表示領域
            Rectangle rc = ClientRectangle;

            // Fills the whole client with the parent's back color first, so the corners beside the
            // tabs match the parent. Without a parent this fill is skipped.
            if (Parent != null)
            {
                SolidBrush sb = new SolidBrush(Parent.BackColor);
                g.FillRectangle(sb, rc);
                sb.Dispose();
            }

            //tabalign(配置)ごとに表示領域を決定
            switch (tabalign)
            {
                // Cuts the tab strip off the pane: Top and Left move the origin past the strip,
                // while Bottom and Right only shrink the size. Example: Top with a 300×200 client
                // and ItemSize.Height 24 gives (0,24,300,176).
                case TabAlignment.Top:
                    rc.Y += ItemSize.Height;
                    rc.Height -= ItemSize.Height;
                    break;
                case TabAlignment.Bottom:
                    rc.Height -= ItemSize.Height;
                    break;
                case TabAlignment.Left:
                    rc.X += ItemSize.Width;
                    rc.Width -= ItemSize.Width;
                    break;
                case TabAlignment.Right:
                    rc.Width -= ItemSize.Width;
                    break;
            }
            if (TRSupport) // VisualStyle
            {
                VisualStyleRenderer vs = new VisualStyleRenderer(VisualStyleElement.Tab.Pane.Normal);
                if (tabalign == TabAlignment.Left || tabalign == TabAlignment.Right)
                {
                    rc.Inflate(-2, -2); rc.Height += 1;
                }
                else
                {
                    // Continuing the Top example: Inflate(-1,-1) gives (1,25,298,174), and the
                    // shift below gives (1,27,298,172).
                    rc.Inflate(-1, -1);
                    if (tabalign == TabAlignment.Top)
                    {
                        rc.Y += 2; rc.Height -= 2;
                    }
                }
                SolidBrush sb = new SolidBrush(SystemColors.Window);
                g.FillRectangle(sb, rc);
                sb.Dispose();

                // The border color comes from the Tab.Pane.Normal theme element; the short line
                // extends the top edge one pixel to the left of the rectangle.
                Pen p = new Pen(vs.GetColor(ColorProperty.BorderColorHint));
                g.DrawLine(p, rc.X - 1, rc.Y, rc.X, rc.Y);
                g.DrawRectangle(p, rc);
                p.Dispose();
            }
            else // System
            {
                // Classic pane: the rectangle is inset, filled with Control color and given a
                // raised 3D border; for Top the top edge drops one more pixel.
                if (tabalign == TabAlignment.Left || tabalign == TabAlignment.Right)
                    rc.Inflate(-1, -1);
                else
                {
                    rc.Inflate(0, -1);
                    if (tabalign == TabAlignment.Top)
                        rc.Y += 1;
                    rc.Height -= 1;
                }

                SolidBrush sb = new SolidBrush(SystemColors.Control);
                g.FillRectangle(sb, rc);
                sb.Dispose();

                ControlPaint.DrawBorder3D(g, rc, Border3DStyle.Raised);
            }
            // Unselected tabs are drawn first and the selected tab last, so its enlarged frame
            // overlaps its neighbours. All tabs are clipped to DrawingTabArea.
            g.SetClip(DrawingTabArea);  // タブ描画をクリップ
            for (int i = 0; i < TabCount; i++)
            {
                if (SelectedIndex != i)
                    DrawTab(g, TabPages[i], i);
            }

            if (SelectedIndex >= 0)
                DrawTab(g, TabPages[SelectedIndex], SelectedIndex);

            g.ResetClip();
            base.OnPaint(e);
        }

        //Tab描画
        private void DrawTab(Graphics g, TabPage page, int index)
        {
            // Skips any tab whose rectangle starts outside the client area, such as tabs scrolled
            // away with a negative Top.
            Rectangle rc = GetTabRect(index);
            if (rc.Left < 0 || rc.Top < 0 || rc.Left > ClientSize.Width || rc.Top > ClientSize.Height)
                return;

            Boolean selected = (SelectedIndex == index);

            Rectangle tbr;
            // Both frame painters return the caption box in unrotated coordinates, with its width
            // running along the text; the matrix below places that box over the tab.
            if (TRSupport) tbr = DrawVisualStyleTab(g, selected, rc);    //VisualStyles
            else tbr = DrawSystemTab(g, selected, rc);                  //System

            //文字列表示用Meterxクスを回転&上下反転
            Matrix mat = new Matrix();
            // Left rotates the text -90° so it reads bottom to top, then moves it down by
            // tbr.Width (the tab's height) so the rotated box lands inside the tab. Right rotates
            // +90° and moves it right by tbr.Height. Small ±1–2 px nudges differ for selected and
            // unselected tabs to match their frame offsets.
            switch (tabalign)
            {
                case TabAlignment.Top:
                    mat.Translate(rc.X + (selected ? -1 : 1),
                                  rc.Y + (selected ? 0 : 2), MatrixOrder.Append);
                    break;
                case TabAlignment.Left:
                    mat.Rotate(-90.0f, MatrixOrder.Append);
                    mat.Translate(rc.X + (selected ? -1 : 1),
                                  rc.Y + tbr.Width + (selected ? 0 : 1), MatrixOrder.Append);
                    break;
                case TabAlignment.Bottom:
                    mat.Translate(rc.X + (selected ? -1 : 1),
                                  rc.Y + (selected ? 2 : 0), MatrixOrder.Append);
                    break;
                case TabAlignment.Right:
                    mat.Rotate(90.0f, MatrixOrder.Append);
                    mat.Translate(rc.X + tbr.Height + (selected ? 0 : -2),
                                  rc.Y + (selected ? 0 : 2), MatrixOrder.Append);
                    break;
                default:
                    break;
            }
            g.Transform = mat;

            //テキスト描画
            SolidBrush sb = new SolidBrush(page.ForeColor);    // ← TabPageのForeColorじゃんw
            StringFormat sf = StringFormat.GenericDefault;
            // The caption is centered both ways in tbr and trimmed with an ellipsis when it is
            // longer than the tab.
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;
            sf.Trimming = StringTrimming.EllipsisCharacter;
            g.DrawString(page.Text, page.Font, sb, tbr, sf);
            sb.Dispose();

            // Restores client coordinates for the next tab and for the rest of OnPaint.
            g.ResetTransform();
        }

        // システム側でのデザイン用の描画
        private Rectangle DrawSystemTab(Graphics g, Boolean selected, Rectangle rc)
        {
            // Omits the border side that faces the pane, so the tab opens into it.
            Border3DSide mask = Border3DSide.All;
            switch (tabalign)
            {
                case TabAlignment.Top:
                    mask &= ~Border3DSide.Bottom;
                    break;
                case TabAlignment.Left:
                    mask &= ~Border3DSide.Right;
                    break;
                case TabAlignment.Bottom:
                    mask &= ~Border3DSide.Top;
                    break;
                case TabAlignment.Right:
                    mask &= ~Border3DSide.Left;
                    break;
            }

            Rectangle tbr;
            // Example, a Top tab at (10,2,60,20): selected becomes (8,2,63,22) and grows toward
            // the pane; unselected becomes (10,4,60,18). A selected tab therefore stands 4 px
            // taller than an unselected one.
            if (tabalign == TabAlignment.Top || tabalign == TabAlignment.Bottom)
            {
                tbr = new Rectangle(0, 0, rc.Width, rc.Height);

                if (selected)
                {
                    rc.Width += 3; rc.X -= 2; rc.Height += 2;
                    if (tabalign == TabAlignment.Bottom)
                        rc.Y -= 2;
                }
                else
                {
                    if (tabalign == TabAlignment.Top)
                        rc.Y += 2;
                    rc.Height -= 2;
                }
                ControlPaint.DrawBorder3D(g, rc, Border3DStyle.Raised, mask);
            }
            else // 90度回転
            {
                // The caption box swaps width and height for the later rotation. Every side tab
                // moves 1 px left; a selected one also grows 2 wider and 3 taller and shifts up 1,
                // while an unselected one moves 2 right and narrows by 2.
                tbr = new Rectangle(0, 0, rc.Height, rc.Width);

                rc.X -= 1;
                if (selected)
                {
                    rc.Height += 3; rc.Y -= 1; rc.Width += 2;
                }
                else  // selectedでないので左右幅を縮める
                {
                    rc.X += 2; rc.Width -= 2;
                }
                ControlPaint.DrawBorder3D(g, rc, Border3DStyle.Raised, mask);
            }
            return tbr;
        }

        // VisualStyle側でのデザイン用の描画
        private Rectangle DrawVisualStyleTab(Graphics g, Boolean selected, Rectangle rc)
        {
            // 回転していないときのタブ全体の矩形
            Rectangle tbr;
            // Draws the themed tab upright into an off-screen bitmap of the unrotated size, then
            // flips or rotates that bitmap onto the tab, because DrawTabItem draws a top-style
            // tab.
            if (tabalign == TabAlignment.Left || tabalign == TabAlignment.Right)
                tbr = new Rectangle(0, 0, rc.Height, rc.Width);
            else
                tbr = new Rectangle(0, 0, rc.Width, rc.Height);

            // ほんとは選択時は横幅が3pixel描画するほうがWindowsの仕様らしいが、
            // 90度ごとの回転でズレが発生するのでずっと広くとっておく
            if (selected)
            {
                // Example: a 60×20 selected tab gives a 63×21 bitmap, and txtRect below becomes
                // 63×22, so its bottom row falls outside the bitmap. An unselected tab keeps
                // 60×20, with txtRect at (0,1,60,18).
                tbr.Width += 3;
                tbr.Height += 1;
            }

            // http://support.microsoft.com/?scid=kb%3Bja%3B307397&x=12&y=12
            // この実装だとビットマップを一回つくってるので↑の方法だと重い部分は改善されるが、
            // TabRendererクラスを使ったほうがいいかもしれない。
            Bitmap tbi = new Bitmap(tbr.Width, tbr.Height);
            Graphics g2 = Graphics.FromImage(tbi);

            Rectangle txtRect = tbr;
            if (selected)
                txtRect.Height += 1;
            else
            {
                txtRect.Y += 1; txtRect.Height -= 2;
            }

            TabItemState state;
            if (selected)
            {
                state = TabItemState.Selected;
            }
            else
            {
                // MousePosition is in screen coordinates. The tab is Hot only if the mouse is
                // inside both this tab and DrawingTabArea, which leaves out the up-down region.
                Point pnt = this.PointToClient(Control.MousePosition);
                if (rc.Contains(pnt) && DrawingTabArea.Contains(pnt))
                    state = TabItemState.Hot;
                else
                    state = TabItemState.Normal;
            }

            // Visualstylesタブの実際の描画
            TabRenderer.DrawTabItem(g2, txtRect, state);

            g2.Dispose();

            // Bottom flips the image vertically and moves it back down by its height. Right
            // rotates 90° and shifts by tbr.Height so the outer edge faces right. Left rotates and
            // then mirrors horizontally, which puts the outer edge on the left with no extra
            // shift.
            Matrix mat = new Matrix();
            if (tabalign == TabAlignment.Top || tabalign == TabAlignment.Bottom)
            {
                if (tabalign == TabAlignment.Bottom)
                {
                    mat.Scale(1.0f, -1.0f, MatrixOrder.Append);
                    mat.Translate(0.0f, tbr.Height, MatrixOrder.Append);
                }
                else if (!selected)
                {
                    mat.Translate(0.0f, 1, MatrixOrder.Append);
                }
                if (selected)
                {
                    mat.Translate(-2, 0, MatrixOrder.Append);
                }
            }
            else  // 左右
            {
                mat.Rotate(90.0f, MatrixOrder.Append);
                if (tabalign == TabAlignment.Right)
                {
                    mat.Translate(tbr.Height + 1, 0, MatrixOrder.Append);
                    if (!selected)
                        mat.Translate(-2, 0, MatrixOrder.Append);
                }
                else
                {
                    mat.Scale(-1.0f, 1.0f, MatrixOrder.Append);
                    if (selected)
                        mat.Translate(1, 0, MatrixOrder.Append);
                }
                if (selected)
                {
                    mat.Translate(-2, -1, MatrixOrder.Append);
                }
            }
            // Visual Stylesを使って書かれた画像を回転させたものを描画。もっと良い方法ありそうだが・・
            mat.Translate(rc.X, rc.Y, MatrixOrder.Append);
            g.Transform = mat;

            g.DrawImage(tbi, tbr, tbr, System.Drawing.GraphicsUnit.Pixel);
            tbi.Dispose();
            g.ResetTransform();
            // The returned caption box includes the selected-tab enlargement, and DrawTab uses it
            // to size and place the text.
            return tbr;
        }
    }
}
