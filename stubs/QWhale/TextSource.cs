// Stand-in for the commercial QWhale editor, namespace QWhale.Editor.TextSource: the text, its
// undo/redo history and line marks, written from the project's callers; see SyntaxEdit.cs.
namespace QWhale.Editor.TextSource
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;

	[Flags]
	public enum SearchOptions
	{
		WrapSearch = 0x01,
		CaseSensitive = 0x02,
		SearchBack = 0x04,
		WordSearch = 0x08
	}

	public interface ITextSource
	{
		string Text { get; }
		/// <summary>Underlines web addresses (the text box's own URL detection).</summary>
		bool HighlightHyperText { get; set; }
		LineStyleMarks LineStyles { get; }
		bool CanUndo();
		bool CanRedo();
		bool Undo();
		bool Redo();
		void ClearUndo();
		void ClearRedo();
		/// <summary>Index in Text of a point whose X is the column and Y the line (both from 0).</summary>
		int TextPointToAbsolutePosition(Point position);
	}

	/// <summary>
	/// Marks lines with one of the editor's LineStyles: the line's text takes the style's colour.
	/// The colour stays on those characters when lines are added or removed above them.
	/// </summary>
	public sealed class LineStyleMarks
	{
		private readonly SyntaxEdit owner;
		private readonly Dictionary<int, int> marks = new Dictionary<int, int>();

		internal LineStyleMarks(SyntaxEdit owner)
		{
			this.owner = owner;
		}

		/// <summary>Puts the style on the line, or takes it off if the line has it already.</summary>
		public void ToggleLineStyle(int line, int styleIndex)
		{
			int current;
			if (marks.TryGetValue(line, out current) && current == styleIndex)
			{
				marks.Remove(line);
				owner.ColorLine(line, null);
			}
			else
			{
				marks[line] = styleIndex;
				owner.ColorLine(line, styleIndex < owner.LineStyles.Count ? owner.LineStyles[styleIndex] : null);
			}
		}
	}

	/// <summary>
	/// The editor's text and its history. The editor reports every change it sees (its own edits
	/// and anything the text box did by itself); this class keeps them as undo steps and plays them
	/// back through the editor. Mono's own TextBoxBase.Undo garbles the text, so it is never used.
	/// </summary>
	internal sealed class EditSource : ITextSource
	{
		private sealed class Change
		{
			public int Pos;
			public string Removed;
			public string Inserted;
		}

		private sealed class Step
		{
			public readonly List<Change> Changes = new List<Change>();
		}

		private readonly SyntaxEdit owner;
		private readonly LineStyleMarks lineStyles;
		private readonly Stack<Step> undo = new Stack<Step>();
		private readonly Stack<Step> redo = new Stack<Step>();
		private Step group;        // step that collects the changes of an open group
		private int groupDepth;
		private Step typing;       // step that further typed characters may join
		private bool replaying;    // changes come from Undo/Redo and are not recorded

		internal EditSource(SyntaxEdit owner)
		{
			this.owner = owner;
			lineStyles = new LineStyleMarks(owner);
		}

		public string Text { get { return owner.Text; } }

		public bool HighlightHyperText
		{
			get { return owner.DetectUrls; }
			set { owner.DetectUrls = value; }
		}

		public LineStyleMarks LineStyles { get { return lineStyles; } }

		public bool CanUndo()
		{
			return undo.Count > 0;
		}

		public bool CanRedo()
		{
			return redo.Count > 0;
		}

		/// <summary>Takes back the last step and leaves the caret where it began.</summary>
		public bool Undo()
		{
			if (undo.Count == 0 || groupDepth > 0)
				return false;
			Step step = undo.Pop();
			// Pushed first, so handlers of the TextChanged this raises see CanRedo() true.
			redo.Push(step);
			typing = null;
			replaying = true;
			try
			{
				for (int i = step.Changes.Count - 1; i >= 0; i--)
				{
					Change c = step.Changes[i];
					owner.ReplaceText(c.Pos, c.Inserted.Length, c.Removed);
				}
			}
			finally
			{
				replaying = false;
			}
			Change first = step.Changes[0];
			owner.SetSel(first.Pos + first.Removed.Length, first.Pos + first.Removed.Length);
			return true;
		}

		public bool Redo()
		{
			if (redo.Count == 0 || groupDepth > 0)
				return false;
			Step step = redo.Pop();
			undo.Push(step);
			typing = null;
			replaying = true;
			try
			{
				foreach (Change c in step.Changes)
					owner.ReplaceText(c.Pos, c.Removed.Length, c.Inserted);
			}
			finally
			{
				replaying = false;
			}
			Change last = step.Changes[step.Changes.Count - 1];
			owner.SetSel(last.Pos + last.Inserted.Length, last.Pos + last.Inserted.Length);
			return true;
		}

		public void ClearUndo()
		{
			undo.Clear();
			typing = null;
			group = null;
		}

		public void ClearRedo()
		{
			redo.Clear();
		}

		public int TextPointToAbsolutePosition(Point position)
		{
			return owner.PointToIndex(position);
		}

		/// <summary>Changes until the matching EndGroup make one undo step.</summary>
		internal void BeginGroup()
		{
			if (groupDepth++ == 0)
				group = null;
		}

		internal void EndGroup()
		{
			if (--groupDepth == 0)
				group = null;
		}

		/// <summary>The next typed character starts a new undo step.</summary>
		internal void BreakTyping()
		{
			typing = null;
		}

		/// <summary>
		/// Records one change: at pos, removed was replaced by inserted. Typed characters that
		/// follow each other join one step, up to the end of a word.
		/// </summary>
		internal void Record(int pos, string removed, string inserted, bool typed)
		{
			if (replaying)
				return;
			redo.Clear();
			Change change = new Change { Pos = pos, Removed = removed, Inserted = inserted };
			if (groupDepth > 0)
			{
				if (group == null)
				{
					group = new Step();
					undo.Push(group);
				}
				group.Changes.Add(change);
				typing = null;
				return;
			}
			if (typed && typing != null && undo.Count > 0 && undo.Peek() == typing)
			{
				Change last = typing.Changes[typing.Changes.Count - 1];
				bool wordEnds = inserted.Length > 0 && char.IsWhiteSpace(inserted[0]) &&
					last.Inserted.Length > 0 && !char.IsWhiteSpace(last.Inserted[last.Inserted.Length - 1]);
				// Joined, the two changes remove what both removed and insert what both inserted
				// (typing over a selection or in overwrite mode removes as it goes).
				if (pos == last.Pos + last.Inserted.Length && !wordEnds)
				{
					last.Removed += removed;
					last.Inserted += inserted;
					return;
				}
			}
			Step step = new Step();
			step.Changes.Add(change);
			undo.Push(step);
			typing = typed ? step : null;
		}
	}
}
