// Stand-in for the commercial QWhale code-editor control (QWhale.Editor.SyntaxEdit and the types
// around it in QWhale.Common, QWhale.Editor, QWhale.Editor.TextSource, QWhale.Syntax,
// QWhale.Syntax.Lexer and QWhale.Syntax.CodeCompletion). The real control is not available from
// any package registry; this one is written from the project's callers (001 CodeEditor, 003
// ScriptEditor, ScriptEditorForm, HTMLEditorControl, DBFormGUI, ConfigForm) and has only the
// types and members they use.
//
// It is a RichTextBox that does the editing work itself: typing and overwrite, selection,
// line/column and index conversions, its own undo/redo history (Mono's TextBoxBase.Undo garbles
// the text and is never run; Mono's Select and SelectionLength are mended for ranges that cross
// line breaks), find/replace/replace all and go to line with their dialogs,
// indent/unindent, upper/lower case, key bindings (KeyList and EventHandlers), macro recording,
// playback, saving and loading, the completion list and parameter tip that NeedCodeCompletion
// handlers fill, loading and saving plain text, marking a line with a colour, printing.
//
// Stored but not drawn: the gutter and line numbers, rulers, the margin line, whitespace marks
// (CustomDraw is never raised), line separators and current-line highlight, the scrolling
// buttons (so the word-wrap button is not shown), split views (HorzSplitEdit/VertSplitEdit are
// null and SplitHorz/SplitVert never fire) and syntax colouring (scheme files are not read).
namespace QWhale.Editor
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Text;
	using System.Windows.Forms;
	using QWhale.Common;
	using QWhale.Editor.TextSource;
	using QWhale.Syntax;

	/// <summary>Where a caret movement goes.</summary>
	internal enum Motion
	{
		CharLeft, CharRight, WordLeft, WordRight, LineUp, LineDown, PageUp, PageDown,
		ScreenTop, ScreenBottom, FileBegin, FileEnd, LineBegin, LineEnd, Brace
	}

	public partial class SyntaxEdit : RichTextBox
	{
		// Created in field initialisers so that overrides run by the base constructor find them.
		private readonly EditWhiteSpace whiteSpace = new EditWhiteSpace();
		private readonly EditGutter gutter = new EditGutter();
		private readonly EditLineSeparator lineSeparator = new EditLineSeparator();
		private readonly EditMarginLine editMargin = new EditMarginLine();
		private readonly EditPages pages = new EditPages();
		private readonly List<EditLineStyle> lineStyles = new List<EditLineStyle>();
		private EditScrolling scrolling;
		private EditHyperText hyperText;
		private EditSource source;
		private EditSelection selection;
		private EditKeyList keyList;
		private EditPrinting printing;
		private CompletionPopup completion;
		private SearchDialog searchDialog;

		private EditBorderStyle borderStyle = EditBorderStyle.Sunken3D;
		private bool ready;                     // false while the base constructor runs
		private string shadow = string.Empty;   // the text as last seen, to tell what a change did
		private int editStart = -1;             // start of this control's own edit, -1 for others
		private bool typing;                    // the change being made is a typed character
		private bool linesColored;              // some text has a line style's colour
		private int anchor;                     // fixed end of the selection
		private int caret;                      // moving end of the selection
		private int goalX = -1;                 // x kept while moving up and down
		private int charWidth;
		private int reportedStart = -1;         // selection as SelectionChanged last told it
		private int reportedLength = -1;
		private bool settingLength;
		private bool selecting;                 // this control is selecting: no events, no takeover

		public SyntaxEdit()
		{
			base.WordWrap = false;
			AcceptsTab = true;
			HideSelection = false;
			DetectUrls = false;
			ShortcutsEnabled = false;
			base.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			Font = new Font(FontFamily.GenericMonospace, 10f);
			shadow = base.Text;
			ready = true;
		}

		public SyntaxEdit(IContainer container) : this()
		{
			if (container != null)
				container.Add(this);
		}

		#region Parts and options

		public IScrolling Scrolling
		{
			get { return scrolling ?? (scrolling = new EditScrolling(this)); }
		}

		public EditWhiteSpace WhiteSpace { get { return whiteSpace; } }
		public EditGutter Gutter { get { return gutter; } }
		public EditLineSeparator LineSeparator { get { return lineSeparator; } }
		public EditMarginLine EditMargin { get { return editMargin; } }
		public EditPages Pages { get { return pages; } }

		public EditHyperText HyperText
		{
			get { return hyperText ?? (hyperText = new EditHyperText(this)); }
		}

		/// <summary>Styles that Source.LineStyles puts on lines, by index.</summary>
		public List<EditLineStyle> LineStyles { get { return lineStyles; } }

		[Browsable(false)]
		public ITextSource Source { get { return Src; } }

		[Browsable(false)]
		public ISelection Selection { get { return Sel; } }

		[Browsable(false)]
		public IKeyList KeyList { get { return Bindings; } }

		[Browsable(false)]
		public EditPrinting Printing
		{
			get { return printing ?? (printing = new EditPrinting(this)); }
		}

		/// <summary>Stored only: there is no syntax colouring.</summary>
		[Browsable(false)]
		public global::QWhale.Syntax.Lexer.Lexer Lexer { get; set; }

		/// <summary>Stored only: wrapping is at the window edge, where CodeEditor puts the margin.</summary>
		public bool WrapAtMargin { get; set; }

		/// <summary>Stored only: the text box has no menu of its own here.</summary>
		public bool UseDefaultMenu { get; set; }

		public new virtual bool WordWrap
		{
			get { return base.WordWrap; }
			set { base.WordWrap = value; }
		}

		public new EditBorderStyle BorderStyle
		{
			get { return borderStyle; }
			set
			{
				borderStyle = value;
				switch (value)
				{
					case EditBorderStyle.None:
						base.BorderStyle = System.Windows.Forms.BorderStyle.None;
						break;
					case EditBorderStyle.Single:
					case EditBorderStyle.FixedSingle:
					case EditBorderStyle.FixedBlack:
						base.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
						break;
					default:
						base.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
						break;
				}
			}
		}

		/// <summary>Kind of the current selection (hides RichTextBox.SelectionType).</summary>
		[Browsable(false)]
		public new SelectionType SelectionType
		{
			get { return Sel.SelectionType; }
			set { Sel.SelectionType = value; }
		}

		/// <summary>Caret position: X is the column and Y the line, both from 0.</summary>
		[Browsable(false)]
		public Point Position
		{
			get { return IndexToPoint(CaretIndex); }
			set
			{
				int index = PointToIndex(value);
				SetSel(index, index);
			}
		}

		/// <summary>Number of whole characters ("0" wide) across the client area.</summary>
		[Browsable(false)]
		public int CharsInWidth
		{
			get
			{
				if (charWidth <= 0)
					charWidth = Math.Max(1, TextRenderer.MeasureText("0000000000", Font).Width / 10);
				return Math.Max(1, ClientSize.Width / charWidth);
			}
		}

		/// <summary>Always null: the editor is not split.</summary>
		[Browsable(false)]
		public Control HorzSplitEdit { get { return null; } }

		[Browsable(false)]
		public Control VertSplitEdit { get { return null; } }

		/// <summary>Never raised: nothing is custom drawn, so handlers are not kept.</summary>
		public event CustomDrawEvent CustomDraw { add { } remove { } }
		/// <summary>Never raised: the editor is not split, so handlers are not kept.</summary>
		public event EventHandler SplitHorz { add { } remove { } }
		public event EventHandler SplitVert { add { } remove { } }
		/// <summary>Raised after each typed character; see CodeCompletionArgs.</summary>
		public event CodeCompletionEvent NeedCodeCompletion;

		internal EditSource Src { get { return source ?? (source = new EditSource(this)); } }
		internal EditSelection Sel { get { return selection ?? (selection = new EditSelection(this)); } }
		internal EditKeyList Bindings { get { return keyList ?? (keyList = new EditKeyList(this)); } }
		internal CompletionPopup Completion { get { return completion ?? (completion = new CompletionPopup(this)); } }

		/// <summary>Typed characters replace the character after the caret.</summary>
		internal bool Overwrite { get; set; }

		internal int LineHeight { get { return Math.Max(1, Font.Height); } }

		#endregion

		#region Commands

		public void ResetModified()
		{
			Modified = false;
		}

		public void MoveFileBegin()
		{
			MoveCaret(Motion.FileBegin, false);
		}

		/// <summary>Puts the caret at the start of the line (from 0) and scrolls to it.</summary>
		public void MoveToLine(int line)
		{
			int index = PointToIndex(new Point(0, line));
			SetSel(index, index);
			ScrollToCaret();
		}

		/// <summary>Client-area point of a text point (X column, Y line).</summary>
		public Point TextToScreen(Point position)
		{
			return GetPositionFromCharIndex(PointToIndex(position));
		}

		public void DisplaySearchDialog()
		{
			ShowSearchDialog(false);
		}

		public void DisplayReplaceDialog()
		{
			ShowSearchDialog(true);
		}

		public void DisplayGotoLineDialog()
		{
			int line = SearchDialog.AskLine(this, Position.Y, LineCount);
			if (line >= 0)
				MoveToLine(line);
		}

		private void ShowSearchDialog(bool replace)
		{
			if (searchDialog == null || searchDialog.IsDisposed)
				searchDialog = new SearchDialog(this);
			searchDialog.Open(replace);
		}

		/// <summary>Reads a plain text file (UTF-8, a BOM encoding, or else Shift_JIS).</summary>
		public new void LoadFile(string path)
		{
			byte[] bytes = File.ReadAllBytes(path);
			string text;
			try
			{
				using (StreamReader reader = new StreamReader(new MemoryStream(bytes),
					new UTF8Encoding(false, true), true))
					text = reader.ReadToEnd();
			}
			catch (DecoderFallbackException)
			{
				text = DecodeLegacy(bytes);
			}
			Text = text;
			Src.ClearUndo();
			Src.ClearRedo();
			Modified = false;
			MoveFileBegin();
		}

		private static string DecodeLegacy(byte[] bytes)
		{
			try
			{
				return Encoding.GetEncoding(932).GetString(bytes);
			}
			catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException)
			{
				return Encoding.Default.GetString(bytes);
			}
		}

		public void SaveFile(string path, Encoding encoding)
		{
			File.WriteAllText(path, Text, encoding);
			Modified = false;
		}

		#endregion

		#region Text model

		/// <summary>Caret index: the moving end of the selection.</summary>
		internal int CaretIndex
		{
			get
			{
				SyncSelection();
				return caret;
			}
		}

		/// <summary>Takes over a selection made by the mouse or by the text box itself.</summary>
		private void SyncSelection()
		{
			if (selecting)
				return;
			int start = base.SelectionStart;
			int length = SelectionLength;
			if (Math.Min(anchor, caret) != start || Math.Abs(caret - anchor) != length)
			{
				anchor = Math.Min(start, shadow.Length);
				caret = Math.Min(start + length, shadow.Length);
				goalX = -1;
			}
		}

		/// <summary>Selects from anchorIndex to caretIndex (either order) and shows the caret.</summary>
		internal void SetSel(int anchorIndex, int caretIndex)
		{
			int length = shadow.Length;
			anchor = Math.Max(0, Math.Min(anchorIndex, length));
			caret = Math.Max(0, Math.Min(caretIndex, length));
			SelectQuietly(Math.Min(anchor, caret), Math.Abs(caret - anchor));
			ReportSelection();
		}

		/// <summary>
		/// Selects without raising SelectionChanged for the steps on the way (Mono raises it for
		/// each); ReportSelection tells the outcome.
		/// </summary>
		private void SelectQuietly(int start, int length)
		{
			selecting = true;
			try
			{
				Select(start, length);
			}
			finally
			{
				selecting = false;
			}
		}

		/// <summary>
		/// Mono's SelectionLength counts each selected line break once too often, and its setter
		/// (which Select uses) mis-selects a range crossing a line break unless the selection is
		/// first collapsed at the start; both are mended here.
		/// </summary>
		[Browsable(false)]
		public override int SelectionLength
		{
			get { return SelectedText.Length; }
			set
			{
				if (settingLength)
				{
					base.SelectionLength = value;
					return;
				}
				settingLength = true;
				try
				{
					int start = SelectionStart;
					base.SelectionLength = 0;
					SelectionStart = start;
					base.SelectionLength = value;
				}
				finally
				{
					settingLength = false;
				}
			}
		}

		/// <summary>
		/// Mono raises SelectionChanged when the caret moves but not when only the length
		/// changes; this raises it for a selection not yet told.
		/// </summary>
		private void ReportSelection()
		{
			if (base.SelectionStart != reportedStart || SelectionLength != reportedLength)
				OnSelectionChanged(EventArgs.Empty);
		}

		/// <summary>Replaces length characters at start with text: one undo step, or part of a group.</summary>
		internal void ReplaceText(int start, int length, string text)
		{
			text = text ?? string.Empty;
			if (length == 0 && text.Length == 0)
				return;
			editStart = start;
			try
			{
				SelectQuietly(start, length);
				if (linesColored)
					SelectionColor = ForeColor;
				SelectedText = text;
			}
			finally
			{
				editStart = -1;
			}
			anchor = caret = start + text.Length;
			Modified = true;
			if (completion != null)
				completion.Update();
		}

		/// <summary>Replaces the selection; keepSelected selects the new text, else the caret goes after it.</summary>
		internal void ReplaceSelection(string text, bool keepSelected)
		{
			text = text ?? string.Empty;
			int start = base.SelectionStart;
			ReplaceText(start, SelectionLength, text);
			if (keepSelected)
				SetSel(start, start + text.Length);
			else
				SetSel(start + text.Length, start + text.Length);
		}

		/// <summary>
		/// Every change of the text comes here: this control's own edits and whatever the text box
		/// does by itself (input methods, drag and drop). The difference from the last text seen
		/// goes into the undo history.
		/// </summary>
		protected override void OnTextChanged(EventArgs e)
		{
			if (ready)
				TrackChange();
			else
				shadow = base.Text;
			base.OnTextChanged(e);
			if (completion != null)
				completion.Update();
		}

		private void TrackChange()
		{
			string now = base.Text;
			string old = shadow;
			if (now == old)
				return;
			int common = Math.Min(old.Length, now.Length);
			int limit = editStart >= 0 ? Math.Min(editStart, common) : common;
			int head = 0;
			while (head < limit && old[head] == now[head])
				head++;
			int tail = 0;
			while (tail < common - head && old[old.Length - 1 - tail] == now[now.Length - 1 - tail])
				tail++;
			shadow = now;
			goalX = -1;
			Src.Record(head, old.Substring(head, old.Length - head - tail),
				now.Substring(head, now.Length - head - tail), typing);
		}

		protected override void OnSelectionChanged(EventArgs e)
		{
			if (selecting)
				return;
			reportedStart = base.SelectionStart;
			reportedLength = SelectionLength;
			base.OnSelectionChanged(e);
			if (completion != null)
				completion.Update();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			if (completion != null)
				completion.EditorLostFocus();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			charWidth = 0;
			base.OnFontChanged(e);
		}

		/// <summary>An edit of this control's is under way; the text seen is not yet updated.</summary>
		internal bool Editing { get { return editStart >= 0; } }

		/// <summary>Length of the text as last seen.</summary>
		internal int KnownLength { get { return shadow.Length; } }

		internal string TextRange(int start, int length)
		{
			return shadow.Substring(start, length);
		}

		internal int LineCount
		{
			get
			{
				int count = 1;
				for (int i = 0; i < shadow.Length; i++)
				{
					if (shadow[i] == '\n' || (shadow[i] == '\r' && (i + 1 == shadow.Length || shadow[i + 1] != '\n')))
						count++;
				}
				return count;
			}
		}

		private static bool IsBreak(char c)
		{
			return c == '\r' || c == '\n';
		}

		internal int LineStartAt(int index)
		{
			index = Math.Max(0, Math.Min(index, shadow.Length));
			while (index > 0 && !IsBreak(shadow[index - 1]))
				index--;
			return index;
		}

		internal int LineEndAt(int index)
		{
			index = Math.Max(0, Math.Min(index, shadow.Length));
			while (index < shadow.Length && !IsBreak(shadow[index]))
				index++;
			return index;
		}

		/// <summary>Index just after the line break at index (which must be one).</summary>
		private int AfterBreak(int index)
		{
			if (shadow[index] == '\r' && index + 1 < shadow.Length && shadow[index + 1] == '\n')
				return index + 2;
			return index + 1;
		}

		/// <summary>Column (X) and line (Y) of an index.</summary>
		internal Point IndexToPoint(int index)
		{
			index = Math.Max(0, Math.Min(index, shadow.Length));
			int line = 0;
			int lineStart = 0;
			for (int i = 0; i < index; i++)
			{
				if (IsBreak(shadow[i]))
				{
					i = AfterBreak(i) - 1;
					line++;
					lineStart = i + 1;
				}
			}
			return new Point(index - lineStart, line);
		}

		/// <summary>Index of a column (X) and line (Y); both are kept inside the text.</summary>
		internal int PointToIndex(Point point)
		{
			int index = 0;
			for (int line = 0; line < point.Y; line++)
			{
				int end = LineEndAt(index);
				if (end == shadow.Length)
					return end;
				index = AfterBreak(end);
			}
			return index + Math.Max(0, Math.Min(point.X, LineEndAt(index) - index));
		}

		/// <summary>The line break to type: the one the text already uses.</summary>
		private string NewLineText
		{
			get
			{
				int i = shadow.IndexOfAny(new[] { '\r', '\n' });
				if (i < 0)
					return Environment.NewLine;
				if (shadow[i] == '\r')
					return i + 1 < shadow.Length && shadow[i + 1] == '\n' ? "\r\n" : "\r";
				return "\n";
			}
		}

		/// <summary>Colours the line's text with the style, or back to ForeColor for null.</summary>
		internal void ColorLine(int line, EditLineStyle style)
		{
			SyncSelection();
			int keepAnchor = anchor;
			int keepCaret = caret;
			int start = PointToIndex(new Point(0, line));
			SelectQuietly(start, LineEndAt(start) - start);
			SelectionColor = style != null ? style.ForeColor : ForeColor;
			linesColored = true;
			SetSel(keepAnchor, keepCaret);
		}

		#endregion

		#region Typing and keys

		private bool CanEdit { get { return !ReadOnly; } }

		/// <summary>
		/// Typed characters are put in by this control, so that they are recorded. Control
		/// characters (Ctrl+H, Ctrl+M...) do nothing: keys act through the key list only.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (e.Handled)
				return;
			e.Handled = true;
			if (char.IsControl(e.KeyChar) || !CanEdit)
				return;
			TypeChar(e.KeyChar);
			RaiseCodeCompletion(e.KeyChar);
		}

		internal void TypeChar(char c)
		{
			RecordMacroText(c.ToString());
			SyncSelection();
			int start = Math.Min(anchor, caret);
			int length = Math.Abs(caret - anchor);
			if (Overwrite && length == 0 && start < LineEndAt(start))
				length = 1;
			typing = true;
			try
			{
				ReplaceText(start, length, c.ToString());
			}
			finally
			{
				typing = false;
			}
		}

		private void RaiseCodeCompletion(char c)
		{
			SyntaxParser parser = Lexer as SyntaxParser;
			if (completion != null && parser != null && parser.CodeCompletionStopChars != null &&
				Array.IndexOf(parser.CodeCompletionStopChars, c) >= 0)
				completion.Close();

			CodeCompletionEvent handler = NeedCodeCompletion;
			if (handler == null)
				return;
			CodeCompletionArgs args = new CodeCompletionArgs();
			args.CompletionType = CodeCompletionType.UserInput;
			args.KeyChar = c;
			args.StartPosition = Position;
			handler(this, args);
			if (args.NeedShow && args.Provider != null && args.Provider.Count > 0)
				Completion.Show(args.Provider, CaretIndex, args.ToolTip);
		}

		/// <summary>Bound keys also come here when Mono skips ProcessCmdKey (see OnKeyDown).</summary>
		protected override bool IsInputKey(Keys keyData)
		{
			KeyEvent action;
			SelectionType? type;
			return Bindings.TryGet(keyData, out action, out type) || base.IsInputKey(keyData);
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (HandleKey(keyData))
				return true;
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Mono does not call ProcessCmdKey for messages pumped by Application.DoEvents, so the
		/// bindings are run from here as well.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (!e.Handled && HandleKey(e.KeyData))
			{
				e.Handled = true;
				e.SuppressKeyPress = true;
			}
		}

		private bool HandleKey(Keys keyData)
		{
			if (completion != null && completion.ProcessKey(keyData))
				return true;
			KeyEvent action;
			SelectionType? type;
			if (Bindings.TryGet(keyData, out action, out type))
			{
				RecordMacroKey(action, keyData);
				if (type.HasValue)
					Sel.SelectionType = type.Value;
				action();
				return true;
			}
			// The text box's own undo and redo garble the text; the history here is used instead.
			Keys code = keyData & Keys.KeyCode;
			return (keyData & Keys.Modifiers) == Keys.Control && (code == Keys.Z || code == Keys.Y);
		}

		internal void NewLine()
		{
			if (!CanEdit)
				return;
			SyncSelection();
			int start = Math.Min(anchor, caret);
			int lineStart = LineStartAt(start);
			ReplaceSelection(NewLineText + Indentation(lineStart, start), false);
		}

		/// <summary>Opens an empty line above or below the caret's line, with its indentation.</summary>
		internal void NewLineBeside(bool below)
		{
			if (!CanEdit)
				return;
			int lineStart = LineStartAt(CaretIndex);
			string indent = Indentation(lineStart, LineEndAt(lineStart));
			if (below)
			{
				int end = LineEndAt(lineStart);
				ReplaceText(end, 0, NewLineText + indent);
				SetSel(caret, caret);
			}
			else
			{
				ReplaceText(lineStart, 0, indent + NewLineText);
				SetSel(lineStart + indent.Length, lineStart + indent.Length);
			}
		}

		/// <summary>Leading tabs and spaces of the line, up to limit.</summary>
		private string Indentation(int lineStart, int limit)
		{
			int i = lineStart;
			while (i < limit && (shadow[i] == ' ' || shadow[i] == '\t'))
				i++;
			return shadow.Substring(lineStart, i - lineStart);
		}

		internal void ProcessTab()
		{
			if (!CanEdit)
				return;
			if (SelectedText.IndexOfAny(new[] { '\r', '\n' }) >= 0)
				IndentLines(false);
			else
				ReplaceSelection("\t", false);
		}

		internal void ProcessShiftTab()
		{
			if (CanEdit)
				IndentLines(true);
		}

		internal void ProcessEscape()
		{
			int at = CaretIndex;
			SetSel(at, at);
		}

		/// <summary>Indents or unindents every line the selection touches, as one undo step.</summary>
		internal void IndentLines(bool unindent)
		{
			if (!CanEdit)
				return;
			SyncSelection();
			int start = Math.Min(anchor, caret);
			int end = Math.Max(anchor, caret);
			bool empty = start == end;
			// A selection that ends at the start of a line does not take that line in.
			int lastLine = !empty && end == LineStartAt(end) ?
				LineStartAt(Target(Motion.CharLeft, end)) : LineStartAt(end);
			List<int> starts = new List<int>();
			for (int i = LineStartAt(start); ; i = AfterBreak(LineEndAt(i)))
			{
				starts.Add(i);
				if (i >= lastLine)
					break;
			}
			int delta = 0;
			int lastDelta = 0;
			Src.BeginGroup();
			try
			{
				for (int n = starts.Count - 1; n >= 0; n--)
				{
					int lineStart = starts[n];
					int change;
					if (!unindent)
					{
						ReplaceText(lineStart, 0, "\t");
						change = 1;
					}
					else
					{
						int count = 0;
						if (lineStart < shadow.Length && shadow[lineStart] == '\t')
							count = 1;
						else
							while (count < EditConsts.DefaultTabStop && lineStart + count < shadow.Length && shadow[lineStart + count] == ' ')
								count++;
						ReplaceText(lineStart, count, string.Empty);
						change = -count;
					}
					delta += change;
					if (n == starts.Count - 1)
						lastDelta = change;
				}
			}
			finally
			{
				Src.EndGroup();
			}
			if (empty)
			{
				int at = Math.Max(starts[0], start + delta);
				SetSel(at, at);
			}
			else
			{
				int lastStart = starts[starts.Count - 1] + delta - lastDelta;
				SetSel(starts[0], LineEndAt(lastStart));
			}
		}

		internal void DeleteTo(Motion motion)
		{
			if (!CanEdit)
				return;
			SyncSelection();
			if (anchor != caret)
			{
				ReplaceSelection(string.Empty, false);
				return;
			}
			int target = Target(motion, caret);
			int start = Math.Min(target, caret);
			ReplaceText(start, Math.Abs(target - caret), string.Empty);
			SetSel(start, start);
		}

		#endregion

		#region Caret movement

		internal void MoveCaret(Motion motion, bool extend)
		{
			SyncSelection();
			Src.BreakTyping();
			bool vertical = motion == Motion.LineUp || motion == Motion.LineDown ||
				motion == Motion.PageUp || motion == Motion.PageDown;
			if (!vertical)
				goalX = -1;
			if (!extend && anchor != caret && (motion == Motion.CharLeft || motion == Motion.CharRight))
			{
				int end = motion == Motion.CharLeft ? Math.Min(anchor, caret) : Math.Max(anchor, caret);
				SetSel(end, end);
				return;
			}
			int target = Target(motion, caret);
			if (target >= 0)
				SetSel(extend ? anchor : target, target);
		}

		/// <summary>Index the caret goes to from index, or -1 for nowhere.</summary>
		private int Target(Motion motion, int index)
		{
			string t = shadow;
			int i = index;
			switch (motion)
			{
				case Motion.CharLeft:
					if (i >= 2 && t[i - 2] == '\r' && t[i - 1] == '\n')
						return i - 2;
					return Math.Max(0, i - 1);
				case Motion.CharRight:
					if (i >= t.Length)
						return t.Length;
					return IsBreak(t[i]) ? AfterBreak(i) : i + 1;
				case Motion.WordLeft:
					while (i > 0 && char.IsWhiteSpace(t[i - 1]))
						i--;
					if (i > 0)
					{
						bool word = IsWordChar(t[i - 1]);
						while (i > 0 && !char.IsWhiteSpace(t[i - 1]) && IsWordChar(t[i - 1]) == word)
							i--;
					}
					return i;
				case Motion.WordRight:
					if (i < t.Length && IsBreak(t[i]))
						return AfterBreak(i);
					if (i < t.Length && !char.IsWhiteSpace(t[i]))
					{
						bool word = IsWordChar(t[i]);
						while (i < t.Length && !char.IsWhiteSpace(t[i]) && IsWordChar(t[i]) == word)
							i++;
					}
					while (i < t.Length && (t[i] == ' ' || t[i] == '\t' || t[i] == '\u3000'))
						i++;
					return i;
				case Motion.LineBegin:
					int lineStart = LineStartAt(i);
					int firstText = lineStart + Indentation(lineStart, LineEndAt(lineStart)).Length;
					return i == firstText ? lineStart : firstText;
				case Motion.LineEnd:
					return LineEndAt(i);
				case Motion.FileBegin:
					return 0;
				case Motion.FileEnd:
					return t.Length;
				case Motion.LineUp:
					return RowAway(i, -1);
				case Motion.LineDown:
					return RowAway(i, 1);
				case Motion.PageUp:
					return RowAway(i, -VisibleRows);
				case Motion.PageDown:
					return RowAway(i, VisibleRows);
				case Motion.ScreenTop:
					return GetCharIndexFromPosition(new Point(1, 1));
				case Motion.ScreenBottom:
					return IndexAt(1, Math.Max(1, (VisibleRows - 1) * LineHeight + 1));
				case Motion.Brace:
					return MatchingBrace(i);
			}
			return i;
		}

		private static bool IsWordChar(char c)
		{
			return char.IsLetterOrDigit(c) || c == '_';
		}

		private int VisibleRows
		{
			get { return Math.Max(1, ClientSize.Height / LineHeight); }
		}

		/// <summary>Index rows screen rows above (negative) or below the index, at the kept x.</summary>
		private int RowAway(int index, int rows)
		{
			Point p = GetPositionFromCharIndex(index);
			if (goalX < 0)
				goalX = p.X;
			return IndexAt(goalX, p.Y + rows * LineHeight);
		}

		/// <summary>
		/// Index nearest to a client point, which may lie outside the visible part (Mono's
		/// GetCharIndexFromPosition only finds visible text). Positions grow with the index, so
		/// the row and then the column are found by halving.
		/// </summary>
		private int IndexAt(int x, int y)
		{
			int length = shadow.Length;
			y = Math.Max(GetPositionFromCharIndex(0).Y, Math.Min(y, GetPositionFromCharIndex(length).Y));
			int half = LineHeight / 2;
			int lo = 0, hi = length;
			while (lo < hi)
			{
				int mid = (lo + hi) / 2;
				if (GetPositionFromCharIndex(mid).Y >= y - half)
					hi = mid;
				else
					lo = mid + 1;
			}
			int rowStart = lo;
			int rowY = GetPositionFromCharIndex(rowStart).Y;
			hi = length;
			while (lo < hi)
			{
				int mid = (lo + hi + 1) / 2;
				if (GetPositionFromCharIndex(mid).Y <= rowY)
					lo = mid;
				else
					hi = mid - 1;
			}
			int rowEnd = lo;
			while (rowEnd > rowStart && IsBreak(shadow[rowEnd - 1]))
				rowEnd--;
			lo = rowStart;
			hi = rowEnd;
			while (lo < hi)
			{
				int mid = (lo + hi + 1) / 2;
				if (GetPositionFromCharIndex(mid).X <= x)
					lo = mid;
				else
					hi = mid - 1;
			}
			if (lo < rowEnd && GetPositionFromCharIndex(lo + 1).X - x < x - GetPositionFromCharIndex(lo).X)
				lo++;
			return lo;
		}

		/// <summary>
		/// From a bracket at the index (or just before it), the other side of its pair: just after
		/// a closing bracket, just before an opening one. -1 if there is no pair.
		/// </summary>
		private int MatchingBrace(int index)
		{
			const string open = "([{";
			const string close = ")]}";
			string t = shadow;
			int at = -1;
			if (index < t.Length && open.IndexOf(t[index]) >= 0)
				at = index;
			else if (index > 0 && close.IndexOf(t[index - 1]) >= 0)
				at = index - 1;
			else if (index < t.Length && close.IndexOf(t[index]) >= 0)
				at = index;
			if (at < 0)
				return -1;
			int kind = open.IndexOf(t[at]);
			int step = kind >= 0 ? 1 : -1;
			if (kind < 0)
				kind = close.IndexOf(t[at]);
			int depth = 0;
			for (int i = at; i >= 0 && i < t.Length; i += step)
			{
				if (t[i] == open[kind])
					depth += step;
				else if (t[i] == close[kind])
					depth -= step;
				if (depth == 0)
					return step > 0 ? i + 1 : i;
			}
			return -1;
		}

		/// <summary>
		/// Scrolls one row. The text box scrolls only to show the caret, so the caret is taken to
		/// the row just outside the view and brought back if it is still visible afterwards.
		/// </summary>
		internal void ScrollLine(bool down)
		{
			SyncSelection();
			int keepAnchor = anchor, keepCaret = caret;
			int target = IndexAt(1, down ? ClientSize.Height + 1 : -LineHeight / 2 - 1);
			SetSel(target, target);
			int caretY = GetPositionFromCharIndex(keepCaret).Y;
			if (caretY >= 0 && caretY + LineHeight <= ClientSize.Height)
				SetSel(keepAnchor, keepCaret);
			else
			{
				int inside = IndexAt(1, down ? 1 : (VisibleRows - 1) * LineHeight + 1);
				SetSel(inside, inside);
			}
			// Mono repaints a scrolled text box only in part.
			Invalidate();
		}

		#endregion

		#region Find and replace

		/// <summary>Selects the next match from the selection, in the options' direction.</summary>
		public bool Find(string text, SearchOptions options)
		{
			if (string.IsNullOrEmpty(text))
				return false;
			SyncSelection();
			bool back = (options & SearchOptions.SearchBack) != 0;
			int start = Math.Min(anchor, caret);
			int end = Math.Max(anchor, caret);
			int found = Search(text, options, back ? start - 1 : end, back);
			if (found < 0 && (options & SearchOptions.WrapSearch) != 0)
				found = Search(text, options, back ? shadow.Length : 0, back);
			if (found < 0)
				return false;
			SetSel(found, found + text.Length);
			return true;
		}

		/// <summary>
		/// Replaces the selection if it is a match, then goes on to the next match. True if
		/// something was replaced or found.
		/// </summary>
		public bool Replace(string text, string replaceWith, SearchOptions options)
		{
			if (string.IsNullOrEmpty(text) || !CanEdit)
				return false;
			SyncSelection();
			int start = Math.Min(anchor, caret);
			bool replaced = false;
			if (Math.Abs(caret - anchor) == text.Length && IsMatch(start, text, options))
			{
				ReplaceText(start, text.Length, replaceWith);
				int after = (options & SearchOptions.SearchBack) != 0 ? start : start + replaceWith.Length;
				SetSel(after, after);
				replaced = true;
			}
			return Find(text, options) || replaced;
		}

		/// <summary>Replaces every match in the text, as one undo step.</summary>
		public bool ReplaceAll(string text, string replaceWith, SearchOptions options, out int count)
		{
			count = 0;
			if (string.IsNullOrEmpty(text) || !CanEdit)
				return false;
			replaceWith = replaceWith ?? string.Empty;
			StringBuilder result = new StringBuilder();
			int first = -1, last = -1;
			for (int at = Search(text, options, 0, false); at >= 0; at = Search(text, options, at + text.Length, false))
			{
				if (first < 0)
					first = at;
				else
					result.Append(shadow, last, at - last);
				result.Append(replaceWith);
				last = at + text.Length;
				count++;
			}
			if (count == 0)
				return false;
			ReplaceText(first, last - first, result.ToString());
			SetSel(first + result.Length, first + result.Length);
			return true;
		}

		/// <summary>Start of the first match at or after from (or at or before it, going back), or -1.</summary>
		private int Search(string text, SearchOptions options, int from, bool back)
		{
			StringComparison comparison = (options & SearchOptions.CaseSensitive) != 0 ?
				StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
			string t = shadow;
			int at = back ? Math.Min(from, t.Length - text.Length) : Math.Max(from, 0);
			while (at >= 0 && at <= t.Length - text.Length)
			{
				at = back ? t.LastIndexOf(text, at + text.Length - 1, at + text.Length, comparison) :
					t.IndexOf(text, at, comparison);
				if (at < 0 || IsWholeMatch(at, text.Length, options))
					return at;
				at += back ? -1 : 1;
			}
			return -1;
		}

		private bool IsMatch(int at, string text, SearchOptions options)
		{
			StringComparison comparison = (options & SearchOptions.CaseSensitive) != 0 ?
				StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
			return at + text.Length <= shadow.Length &&
				string.Compare(shadow, at, text, 0, text.Length, comparison) == 0 &&
				IsWholeMatch(at, text.Length, options);
		}

		/// <summary>With WordSearch, the match must not have word characters just outside it.</summary>
		private bool IsWholeMatch(int at, int length, SearchOptions options)
		{
			if ((options & SearchOptions.WordSearch) == 0)
				return true;
			int end = at + length;
			return (at == 0 || !IsWordChar(shadow[at - 1])) && (end == shadow.Length || !IsWordChar(shadow[end]));
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (completion != null)
					completion.Dispose();
				if (searchDialog != null)
					searchDialog.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
