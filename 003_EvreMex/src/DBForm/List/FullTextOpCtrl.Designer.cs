namespace EvreMex.DBForm.List {
	partial class FullTextOpCtrl {
		/// <summary>コンポーネント</summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.TabControl tabAmbi;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.CheckBox chkKansuzi;
		private System.Windows.Forms.CheckBox chkIEAYA;
		private System.Windows.Forms.CheckBox chkDodan;
		private System.Windows.Forms.CheckBox chkSaTa;
		private System.Windows.Forms.CheckBox chkHuVu;
		private System.Windows.Forms.CheckBox chkKana;
		private System.Windows.Forms.CheckBox chkKigo;
		private System.Windows.Forms.CheckBox chkHantai;
		private System.Windows.Forms.CheckBox chkSokuon;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.TextBox txtAmbi;
		private System.Windows.Forms.GroupBox grpRegex;
		private System.Windows.Forms.CheckBox chkReturn;
		private System.Windows.Forms.CheckBox chkParagraph;
		private System.Windows.Forms.CheckBox chkIgnoreCase;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FullTextOpCtrl));
			this.tabAmbi = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.chkKansuzi = new System.Windows.Forms.CheckBox();
			this.chkIEAYA = new System.Windows.Forms.CheckBox();
			this.chkDodan = new System.Windows.Forms.CheckBox();
			this.chkSaTa = new System.Windows.Forms.CheckBox();
			this.chkHuVu = new System.Windows.Forms.CheckBox();
			this.chkKana = new System.Windows.Forms.CheckBox();
			this.chkKigo = new System.Windows.Forms.CheckBox();
			this.chkHantai = new System.Windows.Forms.CheckBox();
			this.chkSokuon = new System.Windows.Forms.CheckBox();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.txtAmbi = new System.Windows.Forms.TextBox();
			this.grpRegex = new System.Windows.Forms.GroupBox();
			this.chkReturn = new System.Windows.Forms.CheckBox();
			this.chkParagraph = new System.Windows.Forms.CheckBox();
			this.chkIgnoreCase = new System.Windows.Forms.CheckBox();
			this.tabAmbi.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.grpRegex.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabAmbi
			// 
			resources.ApplyResources(this.tabAmbi, "tabAmbi");
			this.tabAmbi.Controls.Add(this.tabPage1);
			this.tabAmbi.Controls.Add(this.tabPage2);
			this.tabAmbi.Name = "tabAmbi";
			this.tabAmbi.SelectedIndex = 0;
			// 
			// tabPage1
			// 
			resources.ApplyResources(this.tabPage1, "tabPage1");
			this.tabPage1.Controls.Add(this.chkKansuzi);
			this.tabPage1.Controls.Add(this.chkIEAYA);
			this.tabPage1.Controls.Add(this.chkDodan);
			this.tabPage1.Controls.Add(this.chkSaTa);
			this.tabPage1.Controls.Add(this.chkHuVu);
			this.tabPage1.Controls.Add(this.chkKana);
			this.tabPage1.Controls.Add(this.chkKigo);
			this.tabPage1.Controls.Add(this.chkHantai);
			this.tabPage1.Controls.Add(this.chkSokuon);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// chkKansuzi
			// 
			resources.ApplyResources(this.chkKansuzi, "chkKansuzi");
			this.chkKansuzi.Checked = true;
			this.chkKansuzi.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkKansuzi.Name = "chkKansuzi";
			this.chkKansuzi.UseVisualStyleBackColor = true;
			// 
			// chkIEAYA
			// 
			resources.ApplyResources(this.chkIEAYA, "chkIEAYA");
			this.chkIEAYA.Checked = true;
			this.chkIEAYA.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkIEAYA.Name = "chkIEAYA";
			this.chkIEAYA.UseVisualStyleBackColor = true;
			// 
			// chkDodan
			// 
			resources.ApplyResources(this.chkDodan, "chkDodan");
			this.chkDodan.Checked = true;
			this.chkDodan.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkDodan.Name = "chkDodan";
			this.chkDodan.UseVisualStyleBackColor = true;
			// 
			// chkSaTa
			// 
			resources.ApplyResources(this.chkSaTa, "chkSaTa");
			this.chkSaTa.Checked = true;
			this.chkSaTa.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkSaTa.Name = "chkSaTa";
			this.chkSaTa.UseVisualStyleBackColor = true;
			// 
			// chkHuVu
			// 
			resources.ApplyResources(this.chkHuVu, "chkHuVu");
			this.chkHuVu.Checked = true;
			this.chkHuVu.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkHuVu.Name = "chkHuVu";
			this.chkHuVu.UseVisualStyleBackColor = true;
			// 
			// chkKana
			// 
			resources.ApplyResources(this.chkKana, "chkKana");
			this.chkKana.Checked = true;
			this.chkKana.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkKana.Name = "chkKana";
			this.chkKana.UseVisualStyleBackColor = true;
			// 
			// chkKigo
			// 
			resources.ApplyResources(this.chkKigo, "chkKigo");
			this.chkKigo.Checked = true;
			this.chkKigo.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkKigo.Name = "chkKigo";
			this.chkKigo.UseVisualStyleBackColor = true;
			// 
			// chkHantai
			// 
			resources.ApplyResources(this.chkHantai, "chkHantai");
			this.chkHantai.Checked = true;
			this.chkHantai.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkHantai.Name = "chkHantai";
			this.chkHantai.UseVisualStyleBackColor = true;
			// 
			// chkSokuon
			// 
			resources.ApplyResources(this.chkSokuon, "chkSokuon");
			this.chkSokuon.Checked = true;
			this.chkSokuon.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkSokuon.Name = "chkSokuon";
			this.chkSokuon.UseVisualStyleBackColor = true;
			// 
			// tabPage2
			// 
			resources.ApplyResources(this.tabPage2, "tabPage2");
			this.tabPage2.Controls.Add(this.txtAmbi);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// txtAmbi
			// 
			this.txtAmbi.AcceptsReturn = true;
			resources.ApplyResources(this.txtAmbi, "txtAmbi");
			this.txtAmbi.Name = "txtAmbi";
			// 
			// grpRegex
			// 
			resources.ApplyResources(this.grpRegex, "grpRegex");
			this.grpRegex.Controls.Add(this.chkReturn);
			this.grpRegex.Controls.Add(this.chkParagraph);
			this.grpRegex.Controls.Add(this.chkIgnoreCase);
			this.grpRegex.Name = "grpRegex";
			this.grpRegex.TabStop = false;
			// 
			// chkReturn
			// 
			resources.ApplyResources(this.chkReturn, "chkReturn");
			this.chkReturn.Name = "chkReturn";
			this.chkReturn.UseVisualStyleBackColor = true;
			// 
			// chkParagraph
			// 
			resources.ApplyResources(this.chkParagraph, "chkParagraph");
			this.chkParagraph.Name = "chkParagraph";
			this.chkParagraph.UseVisualStyleBackColor = true;
			// 
			// chkIgnoreCase
			// 
			resources.ApplyResources(this.chkIgnoreCase, "chkIgnoreCase");
			this.chkIgnoreCase.Name = "chkIgnoreCase";
			this.chkIgnoreCase.UseVisualStyleBackColor = true;
			// 
			// FullTextOpCtrl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabAmbi);
			this.Controls.Add(this.grpRegex);
			this.Name = "FullTextOpCtrl";
			this.tabAmbi.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.tabPage2.PerformLayout();
			this.grpRegex.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
