namespace EvreMex.DBForm.List
{
	partial class NumberDefCtrl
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NumberDefCtrl));
			this.pnlCondition = new System.Windows.Forms.TableLayoutPanel();
			this.txtMin = new System.Windows.Forms.TextBox();
			this.txtMax = new System.Windows.Forms.TextBox();
			this.lblTo = new System.Windows.Forms.Label();
			this.pnlCondition.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlCondition
			// 
			this.pnlCondition.AccessibleDescription = null;
			this.pnlCondition.AccessibleName = null;
			resources.ApplyResources(this.pnlCondition, "pnlCondition");
			this.pnlCondition.BackgroundImage = null;
			this.pnlCondition.Controls.Add(this.txtMin, 0, 0);
			this.pnlCondition.Controls.Add(this.txtMax, 2, 0);
			this.pnlCondition.Controls.Add(this.lblTo, 1, 0);
			this.pnlCondition.Font = null;
			this.pnlCondition.Name = "pnlCondition";
			// 
			// txtMin
			// 
			this.txtMin.AccessibleDescription = null;
			this.txtMin.AccessibleName = null;
			resources.ApplyResources(this.txtMin, "txtMin");
			this.txtMin.BackgroundImage = null;
			this.txtMin.Font = null;
			this.txtMin.Name = "txtMin";
			// 
			// txtMax
			// 
			this.txtMax.AccessibleDescription = null;
			this.txtMax.AccessibleName = null;
			resources.ApplyResources(this.txtMax, "txtMax");
			this.txtMax.BackgroundImage = null;
			this.txtMax.Font = null;
			this.txtMax.Name = "txtMax";
			// 
			// lblTo
			// 
			this.lblTo.AccessibleDescription = null;
			this.lblTo.AccessibleName = null;
			resources.ApplyResources(this.lblTo, "lblTo");
			this.lblTo.Font = null;
			this.lblTo.Name = "lblTo";
			// 
			// NumberDefCtrl
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this.pnlCondition);
			this.Font = null;
			this.Name = "NumberDefCtrl";
			this.pnlCondition.ResumeLayout(false);
			this.pnlCondition.PerformLayout();
			this.ResumeLayout(false);
		}
		private System.Windows.Forms.TableLayoutPanel pnlCondition;
		private System.Windows.Forms.TextBox txtMin;
		private System.Windows.Forms.TextBox txtMax;
		private System.Windows.Forms.Label lblTo;
		
		#endregion
	}
}
