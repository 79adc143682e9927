/*
 * Runs the options dialog: it fills the controls from static settings held by other classes, lets
 * the user edit them, and on OK writes them back and saves the shortcut table. Shortcut rows are
 * ListView items whose Tag is a ShortcutData object; the context menu and KeyConfigForm change
 * those objects, UpdateShortcutData refreshes a row's text, and SaveShortcut reads them to build
 * shortcut.xml. OK runs ApplyGeneralConfig, then SaveShortcut, then LoadShortcutData, in that
 * order. Cancel closes without copying anything back. The extension button starts a helper
 * executable to register or unregister the ".vv" association and tracks the result in one flag.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using System.Text;
using Microsoft.Win32;

using EvreMex.Tool;

namespace EvreMex
{
	public partial class ConfigForm : Form
	{
		/// <summary>
		/// Win32 button message that, with lParam 1, draws the elevation shield on a button; OnLoad
		/// sends it to btnExt.
		/// </summary>
		const int BCM_SETSHIELD = 0x160C;

		/// <summary>
		/// True when HKEY_CLASSES_ROOT has a ".vv" key at load time; btnExt_Click flips it after
		/// each click so the button text and the next action stay paired.
		/// </summary>
		bool associated;

		/// <summary>
		/// Raw Win32 SendMessage, used only to send BCM_SETSHIELD to btnExt.
		/// </summary>
		[DllImport("user32.dll")]
		static extern IntPtr SendMessage(IntPtr hWnd, Int32 msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Fills every control from the current static settings, so the dialog opens showing the
		/// values now in effect.
		/// </summary>
		public ConfigForm()
		{
			InitializeComponent();

			// Only families that support the Regular style are added, and index counts only those,
			// so index always equals the combo position of the family just added.
			var ifc = new InstalledFontCollection();
			FontFamily[] familys = ifc.Families;
			int setIndex = 0;
			int index = 0;
			Font font = EvreMex.Component.CodeEditor.InitFont;
			string name = font.Name;
			foreach (FontFamily family in familys)
			{
				if (!family.IsStyleAvailable(FontStyle.Regular))
				{
					continue;
				}
				// If the editor's current font is not among them, setIndex stays 0 and the first
				// listed family is selected.
				if (name == family.Name)
				{
					setIndex = index;
				}
				cmbFontName.Items.Add(family.Name);
				++index;
			}
			cmbFontName.SelectedIndex = setIndex;

			// Sizes 6 to 32 give 27 items, where item i - 6 is size i; a 14-point font selects
			// index 8. A size outside that range leaves setIndex at 6, which selects 12.
			int size = (int)font.Size;
			index = 0;
			setIndex = 6;
			for (int i = 6; i <= 32; ++i)
			{
				if (i == size)
				{
					setIndex = i - 6;
				}
				cmbFontSize.Items.Add(i);
			}
			cmbFontSize.SelectedIndex = setIndex;

			// The scroll bar width is taken off first so the columns fit without a horizontal bar.
			// The 3:2:3 split adds up to the whole width: 400 pixels gives 150, 100 and 150, and
			// integer division can leave a pixel or two unused.
			int totalSize = lstShortcut.ClientSize.Width - SystemInformation.VerticalScrollBarWidth;
			clmCmd.Width     = totalSize * 3 / 8;
			clmKey.Width     = totalSize * 2 / 8;
			clmGesture.Width = totalSize * 3 / 8;

			InitShortcutList();

			txtHost.Text = EvreMex.Database.Firebird.Host;
			txtPort.Text = EvreMex.Database.Firebird.Port.ToString();
			txtTempPath.Text = EvreMex.Database.Firebird.TemporaryFile;

			// Values whose text depends on the resources can be set only after InitializeComponent
			// has applied them.
			numSkipCards.Value = DBForm.DataBaseForm.SkipCards;
			chkFilename.Checked = DBForm.ThumbPctBox.ShowFileName;
			chkThumbnail.Checked = DBForm.ThumbPctBox.ShowThumbnail;
			chkSingleClick.Checked = DBForm.DBFileViewerParts.SingleClick;

			chkJSHighlight.Checked = Component.CodeEditor.HighlightLine;
			chkJSHorzRuler.Checked = Component.CodeEditor.HorzRuler;
			chkJSLineNum.Checked = Component.CodeEditor.LineNum;
			chkJSLineSep.Checked = Component.CodeEditor.LineSeparater;
			chkJSWhiteSpace.Checked = Component.CodeEditor.InitWhiteSpace;

			// Each label's designer text is a format string whose placeholder gets the product
			// version of a file. The files are looked for in the executable's folder.
			string dllPath = Path.GetDirectoryName(Application.ExecutablePath) + Path.DirectorySeparatorChar;
			FileVersionInfo fileInfo = FileVersionInfo.GetVersionInfo(Application.ExecutablePath);
			lblVVInfo.Text = string.Format(lblVVInfo.Text, fileInfo.ProductVersion);
			fileInfo = FileVersionInfo.GetVersionInfo(dllPath + "fbembed.dll");
			lblFbInfo.Text = string.Format(lblFbInfo.Text, fileInfo.ProductVersion);
			fileInfo = FileVersionInfo.GetVersionInfo(dllPath + "QWhale.Common.dll");
			lblEditorInfo.Text = string.Format(lblEditorInfo.Text, fileInfo.ProductVersion);
		}

		/// <summary>
		/// The shield and the association test run at load time, when the button's window handle
		/// can be created and the registry checked.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// FlatStyle.System hands drawing to the system button, which is needed for the shield
			// icon to appear.
			this.btnExt.FlatStyle = FlatStyle.System;
			SendMessage(this.btnExt.Handle, BCM_SETSHIELD, new IntPtr(), (IntPtr)(1));

			// The association counts as present only when the ".vv" key exists. Its contents are
			// not checked.
			RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(".vv");
			if (regKey != null)
			{
				this.associated = true;
				this.btnExt.Text = EvreMex.Properties.Resources.str_DissociateExt;
				regKey.Close();
			}
			else
			{
				this.btnExt.Text = EvreMex.Properties.Resources.str_AssociateExt;
			}
		}

		/// <summary>
		/// RegIcon.exe is expected beside the executable and gets the quoted executable path as its
		/// argument. Process.Start does not wait for it, so the text and the flag change as soon as
		/// it starts, whatever its result.
		/// </summary>
		private void btnExt_Click(object sender, EventArgs e)
		{
			string path = Path.GetDirectoryName(Application.ExecutablePath) + Path.DirectorySeparatorChar + "RegIcon.exe";
			string arg = "\"" + Application.ExecutablePath + "\"";
			if (!this.associated)
			{
				Process.Start(path, "/regicon " + arg);
				this.btnExt.Text = EvreMex.Properties.Resources.str_DissociateExt;
			}
			else
			{
				Process.Start(path, "/unregicon " + arg);
				this.btnExt.Text = EvreMex.Properties.Resources.str_AssociateExt;
			}
			this.associated = !this.associated;
		}

		/// <summary>
		/// Builds one row per ShortcutType, except None, from the current executor data. Column 0
		/// holds the localized command name, column 1 the key text and column 2 the gesture text.
		/// Any edits made to the rows are discarded.
		/// </summary>
		void InitShortcutList()
		{
			lstShortcut.Items.Clear();

			// None is skipped, so it never appears as a row.
			foreach (EvreMex.Shortcuts.ShortcutType type in Enum.GetValues(typeof(EvreMex.Shortcuts.ShortcutType)))
			{
				switch (type)
				{
				case EvreMex.Shortcuts.ShortcutType.None:
					continue;
				default:
					break;
				}

				// The row's ShortcutData is a new object built here, so edits change only the row
				// and not the executor until OK saves and reloads.
				Keys key = EvreMex.Shortcuts.ShortcutExecutor.GetShortcutKey(type);
				var shortcut = new ShortcutData();
				shortcut.gesture = EvreMex.Shortcuts.ShortcutExecutor.FindGestureFromShortcut((Shortcut)key);
				shortcut.key = key;
				shortcut.type = type;

				string typeName;
				switch (type)
				{
				case EvreMex.Shortcuts.ShortcutType.New : typeName = EvreMex.Properties.Resources.str_sc_New; break;
				case EvreMex.Shortcuts.ShortcutType.Open: typeName = EvreMex.Properties.Resources.str_sc_Open; break;
				case EvreMex.Shortcuts.ShortcutType.Connect: typeName = EvreMex.Properties.Resources.str_sc_Connect; break;
				case EvreMex.Shortcuts.ShortcutType.Save: typeName = EvreMex.Properties.Resources.str_sc_Save; break;
				case EvreMex.Shortcuts.ShortcutType.SaveAs: typeName = EvreMex.Properties.Resources.str_sc_SaveAs; break;
				case EvreMex.Shortcuts.ShortcutType.Undo: typeName = EvreMex.Properties.Resources.str_sc_Undo; break;
				case EvreMex.Shortcuts.ShortcutType.Redo: typeName = EvreMex.Properties.Resources.str_sc_Redo; break;
				case EvreMex.Shortcuts.ShortcutType.Print: typeName = EvreMex.Properties.Resources.str_sc_Print; break;
				case EvreMex.Shortcuts.ShortcutType.Property: typeName = EvreMex.Properties.Resources.str_sc_Property; break;
				case EvreMex.Shortcuts.ShortcutType.Help: typeName = EvreMex.Properties.Resources.str_sc_Help; break;
				case EvreMex.Shortcuts.ShortcutType.Cut: typeName = EvreMex.Properties.Resources.str_sc_Cut; break;
				case EvreMex.Shortcuts.ShortcutType.Copy: typeName = EvreMex.Properties.Resources.str_sc_Copy; break;
				case EvreMex.Shortcuts.ShortcutType.Paste: typeName = EvreMex.Properties.Resources.str_sc_Paste; break;
				case EvreMex.Shortcuts.ShortcutType.SelectAll: typeName = EvreMex.Properties.Resources.str_sc_SelectAll; break;
				case EvreMex.Shortcuts.ShortcutType.Search: typeName = EvreMex.Properties.Resources.str_sc_Search; break;
				case EvreMex.Shortcuts.ShortcutType.Replace: typeName = EvreMex.Properties.Resources.str_sc_Replace; break;
				case EvreMex.Shortcuts.ShortcutType.LineJump: typeName = EvreMex.Properties.Resources.str_sc_LineJump; break;
				case EvreMex.Shortcuts.ShortcutType.ChangeHtmlMode: typeName = EvreMex.Properties.Resources.str_sc_ChangeHtmlMode; break;
				case EvreMex.Shortcuts.ShortcutType.RemoveFormat: typeName = EvreMex.Properties.Resources.str_sc_RemoveFormat; break;
				case EvreMex.Shortcuts.ShortcutType.Bold: typeName = EvreMex.Properties.Resources.str_sc_Bold; break;
				case EvreMex.Shortcuts.ShortcutType.Italic: typeName = EvreMex.Properties.Resources.str_sc_Italic; break;
				case EvreMex.Shortcuts.ShortcutType.Underline: typeName = EvreMex.Properties.Resources.str_sc_Underline; break;
				case EvreMex.Shortcuts.ShortcutType.Strike: typeName = EvreMex.Properties.Resources.str_sc_Strike; break;
				case EvreMex.Shortcuts.ShortcutType.Subscript: typeName = EvreMex.Properties.Resources.str_sc_Subscript; break;
				case EvreMex.Shortcuts.ShortcutType.Superscript: typeName = EvreMex.Properties.Resources.str_sc_Superscript; break;
				case EvreMex.Shortcuts.ShortcutType.Outdent: typeName = EvreMex.Properties.Resources.str_sc_Outdent; break;
				case EvreMex.Shortcuts.ShortcutType.Indent: typeName = EvreMex.Properties.Resources.str_sc_Indent; break;
				case EvreMex.Shortcuts.ShortcutType.OrderedList: typeName = EvreMex.Properties.Resources.str_sc_OrderedList; break;
				case EvreMex.Shortcuts.ShortcutType.UnorderedList: typeName = EvreMex.Properties.Resources.str_sc_UnorderedList; break;
				case EvreMex.Shortcuts.ShortcutType.InsHorizon: typeName = EvreMex.Properties.Resources.str_sc_InsHorizon; break;
				case EvreMex.Shortcuts.ShortcutType.InsLink: typeName = EvreMex.Properties.Resources.str_sc_InsLink; break;
				case EvreMex.Shortcuts.ShortcutType.InsImage: typeName = EvreMex.Properties.Resources.str_sc_InsImage; break;
				case EvreMex.Shortcuts.ShortcutType.JustifyLeft: typeName = EvreMex.Properties.Resources.str_sc_JustifyLeft; break;
				case EvreMex.Shortcuts.ShortcutType.JustifyRight: typeName = EvreMex.Properties.Resources.str_sc_JustifyRight; break;
				case EvreMex.Shortcuts.ShortcutType.JustifyCenter: typeName = EvreMex.Properties.Resources.str_sc_JustifyCenter; break;
				case EvreMex.Shortcuts.ShortcutType.JustifyTop: typeName = EvreMex.Properties.Resources.str_sc_JustifyTop; break;
				case EvreMex.Shortcuts.ShortcutType.JustifyBottom: typeName = EvreMex.Properties.Resources.str_sc_JustifyBottom; break;
				case EvreMex.Shortcuts.ShortcutType.JustifyMiddle: typeName = EvreMex.Properties.Resources.str_sc_JustifyMiddle; break;
				case EvreMex.Shortcuts.ShortcutType.JustifyWidth: typeName = EvreMex.Properties.Resources.str_sc_JustifyWidth; break;
				case EvreMex.Shortcuts.ShortcutType.JustifyHeight: typeName = EvreMex.Properties.Resources.str_sc_JustifyHeight; break;
				case EvreMex.Shortcuts.ShortcutType.JustifySize: typeName = EvreMex.Properties.Resources.str_sc_JustifySize; break;
				case EvreMex.Shortcuts.ShortcutType.MoveTop: typeName = EvreMex.Properties.Resources.str_sc_MoveTop; break;
				case EvreMex.Shortcuts.ShortcutType.SkipPrev: typeName = EvreMex.Properties.Resources.str_sc_SkipPrev; break;
				case EvreMex.Shortcuts.ShortcutType.MovePrev: typeName = EvreMex.Properties.Resources.str_sc_MovePrev; break;
				case EvreMex.Shortcuts.ShortcutType.MoveNext: typeName = EvreMex.Properties.Resources.str_sc_MoveNext; break;
				case EvreMex.Shortcuts.ShortcutType.SkipForward: typeName = EvreMex.Properties.Resources.str_sc_SkipForward; break;
				case EvreMex.Shortcuts.ShortcutType.MoveLast: typeName = EvreMex.Properties.Resources.str_sc_MoveLast; break;
				case EvreMex.Shortcuts.ShortcutType.Jump: typeName = EvreMex.Properties.Resources.str_sc_Jump; break;
				case EvreMex.Shortcuts.ShortcutType.ApplyCard: typeName = EvreMex.Properties.Resources.str_sc_ApplyCard; break;
				case EvreMex.Shortcuts.ShortcutType.DeleteCard: typeName = EvreMex.Properties.Resources.str_sc_DeleteCard; break;
				case EvreMex.Shortcuts.ShortcutType.ResetCard: typeName = EvreMex.Properties.Resources.str_sc_ResetCard; break;
				case EvreMex.Shortcuts.ShortcutType.RecordStopMacro: typeName = EvreMex.Properties.Resources.str_sc_RecordStopMacro; break;
				case EvreMex.Shortcuts.ShortcutType.PausePlayMacro: typeName = EvreMex.Properties.Resources.str_sc_PausePlayMacro; break;
				case EvreMex.Shortcuts.ShortcutType.LoadMacro: typeName = EvreMex.Properties.Resources.str_sc_LoadMacro; break;
				case EvreMex.Shortcuts.ShortcutType.SaveMacro: typeName = EvreMex.Properties.Resources.str_sc_SaveMacro; break;
				case EvreMex.Shortcuts.ShortcutType.ShowRuler: typeName = EvreMex.Properties.Resources.str_sc_ShowRuler; break;
				case EvreMex.Shortcuts.ShortcutType.ShowGrid: typeName = EvreMex.Properties.Resources.str_sc_ShowGrid; break;
				case EvreMex.Shortcuts.ShortcutType.AdjustGrid: typeName = EvreMex.Properties.Resources.str_sc_AdjustGrid; break;
				case EvreMex.Shortcuts.ShortcutType.Extra1:
				case EvreMex.Shortcuts.ShortcutType.Extra2:
				case EvreMex.Shortcuts.ShortcutType.Extra3:
				case EvreMex.Shortcuts.ShortcutType.Extra4:
				case EvreMex.Shortcuts.ShortcutType.Extra5:
				case EvreMex.Shortcuts.ShortcutType.Extra6:
				case EvreMex.Shortcuts.ShortcutType.Extra7:
				case EvreMex.Shortcuts.ShortcutType.Extra8:
				case EvreMex.Shortcuts.ShortcutType.Extra9:
				case EvreMex.Shortcuts.ShortcutType.Extra10:
					// This assumes Extra1 to Extra10 are consecutive enum values. Extra3 gives 3, so
					// its label is the Extra string followed by "3".
					int num = (int)type - (int)EvreMex.Shortcuts.ShortcutType.Extra1 + 1;
					typeName = EvreMex.Properties.Resources.str_sc_Extra + num.ToString();
					break;
				// Any enum value without a case shows its raw enum name.
				default:
					typeName = type.ToString();
					break;
				}

				var item = new ListViewItem(typeName);
				item.Tag = shortcut;

				string keyName;
				// Keys.None means no key is bound, and it shows as an empty cell.
				if (key == Keys.None)
				{
					keyName = string.Empty;
				}
				else
				{
					keyName = EvreMex.Shortcuts.ShortcutExecutor.ConvertToString((Shortcut)key);
				}
				item.SubItems.Add(keyName);
				item.SubItems.Add(EvreMex.Shortcuts.MouseGesture.ConvertToString(shortcut.gesture));

				lstShortcut.Items.Add(item);
			}
		}

		/// <summary>
		/// Rewrites columns 1 and 2 from the row's ShortcutData, using the same formatting as
		/// InitShortcutList. It relies on that column order.
		/// </summary>
		void UpdateShortcutData(ListViewItem item)
		{
			var shortcut = (ShortcutData)item.Tag;

			ListViewItem.ListViewSubItem subItem = item.SubItems[1];
			if (shortcut.key == Keys.None)
			{
				subItem.Text = string.Empty;
			}
			else
			{
				subItem.Text = EvreMex.Shortcuts.ShortcutExecutor.ConvertToString((Shortcut)shortcut.key);
			}

			subItem = item.SubItems[2];
			subItem.Text = EvreMex.Shortcuts.MouseGesture.ConvertToString(shortcut.gesture);
		}

		void lstShortcut_DoubleClick(object sender, EventArgs e)
		{
			ShowShortcutEditor();
		}
		
		/// <summary>
		/// Return opens the editor only when exactly one row is selected. MultiSelect is false, so
		/// a single selection is the only case in which it opens.
		/// </summary>
		void lstShortcut_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				if (lstShortcut.SelectedIndices.Count == 1)
				{
					ShowShortcutEditor();
				}
			}
		}

		/// <summary>
		/// With no selection nothing opens. KeyConfigForm gets the whole list view and runs
		/// modally, so this returns only after it closes.
		/// </summary>
		void ShowShortcutEditor()
		{
			if (lstShortcut.SelectedIndices.Count == 0)
			{
				return;
			}

			var editor = new KeyConfigForm(lstShortcut);
			editor.ShowDialog();
		}

		/// <summary>
		/// The clicked row is stored in the menu's Tag so the menu handlers know which row to
		/// change. A right-click on empty space shows no menu.
		/// </summary>
		void lstShortcut_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				ListViewItem item = lstShortcut.GetItemAt(e.X, e.Y);
				if (item != null)
				{
					cmenuShortcut.Tag = item;
					cmenuShortcut.Show(lstShortcut, e.Location);
				}
			}
		}

		/// <summary>
		/// Clears both the key and the gesture on the row's data. Rows with Keys.None are skipped
		/// by SaveShortcut, so after OK a cleared command has no entry in shortcut.xml.
		/// </summary>
		void cmDelDefine_Click(object sender, EventArgs e)
		{
			var item = cmenuShortcut.Tag as ListViewItem;
			if (item != null)
			{
				var data = (ShortcutData)item.Tag;
				data.key = Keys.None;
				data.gesture.Clear();
				UpdateShortcutData(item);
			}
		}

		/// <summary>
		/// Needs confirmation. It then resets the executor's own data and rebuilds every row from
		/// it, discarding unsaved edits in the list.
		/// </summary>
		void cmResetDefine_Click(object sender, EventArgs e)
		{
			DialogResult ret = MessageBox.Show(EvreMex.Properties.Resources.str_ResetShortcut, Plugin.Properties.Resources.str_Confirm, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
			if (ret == DialogResult.Cancel)
			{
				return;
			}
			EvreMex.Shortcuts.ShortcutExecutor.ResetShortcutData();
			InitShortcutList();
		}

		/// <summary>
		/// Saving must come before LoadShortcutData so the executor reads the file just written. If
		/// SaveShortcut failed, it loads whatever file is already there.
		/// </summary>
		void btnOK_Click(object sender, EventArgs e)
		{
			ApplyGeneralConfig();
			SaveShortcut();
			EvreMex.Shortcuts.ShortcutExecutor.LoadShortcutData();

			this.DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Writes a Shortcuts element with one Shortcut child per row that has a key. Each child
		/// holds Command (the enum name), Keys (the Shortcut enum name) and Gesture. A gesture on a
		/// row with no key is not saved.
		/// </summary>
		void SaveShortcut()
		{
			XmlWriter writer = null;
			try
			{
				writer = XmlWriter.Create(FileUtility.ConfigDir + "shortcut.xml");
				writer.WriteStartDocument();
				writer.WriteWhitespace("\n");
				writer.WriteStartElement("Shortcuts");

				foreach (ListViewItem item in lstShortcut.Items)
				{
					var shortcut = item.Tag as ShortcutData;
					if (shortcut.key != Keys.None)
					{
						writer.WriteWhitespace("\n\t");
						writer.WriteStartElement("Shortcut");
						writer.WriteWhitespace("\n\t\t");
						writer.WriteStartElement("Command");
						writer.WriteString(shortcut.type.ToString());
						writer.WriteEndElement();
						writer.WriteWhitespace("\n\t\t");
						writer.WriteStartElement("Keys");
						writer.WriteValue(((Shortcut)shortcut.key).ToString());
						writer.WriteEndElement();
						writer.WriteWhitespace("\n\t\t");
						writer.WriteStartElement("Gesture");
						StringBuilder builder = new StringBuilder();
						bool first = true;
						// Directions become single letters joined by commas; Left then Bottom
						// gives "L,B" and an empty gesture gives "".
						foreach (EvreMex.Shortcuts.MoveDirection dir in shortcut.gesture)
						{
							if (!first)
							{
								builder.Append(",");
							}
							switch (dir)
							{
							case EvreMex.Shortcuts.MoveDirection.Bottom : builder.Append("B"); break;
							case EvreMex.Shortcuts.MoveDirection.Left   : builder.Append("L"); break;
							case EvreMex.Shortcuts.MoveDirection.Right  : builder.Append("R"); break;
							case EvreMex.Shortcuts.MoveDirection.Top    : builder.Append("T"); break;
							}
							first = false;
						}
						writer.WriteString(builder.ToString());
						writer.WriteEndElement();
						writer.WriteWhitespace("\n\t");
						writer.WriteEndElement();
					}
				}
				writer.WriteWhitespace("\n");
				writer.WriteEndElement();
				writer.WriteEndDocument();
			}
			catch (Exception)
			{
			}
			finally
			{
				if (writer != null)
				{
					writer.Close();
				}
			}
		}

		/// <summary>
		/// Copies every control value into the static settings, which take effect at once and are
		/// shared with the rest of the program.
		/// </summary>
		void ApplyGeneralConfig()
		{
			EvreMex.Database.Firebird.Host = txtHost.Text;
			int port;
			// The port changes only when the text parses as an int from 0 to 65535. Otherwise the
			// previous port stays.
			if (int.TryParse(txtPort.Text, out port))
			{
				if (port >= 0 && port < 65536)
				{
					EvreMex.Database.Firebird.Port = port;
				}
			}
			EvreMex.Database.Firebird.TemporaryFile = this.txtTempPath.Text;

			DBForm.DataBaseForm.SkipCards = (int)numSkipCards.Value;
			DBForm.ThumbPctBox.ShowFileName = chkFilename.Checked;
			DBForm.ThumbPctBox.ShowThumbnail = chkThumbnail.Checked;
			DBForm.DBFileViewerParts.SingleClick = chkSingleClick.Checked;

			// The size combo holds only the ints 6 to 32 and is a drop-down list, so its text
			// always parses. The name comes from the installed families listed in the constructor.
			EvreMex.Component.CodeEditor.InitFont = new Font(cmbFontName.Text, float.Parse(cmbFontSize.Text));
			EvreMex.Component.CodeEditor.HighlightLine = chkJSHighlight.Checked;
			EvreMex.Component.CodeEditor.HorzRuler = chkJSHorzRuler.Checked;
			EvreMex.Component.CodeEditor.LineNum = chkJSLineNum.Checked;
			EvreMex.Component.CodeEditor.LineSeparater = chkJSLineSep.Checked;
			EvreMex.Component.CodeEditor.InitWhiteSpace = chkJSWhiteSpace.Checked;
		}

		/// <summary>
		/// A save dialog is used so the user can also name a file that does not exist yet. Cancel
		/// leaves the path text as it was.
		/// </summary>
		void OnClickTempFile(object sender, EventArgs e)
		{
			SaveFileDialog dlg = new SaveFileDialog();
			// Two filter strings are joined with "|" into one filter list.
			dlg.Filter = EvreMex.Properties.Resources.str_DBFilter + "|" + Plugin.Properties.Resources.str_AllFilesFilter;
			if (dlg.ShowDialog() == DialogResult.Cancel)
			{
				return;
			}

			this.txtTempPath.Text = dlg.FileName;
		}

	}
}
