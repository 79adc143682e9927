/*
 * Extends the QWhale SyntaxEdit control into a code editor with a word-wrap toggle on the
 * horizontal scrollbar, a character ruler, hand-drawn whitespace glyphs, a context menu, an
 * optional toolbar with macro buttons, and a key map built partly from configurable shortcuts.
 * Static properties hold defaults that Initialize copies into each new instance, so they only
 * affect editors constructed after they are set. Menu items, toolbar buttons and shortcuts route
 * into OnClickToolMenu and the Safe* methods, which marshal to the UI thread and then call
 * UpdateEditorMenu so enabled states follow the undo stack and the selection. The Windows IME is
 * driven through Imm32 in both directions: WndProc answers reconversion requests with the selected
 * text, and Reconvert pushes the selection into the IME and opens its candidate list.
 */
namespace EvreMex.Component
{
	using System;
	using System.Drawing;
	using System.Text;
	using System.Windows.Forms;
	using System.Globalization;
	using System.Threading;
	using System.ComponentModel;
	using System.Runtime.InteropServices;
	using QWhale.Common;
	using QWhale.Editor;
	using QWhale.Editor.TextSource;
	using EvreMex.Tool.Properties;
	using EvreMex.Plugin.Properties;
		
	public class CodeEditor : SyntaxEdit
	{
		/// <summary>
		/// Both constructors run the same Initialize, so designer-hosted and code-created editors
		/// end up configured identically.
		/// </summary>
		public CodeEditor()
		{
			Initialize();
		}
	
		public CodeEditor(IContainer container) : base(container)
		{
			Initialize();
		}
		
		/// <summary>
		/// Win32 IMM codes used by WndProc and Reconvert: the IME request message, its reconversion
		/// sub-request, the composition-string set flag, and the notify action and index values.
		/// </summary>
		private readonly int WM_IME_REQUEST = 0x288;
		private readonly int IMR_RECONVERTSTRING = 0x04;
		private readonly int SCS_SETSTR = 9;
		private readonly int NI_COMPOSITIONSTR = 21;
		private readonly int NI_OPENCANDIDATE = 0x10;
		private readonly int CPS_CONVERT = 2;
		
		[System.Runtime.InteropServices.DllImport("Imm32", CharSet = CharSet.Unicode)]
    		public static extern IntPtr ImmGetContext(IntPtr hWnd);

		[System.Runtime.InteropServices.DllImport("Imm32", CharSet = CharSet.Unicode)]
    		public static extern bool ImmSetOpenStatus(IntPtr hIMC,bool fOpen);

		[System.Runtime.InteropServices.DllImport("imm32.dll")]
		private static extern bool ImmSetCompositionString(IntPtr hIMC, int iIndex, System.Text.StringBuilder sComp,
															int iCompLen, System.Text.StringBuilder sRead, uint iReadLen);

