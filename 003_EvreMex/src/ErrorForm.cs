/*
 * A fixed-size error dialog with a message label and a public text box for log text, which callers
 * fill after construction. All text, sizes and positions come from the form's resources, applied
 * in InitializeComponent.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EvreMex
{
    /// <summary>
    /// エラーダイアログ
    /// <para>エラーの内容をユーザーに表示する。</para>
    /// </summary>
    public class ErrorForm : Form
    {
        #region Fields (1) 

        private IContainer components;

        private System.Windows.Forms.Label lblMessage;

        /// <summary>
        /// ログ格納のテキストボックス
        /// </summary>
        public System.Windows.Forms.TextBox txtLog;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ErrorForm()
        {
            this.InitializeComponent();
        }

        #endregion Constructors 

        #region Methods (2) 

        /// <summary>
        /// リソースの使用を終了
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Applies resources to each control by its name, and to the form itself under "$this",
        /// then adds the text box before the label; layout is suspended so these changes lay out
        /// once at the end.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ErrorForm));
            this.lblMessage = new System.Windows.Forms.Label();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            resources.ApplyResources(this.lblMessage, "lblMessage");
            this.lblMessage.Name = "lblMessage";
            // 
            // txtLog
            // 
            resources.ApplyResources(this.txtLog, "txtLog");
            this.txtLog.Name = "txtLog";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtLog);
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ErrorForm";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Methods 
    }
}
