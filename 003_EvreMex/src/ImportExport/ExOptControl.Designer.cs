namespace EvreMex.ImportExport
{
    partial class ExOptControl
    {
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExOptControl));
            this.chkFiles = new System.Windows.Forms.CheckBox();
            this.chkInList = new System.Windows.Forms.CheckBox();
            this.lblMsg = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // chkFiles
            // 
            resources.ApplyResources(this.chkFiles, "chkFiles");
            this.chkFiles.Name = "chkFiles";
            this.chkFiles.UseVisualStyleBackColor = true;
            // 
            // chkInList
            // 
            resources.ApplyResources(this.chkInList, "chkInList");
            this.chkInList.Name = "chkInList";
            this.chkInList.UseVisualStyleBackColor = true;
            // 
            // lblMsg
            // 
            resources.ApplyResources(this.lblMsg, "lblMsg");
            this.lblMsg.Name = "lblMsg";
            // 
            // ExOptControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblMsg);
            this.Controls.Add(this.chkInList);
            this.Controls.Add(this.chkFiles);
            this.Name = "ExOptControl";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.CheckBox chkFiles;
        private System.Windows.Forms.CheckBox chkInList;
        private System.Windows.Forms.Label lblMsg;

    }
}
