/*
 * Shows one file as a thumbnail in a ThumbPctBox and lets the user register it by drag and drop or
 * the context menu, remove it, open it with its associated application, or write embedded bytes
 * back to disk. The binary constructor reads the embed and absolutepath settings, and
 * CreateControl and CreateMenu wire events according to those settings and registable.
 * InitalizeValue loads the path and record id from the edited record and, when embedding, the
 * thumbnail from the sub table. The Value setter resolves and stores the path and marks the part
 * modified. StoreSubEntry later writes the thumbnail and file bytes to the sub table. The fields
 * path, fullpath, current_id and modified carry state between these steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using EvreMex.Database;
using EvreMex.Tool;
using EvreMex.Plugin;

namespace EvreMex.DBForm
{
	/// <summary>
	/// ファイルビューワパーツの情報と挙動を扱うクラス。
	/// </summary>
	public class DBFileViewerParts : DBPartsOnForm
	{
		/// <summary>
		/// ファイルビューワの辺の大きさ。
		/// </summary>
		private const int SIDE = 200;

		/// <summary>
		/// ファイルデータの保存を行うメニュー。
		/// </summary>
		private ToolStripItem menu_savedata;
		/// <summary>
		/// ファイルの登録を行うメニュー。
		/// </summary>
		private ToolStripItem menu_addimage;
		/// <summary>
		/// ファイルの削除を行うメニュー。
		/// </summary>
		private ToolStripItem menu_delimage;

		/// <summary>
		/// クリック時にファイルを開くかどうかを表す値。
		/// </summary>
		private static bool singleclick;

		/// <summary>
		/// 絶対パスでファイルパスを指定する場合には真を返します。
		/// </summary>
		private bool absolutepath;

		/// <summary>
		/// ファイルをデータベースに埋め込むかどうかを表す値。
		/// </summary>
		private bool embed;
		/// <summary>
		/// 更新が行われた場合には真。
		/// </summary>
		private bool modified;
		/// <summary>
		/// 表示しているファイルの相対パス
		/// </summary>
		private string path;
		/// <summary>
		/// 表示しているファイルの絶対パス。
		/// </summary>
		private string fullpath;
		/// <summary>
		/// 基準となるディレクトリのフルパス。
		/// </summary>
		private string basedirectory = Directory.GetCurrentDirectory();
		/// <summary>
		/// ベースとなるデータベースのカレントレコードのIDを設定します。
		/// </summary>
		private int current_id;

		/// <summary>
		/// コントロールを取得します。
		/// </summary>
		public ThumbPctBox PictureBox { get { return (ThumbPctBox)control; } }
		/// <summary>
		/// ユーザーがファイルを選択できるようにします。
		/// </summary>
		public bool Registable { set { registable = value; } }
		/// <summary>
		/// ユーザーがファイルを選択できるようにします。
		/// </summary>
		private bool registable = true;

		/// <summary>
		/// バイナリデータを読み取るコンストラクタ。
		/// </summary>
		/// <param name="r">パーツの設定情報を記録したバイナリ。</param>
		public DBFileViewerParts(BinaryReader r)
		{
			// Reads tagged properties until the 0xFF terminator; each tag is first offered to
			// SetBasicParam, and a true result means the base class consumed it and its data.
			while (true)
			{
				byte prop = r.ReadByte();
				if (prop == 0xFF)
					break;

				if (SetBasicParam(prop, r))
					continue;

				// Only tags the base class did not take reach this switch; any other tag is passed
				// to ReadUnknownData rather than ending the read.
				switch (prop)
				{
					// データベースに埋め込む
					case 0x00:
						ReadData(r, out embed);
						break;

					// 絶対パスで記録する
					case 0x01:
						ReadData(r, out absolutepath);
						break;

					// 未知のデータ
					default:
						ReadUnknownData(r);
						break;
				}
			}
		}
		/// <summary>
		/// コントロールを作成します。
		/// </summary>
		/// <param name="parent">配置するフォーム。</param>
		public override void CreateControl(Control parent)
		{
			// control must be assigned before base.CreateControl runs, and the PictureBox property
			// only works afterwards because it casts control.
			ThumbPctBox ctl = new ThumbPctBox();
			control = ctl;
			ctl.FileNameBGColor = Color.FromArgb(128, SystemColors.Window);
			ctl.BorderStyle = BorderStyle.FixedSingle;
			ctl.SizeMode = PictureBoxSizeMode.CenterImage;
			// The thumbnail mode copies embed as it stands now; a later change to Embed does not
			// reach the control.
			ctl.CreateThumbnailForDB = this.embed;
			// AllowDrop lets DragEnter and DragDrop fire; whether a drop is accepted is decided in
			// OnPictureBoxDragEnter.
			control.AllowDrop = true;
			ctl.DragEnter += OnPictureBoxDragEnter;
			ctl.DragDrop += OnPictureBoxDragDrop;
			ctl.Click += OnClick;
			ctl.DoubleClick += OnDoubleClick;
			
			base.CreateControl(parent);
		}
		/// <summary>
		/// ピクチャボックスでドラッグが検出された際に呼ばれるメソッド。
		/// </summary>
		/// <param name="sender">呼び出し元オブジェクト。</param>
		/// <param name="e">ドラッグ情報。</param>
		private void OnPictureBoxDragEnter(object sender, DragEventArgs e)
		{
			// Registable の状態に応じてドラッグドロップイベントを上書き
			if (registable && e.Data.GetDataPresent(DataFormats.FileDrop))
				e.Effect = DragDropEffects.Copy;
			else
				e.Effect = DragDropEffects.None;
		}
		/// <summary>
		/// ピクチャボックスに置かれた際に呼ばれるメソッド。
		/// </summary>
		/// <param name="sender">呼び出し元オブジェクト。</param>
		/// <param name="e">ドラッグ情報。</param>
		private void OnPictureBoxDragDrop(object sender, DragEventArgs e)
		{
			// Only the first dropped file is used and the rest are ignored; SetImage asks before
			// replacing a file that is already registered.
			string[] files = (string[])e.Data.GetData(DataFormats.FileDrop, false);
			SetImage(files[0]);
		}
		/// <summary>
		/// 追加メニューがクリックされた時に呼ばれるメソッド。
		/// </summary>
		/// <param name="sender">呼び出し元オブジェクト。</param>
		/// <param name="e">イベント情報。</param>
		private void menu_addimage_Click(object sender, EventArgs e)
		{
			// Unlike drag and drop, no replace confirmation is shown; the chosen name goes
			// straight to the Value setter, which ignores it when the file is missing or
			// registration is off.
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = EvreMex.Plugin.Properties.Resources.str_AllFilesFilter;
			if (dialog.ShowDialog() == DialogResult.Cancel)
				return;

			Value = dialog.FileName;
		}
		/// <summary>
		/// メニューを作成します。
		/// </summary>
		protected override void CreateMenu()
		{
			// A new menu is built on each call; registable and embed are read at this moment, so
			// the register, remove and save items exist only if those flags were true then.
			menu = new ContextMenuStrip();
			if (registable)
			{
				menu_addimage = menu.Items.Add(DBForm.Properties.Resources.str_RegistFile, Properties.Resources.img_File);
				menu_delimage = menu.Items.Add(DBForm.Properties.Resources.str_RemoveFile, EvreMex.Plugin.Properties.Resources.img_Delete);
				menu.Opening += menu_Opening;
				menu_addimage.Click += menu_addimage_Click;
				menu_delimage.Click += menu_delimage_Click;
			}
			if (embed)
			{
				menu_savedata = menu.Items.Add(DBForm.Properties.Resources.str_SaveData, Plugin.Properties.Resources.img_Save);
				menu_savedata.Click += new EventHandler(menu_savedata_Click);
			}
			base.CreateMenu();
		}
		/// <summary>
		/// 基準となるディレクトリを取得、または設定します。
		/// </summary>
		public string BaseDirectory
		{
			get { return basedirectory; }
			set { basedirectory = value; }
		}

		/// <summary>
		/// イメージを設定するデリゲート型。
		/// </summary>
		/// <param name="fname">ファイル名。</param>
		/// <param name="bmp">ビットマップ</param>
		private delegate void SetImageHandler(string fname, Bitmap bmp);

		/// <summary>
		/// ファイルを設定します。
		/// 既にファイルが登録されている場合は再登録処理を行います。
		/// </summary>
		/// <param name="newpath">ファイルのパス。</param>
		private void SetImage(string newpath)
		{
			// Confirmation is asked only when a path is already held; Cancel leaves path, fullpath
			// and the image unchanged.
			if (!string.IsNullOrEmpty(path))
			{
				DialogResult result = MessageBox.Show(PictureBox.FindForm(), DBForm.Properties.Resources.str_ReplaceData, EvreMex.Plugin.Properties.Resources.str_Confirm, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
				if (result == DialogResult.Cancel)
					return;
			}

			Value = newpath;

			return;
		}
		/// <summary>
		/// メニュー状況を更新します。
		/// </summary>
		/// <param name="sender">送信元オブジェクト。</param>
		/// <param name="e">イベント情報。</param>
		private void menu_Opening(object sender, CancelEventArgs e)
		{
			// menu_Opening is subscribed only when registable is true, so menu_delimage is always
			// created by the time this runs; menu_savedata exists only in embed mode.
			this.menu_delimage.Enabled = this.PictureBox.ExistImage;

			if (menu_savedata != null)
			{
				// COUNT on a column counts non-null values, so a sub table row with no binary
				// gives 0 and disables saving.
				int str_count = Convert.ToInt32(subtable.Database.ExecScalar("SELECT COUNT("+FirebirdTable.str_binary+") FROM "+
					subtable.TableName+" WHERE "+ FirebirdTable.str_id +" = "+ current_id +";"));
				this.menu_savedata.Enabled = ( str_count > 0 );
			}
		}
		/// <summary>
		/// 保存メニューがクリックされた時に呼ばれるメソッド。
		/// </summary>
		/// <param name="sender">送信元オブジェクト。</param>
		/// <param name="e">イベント情報。</param>
		private void menu_savedata_Click(object sender, EventArgs e)
		{
			// The dialog opens in BaseDirectory; for a displayed name such as report.pdf the
			// filter built from .pdf comes before the all-files filter and report.pdf is
			// suggested.
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.OverwritePrompt = true;
			dialog.InitialDirectory = this.BaseDirectory;
			string fname = PictureBox.FileName;
			if (!string.IsNullOrEmpty(fname))
			{
				dialog.Filter = StringUtility.GetFileFilterFromExtention(Path.GetExtension(fname)) + "|" + EvreMex.Plugin.Properties.Resources.str_AllFilesFilter;
				dialog.FileName = Path.GetFileName(fname);
			}
			if (dialog.ShowDialog() == DialogResult.Cancel)
				return;

			// If no row or no binary exists for current_id, bin is null and nothing is written,
			// with no message.
			byte[] bin = subtable.Database.ExecScalar("SELECT "+FirebirdTable.str_binary+" FROM "+
				subtable.TableName+" WHERE "+ FirebirdTable.str_id +" = "+ current_id +";") as byte[];
			if (bin != null)
				File.WriteAllBytes(dialog.FileName, bin);

			return;
		}
		/// <summary>
		/// 削除メニューがクリックされた時に呼ばれるメソッド。
		/// </summary>
		/// <param name="sender">送信元オブジェクト。</param>
		/// <param name="e">イベント情報。</param>
		private void menu_delimage_Click(object sender, EventArgs e)
		{
			// After confirmation the image and both paths are cleared and modified is set, so in
			// embed mode the next StoreSubEntry deletes the sub table row.
			var result = MessageBox.Show(PictureBox.FindForm(), DBForm.Properties.Resources.str_DeleteRegData, EvreMex.Plugin.Properties.Resources.str_Confirm, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
			if (result == DialogResult.Cancel)
				return;

			this.PictureBox.ResetImage();
			this.path = this.fullpath = null;
			modified = true;
		}
		/// <summary>
		/// クリック時にファイルを開くかどうかを取得、または設定します。
		/// </summary>
		static public bool SingleClick
		{
			// The setting is static, so it applies to every file viewer part at once.
			set { singleclick = value; }
			get { return singleclick; }
		}
		/// <summary>
		/// ダブルクリックが検出された時に呼ばれるメソッド。
		/// </summary>
		/// <param name="sender">送信元オブジェクト。</param>
		/// <param name="e">イベント情報。</param>
		private void OnDoubleClick(object sender, EventArgs e)
		{
			// Double-click opens the file only when single-click opening is off; OnClick handles
			// the other case.
			if (!singleclick)
				OpenFile();
		}
		/// <summary>
		/// クリックが検出された時に呼ばれるメソッド。
		/// </summary>
		/// <param name="sender">送信元オブジェクト。</param>
		/// <param name="e">イベント情報。</param>
		private void OnClick(object sender, EventArgs e)
		{
			if (singleclick)
				OpenFile();
		}
		/// <summary>
		/// ファイルを開きます。
		/// </summary>
		private void OpenFile()
		{
			// 画像のファイル名が指定され、かつファイルが実在するか調べる。
			if (!embed && !string.IsNullOrEmpty(fullpath) && File.Exists(fullpath))
				// 関連付けられたアプリケーションで起動
				Process.Start(fullpath);
		}
		/// <summary>
		/// 絶対パスでファイルパスを記録するかどうかを取得、または設定します。
		/// </summary>
		public bool AbsolutePath
		{
			get { return absolutepath; }
			set { absolutepath = value; }
		}
		/// <summary>
		/// データベースにファイルを埋め込むかどうかを設定、または取得します。
		/// </summary>
		public bool Embed
		{
			get { return embed; }
			set
			{
				// While propertylock is set, assignments are silently ignored.
				if (!this.propertylock)
					embed = value;
			}
		}
		/// <summary>
		/// パーツに対する値をエントリーの内容を元に初期化を行います。
		/// 通常は InitalizeValue(value) に対する戻り値を利用して初期化を行います。
		/// サブSQLテーブルが初期化された後に呼び出されます。
		/// </summary>
		/// <param name="entries">現在編集しているレコード。</param>
		public override void InitalizeValue(Hashtable entries)
		{
			// The upper-cased name is computed once and used as the key into the record hashtable.
			if (this.uname == null)
				this.uname = this.name.ToUpper();

			Bitmap bmp = null;

			// 編集中のレコードが無い場合
			if (entries == null)
			{
				// With no record, the viewer is cleared and current_id 0 is used for later sub
				// table queries.
				this.path = this.fullpath = null;
				this.current_id = 0;
			}
			else
			{
				this.path = entries[this.uname] as string;
				// The record must hold the id as a boxed int; any other type makes the cast throw.
				this.current_id = (int) entries[FirebirdTable.str_id];
				// In embed mode path holds only a file name, so fullpath becomes that name
				// resolved against basedirectory.
				this.fullpath = (path != null) ? FileUtility.ToAbsolutePath(this.basedirectory, path) : null;
				if (path != null && embed)
				{
					// The stored thumbnail is preferred; without one, the icon for the file's
					// extension is shown instead.
					byte[] thumb = subtable.Database.ExecScalar("SELECT " + FirebirdTable.str_thumb + " FROM " + subtable.TableName + " WHERE "+
						FirebirdTable.str_id +" = "+ current_id +";") as byte[];
					if (thumb != null)
					{
						// Image.FromStream needs its stream while the image lives, so s stays open.
						MemoryStream s = new MemoryStream(thumb);
						bmp = (Bitmap)Image.FromStream(s);
					}
					else
					{
						bmp = (Bitmap) PictureBox.GetExtensionIconImage(fullpath);
					}
				}
			}
			// An embedded bitmap is shown with its path, otherwise the control loads the file
			// itself, and with neither the display is cleared.
			if (path != null && bmp != null)
				this.PictureBox.SetImage(this.fullpath, bmp);
			else if (fullpath != null)
				this.PictureBox.SetImage(this.fullpath);
			else
				this.PictureBox.SetImage(null, bmp);

			// Loading a record is not an edit, so modified is reset after the display is set.
			modified = false;
		}
		/// <summary>
		/// メインSQLテーブルに属する型を持つオブジェクトを取得します。
		/// 初期化されていない場合は、null が返されます。
		/// </summary>
		public override SQLTypeDefine SQLTypeDefine
		{
			// The main table column holds the path string, up to 260 characters.
			get { return new SQLTypeDefine { name = this.name, deftype = "VARCHAR(260)" }; }
		}
		/// <summary>
		/// サブSQLテーブルに属する型を持つオブジェクトを取得します。
		/// </summary>
		public override SQLTypeDefine[] SubSQLTypeDefine
		{
			get
			{
				// Embedding adds two BLOB columns for the file bytes and thumbnail; otherwise null
				// is returned and CreateSubTable creates no sub table.
				if (embed)
					return new SQLTypeDefine[]{
						new SQLTypeDefine { name = FirebirdTable.str_binary, deftype = "BLOB"},
						new SQLTypeDefine { name = FirebirdTable.str_thumb, deftype = "BLOB"},
					};
				else
					return null;
			}
		}
		/// <summary>
		/// サブテーブルに対して、フォームとテーブルを関連付けます
		/// </summary>
		/// <param name="table">テーブルの情報。</param>
		public override void CreateSubTable(FirebirdTable table)
		{
			var def = this.SubSQLTypeDefine;
			if (def != null)
			{
				// The sub table name joins the main table name and the part name with '$', for
				// example BOOKS and COVER give BOOKS$COVER.
				subtable = new FirebirdTable(table.Database, table.TableName + '$' + name);
				subtable.Create(def, false);
			}
		}
		/// <summary>
		/// サブテーブルに値を格納します。
		/// 格納を限るものかどうかはパーツの実装に依存します。
		/// </summary>
		/// <param name="id">挿入、又は更新するレコードのID。</param>
		public override void StoreSubEntry(int id)
		{
			// Nothing is stored unless embedding is on and the value changed since InitalizeValue.
			if (!embed || !modified)
				return;

			// An empty path after removal deletes the row for this id instead of writing data.
			if (String.IsNullOrEmpty(path))
			{
				subtable.Delete(id);
				return;
			}

			// The thumbnail comes from the control, but the file bytes are read from fullpath at
			// store time, so the file must still exist then.
			var thumb = PictureBox.GetThumbnail();
			try
			{
				List<DictionaryEntry> entries = new List<DictionaryEntry>();
				entries.Add(new DictionaryEntry(EvreMex.Database.FirebirdTable.str_thumb, thumb));
				var bin = File.ReadAllBytes(fullpath);
				entries.Add(new DictionaryEntry(EvreMex.Database.FirebirdTable.str_binary, bin));
				subtable.Merge(id, entries);
			}
			catch (Exception ex)
			{
				// The error is shown through the form's Invoke, which runs the message box on the
				// form's thread.
				Form dlg = PictureBox.FindForm();
				dlg.Invoke(new MethodInvoker(() =>
				{
					MessageBox.Show(dlg, path + Environment.NewLine + Environment.NewLine + ex.Message, EvreMex.DBForm.Properties.Resources.str_FileError, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}));
			}
		}
		/// <summary>
		/// 画像を安全なスレッドから設定します。
		/// </summary>
		/// <param name="fname">フルパスのファイル名。</param>
		/// <param name="bmp">ビットマップ。</param>
		private void SetImage(string fname, Bitmap bmp)
		{
			// Without a bitmap the control loads the file itself; otherwise a clone is passed so
			// the control gets its own Bitmap object.
			if (bmp == null)
			{
				PictureBox.SetImage(fname);
				return;
			}
			PictureBox.SetImage(fname, (Bitmap)bmp.Clone());
		}
		/// <summary>
		/// 設定ファイルから抜き取った状態の値を取得、または設定します。
		/// null を設定すると、表示を消去します。
		/// </summary>
		public override object Value
		{
			// A rooted path in embed mode is reported as its file name only, for example
			// C:\docs\a.png gives a.png.
			get
			{
				// サブテーブルに埋め込む場合、絶対パスの場合はファイル名のみ
				if (embed && Path.IsPathRooted(path))
					return Path.GetFileName(path);
				return this.path;
			}
			set
			{
				// When registration is off, every assignment, including null, is ignored.
				if (!registable)
					return;

				// Clearing with null does not set modified.
				if (value == null)
				{
					this.path = this.fullpath = null;
					this.PictureBox.Image = null;
					
					return;
				}

				var path = value.ToString();
				// fullpath is assigned before the existence check, so for a missing file it keeps
				// the new value while path keeps the old one.
				this.fullpath = FileUtility.ToAbsolutePath(this.basedirectory, path);

				// すでに存在するファイルか
				if (!File.Exists(this.fullpath))
					return;

				PictureBox.SetImage(this.fullpath);

				// サブテーブルに保存する場合の処理
				if (embed)
				{
					// In embed mode any accepted file counts as a change, and only its name is
					// kept because the bytes are read from fullpath in StoreSubEntry.
					modified = true;
					this.path = Path.GetFileName(path);
				}
				else
				{
					// The change test compares the raw input to the previous stored path before
					// conversion, so passing img\a.png again gives false, while an absolute path
					// to the same file gives true.
					modified = !path.Equals(this.path);
					if (absolutepath)
					{
						// 絶対パスで情報を取得
						this.path = this.fullpath;
					}
					else
					{
						// 相対パスで情報を取得
						this.path = FileUtility.ToRelativePath(this.basedirectory, path);
					}
				}
			}
		}
		/// <summary>
		/// 設定を行うフォームにおいて、値が更新されているかどうかを調べることができます。
		/// </summary>
		public override bool Modified { get { return modified; } }

		/// <summary>
		/// ファイルのフルパスを取得します。
		/// </summary>
		public string Fullpath { get { return fullpath; } }
	}
}