		[System.Runtime.InteropServices.DllImport("imm32", CharSet = System.Runtime.InteropServices.CharSet.Auto, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		private static extern bool ImmNotifyIME(IntPtr hIMC, uint iAction, uint iIndex, uint iValue);
		
		[System.Runtime.InteropServices.DllImport("Imm32", CharSet = CharSet.Unicode)]
    		public static extern bool ImmReleaseContext(IntPtr hWnd,IntPtr hIMC);
		
		/// <summary>
		/// Managed mirror of the Win32 RECONVERTSTRING header: eight uints, 32 bytes under
		/// Marshal.SizeOf. Offsets are byte offsets from the start of this header for dwStrOffset,
		/// and from the string start for the composition and target offsets.
		/// </summary>
		private struct RECONVERTSTRING
		{
			public uint dwSize;
			public uint dwVersion;
			public uint dwStrLen;
			public uint dwStrOffset;
			public uint dwCompStrLen;
			public uint dwCompStrOffset;
			public uint dwTargetStrLen;
			public uint dwTargetStrOffset;
		};	

		/// <summary>
		/// Shared default font, applied in Initialize. Replacing it through InitFont does not
		/// change editors that already exist, since each one assigned the old reference to its own
		/// Font.
		/// </summary>
		private static Font init_font = new Font(Resources.DefaultMonoFontName, 12);

		public static Font InitFont
		{
			get { return init_font; }
			set { init_font = value; }
		}

		/// <summary>
		/// Toggle button added to the horizontal scrollbar; its Checked state is kept equal to
		/// WordWrap by the WordWrap setter and sb_CheckedChanged.
		/// </summary>
		private QWhale.Editor.ScrollingButton  sb_wordwrap;

		/// <summary>
		/// Context-menu items created by CreateMenu. UpdateEditorMenu, OnClickToolMenu and
		/// CreateDefaultShortcut all read these fields, so CreateMenu must run before any of them
		/// does real work.
		/// </summary>
		private ToolStripMenuItem menu_undo;
		private ToolStripMenuItem menu_redo;
		private ToolStripMenuItem menu_cut;
		private ToolStripMenuItem menu_copy;
		private ToolStripMenuItem menu_paste;
		private ToolStripMenuItem menu_delete;
		private ToolStripMenuItem menu_selectall;
		private ToolStripMenuItem menu_find;
		private ToolStripMenuItem menu_replace;
		private ToolStripMenuItem menu_linejump;
		private ToolStripMenuItem menu_selection;
		private ToolStripMenuItem menu_convupper;
		private ToolStripMenuItem menu_convlower;
		private ToolStripMenuItem menu_convtitle;
		private ToolStripMenuItem menu_convhalf;
		private ToolStripMenuItem menu_convfull;
		private ToolStripMenuItem menu_convtab;
		private ToolStripMenuItem menu_convspace;
		private ToolStripMenuItem menu_indent;
		private ToolStripMenuItem menu_unindent;
		private ToolStripMenuItem menu_reconv;

		/// <summary>
		/// Set once CreateDefaultToolStrip has built the tool_* buttons; until then those fields
		/// are null and UpdateEditorMenu skips mirroring state onto them.
		/// </summary>
		private bool toolcreated;
		private ToolStripButton tool_undo;
		private ToolStripButton tool_redo;
		private ToolStripButton tool_cut;
		private ToolStripButton tool_copy;
		private ToolStripButton tool_paste;
		private ToolStripButton tool_delete;
		private ToolStripButton tool_find;
		private ToolStripButton tool_replace;
		private ToolStripButton tool_mrecstop;
		private ToolStripButton tool_mpauseplay;
		private ToolStripButton tool_msave;
		private ToolStripButton tool_mload;

		/// <summary>
		/// Defaults shared by every editor and read only in Initialize; changing them later leaves
		/// existing editors as they are.
		/// </summary>
		private static bool horzruler = true;
		private static bool linenum = true;
		private static bool hilightline = false;
		private static bool linesep = false;
		private static bool whitespace = true;

		public static bool HorzRuler
		{
			get { return horzruler; }
			set { horzruler = value; }
		}

		public static bool LineNum
		{
			get { return linenum; }
			set { linenum = value; }
		}

		public static bool HighlightLine
		{
			get { return hilightline; }
			set { hilightline = value; }
		}
		public static bool LineSeparater
		{
			get { return linesep; }
			set { linesep = value; }
		}


		public static bool InitWhiteSpace
		{
			get { return whitespace; }
			set { whitespace = value; }
		}

		/// <summary>
		/// Builds the editor's visual setup in a fixed order: scrollbar options, the word-wrap
		/// button, the static defaults, whitespace symbols, wrapping, event hooks, then the menu
		/// and finally the key map.
		/// </summary>
		private void Initialize()
		{
			// Strings are localized side by side of current code.
			StringConsts.Localize(CultureInfo.CurrentCulture);

			ImageList imglist = new ImageList();
			Image img = LocalRes.img_WordWrap;
			// The image list is sized to the bitmap itself so the word-wrap image is not rescaled.
			imglist.ImageSize = new Size(img.Width, img.Height);
			imglist.Images.Add(img);

			IScrolling scrolling = Scrolling;
			// Clears the combined auto-hide flag first, then sets the separate horizontal and
			// vertical auto-hide flags plus automatic horizontal scrolling.
			scrolling.Options &= ~ScrollingOptions.AutoHideScrollBars;
			scrolling.Options |= ScrollingOptions.AutoHideHorzScrollBar |
									ScrollingOptions.AutoHideVertScrollBar |
									ScrollingOptions.AutoHorzScroll;

			sb_wordwrap = new ScrollingButton();
			sb_wordwrap.AllowCheck = true;
			sb_wordwrap.Images = imglist;
			sb_wordwrap.ImageIndex = 0;
			sb_wordwrap.BorderStyle = EditBorderStyle.Single;
			sb_wordwrap.CheckedChanged += new EventHandler(sb_CheckedChanged);

			scrolling.HorzButtons.Add(sb_wordwrap);

			// Applies the static defaults; editors created afterwards pick up whatever values the
			// static properties hold at that moment.
			WhiteSpace.Visible = whitespace;
			ShowHorzRuler = horzruler;
			// Builds the separator flags from raw bit values: 4 when linesep is on and 1 when
			// hilightline is on, so both on gives 5 and both off gives 0.
			LineSeparator.Options = (SeparatorOptions)((linesep? 4 : 0) | (hilightline? 1 : 0));
			Gutter.Options |= GutterOptions.AutoChangeMargin |
							  	GutterOptions.ShowSepLine |
								(linenum ? GutterOptions.PaintLineNumbers | GutterOptions.PaintLinesOnGutter : GutterOptions.None);
			Gutter.Visible = linenum;
			this.Font = init_font;
			
			// These characters are the symbols the editor places for whitespace; DrawWhiteSpace
			// compares against TabSymbol and the space symbols to decide what to draw itself.
			WhiteSpace.EofSymbol = '←';
			WhiteSpace.EolSymbol = '↓';
			WhiteSpace.WordWrapSymbol = '↑';
			WhiteSpace.TabSymbol = '→';


			// The WordWrap setter dereferences sb_wordwrap, so this assignment has to stay after
			// the button is created.
			WrapAtMargin = true;
			WordWrap = true;

			BorderStyle = EditBorderStyle.Inset;
			
			// The built-in menu is switched off because CreateMenu installs its own
			// ContextMenuStrip.
			UseDefaultMenu = false;

			// Every selection or text change re-evaluates which menu and toolbar commands are
			// enabled. These hooks are attached before CreateMenu, which is why UpdateEditorMenu
			// returns early while menu_undo is still null.
			SelectionChanged += (object s, EventArgs e) => UpdateEditorMenu();
			TextChanged += (object s, EventArgs e) => UpdateEditorMenu();

			CustomDraw += new CustomDrawEvent(OnCustomDraw);
			SplitHorz += new EventHandler(OnSplitHorz);
			SplitVert += new EventHandler(OnSplitVert);
            // CreateMenu must precede CreateDefaultShortcut, because AppendShortcut hands the
            // menu_* items to ModifyMenu.
            CreateMenu();

			CreateDefaultShortcut();
		}

		/// <summary>
		/// Puts the wrap margin one column inside the visible width; with 80 visible characters the
		/// margin sits at 79, so wrapping at the margin breaks lines before they run off screen.
		/// </summary>
		private void UpdateCharsMargin()
		{
			EditMargin.Position = CharsInWidth - 1;
		}

		/// <summary>
		/// Keeps the ruler as wide as the control and moves the margin to match the new visible
		/// width.
		/// </summary>
		protected override void OnClientSizeChanged(EventArgs e)
		{
			base.OnClientSizeChanged(e);
			if (Pages.HorzRuler != null)
				Pages.HorzRuler.Width = Width;
			UpdateCharsMargin();
		}

		/// <summary>
		/// A font change alters character width, so both the ruler tick width and the margin column
		/// are recomputed.
		/// </summary>
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			UpdateMarkWidth();
			UpdateCharsMargin();
		}

		/// <summary>
		/// Measures the width of "0" in the current font and uses it as the ruler's tick width, so
		/// ticks line up with character columns when ruler units are characters. Does nothing when
		/// the ruler is off.
		/// </summary>
		private void UpdateMarkWidth()
		{
			if (Pages.HorzRuler != null)
			{
				Graphics g = CreateGraphics();
				Pages.HorzRuler.MarkWidth = (int)g.MeasureString("0", Font).Width;
				g.Dispose();
			}
		}

		/// <summary>
		/// Runs once the control exists, bringing menu enabled states up to date and forcing an
		/// initial layout pass through OnResize.
		/// </summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			UpdateEditorMenu();
			OnResize(null);
		}
		/// <summary>
		/// Scrollbar button clicks flow into the WordWrap property, which also updates
		/// WrapAtMargin.
		/// </summary>
		private void sb_CheckedChanged(object sender, EventArgs e)
		{
			WordWrap = sb_wordwrap.Checked;
		}

		/// <summary>
		/// Keeps three things in step: the button's checked state, wrapping at the margin, and the
		/// base wrap setting.
		/// </summary>
		public override bool WordWrap
		{
			get { return base.WordWrap; }
			set
			{
				sb_wordwrap.Checked = value;
				WrapAtMargin = value;
				base.WordWrap = value;
			}
		}

		/// <summary>
		/// Reads and sets the horizontal flag in Pages.Rulers. Turning it on also switches units to
		/// characters and measures the tick width; turning it off only clears the flag.
		/// </summary>
		public bool ShowHorzRuler
		{
			get { return (Pages.Rulers & EditRulers.Horz) != 0; }
			set
			{
				if (value)
				{
					Pages.Rulers |= EditRulers.Horz;
					Pages.RulerUnits = RulerUnits.Characters;
					UpdateMarkWidth();
					Pages.HorzRuler.Height = NI_OPENCANDIDATE;
				}
				else
					Pages.Rulers &= ~EditRulers.Horz;
			}
		}

