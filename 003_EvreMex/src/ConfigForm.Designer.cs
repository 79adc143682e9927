namespace EvreMex
{
	partial class ConfigForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigForm));
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.tab = new System.Windows.Forms.TabControl();
			this.tabShortcut = new System.Windows.Forms.TabPage();
			this.lstShortcut = new System.Windows.Forms.ListView();
			this.clmCmd = new System.Windows.Forms.ColumnHeader();
			this.clmKey = new System.Windows.Forms.ColumnHeader();
			this.clmGesture = new System.Windows.Forms.ColumnHeader();
			this.tabDatabase = new System.Windows.Forms.TabPage();
			this.btnExt = new System.Windows.Forms.Button();
			this.grpTempFile = new System.Windows.Forms.GroupBox();
			this.btnTempFile = new System.Windows.Forms.Button();
			this.txtTempPath = new System.Windows.Forms.TextBox();
			this.lblTempPath = new System.Windows.Forms.Label();
			this.grpServer = new System.Windows.Forms.GroupBox();
			this.txtPort = new System.Windows.Forms.MaskedTextBox();
			this.txtHost = new System.Windows.Forms.TextBox();
			this.lblPort = new System.Windows.Forms.Label();
			this.lblHost = new System.Windows.Forms.Label();
			this.tabCard = new System.Windows.Forms.TabPage();
			this.grpFileViewer = new System.Windows.Forms.GroupBox();
			this.chkSingleClick = new System.Windows.Forms.CheckBox();
			this.chkThumbnail = new System.Windows.Forms.CheckBox();
			this.chkFilename = new System.Windows.Forms.CheckBox();
			this.grpCardForm = new System.Windows.Forms.GroupBox();
			this.numSkipCards = new System.Windows.Forms.NumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this.tabEditor = new System.Windows.Forms.TabPage();
			this.chkJSWhiteSpace = new System.Windows.Forms.CheckBox();
			this.chkJSLineSep = new System.Windows.Forms.CheckBox();
			this.chkJSHighlight = new System.Windows.Forms.CheckBox();
			this.chkJSLineNum = new System.Windows.Forms.CheckBox();
			this.chkJSHorzRuler = new System.Windows.Forms.CheckBox();
			this.grpScriptEditor = new System.Windows.Forms.GroupBox();
			this.cmbFontSize = new System.Windows.Forms.ComboBox();
			this.cmbFontName = new System.Windows.Forms.ComboBox();
			this.lblFontSize = new System.Windows.Forms.Label();
			this.lblFontName = new System.Windows.Forms.Label();
			this.tabInfo = new System.Windows.Forms.TabPage();
			this.lblCopyRight = new System.Windows.Forms.Label();
			this.lblVVInfo = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.lblEditorInfo = new System.Windows.Forms.Label();
			this.lblFbInfo = new System.Windows.Forms.Label();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.cmenuShortcut = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.cmDelDefine = new System.Windows.Forms.ToolStripMenuItem();
			this.cmResetDefines = new System.Windows.Forms.ToolStripMenuItem();
			this.tab.SuspendLayout();
			this.tabShortcut.SuspendLayout();
			this.tabDatabase.SuspendLayout();
			this.grpTempFile.SuspendLayout();
			this.grpServer.SuspendLayout();
			this.tabCard.SuspendLayout();
			this.grpFileViewer.SuspendLayout();
			this.grpCardForm.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numSkipCards)).BeginInit();
			this.tabEditor.SuspendLayout();
			this.grpScriptEditor.SuspendLayout();
			this.tabInfo.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.cmenuShortcut.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// tab
			// 
			resources.ApplyResources(this.tab, "tab");
			this.tab.Controls.Add(this.tabShortcut);
			this.tab.Controls.Add(this.tabDatabase);
			this.tab.Controls.Add(this.tabCard);
			this.tab.Controls.Add(this.tabEditor);
			this.tab.Controls.Add(this.tabInfo);
			this.tab.Name = "tab";
			this.tab.SelectedIndex = 0;
			// 
			// tabShortcut
			// 
			resources.ApplyResources(this.tabShortcut, "tabShortcut");
			this.tabShortcut.Controls.Add(this.lstShortcut);
			this.tabShortcut.Name = "tabShortcut";
			this.tabShortcut.UseVisualStyleBackColor = true;
			// 
			// lstShortcut
			// 
			resources.ApplyResources(this.lstShortcut, "lstShortcut");
			this.lstShortcut.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.clmCmd,
			this.clmKey,
			this.clmGesture});
			this.lstShortcut.FullRowSelect = true;
			this.lstShortcut.GridLines = true;
			this.lstShortcut.MultiSelect = false;
			this.lstShortcut.Name = "lstShortcut";
			this.lstShortcut.UseCompatibleStateImageBehavior = false;
			this.lstShortcut.View = System.Windows.Forms.View.Details;
			this.lstShortcut.DoubleClick += new System.EventHandler(this.lstShortcut_DoubleClick);
			this.lstShortcut.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lstShortcut_MouseDown);
			this.lstShortcut.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.lstShortcut_PreviewKeyDown);
			// 
			// clmCmd
			// 
			resources.ApplyResources(this.clmCmd, "clmCmd");
			// 
			// clmKey
			// 
			resources.ApplyResources(this.clmKey, "clmKey");
			// 
			// clmGesture
			// 
			resources.ApplyResources(this.clmGesture, "clmGesture");
			// 
			// tabDatabase
			// 
			resources.ApplyResources(this.tabDatabase, "tabDatabase");
			this.tabDatabase.Controls.Add(this.btnExt);
			this.tabDatabase.Controls.Add(this.grpTempFile);
			this.tabDatabase.Controls.Add(this.grpServer);
			this.tabDatabase.Name = "tabDatabase";
			this.tabDatabase.UseVisualStyleBackColor = true;
			// 
			// btnExt
			// 
			resources.ApplyResources(this.btnExt, "btnExt");
			this.btnExt.Name = "btnExt";
			this.btnExt.UseVisualStyleBackColor = true;
			this.btnExt.Click += new System.EventHandler(this.btnExt_Click);
			// 
			// grpTempFile
			// 
			resources.ApplyResources(this.grpTempFile, "grpTempFile");
			this.grpTempFile.Controls.Add(this.btnTempFile);
			this.grpTempFile.Controls.Add(this.txtTempPath);
			this.grpTempFile.Controls.Add(this.lblTempPath);
			this.grpTempFile.Name = "grpTempFile";
			this.grpTempFile.TabStop = false;
			// 
			// btnTempFile
			// 
			resources.ApplyResources(this.btnTempFile, "btnTempFile");
			this.btnTempFile.Name = "btnTempFile";
			this.btnTempFile.UseVisualStyleBackColor = true;
			this.btnTempFile.Click += new System.EventHandler(this.OnClickTempFile);
			// 
			// txtTempPath
			// 
			resources.ApplyResources(this.txtTempPath, "txtTempPath");
			this.txtTempPath.Name = "txtTempPath";
			// 
			// lblTempPath
			// 
			resources.ApplyResources(this.lblTempPath, "lblTempPath");
			this.lblTempPath.Name = "lblTempPath";
			// 
			// grpServer
			// 
			resources.ApplyResources(this.grpServer, "grpServer");
			this.grpServer.Controls.Add(this.txtPort);
			this.grpServer.Controls.Add(this.txtHost);
			this.grpServer.Controls.Add(this.lblPort);
			this.grpServer.Controls.Add(this.lblHost);
			this.grpServer.Name = "grpServer";
			this.grpServer.TabStop = false;
			// 
			// txtPort
			// 
			resources.ApplyResources(this.txtPort, "txtPort");
			this.txtPort.Name = "txtPort";
			this.txtPort.ValidatingType = typeof(int);
			// 
			// txtHost
			// 
			resources.ApplyResources(this.txtHost, "txtHost");
			this.txtHost.Name = "txtHost";
			// 
			// lblPort
			// 
			resources.ApplyResources(this.lblPort, "lblPort");
			this.lblPort.Name = "lblPort";
			// 
			// lblHost
			// 
			resources.ApplyResources(this.lblHost, "lblHost");
			this.lblHost.Name = "lblHost";
			// 
			// tabCard
			// 
			resources.ApplyResources(this.tabCard, "tabCard");
			this.tabCard.Controls.Add(this.grpFileViewer);
			this.tabCard.Controls.Add(this.grpCardForm);
			this.tabCard.Name = "tabCard";
			this.tabCard.UseVisualStyleBackColor = true;
			// 
			// grpFileViewer
			// 
			resources.ApplyResources(this.grpFileViewer, "grpFileViewer");
			this.grpFileViewer.Controls.Add(this.chkSingleClick);
			this.grpFileViewer.Controls.Add(this.chkThumbnail);
			this.grpFileViewer.Controls.Add(this.chkFilename);
			this.grpFileViewer.Name = "grpFileViewer";
			this.grpFileViewer.TabStop = false;
			// 
			// chkSingleClick
			// 
			resources.ApplyResources(this.chkSingleClick, "chkSingleClick");
			this.chkSingleClick.Name = "chkSingleClick";
			this.chkSingleClick.UseVisualStyleBackColor = true;
			// 
			// chkThumbnail
			// 
			resources.ApplyResources(this.chkThumbnail, "chkThumbnail");
			this.chkThumbnail.Name = "chkThumbnail";
			this.chkThumbnail.UseVisualStyleBackColor = true;
			// 
			// chkFilename
			// 
			resources.ApplyResources(this.chkFilename, "chkFilename");
			this.chkFilename.Name = "chkFilename";
			this.chkFilename.UseVisualStyleBackColor = true;
			// 
			// grpCardForm
			// 
			resources.ApplyResources(this.grpCardForm, "grpCardForm");
			this.grpCardForm.Controls.Add(this.numSkipCards);
			this.grpCardForm.Controls.Add(this.label2);
			this.grpCardForm.Name = "grpCardForm";
			this.grpCardForm.TabStop = false;
			// 
			// numSkipCards
			// 
			resources.ApplyResources(this.numSkipCards, "numSkipCards");
			this.numSkipCards.Name = "numSkipCards";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// tabEditor
			// 
			resources.ApplyResources(this.tabEditor, "tabEditor");
			this.tabEditor.Controls.Add(this.chkJSWhiteSpace);
			this.tabEditor.Controls.Add(this.chkJSLineSep);
			this.tabEditor.Controls.Add(this.chkJSHighlight);
			this.tabEditor.Controls.Add(this.chkJSLineNum);
			this.tabEditor.Controls.Add(this.chkJSHorzRuler);
			this.tabEditor.Controls.Add(this.grpScriptEditor);
			this.tabEditor.Name = "tabEditor";
			this.tabEditor.UseVisualStyleBackColor = true;
			// 
			// chkJSWhiteSpace
			// 
			resources.ApplyResources(this.chkJSWhiteSpace, "chkJSWhiteSpace");
			this.chkJSWhiteSpace.Name = "chkJSWhiteSpace";
			this.chkJSWhiteSpace.UseVisualStyleBackColor = true;
			// 
			// chkJSLineSep
			// 
			resources.ApplyResources(this.chkJSLineSep, "chkJSLineSep");
			this.chkJSLineSep.Name = "chkJSLineSep";
			this.chkJSLineSep.UseVisualStyleBackColor = true;
			// 
			// chkJSHighlight
			// 
			resources.ApplyResources(this.chkJSHighlight, "chkJSHighlight");
			this.chkJSHighlight.Name = "chkJSHighlight";
			this.chkJSHighlight.UseVisualStyleBackColor = true;
			// 
			// chkJSLineNum
			// 
			resources.ApplyResources(this.chkJSLineNum, "chkJSLineNum");
			this.chkJSLineNum.Name = "chkJSLineNum";
			this.chkJSLineNum.UseVisualStyleBackColor = true;
			// 
			// chkJSHorzRuler
			// 
			resources.ApplyResources(this.chkJSHorzRuler, "chkJSHorzRuler");
			this.chkJSHorzRuler.Name = "chkJSHorzRuler";
			this.chkJSHorzRuler.UseVisualStyleBackColor = true;
			// 
			// grpScriptEditor
			// 
			resources.ApplyResources(this.grpScriptEditor, "grpScriptEditor");
			this.grpScriptEditor.Controls.Add(this.cmbFontSize);
			this.grpScriptEditor.Controls.Add(this.cmbFontName);
			this.grpScriptEditor.Controls.Add(this.lblFontSize);
			this.grpScriptEditor.Controls.Add(this.lblFontName);
			this.grpScriptEditor.Name = "grpScriptEditor";
			this.grpScriptEditor.TabStop = false;
			// 
			// cmbFontSize
			// 
			resources.ApplyResources(this.cmbFontSize, "cmbFontSize");
			this.cmbFontSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbFontSize.FormattingEnabled = true;
			this.cmbFontSize.Name = "cmbFontSize";
			// 
			// cmbFontName
			// 
			resources.ApplyResources(this.cmbFontName, "cmbFontName");
			this.cmbFontName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbFontName.FormattingEnabled = true;
			this.cmbFontName.Name = "cmbFontName";
			// 
			// lblFontSize
			// 
			resources.ApplyResources(this.lblFontSize, "lblFontSize");
			this.lblFontSize.Name = "lblFontSize";
			// 
			// lblFontName
			// 
			resources.ApplyResources(this.lblFontName, "lblFontName");
			this.lblFontName.Name = "lblFontName";
			// 
			// tabInfo
			// 
			resources.ApplyResources(this.tabInfo, "tabInfo");
			this.tabInfo.Controls.Add(this.lblCopyRight);
			this.tabInfo.Controls.Add(this.lblVVInfo);
			this.tabInfo.Controls.Add(this.label3);
			this.tabInfo.Controls.Add(this.lblEditorInfo);
			this.tabInfo.Controls.Add(this.lblFbInfo);
			this.tabInfo.Controls.Add(this.pictureBox3);
			this.tabInfo.Controls.Add(this.pictureBox2);
			this.tabInfo.Controls.Add(this.pictureBox1);
			this.tabInfo.Name = "tabInfo";
			this.tabInfo.UseVisualStyleBackColor = true;
			// 
			// lblCopyRight
			// 
			resources.ApplyResources(this.lblCopyRight, "lblCopyRight");
			this.lblCopyRight.Name = "lblCopyRight";
			// 
			// lblVVInfo
			// 
			resources.ApplyResources(this.lblVVInfo, "lblVVInfo");
			this.lblVVInfo.Name = "lblVVInfo";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// lblEditorInfo
			// 
			resources.ApplyResources(this.lblEditorInfo, "lblEditorInfo");
			this.lblEditorInfo.Name = "lblEditorInfo";
			// 
			// lblFbInfo
			// 
			resources.ApplyResources(this.lblFbInfo, "lblFbInfo");
			this.lblFbInfo.Name = "lblFbInfo";
			// 
			// pictureBox3
			// 
			resources.ApplyResources(this.pictureBox3, "pictureBox3");
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.TabStop = false;
			// 
			// pictureBox2
			// 
			resources.ApplyResources(this.pictureBox2, "pictureBox2");
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.TabStop = false;
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label1.Name = "label1";
			// 
			// cmenuShortcut
			// 
			resources.ApplyResources(this.cmenuShortcut, "cmenuShortcut");
			this.cmenuShortcut.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.cmDelDefine,
			this.cmResetDefines});
			this.cmenuShortcut.Name = "cmenuShortcut";
			// 
			// cmDelDefine
			// 
			resources.ApplyResources(this.cmDelDefine, "cmDelDefine");
			this.cmDelDefine.Name = "cmDelDefine";
			this.cmDelDefine.Click += new System.EventHandler(this.cmDelDefine_Click);
			// 
			// cmResetDefines
			// 
			resources.ApplyResources(this.cmResetDefines, "cmResetDefines");
			this.cmResetDefines.Name = "cmResetDefines";
			this.cmResetDefines.Click += new System.EventHandler(this.cmResetDefine_Click);
			// 
			// ConfigForm
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.tab);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "ConfigForm";
			this.ShowInTaskbar = false;
			this.tab.ResumeLayout(false);
			this.tabShortcut.ResumeLayout(false);
			this.tabDatabase.ResumeLayout(false);
			this.grpTempFile.ResumeLayout(false);
			this.grpTempFile.PerformLayout();
			this.grpServer.ResumeLayout(false);
			this.grpServer.PerformLayout();
			this.tabCard.ResumeLayout(false);
			this.grpFileViewer.ResumeLayout(false);
			this.grpCardForm.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numSkipCards)).EndInit();
			this.tabEditor.ResumeLayout(false);
			this.grpScriptEditor.ResumeLayout(false);
			this.tabInfo.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.cmenuShortcut.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TabControl tab;
		private System.Windows.Forms.TabPage tabShortcut;
		private System.Windows.Forms.ListView lstShortcut;
		private System.Windows.Forms.ColumnHeader clmCmd;
		private System.Windows.Forms.ColumnHeader clmKey;
		private System.Windows.Forms.ColumnHeader clmGesture;
		private System.Windows.Forms.TabPage tabDatabase;
		private System.Windows.Forms.GroupBox grpServer;
		private System.Windows.Forms.MaskedTextBox txtPort;
		private System.Windows.Forms.TextBox txtHost;
		private System.Windows.Forms.Label lblPort;
		private System.Windows.Forms.Label lblHost;
		private System.Windows.Forms.TabPage tabCard;
		private System.Windows.Forms.TabPage tabEditor;
		private System.Windows.Forms.GroupBox grpTempFile;
		private System.Windows.Forms.TextBox txtTempPath;
		private System.Windows.Forms.Label lblTempPath;
		private System.Windows.Forms.GroupBox grpCardForm;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnTempFile;
		private System.Windows.Forms.GroupBox grpFileViewer;
		private System.Windows.Forms.CheckBox chkThumbnail;
		private System.Windows.Forms.CheckBox chkFilename;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NumericUpDown numSkipCards;
		private System.Windows.Forms.ContextMenuStrip cmenuShortcut;
		private System.Windows.Forms.ToolStripMenuItem cmDelDefine;
		private System.Windows.Forms.ToolStripMenuItem cmResetDefines;
		private System.Windows.Forms.TabPage tabInfo;
		private System.Windows.Forms.GroupBox grpScriptEditor;
		private System.Windows.Forms.ComboBox cmbFontSize;
		private System.Windows.Forms.ComboBox cmbFontName;
		private System.Windows.Forms.Label lblFontSize;
		private System.Windows.Forms.Label lblFontName;
		private System.Windows.Forms.CheckBox chkSingleClick;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label lblFbInfo;
		private System.Windows.Forms.Label lblEditorInfo;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label lblVVInfo;
		private System.Windows.Forms.PictureBox pictureBox3;
		private System.Windows.Forms.CheckBox chkJSLineSep;
		private System.Windows.Forms.CheckBox chkJSHighlight;
		private System.Windows.Forms.CheckBox chkJSLineNum;
		private System.Windows.Forms.CheckBox chkJSHorzRuler;
		private System.Windows.Forms.CheckBox chkJSWhiteSpace;
		private System.Windows.Forms.Button btnExt;
		private System.Windows.Forms.Label lblCopyRight;
	}
}
