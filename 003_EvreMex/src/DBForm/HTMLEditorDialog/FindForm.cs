/*
 * Collects the search text and match options, packs them into a FindState and hands them to
 * whoever subscribes to OnFindNext, so the form itself never searches. Find Next starts disabled
 * and is enabled only while the search box holds text. Enter triggers Find Next, and Escape closes
 * the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvreMex.DBForm.HTMLEditorDialog
{
	/// <summary>
	/// HTML エディタの検索ダイアログ (モードレス)。「次を検索」で OnFindNext を呼びます。
	/// </summary>
	public class FindForm : Form
	{
		/// <summary>
		/// The bool a handler returns is ignored by this form.
		/// </summary>
		public delegate bool FindNextEvent(FindState state);

		/// <summary>次を検索するとき</summary>
		public event FindNextEvent OnFindNext;

		private Label lblFind;
		private TextBox txtFind;
		private CheckBox chkWord;
		private CheckBox chkCase;
		private GroupBox grpDirection;
		private RadioButton rdoUp;
		private RadioButton rdoDown;
		private Button btnFindNext;
		private Button btnClose;

		public FindForm()
		{
			InitializeComponent();
		}

		/// <summary>入力から検索状態を作ります</summary>
		private FindState CreateState()
		{
			FindState state = new FindState();
			state.findtext = txtFind.Text;
			// A plain find has nothing to replace, so this field is always empty here.
			state.reptext = string.Empty;
			state.b_down = rdoDown.Checked;
			state.b_word = chkWord.Checked;
			state.b_case = chkCase.Checked;
			return state;
		}

		private void btnFindNext_Click(object sender, EventArgs e)
		{
			if (txtFind.Text.Length > 0 && OnFindNext != null)
				OnFindNext(CreateState());
		}

		private void txtFind_TextChanged(object sender, EventArgs e)
		{
			btnFindNext.Enabled = txtFind.Text.Length > 0;
		}

		private void InitializeComponent()
		{
			this.lblFind = new Label();
			this.txtFind = new TextBox();
			this.chkWord = new CheckBox();
			this.chkCase = new CheckBox();
			this.grpDirection = new GroupBox();
			this.rdoUp = new RadioButton();
			this.rdoDown = new RadioButton();
			this.btnFindNext = new Button();
			this.btnClose = new Button();
			this.grpDirection.SuspendLayout();
			this.SuspendLayout();
			// lblFind
			this.lblFind.AutoSize = true;
			this.lblFind.Location = new Point(12, 15);
			this.lblFind.Name = "lblFind";
			this.lblFind.Text = Properties.Resources.str_html_FindWhat;
			this.lblFind.TabIndex = 0;
			// txtFind
			this.txtFind.Location = new Point(90, 12);
			this.txtFind.Name = "txtFind";
			this.txtFind.Size = new Size(220, 19);
			this.txtFind.TabIndex = 1;
			this.txtFind.TextChanged += new EventHandler(this.txtFind_TextChanged);
			// chkWord
			this.chkWord.AutoSize = true;
			this.chkWord.Location = new Point(12, 50);
			this.chkWord.Name = "chkWord";
			this.chkWord.Text = Properties.Resources.str_html_MatchWord;
			this.chkWord.TabIndex = 2;
			// chkCase
			this.chkCase.AutoSize = true;
			this.chkCase.Location = new Point(12, 74);
			this.chkCase.Name = "chkCase";
			this.chkCase.Text = Properties.Resources.str_html_MatchCase;
			this.chkCase.TabIndex = 3;
			// grpDirection
			this.grpDirection.Controls.Add(this.rdoUp);
			this.grpDirection.Controls.Add(this.rdoDown);
			this.grpDirection.Location = new Point(190, 40);
			this.grpDirection.Name = "grpDirection";
			this.grpDirection.Size = new Size(120, 56);
			this.grpDirection.Text = Properties.Resources.str_html_Direction;
			this.grpDirection.TabIndex = 4;
			// rdoUp
			this.rdoUp.Location = new Point(8, 24);
			this.rdoUp.Size = new Size(50, 20);
			this.rdoUp.Name = "rdoUp";
			this.rdoUp.Text = Properties.Resources.str_html_Up;
			this.rdoUp.TabIndex = 0;
			// rdoDown
			this.rdoDown.Checked = true;
			this.rdoDown.Location = new Point(60, 24);
			this.rdoDown.Size = new Size(56, 20);
			this.rdoDown.Name = "rdoDown";
			this.rdoDown.Text = Properties.Resources.str_html_Down;
			this.rdoDown.TabIndex = 1;
			// btnFindNext
			this.btnFindNext.Enabled = false;
			this.btnFindNext.Location = new Point(322, 10);
			this.btnFindNext.Name = "btnFindNext";
			this.btnFindNext.Size = new Size(90, 23);
			this.btnFindNext.Text = Properties.Resources.str_html_FindNext;
			this.btnFindNext.TabIndex = 5;
			this.btnFindNext.Click += new EventHandler(this.btnFindNext_Click);
			// btnClose
			this.btnClose.DialogResult = DialogResult.Cancel;
			this.btnClose.Location = new Point(322, 40);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new Size(90, 23);
			this.btnClose.Text = Properties.Resources.str_html_Close;
			this.btnClose.TabIndex = 6;
			this.btnClose.Click += (s, e) => Close();
			// FindForm
			this.AcceptButton = this.btnFindNext;
			this.CancelButton = this.btnClose;
			this.ClientSize = new Size(424, 108);
			this.Controls.Add(this.lblFind);
			this.Controls.Add(this.txtFind);
			this.Controls.Add(this.chkWord);
			this.Controls.Add(this.chkCase);
			this.Controls.Add(this.grpDirection);
			this.Controls.Add(this.btnFindNext);
			this.Controls.Add(this.btnClose);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "FindForm";
			this.Text = Plugin.Properties.Resources.str_Find;
			this.grpDirection.ResumeLayout(false);
			this.grpDirection.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
