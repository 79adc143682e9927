namespace EvreMex.DBForm
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;

    class UpDownControl : NativeWindow
    {
        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, ref RECT rect);

        [DllImport("User32.dll")]
        public static extern bool IsWindowVisible(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool redraw);

        [DllImport("user32.dll")]
        private static extern bool UpdateWindow(IntPtr wnd);
    
        private const int WM_MOUSEMOVE = 0x0200;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONUP = 0x0202;
        private const int WM_TIMER = 0x0113;
    
        public delegate void OnUpDownEventHandler(bool up);
        public event OnUpDownEventHandler OnUpDown;
    
        private Rectangle startrect;
    
        private struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }
        public UpDownControl(IntPtr handle)
        {
            AssignHandle(handle);
        }
        public Rectangle Bound
        {
            get
            {
                RECT rc = new RECT();
                GetWindowRect(Handle, ref rc);
                return new Rectangle(rc.left, rc.top, rc.right - rc.left, rc.bottom - rc.top);
            }
        }
        public bool Visible
        {
            get { return UpDownControl.IsWindowVisible(Handle); }
        }
        //return true, then service up...
        //return false, service down...
        public bool SetStartRect(System.Drawing.Point pos)
        {
            bool up;
            //part left & top...
            RECT rect = new RECT();
            GetWindowRect(Handle, ref rect);
            Rectangle rc = new Rectangle();
            rc.X = rc.Y = 0;
            rc.Width = rect.right - rect.left;
            rc.Height = rect.bottom - rect.top;
            bool horizontal = rc.Width > rc.Height;
            if (horizontal)
                rc.Width /= 2;
            else
                rc.Height /= 2;
            up = rc.Contains(pos);
            //part right & bottom
            if (!up)
            {
                if (horizontal)
                    rc.X += rc.Width;
                else
                    rc.Y += rc.Height;
            }
            this.startrect = rc;
            return up;
        }
        private System.Drawing.Point GetPoint(System.IntPtr i)
        {
            return new System.Drawing.Point() { X = ((int)i >> 0) & 0xff, Y = ((int)i >> 16) & 0xff };
        }
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == UpDownControl.WM_LBUTTONDOWN)
            {
                down = true;
                pos = GetPoint(m.LParam);
                toppos = SetStartRect(pos);
                if (OnUpDown != null) OnUpDown(toppos);
                UpdateWindow(Handle);
            }
            else if (m.Msg == UpDownControl.WM_LBUTTONUP)
            {
                down = false;
            }
            else if (m.Msg == UpDownControl.WM_MOUSEMOVE)
            {
                if (down)
                    pos = GetPoint(m.LParam);
            }
            else if (m.Msg == UpDownControl.WM_TIMER)
            {
                if ((startrect.Contains(pos)) && (OnUpDown != null)) OnUpDown(toppos);
            }
            base.WndProc(ref m);
        }
    
        private bool toppos = false;
        private bool down = false;
        private Point pos = new Point();
    }
}
