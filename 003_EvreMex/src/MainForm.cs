using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using EvreMex.Database;
using EvreMex.DBForm;
using EvreMex.FormEditor;
using EvreMex.ExtraControl;
using EvreMex.Menu;
using EvreMex.Plugin;
using EvreMex.Properties;
using EvreMex.Shortcuts;
using EvreMex.Tool;

namespace EvreMex
{
    /// <summary>
    /// メインウィンドウ (MDI)。左ドックにプロジェクトツリー、上にツールストリップを置きます
    /// </summary>
    public class MainForm : Form
    {
        private TreeView tree = new TreeView();
        private VVDockPanel leftdock = new VVDockPanel();
        private VVDockPanel rightdock = new VVDockPanel();
        private ToolStrip apptool = new ToolStrip();
        private Panel menurow = new Panel();
        private VVMenuPanel mainmenu = new VVMenuPanel();
        private VVMenuPanel submenu = new VVMenuPanel();
        private VVWinButtonPanel winbuttons = new VVWinButtonPanel();
        private ContextMenuStrip tablemenu = new ContextMenuStrip();
        private StatusStrip status = null;

        public MainForm()
        {
            Text = "EvreMex";
            IsMdiContainer = true;
            ClientSize = new Size(1024, 720);
            FormUtility.MainForm = this;

            // ツリー: データベース → テーブル (Tag = TableData) → 開いたフォーム
            tree.ImageList = new ImageList();
            tree.ImageList.Images.Add("@EFM", Resources.img_EmptyForm);
            tree.ImageList.Images.Add("@DB", Resources.img_Database);
            tree.ImageList.Images.Add("@TBL", Resources.img_Cards);
            tree.HideSelection = false;
            tree.MouseDown += (s, e) => { if (e.Button == MouseButtons.Right) tree.SelectedNode = tree.GetNodeAt(e.Location); };
            tree.NodeMouseDoubleClick += (s, e) => { if (e.Node.Tag is Form) ((Form)e.Node.Tag).Activate(); };
            tablemenu.Opening += OnTableMenuOpening;
            tree.ContextMenuStrip = tablemenu;
            foreach (IVVCardFormPlugin plugin in PluginUtility.EnumPlugins<IVVCardFormPlugin>())
            {
                plugin.GetUtility(VVUtility.util);
                if (plugin.PluginIcon != null) tree.ImageList.Images.Add(plugin.PluginName, plugin.PluginIcon);
                ToolStripMenuItem item = new ToolStripMenuItem(plugin.PluginName, plugin.PluginIcon);
                IVVCardFormPlugin p = plugin;
                item.Click += (s, e) => OpenPluginForm(p);
                tablemenu.Items.Add(item);
            }
            tablemenu.Items.Add(FormEditor.Properties.Resources.str_Script, Plugin.Properties.Resources.ico_script.ToBitmap(), (s, e) => OpenTableScript());

            // ツールストリップ: プログラム全体のコマンド
            AddCommand(Resources.str_sc_New, Resources.img_New, ShortcutType.New);
            AddCommand(Resources.str_sc_Open, null, ShortcutType.Open);
            AddCommand(Resources.str_sc_Connect, Resources.img_ConnectDB, ShortcutType.Connect);
            AddCommand(Resources.str_sc_Save, null, ShortcutType.Save);
            AddCommand(Resources.str_sc_SaveAs, Resources.img_SaveAs, ShortcutType.SaveAs);
            AddCommand(Resources.str_sc_Print, Resources.img_Print, ShortcutType.Print);
            AddCommand(Resources.str_sc_Property, null, ShortcutType.Property);
            apptool.Dock = DockStyle.Top;
            apptool.GripStyle = ToolStripGripStyle.Hidden;

            menurow.Dock = DockStyle.Top;
            menurow.Height = 30;
            mainmenu.Dock = DockStyle.Left;
            mainmenu.Width = 400;
            winbuttons.Dock = DockStyle.Right;
            winbuttons.Width = 45;
            submenu.Dock = DockStyle.Fill;
            menurow.Controls.AddRange(new Control[] { submenu, mainmenu, winbuttons });
            winbuttons.OnClickMinimize += (s, e) => SetChildState(FormWindowState.Minimized);
            winbuttons.OnClickNormal += (s, e) => SetChildState(ActiveMdiChild != null && ActiveMdiChild.WindowState == FormWindowState.Maximized ? FormWindowState.Normal : FormWindowState.Maximized);
            winbuttons.OnClickClose += (s, e) => { if (ActiveMdiChild != null) ActiveMdiChild.Close(); };
            winbuttons.OnClickVert += (s, e) => LayoutMdi(MdiLayout.TileVertical);
            winbuttons.OnClickHorz += (s, e) => LayoutMdi(MdiLayout.TileHorizontal);
            winbuttons.OnClickCascade += (s, e) => LayoutMdi(MdiLayout.Cascade);

            leftdock.LeftDock = true;
            leftdock.Dock = DockStyle.Left;
            leftdock.Width = 240;
            leftdock.AnotherDockPanel = rightdock;
            rightdock.Dock = DockStyle.Right;
            rightdock.Width = 240;
            rightdock.AnotherDockPanel = leftdock;
            Controls.AddRange(new Control[] { leftdock, rightdock, menurow, apptool });
            leftdock.AppendSubPanel(tree, Resources.str_Project, Resources.img_Database);

            FormUtility.OnMainToolChange += tool => mainmenu.ToolStrip = tool;
            FormUtility.OnSubToolChange += tool => submenu.ToolStrip = tool;
            FormUtility.OnStatusStripChange += SetStatusStrip;
            MdiChildActivate += OnMdiChildActivate;
        }

