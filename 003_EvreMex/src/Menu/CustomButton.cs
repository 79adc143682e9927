/*
 * Label-based image button that paints one of four images by state, checked in this order:
 * disabled, then pressed or press-locked, then hovered, then normal. The mouse handlers only flip
 * the pressed and hover flags and invalidate, so OnPaint picks the image on each repaint.
 */
using System;

using System.Windows.Forms;
using System.Drawing;

namespace EvreMex.Menu {
	public class CustomButton : Label {
		private Image bgimg;
		private Image pressimg;
		private Image overimg;
		private Image disimg;
		private bool pressed;
		private bool inregion;
		private bool presslock;

		public bool PressLock {
			get { return this.presslock; }
			set { this.presslock = value; this.Invalidate(); }
		}

		public CustomButton() {
			this.BackColor = Color.Transparent;
		}

		/// <summary>
		/// The array order is normal, hover, pressed, then an optional disabled image. A null array
		/// is ignored and fewer than three entries throw. Without a fourth image a disabled button
		/// paints nothing.
		/// </summary>
		public void SetImages (Image[] images) {
			if (images != null) {
				bgimg = images[0];
				overimg = images[1];
				pressimg = images[2];
				if (images.Length > 3) disimg = images[3];
				else disimg = null;
				this.Invalidate();
			}
		}

		protected override void OnMouseDown(MouseEventArgs e) {
			this.pressed = true;
			this.Invalidate();
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e) {
			this.pressed = false;
			this.Invalidate();
			base.OnMouseUp(e);
		}

		protected override void OnMouseEnter(EventArgs e) {
			this.inregion = true;
			this.Invalidate();
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e) {
			this.inregion = false;
			this.Invalidate();
			base.OnMouseLeave(e);
		}

		protected override void OnPaint(PaintEventArgs e) {
			Image img = null;
			if (!this.Enabled) {
				img = disimg;
			} else if (this.pressed || this.presslock) {
				img = pressimg;
			} else if (this.inregion) {
				img = overimg;
			} else {
				img = bgimg;
			}
			if (img != null) {
				// The image is drawn at its own pixel size from the top-left corner and is not
				// scaled to the control.
				Rectangle r = new Rectangle(0, 0, img.Width, img.Height);
				e.Graphics.DrawImage(img, r, r, GraphicsUnit.Pixel);
			}
		}
	}
}
