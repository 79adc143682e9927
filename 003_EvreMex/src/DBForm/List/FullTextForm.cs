/*
 * Collects the settings for one full-text search in a modal dialog: the target part, the keyword,
 * regex or ambiguous matching, how results combine, and the options from the embedded
 * FullTextOpCtrl. The constructor fills the target list and opens collapsed, btnOption shows or
 * hides the option panel, and btnSearch_Click checks the input and copies it into fields that the
 * read-only properties expose after an OK result.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace EvreMex.DBForm.List {
	/// <summary>検索オプション指定ウィンドウ</summary>
	public partial class FullTextForm : Form {
		/// <summary>折りたたみ中なら真</summary>
		bool fold;

		/// <summary>正規表現マッチなら真</summary>
		bool wordtype_regex;

		/// <summary>検索種別</summary>
		SearchType search_type;

		/// <summary>検索対象</summary>
		DBPartsOnForm target;

		/// <summary>検索語</summary>
		string keyword;

		/// <summary>部分単語と判定する送り仮名単語</summary>
		string[] thesaurus;

		/// <summary>曖昧な部分と判定する文字列</summary>
		Tool.AmbigiousOption ambioption;

		/// <summary>正規表現オプション</summary>
		RegexOptions regexoption;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FullTextForm(List<DBPartsOnForm> list) {
			InitializeComponent();

			foreach (DBPartsOnForm parts in list) {
				// && binds tighter than ||, so the String input check applies only to DBTextParts;
				// code editor, HTML editor and mask parts are always listed.
				if (parts is DBCodeEditorParts || parts is DBHTMLEditorParts || parts is DBMaskParts || parts is DBTextParts && ((DBTextParts)parts).InputType == SimpleTextType.String) {
					cmbTarget.Items.Add(parts);
				}
			}
			if (cmbTarget.Items.Count > 0) {
				cmbTarget.SelectedIndex = 0;
			}

			// rdoRegex starts checked, so the regex options are shown; with fold still false,
			// btnOption_Click then hides the option control, narrows the window to ctlOption.Left
			// and sets fold, so the dialog opens collapsed.
			OnClickWordType(null, null);
			btnOption_Click(btnOption, null);
		}

		/// <summary>
		/// 読み込み時
		/// </summary>
		/// <param name="e">引数</param>
		protected override void OnLoad(EventArgs e) {
			// With no searchable part, the dialog closes as cancelled before base.OnLoad runs, so
			// Load handlers never run.
			if (cmbTarget.Items.Count == 0) {
				this.DialogResult = DialogResult.Cancel;
				this.Close();
				return;
			}
			base.OnLoad(e);
		}

		/// <summary>
		/// [4]ボタン
		/// </summary>
		private void btnOption_Click(object sender, EventArgs e) {
			ctlOption.Visible = this.fold;
			// Expanding first matches the option panel to the radio buttons, then widens the
			// client area to 10 pixels past the control's right edge.
			if (this.fold) {
				OnClickWordType(sender, e);
				this.ClientSize = new System.Drawing.Size(ctlOption.Right + 10, ClientSize.Height);
				btnOption.Text = "3";
			} else {
				this.ClientSize = new System.Drawing.Size(ctlOption.Left, ClientSize.Height);
				btnOption.Text = "4";
			}
			this.fold = !this.fold;
		}

		/// <summary>
		/// ラジオボタン
		/// </summary>
		private void OnClickWordType(object sender, EventArgs e) {
			if (this.rdoRegex.Checked) {
				ctlOption.ShowRegexOption();
			} else {
				ctlOption.ShowAmbiOption();
			}
		}

		/// <summary>
		/// 正規表現マッチ
		/// </summary>
		public bool WordTypeIsRegex {
			get { return this.wordtype_regex; }
		}

		/// <summary>
		/// 検索種別
		/// </summary>
		public SearchType SearchType {
			get { return this.search_type; }
		}

		/// <summary>
		/// 検索対象
		/// </summary>
		public DBPartsOnForm Target {
			get { return target; }
		}

		/// <summary>
		/// 検索語
		/// </summary>
		public string Keyword {
			get { return this.keyword; }
		}

		/// <summary>
		/// 部分単語と判定する送り仮名単語
		/// </summary>
		public string[] Thesaurus {
			get { return this.thesaurus; }
		}

		/// <summary>
		/// 曖昧な部分と判定する文字列
		/// </summary>
		public Tool.AmbigiousOption AmbigiousOption {
			get { return this.ambioption; }
		}

		/// <summary>
		/// 正規表現オプション
		/// </summary>
		public RegexOptions RegexOption {
			get { return this.regexoption; }
		}

		/// <summary>
		/// [検索]ボタン
		/// </summary>
		private void btnSearch_Click(object sender, EventArgs e) {
			this.wordtype_regex = rdoRegex.Checked;

			if (rdoNarrow.Checked) {
				this.search_type = SearchType.Narrow;
			} else if (rdoAppend.Checked) {
				this.search_type = SearchType.Append;
			} else if (rdoExclude.Checked) {
				this.search_type = SearchType.Exclude;
			} else {
				this.search_type = SearchType.New;
			}

			this.target = (DBPartsOnForm)cmbTarget.SelectedItem;
			this.keyword = txtKeyword.Text;

			// btnSearch carries DialogResult.OK, so each failure path resets it to None to keep
			// the dialog open for correction.
			if (string.IsNullOrEmpty(this.keyword)) {
				MessageBox.Show(Properties.Resources.str_lst_InputKeyword, Plugin.Properties.Resources.str_Information, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				this.DialogResult = DialogResult.None;
				return;
			}
			if (rdoRegex.Checked) {
				this.regexoption = ctlOption.RegexOption;
				try {
					// The Regex is built only to test the pattern with the chosen options; an
					// invalid pattern throws ArgumentException, and its message is shown.
					new Regex(this.keyword, this.regexoption);
				} catch (ArgumentException exception) {
					MessageBox.Show(exception.Message, Plugin.Properties.Resources.str_Information, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					this.DialogResult = DialogResult.None;
					return;
				}
			} else {
				// Only the chosen mode's fields are refreshed: in regex mode thesaurus and
				// ambioption keep earlier values (null and 0 on first use).
				this.thesaurus = ctlOption.Thesaurus;
				this.ambioption = ctlOption.AmbigiousOption;
			}

			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	}
}