        private void AddCommand(string text, Image image, ShortcutType type)
        {
            ToolStripButton button = new ToolStripButton(text, image, (s, e) => Execute(type));
            button.DisplayStyle = image == null ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.ImageAndText;
            apptool.Items.Add(button);
        }

        private void SetChildState(FormWindowState state)
        {
            if (ActiveMdiChild == null) return;
            ActiveMdiChild.WindowState = state;
            winbuttons.UpdateMaxButton();
        }

        private void SetStatusStrip(StatusStrip ss)
        {
            if (status == ss) return;
            if (status != null) Controls.Remove(status);
            status = ss;
            if (status != null)
            {
                status.Dock = DockStyle.Bottom;
                Controls.Add(status);
            }
        }

        /// <summary>
        /// アクティブな子フォームのツールストリップを表示します
        /// </summary>
        private void OnMdiChildActivate(object sender, EventArgs e)
        {
            IVVForm form = ActiveMdiChild as IVVForm;
            FormUtility.MainToolStrip = form != null ? form.MainToolStrip : null;
            FormUtility.SubToolStrip = form != null ? form.SubToolStrip : null;
            FormUtility.StatusStrip = form != null ? form.StatusStrip : null;
            if (form != null && form.ProjectNode != null) tree.SelectedNode = form.ProjectNode;
            winbuttons.UpdateMaxButton();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            ShortcutType type = ShortcutExecutor.GetShortcutType((Shortcut)keyData);
            if (Execute(type)) return true;
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// プログラム全体のコマンドを実行します。処理しなかったときはfalse
        /// </summary>
        private bool Execute(ShortcutType type)
        {
            IVVForm active = ActiveMdiChild as IVVForm;
            switch (type)
            {
                case ShortcutType.New:
                    NewProject();
                    return true;
                case ShortcutType.Open:
                    using (OpenFileDialog dlg = new OpenFileDialog() { Filter = Resources.str_DBFilter + '|' + Plugin.Properties.Resources.str_AllFilesFilter, Multiselect = true })
                    {
                        if (dlg.ShowDialog(this) == DialogResult.OK) OpenFiles(dlg.FileNames);
                    }
                    return true;
                case ShortcutType.Connect:
                    using (LoginForm login = new LoginForm(false))
                    {
                        if (login.ShowDialog(this) == DialogResult.OK && login.Database != null) AddDatabase(login.Database, login.Database.EditPath);
                    }
                    return true;
                case ShortcutType.Save:
                case ShortcutType.SaveAs:
                    if (active == null) return false;
                    active.OnClickSave(type == ShortcutType.SaveAs);
                    return true;
                case ShortcutType.Print:
                    if (active == null) return false;
                    active.OnClickPrint();
                    return true;
                case ShortcutType.Property:
                    Firebird db = SelectedDatabase();
                    if (db == null) return false;
                    using (VVPropForm prop = new VVPropForm(db)) prop.ShowDialog(this);
                    return true;
            }
            return false;
        }

        private void NewProject()
        {
            using (NewProjForm form = new NewProjForm())
            {
                if (form.ShowDialog(this) != DialogResult.OK) return;
                switch (form.CreateType)
                {
                    case CreateType.LocalDB:
                        string path = (string)form.Option;
                        if (File.Exists(path)) File.Delete(path);
                        AddDatabase(new Firebird(path), path);
                        break;
                    case CreateType.NetworkDB:
                        Firebird db = form.Option as Firebird;
                        if (db != null) AddDatabase(db, db.EditPath);
                        break;
                    case CreateType.Script:
                        ShowEditorForm(new ScriptEditorForm(), null, Resources.str_new_Script);
                        break;
                    case CreateType.Template:
                        ShowEditorForm(new TPEditorForm(), null, Resources.str_new_Template);
                        break;
                }
            }
        }

        /// <summary>
        /// 選ばれたノードのデータベース
        /// </summary>
        private Firebird SelectedDatabase()
        {
            TreeNode node = tree.SelectedNode;
            while (node != null && !(node.Tag is Firebird)) node = node.Parent;
            return node == null ? null : (Firebird)node.Tag;
        }

        private void OnTableMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = tree.SelectedNode == null || !(tree.SelectedNode.Tag is TableData);
        }

