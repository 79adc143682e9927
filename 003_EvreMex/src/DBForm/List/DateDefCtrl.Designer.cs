namespace EvreMex.DBForm.List
{
	partial class DateDefCtrl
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DateDefCtrl));
			this.pnlCondition = new System.Windows.Forms.TableLayoutPanel();
			this.lblTo = new System.Windows.Forms.Label();
			this.dateMin = new System.Windows.Forms.DateTimePicker();
			this.dateMax = new System.Windows.Forms.DateTimePicker();
			this.pnlCondition.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlCondition
			// 
			this.pnlCondition.AccessibleDescription = null;
			this.pnlCondition.AccessibleName = null;
			resources.ApplyResources(this.pnlCondition, "pnlCondition");
			this.pnlCondition.BackgroundImage = null;
			this.pnlCondition.Controls.Add(this.lblTo, 1, 0);
			this.pnlCondition.Controls.Add(this.dateMin, 0, 0);
			this.pnlCondition.Controls.Add(this.dateMax, 2, 0);
			this.pnlCondition.Font = null;
			this.pnlCondition.Name = "pnlCondition";
			// 
			// lblTo
			// 
			this.lblTo.AccessibleDescription = null;
			this.lblTo.AccessibleName = null;
			resources.ApplyResources(this.lblTo, "lblTo");
			this.lblTo.Font = null;
			this.lblTo.Name = "lblTo";
			// 
			// dateMin
			// 
			this.dateMin.AccessibleDescription = null;
			this.dateMin.AccessibleName = null;
			resources.ApplyResources(this.dateMin, "dateMin");
			this.dateMin.BackgroundImage = null;
			this.dateMin.CalendarFont = null;
			this.dateMin.CustomFormat = null;
			this.dateMin.Font = null;
			this.dateMin.Name = "dateMin";
			// 
			// dateMax
			// 
			this.dateMax.AccessibleDescription = null;
			this.dateMax.AccessibleName = null;
			resources.ApplyResources(this.dateMax, "dateMax");
			this.dateMax.BackgroundImage = null;
			this.dateMax.CalendarFont = null;
			this.dateMax.CustomFormat = null;
			this.dateMax.Font = null;
			this.dateMax.Name = "dateMax";
			// 
			// DateDefCtrl
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this.pnlCondition);
			this.Font = null;
			this.Name = "DateDefCtrl";
			this.pnlCondition.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		private System.Windows.Forms.TableLayoutPanel pnlCondition;
		private System.Windows.Forms.Label lblTo;
		private System.Windows.Forms.DateTimePicker dateMin;
		private System.Windows.Forms.DateTimePicker dateMax;
		
		#endregion
	}
}
