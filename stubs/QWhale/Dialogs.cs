// Stand-in for the commercial QWhale editor: the find/replace, go-to-line and print-options
// dialogs of SyntaxEdit, written from the project's callers; see SyntaxEdit.cs.
namespace QWhale.Editor
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using QWhale.Common;
	using QWhale.Editor.TextSource;

	/// <summary>
	/// The modeless find and replace dialog (one per editor; Close hides it). Searches wrap
	/// around the text.
	/// </summary>
	internal sealed class SearchDialog : Form
	{
		private readonly SyntaxEdit edit;
		private readonly TextBox findText;
		private readonly TextBox replaceText;
		private readonly Label replaceLabel;
		private readonly CheckBox matchCase;
		private readonly CheckBox wholeWord;
		private readonly CheckBox searchUp;
		private readonly Button replaceButton;
		private readonly Button replaceAllButton;

		internal SearchDialog(SyntaxEdit edit)
		{
			this.edit = edit;
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			ShowInTaskbar = false;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.Manual;
			ClientSize = new Size(430, 132);

			Add(new Label { Text = StringConsts.FindWhat, AutoSize = true }, 8, 11);
			findText = Add(new TextBox { Width = 200 }, 112, 8);
			replaceLabel = Add(new Label { Text = StringConsts.ReplaceWith, AutoSize = true }, 8, 39);
			replaceText = Add(new TextBox { Width = 200 }, 112, 36);
			matchCase = Add(new CheckBox { Text = StringConsts.MatchCase, AutoSize = true }, 8, 66);
			wholeWord = Add(new CheckBox { Text = StringConsts.WholeWord, AutoSize = true }, 8, 86);
			searchUp = Add(new CheckBox { Text = StringConsts.SearchUp, AutoSize = true }, 8, 106);

			Button findButton = AddButton(StringConsts.FindNext, 8, OnFindNext);
			replaceButton = AddButton(StringConsts.Replace, 36, OnReplace);
			replaceAllButton = AddButton(StringConsts.ReplaceAll, 64, OnReplaceAll);
			Button closeButton = AddButton(StringConsts.Close, 92, (s, e) => Hide());
			AcceptButton = findButton;
			CancelButton = closeButton;
		}

		private T Add<T>(T control, int x, int y) where T : Control
		{
			control.Location = new Point(x, y);
			Controls.Add(control);
			return control;
		}

		private Button AddButton(string text, int y, EventHandler click)
		{
			Button button = Add(new Button { Text = text, Size = new Size(100, 24) }, 322, y);
			button.Click += click;
			return button;
		}

		/// <summary>Shows the dialog for finding or for replacing, with a one-line selection as the text to find.</summary>
		internal void Open(bool replace)
		{
			Text = replace ? StringConsts.ReplaceCaption : StringConsts.FindCaption;
			replaceLabel.Visible = replace;
			replaceText.Visible = replace;
			replaceButton.Visible = replace;
			replaceAllButton.Visible = replace;
			string selected = edit.SelectedText;
			if (selected.Length > 0 && selected.IndexOfAny(new[] { '\r', '\n' }) < 0)
				findText.Text = selected;
			if (!Visible)
			{
				Form owner = edit.TopLevelControl as Form;
				Owner = owner;
				Point corner = edit.PointToScreen(new Point(edit.ClientSize.Width - Width, 0));
				Location = new Point(Math.Max(0, corner.X), Math.Max(0, corner.Y));
				Show();
			}
			Activate();
			findText.Focus();
			findText.SelectAll();
		}

		private SearchOptions Options
		{
			get
			{
				SearchOptions options = SearchOptions.WrapSearch;
				if (matchCase.Checked)
					options |= SearchOptions.CaseSensitive;
				if (wholeWord.Checked)
					options |= SearchOptions.WordSearch;
				if (searchUp.Checked)
					options |= SearchOptions.SearchBack;
				return options;
			}
		}

		private void OnFindNext(object sender, EventArgs e)
		{
			if (!edit.Find(findText.Text, Options))
				NotFound();
		}

		private void OnReplace(object sender, EventArgs e)
		{
			if (!edit.Replace(findText.Text, replaceText.Text, Options))
				NotFound();
		}

		private void OnReplaceAll(object sender, EventArgs e)
		{
			int count;
			edit.ReplaceAll(findText.Text, replaceText.Text, Options, out count);
			MessageBox.Show(this, string.Format(StringConsts.Replaced, count), Text);
		}

		private void NotFound()
		{
			MessageBox.Show(this, string.Format(StringConsts.NotFound, findText.Text), Text);
		}

		/// <summary>When hidden, the keyboard goes back to the editor.</summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (Visible || edit.IsDisposed)
				return;
			if (Owner != null)
				Owner.Activate();
			edit.Focus();
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				Hide();
			}
		}

		/// <summary>Asks for a line number; returns the line (from 0), or -1 if cancelled.</summary>
		internal static int AskLine(Control owner, int current, int count)
		{
			using (Form form = NewDialog(StringConsts.GotoLineCaption, new Size(260, 80)))
			{
				form.Controls.Add(new Label { Text = string.Format(StringConsts.LineNumber, count), AutoSize = true, Location = new Point(8, 12) });
				NumericUpDown number = new NumericUpDown { Minimum = 1, Maximum = Math.Max(1, count), Location = new Point(160, 9), Width = 90 };
				number.Value = Math.Max(1, Math.Min(count, current + 1));
				form.Controls.Add(number);
				AddOkCancel(form, 48);
				form.Shown += (s, e) => number.Select(0, number.Text.Length);
				if (form.ShowDialog(owner.TopLevelControl) != DialogResult.OK)
					return -1;
				return (int)number.Value - 1;
			}
		}

		/// <summary>A small fixed dialog, centred on its owner.</summary>
		internal static Form NewDialog(string text, Size clientSize)
		{
			Form form = new Form();
			form.Text = text;
			form.FormBorderStyle = FormBorderStyle.FixedDialog;
			form.MaximizeBox = false;
			form.MinimizeBox = false;
			form.ShowInTaskbar = false;
			form.StartPosition = FormStartPosition.CenterParent;
			form.ClientSize = clientSize;
			return form;
		}

		internal static void AddOkCancel(Form form, int y)
		{
			Button ok = new Button { Text = StringConsts.OK, DialogResult = DialogResult.OK, Size = new Size(75, 24) };
			Button cancel = new Button { Text = StringConsts.Cancel, DialogResult = DialogResult.Cancel, Size = new Size(75, 24) };
			ok.Location = new Point(form.ClientSize.Width - 166, y);
			cancel.Location = new Point(form.ClientSize.Width - 83, y);
			form.Controls.Add(ok);
			form.Controls.Add(cancel);
			form.AcceptButton = ok;
			form.CancelButton = cancel;
		}
	}
}
