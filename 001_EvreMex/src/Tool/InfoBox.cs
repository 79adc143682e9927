/*
 * Shows a modal information message with an icon and a do-not-show check box, and reports the
 * state of that check box. The state is copied only in the OK click handler, so closing the window
 * any other way leaves DontShow false.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvreMex.Tool
{
    public partial class InfoBox : Form
    {
        private bool dontshow;

        public InfoBox(string title, string message)
        {
            InitializeComponent();
            this.Text = title;
            lblMessage.Text = message;
            pctInfo.Image = SystemIcons.Information.ToBitmap();
        }

        public bool DontShow { get { return dontshow; } }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.dontshow = chkDontShow.Checked;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        public static bool ShowInfoBox(Control parent, string title, string message)
        {
            InfoBox infobox = new InfoBox(title, message);
            infobox.ShowDialog(parent);
            return infobox.DontShow;
        }
    }
}
