/*
 * Shows a modal text-entry dialog with a message, an information icon and OK/Cancel buttons, and
 * returns the typed text. Each static ShowInputBox overload builds a fresh form, may adjust its
 * text box, then hands it to GetText, which shows it modally over the parent and maps Cancel to an
 * empty string. The buttons carry DialogResult values and are set as AcceptButton and
 * CancelButton, so Enter and Escape close the dialog without click handlers.
 */
using System;
using System.Drawing;
using System.Media;
using System.Windows.Forms;

namespace EvreMex.Component
{
    /// <summary>
    /// ダイアログボックスクラス
    /// </summary>
    public class InputBox : System.Windows.Forms.Form
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.PictureBox pctInfo;
        private System.Windows.Forms.TextBox txtInput;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label2;

        /// <summary>
        /// A null or empty title falls back to a localized default; the button captions set by the
        /// designer are replaced with resource strings after InitializeComponent.
        /// </summary>
        public InputBox(string title, string message)
		{
			// Windows フォーム デザイナ サポートに必要です。
			InitializeComponent();

            // コントロールの初期化
            if (string.IsNullOrEmpty(title)) this.Text = Tool.Properties.LocalRes.str_InputText;
            else this.Text = title;
            lblMessage.Text = message;
            pctInfo.Image = SystemIcons.Information.ToBitmap();

            // テキストの初期化
            this.btnOK.Text = Plugin.Properties.Resources.str_OK;
            this.btnCancel.Text = Plugin.Properties.Resources.str_Cancel;
		}

        protected override void OnLoad(EventArgs e)
        {
            SystemSounds.Question.Play();
            base.OnLoad(e);
        }

        public string InputText
        {
            get { return txtInput.Text; }
            set { txtInput.Text = value; }
        }

		private static string GetText(Control parent, InputBox inputbox)
		{
			DialogResult res = inputbox.ShowDialog(parent);
			// Cancel, which also covers Escape and closing the window, gives an empty string, so
			// callers cannot tell a cancel from an empty entry.
			if (res == DialogResult.Cancel) return string.Empty;
			return inputbox.InputText;
		}

		public static string ShowInputBox(Control parent, string title, string message)
		{
			InputBox inputbox = new InputBox(title, message);
			return GetText(parent, inputbox);
		}

		public static string ShowInputBox(Control parent, string title, string message, int textlimit)
		{
			InputBox inputbox = new InputBox(title, message);
			// MaxLength limits what the user can type; zero means no set limit in Windows Forms.
			inputbox.txtInput.MaxLength = textlimit;
			return GetText(parent, inputbox);
		}

		public static string ShowInputBox(Control parent, string title, string message, bool password)
		{
			InputBox inputbox = new InputBox(title, message);
			inputbox.txtInput.PasswordChar = '*';
            return GetText(parent, inputbox);
		}

        /// <summary>
        /// 使い終わったリソースをクリーンアップします。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		#region Windows フォーム デザイナで生成されたコード

        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.pctInfo = new System.Windows.Forms.PictureBox();
            this.txtInput = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pctInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(60, 10);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(210, 50);
            this.lblMessage.TabIndex = 0;
            // 
            // pctInfo
            // 
            this.pctInfo.Location = new System.Drawing.Point(10, 10);
            this.pctInfo.Name = "pctInfo";
            this.pctInfo.Size = new System.Drawing.Size(40, 50);
            this.pctInfo.TabIndex = 1;
            this.pctInfo.TabStop = false;
            // 
            // txtInput
            // 
            this.txtInput.Location = new System.Drawing.Point(10, 70);
            this.txtInput.Name = "txtInput";
            this.txtInput.Size = new System.Drawing.Size(260, 19);
            this.txtInput.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(100, 110);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 20);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(190, 110);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 20);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.Location = new System.Drawing.Point(10, 100);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(260, 2);
            this.label2.TabIndex = 2;
            // 
            // InputBox
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(281, 141);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtInput);
            this.Controls.Add(this.pctInfo);
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "InputBox";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.pctInfo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
		#endregion
	}
}
