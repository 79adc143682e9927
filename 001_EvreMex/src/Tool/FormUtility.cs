/*
 * Static helpers shared by the forms. NotifyUpdate sends change notifications to every
 * INotifyUpdate tagged on the tree, working on a separate thread. LockWindow covers a form with a
 * snapshot image and disables its controls during long work; UnlockWindow undoes this and takes
 * the overlay LockWindow returned. The ToolStrip and StatusStrip setters only forward values to
 * event subscribers. AppendNewPluginForm creates a tree node, lets a plugin build a form for it,
 * and links the form's lifetime to the node.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using EvreMex.Plugin;
using EvreMex.Database;

namespace EvreMex.Tool
{
    /// <summary>
    /// フォーム処理のユーティリティ関数。フォームから利用します
    /// </summary>
    public class FormUtility
    {
        /// <summary>
        /// メインフォーム参照
        /// </summary>
        private static Form mainform = null;

        /// <summary>
        /// メインフォームのツールストリップが変更されたときに呼び出されます
        /// </summary>
        /// <param name="tool"></param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public delegate void ToolChangeHandler(ToolStrip tool);

        /// <summary>
        /// <see cref="ToolChangeHandler"/>
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public delegate void StatusStripChangeHandler(StatusStrip ss);

        /// <summary>
        /// メインフォームのツールストリップが変更されたときに呼び出されます
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static event ToolChangeHandler OnMainToolChange = null;


        /// <summary>
        /// ツリー上のノードを再帰的に辿り、INotifyUpdateを実装するノードへ更新を通知します
        /// </summary>
        /// <param name="o">通知データ</param>
        private static void NotifyUpdate(object o)
        {
            // Recursive worker: each node's Tag is notified unless it is the same reference as
            // ignore, and then its children are visited.
            NotifyData data = (NotifyData)o;
            foreach (TreeNode node in data.nodes)
            {
                if ((node.Tag is INotifyUpdate) && (node.Tag != data.ignore))
                {
                    ((INotifyUpdate)node.Tag).NotifyUpdate(data.type, data.table, data.param);
                }
                if (node.Nodes != null)
                {
                    // NotifyData is a struct, so child is a copy; changing its nodes leaves the
                    // caller's data, and the foreach over it, untouched.
                    NotifyData child = data;
                    child.nodes = node.Nodes;
                    NotifyUpdate(child);
                }
            }
        }

        private struct NotifyData
        {
            public FirebirdTable table;
            public TreeNodeCollection nodes;
            public INotifyUpdate ignore;
            public UpdateType type;
            public object[] param;
        }

        /// <summary>
        /// Climbs to the root and walks the root's children, so every node in the tree is reached
        /// except the root itself.
        /// </summary>
        public static void NotifyUpdate(TreeNode node, INotifyUpdate ignore, UpdateType type, FirebirdTable table, params object[] param)
        {
            while (node.Parent != null)
            {
                node = node.Parent;
            }
            // The walk runs on a new thread, so this method returns at once and INotifyUpdate
            // implementations are called on that thread rather than the caller's.
            Thread thd = new Thread(NotifyUpdate);
            thd.Start(new NotifyData()
            {
                nodes = node.Nodes,
                ignore = ignore,
                type = type,
                table = table,
                param = param
            });
        }


        public static PictureBox LockWindow(Form form)
        {
            if (form.IsDisposed)
            {
                return null;
            }
            var all = form.Bounds;
            all.X = all.Y = 0;
            var raw = form.ClientRectangle;
            // Offset of the client area inside the whole-window image: with bounds 816x639, client
            // 800x600 and caption 23, X = (816-800)/2 = 8 and Y = (639-600-23)/2 + 23 = 31.
            var src = new Rectangle(
                (all.Width - raw.Width) / 2,
                (all.Height - raw.Height - SystemInformation.CaptionHeight) / 2 + SystemInformation.CaptionHeight,
                raw.Width,
                raw.Height);

            // フォームを画像化
            var bmp = new Bitmap(raw.Width, raw.Height);
            form.DrawToBitmap(bmp, all);

            // 画像化を処理中メッセージで上書きするPictureBox
            var pctbox = new PictureBox();

            // 更新メッセージ表示するまでは表示しないフラグ
            bool drawmessage = false;
            pctbox.Paint += (sender, e) =>
            {
                // Until the timer fires, the overlay shows only the snapshot, so the message
                // appears only if the lock lasts at least one second.
                if (!drawmessage) return;
                
                Graphics g = e.Graphics;
                string message = Properties.LocalRes.str_Updating;
                var font = new Font(form.Font.Name, 10.5f, GraphicsUnit.Point);
                var size = g.MeasureString(message, font);
                var rc = Rectangle.Round(new RectangleF(
                    (pctbox.Width - size.Width) / 2, (pctbox.Height - size.Height) / 2,
                    size.Width, size.Height));
                // The box is grown 5 pixels on each side around the measured text before it is
                // filled and outlined.
                rc.Inflate(5, 5);
                g.FillRectangle(SystemBrushes.Window, rc);
                g.DrawRectangle(SystemPens.WindowText, rc);
                var sf = StringFormat.GenericDefault;
                sf.LineAlignment = StringAlignment.Center;
                sf.Alignment = StringAlignment.Center;
                g.DrawString(message, font, SystemBrushes.WindowText, rc, sf);
                font.Dispose();
            };

            // 生成した画像を貼る
            pctbox.Bounds = raw;
            var buf = new Bitmap(raw.Width, raw.Height);
            var g2 = Graphics.FromImage(buf);
            g2.DrawImage(bmp, raw, src, GraphicsUnit.Pixel);
            g2.Dispose();

            pctbox.BackgroundImage = buf;

            // PictureBoxを表示
            form.Controls.Add(pctbox);
            pctbox.BringToFront();
            pctbox.Focus();

            // 元フォーム上のすべてのコントロールを無効化
            foreach (Control control in form.Controls)
            {
                // The overlay was already added, so this loop disables it as well.
                control.Enabled = false;
            }

            // 画像加工が終わったらタイマー起動して
            // 更新メッセージを表示させる
            var timer = new System.Windows.Forms.Timer();
            timer.Interval = 1000;
            timer.Tick += (sender, e) =>
            {
                drawmessage = true;
                // Tag is cleared before the timer disposes itself, so UnlockWindow will not stop
                // or dispose it a second time.
                pctbox.Tag = null;
                pctbox.Invalidate();
                timer.Stop();
                timer.Dispose();
            };
            // Tag holds the timer so that UnlockWindow can cancel a message that is still pending.
            pctbox.Tag = timer;
            timer.Start();

            return pctbox;
        }

        public static void UnlockWindow(Form form, ref PictureBox pctbox)
        {
            if (form.IsDisposed)
            {
                return;
            }
            // フォーム上にある全コントロールを有効化
            foreach (Control control in form.Controls)
            {
                // Controls are re-enabled even when pctbox is null or was never created.
                control.Enabled = true;
            }
            if (pctbox == null)
            {
                return;
            }
            // LockWindowで貼ったPictureBoxを削除
            var timer = pctbox.Tag as System.Windows.Forms.Timer;
            if (timer != null)
            {
                timer.Stop();
                timer.Dispose();
            }
            form.Controls.Remove(pctbox);
            pctbox.Dispose();
            // Because pctbox is passed by ref, the caller's variable is cleared, and a repeated
            // call only re-enables the controls.
            pctbox = null;
            form.Refresh();
        }

        /// <summary>
        /// メインフォームのツールストリップを設定します
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static ToolStrip MainToolStrip
        {
            set
            {
                // No strip is stored; without subscribers, the assignment has no effect.
                if (OnMainToolChange != null)
                {
                    OnMainToolChange(value);
                }
            }
        }

        /// <summary>
        /// メインフォームを設定します
        /// </summary>
        public static Form MainForm
        {
            get
            {
                return mainform;
            }
            [EditorBrowsable(EditorBrowsableState.Never)]
            set
            {
                mainform = value;
            }
        }

        /// <summary>
        /// <see cref="OnMainToolChange"/>
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static event ToolChangeHandler OnSubToolChange = null;

        /// <summary>
        /// サブフォームのツールストリップを設定します
        /// </summary>
        public static ToolStrip SubToolStrip
        {
            set
            {
                // Like MainToolStrip, the value only reaches OnSubToolChange subscribers.
                if (OnSubToolChange != null)
                {
                    OnSubToolChange(value);
                }
            }
        }

        /// <summary>
        /// ステータスストリップが変更されたときに呼び出されます
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static event StatusStripChangeHandler OnStatusStripChange = null;

        /// <summary>
        /// ステータスストリップの設定します
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static StatusStrip StatusStrip
        {
            set
            {
                if (OnStatusStripChange != null)
                {
                    // Like MainToolStrip, the value only reaches OnStatusStripChange subscribers.
                    OnStatusStripChange(value);
                }
            }
        }

        private static void EnumTarget<T>(TreeNode node, List<T> list, TreeNode ignore)
        {
            foreach (TreeNode n in node.Nodes)
            {
                // Only the ignored node's own Tag is skipped; its descendants are still searched.
                if ((n != ignore) && (n.Tag is T))
                {
                    list.Add((T)(n.Tag));
                }
                EnumTarget<T>(n, list, ignore);
            }
        }
        public static T[] EnumTarget<T>(TreeNode basenode, bool currenttableonly)
        {
            List<T> list = new List<T>();
            TreeNode node;
            // true searches the nodes under basenode's parent; false starts two levels up and so
            // covers the sibling subtrees of that parent as well. basenode must have those
            // ancestors.
            if (currenttableonly)
            {
                node = basenode.Parent;
            }
            else
            {
                node = basenode.Parent.Parent;
            }
            EnumTarget<T>(node, list, basenode);
            return list.ToArray();
        }

        public static void OnRemoveNode(object sender, CancelEventArgs e)
        {
            TreeNodeEx node = sender as TreeNodeEx;
            Form form = node.Tag as Form;
            if (form != null)
            {
                // Closes the form tied to a node when the node is removed; a Tag that is not a
                // Form is ignored.
                form.Close();
            }
        }
        public static IVVForm AppendNewPluginForm(FirebirdTable table, TreeNode tablenode, IVVCardFormPlugin fp)
        {
            TreeNodeEx snode = new TreeNodeEx();
            snode.OnRemoveNode += new CancelEventHandler(OnRemoveNode);
            var tv = tablenode.TreeView;
            var il = tv.ImageList;
            // Uses the plugin's own icon if the tree's image list has one keyed by its name,
            // otherwise the "@EFM" image.
            string key = il.Images.ContainsKey(fp.PluginName) ? fp.PluginName : "@EFM";
            snode.ImageKey = snode.SelectedImageKey = snode.StateImageKey = key;
            snode.Text = snode.Name = fp.PluginName;
            
            // The node is added before CreateVVForm because the plugin receives it, and it is
            // removed again if no form is produced.
            tablenode.Nodes.Add(snode);
            IVVForm form = fp.CreateVVForm(snode, table);
            if (form != null)
            {
                snode.Tag = form;
                snode.EnsureVisible();
                if (form is Form)
                {
                    var child = (Form)form;
                    child.MdiParent = MainForm;
                    // Disposing the form removes its node, which keeps the tree in step with the
                    // open MDI children.
                    child.Disposed += (sender, e) => { snode.Remove(); };
                    snode.Text = child.Text;
                    child.Show();
                    child.Activate();
                }
                // The new node is selected even when the plugin's form is not a Form; the method's
                // result may be null.
                tv.SelectedNode = snode;
            }
            else
            {
                tablenode.Nodes.Remove(snode);
            }
            return form;
        }


    }
}
