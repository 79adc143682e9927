namespace EvreMex
{
  partial class ChangeDefLogForm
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeDefLogForm));
      this.txtLog = new System.Windows.Forms.TextBox();
      this.btnOK = new System.Windows.Forms.Button();
      this.lblLog = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // txtLog
      // 
      resources.ApplyResources(this.txtLog, "txtLog");
      this.txtLog.Name = "txtLog";
      // 
      // btnOK
      // 
      resources.ApplyResources(this.btnOK, "btnOK");
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOK.Name = "btnOK";
      this.btnOK.UseVisualStyleBackColor = true;
      // 
      // lblLog
      // 
      resources.ApplyResources(this.lblLog, "lblLog");
      this.lblLog.Name = "lblLog";
      // 
      // ChangeDefLogForm
      // 
      this.AcceptButton = this.btnOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ControlBox = false;
      this.Controls.Add(this.lblLog);
      this.Controls.Add(this.btnOK);
      this.Controls.Add(this.txtLog);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ChangeDefLogForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.TextBox txtLog;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.Label lblLog;
  }
}
