/*
 * Shows a dialog for choosing what kind of new item to create. It lists seven built-in entries and
 * then one entry per editor plugin, each drawn by hand with icon, title and wrapped description.
 * Pressing Create turns the selected list position into a CreateType. Some choices then open a
 * further dialog to get a file name or database connection. The caller reads the result from
 * CreateType and Option after the dialog closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using EvreMex.Database;
using EvreMex.Plugin;
using EvreMex.Properties;
using EvreMex.Tool;


namespace EvreMex
{
    /// <summary>
    /// 新規プロジェクトを作成するためのダイアログです。
    /// このクラスはオーナードローを使用しているため、新規編集機能を追加するには、
    /// 直接このクラスのソースを編集する必要があります。
    /// </summary>
    public partial class NewProjForm : Form
    {
        /// <summary>
        /// 新規プロジェクトを作成するためのオプションデータです。
        /// 作成オブジェクトによって入っているもの、値が違います。
        /// </summary>
        object option;

        /// <summary>
        /// One row of the list. The plugin is null for the built-in entries and set for
        /// plugin-supplied ones.
        /// </summary>
        class EditorData
        {
            public string         title;
            public string         explain;
            public Image          icon;
            public IVVEditorPlugin plugin;

            public EditorData(Image _icon, string _title, string _explain, IVVEditorPlugin _plugin = null)
            {
                this.icon  = _icon;
                this.title = _title;
                this.explain = _explain;
                this.icon = _icon;
                this.plugin = _plugin;
            }
        }

        /// <summary>
        /// Stays LocalDB until Create is pressed; CreateType returns this value.
        /// </summary>
        private CreateType ctype = CreateType.LocalDB;

        /// <summary>
        /// NewProjectFormの新しいインスタンスを作成します。
        /// </summary>
        public NewProjForm()
        {
            InitializeComponent();

            // The order of these seven entries matters: btnCreate_Click casts the selected index
            // directly to CreateType, so position 0 must match the CreateType with value 0, and so
            // on.
            var data = new List<EditorData>();
            data.Add(new EditorData(Resources.img_new_formedit, Resources.str_new_Form,   Resources.str_new_ExplainForm));
            data.Add(new EditorData(Resources.img_new_table,    Resources.str_new_CardFile,     Resources.str_new_ExplainCard));
            data.Add(new EditorData(Resources.img_new_database, Resources.str_new_Database,     Resources.str_new_ExplainRegular));
            data.Add(new EditorData(Resources.img_new_netdb,    Resources.str_new_NetDB,    Resources.str_new_ExplainNet));
            data.Add(new EditorData(Resources.img_new_template, Resources.str_new_Template, Resources.str_new_ExplainTemplate));
            data.Add(new EditorData(Resources.img_new_script,   Resources.str_new_Script,   Resources.str_new_ExplainScript));
            data.Add(new EditorData(Resources.img_new_syntax,   Resources.str_new_Syntax,   Resources.str_new_ExplainSyntax));

            // Plugin entries follow the built-ins. A plugin whose image, name or description
            // throws is left out of the list instead of stopping the dialog.
            foreach (var plugin in PluginUtility.EnumPlugins<IVVEditorPlugin>())
            {
                try
                {
                    data.Add(new EditorData(plugin.DescriptionImage, plugin.PluginName, plugin.PluginDescription, plugin));
                }
                catch (Exception)
                {
                }
            }

            list.Items.AddRange(data.ToArray());
            // Preselecting the first entry means SelectedIndex is not -1 when Create is pressed
            // straight away.
            list.SelectedIndex = 0;
        }


        #region オーナードロー

        /// <summary>
        /// リストボックスの項目を描画します。
        /// </summary>
        /// <param name="sender">
        /// リストボックスのオブジェクトです。
        /// </param>
        /// <param name="e">
        /// イベント情報です。
        /// </param>
        private void OnDawListItem(object sender, DrawItemEventArgs e)
        {
            Graphics    g = e.Graphics;
            Rectangle   b = e.Bounds;
            Brush  back;
            Brush  fore;
            
            // A selected row gets a rounded, vertically graded highlight; other rows are filled
            // flat with the window colour.
            if((e.State & DrawItemState.Selected) != 0)
            {
                back = SystemBrushes.Highlight;
                fore = SystemBrushes.HighlightText;

                Rectangle rect = b;
                // Shrinking by one pixel keeps the right and bottom edges of the outline inside
                // the item bounds when the path is stroked.
                rect.Height -= 1; rect.Width -= 1;
                GraphicsPath path = new GraphicsPath();
                // Each corner arc sits in a 6 by 6 box, giving a radius of 3, which is why the
                // straight edges start and end 3 pixels in from each corner.
                path.AddArc(new Rectangle(rect.Left , rect.Top , 6, 6), 180, 90);
                path.AddLine(rect.Left + 3, rect.Top, rect.Right - 3, rect.Top);
                path.AddArc(new Rectangle(rect.Right - 6, rect.Top, 6, 6), -90, 90);
                path.AddLine(rect.Right, rect.Top + 3, rect.Right, rect.Bottom -3);
                path.AddArc(new Rectangle(rect.Right - 6, rect.Bottom - 6, 6, 6), 0, 90);
                path.AddLine(rect.Right -3, rect.Bottom, rect.Left + 3, rect.Bottom);
                path.AddArc(new Rectangle(rect.Left, rect.Bottom - 6, 6, 6), 90, 90);
                path.CloseFigure();

                var brush = new LinearGradientBrush(rect, ControlPaint.LightLight(SystemColors.Highlight), SystemColors.Highlight, LinearGradientMode.Vertical);
                g.FillPath(brush, path);
                g.DrawPath(SystemPens.Highlight, path);
                brush.Dispose();
            }
            else
            {
                back = SystemBrushes.Window;
                fore = SystemBrushes.WindowText;

                g.FillRectangle(back, b);
            }

            EditorData item = (EditorData)this.list.Items[e.Index];
            // Draws the top-left 64 by 64 pixels of the icon, inset 10 pixels from the row's
            // corner.
            g.DrawImage(item.icon, new Rectangle(b.X + 10, b.Y + 10, 64, 64), new Rectangle(0, 0, 64, 64), GraphicsUnit.Pixel);

            // Text starts 84 pixels right of the row edge: 10 margin, 64 icon and a 10 pixel gap,
            // and 5 pixels down for the bold title.
            b.X += 84; b.Width -= 84; b.Y += 5;
            Font   font  = new Font(FontFamily.GenericSansSerif, 10.5f, FontStyle.Bold,    GraphicsUnit.Point);
            g.DrawString(item.title, font, fore, b.X, b.Y);

            // The description starts one title line lower and uses the remaining height of the
            // row.
            b.Y += font.Height; b.Height -= font.Height;
            font.Dispose();
            StringFormat format = StringFormat.GenericDefault;
            // NoWrap is cleared so the description wraps inside the rectangle instead of running
            // off to the right.
            format.FormatFlags &= ~ StringFormatFlags.NoWrap;
            format.LineAlignment = StringAlignment.Near;
            format.Alignment = StringAlignment.Near;
            font = new Font(FontFamily.GenericSansSerif, 9F, GraphicsUnit.Point);
            g.DrawString(item.explain, font, fore, b, format);
            font.Dispose();
        }

        #endregion


        #region 公開プロパティ

        public CreateType CreateType { get { return ctype; } }

        /// <summary>
        /// 新規ファイル作成で使用するためのオプションデータを取得します。
        /// </summary>
        public object Option { get { return option; } }

        #endregion


        /// <summary>
        /// The button's DialogResult is OK, so the dialog closes with OK after this handler unless
        /// a sub-dialog below is cancelled.
        /// </summary>
        private void btnCreate_Click(object sender, EventArgs e)
        {
            // The list index becomes the creation type by position.
            ctype = (CreateType)list.SelectedIndex;
            option = null;

            if (ctype == CreateType.CardFile)
            {
                var dlg = new OpenFileDialog()
                { Title = Properties.Resources.str_new_SelTmplFile,
                  CheckFileExists = true,
                  Filter = Plugin.Properties.Resources.str_TemplateFilter + '|' + Plugin.Properties.Resources.str_AllFilesFilter };

                // Cancelling the file or login dialog cancels the whole new-item dialog, so the
                // caller does not get a CreateType without its Option.
                if (dlg.ShowDialog() == DialogResult.Cancel)
                {
                    this.DialogResult = DialogResult.Cancel;
                    return;
                }
                // For this choice Option is the path of the chosen template file, which must
                // already exist.
                option = dlg.FileName;
            }
            else if (ctype == CreateType.LocalDB)
            {
                var dlg = new SaveFileDialog()
                { Title = Properties.Resources.str_new_SelDBFile,
                  OverwritePrompt = true,
                  Filter = Resources.str_DBFilter + '|' + Plugin.Properties.Resources.str_AllFilesFilter };

                if (dlg.ShowDialog() == DialogResult.Cancel)
                {
                    this.DialogResult = DialogResult.Cancel;
                    return;
                }
                option = dlg.FileName;
            }
            else if (ctype == CreateType.NetworkDB)
            {
                var login = new LoginForm(true);

                if (login.ShowDialog() == DialogResult.Cancel)
                {
                    this.DialogResult = DialogResult.Cancel;
                    return;
                }
                option = login.Database;
            }
            else
            {
                // Every other choice takes the row's plugin as Option, which is null for the
                // built-in entries.
                option = ((EditorData)list.SelectedItem).plugin;
            }
        }
    }
}
