namespace EvreMex.DBForm.List
{
	partial class SearchForm
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button btnNewDefine;
		private System.Windows.Forms.Button btnDelDefine;
		private System.Windows.Forms.Button btnSearch;
		private System.Windows.Forms.Panel panel;
		private System.Windows.Forms.FlowLayoutPanel pnlsearch;
		private System.Windows.Forms.Button btnUp;
		private System.Windows.Forms.Button btnDown;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOpen;
		private System.Windows.Forms.Button btnSave;

		/// <summary>
		/// Disposes resources used by the form.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchForm));
			this.btnNewDefine = new System.Windows.Forms.Button();
			this.btnDelDefine = new System.Windows.Forms.Button();
			this.btnSearch = new System.Windows.Forms.Button();
			this.panel = new System.Windows.Forms.Panel();
			this.pnlsearch = new System.Windows.Forms.FlowLayoutPanel();
			this.btnUp = new System.Windows.Forms.Button();
			this.btnDown = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOpen = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.panel.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnNewDefine
			// 
			resources.ApplyResources(this.btnNewDefine, "btnNewDefine");
			this.btnNewDefine.Image = global::EvreMex.DBForm.Properties.Resources.img_Plus;
			this.btnNewDefine.Name = "btnNewDefine";
			this.btnNewDefine.UseVisualStyleBackColor = true;
			this.btnNewDefine.Click += new System.EventHandler(this.btnNewDefine_Click);
			// 
			// btnDelDefine
			// 
			resources.ApplyResources(this.btnDelDefine, "btnDelDefine");
			this.btnDelDefine.Image = global::EvreMex.DBForm.Properties.Resources.img_Minus;
			this.btnDelDefine.Name = "btnDelDefine";
			this.btnDelDefine.UseVisualStyleBackColor = true;
			this.btnDelDefine.Click += new System.EventHandler(this.btnDelDefine_Click);
			// 
			// btnSearch
			// 
			resources.ApplyResources(this.btnSearch, "btnSearch");
			this.btnSearch.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.UseVisualStyleBackColor = true;
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			// 
			// panel
			// 
			resources.ApplyResources(this.panel, "panel");
			this.panel.BackColor = System.Drawing.SystemColors.Control;
			this.panel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel.Controls.Add(this.pnlsearch);
			this.panel.Name = "panel";
			// 
			// pnlsearch
			// 
			this.pnlsearch.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.pnlsearch, "pnlsearch");
			this.pnlsearch.Name = "pnlsearch";
			this.pnlsearch.Resize += new System.EventHandler(this.OnResizeDefPanel);
			// 
			// btnUp
			// 
			resources.ApplyResources(this.btnUp, "btnUp");
			this.btnUp.Image = global::EvreMex.DBForm.Properties.Resources.img_Up;
			this.btnUp.Name = "btnUp";
			this.btnUp.UseVisualStyleBackColor = true;
			this.btnUp.Click += new System.EventHandler(this.btnUpDefine_Click);
			// 
			// btnDown
			// 
			resources.ApplyResources(this.btnDown, "btnDown");
			this.btnDown.Image = global::EvreMex.DBForm.Properties.Resources.img_Down;
			this.btnDown.Name = "btnDown";
			this.btnDown.UseVisualStyleBackColor = true;
			this.btnDown.Click += new System.EventHandler(this.btnDownDefine_Click);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOpen
			// 
			resources.ApplyResources(this.btnOpen, "btnOpen");
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.UseVisualStyleBackColor = true;
			this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
			// 
			// btnSave
			// 
			resources.ApplyResources(this.btnSave, "btnSave");
			this.btnSave.Name = "btnSave";
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// SearchForm
			// 
			this.AcceptButton = this.btnSearch;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.panel);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnSearch);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.btnOpen);
			this.Controls.Add(this.btnDown);
			this.Controls.Add(this.btnUp);
			this.Controls.Add(this.btnDelDefine);
			this.Controls.Add(this.btnNewDefine);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "SearchForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.panel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
