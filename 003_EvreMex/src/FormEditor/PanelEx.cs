/*
 * Panel that scrolls, double-buffers and paints dark, and reports where its AutoScrollMinSize
 * content area sits so painting code can place it.
 */
using System.Drawing;

namespace EvreMex.FormEditor {
	public class PanelEx : System.Windows.Forms.Panel {

		public PanelEx() {
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.AutoScroll = true;
			this.DoubleBuffered = true;
		}

		public System.Drawing.Rectangle InnerBounds {
			get {
				System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(new Point(0, 0), this.AutoScrollMinSize);
		        // Centre only along an axis where the content is smaller: a client width of 800
		        // and a content width of 600 give X = (800 - 600) / 2 = 100.
		        if (bounds.Width < this.ClientSize.Width) {
		            bounds.X = (this.ClientSize.Width - bounds.Width) / 2;
		        }

		        if (bounds.Height < this.ClientSize.Height) {
		            bounds.Y = (this.ClientSize.Height - bounds.Height) / 2;
		        }

				return bounds;
			}
		}

		protected override void OnScroll(System.Windows.Forms.ScrollEventArgs se) {
			base.OnScroll(se);
			this.Invalidate();
		}
	}
}
