/*
 * Holds the two option panels of the search dialog, one for regex flags and one for ambiguous
 * matching, in the same spot, with one shown at a time. The getters read the checkboxes and text
 * box fresh on every call and turn them into flags or a word list.
 */
using System;
using System.Windows.Forms;

namespace EvreMex.DBForm.List {
	/// <summary>検索オプション指定ユーザー・コントロール</summary>
	public partial class FullTextOpCtrl : UserControl {
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FullTextOpCtrl() {
			InitializeComponent();
			// Moving the group onto the tab control makes the two panels overlap, so the Show
			// methods swap them.
			this.grpRegex.Location = tabAmbi.Location;
		}

		/// <summary>
		/// 正規表現指定時、オプションを表示する
		/// </summary>
		public void ShowRegexOption() {
			grpRegex.Visible = true;
			tabAmbi.Visible = false;
		}

		/// <summary>
		/// 曖昧検索指定時、オプションを表示する
		/// </summary>
		public void ShowAmbiOption() {
			tabAmbi.Visible = true;
			grpRegex.Visible = false;
		}

		/// <summary>
		/// 正規表現オプション
		/// </summary>
		public System.Text.RegularExpressions.RegexOptions RegexOption {
			get {
				System.Text.RegularExpressions.RegexOptions options = System.Text.RegularExpressions.RegexOptions.None;
				// Each checked box adds one flag; for example IgnoreCase and Return checked give
				// IgnoreCase | Singleline, and none checked give None.
				if (this.chkIgnoreCase.Checked) {
					options |= System.Text.RegularExpressions.RegexOptions.IgnoreCase;
				}
				if (this.chkParagraph.Checked) {
					options |= System.Text.RegularExpressions.RegexOptions.Multiline;
				}
				if (this.chkReturn.Checked) {
					options |= System.Text.RegularExpressions.RegexOptions.Singleline;
				}
				return options;
			}
		}

		/// <summary>
		/// 部分単語と判定する送り仮名単語
		/// </summary>
		public string[] Thesaurus {
			// Splitting on both CR and LF with empty entries removed gives one word per line and
			// drops blank lines: "a\r\n\r\nb" yields ["a", "b"].
			get { return txtAmbi.Text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries); }
		}

		/// <summary>
		/// 曖昧な部分と判定する文字列
		/// </summary>
		public Tool.AmbigiousOption AmbigiousOption {
			get {
				// Starts at no flags, so unchecking every box returns 0; the designer checks all
				// nine by default.
				Tool.AmbigiousOption ambioption = 0;
				if (chkSokuon.Checked) {
					ambioption |= Tool.AmbigiousOption.DblConsonant;
				}
				if (chkHantai.Checked) {
					ambioption |= Tool.AmbigiousOption.Chinese;
				}
				if (chkKigo.Checked) {
					ambioption |= Tool.AmbigiousOption.Symbol;
				}
				if (chkKana.Checked) {
					ambioption |= Tool.AmbigiousOption.KanaSymbol;
				}
				if (chkHuVu.Checked) {
					ambioption |= Tool.AmbigiousOption.HuVu;
				}
				if (chkSaTa.Checked) {
					ambioption |= Tool.AmbigiousOption.SaTa;
				}
				if (chkDodan.Checked) {
					ambioption |= Tool.AmbigiousOption.DouDan;
				}
				if (chkIEAYA.Checked) {
					ambioption |= Tool.AmbigiousOption.IEAYa;
				}
				if (chkKansuzi.Checked) {
					ambioption |= Tool.AmbigiousOption.KanSuzi;
				}
				return ambioption;
			}
		}
	}
}