		/// <summary>
		/// When the view is split, the new pane gets the same custom-draw handler, ruler height and
		/// context menu so whitespace glyphs and commands look and behave the same in both panes.
		/// </summary>
		private void OnSplitVert(object sender, EventArgs e)
		{
			SyntaxEdit edit = VertSplitEdit as SyntaxEdit;
			if (edit == null)
				return;

			edit.CustomDraw += new CustomDrawEvent(OnCustomDraw);
			if (Pages.HorzRuler != null && edit.Pages.HorzRuler != null)
				edit.Pages.HorzRuler.Height = Pages.HorzRuler.Height;
			edit.ContextMenuStrip = this.ContextMenuStrip;
		}

		private void OnSplitHorz(object sender, EventArgs e)
		{
			SyntaxEdit edit = HorzSplitEdit as SyntaxEdit;
			if (edit == null)
				return;

			edit.CustomDraw += new CustomDrawEvent(OnCustomDraw);
			if (Pages.HorzRuler != null && edit.Pages.HorzRuler != null)
				edit.Pages.HorzRuler.Height = Pages.HorzRuler.Height;
			edit.ContextMenuStrip = this.ContextMenuStrip;;
		}

		/// <summary>
		/// Empties both undo and redo stacks and clears the modified flag, so the current text
		/// becomes the new unmodified baseline.
		/// </summary>
		public void ResetHistory()
		{
			Source.ClearUndo();
			Source.ClearRedo();
			ResetModified();
		}

		/// <summary>
		/// Sends window message 0x000B with wParam 1 when redraw is true and 0 otherwise;
		/// OverwriteText always pairs a false call with a later true call.
		/// </summary>
		private void SetRedraw(bool redraw)
		{
			OSUtils.SendMessage(Handle, 0x000B, redraw ? (IntPtr)1 : IntPtr.Zero, IntPtr.Zero);
		}

		/// <summary>
		/// Replaces the entire document by selecting all and assigning SelectedText, then clears
		/// the selection, puts the caret at the file start and recomputes the margin. Painting is
		/// suspended around the replacement and a full Refresh follows. With reset_history false
		/// the replacement stays on the undo stack.
		/// </summary>
		public void OverwriteText(string text, bool reset_history)
		{
			ISelection sel = Selection;

			SetRedraw(false);
			sel.SelectAll();
			sel.SelectedText = text;
			sel.Clear();
			MoveFileBegin();
			UpdateCharsMargin();

			if (reset_history)
				ResetHistory();

			SetRedraw(true);
			this.Refresh();
		}

		#region WhiteSpace
		/// <summary>
		/// Offsets every point in place by shift, then joins consecutive points with lines; an
		/// array of fewer than two points draws nothing. The caller's array is modified.
		/// </summary>
		void DrawPolyline(IPainter ip, Point shift, Point[] pts)
		{
			for (int i = 0; i < pts.Length; ++i)
				pts[i].Offset(shift.X, shift.Y);

			for (int i = 0; i < pts.Length - 1; ++i)
				ip.DrawLine(pts[i].X, pts[i].Y, pts[i + 1].X, pts[i + 1].Y);
		}

		/// <summary>
		/// Draws whitespace glyphs by hand and sets e.Handled when it does. List-preview cells get
		/// EOL, EOF and word-wrap glyphs on an 8-by-8 grid of the cell; ordinary text runs made of
		/// space, long-space or tab symbols get boxes or an arrow.
		/// </summary>
		private void DrawWhiteSpace(CustomDrawEventArgs e)
		{
			if ((e.DrawState & DrawState.ListPreview)!=0)
			{
				IPainter p = e.Painter;
				Point shift = e.Rect.Location;
				string text = e.DrawInfo.Text;
				// Grid unit for the preview glyphs: a 16-by-16 cell gives w = h = 2, so a point at
				// (2*w, 6*h - 1) lands at (4, 11) before the shift to the cell's location.
				int w = e.Rect.Width / 8;
				int h = e.Rect.Height / 8;
				Point[] pts;

				p.ForeColor = WhiteSpace.SymbolColor;

				p.FillRectangle(e.Rect);

				// Only these three preview strings are drawn here; any other preview text is left
				// unhandled for default painting.
				if (text == WhiteSpace.EolString)
				{
					pts = new Point[] {
						new Point(2*w, 6*h - 1),
						new Point(1*w, 7*h - 1),
						new Point(2*w + 1, 8*h)
					};
					DrawPolyline(p, shift, pts);
					pts = new Point[] {
						new Point(1*w, 7*h - 1),
						new Point(3*w, 7*h - 1),
						new Point(3*w, 3*h)
					};
					DrawPolyline(p, shift, pts);
					e.Handled = true;
				}
				else if (text == WhiteSpace.EofString)
				{
					pts = new Point[] {
						new Point(1*w, 2*h),
						new Point(1*w, 6*h + 1)
					};
					DrawPolyline(p, shift, pts);
					pts = new Point[] {
						new Point(3*w, 3*h),
						new Point(1*w, 4*h),
						new Point(3*w + 1, 5*h + 1)
					};
					DrawPolyline(p, shift, pts);
					pts = new Point[] {
						new Point(1*w, 4*h),
						new Point(6*w, 4*h)
					};
					DrawPolyline(p, shift, pts);
					e.Handled = true;
				}
				else if (text == WhiteSpace.WordWrapString)
				{
					pts = new Point[] {
						new Point(3*w, 3*h),
						new Point(4*w, 3*h),
						new Point(4*w, 6*h),
						new Point(1*w, 6*h)
					};
					DrawPolyline(p, shift, pts);
					pts = new Point[] {
						new Point(2*w, 5*h),
						new Point(1*w, 6*h),
						new Point(2*w + 1, 7*h + 1)
					};
					DrawPolyline(p, shift, pts);
					e.Handled = true;
				}
			}
			else if (e.DrawInfo.Style >> 8 != 0  &&  WhiteSpace.Visible)
			{
				int len = e.DrawInfo.Text.Length;
				if (len > 0)
				{
					// The run is judged by its first character only, and every character of the
					// run is drawn with that character's glyph.
					char ch = e.DrawInfo.Text[0];
					if (ch == WhiteSpace.SpaceSymbol || ch == WhiteSpace.LongSpaceSymbol || ch == WhiteSpace.TabSymbol)
					{
						Rectangle r = e.Rect;
						IPainter p = e.Painter;
						// No shift is needed here because the points below already use the
						// absolute coordinates of e.Rect.
						Point shift = new Point(0, 0);
						p.ForeColor = WhiteSpace.SymbolColor;

						p.FillRectangle(e.Rect);

						if (ch == WhiteSpace.TabSymbol)
						{
							// A tab becomes a horizontal line at mid-height with a two-stroke
							// arrowhead at the right edge; a 20-pixel-high cell gives y at Top +
							// 10 and arrowhead strokes 4 pixels long.
							int y = r.Top + r.Height / 2;
							int dx = r.Height / 5;
							p.DrawLine(r.Left, y, r.Right, y);
							p.DrawLine(r.Right - 1, y, r.Right - 1 - dx, y - dx);
							p.DrawLine(r.Right - 1, y, r.Right - 1 - dx, y + dx);
						}
						else
						{
							Point[] pts;
							// Each character gets an equal slice of the rectangle: a 24-pixel run
							// of 3 spaces gives slices 8 wide, with dx = 1 and, for a 16-pixel
							// height, dy = 2.
							int minw = r.Width / len;
							int zero = r.Left;
							int dx = minw / 8;
							int dy = r.Height / 8;

							// Insets are clamped to at least one pixel so very small cells still
							// keep a gap between neighbouring glyphs.
							if (dx == 0) dx = 1;
							if (dy == 0) dy = 1;
							r.Width = minw;
							for (int i=0; i<len; ++i)
							{
								r.X = zero + minw*i;
								// A normal space is drawn as a shallow bracket along the bottom of
								// its slice; a long space as a closed rectangle inset by dx and
								// dy.
								if (ch == WhiteSpace.SpaceSymbol)
									pts = new Point[] {
										new Point(r.Left + dx, r.Bottom - 2*dy + 1),
										new Point(r.Left + dx, r.Bottom - dy),
										new Point(r.Right - dx, r.Bottom - dy),
										new Point(r.Right - dx, r.Bottom - 2*dy)
									};
								else
									pts = new Point[] {
										new Point(r.Left + dx, r.Top + dy),
										new Point(r.Right - dx, r.Top + dy),
										new Point(r.Right - dx, r.Bottom - dy),
										new Point(r.Left + dx, r.Bottom - dy),
										new Point(r.Left + dx, r.Top + dy)
									};
								DrawPolyline(p, shift, pts);
							}
						}
						e.Handled = true;
					}
				}
			}
		}

