namespace EvreMex.DBForm
{
    using EvreMex.Plugin;
    using System.Drawing;

    /// <summary>
    /// 保存時のチェックボックス
    /// </summary>
    public class ChangeInfoForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// フォームの結果
        /// </summary>
        public ChangeFormResult Result
        {
            get { return result; }
        }
        private ChangeFormResult result = ChangeFormResult.Cancel;
    
    
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="message"></param>
        public ChangeInfoForm(string message)
        {
            // Required for Windows Form Designer support
            InitializeComponent();
            pctInfo.Image = SystemIcons.Information.ToBitmap();
            this.Text = EvreMex.Plugin.Properties.Resources.str_Confirm;
            this.lbMessage.Text = message;
        }
        /// <summary>
        /// 強制的に修正確認画面を出す
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static ChangeFormResult ShowDialog(System.Windows.Forms.IWin32Window owner, string message)
        {
            ChangeInfoForm cif = new ChangeInfoForm(message);
            cif.ShowDialog(owner);
            return cif.Result;
        }

        private void btCancel_Click(object sender, System.EventArgs e)
        {
            result = ChangeFormResult.Cancel;
            Close();
        }
        private void btNo_Click(object sender, System.EventArgs e)
        {
            result = ChangeFormResult.No;
            Close();
        }
        private void btAll_Click(object sender, System.EventArgs e)
        {
            result = ChangeFormResult.All;
            Close();
        }
        private void btYes_Click(object sender, System.EventArgs e)
        {
            result = ChangeFormResult.Yes;
            Close();
        }

        /// <summary>
        /// 後始末
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.PictureBox pctInfo;
        private System.Windows.Forms.Label lbMessage;
        private System.Windows.Forms.Button btYes;
        private System.Windows.Forms.Button btAll;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button btNo;
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeInfoForm));
            this.pctInfo = new System.Windows.Forms.PictureBox();
            this.lbMessage = new System.Windows.Forms.Label();
            this.btYes = new System.Windows.Forms.Button();
            this.btAll = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.btNo = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pctInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // pctInfo
            // 
            resources.ApplyResources(this.pctInfo, "pctInfo");
            this.pctInfo.Name = "pctInfo";
            this.pctInfo.TabStop = false;
            // 
            // lbMessage
            // 
            resources.ApplyResources(this.lbMessage, "lbMessage");
            this.lbMessage.Name = "lbMessage";
            // 
            // btYes
            // 
            resources.ApplyResources(this.btYes, "btYes");
            this.btYes.Name = "btYes";
            this.btYes.UseVisualStyleBackColor = true;
            this.btYes.Click += new System.EventHandler(this.btYes_Click);
            // 
            // btAll
            // 
            resources.ApplyResources(this.btAll, "btAll");
            this.btAll.Name = "btAll";
            this.btAll.UseVisualStyleBackColor = true;
            this.btAll.Click += new System.EventHandler(this.btAll_Click);
            // 
            // btCancel
            // 
            resources.ApplyResources(this.btCancel, "btCancel");
            this.btCancel.Name = "btCancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // btNo
            // 
            resources.ApplyResources(this.btNo, "btNo");
            this.btNo.Name = "btNo";
            this.btNo.UseVisualStyleBackColor = true;
            this.btNo.Click += new System.EventHandler(this.btNo_Click);
            // 
            // ChangeInfoForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btAll);
            this.Controls.Add(this.btNo);
            this.Controls.Add(this.btYes);
            this.Controls.Add(this.lbMessage);
            this.Controls.Add(this.pctInfo);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangeInfoForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.pctInfo)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
    
}
