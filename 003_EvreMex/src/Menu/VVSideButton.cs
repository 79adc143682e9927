/*
 * Arrow button that raises OnPressing repeatedly while held, drawn from images shared by every
 * left or every right instance. A press starts a 10 ms WinForms timer and each tick raises the
 * event. Releasing, leaving, disabling or hiding stops and disposes the timer. Images come from
 * the static setters and apply to all instances on that side.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvreMex.Menu {
	internal class VVSideButton : Label {
        /// <summary>
        /// These are static, so one SetLeftImages or SetRightImages call affects every existing and
        /// future button on that side. They stay null until set, and then OnPaint draws nothing.
        /// </summary>
        private static Image nimg_l = null;
        private static Image himg_l = null;
        private static Image pimg_l = null;
        private static Image nimg_r = null;
        private static Image himg_r = null;
        private static Image pimg_r = null;
        private bool down;
        private bool enter;
        private bool leftposition;
        private Timer timer;

        public delegate void OnPressingHandler(object sender);
        private OnPressingHandler dy;
        public event OnPressingHandler OnPressing {
            add { this.dy += value; }
            remove { this.dy -= value; }
        }

        public VVSideButton(bool leftpos) {
            this.BackColor = Color.Transparent;
            down = enter = false;
            this.leftposition = leftpos;
        }

        /// <summary>
        /// Expects normal, hover, pressed in that order; a null or shorter array throws.
        /// </summary>
        public static void SetLeftImages(Image[] images) {
            nimg_l = images[0];
            himg_l = images[1];
            pimg_l = images[2];
        }
        public static void SetRightImages(Image[] images) {
            nimg_r = images[0];
            himg_r = images[1];
            pimg_r = images[2];
        }

        protected override void OnPaint(PaintEventArgs pevent) {
            Rectangle frame = new Rectangle(0, 0, this.ClientRectangle.Width - 1, this.ClientRectangle.Height - 1);
            Graphics g = pevent.Graphics;

            Image img;
            // Hover is tested before pressed, so a held button under the pointer shows the hover
            // image. The pressed image appears only after the pointer leaves while the button is
            // still held, because leaving clears enter.
            if (this.enter) {
                img = this.leftposition ? himg_l : himg_r;
            } else if (this.down) {
                img = this.leftposition ? pimg_l : pimg_r;
            } else {
                img = this.leftposition ? nimg_l : nimg_r;
            }
            if (img != null) {
                Rectangle r = new Rectangle(0, 0, img.Width, img.Height);
                g.DrawImage(img, r, r, GraphicsUnit.Pixel);
            }
        }

        protected override void OnMouseEnter(EventArgs e) {
            this.enter = true;
			base.OnMouseEnter(e);
            this.Invalidate();
        }
        protected override void OnMouseLeave(EventArgs e) {
            this.StopTimer();
            this.enter = false;
			base.OnMouseLeave(e);
            this.Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs mevent) {
            // Any timer left from an earlier press is disposed before a new one is created, so
            // only one timer raises OnPressing at a time.
            if (this.timer != null) {
                this.timer.Dispose();
            }
            this.timer = new Timer();
            this.timer.Interval = 10;
            this.timer.Tick += new EventHandler(this.timer_Tick);
            this.timer.Start();
            this.down = true;
			base.OnMouseDown(mevent);
            this.Invalidate();
        }

        /// <summary>
        /// Handlers receive this button as sender, which lets one shared handler tell the left
        /// button from the right.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e) {
            if (this.dy != null) {
                this.dy(this);
            }
        }

        protected override void OnMouseUp(MouseEventArgs mevent) {
            this.StopTimer();

			base.OnMouseUp(mevent);

            // Where the pointer is at release decides whether the hover image returns; releasing
            // outside shows the normal image.
            if (this.ClientRectangle.Contains(mevent.Location)) {
                this.enter = true;
            } else {
                this.enter = false;
            }
            this.down = false;
            this.Invalidate();
        }

        protected override void OnEnabledChanged(EventArgs e) {
            if (!this.Enabled) {
                this.StopTimer();
            }
            base.OnEnabledChanged(e);
        }
        protected override void OnVisibleChanged(EventArgs e) {
            if (!this.Visible) {
                this.StopTimer();
            }
            base.OnVisibleChanged(e);
        }

        private void StopTimer() {
            if (this.timer != null) {
                this.timer.Stop();
                this.timer.Dispose();
                this.timer = null;
            }
        }
    }
}
