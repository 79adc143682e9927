namespace EvreMex.DBForm.List {
	partial class FullTextForm {
		/// <summary>コンポーネント</summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.RadioButton rdoRegex;
		private System.Windows.Forms.RadioButton rdoAmbi;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.RadioButton rdoExclude;
		private System.Windows.Forms.RadioButton rdoAppend;
		private System.Windows.Forms.RadioButton rdoNew;
		private System.Windows.Forms.RadioButton rdoNarrow;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.TextBox txtKeyword;
		private System.Windows.Forms.Button btnOption;
		private System.Windows.Forms.Button btnSearch;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.ComboBox cmbTarget;
		private FullTextOpCtrl ctlOption;

		/// <summary>
		/// 使用中のリソースを解放する
		/// </summary>
		/// <param name="disposing">マネージ リソースを破棄するなら真</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// 画面の構築
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FullTextForm));
			this.rdoRegex = new System.Windows.Forms.RadioButton();
			this.rdoAmbi = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.rdoExclude = new System.Windows.Forms.RadioButton();
			this.rdoAppend = new System.Windows.Forms.RadioButton();
			this.rdoNew = new System.Windows.Forms.RadioButton();
			this.rdoNarrow = new System.Windows.Forms.RadioButton();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.txtKeyword = new System.Windows.Forms.TextBox();
			this.btnOption = new System.Windows.Forms.Button();
			this.btnSearch = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.cmbTarget = new System.Windows.Forms.ComboBox();
			this.ctlOption = new FullTextOpCtrl();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.SuspendLayout();
			// 
			// rdoRegex
			// 
			resources.ApplyResources(this.rdoRegex, "rdoRegex");
			this.rdoRegex.Checked = true;
			this.rdoRegex.Name = "rdoRegex";
			this.rdoRegex.TabStop = true;
			this.rdoRegex.UseVisualStyleBackColor = true;
			this.rdoRegex.Click += new System.EventHandler(this.OnClickWordType);
			// 
			// rdoAmbi
			// 
			resources.ApplyResources(this.rdoAmbi, "rdoAmbi");
			this.rdoAmbi.Name = "rdoAmbi";
			this.rdoAmbi.UseVisualStyleBackColor = true;
			this.rdoAmbi.Click += new System.EventHandler(this.OnClickWordType);
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.rdoRegex);
			this.groupBox1.Controls.Add(this.rdoAmbi);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// groupBox2
			// 
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Controls.Add(this.rdoExclude);
			this.groupBox2.Controls.Add(this.rdoAppend);
			this.groupBox2.Controls.Add(this.rdoNew);
			this.groupBox2.Controls.Add(this.rdoNarrow);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// rdoExclude
			// 
			resources.ApplyResources(this.rdoExclude, "rdoExclude");
			this.rdoExclude.Name = "rdoExclude";
			this.rdoExclude.UseVisualStyleBackColor = true;
			// 
			// rdoAppend
			// 
			resources.ApplyResources(this.rdoAppend, "rdoAppend");
			this.rdoAppend.Name = "rdoAppend";
			this.rdoAppend.UseVisualStyleBackColor = true;
			// 
			// rdoNew
			// 
			resources.ApplyResources(this.rdoNew, "rdoNew");
			this.rdoNew.Checked = true;
			this.rdoNew.Name = "rdoNew";
			this.rdoNew.TabStop = true;
			this.rdoNew.UseVisualStyleBackColor = true;
			// 
			// rdoNarrow
			// 
			resources.ApplyResources(this.rdoNarrow, "rdoNarrow");
			this.rdoNarrow.Name = "rdoNarrow";
			this.rdoNarrow.UseVisualStyleBackColor = true;
			// 
			// groupBox3
			// 
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Controls.Add(this.txtKeyword);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// txtKeyword
			// 
			resources.ApplyResources(this.txtKeyword, "txtKeyword");
			this.txtKeyword.Name = "txtKeyword";
			// 
			// btnOption
			// 
			resources.ApplyResources(this.btnOption, "btnOption");
			this.btnOption.Name = "btnOption";
			this.btnOption.UseVisualStyleBackColor = true;
			this.btnOption.Click += new System.EventHandler(this.btnOption_Click);
			// 
			// btnSearch
			// 
			resources.ApplyResources(this.btnSearch, "btnSearch");
			this.btnSearch.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.UseVisualStyleBackColor = true;
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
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
			resources.ApplyResources(this.cmbTarget, "cmbTarget");
			this.cmbTarget.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbTarget.FormattingEnabled = true;
			this.cmbTarget.Name = "cmbTarget";
			// 
			// ctlOption
			// 
			resources.ApplyResources(this.ctlOption, "ctlOption");
			this.ctlOption.Name = "ctlOption";
			// 
			// FullTextForm
			// 
			this.AcceptButton = this.btnSearch;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.ctlOption);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnSearch);
			this.Controls.Add(this.btnOption);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FullTextForm";
			this.ShowInTaskbar = false;
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