		/// <summary>
		/// Acts only at the Begin stage, before the editor paints the element, so that
		/// DrawWhiteSpace can mark it handled.
		/// </summary>
		private void OnCustomDraw(object sender, CustomDrawEventArgs e)
		{
			if (e.DrawStage != DrawStage.Begin)
				return;
		
			DrawWhiteSpace(e);
		}
		
		#endregion
        #region Menu

		/// <summary>
		/// Builds the context menu, stores its items in the menu_* fields, installs it as
		/// ContextMenuStrip and also returns it. The standard commands share OnClickToolMenu; the
		/// selection submenu items use their own handlers.
		/// </summary>
		public ContextMenuStrip CreateMenu()
		{
			ContextMenuStrip menu = new ContextMenuStrip();
			
			menu.Text = LocalRes.str_CodeEditor;
			menu_undo = (ToolStripMenuItem)menu.Items.Add(Resources.str_Undo, Resources.img_Undo);
			menu_redo = (ToolStripMenuItem)menu.Items.Add(Resources.str_Redo, Resources.img_Redo);
			menu.Items.Add(new ToolStripSeparator());
			menu_cut = (ToolStripMenuItem)menu.Items.Add(Resources.str_Cut, Resources.img_Cut);
			menu_copy = (ToolStripMenuItem)menu.Items.Add(Resources.str_Copy, Resources.img_Copy);
			menu_paste = (ToolStripMenuItem)menu.Items.Add(Resources.str_Paste, Resources.img_Paste);
			menu_delete = (ToolStripMenuItem)menu.Items.Add(Resources.str_Delete, Resources.img_Delete);
			menu.Items.Add(new ToolStripSeparator());
			menu_selectall = (ToolStripMenuItem)menu.Items.Add(Resources.str_SelectAll, null);
			menu.Items.Add(new ToolStripSeparator());
			menu_find = (ToolStripMenuItem)menu.Items.Add(Resources.str_Find, Resources.img_Find);
			menu_replace = (ToolStripMenuItem)menu.Items.Add(Resources.str_Replace, Resources.img_Replace);
			menu_linejump = (ToolStripMenuItem)menu.Items.Add(LocalRes.str_LineJump, LocalRes.img_LineJump);

			EventHandler clickedhandler = new EventHandler(OnClickToolMenu);
			menu_undo.Click += clickedhandler;
			menu_redo.Click += clickedhandler;
			menu_cut.Click += clickedhandler;
			menu_copy.Click += clickedhandler;
			menu_paste.Click += clickedhandler;
			menu_delete.Click += clickedhandler;
			menu_selectall.Click += clickedhandler;
			menu_find.Click += clickedhandler;
			menu_replace.Click += clickedhandler;
			menu_linejump.Click += clickedhandler;
			ContextMenuStrip = menu;

			// Selection submenu
			menu.Items.Add(new ToolStripSeparator());
			menu_selection = (ToolStripMenuItem)menu.Items.Add(LocalRes.str_Selection);
		
			ToolStripDropDownMenu submenu = new ToolStripDropDownMenu();

			// Case Conv submenu
			menu_convupper = (ToolStripMenuItem)submenu.Items.Add(LocalRes.str_ConvUpper);
			menu_convlower = (ToolStripMenuItem)submenu.Items.Add(LocalRes.str_ConvLower);
			menu_convtitle = (ToolStripMenuItem)submenu.Items.Add(LocalRes.str_ConvTitleCase);

			submenu.Items.Add(new ToolStripSeparator());
			menu_convhalf = (ToolStripMenuItem)submenu.Items.Add(LocalRes.str_ConvHalf);
			menu_convfull = (ToolStripMenuItem)submenu.Items.Add(LocalRes.str_ConvFull);

			submenu.Items.Add(new ToolStripSeparator());
			menu_convtab = (ToolStripMenuItem)submenu.Items.Add(LocalRes.str_ConvTab);
			menu_convspace = (ToolStripMenuItem)submenu.Items.Add(LocalRes.str_ConvSpace);

			submenu.Items.Add(new ToolStripSeparator());
			menu_indent = (ToolStripMenuItem)submenu.Items.Add(LocalRes.str_Indent);
			menu_unindent = (ToolStripMenuItem)submenu.Items.Add(LocalRes.str_Unindent);

			submenu.Items.Add(new ToolStripSeparator());

			menu_reconv = (ToolStripMenuItem)submenu.Items.Add(LocalRes.str_Revonert);
			menu_selection.DropDown = submenu;

			// Each time the submenu opens, all of its entries are enabled or disabled together
			// according to whether a selection exists.
			submenu.Opening += new CancelEventHandler(OnOpeningSelection);

			menu_convupper.Click += (object s, EventArgs e) => Selection.UpperCase();
			menu_convlower.Click += (object s, EventArgs e) => Selection.LowerCase();
			menu_convtab.Click += new EventHandler(OnClickConvTabSpace);
			menu_convspace.Click += new EventHandler(OnClickConvTabSpace);
			menu_indent.Click += (object s, EventArgs e) => Selection.Indent();
			menu_unindent.Click += (object s, EventArgs e) => Selection.UnIndent();
			menu_convhalf.Click += new EventHandler(OnClickConvHalfOrFull);
			menu_convfull.Click += new EventHandler(OnClickConvHalfOrFull);
			menu_convtitle.Click += new EventHandler(OnClickConvTitleCase);
			menu_reconv.Click += (object s, EventArgs e) => Reconvert();
			
			return menu;
		}

