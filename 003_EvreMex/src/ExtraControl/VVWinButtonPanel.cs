/*
 * Hosts six small image buttons for MDI window control: minimize, maximize or restore, and close
 * on the top row, with vert, horz and pile below. Callers supply each button's images through the
 * Set…Image methods, and every click passes through one shared handler that re-raises it as a
 * panel event. The maximize button's look depends on the active MDI child of the form holding the
 * panel, so it only reflects that child's state when UpdateMaxButton is called.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using EvreMex.Menu;

namespace EvreMex.ExtraControl
{
    /// <summary>
    /// ウィンドウサイズを変更するボタンを乗せたパネル
    /// </summary>
    public class VVWinButtonPanel : Panel
    {
        #region Fields (2) 
 
        /// <summary>
        /// Width and height in pixels of every button; the constructor places the six buttons on a
        /// grid of these cells, three across and two down, so the buttons cover 45 by 30 pixels.
        /// </summary>
        private const int w = 15;

        private const int h = 15;

        private CustomButton btn_min;

        private CustomButton btn_max;

        private CustomButton btn_close;

        private CustomButton btn_vert;

        private CustomButton btn_horz;

        private CustomButton btn_pile;

        /// <summary>
        /// Images for the maximize button while the active MDI child is not maximized; SetMaxImage
        /// replaces the whole array with the caller's reference.
        /// </summary>
        private Image[] maximg = new Image[3];

        /// <summary>
        /// Images for the same button while the active MDI child is maximized.
        /// </summary>
        private Image[] restoreimg = new Image[3];

        #endregion Fields 

        #region Events (5) 

        /// <summary>
        ///パネルは、「最小化ボタン」がクリックされた時、発生します」「 
        /// </summary>
        public event EventHandler OnClickMinimize;

        /// <summary>
        ///パネルは、「元に戻し値」がクリックされた時、発生します」「 
        /// </summary>
        public event EventHandler OnClickNormal;

        /// <summary>
        ///パネルは、「閉じるボタン」がクリックされた時、発生します」「 
        /// </summary>
        public event EventHandler OnClickClose;

        /// <summary>
        ///パネルは、「縦に整列値」がクリックされた時、発生します」「 
        /// </summary>
        public event EventHandler OnClickVert;

        /// <summary>
        ///パネルは、「横に整列値」がクリックされた時、発生します」「 
        /// </summary>
        public event EventHandler OnClickHorz;

        /// <summary>
        ///パネルは、「平積み値」がクリックされた時、発生します」「 
        /// </summary>
        public event EventHandler OnClickCascade;

        #endregion Events 
 
        #region Methods (8) 
        public void SetMinImage(Image[] images)
        {
            this.btn_min.SetImages(images);
        }

        /// <summary>
        /// Only stores the array; btn_max keeps its current images until UpdateMaxButton picks
        /// these.
        /// </summary>
        public void SetMaxImage(Image[] max)
        {
            maximg = max;
        }

        /// <summary>
        /// Stores the array and applies it to btn_max at once, so the button shows its restore look
        /// until UpdateMaxButton next runs.
        /// </summary>
        public void SetRestoreImage(Image[] res)
        {
            restoreimg = res;
            this.btn_max.SetImages(res);
        }

        public void SetCloseImage(Image[] images)
        {
            this.btn_close.SetImages(images);
        }

        public void SetVertImage(Image[] images)
        {
            this.btn_vert.SetImages(images);
        }

        public void SetHorzImage(Image[] images)
        {
            this.btn_horz.SetImages(images);
        }

        public void SetPileImage(Image[] images)
        {
            this.btn_pile.SetImages(images);
        }

        /// <summary>
        /// 表示する「最大」ボタンを更新します
        /// </summary>
        public void UpdateMaxButton()
        {
            // The panel must already sit on a form; with no active MDI child the button keeps
            // whatever images it has.
            Form activeform = this.FindForm().ActiveMdiChild;

            if (activeform != null)
            {
                if (activeform.WindowState ==
                    FormWindowState.Maximized)
                {
                    btn_max.SetImages(restoreimg);
                }
                else
                {
                    btn_max.SetImages(maximg);
                }

                // Redraws at once so the swapped images show without waiting for a later paint.
                btn_max.Refresh();
            }
        }

        /// <summary>
        /// クリックされたボタンに応じたイベントハンドラを実行する
        /// </summary>
        private void OnClickButton(object sender, EventArgs e)
        {
            // Chooses the event by comparing sender with each button reference; the event is
            // raised with the panel, not the button, as sender, and nothing happens when it has no
            // subscribers.
            if (sender == btn_min)
            {
                if (this.OnClickMinimize != null)
                {
                    OnClickMinimize(this, e);
                }
            }
            else if (sender == btn_max)
            {
                // The maximize button raises OnClickNormal in both its maximize and its restore
                // look.
                if (this.OnClickNormal != null)
                {
                    OnClickNormal(this, e);
                }
            }
            else if (sender == btn_close)
            {
                if (this.OnClickClose != null)
                {
                    OnClickClose(this, e);
                }
            }
            else if (sender == btn_horz)
            {
                if (this.OnClickHorz != null)
                {
                    OnClickHorz(this, e);
                }
            }
            else if (sender == btn_vert)
            {
                if (this.OnClickVert != null)
                {
                    OnClickVert(this, e);
                }
            }
            else if (sender == btn_pile)
            {
                if (this.OnClickCascade != null)
                {
                    OnClickCascade(this, e);
                }
            }
        }

        #endregion Methods 
 
        #region Constructors (1) 
 /// <summary>
 /// Each button gets a fixed cell from w and h and the same OnClickButton handler; layout stays
 /// suspended until all six are added, and the transparent back colour lets the parent show around
 /// the buttons.
 /// </summary>
 public VVWinButtonPanel()
        {
            this.SuspendLayout();
            this.BackColor = Color.Transparent;

            btn_min = new CustomButton();
            btn_min.Size = new Size(w, h);
            btn_min.Location = new Point(0, 0);
            btn_min.Click +=
                new EventHandler(OnClickButton);
            this.Controls.Add(btn_min);

            btn_max = new CustomButton();
            btn_max.Size = new Size(w, h);
            btn_max.Location = new Point(w, 0);
            btn_max.Click +=
                new EventHandler(OnClickButton);
            this.Controls.Add(btn_max);

            btn_close = new CustomButton();
            btn_close.Size = new Size(w, h);
            btn_close.Location = new Point(w * 2, 0);
            btn_close.Click +=
                new EventHandler(OnClickButton);
            this.Controls.Add(btn_close);

            btn_vert = new CustomButton();
            btn_vert.Size = new Size(w, h);
            btn_vert.Location = new Point(0, h);
            btn_vert.Click +=
                new EventHandler(OnClickButton);
            this.Controls.Add(btn_vert);

            btn_horz = new CustomButton();
            btn_horz.Size = new Size(w, h);
            btn_horz.Location = new Point(w, h);
            btn_horz.Click +=
                new EventHandler(OnClickButton);
            this.Controls.Add(btn_horz);

            btn_pile = new CustomButton();
            btn_pile.Size = new Size(w, h);
            btn_pile.Location = new Point(w * 2, h);
            btn_pile.Click +=
                new EventHandler(OnClickButton);
            this.Controls.Add(btn_pile);

            // Runs the size-change processing once after the buttons are in place, passing null as
            // the event arguments.
            this.OnSizeChanged(null);
            this.ResumeLayout();
        }
 
        #endregion Constructors 
    }
}
