// Stand-in for the commercial QWhale editor, namespace QWhale.Editor: the option objects, enums,
// drawing and key-binding types, written from the project's callers; see SyntaxEdit.cs.
namespace QWhale.Editor
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using QWhale.Common;

	/// <summary>Options of the scroll bars (stored only; the bars come from the text box).</summary>
	[Flags]
	public enum ScrollingOptions
	{
		AutoHideScrollBars = 0x01,
		AutoHideHorzScrollBar = 0x02,
		AutoHideVertScrollBar = 0x04,
		AutoHorzScroll = 0x08,
		ExcludeVScrollBarWidth = 0x10
	}

	/// <summary>Line separators (4) and current-line highlight (1); stored only.</summary>
	[Flags]
	public enum SeparatorOptions
	{
		None = 0,
		CurrentLine = 1,
		Visible = 4
	}

	/// <summary>What the gutter shows; stored only.</summary>
	[Flags]
	public enum GutterOptions
	{
		None = 0,
		Visible = 0x01,
		ShowDivider = 0x02,
		ShowLineNumbers = 0x04,
		SingleColumnWidth = 0x08,
		AutoChangeMargin = 0x10,
		ShowSepLine = 0x20,
		PaintLineNumbers = 0x40,
		PaintLinesOnGutter = 0x80
	}

	/// <summary>Which rulers are on; stored only.</summary>
	[Flags]
	public enum EditRulers
	{
		Horz = 0x01,
		Up = 0x02
	}

	public enum RulerUnits
	{
		Characters,
		Millimeter
	}

	public enum DrawStage
	{
		Begin
	}

	[Flags]
	public enum DrawState
	{
		ListPreview = 0x01
	}

	public static class EditConsts
	{
		/// <summary>Columns per tab stop; also the width of one indent step.</summary>
		public const int DefaultTabStop = 4;
	}

	/// <summary>Whitespace marks (stored only: the marks are not drawn).</summary>
	public sealed class EditWhiteSpace
	{
		public EditWhiteSpace()
		{
			EofSymbol = '¤';
			EolSymbol = '¶';
			WordWrapSymbol = '↵';
			TabSymbol = '»';
			SpaceSymbol = '·';
			LongSpaceSymbol = '□';
			SymbolColor = Color.Gray;
		}

		public bool Visible { get; set; }
		public char EofSymbol { get; set; }
		public char EolSymbol { get; set; }
		public char WordWrapSymbol { get; set; }
		public char TabSymbol { get; set; }
		public char SpaceSymbol { get; set; }
		public char LongSpaceSymbol { get; set; }
		public Color SymbolColor { get; set; }
		public string EolString { get { return EolSymbol.ToString(); } }
		public string EofString { get { return EofSymbol.ToString(); } }
		public string WordWrapString { get { return WordWrapSymbol.ToString(); } }
	}

	/// <summary>Gutter and line numbers (stored only).</summary>
	public sealed class EditGutter
	{
		public GutterOptions Options { get; set; }
		public bool Visible { get; set; }
	}

	/// <summary>Line separators and current-line highlight (stored only).</summary>
	public sealed class EditLineSeparator
	{
		public SeparatorOptions Options { get; set; }
	}

	/// <summary>Column of the right margin line (stored only).</summary>
	public sealed class EditMarginLine
	{
		public EditMarginLine()
		{
			Position = 80;
		}

		public int Position { get; set; }
	}

	/// <summary>Address highlighting: the text box's own URL detection.</summary>
	public sealed class EditHyperText
	{
		private readonly SyntaxEdit owner;

		internal EditHyperText(SyntaxEdit owner)
		{
			this.owner = owner;
		}

		public bool HighlightHyperText
		{
			get { return owner.DetectUrls; }
			set { owner.DetectUrls = value; }
		}
	}

	/// <summary>Rulers (stored only). HorzRuler always exists, shown or not.</summary>
	public sealed class EditPages
	{
		private readonly EditRuler horzRuler = new EditRuler();

		public EditRulers Rulers { get; set; }
		public RulerUnits RulerUnits { get; set; }
		public EditRuler HorzRuler { get { return horzRuler; } }
	}

	public sealed class EditRuler
	{
		public int Width { get; set; }
		public int Height { get; set; }
		public int MarkWidth { get; set; }
	}

	/// <summary>Colour of a marked line (Source.LineStyles.ToggleLineStyle picks one by index).</summary>
	public class EditLineStyle
	{
		public EditLineStyle()
		{
			ForeColor = Color.Black;
		}

		public Color ForeColor { get; set; }
	}

	/// <summary>A button beside the horizontal scroll bar (stored only: not shown).</summary>
	public class ScrollingButton
	{
		private bool isChecked;

		public bool AllowCheck { get; set; }
		public ImageList Images { get; set; }
		public int ImageIndex { get; set; }
		public EditBorderStyle BorderStyle { get; set; }

		public bool Checked
		{
			get { return isChecked; }
			set
			{
				if (isChecked == value)
					return;
				isChecked = value;
				EventHandler handler = CheckedChanged;
				if (handler != null)
					handler(this, EventArgs.Empty);
			}
		}

		public event EventHandler CheckedChanged;
	}

	public interface IScrolling
	{
		ScrollingOptions Options { get; set; }
		RichTextBoxScrollBars ScrollBars { get; set; }
		IList<ScrollingButton> HorzButtons { get; }
	}

	internal sealed class EditScrolling : IScrolling
	{
		private readonly SyntaxEdit owner;
		private readonly List<ScrollingButton> horzButtons = new List<ScrollingButton>();

		internal EditScrolling(SyntaxEdit owner)
		{
			this.owner = owner;
			Options = ScrollingOptions.AutoHideScrollBars;
		}

		public ScrollingOptions Options { get; set; }

		public RichTextBoxScrollBars ScrollBars
		{
			get { return owner.ScrollBars; }
			set { owner.ScrollBars = value; }
		}

		public IList<ScrollingButton> HorzButtons { get { return horzButtons; } }
	}

	public class DrawInfo
	{
		public string Text { get; set; }
		/// <summary>Style bits; a non-zero value above bit 8 marks whitespace.</summary>
		public int Style { get; set; }
	}

	/// <summary>Arguments of CustomDraw, which this editor never raises.</summary>
	public class CustomDrawEventArgs : EventArgs
	{
		public DrawStage DrawStage { get; set; }
		public DrawState DrawState { get; set; }
		public IPainter Painter { get; set; }
		public Rectangle Rect { get; set; }
		public DrawInfo DrawInfo { get; set; }
		public bool Handled { get; set; }
	}

	public delegate void CustomDrawEvent(object sender, CustomDrawEventArgs e);

	/// <summary>An editor command that a key can be bound to.</summary>
	public delegate void KeyEvent();

	public interface IKeyList
	{
		/// <summary>The editor's commands, to bind keys to.</summary>
		EventHandlers Handlers { get; }
		void Clear();
		void Add(Keys keys, KeyEvent action);
		/// <summary>Binds a selecting command; the selection becomes of the given type.</summary>
		void Add(Keys keys, KeyEvent action, SelectionType selectionType);
	}

	internal sealed class EditKeyList : IKeyList
	{
		private struct Binding
		{
			public KeyEvent Action;
			public SelectionType? Type;
		}

		private readonly Dictionary<Keys, Binding> bindings = new Dictionary<Keys, Binding>();
		private readonly EventHandlers handlers;

		internal EditKeyList(SyntaxEdit owner)
		{
			handlers = new EventHandlers(owner);
			AddDefaults();
		}

		public EventHandlers Handlers { get { return handlers; } }

		public void Clear()
		{
			bindings.Clear();
		}

		public void Add(Keys keys, KeyEvent action)
		{
			bindings[keys] = new Binding { Action = action };
		}

		public void Add(Keys keys, KeyEvent action, SelectionType selectionType)
		{
			bindings[keys] = new Binding { Action = action, Type = selectionType };
		}

		internal bool TryGet(Keys keys, out KeyEvent action, out SelectionType? type)
		{
			Binding b;
			bool found = bindings.TryGetValue(keys, out b);
			action = b.Action;
			type = b.Type;
			return found && action != null;
		}

		/// <summary>The usual editing keys, for an editor whose owner binds none.</summary>
		private void AddDefaults()
		{
			EventHandlers h = handlers;
			const Keys C = Keys.Control, S = Keys.Shift;
			Add(Keys.Enter, h.newLineEvent);
			Add(Keys.Enter | C, h.newLineAboveEvent);
			Add(Keys.Enter | C | S, h.newLineBelowEvent);
			Add(Keys.Tab, h.processTabEvent);
			Add(Keys.Tab | S, h.processShiftTabEvent);
			Add(Keys.Insert, h.toggleOverwriteEvent);
			Add(Keys.Escape, h.processEscapeEvent);
			Add(Keys.Delete, h.deleteRightEvent);
			Add(Keys.Delete | C, h.deleteWordRightEvent);
			Add(Keys.Back, h.deleteLeftEvent);
			Add(Keys.Back | S, h.deleteLeftEvent);
			Add(Keys.Back | C, h.deleteWordLeftEvent);
			Add(Keys.Up, h.moveLineUpEvent);
			Add(Keys.Down, h.moveLineDownEvent);
			Add(Keys.Left, h.moveCharLeftEvent);
			Add(Keys.Right, h.moveCharRightEvent);
			Add(Keys.PageUp, h.movePageUpEvent);
			Add(Keys.PageDown, h.movePageDownEvent);
			Add(Keys.Home, h.moveLineBeginEvent);
			Add(Keys.End, h.moveLineEndEvent);
			Add(Keys.Home | C, h.moveFileBeginEvent);
			Add(Keys.End | C, h.moveFileEndEvent);
			Add(Keys.Left | C, h.moveWordLeftEvent);
			Add(Keys.Right | C, h.moveWordRightEvent);
			Add(Keys.Up | C, h.scrollLineUpEvent);
			Add(Keys.Down | C, h.scrollLineDownEvent);
			Add(Keys.Up | S, h.selectLineUpEvent);
			Add(Keys.Down | S, h.selectLineDownEvent);
			Add(Keys.Left | S, h.selectCharLeftEvent);
			Add(Keys.Right | S, h.selectCharRightEvent);
			Add(Keys.PageUp | S, h.selectPageUpEvent);
			Add(Keys.PageDown | S, h.selectPageDownEvent);
			Add(Keys.Home | S, h.selectLineBeginEvent);
			Add(Keys.End | S, h.selectLineEndEvent);
			Add(Keys.Home | C | S, h.selectFileBeginEvent);
			Add(Keys.End | C | S, h.selectFileEndEvent);
			Add(Keys.Left | C | S, h.selectWordLeftEvent);
			Add(Keys.Right | C | S, h.selectWordRightEvent);
			Add(Keys.OemCloseBrackets | C, h.moveToBraceEvent);
			Add(Keys.OemCloseBrackets | C | S, h.moveToBraceExtendEvent);
			Add(Keys.Z | C, h.undoEvent);
			Add(Keys.Y | C, h.redoEvent);
			Add(Keys.C | C, h.copyEvent);
			Add(Keys.Insert | C, h.copyEvent);
			Add(Keys.X | C, h.cutEvent);
			Add(Keys.Delete | S, h.cutEvent);
			Add(Keys.V | C, h.pasteEvent);
			Add(Keys.Insert | S, h.pasteEvent);
			Add(Keys.A | C, h.selectAllEvent);
			Add(Keys.F | C, h.findEvent);
			Add(Keys.H | C, h.replaceEvent);
			Add(Keys.G | C, h.gotolineEvent);
		}
	}

	/// <summary>
	/// The editor's commands, one field each, to bind keys to. Each field is created once per
	/// editor, so a bound command can be told apart by reference (macros record it by name).
	/// </summary>
	public class EventHandlers
	{
		public KeyEvent newLineEvent;
		public KeyEvent newLineAboveEvent;
		public KeyEvent newLineBelowEvent;
		public KeyEvent processTabEvent;
		public KeyEvent processShiftTabEvent;
		public KeyEvent toggleOverwriteEvent;
		public KeyEvent processEscapeEvent;
		public KeyEvent deleteRightEvent;
		public KeyEvent deleteWordRightEvent;
		public KeyEvent deleteLeftEvent;
		public KeyEvent deleteWordLeftEvent;
		public KeyEvent selectLineUpEvent;
		public KeyEvent selectLineDownEvent;
		public KeyEvent selectCharLeftEvent;
		public KeyEvent selectCharRightEvent;
		public KeyEvent selectPageUpEvent;
		public KeyEvent selectPageDownEvent;
		public KeyEvent selectScreenTopEvent;
		public KeyEvent selectScreenBottomEvent;
		public KeyEvent selectFileBeginEvent;
		public KeyEvent selectFileEndEvent;
		public KeyEvent selectLineBeginEvent;
		public KeyEvent selectLineEndEvent;
		public KeyEvent selectWordLeftEvent;
		public KeyEvent selectWordRightEvent;
		public KeyEvent moveLineUpEvent;
		public KeyEvent moveLineDownEvent;
		public KeyEvent moveCharLeftEvent;
		public KeyEvent moveCharRightEvent;
		public KeyEvent movePageUpEvent;
		public KeyEvent movePageDownEvent;
		public KeyEvent moveScreenTopEvent;
		public KeyEvent moveScreenBottomEvent;
		public KeyEvent moveFileBeginEvent;
		public KeyEvent moveFileEndEvent;
		public KeyEvent moveLineBeginEvent;
		public KeyEvent moveLineEndEvent;
		public KeyEvent moveWordLeftEvent;
		public KeyEvent moveWordRightEvent;
		public KeyEvent scrollLineUpEvent;
		public KeyEvent scrollLineDownEvent;
		public KeyEvent moveToBraceEvent;
		public KeyEvent moveToBraceExtendEvent;
		public KeyEvent undoEvent;
		public KeyEvent redoEvent;
		public KeyEvent copyEvent;
		public KeyEvent cutEvent;
		public KeyEvent pasteEvent;
		public KeyEvent selectAllEvent;
		public KeyEvent findEvent;
		public KeyEvent replaceEvent;
		public KeyEvent gotolineEvent;

		internal EventHandlers(SyntaxEdit e)
		{
			newLineEvent = e.NewLine;
			newLineAboveEvent = () => e.NewLineBeside(false);
			newLineBelowEvent = () => e.NewLineBeside(true);
			processTabEvent = e.ProcessTab;
			processShiftTabEvent = e.ProcessShiftTab;
			toggleOverwriteEvent = () => e.Overwrite = !e.Overwrite;
			processEscapeEvent = e.ProcessEscape;
			deleteRightEvent = () => e.DeleteTo(Motion.CharRight);
			deleteWordRightEvent = () => e.DeleteTo(Motion.WordRight);
			deleteLeftEvent = () => e.DeleteTo(Motion.CharLeft);
			deleteWordLeftEvent = () => e.DeleteTo(Motion.WordLeft);
			selectLineUpEvent = () => e.MoveCaret(Motion.LineUp, true);
			selectLineDownEvent = () => e.MoveCaret(Motion.LineDown, true);
			selectCharLeftEvent = () => e.MoveCaret(Motion.CharLeft, true);
			selectCharRightEvent = () => e.MoveCaret(Motion.CharRight, true);
			selectPageUpEvent = () => e.MoveCaret(Motion.PageUp, true);
			selectPageDownEvent = () => e.MoveCaret(Motion.PageDown, true);
			selectScreenTopEvent = () => e.MoveCaret(Motion.ScreenTop, true);
			selectScreenBottomEvent = () => e.MoveCaret(Motion.ScreenBottom, true);
			selectFileBeginEvent = () => e.MoveCaret(Motion.FileBegin, true);
			selectFileEndEvent = () => e.MoveCaret(Motion.FileEnd, true);
			selectLineBeginEvent = () => e.MoveCaret(Motion.LineBegin, true);
			selectLineEndEvent = () => e.MoveCaret(Motion.LineEnd, true);
			selectWordLeftEvent = () => e.MoveCaret(Motion.WordLeft, true);
			selectWordRightEvent = () => e.MoveCaret(Motion.WordRight, true);
			moveLineUpEvent = () => e.MoveCaret(Motion.LineUp, false);
			moveLineDownEvent = () => e.MoveCaret(Motion.LineDown, false);
			moveCharLeftEvent = () => e.MoveCaret(Motion.CharLeft, false);
			moveCharRightEvent = () => e.MoveCaret(Motion.CharRight, false);
			movePageUpEvent = () => e.MoveCaret(Motion.PageUp, false);
			movePageDownEvent = () => e.MoveCaret(Motion.PageDown, false);
			moveScreenTopEvent = () => e.MoveCaret(Motion.ScreenTop, false);
			moveScreenBottomEvent = () => e.MoveCaret(Motion.ScreenBottom, false);
			moveFileBeginEvent = () => e.MoveCaret(Motion.FileBegin, false);
			moveFileEndEvent = () => e.MoveCaret(Motion.FileEnd, false);
			moveLineBeginEvent = () => e.MoveCaret(Motion.LineBegin, false);
			moveLineEndEvent = () => e.MoveCaret(Motion.LineEnd, false);
			moveWordLeftEvent = () => e.MoveCaret(Motion.WordLeft, false);
			moveWordRightEvent = () => e.MoveCaret(Motion.WordRight, false);
			scrollLineUpEvent = () => e.ScrollLine(false);
			scrollLineDownEvent = () => e.ScrollLine(true);
			moveToBraceEvent = () => e.MoveCaret(Motion.Brace, false);
			moveToBraceExtendEvent = () => e.MoveCaret(Motion.Brace, true);
			undoEvent = () => { if (!e.ReadOnly) e.Source.Undo(); };
			redoEvent = () => { if (!e.ReadOnly) e.Source.Redo(); };
			copyEvent = () => e.Selection.Copy();
			cutEvent = () => e.Selection.Cut();
			pasteEvent = () => e.Selection.Paste();
			selectAllEvent = () => e.Selection.SelectAll();
			findEvent = e.DisplaySearchDialog;
			replaceEvent = e.DisplayReplaceDialog;
			gotolineEvent = e.DisplayGotoLineDialog;
		}
	}
}
