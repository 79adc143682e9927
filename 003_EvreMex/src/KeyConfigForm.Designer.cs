namespace EvreMex
{
	partial class KeyConfigForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KeyConfigForm));
			this.lblPressKey = new System.Windows.Forms.Label();
			this.lblMouseRes = new System.Windows.Forms.Label();
			this.lblMoveMouse = new System.Windows.Forms.Label();
			this.lblKeyRes = new System.Windows.Forms.Label();
			this.lblMouse = new System.Windows.Forms.Label();
			this.lblKeys = new System.Windows.Forms.Label();
			this.lblGesture = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblPressKey
			// 
			this.lblPressKey.AccessibleDescription = null;
			this.lblPressKey.AccessibleName = null;
			resources.ApplyResources(this.lblPressKey, "lblPressKey");
			this.lblPressKey.Font = null;
			this.lblPressKey.Name = "lblPressKey";
			// 
			// lblMouseRes
			// 
			this.lblMouseRes.AccessibleDescription = null;
			this.lblMouseRes.AccessibleName = null;
			resources.ApplyResources(this.lblMouseRes, "lblMouseRes");
			this.lblMouseRes.BackColor = System.Drawing.SystemColors.Window;
			this.lblMouseRes.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblMouseRes.Font = null;
			this.lblMouseRes.Name = "lblMouseRes";
			this.lblMouseRes.DoubleClick += new System.EventHandler(this.lblMouseRes_DoubleClick);
			this.lblMouseRes.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblMouseRes_MouseMove);
			this.lblMouseRes.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblMouseRes_MouseDown);
			this.lblMouseRes.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblMouseRes_MouseUp);
			// 
			// lblMoveMouse
			// 
			this.lblMoveMouse.AccessibleDescription = null;
			this.lblMoveMouse.AccessibleName = null;
			resources.ApplyResources(this.lblMoveMouse, "lblMoveMouse");
			this.lblMoveMouse.Font = null;
			this.lblMoveMouse.Name = "lblMoveMouse";
			// 
			// lblKeyRes
			// 
			this.lblKeyRes.AccessibleDescription = null;
			this.lblKeyRes.AccessibleName = null;
			resources.ApplyResources(this.lblKeyRes, "lblKeyRes");
			this.lblKeyRes.BackColor = System.Drawing.SystemColors.Window;
			this.lblKeyRes.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblKeyRes.Font = null;
			this.lblKeyRes.Name = "lblKeyRes";
			// 
			// lblMouse
			// 
			this.lblMouse.AccessibleDescription = null;
			this.lblMouse.AccessibleName = null;
			resources.ApplyResources(this.lblMouse, "lblMouse");
			this.lblMouse.Font = null;
			this.lblMouse.Image = global::EvreMex.Properties.Resources.img_Mouse;
			this.lblMouse.Name = "lblMouse";
			this.lblMouse.Paint += new System.Windows.Forms.PaintEventHandler(this.lblMouse_Paint);
			this.lblMouse.DoubleClick += new System.EventHandler(this.lblMouse_DoubleClick);
			this.lblMouse.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblMouse_MouseMove);
			this.lblMouse.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblMouse_MouseDown);
			this.lblMouse.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblMouse_MouseUp);
			// 
			// lblKeys
			// 
			this.lblKeys.AccessibleDescription = null;
			this.lblKeys.AccessibleName = null;
			resources.ApplyResources(this.lblKeys, "lblKeys");
			this.lblKeys.Font = null;
			this.lblKeys.Name = "lblKeys";
			// 
			// lblGesture
			// 
			this.lblGesture.AccessibleDescription = null;
			this.lblGesture.AccessibleName = null;
			resources.ApplyResources(this.lblGesture, "lblGesture");
			this.lblGesture.Font = null;
			this.lblGesture.Name = "lblGesture";
			// 
			// btnOK
			// 
			this.btnOK.AccessibleDescription = null;
			this.btnOK.AccessibleName = null;
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.BackgroundImage = null;
			this.btnOK.Font = null;
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.AccessibleDescription = null;
			this.btnCancel.AccessibleName = null;
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.BackgroundImage = null;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Font = null;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// KeyConfigForm
			// 
			this.AcceptButton = this.btnOK;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lblGesture);
			this.Controls.Add(this.lblKeys);
			this.Controls.Add(this.lblMouse);
			this.Controls.Add(this.lblKeyRes);
			this.Controls.Add(this.lblMouseRes);
			this.Controls.Add(this.lblMoveMouse);
			this.Controls.Add(this.lblPressKey);
			this.Font = null;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = null;
			this.KeyPreview = true;
			this.Name = "KeyConfigForm";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Label lblPressKey;
		private System.Windows.Forms.Label lblMouseRes;
		private System.Windows.Forms.Label lblMoveMouse;
		private System.Windows.Forms.Label lblKeyRes;
		private System.Windows.Forms.Label lblMouse;
		private System.Windows.Forms.Label lblKeys;
		private System.Windows.Forms.Label lblGesture;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
	}
}
