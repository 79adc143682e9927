/*
 * Custom ToolStrip renderer that skins buttons with images held in static fields, so each setter
 * affects every renderer instance. Plain and drop-down buttons that sit next to other visible ones
 * are drawn as joined groups. GetButtonType inspects the neighbours, and OnRenderButtonBackground
 * picks left-end, middle, right-end or standalone images for the current state. Drop-down buttons
 * use their own image set. Split buttons, arrows and the strip background draw nothing, while menu
 * item backgrounds and text fall through to the base renderer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvreMex.Menu {
	internal class VVStripRenderer : ToolStripRenderer {
		/// <summary>
		/// Twenty images in five sets of four states. Prefixes n, h, p, d are normal, hover,
		/// pressed, disabled. Suffixes l, m, r, i, d select the left end, middle, right end,
		/// standalone and drop-down sets, as the render methods use them.
		/// </summary>
		static private Image nimg_l = null;
		static private Image himg_l = null;
		static private Image pimg_l = null;
		static private Image dimg_l = null;
		static private Image nimg_m = null;
		static private Image himg_m = null;
		static private Image pimg_m = null;
		static private Image dimg_m = null;
		static private Image nimg_r = null;
		static private Image himg_r = null;
		static private Image pimg_r = null;
		static private Image dimg_r = null;
		static private Image nimg_d = null;
		static private Image himg_d = null;
		static private Image pimg_d = null;
		static private Image dimg_d = null;
		static private Image nimg_i = null;
		static private Image himg_i = null;
		static private Image pimg_i = null;
		static private Image dimg_i = null;

		static VVStripRenderer() {
			dimg_l = null;
			pimg_l = null;
			himg_l = null;
			nimg_l = null;
			dimg_m = null;
			pimg_m = null;
			himg_m = null;
			nimg_m = null;
			dimg_r = null;
			pimg_r = null;
			himg_r = null;
			nimg_r = null;
			dimg_d = null;
			pimg_d = null;
			himg_d = null;
			nimg_d = null;
			dimg_i = null;
			pimg_i = null;
			himg_i = null;
			nimg_i = null;
		}

		public VVStripRenderer() {
		}

		/// <summary>
		/// Each setter expects normal, hover, pressed, disabled in that order. An array shorter
		/// than four throws at the missing index, after the earlier slots have already been
		/// assigned.
		/// </summary>
		static public void SetLeftImage(Image[] images) {
			VVStripRenderer.nimg_l = images[0];
			VVStripRenderer.himg_l = images[1];
			VVStripRenderer.pimg_l = images[2];
			VVStripRenderer.dimg_l = images[3];
		}
		static public void SetCenterImage(Image[] images) {
			VVStripRenderer.nimg_m = images[0];
			VVStripRenderer.himg_m = images[1];
			VVStripRenderer.pimg_m = images[2];
			VVStripRenderer.dimg_m = images[3];
		}
		static public void SetRightImage(Image[] images) {
			VVStripRenderer.nimg_r = images[0];
			VVStripRenderer.himg_r = images[1];
			VVStripRenderer.pimg_r = images[2];
			VVStripRenderer.dimg_r = images[3];
		}
		static public void SetIsorationImage(Image[] images) {
			VVStripRenderer.nimg_i = images[0];
			VVStripRenderer.himg_i = images[1];
			VVStripRenderer.pimg_i = images[2];
			VVStripRenderer.dimg_i = images[3];
		}
		static public void SetDropImage(Image[] images) {
			VVStripRenderer.nimg_d = images[0];
			VVStripRenderer.himg_d = images[1];
			VVStripRenderer.pimg_d = images[2];
			VVStripRenderer.dimg_d = images[3];
		}

		/// <summary>
		/// Only visible ToolStripButton and ToolStripDropDownButton items count as neighbours, so
		/// separators, labels, split buttons and hidden items break a group.
		/// </summary>
		private bool IsToolButton(ToolStripItem item) {
			if (!item.Visible) return false;
			if (item is ToolStripButton) return true;
			if (item is ToolStripDropDownButton) return true;
			return false;
		}

		/// <summary>
		/// A neighbour on both sides gives ConnectSide, left only gives ConnectLeft, right only
		/// gives ConnectRight, and none gives Independent. A vertical layout yields the rotated
		/// variants (ConnectUpDown, ConnectTop, ConnectBottom).
		/// </summary>
		private VVButtonType GetButtonType(ToolStripItem item, ToolStrip strip) {
			bool is_left;
			bool is_right;
			// Example: for items [A, B, C] that are all visible buttons, A has only a right
			// neighbour and gets ConnectRight, B gets ConnectSide, and C gets ConnectLeft. IndexOf
			// returns -1 for an item not in Items, which leaves no left neighbour and tests
			// Items[0] as the right one.
			int index = strip.Items.IndexOf(item);
			if (index > 0 && this.IsToolButton(strip.Items[index - 1])) is_left = true;
			else is_left = false;
			if ((index < strip.Items.Count - 1) &&
				this.IsToolButton(strip.Items[index + 1])) is_right = true;
			else is_right = false;
			VVButtonType type = VVButtonType.Independent;

			// Only the VerticalStackWithOverflow style yields vertical types; any other layout
			// style is treated as horizontal.
			bool vert = strip.LayoutStyle == ToolStripLayoutStyle.VerticalStackWithOverflow;
			if (is_left && is_right != false) type = (vert ? VVButtonType.ConnectUpDown : VVButtonType.ConnectSide);
			else if (is_left && !is_right) type = (vert ? VVButtonType.ConnectTop : VVButtonType.ConnectLeft);
			else if (!is_left) {
				if (is_right) type = (vert ? VVButtonType.ConnectBottom : VVButtonType.ConnectRight);
			}
			return type;
		}

		protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e) {
			// Checked state exists only on ToolStripButton, and a checked button renders with the
			// pressed images.
			bool chk = false;
			if (e.Item is ToolStripButton) {
				ToolStripButton tsb = (e.Item as ToolStripButton);
				chk = tsb.Checked;
			}
			VVButtonType type = this.GetButtonType(e.Item, e.ToolStrip);
			Image img = null;
			// State precedence: disabled, then pressed or checked, then selected, then normal.
			// ConnectLeft is the right end of a group, so it uses the "_r" images, and
			// ConnectRight uses "_l". The vertical types match no case and fall to the "_i" images.
			if (!e.Item.Enabled) {
				if (type == VVButtonType.ConnectLeft) img = VVStripRenderer.dimg_r;
				else if (type == VVButtonType.ConnectSide) img = VVStripRenderer.dimg_m;
				else if (type == VVButtonType.ConnectRight) img = VVStripRenderer.dimg_l;
				else img = VVStripRenderer.dimg_i;
			} else if (e.Item.Pressed || chk) {
				if (type == VVButtonType.ConnectLeft) img = VVStripRenderer.pimg_r;
				else if (type == VVButtonType.ConnectSide) img = VVStripRenderer.pimg_m;
				else if (type == VVButtonType.ConnectRight) img = VVStripRenderer.pimg_l;
				else img = VVStripRenderer.pimg_i;
			} else if (e.Item.Selected && !e.Item.Pressed) {
				if (type == VVButtonType.ConnectLeft) img = VVStripRenderer.himg_r;
				else if (type == VVButtonType.ConnectSide) img = VVStripRenderer.himg_m;
				else if (type == VVButtonType.ConnectRight) img = VVStripRenderer.himg_l;
				else img = VVStripRenderer.himg_i;
			} else {
				if (type == VVButtonType.ConnectLeft) img = VVStripRenderer.nimg_r;
				else if (type == VVButtonType.ConnectSide) img = VVStripRenderer.nimg_m;
				else if (type == VVButtonType.ConnectRight) img = VVStripRenderer.nimg_l;
				else img = VVStripRenderer.nimg_i;
			}
			// A missing image leaves the background unpainted; otherwise the image is drawn
			// unscaled from the graphics origin.
			if (img != null) {
				Rectangle r = new Rectangle(0, 0, img.Width, img.Height);
				e.Graphics.DrawImage(img, r, r, GraphicsUnit.Pixel);
			}
		}

		protected override void OnRenderSplitButtonBackground(ToolStripItemRenderEventArgs e) {
		}

		/// <summary>
		/// Drop-down buttons ignore grouping and use only the _d set, and unlike plain buttons no
		/// checked state is considered.
		/// </summary>
		protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e) {
			Image img = null;
			if (!e.Item.Enabled) {
				img = VVStripRenderer.dimg_d;
			} else if (e.Item.Pressed) {
				img = VVStripRenderer.pimg_d;
			} else if (e.Item.Selected && !e.Item.Pressed) {
				img = VVStripRenderer.himg_d;
			} else {
				img = VVStripRenderer.nimg_d;
			}
			if (img != null) {
				Rectangle r = new Rectangle(0, 0, img.Width, img.Height);
				e.Graphics.DrawImage(img, r, r, GraphicsUnit.Pixel);
			}
		}

		protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e) {
		}

		protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e) {
		}

		protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e) {
			base.OnRenderMenuItemBackground(e);
		}

		protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e) {
			base.OnRenderItemText(e);
		}
	}
}
