namespace EvreMex.DBForm.List
{
	partial class RadioDefCtrl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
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
		
		#region Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cmbCondition = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// cmbCondition
			// 
			this.cmbCondition.Dock = System.Windows.Forms.DockStyle.Top;
			this.cmbCondition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbCondition.FormattingEnabled = true;
			this.cmbCondition.Location = new System.Drawing.Point(0, 0);
			this.cmbCondition.Name = "cmbCondition";
			this.cmbCondition.Size = new System.Drawing.Size(330, 20);
			this.cmbCondition.TabIndex = 5;
			// 
			// RadioDefCtrl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cmbCondition);
			this.Name = "RadioDefCtrl";
			this.Size = new System.Drawing.Size(330, 23);
			this.ResumeLayout(false);
		}
		private System.Windows.Forms.ComboBox cmbCondition;

		#endregion
	}
}
