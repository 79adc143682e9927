// Stand-in for the commercial QWhale editor: the code-completion list and parameter tip that
// SyntaxEdit shows for NeedCodeCompletion, written from the project's callers; see SyntaxEdit.cs.
namespace QWhale.Editor
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Text;
	using System.Windows.Forms;
	using QWhale.Syntax.CodeCompletion;

	/// <summary>
	/// The list (or tip) lies on the editor's form, over the text below the caret; the keyboard
	/// focus stays in the editor, which hands the list its keys. The list follows what is typed
	/// after its start and closes when the caret leaves the word.
	/// </summary>
	internal sealed class CompletionPopup : IDisposable
	{
		private const int MaxRows = 10;

		private readonly SyntaxEdit edit;
		private ListBox list;
		private Label info;
		private Label tip;
		private IListMembers provider;
		private int start;
		private int line;
		private bool listShown;
		private bool tipShown;

		internal CompletionPopup(SyntaxEdit edit)
		{
			this.edit = edit;
		}

		/// <summary>Shows the members as a list, or their signatures as a tip, from startIndex on.</summary>
		internal void Show(IListMembers members, int startIndex, bool asTip)
		{
			Form host = edit.FindForm();
			if (host == null)
				return;
			Close();
			CreateControls(host);
			provider = members;
			start = startIndex;
			line = edit.IndexToPoint(startIndex).Y;
			Point at = host.PointToClient(edit.PointToScreen(edit.GetPositionFromCharIndex(startIndex)));
			at.Y += edit.LineHeight;
			if (asTip)
			{
				tip.Font = edit.Font;
				tip.Text = TipText(members);
				Place(tip, at, host);
				tipShown = true;
				return;
			}
			List<IListMember> items = new List<IListMember>();
			foreach (ICodeCompletionProviderItem item in members)
			{
				IListMember member = item as IListMember;
				if (member != null)
					items.Add(member);
			}
			items.Sort((a, b) => string.Compare(Shown(a), Shown(b), StringComparison.OrdinalIgnoreCase));
			list.Font = edit.Font;
			int imageWidth = members.Images != null ? members.Images.ImageSize.Width + 4 : 0;
			list.ItemHeight = Math.Max(edit.Font.Height, members.Images != null ? members.Images.ImageSize.Height : 0) + 2;
			int width = 120;
			list.BeginUpdate();
			list.Items.Clear();
			foreach (IListMember member in items)
			{
				list.Items.Add(member);
				width = Math.Max(width, TextRenderer.MeasureText(Shown(member), list.Font).Width + imageWidth + 28);
			}
			list.EndUpdate();
			list.Size = new Size(width, list.ItemHeight * Math.Min(MaxRows, items.Count) + 4);
			Place(list, at, host);
			listShown = true;
			list.SelectedIndex = 0;
			ShowInfo();
		}

		private static string Shown(IListMember member)
		{
			return member.DisplayText ?? member.Name ?? string.Empty;
		}

		/// <summary>One line a member: result type, name, parameters and description, as asked.</summary>
		private static string TipText(IListMembers members)
		{
			StringBuilder text = new StringBuilder();
			foreach (ICodeCompletionProviderItem item in members)
			{
				IListMember m = item as IListMember;
				if (m == null)
					continue;
				if (text.Length > 0)
					text.Append('\n');
				if (members.ShowResults && !string.IsNullOrEmpty(m.DataType))
					text.Append(m.DataType).Append(' ');
				text.Append(m.Name);
				if (members.ShowParams)
					text.Append(m.ParamText);
				if (members.ShowDescriptions && !string.IsNullOrEmpty(m.Description))
					text.Append("\n    ").Append(m.Description);
			}
			return text.ToString();
		}

		private void CreateControls(Form host)
		{
			if (list == null)
			{
				list = new ListBox();
				list.DrawMode = DrawMode.OwnerDrawFixed;
				list.IntegralHeight = false;
				list.BackColor = SystemColors.Window;
				list.TabStop = false;
				list.Visible = false;
				list.DrawItem += OnDrawItem;
				list.SelectedIndexChanged += (s, e) => ShowInfo();
				list.MouseDoubleClick += (s, e) => Commit();
				list.MouseUp += (s, e) => edit.Focus();
				info = NewLabel();
				tip = NewLabel();
			}
			foreach (Control c in new Control[] { list, info, tip })
			{
				if (c.Parent != host)
					host.Controls.Add(c);
			}
		}

		private static Label NewLabel()
		{
			Label label = new Label();
			label.AutoSize = false;
			label.BorderStyle = BorderStyle.FixedSingle;
			label.BackColor = SystemColors.Info;
			label.ForeColor = SystemColors.InfoText;
			label.Padding = new Padding(2);
			label.Visible = false;
			return label;
		}

		/// <summary>Puts a control at a point of the form, moved inside it where it would stick out.</summary>
		private static void Place(Control c, Point at, Form host)
		{
			Size room = host.ClientSize;
			// Mono's AutoSize label loses lines when it wraps, so a label is measured here.
			if (c is Label)
			{
				Size text = TextRenderer.MeasureText(c.Text, c.Font, new Size(Math.Max(100, room.Width - 16), int.MaxValue),
					TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
				c.Size = new Size(text.Width + c.Padding.Horizontal + 4, text.Height + c.Padding.Vertical + 4);
			}
			c.Location = at;
			c.Visible = true;
			c.BringToFront();
			int x = Math.Max(0, Math.Min(at.X, room.Width - c.Width));
			int y = Math.Max(0, Math.Min(at.Y, room.Height - c.Height));
			c.Location = new Point(x, y);
		}

		private void OnDrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			if (e.Index < 0 || e.Index >= list.Items.Count)
				return;
			IListMember member = (IListMember)list.Items[e.Index];
			int x = e.Bounds.X + 2;
			ImageList images = provider != null ? provider.Images : null;
			if (images != null)
			{
				if (member.ImageIndex >= 0 && member.ImageIndex < images.Images.Count)
					e.Graphics.DrawImage(images.Images[member.ImageIndex], x, e.Bounds.Y + 1);
				x += images.ImageSize.Width + 4;
			}
			Rectangle r = new Rectangle(x, e.Bounds.Y, e.Bounds.Right - x, e.Bounds.Height);
			TextRenderer.DrawText(e.Graphics, Shown(member), e.Font, r, e.ForeColor,
				TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.NoPrefix);
			e.DrawFocusRectangle();
		}

		/// <summary>The description of the chosen member, beside the list.</summary>
		private void ShowInfo()
		{
			IListMember member = listShown ? list.SelectedItem as IListMember : null;
			string text = null;
			if (member != null && provider.ShowDescriptions && !string.IsNullOrEmpty(member.Description))
			{
				text = member.Description;
				if (provider.ShowResults && !string.IsNullOrEmpty(member.DataType))
					text = member.DataType + " " + text;
			}
			if (text == null)
			{
				info.Visible = false;
				return;
			}
			info.Font = edit.Font;
			info.Text = text;
			Place(info, new Point(list.Right + 2, list.Top), (Form)list.Parent);
		}

		/// <summary>Keys for the open list: move, choose (Enter, Tab), close (Escape).</summary>
		internal bool ProcessKey(Keys keys)
		{
			if (listShown)
			{
				int index = list.SelectedIndex;
				switch (keys)
				{
					case Keys.Up: index--; break;
					case Keys.Down: index++; break;
					case Keys.PageUp: index -= MaxRows; break;
					case Keys.PageDown: index += MaxRows; break;
					case Keys.Enter:
					case Keys.Tab:
						if (list.SelectedIndex < 0)
						{
							Close();
							return false;
						}
						Commit();
						return true;
					case Keys.Escape:
						Close();
						return true;
					default:
						return false;
				}
				list.SelectedIndex = Math.Max(0, Math.Min(index, list.Items.Count - 1));
				return true;
			}
			if (tipShown && keys == Keys.Escape)
			{
				Close();
				return true;
			}
			return false;
		}

		/// <summary>Follows the caret and the typed word: selects the first member it begins, or closes.</summary>
		internal void Update()
		{
			// Mid-edit, the selection moves before the text is taken in; TextChanged comes next.
			if ((!listShown && !tipShown) || edit.Editing)
				return;
			int caret = edit.CaretIndex;
			if (caret > edit.KnownLength)
				return;
			if (caret < start || edit.IndexToPoint(caret).Y != line)
			{
				Close();
				return;
			}
			if (!listShown)
				return;
			string typed = edit.TextRange(start, caret - start);
			foreach (char c in typed)
			{
				if (!char.IsLetterOrDigit(c) && c != '_')
				{
					Close();
					return;
				}
			}
			if (typed.Length == 0)
				return;
			for (int i = 0; i < list.Items.Count; i++)
			{
				if (((IListMember)list.Items[i]).Name.StartsWith(typed, StringComparison.OrdinalIgnoreCase))
				{
					list.SelectedIndex = i;
					return;
				}
			}
			// Nothing begins with what was typed: nothing is chosen, so Enter and Tab keep their own work.
			list.SelectedIndex = -1;
		}

		/// <summary>Puts the chosen member's name in place of what was typed after the start.</summary>
		private void Commit()
		{
			IListMember member = listShown ? list.SelectedItem as IListMember : null;
			int caret = edit.CaretIndex;
			Close();
			if (member == null || caret < start || edit.ReadOnly)
				return;
			edit.ReplaceText(start, caret - start, member.Name);
			edit.SetSel(start + member.Name.Length, start + member.Name.Length);
			edit.Focus();
		}

		internal void EditorLostFocus()
		{
			if (!listShown && !tipShown)
				return;
			edit.BeginInvoke((MethodInvoker)delegate
			{
				if (!edit.Focused && (list == null || !list.Focused))
					Close();
			});
		}

		internal void Close()
		{
			listShown = false;
			tipShown = false;
			if (list != null)
			{
				list.Visible = false;
				info.Visible = false;
				tip.Visible = false;
			}
		}

		public void Dispose()
		{
			if (list == null)
				return;
			list.Dispose();
			info.Dispose();
			tip.Dispose();
			list = null;
		}
	}
}