		/// <summary>
		/// Performs a literal string replace, not column-aware expansion. With a tab stop of 4,
		/// eight spaces become two tabs and each tab becomes exactly four spaces wherever it sits;
		/// a run shorter than the tab stop is left alone.
		/// </summary>
		private void OnClickConvTabSpace(object sender, EventArgs e)
		{
			string	tabspaces = new string(' ', EditConsts.DefaultTabStop);
			string	onetab = '\t'.ToString();
			if (sender == menu_convtab)
				Selection.SelectedText = Selection.SelectedText.Replace(tabspaces, onetab);
			else
				Selection.SelectedText = Selection.SelectedText.Replace(onetab, tabspaces);
		}

		/// <summary>
		/// Uses the current culture's TextInfo.ToTitleCase, which capitalises the first letter of
		/// each word ("hello world" becomes "Hello World") but leaves words already in all capitals
		/// unchanged.
		/// </summary>
		private void OnClickConvTitleCase(object sender, EventArgs e)
		{
			CultureInfo	curcul = Thread.CurrentThread.CurrentCulture;
			TextInfo	txtinfo = curcul.TextInfo;
			Selection.SelectedText = txtinfo.ToTitleCase(Selection.SelectedText);
		}

		/// <summary>
		/// Visual Basic StrConv with Narrow turns full-width characters into half-width ones and
		/// Wide does the reverse, for example full-width "ＡＢ" to "AB"; the culture's LCID is passed
		/// so the conversion follows the current locale.
		/// </summary>
		private void OnClickConvHalfOrFull(object sender, EventArgs e)
		{
			Selection.SelectedText = Microsoft.VisualBasic.Strings.StrConv(Selection.SelectedText,
				sender == menu_convhalf? Microsoft.VisualBasic.VbStrConv.Narrow : Microsoft.VisualBasic.VbStrConv.Wide,
				Thread.CurrentThread.CurrentCulture.LCID);
		}


		private void OnOpeningSelection(object sender, CancelEventArgs e)
		{
			ToolStripDropDown dropdown = sender as ToolStripDropDown;
			bool hasselection = !Selection.IsEmpty;
			foreach (ToolStripItem item in dropdown.Items)
				item.Enabled = hasselection;
		}

		/// <summary>
		/// Mirrors undo/redo availability and clipboard capability onto the menu and, once created,
		/// the toolbar. The selection submenu follows the Delete item, so it is enabled only when a
		/// selection exists.
		/// </summary>
		public void UpdateEditorMenu()
		{
			if (menu_undo==null)return;

			ITextSource	src = Source;
			menu_undo.Enabled = src.CanUndo();
			menu_redo.Enabled = src.CanRedo();

			ISelection sel = Selection;
			menu_copy.Enabled = sel.CanCopy();
			menu_cut.Enabled = sel.CanCut();
			menu_paste.Enabled = sel.CanPaste();
			menu_delete.Enabled = !sel.IsEmpty;
			menu_selection.Enabled = menu_delete.Enabled;

			if (toolcreated)
			{
				tool_undo.Enabled = menu_undo.Enabled;
				tool_redo.Enabled = menu_redo.Enabled;
				tool_copy.Enabled = menu_copy.Enabled;
				tool_cut.Enabled = menu_cut.Enabled;
				tool_paste.Enabled = menu_paste.Enabled;
				tool_delete.Enabled = menu_delete.Enabled;
			}
		}

		/// <summary>
		/// The Safe* methods may be called from any thread: off the UI thread they re-enter
		/// themselves through a blocking Invoke, and on it they act and then refresh the command
		/// states.
		/// </summary>
		public void SafeUndo()
		{
			if (this.InvokeRequired)
				this.Invoke(new MethodInvoker(() => SafeUndo()));
			else
			{
				Source.Undo();
				UpdateEditorMenu();
			}
		}

		public void SafeRedo()
		{
			if (this.InvokeRequired)
				this.Invoke(new MethodInvoker(() => SafeRedo()));
			else 
			{
				Source.Redo();
				UpdateEditorMenu();
			}
		}

		public void SafeCut()
		{
			if (this.InvokeRequired)
				this.Invoke(new MethodInvoker(() => SafeCut()));
			else 
			{
				Selection.Cut();
				UpdateEditorMenu();
			}
		}

		public void SafePaste()
		{
			if (this.InvokeRequired)
				this.Invoke(new MethodInvoker(() => SafePaste()));
			else 
			{
				// Stays null unless a block selection is active and text was found; a non-null
				// value is what later triggers restoring the original clipboard object.
				object serialized_data = null;
				IDataObject paste_data = Clipboard.GetDataObject();

				// For a block selection, plain clipboard text is re-wrapped so it carries a
				// Serializable entry of SelectionType.Block, which makes Paste insert it as a
				// block.
				if (Selection.SelectionType == SelectionType.Block)
				{
					string text = null;
					// Unicode text is preferred; ANSI text is used only when no Unicode form is
					// present.
					if (paste_data.GetDataPresent(DataFormats.UnicodeText))
						text = paste_data.GetData(DataFormats.UnicodeText) as string;
					else if (paste_data.GetDataPresent(DataFormats.Text))
						text = paste_data.GetData(DataFormats.Text) as string;

					if (text != null)
					{
						DataObject data = new DataObject();
						data.SetText(text);
						serialized_data = paste_data.GetData(DataFormats.Serializable);
						// The replacement object is put on the clipboard only when the existing
						// data does not already carry the Block marker.
						if (!(serialized_data is SelectionType) || (SelectionType)serialized_data != SelectionType.Block)
						{
							data.SetData(DataFormats.Serializable, SelectionType.Block);
							Clipboard.SetDataObject(data);
						}
					}
				}

				Selection.Paste();

				// The original data object is put back only when it had a Serializable entry;
				// otherwise the substituted object remains on the clipboard.
				if (serialized_data != null)
					Clipboard.SetDataObject(paste_data);

				UpdateEditorMenu();
			}
		}

		public void SafeDelete()
		{
			if (this.InvokeRequired)
				this.Invoke(new MethodInvoker(() => SafeDelete()));
			else 
			{
				Selection.Delete();
				UpdateEditorMenu();
			}
		}

