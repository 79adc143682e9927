/*
 * Collects the search text, the replacement text and the match options into a FindState and raises
 * one of three events, so the subscriber does the actual finding and replacing. All three action
 * buttons start disabled and are enabled together while the search box is non-empty. Each click
 * also rechecks that the box is non-empty and that a handler is attached. Enter triggers Find
 * Next, and Escape or Close closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvreMex.DBForm.HTMLEditorDialog
{
	/// <summary>
	/// HTML エディタの置換ダイアログ (モードレス)。
	/// 「次を検索」で OnFindNext、「置換」で OnReplace、「すべて置換」で OnReplaceAll を呼びます。
	/// </summary>
	public class ReplaceForm : Form
	{
		/// <summary>
		/// The three delegate types share one signature so that handlers can be kept apart. The
		/// bool a handler returns is ignored here.
		/// </summary>
		public delegate bool FindNextEvent(FindState state);
		public delegate bool ReplaceAndNext(FindState state);
		public delegate bool ReplaceAll(FindState state);

		/// <summary>次を検索するとき</summary>
		public event FindNextEvent OnFindNext;
		/// <summary>置換して次を検索するとき</summary>
		public event ReplaceAndNext OnReplace;
		/// <summary>すべて置換するとき</summary>
		public event ReplaceAll OnReplaceAll;

		private Label lblFind;
		private TextBox txtFind;
		private Label lblReplace;
		private TextBox txtReplace;
		private CheckBox chkWord;
		private CheckBox chkCase;
		private Button btnFindNext;
		private Button btnReplace;
		private Button btnReplaceAll;
		private Button btnClose;

		public ReplaceForm()
		{
			InitializeComponent();
		}

		/// <summary>入力から検索状態を作ります (置換は常に下方向)</summary>
		private FindState CreateState()
		{
			FindState state = new FindState();
			state.findtext = txtFind.Text;
			state.reptext = txtReplace.Text;
			// The form has no direction control, so the direction is always forced downward.
			state.b_down = true;
			state.b_word = chkWord.Checked;
			state.b_case = chkCase.Checked;
			return state;
		}

		private void btnFindNext_Click(object sender, EventArgs e)
		{
			if (txtFind.Text.Length > 0 && OnFindNext != null)
				OnFindNext(CreateState());
		}

		private void btnReplace_Click(object sender, EventArgs e)
		{
			if (txtFind.Text.Length > 0 && OnReplace != null)
				OnReplace(CreateState());
		}

		private void btnReplaceAll_Click(object sender, EventArgs e)
		{
			if (txtFind.Text.Length > 0 && OnReplaceAll != null)
				OnReplaceAll(CreateState());
		}

		private void txtFind_TextChanged(object sender, EventArgs e)
		{
			btnFindNext.Enabled = btnReplace.Enabled = btnReplaceAll.Enabled = txtFind.Text.Length > 0;
		}

		private void InitializeComponent()
		{
			this.lblFind = new Label();
			this.txtFind = new TextBox();
			this.lblReplace = new Label();
			this.txtReplace = new TextBox();
			this.chkWord = new CheckBox();
			this.chkCase = new CheckBox();
			this.btnFindNext = new Button();
			this.btnReplace = new Button();
			this.btnReplaceAll = new Button();
			this.btnClose = new Button();
			this.SuspendLayout();
			// lblFind
			this.lblFind.AutoSize = true;
			this.lblFind.Location = new Point(12, 15);
			this.lblFind.Name = "lblFind";
			this.lblFind.Text = Properties.Resources.str_html_FindWhat;
			this.lblFind.TabIndex = 0;
			// txtFind
			this.txtFind.Location = new Point(100, 12);
			this.txtFind.Name = "txtFind";
			this.txtFind.Size = new Size(210, 19);
			this.txtFind.TabIndex = 1;
			this.txtFind.TextChanged += new EventHandler(this.txtFind_TextChanged);
			// lblReplace
			this.lblReplace.AutoSize = true;
			this.lblReplace.Location = new Point(12, 43);
			this.lblReplace.Name = "lblReplace";
			this.lblReplace.Text = Properties.Resources.str_html_ReplaceWith;
			this.lblReplace.TabIndex = 2;
			// txtReplace
			this.txtReplace.Location = new Point(100, 40);
			this.txtReplace.Name = "txtReplace";
			this.txtReplace.Size = new Size(210, 19);
			this.txtReplace.TabIndex = 3;
			// chkWord
			this.chkWord.AutoSize = true;
			this.chkWord.Location = new Point(12, 76);
			this.chkWord.Name = "chkWord";
			this.chkWord.Text = Properties.Resources.str_html_MatchWord;
			this.chkWord.TabIndex = 4;
			// chkCase
			this.chkCase.AutoSize = true;
			this.chkCase.Location = new Point(12, 100);
			this.chkCase.Name = "chkCase";
			this.chkCase.Text = Properties.Resources.str_html_MatchCase;
			this.chkCase.TabIndex = 5;
			// btnFindNext
			this.btnFindNext.Enabled = false;
			this.btnFindNext.Location = new Point(322, 10);
			this.btnFindNext.Name = "btnFindNext";
			this.btnFindNext.Size = new Size(90, 23);
			this.btnFindNext.Text = Properties.Resources.str_html_FindNext;
			this.btnFindNext.TabIndex = 6;
			this.btnFindNext.Click += new EventHandler(this.btnFindNext_Click);
			// btnReplace
			this.btnReplace.Enabled = false;
			this.btnReplace.Location = new Point(322, 38);
			this.btnReplace.Name = "btnReplace";
			this.btnReplace.Size = new Size(90, 23);
			this.btnReplace.Text = Plugin.Properties.Resources.str_Replace;
			this.btnReplace.TabIndex = 7;
			this.btnReplace.Click += new EventHandler(this.btnReplace_Click);
			// btnReplaceAll
			this.btnReplaceAll.Enabled = false;
			this.btnReplaceAll.Location = new Point(322, 66);
			this.btnReplaceAll.Name = "btnReplaceAll";
			this.btnReplaceAll.Size = new Size(90, 23);
			this.btnReplaceAll.Text = Properties.Resources.str_html_ReplaceAll;
			this.btnReplaceAll.TabIndex = 8;
			this.btnReplaceAll.Click += new EventHandler(this.btnReplaceAll_Click);
			// btnClose
			this.btnClose.DialogResult = DialogResult.Cancel;
			this.btnClose.Location = new Point(322, 94);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new Size(90, 23);
			this.btnClose.Text = Properties.Resources.str_html_Close;
			this.btnClose.TabIndex = 9;
			this.btnClose.Click += (s, e) => Close();
			// ReplaceForm
			this.AcceptButton = this.btnFindNext;
			this.CancelButton = this.btnClose;
			this.ClientSize = new Size(424, 130);
			this.Controls.Add(this.lblFind);
			this.Controls.Add(this.txtFind);
			this.Controls.Add(this.lblReplace);
			this.Controls.Add(this.txtReplace);
			this.Controls.Add(this.chkWord);
			this.Controls.Add(this.chkCase);
			this.Controls.Add(this.btnFindNext);
			this.Controls.Add(this.btnReplace);
			this.Controls.Add(this.btnReplaceAll);
			this.Controls.Add(this.btnClose);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "ReplaceForm";
			this.Text = Plugin.Properties.Resources.str_Replace;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
