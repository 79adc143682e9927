/*
 * Builds an IMG tag for the HTML editor from either a local file or a typed web address, with
 * optional alt text. When OK is pressed, an empty address or a missing file keeps the dialog open.
 * Otherwise the form fills the tag, LinkImg, FilePath and UploadLocation and closes with OK. For a
 * local file the tag's src is only the file name, the same value UploadLocation returns, while
 * FilePath keeps the full path. The table passed in is used only to start the file browser in its
 * edit folder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Web;
using System.Windows.Forms;
using EvreMex.Database;
using EvreMex.Tool;

namespace EvreMex.DBForm.HTMLEditorDialog
{
	/// <summary>
	/// 画像の挿入ダイアログ。ローカルのファイル (カードに埋め込み) か、Web のアドレス (リンク) を選びます。
	/// OK なら TagData に挿入する IMG タグが入ります。
	/// </summary>
	public class ImageForm : Form
	{
		/// <summary>
		/// May be null, and then the browser opens in its default folder.
		/// </summary>
		private readonly FirebirdTable table;
		private string tagdata = string.Empty;
		private string uploadlocation = string.Empty;
		private string filepath = string.Empty;
		private bool linkimg;

		private RadioButton rdoFile;
		private TextBox txtFile;
		private Button btnBrowse;
		private RadioButton rdoUrl;
		private TextBox txtUrl;
		private Label lblAlt;
		private TextBox txtAlt;
		private Button btnOK;
		private Button btnCancel;

		/// <param name="table">画像を保存する HTML 部品のサブ テーブル (無ければ null)</param>
		public ImageForm(FirebirdTable table)
		{
			this.table = table;
			InitializeComponent();
			// Runs after InitializeComponent so that the file controls start enabled and the URL
			// box starts disabled, matching rdoFile being checked.
			UpdateControls();
		}

		/// <summary>挿入する IMG タグ (キャンセルなら空)</summary>
		public string TagData { get { return tagdata; } }

		/// <summary>Web 上の画像へのリンクなら true、ローカル ファイルを埋め込むなら false</summary>
		public bool LinkImg { get { return linkimg; } }

		/// <summary>埋め込む画像の保存名 (IMG タグの src と同じ)</summary>
		public string UploadLocation { get { return uploadlocation; } }

		/// <summary>埋め込むローカル ファイルのパス</summary>
		public string FilePath { get { return filepath; } }

		private void UpdateControls()
		{
			txtFile.Enabled = btnBrowse.Enabled = rdoFile.Checked;
			txtUrl.Enabled = rdoUrl.Checked;
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dlg = new OpenFileDialog())
			{
				dlg.CheckFileExists = true;
				dlg.Filter = EvreMex.Plugin.Properties.Resources.str_WebImageFilter + "|" + EvreMex.Plugin.Properties.Resources.str_AllFilesFilter;
				// If the edit folder does not exist on disk, the dialog keeps its default starting
				// folder.
				if (table != null && Directory.Exists(table.EditPath))
					dlg.InitialDirectory = table.EditPath;
				if (dlg.ShowDialog(this) == DialogResult.OK)
					txtFile.Text = dlg.FileName;
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			string src;
			if (rdoUrl.Checked)
			{
				src = txtUrl.Text.Trim();
				if (src.Length == 0)
					return;
				linkimg = true;
				// A link never carries a file path or upload name.
				filepath = uploadlocation = string.Empty;
			}
			else
			{
				string path = txtFile.Text.Trim();
				if (!File.Exists(path))
				{
					// With an empty path, a fixed message is shown instead of the path.
					MessageBox.Show(this, path.Length > 0 ? path : EvreMex.DBForm.Properties.Resources.str_html_NoImageFile, EvreMex.DBForm.Properties.Resources.str_FileError, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
				linkimg = false;
				filepath = path;
				// Example: C:\pics\a b.png gives "a b.png" as both src and UploadLocation.
				uploadlocation = Path.GetFileName(path);
				src = uploadlocation;
			}
			string alt = txtAlt.Text;
			// HtmlAttributeEncode escapes quotes, ampersands and <, so a value such as a"b cannot
			// end the attribute early. The alt text is not trimmed, and the attribute is left out
			// only when the alt text is empty.
			tagdata = alt.Length > 0
				? string.Format("<IMG src=\"{0}\" alt=\"{1}\">", HttpUtility.HtmlAttributeEncode(src), HttpUtility.HtmlAttributeEncode(alt))
				: string.Format("<IMG src=\"{0}\">", HttpUtility.HtmlAttributeEncode(src));
			DialogResult = DialogResult.OK;
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			tagdata = string.Empty;
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void InitializeComponent()
		{
			this.rdoFile = new RadioButton();
			this.txtFile = new TextBox();
			this.btnBrowse = new Button();
			this.rdoUrl = new RadioButton();
			this.txtUrl = new TextBox();
			this.lblAlt = new Label();
			this.txtAlt = new TextBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// rdoFile
			this.rdoFile.AutoSize = true;
			this.rdoFile.Checked = true;
			this.rdoFile.Location = new Point(12, 12);
			this.rdoFile.Name = "rdoFile";
			this.rdoFile.Text = EvreMex.DBForm.Properties.Resources.str_html_ImageFile;
			this.rdoFile.TabIndex = 0;
			this.rdoFile.CheckedChanged += (s, e) => UpdateControls();
			// txtFile
			this.txtFile.Location = new Point(30, 36);
			this.txtFile.Name = "txtFile";
			this.txtFile.Size = new Size(260, 19);
			this.txtFile.TabIndex = 1;
			// btnBrowse
			this.btnBrowse.Location = new Point(296, 34);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new Size(76, 23);
			this.btnBrowse.Text = EvreMex.DBForm.Properties.Resources.str_html_Browse;
			this.btnBrowse.TabIndex = 2;
			this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
			// rdoUrl
			this.rdoUrl.AutoSize = true;
			this.rdoUrl.Location = new Point(12, 66);
			this.rdoUrl.Name = "rdoUrl";
			this.rdoUrl.Text = EvreMex.DBForm.Properties.Resources.str_html_WebAddress;
			this.rdoUrl.TabIndex = 3;
			this.rdoUrl.CheckedChanged += (s, e) => UpdateControls();
			// txtUrl
			this.txtUrl.Location = new Point(30, 90);
			this.txtUrl.Name = "txtUrl";
			this.txtUrl.Size = new Size(342, 19);
			this.txtUrl.TabIndex = 4;
			this.txtUrl.Text = "http://";
			// lblAlt
			this.lblAlt.AutoSize = true;
			this.lblAlt.Location = new Point(12, 124);
			this.lblAlt.Name = "lblAlt";
			this.lblAlt.Text = EvreMex.DBForm.Properties.Resources.str_html_AltText;
			this.lblAlt.TabIndex = 5;
			// txtAlt
			this.txtAlt.Location = new Point(120, 121);
			this.txtAlt.Name = "txtAlt";
			this.txtAlt.Size = new Size(252, 19);
			this.txtAlt.TabIndex = 6;
			// btnOK
			this.btnOK.Location = new Point(216, 156);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.Text = EvreMex.Plugin.Properties.Resources.str_OK;
			this.btnOK.TabIndex = 7;
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			// btnCancel
			this.btnCancel.Location = new Point(297, 156);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.Text = EvreMex.Plugin.Properties.Resources.str_Cancel;
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			// ImageForm
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(384, 191);
			this.Controls.Add(this.rdoFile);
			this.Controls.Add(this.txtFile);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.rdoUrl);
			this.Controls.Add(this.txtUrl);
			this.Controls.Add(this.lblAlt);
			this.Controls.Add(this.txtAlt);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "ImageForm";
			this.Text = EvreMex.DBForm.Properties.Resources.str_html_InsertImage;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