		public void SafeSelectAll()
		{
			if (this.InvokeRequired)
				this.Invoke(new MethodInvoker(() => SafeSelectAll()));
			else 
			{
				Selection.SelectAll();
				UpdateEditorMenu();
			}
		}
		public void SafeSetSelectedText(string s)
		{
			if (this.InvokeRequired)
				this.Invoke(new MethodInvoker(() => SafeSetSelectedText(s)));
			else 
			{
				Selection.SelectedText = s;
				UpdateEditorMenu();
			}
		}


		/// <summary>
		/// Single dispatcher for menu items and toolbar buttons, matched by sender identity. Before
		/// the toolbar exists the tool_* fields are null, so only menu items can match. Copy calls
		/// Selection.Copy directly rather than a Safe* wrapper.
		/// </summary>
		private void OnClickToolMenu(object sender, EventArgs e)
		{
			if (sender == menu_undo || sender == tool_undo)
			{
				SafeUndo();
			}
			else if (sender == menu_redo || sender == tool_redo)
			{
				SafeRedo();
			}
			else if (sender == menu_cut || sender == tool_cut)
			{
				SafeCut();
			}
			else if (sender == menu_copy || sender == tool_copy)
			{
				Selection.Copy();
			}
			else if (sender == menu_paste || sender == tool_paste)
			{
				SafePaste();
			}
			else if (sender == menu_delete || sender == tool_delete)
			{
				SafeDelete();
			}
			else if (sender == menu_selectall)
			{
				SafeSelectAll();
			}
			else if (sender == menu_linejump)
			{
				DisplayGotoLineDialog();
			}
			else if ( sender == menu_find || sender == tool_find)
			{
				DisplaySearchDialog();
			}
			else if (sender == menu_replace || sender == tool_replace)
			{
				DisplayReplaceDialog();
			}
		}
		#endregion

		/// <summary>
		/// Answers the IME reconversion request when text is selected; every other message, and the
		/// request with an empty selection, goes to the base window procedure.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
		if(m.Msg == WM_IME_REQUEST)
			{

				IntPtr w = m.WParam;

				if(w.ToInt32() == IMR_RECONVERTSTRING && this.Selection.IsEmpty == false)
				{
					// Header size in bytes, 32 for the eight uints; the selected characters are
					// written straight after it in the caller's buffer.
					uint imelen=(uint)Marshal.SizeOf(typeof(RECONVERTSTRING));

					string	selectedText = this.Selection.SelectedText;

					// A zero LParam is a size query, so only the byte count in m.Result is
					// returned; otherwise the buffer is filled and the same count returned.
					if(m.LParam != IntPtr.Zero)
					{
						// The header is read from the caller's buffer first so fields not assigned
						// here, such as dwSize and dwVersion, are written back unchanged.
						RECONVERTSTRING r = (RECONVERTSTRING)Marshal.PtrToStructure(m.LParam, typeof(RECONVERTSTRING));
						// Copies the characters as UTF-16, two bytes each, starting right after
						// the header, which matches the dwStrOffset set next.
						Marshal.Copy(selectedText.ToCharArray(), 0, (IntPtr)(m.LParam.ToInt64() + imelen), selectedText.Length);	
						r.dwStrLen = (uint)selectedText.Length;
						r.dwStrOffset = imelen;
						r.dwTargetStrLen=0;
						r.dwTargetStrOffset=0;
						IntPtr hImc = ImmGetContext(base.Handle);
						if(hImc!=IntPtr.Zero)
						{
							// The whole selected string is declared as the composition range, and
							// the IME composition window is moved to the caret's screen position.
							r.dwCompStrOffset=0;
							r.dwCompStrLen=(uint)selectedText.Length;

							OSUtils.ImmSetCompositionWindow(base.Handle, TextToScreen(Position));							
							ImmReleaseContext(base.Handle, hImc);
						}
						Marshal.StructureToPtr(r,m.LParam,false);	
					}
					// The reply is the header size plus the selected characters plus one, at two
					// bytes per character. With the eight-uint header (32 bytes) and a 3-character
					// selection, Result is 32 + (3 + 1) * 2 = 40.
					m.Result = (IntPtr)(imelen + (selectedText.Length + 1) * 2);
					return;
				}
			}
			base.WndProc (ref m);
		}

		/// <summary>
		/// Pushes the selected text into the IME as a composition string, asks the IME to convert
		/// it, then opens the candidate list, so the user can reconvert existing text.
		/// </summary>
		void Reconvert()
		{
			StringBuilder stringBuilder = new StringBuilder(Selection.SelectedText);

			IntPtr hIMC = ImmGetContext(Handle);
			ImmSetOpenStatus( hIMC, true);
			// This import declares no CharSet, so the StringBuilder is marshalled as ANSI and the
			// length passed is its byte count under Encoding.Default rather than its character
			// count.
			ImmSetCompositionString(hIMC, SCS_SETSTR, stringBuilder, System.Text.Encoding.Default.GetByteCount(stringBuilder.ToString()), null, 0);
			ImmNotifyIME(hIMC, (uint)NI_COMPOSITIONSTR, (uint)CPS_CONVERT, (uint)0);
			ImmNotifyIME(hIMC, (uint)NI_OPENCANDIDATE, (uint)0, (uint)0);

			ImmReleaseContext(Handle, hIMC);
		}		
		#region ToolBar

