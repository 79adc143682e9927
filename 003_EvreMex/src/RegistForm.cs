/*
 * A dialog that checks a user ID and password through Regist.IsRegisted and reports the outcome
 * through DialogResult and the Exit property. A successful check closes it with OK. The trial and
 * exit buttons both close it with Cancel, and only the exit button sets Exit, so a caller must
 * read Exit to tell those two apart.
 */
using System;
using System.Windows.Forms;
using EvreMex.Tool;
using EvreMex.Plugin;

namespace EvreMex
{
	public class RegistForm : Form
	{
		public RegistForm()
		{
			InitializeComponent();
			// Both text boxes get the monospace font at the user ID box's designer size, so this
			// must run after InitializeComponent has created them.
			System.Drawing.Font ft = new System.Drawing.Font(Plugin.Properties.Resources.DefaultMonoFontName, this.txtUserID.Font.Size);
			txtPassword.Font = ft;
			txtUserID.Font = ft;
		}
		private void btnTrial_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			this.Close();
		}
		private void btnBuy_Click(object sender, EventArgs e)
		{
			// Hands the resource string to the shell; the dialog stays open.
			System.Diagnostics.Process.Start(Properties.Resources.str_BuyNowAddress);
		}
		private void btnRegist_Click(object sender, EventArgs e)
		{
			if (Regist.IsRegisted(txtUserID.Text, txtPassword.Text))
			{
				MessageBox.Show(Properties.Resources.str_RegSuccess, Plugin.Properties.Resources.str_Information, MessageBoxButtons.OK, MessageBoxIcon.Information);
				DialogResult = DialogResult.OK;
				this.Close();
			}
			else
			{
				// On failure the dialog stays open so the user can try again.
				MessageBox.Show(Properties.Resources.str_RegFailed, Plugin.Properties.Resources.str_Information, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}
		private bool exit = false;
		public bool Exit
		{
			get { return exit; }
		}
		private void btnExit_Click(object sender, EventArgs e)
		{
			exit = true;
			DialogResult = DialogResult.Cancel;
			this.Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegistForm));
			this.lblMsg = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.btnBuy = new System.Windows.Forms.Button();
			this.btnRegist = new System.Windows.Forms.Button();
			this.btnTrial = new System.Windows.Forms.Button();
			this.btnExit = new System.Windows.Forms.Button();
			this.lblMsg2 = new System.Windows.Forms.Label();
			this.lblUserID = new System.Windows.Forms.Label();
			this.txtUserID = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// lblMsg
			// 
			resources.ApplyResources(this.lblMsg, "lblMsg");
			this.lblMsg.Name = "lblMsg";
			// 
			// txtPassword
			// 
			resources.ApplyResources(this.txtPassword, "txtPassword");
			this.txtPassword.Name = "txtPassword";
			// 
			// lblPassword
			// 
			resources.ApplyResources(this.lblPassword, "lblPassword");
			this.lblPassword.Name = "lblPassword";
			// 
			// btnBuy
			// 
			resources.ApplyResources(this.btnBuy, "btnBuy");
			this.btnBuy.Name = "btnBuy";
			this.btnBuy.UseVisualStyleBackColor = true;
			this.btnBuy.Click += new System.EventHandler(this.btnBuy_Click);
			// 
			// btnRegist
			// 
			resources.ApplyResources(this.btnRegist, "btnRegist");
			this.btnRegist.Name = "btnRegist";
			this.btnRegist.UseVisualStyleBackColor = true;
			this.btnRegist.Click += new System.EventHandler(this.btnRegist_Click);
			// 
			// btnTrial
			// 
			resources.ApplyResources(this.btnTrial, "btnTrial");
			this.btnTrial.Name = "btnTrial";
			this.btnTrial.UseVisualStyleBackColor = true;
			this.btnTrial.Click += new System.EventHandler(this.btnTrial_Click);
			// 
			// btnExit
			// 
			resources.ApplyResources(this.btnExit, "btnExit");
			this.btnExit.Name = "btnExit";
			this.btnExit.UseVisualStyleBackColor = true;
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// lblMsg2
			// 
			resources.ApplyResources(this.lblMsg2, "lblMsg2");
			this.lblMsg2.Name = "lblMsg2";
			// 
			// lblUserID
			// 
			resources.ApplyResources(this.lblUserID, "lblUserID");
			this.lblUserID.Name = "lblUserID";
			// 
			// txtUserID
			// 
			resources.ApplyResources(this.txtUserID, "txtUserID");
			this.txtUserID.Name = "txtUserID";
			// 
			// RegistForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ControlBox = false;
			this.Controls.Add(this.lblMsg2);
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.btnTrial);
			this.Controls.Add(this.btnRegist);
			this.Controls.Add(this.btnBuy);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.lblPassword);
			this.Controls.Add(this.txtUserID);
			this.Controls.Add(this.lblUserID);
			this.Controls.Add(this.lblMsg);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "RegistForm";
			this.ShowInTaskbar = false;
			this.TopMost = true;
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblMsg;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.Button btnBuy;
		private System.Windows.Forms.Button btnRegist;
		private System.Windows.Forms.Button btnTrial;
		private System.Windows.Forms.Button btnExit;
		private System.Windows.Forms.Label lblMsg2;
		private System.Windows.Forms.Label lblUserID;
		private System.Windows.Forms.TextBox txtUserID;
	}
}
