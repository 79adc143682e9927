/*
 * Hosts a ToolStrip in an inner panel that may be wider than this control, and scrolls it sideways
 * with a button at each edge. Setting ToolStrip sizes its items, installs the custom renderer and
 * sizes the panel to the strip. Resizes and held side buttons then move the panel's Left, and
 * UpdateButton shows a side button only while content extends past that edge.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvreMex.Menu {
	public class VVMenuPanel : UserControl {
		private const int menu_height = 24;
		private const int menu_width = 8;
		private VVSideButton leftbtn;
		private VVSideButton rightbtn;
		private ToolStrip tool;
		private Panel panel;


		public VVMenuPanel() {
			this.leftbtn = new VVSideButton(true);
			this.leftbtn.Width = menu_width;
			this.leftbtn.OnPressing += new VVSideButton.OnPressingHandler(this.OnPressing);
			this.rightbtn = new VVSideButton(false);
			this.rightbtn.Width = menu_width;
			this.rightbtn.OnPressing += new VVSideButton.OnPressingHandler(this.OnPressing);
			this.panel = new Panel();
			this.panel.Height = menu_height;

			this.Controls.Add(this.leftbtn);
			this.Controls.Add(this.rightbtn);
			this.Controls.Add(this.panel);

			this.SizeChanged += new EventHandler(this.OnSizeChanged);
		}

		private void OnSizeChanged(object sender, EventArgs e) {
			if (this.tool != null) {
			    this.panel.Top = (this.panel.Height - this.tool.Height) / 2;
			    // If growing the control leaves a gap at the right, shift the panel so its right
			    // edge meets the control's right edge.
			    if (this.panel.Right < this.Width) {
			        this.panel.Left = this.Width - this.panel.Width;
			    }
			}
			this.rightbtn.Top = this.leftbtn.Top = 1;
			this.rightbtn.Left = this.ClientSize.Width - this.rightbtn.Width;
			this.leftbtn.Left = 0;

		    this.UpdateButton();
		}

		/// <summary>
		/// A held side button calls this on every timer tick, and each call moves the panel 2
		/// pixels. Left is clamped at 0 for the left button, and the right button keeps the panel's
		/// right edge at or beyond the control's width. For example, Left -5 becomes -3, and Left
		/// -1 becomes 1, which is clamped to 0.
		/// </summary>
		private void OnPressing(object sender) {
			if (this.tool == null) return;

		    if (sender == this.leftbtn) {
		        int x = this.panel.Left + 2;
		        if (x >= 0) x = 0;
		        this.panel.Left = x;
		    } else if (sender == this.rightbtn) {
		        int x = this.panel.Right - 2;
		        if (x <= this.Width) x = this.Width;
		        this.panel.Left = x - this.panel.Width;
		    }
		    this.UpdateButton();
		}

	    private void UpdateButton() {
			// When there is no strip or everything fits, both buttons hide and scrolling resets.
			if (this.tool == null || this.panel.Width <= this.Width) {
		        this.leftbtn.Visible = this.rightbtn.Visible = false;
				this.panel.Left = 0;
		        return;
		    }
		    this.leftbtn.Visible = this.panel.Left < 0;
		    this.rightbtn.Visible = this.panel.Right > this.Width;
		}

		public ToolStrip ToolStrip {
			get { return this.tool; }
			set {
				var prevTool = this.tool;
				this.tool = value;
				if (prevTool == this.tool) return;

				if (this.tool != null) {
					this.tool.AutoSize = true;
					this.tool.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
					this.tool.GripStyle = ToolStripGripStyle.Hidden;
					this.tool.Top = this.tool.Left = 0;
					this.tool.Height = menu_height;
					if (this.tool.Renderer as VVStripRenderer == null) {
						this.tool.Renderer = new VVStripRenderer();
					}
					foreach (ToolStripItem item in this.tool.Items) {
						if (item is ToolStripDropDownItem ||
							item is ToolStripSplitButton) {
							item.AutoSize = false;
							item.Width = 32;
							item.Height = menu_height;
						} else if (item as ToolStripButton != null) {
							item.AutoSize = false;
							item.Width = menu_height;
							item.Height = menu_height;
						}
					}
					this.panel.Controls.Add(this.tool);
					this.panel.Size = this.tool.PreferredSize;
			        // The scroll offset is kept when the new strip has the same type as the old
			        // one, so swapping between strips of one type preserves the position.
			        if (prevTool != null && prevTool.GetType() != this.tool.GetType()) {
						this.panel.Left = 0;
					}
					this.panel.Top = 0;
					this.tool.Show();
				}
				this.panel.Controls.Remove(prevTool);
				this.UpdateButton();
			}
		}
	}
}
