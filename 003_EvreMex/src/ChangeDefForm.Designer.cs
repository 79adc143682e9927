namespace EvreMex
{
  partial class ChangeDefForm
  {
    /// <summary>
    /// 必要なデザイナー変数です。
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

    #region Windows フォーム デザイナーで生成されたコード

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeDefForm));
      this.panel = new System.Windows.Forms.Panel();
      this.panelc = new System.Windows.Forms.Panel();
      this.btnOK = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.lblexplain = new System.Windows.Forms.Label();
      this.pctInfo = new System.Windows.Forms.PictureBox();
      this.lblMessage = new System.Windows.Forms.Label();
      this.panel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pctInfo)).BeginInit();
      this.SuspendLayout();
      // 
      // panel
      // 
      resources.ApplyResources(this.panel, "panel");
      this.panel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.panel.Controls.Add(this.panelc);
      this.panel.Name = "panel";
      // 
      // panelc
      // 
      resources.ApplyResources(this.panelc, "panelc");
      this.panelc.Name = "panelc";
      // 
      // btnOK
      // 
      resources.ApplyResources(this.btnOK, "btnOK");
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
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
      // lblexplain
      // 
      resources.ApplyResources(this.lblexplain, "lblexplain");
      this.lblexplain.Name = "lblexplain";
      // 
      // pctInfo
      // 
      resources.ApplyResources(this.pctInfo, "pctInfo");
      this.pctInfo.Name = "pctInfo";
      this.pctInfo.TabStop = false;
      // 
      // lblMessage
      // 
      resources.ApplyResources(this.lblMessage, "lblMessage");
      this.lblMessage.Name = "lblMessage";
      // 
      // ChangeDefForm
      // 
      this.AcceptButton = this.btnOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.Controls.Add(this.lblMessage);
      this.Controls.Add(this.pctInfo);
      this.Controls.Add(this.lblexplain);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOK);
      this.Controls.Add(this.panel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ChangeDefForm";
      this.ShowInTaskbar = false;
      this.panel.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pctInfo)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.Panel panel;
    private System.Windows.Forms.Panel panelc;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Label lblexplain;
    private System.Windows.Forms.PictureBox pctInfo;
    private System.Windows.Forms.Label lblMessage;
  }
}
