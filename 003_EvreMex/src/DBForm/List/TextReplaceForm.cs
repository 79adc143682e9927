/*
 * Lets the user pick one text-bearing part from a list, enter a search string and a replacement,
 * and choose keyword, regular-expression or ambiguous matching. The constructor fills the combo
 * box and puts the form in keyword mode. The radio buttons and the option button share the `fold`
 * flag to show, hide and widen around the `ctlOption` panel. On Replace, the inputs are checked
 * and copied into fields that the read-only properties expose once the dialog returns OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using EvreMex.DBForm;
using EvreMex.Tool;

namespace EvreMex.DBForm.List
{
	/// <summary>
	/// フォーム
	/// </summary>
	public class TextReplaceForm : Form
	{
		/// <summary>オプションが開いているか？</summary>
		private bool fold;
		
		/// <summary>置換対象語句指定方法</summary>
		private ReplaceType replace_type;
		
		/// <summary>置換対象</summary>
		private DBPartsOnForm target;
		
		/// <summary>置換対象語句</summary>
		private string before;
		
		/// <summary>置換先語句</summary>
		private string after;
		
		/// <summary>出現可能語群</summary>
		private string[] thesaurus;
		
		/// <summary>同音語一致オプション</summary>
		private AmbigiousOption ambioption;
		
		/// <summary>正規表現一致オプション</summary>
		private RegexOptions regexoption;
		
		/// <summary>コンポーネント</summary>
		private System.ComponentModel.IContainer components;
		
		/// <summary>置換対象コンボボックスのグループ</summary>
		private System.Windows.Forms.GroupBox groupBox4;
		/// <summary>置換対象コンボボックス</summary>
		private System.Windows.Forms.ComboBox cmbTarget;
		
		/// <summary>キャンセルボタン</summary>
		private System.Windows.Forms.Button btnCancel;
		/// <summary>置換ボタン</summary>
		private System.Windows.Forms.Button btnReplace;
		/// <summary>オプションボタン</summary>
		private System.Windows.Forms.Button btnOption;
		
		/// <summary>置換対象フィールド</summary>
		private System.Windows.Forms.GroupBox grpBefore;
		/// <summary>置換対象フィールド</summary>
		private System.Windows.Forms.TextBox txtBefore;
		
		/// <summary>一致ラジオボタン</summary>
		private System.Windows.Forms.GroupBox groupBox1;
		/// <summary>正規表現一致ラジオボタン</summary>
		private System.Windows.Forms.RadioButton rdoRegex;
		/// <summary>文字一致ラジオボタン</summary>
		private System.Windows.Forms.RadioButton rdoKeyword;
		/// <summary>同音語一致ラジオボタン</summary>
		private System.Windows.Forms.RadioButton rdoAmbi;
		
		/// <summary>置換先フィールド</summary>
		private System.Windows.Forms.GroupBox grpAfter;
		/// <summary>置換先フィールド</summary>
		private System.Windows.Forms.TextBox txtAfter;
		
		/// <summary>オプション</summary>
		private FullTextOpCtrl ctlOption;
		
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="list">置換対象リスト</param>
		public TextReplaceForm(List<DBPartsOnForm> list)
		{
			this.InitializeComponent();
			this.SuspendLayout();
			
			// comboBoxにコンポーネントのリストを登録
			foreach (DBPartsOnForm item in list)
			{
				// Only code-editor, HTML-editor and mask parts, plus text parts whose `InputType`
				// is `String`, are offered. Any other part is skipped, so the combo box can end up
				// empty.
				if ((item is DBCodeEditorParts) ||
				    (item is DBHTMLEditorParts) ||
				    (item is DBMaskParts) ||
				    (item is DBTextParts && ((DBTextParts)item).InputType == SimpleTextType.String))
				{
					this.cmbTarget.Items.Add(item);
				}
			}
			
			// 初期選択値の設定
			if (this.cmbTarget.Items.Count > 0)
			{
				// Selecting the first item means `SelectedItem` in `btnReplace_Click` is non-null
				// whenever any part was accepted.
				this.cmbTarget.SelectedIndex = 0;
			}
			
			this.ResumeLayout();
			
			// 置換対象語句指定方法は、文字列一致
			this.replace_type = ReplaceType.Keyword;
			// `rdoKeyword` starts checked, so this runs the keyword branch: the option panel
			// collapses, `fold` becomes true and `btnOption` is disabled.
			this.OnClickWordType(null, null);
		}
		
		/// <summary>
		/// 表示後処理
		/// </summary>
		/// <param name="e">ハンドラ引数</param>
		protected override void OnLoad(EventArgs e)
		{
			// コンポーネントが存在していない場合、処理しない
			if (cmbTarget.Items.Count == 0)
			{
				// With no eligible part, the form closes before `base.OnLoad` runs, so Load
				// handlers are not raised and the caller gets Cancel.
				this.DialogResult = DialogResult.Cancel;
				this.Close();
				return;
			}
			
			base.OnLoad(e);
		}
		
		/// <summary>
		/// オプションボタンを押すと、オプションを開閉する
		/// </summary>
		/// <param name="sender">イベント発生コントロール</param>
		/// <param name="e">ハンドラ引数</param>
		void btnOption_Click(object sender, EventArgs e)
		{
			// `fold` true means the panel is currently collapsed, so this click shows it. For
			// example, after keyword mode sets `fold` to true, choosing Regex and clicking opens
			// the panel and leaves `fold` false.
			this.ctlOption.Visible = this.fold;
			if (this.fold)
			{
				// Refreshes `ctlOption` to show the regex or ambiguous options that match the
				// checked radio button before the form is widened.
				this.OnClickWordType(sender, e);
				// When opening, the width grows to `ctlOption`'s right edge plus 10 pixels. When
				// closing, it shrinks to `ctlOption.Left`, which cuts the panel off the client
				// area.
				this.ClientSize = new Size(this.ctlOption.Right + 10, this.ClientSize.Height);
				this.btnOption.Text = "3";
			}
			else
			{
				this.ClientSize = new Size(this.ctlOption.Left, this.ClientSize.Height);
				this.btnOption.Text = "4";
			}
			// The flag is flipped after resizing, so the next click does the opposite.
			this.fold = !this.fold;
		}
		
		/// <summary>
		/// 検索方式を指定した場合のイベント定義
		/// </summary>
		/// <param name="sender ">イベント発生オブジェクト</param>
		/// <param name="e">イベントデータ</param>
		void OnClickWordType(object sender, EventArgs e)
		{
			// 正規表現ラジオ
			if (this.rdoRegex.Checked)
			{
				this.replace_type = ReplaceType.Regex;
				this.ctlOption.ShowRegexOption();
				this.btnOption.Enabled = true;
			}
			
			// 類似語や同音語ラジオ
			else if (rdoAmbi.Checked)
			{
				this.replace_type = ReplaceType.Ambiguous;
				this.ctlOption.ShowAmbiOption();
				this.btnOption.Enabled = true;
			}
			
			// 文字一致ラジオ
			else
			{
				// キーワード検索の場合
				// - 類似語・同音語出現リスト表示部分を閉じる
				// - オプションボタンを押させない
				this.replace_type = ReplaceType.Keyword;
				// Forcing `fold` to false makes the next call take the collapse branch whatever
				// state the panel was in. That call then leaves `fold` true.
				this.fold = false;
				this.btnOption_Click(sender, e);
				// The button is disabled after collapsing, so keyword mode cannot reopen the
				// panel.
				this.btnOption.Enabled = false;
			}
		}
		
		/// <summary>置換対象語句指定方法を取得</summary>
		/// <value>置換対象語句指定方法</value>
		public ReplaceType ReplaceType
		{
			// These getters only return what `btnReplace_Click` captured. Before an OK result,
			// they hold the field defaults.
			get { return this.replace_type; }
		}
		
		/// <summary>置換対象を取得</summary>
		/// <value>置換対象</value>
		public DBPartsOnForm Target
		{
			get { return this.target; }
		}
		
		/// <summary>置換対象文字列を取得</summary>
		/// <value>置換対象文字列</value>
		public string Before
		{
			get { return this.before; }
		}
		
		/// <summary>置換先文字列を取得</summary>
		/// <value>置換先文字列</value>
		public string After
		{
			get { return this.after; }
		}
		
		/// <summary>出現可能語群を取得</summary>
		/// <value>出現可能語群</value>
		public string[] Thesaurus
		{
			get { return this.thesaurus; }
		}
		
		/// <summary>同音語一致オプションを取得</summary>
		/// <value>同音語一致オプション</value>
		public AmbigiousOption AmbigiousOption
		{
			get { return this.ambioption; }
		}
		
		/// <summary>正規表現一致オプションを取得</summary>
		/// <value>正規表現一致オプション</value>
		public RegexOptions RegexOption
		{
			get { return this.regexoption; }
		}
		
		/// <summary>
		/// 「置換」ボタンを押すと、それぞれの指定を取得し、終了する
		/// </summary>
		/// <param name="sender ">イベント発生オブジェクト</param>
		/// <param name="e">イベントデータ</param>
		void btnReplace_Click(object sender, EventArgs e)
		{
			// 入力フィールドから置換対象を取得
			this.target = (DBPartsOnForm)(this.cmbTarget.SelectedItem);
			
			// 入力フィールドから置換対象文字列を取得
			this.before = this.txtBefore.Text;
			
			// 入力フィールドから置換先文字列を取得
			this.after = this.txtAfter.Text;
			
			// 置換対象文字列が指定されていない場合
			if (string.IsNullOrEmpty(this.before))
			{
				// The dialog stays open here, although `target`, `before` and `after` have already
				// been overwritten with the current inputs.
				MessageBox.Show(this,
				                Properties.Resources.str_lst_InputKeyword,
				                Plugin.Properties.Resources.str_Information,
				                MessageBoxButtons.OK,
				                MessageBoxIcon.Information);
				return;
			}
			
			// 正規表現ラジオボタンが選択されている場合
			if (this.replace_type == ReplaceType.Regex)
			{
				// 正規表現オプションを取得
				this.regexoption = this.ctlOption.RegexOption;
				
				try
				{
					// The `Regex` is built only to validate the pattern with the chosen options.
					// An invalid pattern throws `ArgumentException`, shows its message and keeps
					// the dialog open.
					new Regex(this.before, this.regexoption);
				}
				catch (ArgumentException ex)
				{
					MessageBox.Show(ex.Message,
					                Plugin.Properties.Resources.str_Information,
					                MessageBoxButtons.OK,
					                MessageBoxIcon.Warning);
					return;
				}
			}
			
			// 同音語一致ラジオボタンが選択されている場合
			else if (this.replace_type == ReplaceType.Ambiguous)
			{
				// 同音語一致オプションを取得
				this.thesaurus = this.ctlOption.Thesaurus;
				// `thesaurus` and `ambioption` are read only in ambiguous mode. In the other
				// modes, these fields keep their previous values.
				this.ambioption = this.ctlOption.AmbigiousOption;
			}
			
			// ダイアログの戻り値を「OK」する
			this.DialogResult = DialogResult.OK;
			
			// 終了する
			this.Close();
		}
		
		/// <summary>
		/// 「終了」ボタンを押すと、ダイアログの戻り値を「Cancel」して終了
		/// </summary>
		/// <param name="sender ">イベント発生オブジェクト</param>
		/// <param name="e">イベントデータ</param>
		void btnCancel_Click(object sender, EventArgs e)
		{
			// `btnCancel` is the form's `CancelButton`, so pressing Esc takes this path too, and
			// the result fields stay unset.
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}
		
		/// <summary>
		/// 後始末をする処理
		/// </summary>
		/// <param name="disposing">マネージドリソースが破棄される場合 true、破棄されない場合は false。</param>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit dispose. `base.Dispose` then
			// handles the child controls.
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// フォームに属しているオブジェクトを初期化するメソッドです。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextReplaceForm));
			this.grpBefore = new System.Windows.Forms.GroupBox();
			this.txtBefore = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.rdoRegex = new System.Windows.Forms.RadioButton();
			this.rdoKeyword = new System.Windows.Forms.RadioButton();
			this.rdoAmbi = new System.Windows.Forms.RadioButton();
			this.btnCancel = new System.Windows.Forms.Button();
			this.grpAfter = new System.Windows.Forms.GroupBox();
			this.txtAfter = new System.Windows.Forms.TextBox();
			this.btnReplace = new System.Windows.Forms.Button();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.cmbTarget = new System.Windows.Forms.ComboBox();
			this.btnOption = new System.Windows.Forms.Button();
			this.ctlOption = new FullTextOpCtrl();
			this.grpBefore.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.grpAfter.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpBefore
			// 
			resources.ApplyResources(this.grpBefore, "grpBefore");
			this.grpBefore.Controls.Add(this.txtBefore);
			this.grpBefore.Name = "grpBefore";
			this.grpBefore.TabStop = false;
			// 
			// txtBefore
			// 
			resources.ApplyResources(this.txtBefore, "txtBefore");
			this.txtBefore.Name = "txtBefore";
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.rdoRegex);
			this.groupBox1.Controls.Add(this.rdoKeyword);
			this.groupBox1.Controls.Add(this.rdoAmbi);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// rdoRegex
			// 
			resources.ApplyResources(this.rdoRegex, "rdoRegex");
			this.rdoRegex.Name = "rdoRegex";
			this.rdoRegex.UseVisualStyleBackColor = true;
			this.rdoRegex.Click += new System.EventHandler(this.OnClickWordType);
			// 
			// rdoKeyword
			// 
			resources.ApplyResources(this.rdoKeyword, "rdoKeyword");
			this.rdoKeyword.Checked = true;
			this.rdoKeyword.Name = "rdoKeyword";
			this.rdoKeyword.TabStop = true;
			this.rdoKeyword.UseVisualStyleBackColor = true;
			this.rdoKeyword.Click += new System.EventHandler(this.OnClickWordType);
			// 
			// rdoAmbi
			// 
			resources.ApplyResources(this.rdoAmbi, "rdoAmbi");
			this.rdoAmbi.Name = "rdoAmbi";
			this.rdoAmbi.UseVisualStyleBackColor = true;
			this.rdoAmbi.Click += new System.EventHandler(this.OnClickWordType);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// grpAfter
			// 
			resources.ApplyResources(this.grpAfter, "grpAfter");
			this.grpAfter.Controls.Add(this.txtAfter);
			this.grpAfter.Name = "grpAfter";
			this.grpAfter.TabStop = false;
			// 
			// txtAfter
			// 
			resources.ApplyResources(this.txtAfter, "txtAfter");
			this.txtAfter.Name = "txtAfter";
			// 
			// btnReplace
			// 
			resources.ApplyResources(this.btnReplace, "btnReplace");
			this.btnReplace.Name = "btnReplace";
			this.btnReplace.UseVisualStyleBackColor = true;
			this.btnReplace.Click += new System.EventHandler(this.btnReplace_Click);
			// 
			// groupBox4
			// 
			resources.ApplyResources(this.groupBox4, "groupBox4");
			this.groupBox4.Controls.Add(this.cmbTarget);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.TabStop = false;
			// 
			// cmbTarget
			// 
			this.cmbTarget.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbTarget, "cmbTarget");
			this.cmbTarget.FormattingEnabled = true;
			this.cmbTarget.Name = "cmbTarget";
			// 
			// btnOption
			// 
			resources.ApplyResources(this.btnOption, "btnOption");
			this.btnOption.Name = "btnOption";
			this.btnOption.UseVisualStyleBackColor = true;
			this.btnOption.Click += new System.EventHandler(this.btnOption_Click);
			// 
			// ctlOption
			// 
			resources.ApplyResources(this.ctlOption, "ctlOption");
			this.ctlOption.Name = "ctlOption";
			// 
			// TextReplaceForm
			// 
			this.AcceptButton = this.btnReplace;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.ctlOption);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnReplace);
			this.Controls.Add(this.btnOption);
			this.Controls.Add(this.grpAfter);
			this.Controls.Add(this.grpBefore);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "TextReplaceForm";
			this.ShowInTaskbar = false;
			this.grpBefore.ResumeLayout(false);
			this.grpBefore.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.grpAfter.ResumeLayout(false);
			this.grpAfter.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
