namespace Grep
{
	partial class MainForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Comboboxes
		/// </summary>
		private System.Windows.Forms.ComboBox cmbTarget;

        private System.Windows.Forms.TextBox txtKeyword;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.TextBox txtFolder;
        private System.Windows.Forms.Button btnFolder;
        private System.Windows.Forms.CheckBox chkSubFolder;
        private System.ComponentModel.BackgroundWorker w;
        private System.Windows.Forms.ComboBox cmbAttribute;
        private System.Windows.Forms.TextBox txtItem;
        private System.Windows.Forms.ProgressBar pgb;
        private System.Windows.Forms.ImageList treeimages;
        private System.Windows.Forms.SplitContainer split;
        private System.Windows.Forms.TreeView tree;
        private System.Windows.Forms.RichTextBox txtPreview;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.split = new System.Windows.Forms.SplitContainer();
            this.tree = new System.Windows.Forms.TreeView();
            this.treeimages = new System.Windows.Forms.ImageList(this.components);
            this.txtPreview = new System.Windows.Forms.RichTextBox();
            this.cmbTarget = new System.Windows.Forms.ComboBox();
            this.txtKeyword = new System.Windows.Forms.TextBox();
            this.btnSearch = new System.Windows.Forms.Button();
            this.txtFolder = new System.Windows.Forms.TextBox();
            this.btnFolder = new System.Windows.Forms.Button();
            this.chkSubFolder = new System.Windows.Forms.CheckBox();
            this.w = new System.ComponentModel.BackgroundWorker();
            this.cmbAttribute = new System.Windows.Forms.ComboBox();
            this.txtItem = new System.Windows.Forms.TextBox();
            this.pgb = new System.Windows.Forms.ProgressBar();
            this.split.Panel1.SuspendLayout();
            this.split.Panel2.SuspendLayout();
            this.split.SuspendLayout();
            this.SuspendLayout();
            // 
            // split
            // 
            resources.ApplyResources(this.split, "split");
            this.split.Name = "split";
            // 
            // split.Panel1
            // 
            this.split.Panel1.Controls.Add(this.tree);
            // 
            // split.Panel2
            // 
            this.split.Panel2.Controls.Add(this.txtPreview);
            this.split.Panel2.Paint += new System.Windows.Forms.PaintEventHandler(this.split_Panel2_Paint);
            this.split.Panel2.Resize += new System.EventHandler(this.split_Panel2_Resize);
            // 
            // tree
            // 
            resources.ApplyResources(this.tree, "tree");
            this.tree.ImageList = this.treeimages;
            this.tree.Name = "tree";
            this.tree.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.tree_BeforeExpand);
            this.tree.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.tree_BeforeCollapse);
            this.tree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tree_AfterSelect);
            this.tree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tree_MouseDown);
            // 
            // treeimages
            // 
            this.treeimages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(this.treeimages, "treeimages");
            this.treeimages.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // txtPreview
            // 
            this.txtPreview.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.txtPreview, "txtPreview");
            this.txtPreview.Name = "txtPreview";
            // 
            // cmbTarget
            // 
            this.cmbTarget.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTarget.FormattingEnabled = true;
            resources.ApplyResources(this.cmbTarget, "cmbTarget");
            this.cmbTarget.Name = "cmbTarget";
            this.cmbTarget.SelectedIndexChanged += new System.EventHandler(this.cmbTarget_SelectedIndexChanged);
            // 
            // txtKeyword
            // 
            resources.ApplyResources(this.txtKeyword, "txtKeyword");
            this.txtKeyword.Name = "txtKeyword";
            // 
            // btnSearch
            // 
            resources.ApplyResources(this.btnSearch, "btnSearch");
            this.btnSearch.Image = global::Grep.Properties.Resources.img_find;
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // txtFolder
            // 
            resources.ApplyResources(this.txtFolder, "txtFolder");
            this.txtFolder.Name = "txtFolder";
            // 
            // btnFolder
            // 
            resources.ApplyResources(this.btnFolder, "btnFolder");
            this.btnFolder.Image = global::Grep.Properties.Resources.img_folder;
            this.btnFolder.Name = "btnFolder";
            this.btnFolder.UseVisualStyleBackColor = true;
            this.btnFolder.Click += new System.EventHandler(this.btnFolder_Click);
            // 
            // chkSubFolder
            // 
            resources.ApplyResources(this.chkSubFolder, "chkSubFolder");
            this.chkSubFolder.Name = "chkSubFolder";
            this.chkSubFolder.UseVisualStyleBackColor = true;
            // 
            // w
            // 
            this.w.DoWork += new System.ComponentModel.DoWorkEventHandler(this.w_DoWork);
            // 
            // cmbAttribute
            // 
            resources.ApplyResources(this.cmbAttribute, "cmbAttribute");
            this.cmbAttribute.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAttribute.FormattingEnabled = true;
            this.cmbAttribute.Name = "cmbAttribute";
            // 
            // txtItem
            // 
            resources.ApplyResources(this.txtItem, "txtItem");
            this.txtItem.Name = "txtItem";
            // 
            // pgb
            // 
            resources.ApplyResources(this.pgb, "pgb");
            this.pgb.Name = "pgb";
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.split);
            this.Controls.Add(this.pgb);
            this.Controls.Add(this.txtItem);
            this.Controls.Add(this.cmbAttribute);
            this.Controls.Add(this.chkSubFolder);
            this.Controls.Add(this.btnFolder);
            this.Controls.Add(this.txtFolder);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.txtKeyword);
            this.Controls.Add(this.cmbTarget);
            this.Name = "MainForm";
            this.split.Panel1.ResumeLayout(false);
            this.split.Panel2.ResumeLayout(false);
            this.split.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

	}
}
