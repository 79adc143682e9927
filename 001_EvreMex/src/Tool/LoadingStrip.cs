/*
 * A status-strip item that shows a spinning ring of dots while its timer runs. Start and Stop
 * drive a 200 ms timer. Each tick advances a frame counter through 0 to 7 and redraws eight dots
 * into the item's own bitmap, and disposing the item stops and disposes the timer.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace EvreMex.Tool
{
    public class LoadingStrip : ToolStripStatusLabel
    {
        Timer timer;
        int animcount;

        public LoadingStrip()
        {
            this.Width = 16;
            this.Height = 16;
            this.timer = new Timer();
            this.timer.Interval = 200;
            this.timer.Tick += new EventHandler(timer_Tick);
            this.animcount = 0;
            this.Image = new Bitmap(24, 24);
            this.Disposed += new EventHandler(LoadingStrip_Disposed);
        }

        void LoadingStrip_Disposed(object sender, EventArgs e)
        {
            timer.Stop();
            timer.Dispose();
        }

        void timer_Tick(object sender, EventArgs e)
        {
            this.animcount++;
            if (this.animcount == 8) this.animcount = 0;

            Graphics g = Graphics.FromImage(this.Image);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);

            SolidBrush sb = new SolidBrush(Color.Black);
            for (int i = 0; i < 8; i++)
            {
                // The dot radius grows with i, from 0.6 at i = 0 to 3.0 at i = 7.
                float size = 3 * (i * 0.114285715f + 0.2f);

                Matrix wmat = new Matrix();
                wmat.Translate(this.Image.Width / 3, 0.0f, MatrixOrder.Append);
                // The dot is first moved out by a third of the image width, 8 px for 24. Each dot
                // sits 45 degrees further round the ring, and adding animcount turns the whole
                // ring 45 degrees per tick, one full turn every eight ticks (1.6 s).
                wmat.Rotate(45 * (i + this.animcount), MatrixOrder.Append);
                wmat.Translate(this.Image.Width / 2, this.Image.Height / 2, MatrixOrder.Append);
                g.Transform = wmat;
                g.FillEllipse(sb, -size, -size, size * 2, size * 2);
            }

            g.ResetTransform();
            sb.Dispose();
            g.Dispose();

            this.Invalidate();
        }

        public void Start() { this.timer.Start(); }
        public void Stop() { this.timer.Stop(); }
    }
}
