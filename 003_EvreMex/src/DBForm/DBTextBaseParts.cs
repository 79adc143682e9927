/*
 * Shared base for single-value text fields. InitializeTextBase applies alignment, IME and default
 * text to the concrete box and wires its events. CreateMenu and CreateTool build a context menu
 * and a tool strip, and UpdateMenuEnable keeps their items enabled or disabled. Key presses are
 * mapped through ShortcutExecutor to the same undo, cut, copy, paste and select-all handlers the
 * menu uses. When a candidate provider is attached, pressing Down fetches suggestions on a
 * background worker and shows them in a drop-down under the box. Modified compares the current
 * text with the text captured right after InitalizeValue.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using EvreMex.Shortcuts;

namespace EvreMex.DBForm
{
	public class DBTextBaseParts : DBPartsOnForm
	{
		/// <summary>
		/// Supplies suggestion strings for the field. It is called on a BackgroundWorker thread,
		/// not on the UI thread.
		/// </summary>
		public delegate string[] GetCandidatesHandler(object sender);

		public event GetCandidatesHandler OnGetCandidates;


		#region Controls
		public TextBoxBase TextBoxBase { get { return (TextBoxBase)control; } }
		#endregion

		#region Initialize
		/// <summary>
		/// Subclasses call this after assigning control. TextAlign is set only on TextBox and
		/// MaskedTextBox because TextBoxBase has no such property. Built-in shortcuts are turned
		/// off so that OnPreviewKeyDown alone maps keys to actions.
		/// </summary>
		protected void InitializeTextBase(TextBoxBase tbbase)
		{
			if (tbbase is TextBox)
				((TextBox)tbbase).TextAlign = textalign;
			else if (tbbase is MaskedTextBox)
				((MaskedTextBox)tbbase).TextAlign = textalign;
			if (disableIME)
				tbbase.ImeMode = ImeMode.Off;
			if (!String.IsNullOrEmpty(defaulttext))
				tbbase.Text = defaulttext;
			tbbase.ShortcutsEnabled = false;
			tbbase.Name = Properties.Resources.str_MenuText;
			// Undo and selection state can change on typing, mouse drags and key releases, so each
			// of these events refreshes the menu and tool states.
			tbbase.TextChanged += new EventHandler(UpdateMenuEnable);
			tbbase.MouseDown += new MouseEventHandler(UpdateMenuEnable);
			tbbase.MouseUp += new MouseEventHandler(UpdateMenuEnable);
			tbbase.KeyUp += new KeyEventHandler(UpdateMenuEnable);
			tbbase.PreviewKeyDown += new PreviewKeyDownEventHandler(OnPreviewKeyDown);
		}
		#endregion

		#region Layout
		protected ToolStripMenuItem menu_undo;
		protected ToolStripMenuItem menu_cut;
		protected ToolStripMenuItem menu_copy;
		protected ToolStripMenuItem menu_paste;
		protected ToolStripMenuItem menu_delete;
		protected ToolStripMenuItem menu_selectall;
		protected ToolStripButton tool_undo;
		protected ToolStripButton tool_cut;
		protected ToolStripButton tool_copy;
		protected ToolStripButton tool_paste;
		protected ToolStripButton tool_delete;

		/// <summary>
		/// Keeps each created item in a field so that UpdateMenuEnable, CreateTool and
		/// CreateDefaultShortcut can reach it.
		/// </summary>
		protected override void CreateMenu()
		{
			menu = new ContextMenuStrip();
			menu.Text = Properties.Resources.str_MenuText;
			menu_undo = (ToolStripMenuItem)menu.Items.Add(Plugin.Properties.Resources.str_Undo, Plugin.Properties.Resources.img_Undo);
			menu.Items.Add(new ToolStripSeparator());
			menu_cut = (ToolStripMenuItem)menu.Items.Add(Plugin.Properties.Resources.str_Cut, Plugin.Properties.Resources.img_Cut);
			menu_copy = (ToolStripMenuItem)menu.Items.Add(Plugin.Properties.Resources.str_Copy, Plugin.Properties.Resources.img_Copy);
			menu_paste = (ToolStripMenuItem)menu.Items.Add(Plugin.Properties.Resources.str_Paste, Plugin.Properties.Resources.img_Paste);
			menu_delete = (ToolStripMenuItem)menu.Items.Add(Plugin.Properties.Resources.str_Delete, Plugin.Properties.Resources.img_Delete);
			menu.Items.Add(new ToolStripSeparator());
			menu_selectall = (ToolStripMenuItem)menu.Items.Add(Plugin.Properties.Resources.str_SelectAll);
			menu_undo.Click += new EventHandler(OnClickUndo);
			menu_cut.Click += new EventHandler(OnClickCut);
			menu_copy.Click += new EventHandler(OnClickCopy);
			menu_paste.Click += new EventHandler(OnClickPaste);
			menu_delete.Click += new EventHandler(OnClickDelete);
			menu_selectall.Click += new EventHandler(OnClickSelectAll);
			base.CreateMenu();
		}
		protected override void CreateTool()
		{
			tool = new ToolStrip();
			tool_undo = (ToolStripButton)tool.Items.Add(Plugin.Properties.Resources.img_Undo);
			tool.Items.Add(new ToolStripSeparator());
			tool_cut = (ToolStripButton)tool.Items.Add(Plugin.Properties.Resources.img_Cut);
			tool_copy = (ToolStripButton)tool.Items.Add(Plugin.Properties.Resources.img_Copy);
			tool_paste = (ToolStripButton)tool.Items.Add(Plugin.Properties.Resources.img_Paste);
			tool_delete = (ToolStripButton)tool.Items.Add(Plugin.Properties.Resources.img_Delete);
			tool_undo.ToolTipText = Plugin.Properties.Resources.str_Undo;
			tool_cut.ToolTipText = Plugin.Properties.Resources.str_Cut;
			tool_copy.ToolTipText = Plugin.Properties.Resources.str_Copy;
			tool_paste.ToolTipText = Plugin.Properties.Resources.str_Paste;
			tool_delete.ToolTipText = Plugin.Properties.Resources.str_Delete;
			tool_undo.Click += new EventHandler(OnClickUndo);
			tool_cut.Click += new EventHandler(OnClickCut);
			tool_copy.Click += new EventHandler(OnClickCopy);
			tool_paste.Click += new EventHandler(OnClickPaste);
			tool_delete.Click += new EventHandler(OnClickDelete);
			// These lines read the menu fields, so CreateMenu must already have run before
			// CreateTool.
			menu_undo.Tag = tool_undo;
			menu_cut.Tag = tool_cut;
			menu_copy.Tag = tool_copy;
			base.CreateTool();
		}
		/// <summary>
		/// Sets each menu item and its tool button together from the box's undo state, selection
		/// length and text length. Every menu and tool field is dereferenced, so both CreateMenu
		/// and CreateTool must have run first. Select-all has no tool button.
		/// </summary>
		protected void UpdateMenuEnable(object sender, EventArgs e)
		{
			menu_undo.Enabled = tool_undo.Enabled = TextBoxBase.CanUndo;
			menu_cut.Enabled = tool_cut.Enabled = TextBoxBase.SelectionLength > 0;
			menu_copy.Enabled = tool_copy.Enabled = TextBoxBase.SelectionLength > 0;
			// Paste is enabled only when the clipboard holds text, matching the text-only drop
			// handling in the subclasses. (Mono の GetDataObject は空のクリップボードで null を返すため ContainsText)
			menu_paste.Enabled = tool_paste.Enabled = Clipboard.ContainsText(TextDataFormat.Text);
			menu_delete.Enabled = tool_delete.Enabled = TextBoxBase.SelectionLength > 0;
			menu_selectall.Enabled = TextBoxBase.TextLength > 0;
		}
		protected override void CreateDefaultShortcut()
		{
			base.CreateDefaultShortcut();
			// Runs after the base shortcuts and passes each edit menu item with its action type to
			// ShortcutExecutor.ModifyMenu.
			ShortcutExecutor.ModifyMenu(menu_undo, ShortcutType.Undo);
			ShortcutExecutor.ModifyMenu(menu_copy, ShortcutType.Copy);
			ShortcutExecutor.ModifyMenu(menu_cut, ShortcutType.Cut);
			ShortcutExecutor.ModifyMenu(menu_paste, ShortcutType.Paste);
			ShortcutExecutor.ModifyMenu(menu_selectall, ShortcutType.SelectAll);
			ShortcutExecutor.ModifyMenu(menu_delete, ShortcutType.Delete);
		}
		protected void OnPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			// The key combination is cast to Shortcut and looked up, so configured keys reach the
			// same handlers as the menu. Delete has no case here.
			ShortcutType sc = ShortcutExecutor.GetShortcutType((Shortcut)e.KeyData);
			switch (sc)
			{
				case ShortcutType.Undo:
					OnClickUndo(sender, e);
					break;
				case ShortcutType.Cut:
					OnClickCut(sender, e);
					break;
				case ShortcutType.Copy:
					OnClickCopy(sender, e);
					break;
				case ShortcutType.Paste:
					OnClickPaste(sender, e);
					break;
				case ShortcutType.SelectAll:
					OnClickSelectAll(sender, e);
					break;
			}
			// Each Down press with a provider attached starts a new worker. The provider runs off
			// the UI thread, and its result is shown when the worker completes.
			if (OnGetCandidates != null)
				if (e.KeyData == Keys.Down)
				{
					BackgroundWorker gc = new BackgroundWorker();
					gc.DoWork += new DoWorkEventHandler(OnWorkGetCandidates);
					gc.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnCompleteGetCandidates);
					gc.RunWorkerAsync();
				}
		}
		private void OnWorkGetCandidates(object sender, DoWorkEventArgs e)
		{
			// Runs on the worker thread, and the provider's array becomes e.Result.
			e.Result = OnGetCandidates(this);
		}
		private void OnCompleteGetCandidates(object sender, RunWorkerCompletedEventArgs e)
		{
			// RunWorkerCompleted comes back on the UI thread, so the drop-down can be built here;
			// an exception thrown by the provider leaves e.Error set, and no list is shown.
			if (e.Error != null)
				return;
			DropDownCandidates((string[])e.Result);
		}

		/// <summary>
		/// The list shown inside the drop-down. Selected becomes true only after a click on an item
		/// or Return, so closing with Escape, with Up on the first item, or by clicking elsewhere
		/// leaves the text unchanged.
		/// </summary>
		class CandidatesSelectControl : Control
		{
			private ListBox listbox;
			private bool selected = false;
			private ToolStripDropDown dropdown;

			public CandidatesSelectControl(string[] candidates, int width)
			{
				listbox = new ListBox();
				listbox.BorderStyle = BorderStyle.None;
				listbox.Dock = DockStyle.Fill;
				listbox.Items.AddRange(candidates);
				// Index 0 needs at least one candidate, which holds because DropDownCandidates
				// returns early on an empty array.
				listbox.SelectedIndex = 0;
				listbox.KeyDown += new KeyEventHandler(listbox_KeyDown);
				listbox.Click += new EventHandler(listbox_Click);

				Controls.Add(listbox);

				// The height fits all items up to 400 pixels; for example, 30 items at 15 px would
				// need 450 and are capped at 400, with the list scrolling beyond that.
				int h = listbox.ItemHeight * candidates.Length;
				if (h > 400)
					h = 400;
				ClientSize = new System.Drawing.Size(width, h);
			}
			void listbox_Click(object sender, EventArgs e)
			{
				if (listbox.SelectedIndex != -1)
				{
					selected = true;
					dropdown.Close();
				}
			}
			void listbox_KeyDown(object sender, KeyEventArgs e)
			{
				if (e.KeyCode == Keys.Return)
				{
					selected = true;
					dropdown.Close();
				}
				else if (e.KeyCode == Keys.Escape || (e.KeyCode == Keys.Up && listbox.SelectedIndex == 0))
					dropdown.Close();
			}
			protected override void OnCreateControl()
			{
				// The parent at creation is cast to the hosting drop-down, which the click and key
				// handlers close.
				dropdown = (ToolStripDropDown)Parent;
				base.OnCreateControl();
			}
			protected override void OnGotFocus(EventArgs e)
			{
				// Focus is forwarded to the list so arrow keys and Return work as soon as the
				// drop-down opens.
				listbox.Focus();
			}

			public bool Selected { get { return selected && (listbox.SelectedIndex >= 0); } }
			public string SelectedText { get { return listbox.SelectedItem.ToString(); } }
		}

		/// <summary>
		/// The list takes the box's width and opens just under it in the parent's coordinates. On
		/// close, a confirmed choice replaces the whole text.
		/// </summary>
		private void DropDownCandidates(string[] candidates)
		{
			if (candidates.Length == 0)
				return;

			ToolStripDropDown dd = new ToolStripDropDown();
			CandidatesSelectControl csctrl = new CandidatesSelectControl(candidates, control.Width);
			dd.Padding = new Padding(0, 2, 0, 0);
			dd.Items.Add(new ToolStripControlHost(csctrl));
			dd.Opened += delegate { csctrl.Focus(); };
			dd.Closed += delegate(object sender, ToolStripDropDownClosedEventArgs e)
			{
				if (csctrl.Selected)
					TextBoxBase.Text = csctrl.SelectedText;
			};
			dd.Show(control.Parent, control.Left, control.Bottom);
		}
		#endregion

		#region Event
		/// <summary>
		/// This handler and the cut, paste and delete handlers re-invoke themselves on the UI
		/// thread when needed and do nothing on a read-only box. Copy and select-all work on
		/// read-only boxes too.
		/// </summary>
		protected void OnClickUndo(object sender, EventArgs e)
		{
			if (control.InvokeRequired)
				control.Invoke((MethodInvoker)delegate { OnClickUndo(sender, e); });
			else if (!TextBoxBase.ReadOnly)
				TextBoxBase.Undo();
		}
		protected void OnClickCut(object sender, EventArgs e)
		{
			if (control.InvokeRequired)
				control.Invoke((MethodInvoker)delegate { OnClickCut(sender, e); });
			else if (!TextBoxBase.ReadOnly)
				TextBoxBase.Cut();
		}
		protected void OnClickCopy(object sender, EventArgs e)
		{
			TextBoxBase.Copy();
		}
		protected void OnClickDelete(object sender, EventArgs e)
		{
			if (control.InvokeRequired)
				control.Invoke((MethodInvoker)delegate { OnClickDelete(sender, e); });
			else if (!TextBoxBase.ReadOnly)
			{
				// Deletion is done by focusing the box and sending a simulated Delete key.
				TextBoxBase.Focus();
				SendKeys.Send("{DEL}");
			}
		}
		protected void OnClickPaste(object sender, EventArgs e)
		{
			if (control.InvokeRequired)
				control.Invoke((MethodInvoker)delegate { OnClickPaste(sender, e); });
			else if (!TextBoxBase.ReadOnly)
				TextBoxBase.Paste();
		}
		protected void OnClickSelectAll(object sender, EventArgs e)
		{
			if (control.InvokeRequired)
				control.Invoke((MethodInvoker)delegate { OnClickSelectAll(sender, e); });
			else
				TextBoxBase.SelectAll();
		}
		#endregion

		public bool DisableIME { get { return disableIME; } set { disableIME = value; } }
		public string DefaultText { get { return defaulttext; } set { defaulttext = value; } }
		public HorizontalAlignment TextAlign { get { return textalign; } set { textalign = value; } }

		protected string defaulttext = string.Empty;
		protected bool disableIME = false;
		protected HorizontalAlignment textalign = HorizontalAlignment.Left;

		/// <summary>
		/// Undo history is cleared so Undo cannot bring back the previous record's text. The text
		/// after loading becomes the baseline that Modified compares against.
		/// </summary>
		public override void InitalizeValue(System.Collections.Hashtable entries)
		{
			TextBoxBase.ClearUndo();
			base.InitalizeValue(entries);
			begin_value = TextBoxBase.Text;
		}

		private string begin_value = null;
		public override bool Modified
		{
			get
			{
				// A read-only box never reports a change. Otherwise only the final text matters,
				// so text that is edited and then restored to its loaded value is not modified.
				if (TextBoxBase.ReadOnly)
					return false;

				string current_value = TextBoxBase.Text;
				return begin_value != current_value;
			}
		}

		/// <summary>
		/// Returns 0 here. Subclasses return their own limit, such as the mask length.
		/// </summary>
		public virtual int TextLengthLimit { get { return 0; } }
	}
}
