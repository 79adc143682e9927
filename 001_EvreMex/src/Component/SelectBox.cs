/*
 * A modal dialog that shows a message above a list and lets the user pick one item, with OK and
 * Cancel buttons. The constructor lays out fixed-size controls in a fixed 320×240 client area and
 * fills the list. The static ShowSelectBox shows the dialog over a parent and turns its outcome
 * into a list index.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EvreMex.Component
{
    /// <summary>
    /// 項目を1つ選ぶダイアログ
    /// </summary>
    public class SelectBox : Form
    {
        private Label lblMessage = new Label();
        private ListBox lstItems = new ListBox();
        private Button btnOK = new Button();
        private Button btnCancel = new Button();

        public SelectBox(string message, object[] items, string title)
        {
            Text = title ?? string.Empty;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 240);
            lblMessage.Text = message ?? string.Empty;
            lblMessage.SetBounds(8, 8, 304, 32);
            lstItems.SetBounds(8, 44, 304, 152);
            if (items != null) lstItems.Items.AddRange(items);
            // The first item is preselected so that pressing OK at once returns 0. With no items
            // SelectedIndex stays -1, so OK also yields -1.
            if (lstItems.Items.Count > 0) lstItems.SelectedIndex = 0;
            // Setting DialogResult on a modal form closes it, so a double-click acts as OK, but
            // only while an item is selected.
            lstItems.DoubleClick += (s, e) => { if (lstItems.SelectedIndex >= 0) DialogResult = DialogResult.OK; };
            btnOK.Text = Plugin.Properties.Resources.str_OK;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.SetBounds(152, 204, 76, 26);
            btnCancel.Text = Plugin.Properties.Resources.str_Cancel;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(236, 204, 76, 26);
            // Enter presses OK and Esc presses Cancel.
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { lblMessage, lstItems, btnOK, btnCancel });
        }

        /// <summary>
        /// 選ばれた項目の位置を返します。キャンセルは-1
        /// </summary>
        public static int ShowSelectBox(Control parent, string message, object[] items, string title)
        {
            using (SelectBox box = new SelectBox(message, items, title))
            {
                // Any result other than OK, including closing the window, gives -1. The index is
                // read inside the using block, before the dialog is disposed.
                if (box.ShowDialog(parent) != DialogResult.OK) return -1;
                return box.lstItems.SelectedIndex;
            }
        }
    }
}