        private void OpenPluginForm(IVVCardFormPlugin plugin)
        {
            TableData data = tree.SelectedNode == null ? null : tree.SelectedNode.Tag as TableData;
            if (data == null) return;
            FormUtility.AppendNewPluginForm(data.Table, data.TableNode, plugin);
        }

        /// <summary>
        /// 選ばれたテーブルのスクリプトを開きます
        /// </summary>
        private void OpenTableScript()
        {
            TableData data = tree.SelectedNode == null ? null : tree.SelectedNode.Tag as TableData;
            if (data == null) return;
            ScriptEditorForm form = new ScriptEditorForm(data.Table);
            form.SetText(new DBFormData(data.Table).ScriptCode ?? string.Empty, 0);
            form.ScriptEditor.ResetHistory();
            ShowEditorForm(form, data.TableNode, data.TableNode.Text);
        }

        /// <summary>
        /// エディタ (スクリプト、テンプレート) をツリーに加えて表示します。テーブルのないときはファイルのノードの下に置きます
        /// </summary>
        private void ShowEditorForm(Form form, TreeNode parent, string name)
        {
            TreeNodeEx snode = new TreeNodeEx();
            snode.OnRemoveNode += FormUtility.OnRemoveNode;
            snode.Text = form.Text = name;
            snode.ImageKey = snode.SelectedImageKey = "@EFM";
            snode.Tag = form;
            form.Tag = snode;
            if (parent == null)
            {
                parent = new TreeNodeEx() { Text = name, ImageKey = "@EFM", SelectedImageKey = "@EFM" };
                tree.Nodes.Add(parent);
            }
            parent.Nodes.Add(snode);
            tree.SelectedNode = snode;
            form.MdiParent = this;
            form.Show();
        }

        /// <summary>
        /// データベースとそのテーブルをツリーに加えます
        /// </summary>
        private TreeNode AddDatabase(Firebird db, string name)
        {
            TreeNodeEx dbnode = new TreeNodeEx();
            dbnode.Text = Path.GetFileName(name);
            dbnode.ToolTipText = name;
            dbnode.Tag = db;
            dbnode.ImageKey = dbnode.SelectedImageKey = "@DB";
            foreach (string tablename in db.EnumBaseTable())
            {
                TreeNodeEx tnode = new TreeNodeEx();
                FirebirdTable table = new FirebirdTable(db, tablename);
                tnode.Tag = new TableData(tnode, table);
                tnode.Text = string.IsNullOrEmpty(table.Alias) ? table.TableName : table.Alias;
                tnode.ImageKey = tnode.SelectedImageKey = "@TBL";
                dbnode.Nodes.Add(tnode);
            }
            tree.Nodes.Add(dbnode);
            dbnode.Expand();
            tree.SelectedNode = dbnode;
            return dbnode;
        }

        /// <summary>
        /// ファイルを開きます。データベース (.vv) はツリーへ加えます
        /// </summary>
        public void OpenFiles(string[] files)
        {
            foreach (string file in files)
            {
                if (!File.Exists(file)) continue;
                string ext = Path.GetExtension(file).ToLowerInvariant();
                if (ext == FileUtility.EXT_VV)
                {
                    AddDatabase(new Firebird(file), file);
                }
                else if (ext == FileUtility.EXT_JS)
                {
                    ShowEditorForm(new ScriptEditorForm(file), null, Path.GetFileName(file));
                }
                else if (ext == FileUtility.EXT_VVPRT)
                {
                    ShowEditorForm(new TPEditorForm(file), null, Path.GetFileName(file));
                }
            }
            Activate();
        }
    }
}