		/// <summary>
		/// Builds a toolbar that shares OnClickToolMenu with the context menu, plus four macro
		/// buttons with their own handlers. Setting toolcreated makes UpdateEditorMenu keep the
		/// buttons' enabled states in step from then on.
		/// </summary>
		public ToolStrip CreateDefaultToolStrip()
		{
			ToolStrip strip = new ToolStrip();

			tool_undo = (ToolStripButton)strip.Items.Add(Resources.img_Undo);
			tool_redo = (ToolStripButton)strip.Items.Add(Resources.img_Redo);
			strip.Items.Add(new ToolStripSeparator());
			tool_cut = (ToolStripButton)strip.Items.Add(Resources.img_Cut);
			tool_copy = (ToolStripButton)strip.Items.Add(Resources.img_Copy);
			tool_paste = (ToolStripButton)strip.Items.Add(Resources.img_Paste);
			tool_delete = (ToolStripButton)strip.Items.Add(Resources.img_Delete);
			strip.Items.Add(new ToolStripSeparator());
			tool_find = (ToolStripButton)strip.Items.Add(Resources.img_Find);
			tool_replace = (ToolStripButton)strip.Items.Add(Resources.img_Replace);

			tool_undo.ToolTipText = Resources.str_Undo;
			tool_redo.ToolTipText = Resources.str_Redo;
			tool_cut.ToolTipText = Resources.str_Cut;
			tool_copy.ToolTipText = Resources.str_Copy;
			tool_paste.ToolTipText = Resources.str_Paste;
			tool_delete.ToolTipText = Resources.str_Delete;
			tool_find.ToolTipText = Resources.str_Find;
			tool_replace.ToolTipText = Resources.str_Replace;


			EventHandler clickedhandler = new EventHandler(OnClickToolMenu);
			tool_undo.Click += clickedhandler;
			tool_redo.Click += clickedhandler;
			tool_cut.Click += clickedhandler;
			tool_copy.Click += clickedhandler;
			tool_paste.Click += clickedhandler;
			tool_delete.Click += clickedhandler;
			tool_find.Click += clickedhandler;
			tool_replace.Click += clickedhandler;

			strip.Items.Add(new ToolStripSeparator());
			tool_mrecstop = (ToolStripButton)strip.Items.Add(LocalRes.img_Macro_Rec);
			tool_mpauseplay = (ToolStripButton)strip.Items.Add(LocalRes.img_Macro_Pause);
			tool_mload = (ToolStripButton)strip.Items.Add(LocalRes.img_LoadMacro);
			tool_msave = (ToolStripButton)strip.Items.Add(LocalRes.img_SaveMacro);

			tool_mrecstop.ToolTipText = LocalRes.str_RecMacro;
			tool_mpauseplay.ToolTipText = LocalRes.str_PauseMacro;
			tool_mload.ToolTipText = LocalRes.str_LoadMacro;
			tool_msave.ToolTipText = LocalRes.str_SaveMacro;

			tool_mrecstop.Click += new EventHandler(OnRecMacroClick);
			tool_mpauseplay.Click += new EventHandler(OnPauseMacroClick);
			tool_mload.Click += new EventHandler(OnLoadMacroClick);
			tool_msave.Click += new EventHandler(OnSaveMacroClick);

			// Pause/play and save stay disabled until a recording is started or finished.
			tool_mpauseplay.Enabled = false;
			tool_msave.Enabled = false;
			
			toolcreated = true;
			return strip;
		}
		/// <summary>
		/// Saves recorded macros to a chosen file; cancelling the dialog does nothing, and any
		/// exception is reported in an error box rather than propagated.
		/// </summary>
		private void OnSaveMacroClick(object sender, EventArgs e)
		{
			try
			{
				SaveFileDialog dialog = new SaveFileDialog();
				dialog.OverwritePrompt = true;
				dialog.Filter = LocalRes.str_FileFilter_Macro + "|" + Resources.str_AllFilesFilter;
				if (dialog.ShowDialog() == DialogResult.Cancel)
					return;

				SaveMacros(dialog.FileName);
			}
			catch (Exception ex)
			{
				MessageBox.Show(FindForm(), LocalRes.str_MacroError,
						ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void OnLoadMacroClick(object sender, EventArgs e)
		{
			try
			{
				OpenFileDialog dialog = new OpenFileDialog();
				dialog.CheckFileExists = true;
				dialog.Filter = LocalRes.str_FileFilter_Macro + "|" + Resources.str_AllFilesFilter;
				if (dialog.ShowDialog() == DialogResult.Cancel)
					return;

				// After a successful load the record button is reset and the pause button becomes
				// a play button for the loaded macros.
				LoadMacros(dialog.FileName);
				tool_mrecstop.Image = LocalRes.img_Macro_Rec;
				tool_mrecstop.ToolTipText = LocalRes.str_RecMacro;
				tool_mpauseplay.Image = LocalRes.img_Macro_Play;
				tool_mpauseplay.ToolTipText = LocalRes.str_PlayMacro;
			}
			catch (Exception ex)
			{
				MessageBox.Show(FindForm(), LocalRes.str_MacroError,
						ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Toggles recording. Starting requires that nothing is recording and the pause button is
		/// not checked. Otherwise a paused recording is resumed and unchecked before
		/// StopMacroRecording, so stopping works from either state; afterwards the pause button
		/// turns into play and save is enabled.
		/// </summary>
		private void OnRecMacroClick(object sender, EventArgs e)
		{
			if (!MacroRecording && !tool_mpauseplay.Checked)
			{
				StartMacroRecording();
				tool_mrecstop.Image = LocalRes.img_Macro_Stop;
				tool_mrecstop.ToolTipText = LocalRes.str_StopMacro;
				tool_mpauseplay.Image = LocalRes.img_Macro_Pause;
				tool_mpauseplay.ToolTipText = LocalRes.str_PauseMacro;
				tool_mpauseplay.Enabled = true;
				tool_msave.Enabled = false;
			}
			else
			{
				ResumeMacroRecording();
				tool_mpauseplay.Checked = false;
				StopMacroRecording();
				tool_mrecstop.Image = LocalRes.img_Macro_Rec;
				tool_mrecstop.ToolTipText = LocalRes.str_RecMacro;
				tool_mpauseplay.Image = LocalRes.img_Macro_Play;
				tool_mpauseplay.ToolTipText = LocalRes.str_PlayMacro;
				tool_msave.Enabled = true;
			}
		}

		/// <summary>
		/// One button with three roles: pause while recording, resume while suspended, and play
		/// back the macro when neither applies.
		/// </summary>
		private void OnPauseMacroClick(object sender, EventArgs e)
		{
			if (MacroRecording)
			{
				PauseMacroRecording();
				tool_mpauseplay.Checked = true;
			}
			else if (MacroSuspendend)
			{
				ResumeMacroRecording();
				tool_mpauseplay.Checked = false;
			}
			else
			{
				PlayBackMacro();
			}
		}


		#endregion

		/// <summary>
		/// Replaces the whole key map: the list is cleared first, then fixed navigation and editing
		/// keys are added, then the configurable shortcuts. Several entries are written as Keys
		/// flag combinations that add up to ordinary key codes.
		/// </summary>
		private void CreateDefaultShortcut()
		{
			IKeyList keylist = KeyList;
			EventHandlers handlers = keylist.Handlers as EventHandlers;

			keylist.Clear();
			keylist.Add(Keys.Enter, handlers.newLineEvent);
			// LButton (1) | MButton (4) | Back (8) equals 13, the Enter key code, so this entry is
			// Ctrl+Enter and the next is Ctrl+Shift+Enter.
			keylist.Add(Keys.LButton | Keys.MButton | Keys.Back | Keys.Control, handlers.newLineAboveEvent);
			keylist.Add(Keys.LButton | Keys.MButton | Keys.Back | Keys.Shift  | Keys.Control, handlers.newLineBelowEvent);
			keylist.Add(Keys.Tab, handlers.processTabEvent);
			// LButton (1) | Back (8) equals 9, the Tab key code, so this is Shift+Tab.
			keylist.Add(Keys.LButton | Keys.Back | Keys.Shift, handlers.processShiftTabEvent);
			keylist.Add(Keys.Insert, handlers.toggleOverwriteEvent);
			keylist.Add(Keys.Escape, handlers.processEscapeEvent);

			keylist.Add(Keys.Delete, handlers.deleteRightEvent);
			// RButton (2) | MButton (4) | Back (8) | Space (32) equals 46, the Delete key code, so
			// this is Ctrl+Delete.
			keylist.Add(Keys.RButton | Keys.MButton | Keys.Back | Keys.Space | Keys.Control, handlers.deleteWordRightEvent);

			keylist.Add(Keys.Back, handlers.deleteLeftEvent);
			keylist.Add(Keys.Back | Keys.Shift, handlers.deleteLeftEvent);
			keylist.Add(Keys.Back | Keys.Control, handlers.deleteWordLeftEvent);

			// Space (32) plus the button flags give the navigation codes: 33 Page Up, 34 Page
			// Down, 35 End, 36 Home, 37 Left, 38 Up, 39 Right, 40 Down. So this line is Shift+Up,
			// and each select entry is its Shift form, restricted to stream selection.
			keylist.Add(Keys.RButton | Keys.MButton | Keys.Space | Keys.Shift, handlers.selectLineUpEvent, SelectionType.Stream);
			keylist.Add(Keys.Back | Keys.Space | Keys.Shift, handlers.selectLineDownEvent, SelectionType.Stream);
			keylist.Add(Keys.LButton | Keys.MButton | Keys.Space | Keys.Shift, handlers.selectCharLeftEvent, SelectionType.Stream);
			keylist.Add(Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Shift, handlers.selectCharRightEvent, SelectionType.Stream);
			keylist.Add(Keys.LButton | Keys.Space | Keys.Shift, handlers.selectPageUpEvent, SelectionType.Stream);
			keylist.Add(Keys.RButton | Keys.Space | Keys.Shift, handlers.selectPageDownEvent, SelectionType.Stream);
			keylist.Add(Keys.LButton | Keys.Space | Keys.Shift |  Keys.Control, handlers.selectScreenTopEvent, SelectionType.Stream);
			keylist.Add(Keys.RButton | Keys.Space | Keys.Shift |  Keys.Control, handlers.selectScreenBottomEvent, SelectionType.Stream);
			keylist.Add(Keys.MButton | Keys.Space | Keys.Shift | Keys.Control, handlers.selectFileBeginEvent, SelectionType.Stream);
			keylist.Add(Keys.LButton | Keys.RButton | Keys.Space | Keys.Shift | Keys.Control, handlers.selectFileEndEvent, SelectionType.Stream);
			keylist.Add(Keys.MButton | Keys.Space | Keys.Shift, handlers.selectLineBeginEvent, SelectionType.Stream);
			keylist.Add(Keys.LButton | Keys.RButton | Keys.Space | Keys.Shift, handlers.selectLineEndEvent, SelectionType.Stream);
			keylist.Add(Keys.LButton | Keys.MButton | Keys.Space | Keys.Shift | Keys.Control, handlers.selectWordLeftEvent, SelectionType.Stream);
			keylist.Add(Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Shift  | Keys.Control, handlers.selectWordRightEvent, SelectionType.Stream);
		
			keylist.Add(Keys.Up, handlers.moveLineUpEvent);
			keylist.Add(Keys.Down, handlers.moveLineDownEvent);
			keylist.Add(Keys.Left, handlers.moveCharLeftEvent);
			keylist.Add(Keys.Right, handlers.moveCharRightEvent);
			keylist.Add(Keys.Prior, handlers.movePageUpEvent);
			keylist.Add(Keys.Next, handlers.movePageDownEvent);
			// The same code arithmetic applies here: 33 with Control is Ctrl+Page Up and 36 with
			// Control is Ctrl+Home.
			keylist.Add(Keys.LButton | Keys.Space | Keys.Control, handlers.moveScreenTopEvent);
			keylist.Add(Keys.RButton | Keys.Space | Keys.Control, handlers.moveScreenBottomEvent);
			keylist.Add(Keys.MButton | Keys.Space | Keys.Control, handlers.moveFileBeginEvent);
			keylist.Add(Keys.LButton | Keys.RButton | Keys.Space | Keys.Control, handlers.moveFileEndEvent);
			keylist.Add(Keys.Home, handlers.moveLineBeginEvent);
			keylist.Add(Keys.End, handlers.moveLineEndEvent);
			keylist.Add(Keys.LButton | Keys.MButton | Keys.Space | Keys.Control, handlers.moveWordLeftEvent);
			keylist.Add(Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Control, handlers.moveWordRightEvent);
			keylist.Add(Keys.RButton | Keys.MButton | Keys.Space | Keys.Control, handlers.scrollLineUpEvent);
			keylist.Add(Keys.Back | Keys.Space | Keys.Control, handlers.scrollLineDownEvent);
			keylist.Add(Keys.OemCloseBrackets | Keys.Control, handlers.moveToBraceEvent);
			keylist.Add(Keys.OemCloseBrackets | Keys.Control | Keys.Shift, handlers.moveToBraceExtendEvent);
			
			// Configurable commands are bound only when a shortcut key is defined for them, and
			// only then is the matching menu item passed to ModifyMenu.
			AppendShortcut(keylist, Shortcuts.ShortcutType.Undo, handlers.undoEvent, menu_undo);
			AppendShortcut(keylist, Shortcuts.ShortcutType.Redo, handlers.redoEvent, menu_redo);
			AppendShortcut(keylist, Shortcuts.ShortcutType.Copy, handlers.copyEvent, menu_copy);
			AppendShortcut(keylist, Shortcuts.ShortcutType.Cut, handlers.cutEvent, menu_cut);
			AppendShortcut(keylist, Shortcuts.ShortcutType.Paste, handlers.pasteEvent, menu_paste);
			AppendShortcut(keylist, Shortcuts.ShortcutType.SelectAll, handlers.selectAllEvent, menu_selectall);
			AppendShortcut(keylist, Shortcuts.ShortcutType.Search, handlers.findEvent, menu_find);
			AppendShortcut(keylist, Shortcuts.ShortcutType.Replace, handlers.replaceEvent, menu_replace);
			AppendShortcut(keylist, Shortcuts.ShortcutType.LineJump, handlers.gotolineEvent, menu_linejump);
			// Delete already has its fixed binding above, so only its menu item is updated here.
			Shortcuts.ShortcutExecutor.ModifyMenu(menu_delete, Shortcuts.ShortcutType.Delete);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Looks up the configured key for the shortcut type; Keys.None means no binding, and in
		/// that case neither the key list nor the menu item is touched.
		/// </summary>
		private void AppendShortcut(IKeyList list, Shortcuts.ShortcutType sctype, KeyEvent kevent, ToolStripMenuItem menu)
		{
			Keys key = Shortcuts.ShortcutExecutor.GetShortcutKey(sctype);
			if (key != Keys.None)
			{
				list.Add(key, kevent);
				Shortcuts.ShortcutExecutor.ModifyMenu(menu, sctype);
			}
		}
	}
}
