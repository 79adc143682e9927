/*
 * Asks for a link address and returns it trimmed through Url after OK. Cancel, and Escape through
 * CancelButton, leave Url empty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvreMex.DBForm.HTMLEditorDialog
{
	/// <summary>
	/// ハイパーリンクの挿入ダイアログ。OK なら Url にアドレスが入り、キャンセルなら空です。
	/// </summary>
	public class LinkDialog : Form
	{
		private string url = string.Empty;

		private Label lblUrl;
		private TextBox txtUrl;
		private Button btnOK;
		private Button btnCancel;

		public LinkDialog()
		{
			InitializeComponent();
		}

		/// <summary>リンク先 (キャンセルされたら空)</summary>
		public string Url
		{
			get { return url; }
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			url = txtUrl.Text.Trim();
			DialogResult = DialogResult.OK;
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			url = string.Empty;
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void InitializeComponent()
		{
			this.lblUrl = new Label();
			this.txtUrl = new TextBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// lblUrl
			this.lblUrl.AutoSize = true;
			this.lblUrl.Location = new Point(12, 15);
			this.lblUrl.Name = "lblUrl";
			this.lblUrl.Text = Properties.Resources.str_html_Url;
			this.lblUrl.TabIndex = 0;
			// txtUrl
			this.txtUrl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.txtUrl.Location = new Point(60, 12);
			this.txtUrl.Name = "txtUrl";
			this.txtUrl.Size = new Size(312, 19);
			this.txtUrl.TabIndex = 1;
			this.txtUrl.Text = "http://";
			// btnOK
			this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnOK.Location = new Point(216, 44);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.Text = Plugin.Properties.Resources.str_OK;
			this.btnOK.TabIndex = 2;
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			// btnCancel
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.Location = new Point(297, 44);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.Text = Plugin.Properties.Resources.str_Cancel;
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			// LinkDialog
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(384, 79);
			this.Controls.Add(this.lblUrl);
			this.Controls.Add(this.txtUrl);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "LinkDialog";
			this.Text = Properties.Resources.str_html_InsertLink;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
