// Stand-in for the commercial QWhale editor, namespace QWhale.Editor: the selection and the
// clipboard, written from the project's callers; see SyntaxEdit.cs.
namespace QWhale.Editor
{
	using System;
	using System.Globalization;
	using System.Windows.Forms;

	/// <summary>
	/// Kind of selection. Only stream (running text) selections are made here: the text box
	/// cannot show a rectangular block, so Block is kept as a value and pastes as running text.
	/// </summary>
	[Serializable]
	public enum SelectionType
	{
		Stream,
		Block
	}

	public interface ISelection
	{
		/// <summary>Setting it replaces the selection; the new text stays selected.</summary>
		string SelectedText { get; set; }
		int SelectionStart { get; set; }
		int SelectionLength { get; set; }
		bool IsEmpty { get; }
		SelectionType SelectionType { get; set; }
		void SelectAll();
		/// <summary>Unselects, leaving the caret where it is.</summary>
		void Clear();
		void Delete();
		/// <summary>Puts text at the caret in place of any selection; the caret goes after it.</summary>
		void InsertString(string text);
		void UpperCase();
		void LowerCase();
		/// <summary>Adds a tab at the start of each line the selection touches.</summary>
		void Indent();
		/// <summary>Takes a tab, or up to a tab stop of spaces, off each line the selection touches.</summary>
		void UnIndent();
		bool CanCopy();
		bool CanCut();
		bool CanPaste();
		void Copy();
		void Cut();
		void Paste();
	}

	internal sealed class EditSelection : ISelection
	{
		private readonly SyntaxEdit owner;

		internal EditSelection(SyntaxEdit owner)
		{
			this.owner = owner;
		}

		public SelectionType SelectionType { get; set; }

		public string SelectedText
		{
			get { return owner.SelectedText; }
			set { owner.ReplaceSelection(value, true); }
		}

		public int SelectionStart
		{
			get { return owner.SelectionStart; }
			set { owner.SetSel(value, value); }
		}

		public int SelectionLength
		{
			get { return owner.SelectionLength; }
			set
			{
				int start = owner.SelectionStart;
				owner.SetSel(start, start + value);
			}
		}

		public bool IsEmpty { get { return owner.SelectionLength == 0; } }

		public void SelectAll()
		{
			owner.SetSel(0, owner.TextLength);
		}

		public void Clear()
		{
			int caret = owner.CaretIndex;
			owner.SetSel(caret, caret);
		}

		public void Delete()
		{
			if (!IsEmpty)
				owner.ReplaceSelection(string.Empty, false);
		}

		public void InsertString(string text)
		{
			owner.ReplaceSelection(text, false);
		}

		public void UpperCase()
		{
			if (!IsEmpty)
				owner.ReplaceSelection(SelectedText.ToUpper(CultureInfo.CurrentCulture), true);
		}

		public void LowerCase()
		{
			if (!IsEmpty)
				owner.ReplaceSelection(SelectedText.ToLower(CultureInfo.CurrentCulture), true);
		}

		public void Indent()
		{
			owner.IndentLines(false);
		}

		public void UnIndent()
		{
			owner.IndentLines(true);
		}

		public bool CanCopy()
		{
			return !IsEmpty;
		}

		public bool CanCut()
		{
			return !IsEmpty && !owner.ReadOnly;
		}

		public bool CanPaste()
		{
			return !owner.ReadOnly && Clipboard.ContainsText();
		}

		public void Copy()
		{
			if (!IsEmpty)
				Clipboard.SetText(SelectedText);
		}

		public void Cut()
		{
			if (!CanCut())
				return;
			Copy();
			Delete();
		}

		public void Paste()
		{
			if (owner.ReadOnly)
				return;
			string text = Clipboard.GetText();
			if (!string.IsNullOrEmpty(text))
				InsertString(text);
		}
	}
}
