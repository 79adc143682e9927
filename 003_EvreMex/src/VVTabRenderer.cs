/*
 * Paints tool strips as tabs, choosing shapes by whether the strip's parent is a VVDockPanel,
 * whether that panel is folded, and which side it docks on. The background, overflow button and
 * tab buttons are each drawn as rounded GraphicsPaths, filled with the control colour and outlined
 * in dark, in item-local coordinates.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using EvreMex.Properties;

namespace EvreMex
{
	internal class VVTabRenderer : ToolStripRenderer
	{
		protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
		{
			Graphics g = e.Graphics;
			// A null Parent gives null here and selects the plain-frame branch; a parent of any
			// other type makes this cast throw.
			VVDockPanel pnl = (VVDockPanel)e.ToolStrip.Parent;
			
			if (pnl != null) {
				if (pnl.Folded) {
					g.Clear(SystemColors.Control);
				} else {
					g.Clear(SystemColors.ControlDark);
					// The first pixel row is repainted in the control colour, and the frame spans
					// y=1 to Height-2.
					g.FillRectangle(SystemBrushes.Control, 0, 0, e.ToolStrip.Width, 1);
					g.DrawRectangle(SystemPens.ControlDark, 0, 1, e.ToolStrip.Width - 1, e.ToolStrip.Height - 3);
				}
			} else {
				g.DrawRectangle(SystemPens.ControlDark, 0, 0, e.ToolStrip.Width - 1, e.ToolStrip.Height - 1);
			}
		}

		protected override void OnRenderOverflowButtonBackground(ToolStripItemRenderEventArgs e)
		{
			ToolStripOverflowButton btn = (ToolStripOverflowButton)e.Item;
			Graphics g = e.Graphics;
			GraphicsPath path = new GraphicsPath();
			Rectangle r = btn.Bounds;
			// Item bounds are reset to the origin because the Graphics is item-relative; for a
			// 20x24 item, r becomes (1,1,18,22), giving b=21 and rt=17.
			r.X = r.Y = 0; r.Inflate(-1, -1);
			int b = r.Height - 1, rt = r.Width - 1;

			// Lines stop 3px short of each corner, and the 6px arcs (radius 3) join them into a
			// closed rounded box.
			path.AddLine(r.Left, 3, r.Left, b - 3);
			path.AddArc(r.Left, b - 6, 6, 6, 180, -90);
			path.AddLine(3, b, rt - 3, b);
			path.AddArc(rt - 6, b - 6, 6, 6,  90, -90);
			path.AddLine(rt, b - 3, rt, 3);
			path.AddArc(rt - 6, r.Top, 6, 6,  0, -90);
			path.AddLine(rt - 3, r.Top, 3, r.Top);
			path.AddArc(r.Left, r.Top, 6, 6,  -90, -90);
			g.FillPath(SystemBrushes.Control, path);
			g.DrawPath(SystemPens.ControlDarkDark, path);
			path.Dispose();
			
			path = new GraphicsPath();
			// The arrow is a right-pointing triangle 4px wide and 8px tall; with r of 18x22, m=10
			// and v=11.
			int m = r.Width / 2 + 1, v = r.Height / 2;
			path.AddLine(m+2, v, m-2, v-4);
			path.AddLine(m-2, v-4, m-2, v+4);
			path.AddLine(m-2, v+4, m+2, v);
			g.FillPath(Brushes.Black,  path);
			path.Dispose();
		}

		protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
		{
			ToolStripButton btn = (ToolStripButton)e.Item;
			VVDockPanel pnl = (VVDockPanel)e.ToolStrip.Parent;
			Graphics g = e.Graphics;
			GraphicsPath path = new GraphicsPath();

			// On a strip outside a dock panel, only checked buttons get a box; unchecked ones stay
			// flat.
			if (pnl == null) {
				if (btn.Checked) {
					
					int b = btn.Height - 1, rt = btn.Width - 1;

					path.AddLine(0, 3, 0, b - 3);
					path.AddArc(0, b - 6, 6, 6, 180, -90);
					path.AddLine(3, b, rt - 3, b);
					path.AddArc(rt - 6, b - 6, 6, 6,  90, -90);
					path.AddLine(rt, b - 3, rt, 3);
					path.AddArc(rt - 6, 0, 6, 6,  0, -90);
					path.AddLine(rt - 3, 0, 3, 0);
					path.AddArc(0, 0, 6, 6,  -90, -90);
					g.FillPath(SystemBrushes.Control, path);
					g.DrawPath(SystemPens.ControlDarkDark, path);
					path.Dispose();
				}
			} else {
				// Unchecked tabs are inset 1px at top and bottom, so the checked tab stands
				// taller.
				if (e.ToolStrip.LayoutStyle == ToolStripLayoutStyle.HorizontalStackWithOverflow) {
					// Bottom/Top
					int rt = btn.Width - 1;
					int y = btn.Checked ? 0 : 1;
					int b = btn.Checked ? btn.Height - 1 : btn.Height - 2;
					
					path.AddLine(0, y, 0, b-3);
					path.AddArc(0, b - 6, 6, 6, 180, -90);
					path.AddLine(3, b, rt - 3, b);
					path.AddArc(rt - 6, b - 6, 6, 6, 90, -90);
					path.AddLine(rt, b - 3, rt, y);
				} else if (pnl.LeftDock) {
					// Right
					int b = btn.Height - 1;
					// The rounded edge faces right, and unchecked tabs are 1px narrower.
					int rt = btn.Checked ? btn.Width - 1 : btn.Width - 2;
					
					path.AddLine(0, 0, rt - 3, 0);
					path.AddArc(rt - 6, 0, 6, 6, -90, 90);
					path.AddLine(rt, 3, rt, b - 3);
					path.AddArc(rt - 6, b - 6, 6, 6, 0, 90);
					path.AddLine(rt - 3, b, 0, b);
				} else {
					// Left
					int rt = btn.Width + 1;
					// rt extends past the button's width so the open edge is never drawn.
					int l = btn.Checked ? 2 : 1;
					int b = btn.Height - 1;
					
					path.AddLine(rt, 0, l + 3, 0);
					path.AddArc(l, 0, 6, 6, -90, -90);
					path.AddLine(l, 3, l, b-3);
					path.AddArc(l, b - 6, 6, 6, -180, -90);
					path.AddLine(l + 3, b, rt, b);
				}
				// These paths are open figures: FillPath closes them implicitly, but DrawPath
				// leaves the open side unstroked.
				g.FillPath(SystemBrushes.Control, path);
				g.DrawPath(SystemPens.ControlDarkDark, path);
				path.Dispose();
			}
		}

		protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
		{
			Graphics g = e.Graphics;

			// A missing image draws nothing; otherwise the whole image is stretched to
			// ImageRectangle.
			if (e.Image != null) {
				g.DrawImage(e.Image, e.ImageRectangle,
					new Rectangle(0, 0, e.Image.Width, e.Image.Height), GraphicsUnit.Pixel);
			}
		}
	}
}
