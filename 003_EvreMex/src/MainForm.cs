/*
 * Builds the MDI main window. A project tree in the left dock holds the open databases, their
 * tables and the open editors. A toolbar carries commands for the whole program, and a menu row
 * shows the active child's own toolbars. Each tree node's Tag says what it is: a Firebird
 * database, a TableData table, or a Form. Most commands find their target by walking up from the
 * selected node. Shortcut keys, right-button mouse gestures and toolbar buttons all reach Execute,
 * which acts by itself or passes Save and Print to the active IVVForm child. Several events track
 * which child is in front, so the toolbars and the Save and Print buttons follow it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using EvreMex.Component;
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
    public class MainForm : Form, IMessageFilter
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
        private ContextMenuStrip dbmenu = new ContextMenuStrip();
        /// <summary>
        /// The status strip now docked at the bottom, or null. SetStatusStrip swaps it.
        /// </summary>
        private StatusStrip status = null;
        /// <summary>
        /// Kept so that UpdateCommands can enable them, and so that Execute can refuse keyboard
        /// Save and Print while they are off.
        /// </summary>
        private ToolStripButton savebutton, saveasbutton, printbutton;
        /// <summary>
        /// Collects the right-button drag path between the press and the release, for
        /// PreFilterMessage.
        /// </summary>
        private MouseGesture gesture = new MouseGesture();

        public MainForm()
        {
            Text = "EvreMex";
            IsMdiContainer = true;
            ClientSize = new Size(1024, 720);
            FormUtility.MainForm = this;

            // ツリー: データベース → テーブル (Tag = TableData) → 開いたフォーム
            tree.ImageList = new ImageList();
            // Nodes use these keys as ImageKey later, and plugin icons are added under the
            // plugin's name.
            tree.ImageList.Images.Add("@EFM", Resources.img_EmptyForm);
            tree.ImageList.Images.Add("@DB", Resources.img_Database);
            tree.ImageList.Images.Add("@TBL", Resources.img_Cards);
            tree.HideSelection = false;
            // A right press first selects the node under the pointer, so the context menus act on
            // that node. On empty space the selection becomes null.
            tree.MouseDown += (s, e) => { if (e.Button == MouseButtons.Right) tree.SelectedNode = tree.GetNodeAt(e.Location); };
            // Double-clicking an editor node brings its form to the front.
            tree.NodeMouseDoubleClick += (s, e) => { if (e.Node.Tag is Form) ((Form)e.Node.Tag).Activate(); };
            tablemenu.Opening += OnTableMenuOpening;
            tree.ContextMenuStrip = tablemenu;
            foreach (IVVCardFormPlugin plugin in PluginUtility.EnumPlugins<IVVCardFormPlugin>())
            {
                // Each plugin receives the shared utility before its menu item is made.
                plugin.GetUtility(VVUtility.util);
                if (plugin.PluginIcon != null) tree.ImageList.Images.Add(plugin.PluginName, plugin.PluginIcon);
                ToolStripMenuItem item = new ToolStripMenuItem(plugin.PluginName, plugin.PluginIcon);
                // p holds this plugin for the click handler below.
                IVVCardFormPlugin p = plugin;
                item.Click += (s, e) => OpenPluginForm(p);
                tablemenu.Items.Add(item);
            }
            AddTableDataCommands();
            tablemenu.Items.Add(FormEditor.Properties.Resources.str_Script, Plugin.Properties.Resources.ico_script.ToBitmap(), (s, e) => OpenTableScript());

            // ツールストリップ: プログラム全体のコマンド
            AddCommand(Resources.str_sc_New, Resources.img_New, ShortcutType.New);
            // Buttons given no image show text only (see AddCommand).
            AddCommand(Resources.str_sc_Open, null, ShortcutType.Open);
            AddCommand(Resources.str_sc_Connect, Resources.img_ConnectDB, ShortcutType.Connect);
            savebutton = AddCommand(Resources.str_sc_Save, null, ShortcutType.Save);
            saveasbutton = AddCommand(Resources.str_sc_SaveAs, Resources.img_SaveAs, ShortcutType.SaveAs);
            printbutton = AddCommand(Resources.str_sc_Print, Resources.img_Print, ShortcutType.Print);
            AddCommand(Resources.str_sc_Property, null, ShortcutType.Property);
            AddConfigCommand();
            apptool.Dock = DockStyle.Top;
            apptool.GripStyle = ToolStripGripStyle.Hidden;

            menurow.Dock = DockStyle.Top;
            menurow.Height = 30;
            mainmenu.Dock = DockStyle.Left;
            mainmenu.Width = 400;
            winbuttons.Dock = DockStyle.Right;
            winbuttons.Width = 45;
            submenu.Dock = DockStyle.Fill;
            // submenu is added first, so it fills the space left after mainmenu docks 400 pixels
            // on the left and winbuttons 45 pixels on the right.
            menurow.Controls.AddRange(new Control[] { submenu, mainmenu, winbuttons });
            winbuttons.OnClickMinimize += (s, e) => SetChildState(FormWindowState.Minimized);
            // Acts as a toggle: a maximized child goes back to normal, anything else asks for
            // maximized. SetChildState ignores the request when there is no child.
            winbuttons.OnClickNormal += (s, e) => SetChildState(ActiveMdiChild != null && ActiveMdiChild.WindowState == FormWindowState.Maximized ? FormWindowState.Normal : FormWindowState.Maximized);
            winbuttons.OnClickClose += (s, e) => { if (ActiveMdiChild != null) ActiveMdiChild.Close(); };
            winbuttons.OnClickVert += (s, e) => LayoutMdi(MdiLayout.TileVertical);
            winbuttons.OnClickHorz += (s, e) => LayoutMdi(MdiLayout.TileHorizontal);
            winbuttons.OnClickCascade += (s, e) => LayoutMdi(MdiLayout.Cascade);

            leftdock.LeftDock = true;
            leftdock.Dock = DockStyle.Left;
            leftdock.Width = 240;
            // Each dock panel is told about the other one.
            leftdock.AnotherDockPanel = rightdock;
            rightdock.LeftDock = false;
            rightdock.Dock = DockStyle.Right;
            rightdock.Width = 240;
            rightdock.AnotherDockPanel = leftdock;
            // The MdiClient made by IsMdiContainer is already in Controls and fills what is left.
            // Docking lays out the last control first, so apptool sits at the very top with
            // menurow under it, then the right and left docks take the sides.
            Controls.AddRange(new Control[] { leftdock, rightdock, menurow, apptool });
            leftdock.AppendSubPanel(tree, Resources.str_Project, Resources.img_Database);

            // The active child's strips reach the menu row through FormUtility's events, which
            // OnMdiChildActivate triggers by setting its properties.
            FormUtility.OnMainToolChange += tool => mainmenu.ToolStrip = tool;
            FormUtility.OnSubToolChange += tool => submenu.ToolStrip = tool;
            FormUtility.OnStatusStripChange += SetStatusStrip;
            MdiChildActivate += OnMdiChildActivate;
            // Mono では子のクリックや別の子を閉じたときに MdiChildActivate が来ないことがあるので、
            // 子の Activated と子が閉じて外れたときにも同じ処理をします
            foreach (Control c in Controls)
            {
                // Only the MdiClient holds the children. Each child added to it gets the same
                // handler on Activated.
                if (!(c is MdiClient)) continue;
                c.ControlAdded += (s, e) => ((Form)e.Control).Activated += OnMdiChildActivate;
                c.ControlRemoved += OnMdiChildActivate;
            }
            // Selecting a table node can enable Save, so the commands are worked out again on
            // every selection.
            tree.AfterSelect += (s, e) => UpdateCommands();
            // 開いたデータベースは終了時に閉じます (ファイナライザに任せない)
            FormClosed += (s, e) =>
            {
                // The filter added at the end of the constructor is removed when the window
                // closes.
                Application.RemoveMessageFilter(this);
                // Only top-level nodes are checked, because AddDatabase puts databases there.
                foreach (TreeNode node in tree.Nodes)
                {
                    if (node.Tag is Firebird) ((Firebird)node.Tag).Dispose();
                }
            };
            InitDatabaseMenu();
            UpdateCommands();
            // From here on, PreFilterMessage sees every message the application's loop dispatches.
            Application.AddMessageFilter(this);
        }

        private ToolStripButton AddCommand(string text, Image image, ShortcutType type)
        {
            // The lambda captures type, so each button runs Execute with its own command, the same
            // path that shortcut keys take.
            ToolStripButton button = new ToolStripButton(text, image, (s, e) => Execute(type));
            button.DisplayStyle = image == null ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.ImageAndText;
            apptool.Items.Add(button);
            return button;
        }

        /// <summary>
        /// 保存と印刷はアクティブな子フォームの EnableMenus (テーブルノードが選ばれていればカードファイルの保存) で有効にします。
        /// 印刷するのはデザイナとスクリプトエディタだけです (テンプレートエディタの印刷には処理がありません)
        /// </summary>
        private void UpdateCommands()
        {
            IVVForm active = ActiveMdiChild as IVVForm;
            EnableType menus = active != null ? active.EnableMenus : EnableType.NONE;
            // Save is on when a table node is selected, which SaveCardFile handles, or when the
            // active child reports SAVE.
            savebutton.Enabled = saveasbutton.Enabled = SelectedTableData() != null || (menus & EnableType.SAVE) != 0;
            // Example: a TPEditorForm reports SAVE | UNDO, so Save is on and Print is off.
            printbutton.Enabled = menus != EnableType.NONE && !(active is TPEditorForm);
        }

        private void SetChildState(FormWindowState state)
        {
            if (ActiveMdiChild == null) return;
            ActiveMdiChild.WindowState = state;
            // The max button is updated to match the child's new state.
            winbuttons.UpdateMaxButton();
        }

        private void SetStatusStrip(StatusStrip ss)
        {
            // Passing the same strip does nothing. Otherwise the old strip leaves Controls before
            // the new one docks at the bottom, and null just removes the old one.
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
            // A child that is not an IVVForm, or no child at all, clears all three strips.
            FormUtility.MainToolStrip = form != null ? form.MainToolStrip : null;
            FormUtility.SubToolStrip = form != null ? form.SubToolStrip : null;
            FormUtility.StatusStrip = form != null ? form.StatusStrip : null;
            // The tree follows the active child by selecting its node.
            if (form != null && form.ProjectNode != null) tree.SelectedNode = form.ProjectNode;
            winbuttons.UpdateMaxButton();
            UpdateCommands();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // keyData is used as a Shortcut to look up a command. A key that maps to nothing
            // Execute handles goes on to the base handling.
            ShortcutType type = ShortcutExecutor.GetShortcutType((Shortcut)keyData);
            if (Execute(type)) return true;
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// マウスジェスチャー: メインウィンドウとその子の上で右ボタンを押したまま動かした跡を、離したときに
        /// 設定されたキーとして、キーを押したときと同じくアクティブな子のフォーカスのあるコントロールから
        /// ProcessCmdKey へ渡します。コマンドになったときはショートカット メニューを開きません
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            Control c = Control.FromHandle(m.HWnd);
            // Only messages for this window or its descendants count. Returning false lets every
            // other message pass unchanged.
            if (c == null || c.TopLevelControl != this) return false;
            // A right press starts a new path.
            if (m.Msg == 0x204) gesture.Begin();    // WM_RBUTTONDOWN
            // Moves with the right button held add screen points. LParam packs x in its low 16
            // bits and y in its high 16 bits, and the short casts keep negative coordinates.
            if (m.Msg == 0x200 && ((int)m.WParam & 2) != 0)    // WM_MOUSEMOVE, MK_RBUTTON
                gesture.Moving(c.PointToScreen(new Point((short)(int)m.LParam, (short)((int)m.LParam >> 16))));
            // Only the release is acted on, and all other messages go on to their control.
            if (m.Msg != 0x205) return false;    // WM_RBUTTONUP
            // The path is read and then reset before anything is decided, so an old path never
            // carries into the next gesture.
            Shortcut sc = ShortcutExecutor.GetShortcutKey(gesture);
            gesture.Begin();
            if (sc == Shortcut.None) return false;
            // Capture is released here because the release message is swallowed below.
            c.Capture = false;
            // Starts from the active child, or from this window when there is none, and follows
            // ActiveControl down nested containers to the innermost focused control, where a real
            // key press would arrive.
            Control target = (Control)ActiveMdiChild ?? this;
            while (target is ContainerControl && ((ContainerControl)target).ActiveControl != null) target = ((ContainerControl)target).ActiveControl;
            // A WM_KEYDOWN message for that control carries only the key-code part of the
            // shortcut; the modifiers travel in the keyData argument.
            Message key = Message.Create(target.Handle, 0x100, (IntPtr)(int)((Keys)sc & Keys.KeyCode), IntPtr.Zero);    // WM_KEYDOWN
            // ProcessCmdKey is protected, so it is called through reflection. The default Control
            // implementation passes unhandled keys to the parent, so the call can reach this
            // window's own override and Execute.
            typeof(Control).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, new object[] { key, (Keys)sc });
            // Returning true swallows the right-button release, which stops the context menu from
            // opening.
            return true;
        }

        /// <summary>
        /// プログラム全体のコマンドを実行します。処理しなかったときはfalse
        /// </summary>
        private bool Execute(ShortcutType type)
        {
            // active is null when there is no child or the child is not an IVVForm.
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
                    // Keys arrive even while the button is off, so this check stops keyboard Save
                    // when nothing can be saved.
                    if (!savebutton.Enabled) return false;
                    // A selected table node takes priority over the active child. SaveCardFile
                    // returns true whenever it handled the save, including a cancel.
                    if (SaveCardFile(type == ShortcutType.SaveAs)) return true;
                    if (active == null) return false;
                    active.OnClickSave(type == ShortcutType.SaveAs);
                    return true;
                case ShortcutType.Print:
                    // Print is enabled only when UpdateCommands saw an IVVForm child, which is
                    // what lets active be used here.
                    if (!printbutton.Enabled) return false;
                    active.OnClickPrint();
                    return true;
                case ShortcutType.Property:
                    // Properties act on the database that owns the selected node.
                    Firebird db = SelectedDatabase();
                    if (db == null) return false;
                    using (VVPropForm prop = new VVPropForm(db)) prop.ShowDialog(this);
                    return true;
            }
            // Any command not listed returns false, so ProcessCmdKey passes the key on.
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
                        // A file already at the chosen path is deleted before the database object
                        // is made for that path.
                        if (File.Exists(path)) File.Delete(path);
                        AddDatabase(new Firebird(path), path);
                        break;
                    case CreateType.NetworkDB:
                        Firebird db = form.Option as Firebird;
                        // Option is expected to be a Firebird here; anything else is ignored.
                        if (db != null) AddDatabase(db, db.EditPath);
                        break;
                    case CreateType.FormDesigner:
                        OpenEditor(new EvreMex.FormEditor.EditorForm());
                        break;
                    case CreateType.CardFile:
                        try
                        {
                            // Option is the chosen definition file. It stays open only while
                            // CreateCardFile runs, and its base name is offered as the table name.
                            using (FileStream fs = File.OpenRead((string)form.Option))
                                CreateCardFile(fs, Path.GetFileNameWithoutExtension((string)form.Option));
                        }
                        catch (Exception ex)
                        {
                            // フォーム定義 (.vvfrm) でないファイルは読めない理由をファイル名と共に示します
                            MessageBox.Show(this, form.Option + Environment.NewLine + Environment.NewLine + ex.Message, Resources.str_Information, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                        break;
                    case CreateType.Script:
                        // New editors have no table, so ShowEditorForm puts each one under a new
                        // top-level node.
                        ShowEditorForm(new ScriptEditorForm(), null, Resources.str_new_Script);
                        break;
                    case CreateType.Template:
                        ShowEditorForm(new TPEditorForm(), null, Resources.str_new_Template);
                        break;
                }
            }
        }

        /// <summary>
        /// 設定 (ConfigForm) を開くボタン。ShortcutType に設定のコマンドはないのでボタンだけ置きます
        /// </summary>
        private void AddConfigCommand()
        {
            // The dialog is modal and is disposed when it closes.
            ToolStripButton button = new ToolStripButton(Properties.Resources.str_Settings, null, (s, e) =>
            {
                using (ConfigForm form = new ConfigForm()) form.ShowDialog(this);
            });
            button.DisplayStyle = ToolStripItemDisplayStyle.Text;
            apptool.Items.Add(button);
        }

        /// <summary>
        /// データベース ノードのメニュー: 定義ファイルからテーブルを追加
        /// </summary>
        private void InitDatabaseMenu()
        {
            ToolStripMenuItem item = new ToolStripMenuItem(Resources.str_InputNewTable);
            item.Click += (s, e) => AddTableFromDefine();
            dbmenu.Items.Add(item);
            // The tree's own context menu is tablemenu, which opens only on table nodes. Database
            // nodes get dbmenu on mouse up, using the node that the right press selected.
            tree.MouseUp += (s, e) =>
            {
                if (e.Button == MouseButtons.Right && tree.SelectedNode != null && tree.SelectedNode.Tag is Firebird)
                    dbmenu.Show(tree, e.Location);
            };
        }

        /// <summary>
        /// フォーム定義ファイル (.vvfrm) を選び、名前を付けて新しいテーブルを作ります
        /// </summary>
        private void AddTableFromDefine()
        {
            // Reached only from dbmenu, which is shown only for a Firebird node.
            TreeNode dbnode = tree.SelectedNode;
            Firebird db = dbnode.Tag as Firebird;
            FileDialogEx dlg = new FileDialogEx(true);
            dlg.Title = Resources.str_InputNewTableMsg;
            dlg.Filter = Plugin.Properties.Resources.str_TemplateFilter + '|' + Plugin.Properties.Resources.str_AllFilesFilter;
            dlg.FileMustExist = true;
            // option is built around the dialog before it is shown, and supplies the table name
            // and alias afterwards.
            OpenTableOption option = new OpenTableOption(db, dlg);
            if (dlg.ShowDialog(this) != DialogResult.OK) return;

            FirebirdTable table = new FirebirdTable(db, option.TableName);
            byte[] define;
            string script;
            System.Collections.Generic.Dictionary<DBAttrType, string> attributes;
            using (FileStream fs = File.OpenRead(dlg.FileName))
            {
                // The file is split into the stored definition bytes, the script text and the
                // attributes, which are then written to the new table.
                DBFormData.SplitFormDefine(fs, out define, out script, out attributes);
            }
            table.StoreFormDefine(define, script, attributes);
            table.Alias = option.AliasName;
            new DBFormData(table);  // 部品ごとの列とサブ テーブルを作ります

            TreeNodeEx tnode = new TreeNodeEx();
            tnode.Tag = new TableData(tnode, table);
            tnode.Text = table.Alias;
            // The new table node goes under the database it was created in.
            tnode.ImageKey = tnode.SelectedImageKey = "@TBL";
            dbnode.Nodes.Add(tnode);
            dbnode.Expand();
        }

        /// <summary>
        /// 選ばれたノードのデータベース
        /// </summary>
        private Firebird SelectedDatabase()
        {
            // Walks up to the first database node. Example: a table node, or an editor under a
            // table, gives its database; a node outside any database gives null.
            TreeNode node = tree.SelectedNode;
            while (node != null && !(node.Tag is Firebird)) node = node.Parent;
            return node == null ? null : (Firebird)node.Tag;
        }

        private void OnTableMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The menu opens only on table nodes, and the right-press handler has already selected
            // the node under the pointer.
            e.Cancel = tree.SelectedNode == null || !(tree.SelectedNode.Tag is TableData);
        }

        private void OpenPluginForm(IVVCardFormPlugin plugin)
        {
            TableData data = tree.SelectedNode == null ? null : tree.SelectedNode.Tag as TableData;
            if (data == null) return;
            // The plugin's form opens on the selected table and hangs under that table's node.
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
            // Loads the table's stored script, or an empty string when there is none, then resets
            // the editor's history.
            form.SetText(new DBFormData(data.Table).ScriptCode ?? string.Empty, 0);
            form.ScriptEditor.ResetHistory();
            // The script editor goes under the table node and takes its caption.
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
            // The node and the form point at each other through Tag. Double-clicking the node
            // activates the form, and the form finds its node as its ProjectNode.
            snode.Tag = form;
            form.Tag = snode;
            if (parent == null)
            {
                // With no parent, a top-level node with the same name and icon is made to hold the
                // editor node.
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
            // The tree shows only the file name, and the full name is in the tooltip.
            dbnode.Text = Path.GetFileName(name);
            dbnode.ToolTipText = name;
            dbnode.Tag = db;
            dbnode.ImageKey = dbnode.SelectedImageKey = "@DB";
            // One node per base table, showing the alias when it is set and the table name
            // otherwise.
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
            // Returned so that OpenCardFile can keep the work database's node.
            return dbnode;
        }

        /// <summary>
        /// フォーム エディタをプロジェクト ツリーに加えて表示します
        /// </summary>
        private void OpenEditor(EvreMex.FormEditor.EditorForm editor)
        {
            TreeNodeEx node = new TreeNodeEx();
            node.OnRemoveNode += FormUtility.OnRemoveNode;
            node.Tag = editor;
            node.Text = editor.Text;
            node.ImageKey = node.SelectedImageKey = "@EFM";
            tree.Nodes.Add(node);
            // Set before Show so the form can find its node from the start.
            editor.Tag = node;
            editor.MdiParent = this;
            editor.Show();
            editor.Activate();
        }

        /// <summary>
        /// フォーム定義からテーブル (カード ファイル) を選ばれたデータベースに作り、カード型フォームで開きます
        /// </summary>
        public void CreateCardFile(Stream define, string name)
        {
            // Uses the database that contains the selected node, if there is one.
            TreeNode dbnode = tree.SelectedNode;
            while (dbnode != null && !(dbnode.Tag is Firebird)) dbnode = dbnode.Parent;
            if (dbnode == null)
            {
                // With no database selected: one open database is used directly, several give a
                // choice where cancel stops, and none shows a message and stops.
                List<TreeNode> dbs = new List<TreeNode>();
                foreach (TreeNode n in tree.Nodes) if (n.Tag is Firebird) dbs.Add(n);
                if (dbs.Count == 1) dbnode = dbs[0];
                else if (dbs.Count > 1)
                {
                    int sel = SelectBox.ShowSelectBox(this, Resources.str_Project, dbs.ConvertAll(n => (object)n.Text).ToArray(), Text);
                    if (sel < 0) return;
                    dbnode = dbs[sel];
                }
                else
                {
                    MessageBox.Show(this, Resources.str_NoDBFile, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
            Firebird db = (Firebird)dbnode.Tag;
            string msg;
            // Asks again until the name is valid and not taken, and cancel leaves with nothing
            // created. The existence check uses the upper-case name, so "cards" is checked as
            // "CARDS".
            while (true)
            {
                using (InputBox box = new InputBox(Resources.str_InputNewTable, Resources.str_InputNewTableMsg))
                {
                    box.InputText = name;
                    if (box.ShowDialog(this) != DialogResult.OK) return;
                    name = box.InputText;
                }
                if (!ReserveWord.CheckNameIsValid(name, out msg)) MessageBox.Show(this, msg, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else if (db.ExistTable(name.ToUpper())) MessageBox.Show(this, FormEditor.Properties.Resources.str_ExistName, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else break;
            }
            FirebirdTable table = EvreMex.FormEditor.EditorForm.Publish(db, name, define);
            TreeNodeEx tnode = new TreeNodeEx();
            tnode.Tag = new TableData(tnode, table);
            tnode.Text = table.Alias;
            tnode.ImageKey = tnode.SelectedImageKey = "@TBL";
            dbnode.Nodes.Add(tnode);
            tree.SelectedNode = tnode;
            // The new table opens in the first plugin whose form type is DataBaseForm. If none
            // matches, the table is only added to the tree.
            foreach (IVVCardFormPlugin plugin in PluginUtility.EnumPlugins<IVVCardFormPlugin>())
            {
                if (plugin.FormType == typeof(DataBaseForm)) { FormUtility.AppendNewPluginForm(table, tnode, plugin); break; }
            }
        }

        /// <summary>
        /// ファイルを開きます。データベース (.vv) はツリーへ加えます
        /// </summary>
        public void OpenFiles(string[] files)
        {
            foreach (string file in files)
            {
                // Missing files are skipped without a message.
                if (!File.Exists(file)) continue;
                // The extension is lower-cased before it is compared with the FileUtility
                // constants, and files with other extensions are ignored.
                string ext = Path.GetExtension(file).ToLowerInvariant();
                if (ext == FileUtility.EXT_VV)
                {
                    AddDatabase(new Firebird(file), file);
                }
                else if (ext == FileUtility.EXT_VVCARD)
                {
                    OpenCardFile(file);
                }
                else if (ext == FileUtility.EXT_VVTMP)
                {
                    EvreMex.FormEditor.EditorForm editor = EvreMex.FormEditor.EditorForm.Open(file, this);
                    if (editor != null) OpenEditor(editor);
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
            // Brings the main window forward after the files open.
            Activate();
        }

        #region テーブルデータ: インポート・エクスポート・定義変更・カードファイル

        private Firebird workdb = null;     // 独立テーブルを開く一時作業データベース
        /// <summary>
        /// The node of workdb. OpenCardFile never treats it as a database the user chose.
        /// </summary>
        private TreeNode worknode = null;

        /// <summary>
        /// テーブルノードのメニューにデータのコマンドを加えます
        /// </summary>
        private void AddTableDataCommands()
        {
            tablemenu.Items.Add(new ToolStripSeparator());
            tablemenu.Items.Add("Import...", null, (s, e) => ImportTable());
            // Export works on the selected table and does nothing without one.
            tablemenu.Items.Add("Export...", null, (s, e) => { TableData data = SelectedTableData(); if (data != null) ImportExport.Export.ExportToFile(data.Table); });
            tablemenu.Items.Add("Change definition...", null, (s, e) => ChangeTableDefine());
        }

        private TableData SelectedTableData()
        {
            return tree.SelectedNode == null ? null : tree.SelectedNode.Tag as TableData;
        }

        private void ImportTable()
        {
            TableData data = SelectedTableData();
            if (data == null) return;
            using (OpenFileDialog dlg = new OpenFileDialog() { Filter = Resources.str_OleDBFilter + '|' + Plugin.Properties.Resources.str_AllFilesFilter })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                using (ImportForm form = new ImportForm(dlg.FileName, data.Table))
                {
                    // ImportForm reports a problem with the file through ErrMsg as soon as it is
                    // built. In that case a message is shown instead of the dialog.
                    if (form.ErrMsg != null)
                    {
                        MessageBox.Show(this, form.ErrMsg, Resources.str_Information, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    form.ShowDialog(this);
                }
            }
        }

        /// <summary>
        /// 新しいフォーム定義ファイル (.vvfrm) でテーブルの定義を変更します
        /// </summary>
        private void ChangeTableDefine()
        {
            TableData data = SelectedTableData();
            if (data == null) return;
            using (OpenFileDialog dlg = new OpenFileDialog() { Filter = Plugin.Properties.Resources.str_TemplateFilter + '|' + Plugin.Properties.Resources.str_AllFilesFilter })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                using (ChangeDefForm form = new ChangeDefForm(dlg.FileName, data.Table))
                {
                    if (form.ErrMsg != null)
                    {
                        MessageBox.Show(this, form.ErrMsg, Resources.str_Information, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    // Only a confirmed change shows the log form, which gets the table, the
                    // AlterList and the file.
                    if (form.ShowDialog(this) != DialogResult.OK) return;
                    using (ChangeDefLogForm log = new ChangeDefLogForm(data.Table, form.AlterList, dlg.FileName)) log.ShowDialog(this);
                }
            }
        }

        /// <summary>
        /// カードファイル (.vvcrd) を開きます。データベースのノードが選ばれていればそこへ、
        /// なければ一時作業データベースへ独立テーブルとして読み込みます
        /// </summary>
        private void OpenCardFile(string path)
        {
            // A selected database node is used unless it is the work database's node. Otherwise
            // the table goes into the work database, which is created the first time it is needed.
            TreeNode dbnode = tree.SelectedNode != null && tree.SelectedNode.Tag is Firebird && tree.SelectedNode != worknode ? tree.SelectedNode : null;
            if (dbnode == null)
            {
                if (workdb == null)
                {
                    workdb = new Firebird();
                    worknode = AddDatabase(workdb, Firebird.TemporaryFile);
                }
                dbnode = worknode;
            }
            OpenTableFile loader = new OpenTableFile(path, this);
            // The node is added when the loader reports completion, not when Open returns.
            loader.OnComplete += (s, e) =>
            {
                TreeNodeEx tnode = new TreeNodeEx();
                loader.TableData.TableNode = tnode;
                tnode.Tag = loader.TableData;
                tnode.Text = loader.TableData.Table.Alias;
                tnode.ImageKey = tnode.SelectedImageKey = "@TBL";
                dbnode.Nodes.Add(tnode);
                dbnode.Expand();
                tree.SelectedNode = tnode;
            };
            // The last argument tells the loader whether the target is the work database.
            loader.Open((Firebird)dbnode.Tag, path, dbnode == worknode);
        }

        /// <summary>
        /// 選ばれたテーブルをカードファイル (.vvcrd) に保存します。テーブルノードが選ばれていなければfalse
        /// </summary>
        private bool SaveCardFile(bool saveas)
        {
            TableData data = SelectedTableData();
            if (data == null) return false;
            FirebirdTableFile file = data.Table as FirebirdTableFile;
            string path, password;
            // A plain save of a table that came from a file reuses its path and password without
            // asking.
            if (!saveas && file != null)
            {
                path = file.FilePath;
                password = file.Password;
            }
            else
            {
                using (SaveFileDialog dlg = new SaveFileDialog() { Filter = StringUtility.GetFileFilterFromExtention(FileUtility.EXT_VVCARD) + '|' + Plugin.Properties.Resources.str_AllFilesFilter, FileName = data.Table.Alias + FileUtility.EXT_VVCARD })
                {
                    // A cancel still returns true, so Execute treats Save as handled and does not
                    // go on to save the active child.
                    if (dlg.ShowDialog(this) != DialogResult.OK) return true;
                    path = dlg.FileName;
                }
                // The password is asked for only after a path has been chosen.
                password = Component.InputBox.ShowInputBox(this, DBForm.Properties.Resources.str_InputPswd, DBForm.Properties.Resources.str_InputPswdMsg, true);
            }
            // Compression follows the source file's setting, and a table not loaded from a file
            // passes true.
            SaveTableFile saver = new SaveTableFile(path, this, data, file == null || file.Compress, password);
            // Only a table that came from a file takes the new password and clears its modified
            // state when the save completes.
            if (file != null) saver.OnComplete += (s, e) => { file.Password = password; file.ResetModify(); };
            saver.Save();
            return true;
        }

        #endregion
    }
}
