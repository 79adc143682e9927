using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EvreMex.FormEditor
{
	public class PartsPropPanel : UserControl
	{
		private IContainer components;
		internal ComboBox cbox;
		internal PropertyGrid property;
		public PartsPropPanel()
		{
			InitializeComponent();
		}
		protected override void OnClientSizeChanged(EventArgs e)
		{
			base.OnClientSizeChanged(e);
			property.Location = new Point(0, cbox.Bottom + 1);
			property.Size = new Size(ClientSize.Width, ClientSize.Height - (cbox.Height + 1));
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region コンポーネント デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PartsPropPanel));
			this.cbox = new System.Windows.Forms.ComboBox();
			this.property = new System.Windows.Forms.PropertyGrid();
			this.SuspendLayout();
			// 
			// cbox
			// 
			resources.ApplyResources(this.cbox, "cbox");
			this.cbox.DrawMode = DrawMode.OwnerDrawFixed;
			this.cbox.FormattingEnabled = true;
			this.cbox.Name = "cbox";
			// 
			// property
			// 
			resources.ApplyResources(this.property, "property");
			this.property.Name = "property";
			this.property.PropertySort = PropertySort.Categorized;
			// 
			// PartsPropPanel
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.property);
			this.Controls.Add(this.cbox);
			this.Name = "PartsPropPanel";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
