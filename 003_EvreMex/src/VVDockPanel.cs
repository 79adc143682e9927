/*
 * A side panel that holds several child controls, shows one at a time, and switches between them
 * through checkable buttons on an internal ToolStrip. Two instances are paired through
 * AnotherDockPanel: each caps its maximum width using the partner's width, refuses a control whose
 * type already sits in either panel, and passes its active control to the partner from a title bar
 * button. While unpinned (Dock None) it floats over the MDI client area. It folds to a narrow
 * strip when focus leaves and unfolds to lastwidth when the mouse enters that strip. The title bar
 * buttons and the width-drag edge are hit-tested against rectangles that OnSizeChanged recomputes
 * on every resize.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace EvreMex
{
	/// <summary>
	/// 左右ドッキング可能なパネル
	/// </summary>
	public class VVDockPanel : UserControl
	{
		#region フィールド
		/// <summary>最小幅</summary>
		private const int minwidth = 100;

		/// <summary>折りたたみ幅(ビジブルボタンバーのサイズ)</summary>
		private const int foldwidth = 24;

		/// <summary>アクティブコントロール</summary>
		Control activecontrol;

		/// <summary>固定するかどうか</summary>
		bool pinned = true;

		/// <summary>左ドッキングかどうか</summary>
		bool leftdock = true;

		/// <summary>タイトルバー上のフォント</summary>
		Font titlefont;

		/// <summary>このVVDockPanelのパートナーとなるVVDockPanel</summary>
		VVDockPanel another;

		/// <summary>ペインの一番下に配置されたビジブルボタンバー</summary>
		ToolStrip tool;
		/// <summary>ピンのサイズ</summary>
		Rectangle pin_rc;
		/// <summary>閉じるボタンのサイズ</summary>
		Rectangle cur_rc;
		/// <summary>タイトルバーのサイズ</summary>
		Rectangle head_rc;
		/// <summary>幅のドラッグ領域</summary>
		Rectangle move_rc;

		/// <summary>最後が押されたビジブルボタン</summary>
		ToolStripButton lastbutton;
		/// <summary>ロックが実行中かどうか</summary>
		bool lockchenge;
		/// <summary>ピンボタンの状態</summary>
		int pinstate;
		/// <summary>閉じるボタンの状態</summary>
		int curstate;
		/// <summary>幅のドラッグ中かどうか</summary>
		bool isdown_move;
		/// <summary>ドラッグ元の座標</summary>
		Point beforept;

		/// <summary>折りたたまれているかどうか</summary>
		bool folded;

		/// <summary>折り畳み時の前回の幅</summary>
		int lastwidth;
		#endregion

		#region プロパティ
		/// <summary>
		/// このVVDockPanelのパートナーとなるVVDockPanel
		/// </summary>
		public VVDockPanel AnotherDockPanel
		{
			get { return another; }
			// AppendSubPanel and OnSizeChanged dereference the partner, so it must be set before
			// either runs.
			set { another = value; }
		}

		/// <summary>
		/// 左ドッキングかどうか
		/// </summary>
		public bool LeftDock
		{
			get { return leftdock; }
			// Read on every layout, drag and paint; the setter only stores the flag, so the layout
			// changes at the next resize.
			set { leftdock = value; }
		}
		#endregion

		#region コンストラクタ

		/// <summary>
		/// The panel starts hidden; AppendSubPanel makes it visible once a control is added. The
		/// ToolStrip is not docked because OnSizeChanged places it by hand, either as a bar at the
		/// bottom or over the whole folded panel.
		/// </summary>
		public VVDockPanel()
		{
			DoubleBuffered = true;
			this.Visible = false;

			// Uses the control font's family at a fixed 10 points.
			this.titlefont = new Font(this.Font.Name, 10f);

			Size ss = this.MinimumSize;
			ss.Width = minwidth;
			this.MinimumSize = ss;

			tool = new ToolStrip();
			tool.AutoSize = false;
			tool.Dock = DockStyle.None;
			tool.Margin = new Padding(0, 0, 0, 0);
			tool.Padding = new Padding(0, 0, 0, 0);
			tool.GripMargin = new Padding(0, 0, 0, 0);
			tool.Renderer = new VVTabRenderer();
			tool.MouseEnter += OnEnterToolStrip;
			tool.OverflowButton.DropDownDirection = ToolStripDropDownDirection.Right;
			// Seeds lastwidth so that unfolding has a width to restore even before any resize.
			lastwidth = this.Size.Width;
			this.Controls.Add(tool);
		}
		#endregion

		#region 各イベントハンドラ
		protected override void OnLoad(EventArgs e)
		{
			Form f = this.FindForm();
			// Hooking the owning form's SizeChanged lets ResizePanel follow window resizes that do
			// not resize this panel.
			f.SizeChanged += OnParentFormSizeChanged;
		}

		/// <summary>
		/// フォームのサイズが変更されたとき、左右ドックのパネルを調節
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnParentFormSizeChanged(object sender, EventArgs e)
		{
			ResizePanel();
		}

		/// <summary>
		/// Runs only for a floating panel or a maximized form. It gives the panel the height of the
		/// first MdiClient among the form's controls and aligns it with that client's left edge, or
		/// its right edge for a right-hand panel. With an MdiClient at (150, 30), size 600x400, and
		/// a right panel 200 wide: Location becomes (750 - 200, 30) = (550, 30) and Size (200,
		/// 400). Without an MdiClient nothing changes.
		/// </summary>
		private void ResizePanel()
		{
			Form f = this.FindForm();
			if (f == null)
			{
				return;
			}
			if (this.Dock == DockStyle.None || f.WindowState == FormWindowState.Maximized)
			{
				foreach (Control c in f.Controls)
				{
					if (c is MdiClient)
					{
						MdiClient mdi = (MdiClient)c;
						if (leftdock)
						{
							this.Size = new Size(Size.Width, mdi.Height);
							this.Location = mdi.Location;
						}
						else
						{
							this.Size = new Size(Size.Width, mdi.Height);
							this.Location = new Point(mdi.Right - this.Size.Width, mdi.Top);
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// 引数のコントロールをタイトルバー、ビジブルバーを除く領域に配置
		/// </summary>
		/// <param name="c"></param>
		private void AdjustControl(Control c)
		{
			if (c == null)
			{
				// activecontrol is null while no child is shown.
				return;
			}
			// Content starts at y 21, below the 20-pixel title bar. The right-hand panel starts at
			// x 4 to leave its 4-pixel drag strip free at the left.
			if (leftdock)
			{
				c.Location = new Point(2, 21);
			}
			else
			{
				c.Location = new Point(4, 21);
			}
			// The 2 pixels match the border OnPaint draws only while floating.
			int adjustwidth = this.Dock == DockStyle.None ? 2 : 0;
			if (leftdock)
			{
				// With a docked client 300x500 and a 24-high bar: size = (300 - 6, 500 - 21 - 24 +
				// 1) = (294, 456).
				c.Size = new Size(ClientSize.Width - 6 - adjustwidth, ClientSize.Height - c.Top - tool.Height + 1);
			}
			else
			{
				if (this.Dock == DockStyle.None)
				{
					// A floating right panel moves the content to x 6 to clear the border lines
					// drawn at x 0 and 1.
					c.Left = 6;
				}
				c.Size = new Size(ClientSize.Width - 6 - adjustwidth, ClientSize.Height - c.Top - tool.Height + 1);
			}
		}

		/// <summary>
		/// ビジブルボタンバーにアイコンを追加し、コントロールもその上でドックに配置
		/// </summary>
		/// <param name="c"></param>
		/// <param name="text"></param>
		/// <param name="icon"></param>
		public void AppendSubPanel(Control c, string text, Image icon)
		{
			// Types are compared exactly across this panel and the partner, so each type appears
			// at most once in the pair and a duplicate is silently ignored.
			foreach (Control pnl in Controls)
			{
				if (pnl.GetType() == c.GetType())
				{
					return;
				}
			}
			foreach (Control pnl in another.Controls)
			{
				if (pnl.GetType() == c.GetType())
				{
					return;
				}
			}
			// The control is hidden before it is added; Show then sizes it, makes it visible and
			// hides the others.
			c.Visible = false;
			Controls.Add(c);
			Show(c);
			foreach (ToolStripButton b in tool.Items)
			{
				b.Checked = false;
			}
			ToolStripButton tb = new ToolStripButton(icon);
			tb.ToolTipText = text;
			tb.CheckOnClick = true;
			tb.Padding = new Padding(5);
			// The tags link both ways (button to control, control to button). GetDockedControls,
			// Show, ActivePanel, RemoveSubPanel, MoveControl and DrawTitleBar all depend on this
			// link.
			tb.Tag = c;
			c.Tag = tb;
			tb.CheckedChanged += OnCheckChanged;
			tool.Items.Add(tb);
			// Checking the new button raises OnCheckChanged, which shows the control and records
			// the button as lastbutton.
			tb.Checked = true;
			Visible = true;
		}

		/// <summary>
		/// ビジブルボタンバー上にあるボタンから、対応するコントロール配列を取得
		/// </summary>
		/// <returns></returns>
		public Control[] GetDockedControls()
		{
			// The result follows button order on the bar, which is insertion order.
			List<Control> list = new List<Control>();
			foreach (ToolStripItem i in tool.Items)
			{
				if (i.Tag is Control)
				{
					list.Add((Control)i.Tag);
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// ビジブルボタンのチェック状態が変わったときのイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnCheckChanged(object sender, EventArgs e)
		{
			// Show and the loop below set Checked on other buttons, which raises this handler
			// again; the flag makes those nested calls return at once.
			if (lockchenge)
			{
				return;
			}
			lockchenge = true;

			// CheckOnClick unchecks the current button when it is clicked again, so it is
			// re-checked to keep one page selected.
			if (lastbutton == sender)
			{
				lastbutton.Checked = true;
			}
			else
			{
				ToolStripButton thisbutton = sender as ToolStripButton;
				// Only the first other checked button is cleared here; Show then sets every
				// button's state from its tag.
				foreach (ToolStripButton tb in tool.Items)
				{
					if (tb != thisbutton && tb.Checked)
					{
						tb.Checked = false;
						break;
					}
				}
				Show(thisbutton.Tag as Control);
				lastbutton = thisbutton;
			}
			lockchenge = false;
		}

		/// <summary>
		/// ビジブルボタンバーにあるコントロールを削除
		/// </summary>
		/// <param name="controltype"></param>
		public Control RemoveSubPanel(Type controltype)
		{
			// Matches the exact runtime type. Returns the removed control, or null when none
			// matches.
			foreach (Control c in Controls)
			{
				if (c.GetType() == controltype)
				{
					if (c.Tag is ToolStripButton)
					{
						tool.Items.Remove((ToolStripButton)c.Tag);
					}
					Controls.Remove(c);
					// A count of 1 means only the ToolStrip remains, so the panel hides and
					// forgets its active control.
					if (Controls.Count == 1)
					{
						Visible = false;
						activecontrol = null;
					}
					else
					{
						// Otherwise the first remaining child that is not the ToolStrip becomes
						// the shown page.
						foreach (Control v in Controls)
						{
							if (!(v is ToolStrip))
							{
								Show(v);
								((ToolStripButton)v.Tag).Checked = true;
								break;
							}
						}
					}
					return c;
				}
			}
			return null;
		}

		#endregion

		#region メソッド

		/// <summary>
		/// 引数のコントロールを表示
		/// </summary>
		/// <param name="c"></param>
		public void Show(Control c)
		{
			// A control that is not a child here is ignored, but the title bar is still repainted.
			if (Controls.Contains(c))
			{
				AdjustControl(c);
				c.Visible = true;
				this.activecontrol = c;
				// Every other child except the ToolStrip is hidden, so at most one page is
				// visible.
				foreach (Control ctrl in Controls)
				{
					if (!(ctrl is ToolStrip) && c != ctrl)
					{
						ctrl.Visible = false;
					}
				}
				// When Show is called from outside OnCheckChanged, these assignments can raise
				// CheckedChanged and re-enter that handler.
				foreach (ToolStripButton b in tool.Items)
				{
					if (b.Tag == c)
					{
						b.Checked = true;
					}
					else
					{
						b.Checked = false;
					}
				}
			}
			// Repaints the title so its text follows the new active control.
			Invalidate(head_rc);
		}

		/// <summary>
		/// 引数の名前のコントロールを表示
		/// </summary>
		/// <param name="pname"></param>
		public void Show(string pname)
		{
			// Matches the type's simple Name; the first match wins, and no match does nothing.
			foreach (ToolStripButton tb in tool.Items)
			{
				Control c = tb.Tag as Control;
				if (c != null && c.GetType().Name == pname)
				{
					Show(c);
					return;
				}
			}
		}

		/// <summary>
		/// 現在表示しているコントロールを取得する
		/// </summary>
		public Control ActivePanel
		{
			get
			{
				// Reads the first checked button, not activecontrol; returns null when no button
				// is checked.
				foreach (ToolStripButton tb in tool.Items)
				{
					if (tb.Checked)
					{
						return tb.Tag as Control;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// サイズ変更時のイベントハンドラ
		/// </summary>
		/// <param name="e"></param>
		protected override void OnSizeChanged(EventArgs e)
		{
			int adjustwidth = this.Dock == DockStyle.None ? 2 : 0;

			Form f = this.FindForm();
			if (f != null)
			{
				if (f.WindowState == FormWindowState.Minimized)
				{
					// Returns before base.OnSizeChanged, so a minimized form also suppresses the
					// SizeChanged event.
					return;
				}
				// Each panel's maximum width is the form's client width minus the other panel's
				// width, minwidth and 10. For a client 1000 wide, a visible partner 250 wide and
				// this panel 300 wide: this max = 1000 - 250 - 110 = 640 and the partner max =
				// 1000 - 300 - 110 = 590.
				Size size = MaximumSize;
				int anotherwidth = another.Visible ? another.Width : 0;
				size.Width = f.ClientRectangle.Width - anotherwidth - minwidth - 10;
				size.Height = Height + minwidth;
				MaximumSize = size;
				size = another.MaximumSize;
				size.Width = f.ClientRectangle.Width - Width - minwidth - 10;
				size.Height = Height + minwidth;
				another.MaximumSize = size;
				Invalidate();
			}

			// For a docked left panel 200 wide: the move button is at (182, 3), the pin is at x
			// 164 just left of it, and the drag strip is (196, 20, 4, Height - 20).
			if (leftdock)
			{
				head_rc = new Rectangle(0, 0, Width - adjustwidth, 20);
				cur_rc = new Rectangle(ClientSize.Width - 2 - 16 - adjustwidth, 3, 16, 16);
				pin_rc = cur_rc;
				pin_rc.X -= 18;
				move_rc = new Rectangle(Width - 4 - adjustwidth, 20, 4, Height - 20);
			}
			else
			{
				Form ownerform = FindForm();
				if (ownerform != null)
				{
					// A right panel keeps its right edge on the form's client edge less padding,
					// so any width change grows it to the left.
					Left = ownerform.ClientRectangle.Right - ownerform.Padding.Right - Width;
				}
				head_rc = new Rectangle(adjustwidth, 0, Width, 20);
				cur_rc = new Rectangle(5 + adjustwidth, 3, 16, 16);
				pin_rc = cur_rc;
				pin_rc.X += 18;
				move_rc = new Rectangle(adjustwidth, 20, 4, Height - 20);
			}
			// Unfolded, the bar is foldwidth high near the bottom; folded, it covers the whole
			// panel and its buttons stack vertically.
			if (!folded)
			{
				if (leftdock)
				{
					tool.Location = new Point(0, ClientSize.Height - 22);
					tool.Size = new Size(ClientSize.Width - 4 - adjustwidth, foldwidth);
				}
				else
				{
					tool.Location = new Point(4 + adjustwidth, ClientSize.Height - 22);
					tool.Size = new Size(ClientSize.Width - 4 - adjustwidth, foldwidth);
				}
			}
			else
			{
				if (leftdock)
				{
					tool.Location = new Point(-2, 0);
					tool.Size = this.Size;
				}
				else
				{
					tool.Location = new Point(0, 0);
					tool.Size = new Size(Width + 2, Height);
				}
			}
			AdjustControl(activecontrol);
			if (!folded)
			{
				// Width is recorded only while unfolded, so the folded strip's width never
				// replaces the width to restore.
				lastwidth = this.Width;
			}
			base.OnSizeChanged(e);
		}

		/// <summary>
		/// マウス移動時の処理(タイトルバーのボタンとタッチ判定、ドラッグ判定)
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			// Hovering sets a button's state to 1. Capture keeps mouse moves arriving after the
			// pointer leaves, so the last branch can clear the hover.
			if (cur_rc.Contains(e.Location))
			{
				pinstate = 0;
				if (curstate == 0)
				{
					Capture = true;
					curstate = 1;
					Invalidate(head_rc);
				}
			}
			else if (pin_rc.Contains(e.Location))
			{
				curstate = 0;
				if (pinstate == 0)
				{
					Capture = true;
					pinstate = 1;
					Invalidate(head_rc);
				}
			}
			else if (isdown_move || move_rc.Contains(e.Location))
			{
				Capture = true;
				// The drag compares screen coordinates and changes the width only while the
				// pointer stays between the minimum and maximum widths. For a left panel the new
				// width is Left plus the pointer's x in form client coordinates, so Left 0 and x
				// 250 give width 250.
				if (isdown_move)
				{
					Point pt = Control.MousePosition;
					int formleft = this.FindForm().Left;
					if (leftdock)
					{
						int posx = formleft + this.Left;
						if (pt.X > posx + this.MinimumSize.Width
							&& pt.X < posx + this.MaximumSize.Width)
						{
							int mousex = this.FindForm().PointToClient(pt).X;
							Width = this.Left + mousex;
						}
						AdjustControl(activecontrol);
					}
					else
					{
						int posx = formleft + this.Right;
						if (pt.X > posx - this.MaximumSize.Width
							&& pt.X < posx - this.MinimumSize.Width)
						{
							int mousex = this.FindForm().PointToClient(pt).X;
							// A pinned right panel keeps its docked right edge. A floating one
							// moves its left edge to the pointer and reaches to the form's client
							// right edge, but only below the maximum width.
							if (pinned)
							{
								Width = this.Right - mousex;
							}
							else
							{
								int newwidth = this.FindForm().ClientRectangle.Right - mousex;
								if (newwidth < MaximumSize.Width)
								{
									this.Left = mousex;
									this.Width = newwidth;
								}
							}
						}
					}
					lastwidth = this.Width;
					beforept = Control.MousePosition;
				}
				Cursor = Cursors.VSplit;
			}
			else
			{
				// Outside every zone, hover states reset, capture is released and any drag ends.
				if (curstate != 0 || pinstate != 0)
				{
					curstate = pinstate = 0;
					Invalidate(head_rc);
				}
				Capture = false;
				isdown_move = false;
				Cursor = Cursors.Arrow;
			}
			base.OnMouseMove(e);
		}

		/// <summary>
		/// フォーカスを失ったとき(折りたたみ確定)
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLeave(EventArgs e)
		{
			// Only a floating, unfolded panel folds. The minimum width drops to foldwidth so the
			// width can become 26, the page is hidden, and ResizePanel re-aligns a right panel to
			// the MDI client's right edge.
			if (this.Dock == DockStyle.None && !folded)
			{
				folded = true;
				this.lastwidth = this.Width;
				Size ss = this.MinimumSize;
				ss.Width = foldwidth;
				this.MinimumSize = ss;
				this.Width = 26;
				if (activecontrol != null)
				{
					activecontrol.Visible = false;
				}
				tool.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
				ResizePanel();
			}
			base.OnLeave(e);
		}

		/// <summary>
		/// マウスクリックを検出(ピンとクローズ)
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// A press on a title button sets its state to 2 for DrawTitleBar. A press on the drag
			// strip first refreshes rectangles and maximum widths, then starts the drag.
			this.Capture = true;
			if (cur_rc.Contains(e.Location))
			{
				curstate = 2;
				Invalidate(head_rc);
			}
			else if (pin_rc.Contains(e.Location))
			{
				pinstate = 2;
				Invalidate(head_rc);
			}
			else if (move_rc.Contains(e.Location))
			{
				OnSizeChanged(e);
				isdown_move = true;
				beforept = Control.MousePosition;
			}
			base.OnMouseDown(e);
		}

		/// <summary>
		/// ピンの状態を変更
		/// </summary>
		/// <param name="_pinned"></param>
		public void ChangePinned(bool _pinned)
		{
			// Pinning docks the panel to its side; unpinning sets Dock None so it floats.
			this.SuspendLayout();
			pinned = _pinned;
			if (pinned)
			{
				if (leftdock)
				{
					Dock = DockStyle.Left;
				}
				else
				{
					Dock = DockStyle.Right;
				}
			}
			else
			{
				Dock = DockStyle.None;
			}
			ResizePanel();
			// The 2-pixel width change matches the border painted only while floating. A right
			// panel also moves Left so its right edge stays put.
			if (!pinned)
			{
				if (!leftdock)
				{
					Left -= 2;
				}
				Width += 2;
			}
			else
			{
				if (!leftdock)
				{
					Left += 2;
				}
				Width -= 2;
			}
			ResumeLayout();
		}

		/// <summary>
		/// マウスリリース(ピンとクローズ)
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// A button acts only if released over the same button it was pressed on: the move
			// button passes the page to the partner, and the pin toggles pinning.
			if (curstate == 2 && cur_rc.Contains(e.Location))
			{
				curstate = 0;
				Invalidate(head_rc);
				MoveControl();
			}
			else if (pinstate == 2 && pin_rc.Contains(e.Location))
			{
				ChangePinned(!pinned);
			}
			else if (isdown_move)
			{
				Cursor = Cursors.Arrow;
				isdown_move = false;
			}
			base.OnMouseUp(e);
		}

		/// <summary>
		/// コントロールを反対側のパネルに移動
		/// </summary>
		private void MoveControl()
		{
			// RemoveSubPanel shows the next page here; the button's icon and tooltip text carry
			// over to the partner's new button.
			if (activecontrol != null)
			{
				Control c = RemoveSubPanel(activecontrol.GetType());
				Image icon = null;
				string text = string.Empty;
				ToolStripButton tb = c.Tag as ToolStripButton;
				if (tb != null)
				{
					icon = tb.Image;
					text = tb.ToolTipText;
				}
				another.AppendSubPanel(c, text, icon);
			}
		}
		#endregion

		/// <summary>
		/// このコントロールが折りたたまれているかどうか
		/// </summary>
		public bool Folded
		{
			get { return folded; }
		}

		/// <summary>
		/// 現在のサイズの直近の幅
		/// </summary>
		public int LastWidth
		{
			get { return lastwidth; }
		}

		/// <summary>
		/// 固定かどうか
		/// </summary>
		public bool Pinned
		{
			get { return pinned; }
		}

		private void OnEnterToolStrip(object sender, EventArgs e)
		{
			// folded is cleared before Width changes, so OnSizeChanged lays out the bottom bar and
			// records lastwidth. Focus is taken so that a later loss of focus folds the panel
			// again through OnLeave.
			if (folded)
			{
				tool.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
				folded = false;
				Width = lastwidth;
				Size ss = MinimumSize;
				ss.Width = minwidth;
				MinimumSize = ss;
				if (activecontrol != null)
				{
					activecontrol.Visible = true;
				}
				ResizePanel();
				Focus();
				folded = false;
			}
		}

		/// <summary>
		/// Draws a tab shape with one rounded end (left for a left panel, right for a right panel),
		/// filled with a vertical gradient. The title text goes between the rounded end and the
		/// pin.
		/// </summary>
		private void DrawTitleBar(Graphics g)
		{
			g.SmoothingMode = SmoothingMode.AntiAlias;
			LinearGradientBrush lgb = new LinearGradientBrush(new Rectangle(0, 2, this.Width + 1 - 16, 16),
				ControlPaint.Light(SystemColors.GradientActiveCaption, 1f), SystemColors.Window,
				LinearGradientMode.Vertical);
			Pen p = new Pen(SystemColors.WindowFrame);
			Rectangle rc;
			Rectangle iconrc = new Rectangle(0, 2, 16, 16);
			StringFormat sf = StringFormat.GenericDefault;

			GraphicsPath path = new GraphicsPath();
			if (leftdock)
			{
				path.AddLine(this.Width + 1, 2, 16, 2);
				path.AddArc(8, 2, 16, 16, -90f, -180f);
				path.AddLine(16, 18, this.Width + 1, 18);
				path.CloseFigure();
				rc = new Rectangle(16, 4, pin_rc.Left - 16, 14);
				sf.Alignment = StringAlignment.Near;
			}
			else
			{
				path.AddLine(-1, 2, this.Width - 16, 2);
				path.AddArc(this.Width - foldwidth, 2, 16, 16, -90f, 180f);
				path.AddLine(this.Width - foldwidth, 18, -1, 18);
				path.CloseFigure();
				rc = new Rectangle(pin_rc.Right, 4, head_rc.Right - pin_rc.Right - 16, 14);
				sf.Alignment = StringAlignment.Far;
			}
			g.DrawPath(p, path);
			g.FillPath(lgb, path);
			
			Rectangle bk = Rectangle.Empty;
			// A hovered or pressed button gets a translucent highlight; the move button takes
			// precedence over the pin.
			if (curstate == 1 || curstate == 2)
			{
				bk = cur_rc;
			}
			else if (pinstate == 1 || pinstate == 2)
			{
				bk = pin_rc;
			}
			if (!bk.IsEmpty)
			{
				bk.Y -= 1;
				bk.Inflate(-1, -1);
				SolidBrush br = new SolidBrush(Color.FromArgb(128, SystemColors.ActiveCaption));
				Pen pen = new Pen(SystemColors.ActiveCaption);
				g.FillRectangle(br, bk);
				g.DrawRectangle(pen, bk);
				br.Dispose();
				pen.Dispose();
			}

			Rectangle cursor_rc = cur_rc;
			cursor_rc.Y += 2;
			// A pressed icon is drawn one pixel down and right.
			if (curstate == 2)
			{
				cursor_rc.Offset(1, 1);
			}
			Image cursor = EvreMex.Properties.Resources.img_pnl_right;

			// The move icon is mirrored for the right-hand panel, and the pin icon is rotated
			// while pinned.
			if (!leftdock)
			{
				cursor.RotateFlip(RotateFlipType.RotateNoneFlipX);
			}
			g.DrawImage(cursor, cursor_rc, iconrc, GraphicsUnit.Pixel);

			cursor_rc = pin_rc;
			cursor_rc.Y += 2;
			if (pinstate == 2)
			{
				cursor_rc.Offset(1, 1);
			}
			cursor = EvreMex.Properties.Resources.img_pnl_pin;
			if (pinned)
			{
				cursor.RotateFlip(RotateFlipType.Rotate270FlipNone);
			}
			g.DrawImage(cursor, cursor_rc, iconrc, GraphicsUnit.Pixel);

			// The title is the active page's button tooltip text, centred vertically and trimmed
			// with an ellipsis.
			if (activecontrol != null)
			{
				sf.LineAlignment = StringAlignment.Center;
				sf.Trimming = StringTrimming.EllipsisCharacter;
				ToolStripButton tsb = activecontrol.Tag as ToolStripButton;
				if (tsb != null)
				{
					g.DrawString(tsb.ToolTipText, this.titlefont, SystemBrushes.WindowText, rc, sf);
				}
			}
			p.Dispose();
			lgb.Dispose();
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			// The title bar is drawn only while unfolded. A floating panel also gets border lines
			// on the side facing the MDI area.
			if (!folded)
			{
				DrawTitleBar(g);
			}
			if (this.Dock == DockStyle.None)
			{
				if (leftdock)
				{
					g.DrawLine(SystemPens.ControlDark, this.Right - 2, 0, this.Right - 2, this.Bottom);
					g.DrawLine(SystemPens.ControlDark, this.Right - 2, 0, this.Right - 1, 0);
					g.DrawLine(SystemPens.ControlDarkDark, this.Right - 1, 1, this.Right - 1, this.Bottom - 1);
				}
				else
				{
					g.DrawLine(SystemPens.ControlLight, 0, 0, 0, this.Bottom);
					g.DrawLine(SystemPens.ControlLightLight, 1, -1, 1, this.Bottom);
				}
			}
		}
	}
}
