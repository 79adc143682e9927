/*
 * Opens a real main window on a small card file and checks how it follows its MDI children. It
 * covers which tool strip and status bar are shown, which commands are enabled, how new card files
 * are made from a definition, and how a mouse gesture reaches a card form. WithMain builds the
 * file, closes its own connection, opens the file in the main window and passes the table node to
 * each test. Afterwards it closes the children and the window's connection, whatever the test did.
 * Open, ShownToolStrip and Command fetch what the assertions need.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EvreMex.Component;
using EvreMex.Database;
using EvreMex.DBForm;
using EvreMex.DBForm.List;
using EvreMex.FormEditor;
using EvreMex.Menu;
using EvreMex.Plugin;
using EvreMex.Shortcuts;
using EvreMex.Tool;
using Xunit;

namespace EvreMex.Tests
{
    /// <summary>
    /// メインウィンドウ: アクティブな子ウィンドウに合わせたツールストリップ・ステータスバー・コマンド、新規カードファイル
    /// </summary>
    public class MainWindowTests
    {
        /// <summary>カード 2 枚のテーブル BOOK を持つ .vv をメインウィンドウに開き、body を実行します</summary>
        static void WithMain(Action<MainForm, TreeNode> body)
        {
            using (TestDatabase files = new TestDatabase())
            {
                Firebird db = files.Open("main.vv");
                FirebirdTable table = CardFormTests.CreateTable(db, "BOOK", null, CardFormTests.Part(PartsType.SimpleText, "TITLE", 10, 10, 200, 24));
                new DBFormData(table);
                table.Merge(1, new[] { new System.Collections.DictionaryEntry("TITLE", "one") }.ToList());
                // The setup connection is closed before the main window opens the file itself.
                db.Dispose();

                PluginUtility.Initialize();
                using (MainForm main = new MainForm())
                {
                    main.Show();
                    main.OpenFiles(new[] { files.PathOf("main.vv") });
                    // Node 0 of the project tree is the opened file, and its first child is the
                    // BOOK table node passed to the body.
                    TreeNode dbnode = ProjectTests.FindTree(main).Nodes[0];
                    try { body(main, dbnode.Nodes[0]); }
                    finally
                    {
                        // Children close before the connection in the file node's Tag is disposed,
                        // so no form is left open on a closed connection.
                        foreach (Form child in main.MdiChildren) child.Close();
                        ((Firebird)dbnode.Tag).Dispose();
                    }
                }
            }
        }

        /// <summary>プロジェクト ツリーのテーブル ノードのメニューと同じく、プラグインのフォームを開きます</summary>
        static Form Open(TreeNode tablenode, IVVCardFormPlugin plugin)
        {
            Form form = (Form)FormUtility.AppendNewPluginForm(((TableData)tablenode.Tag).Table, tablenode, plugin);
            // DoEvents lets the activation messages run, so the main window has switched its
            // strips before the caller checks them.
            Application.DoEvents();
            return form;
        }

        static ToolStrip ShownToolStrip(MainForm main)
        {
            // mainmenu is private. Its ToolStrip is the strip shown for the active child, or null
            // when there is none.
            return ((VVMenuPanel)typeof(MainForm).GetField("mainmenu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main)).ToolStrip;
        }

        static ToolStripItem Command(MainForm main, string text)
        {
            // StatusStrip derives from ToolStrip, so it is excluded to reach the command strip.
            return main.Controls.OfType<ToolStrip>().First(t => !(t is StatusStrip)).Items.Cast<ToolStripItem>().First(i => i.Text == text);
        }

        [Fact]
        public void ClosingTheActiveWindowHandsItsStripsToTheNextOne()
        {
            WithMain((main, tablenode) =>
            {
                ListForm list = (ListForm)Open(tablenode, new ListFormPlugin());
                DataBaseForm card = (DataBaseForm)Open(tablenode, new DataBaseFormPlugin());
                Assert.Same(card.MainToolStrip, ShownToolStrip(main));
                card.Close();
                Application.DoEvents();
                // After the card form closes, the list becomes active, and its tool strip and
                // status strip take over. The main window holds exactly one status strip.
                Assert.Same(list, main.ActiveMdiChild);
                Assert.Same(list.MainToolStrip, ShownToolStrip(main));
                Assert.Same(list.StatusStrip, main.Controls.OfType<StatusStrip>().Single());
            });
        }

        [Fact]
        public void ClosingTheLastWindowTakesItsStatusBarAway()
        {
            WithMain((main, tablenode) =>
            {
                ListForm list = (ListForm)Open(tablenode, new ListFormPlugin());
                Assert.Same(list.StatusStrip, main.Controls.OfType<StatusStrip>().Single());
                list.Close();
                Application.DoEvents();
                // With no child left, the status strip is removed and no tool strip is shown.
                Assert.Empty(main.Controls.OfType<StatusStrip>());
                Assert.Null(ShownToolStrip(main));
            });
        }

        [Fact]
        public void SaveAndPrintFollowWhatTheActiveWindowOffers()
        {
            WithMain((main, tablenode) =>
            {
                ToolStripItem save = Command(main, Properties.Resources.str_sc_Save);
                ToolStripItem print = Command(main, Properties.Resources.str_sc_Print);
                // テーブル ノードだけ: カードファイルへの保存
                ProjectTests.FindTree(main).SelectedNode = tablenode;
                // With only the table node selected, Save is on and Print is off. An open card
                // form turns both off, and a script editor turns both on.
                Assert.True(save.Enabled);
                Assert.False(print.Enabled);

                Open(tablenode, new DataBaseFormPlugin());
                Assert.False(save.Enabled);
                Assert.False(print.Enabled);

                ScriptEditorForm script = new ScriptEditorForm() { MdiParent = main };
                script.Show();
                Application.DoEvents();
                Assert.True(save.Enabled);
                Assert.True(print.Enabled);
            });
        }

        [Fact]
        public void TableMadeFromADefinitionGetsItsNameAsAliasAndIsOfferedForRelations()
        {
            WithMain((main, tablenode) =>
            {
                // A GUID in the file name keeps concurrent runs from sharing the definition file.
                string path = Path.Combine(Path.GetTempPath(), "evremex-shop-" + Guid.NewGuid().ToString("N") + ".vvfrm");
                ProjectTests.WriteDefinition(path);
                // The file node is selected so the new table is created in it.
                ProjectTests.FindTree(main).SelectedNode = tablenode.Parent;
                // New → Card file: 名前を聞かれて "Shop" と答える
                CodeEditorTests.Answer(main, box => { ((InputBox)box).InputText = "Shop"; box.DialogResult = DialogResult.OK; });
                using (FileStream fs = File.OpenRead(path)) main.CreateCardFile(fs, "shop");
                File.Delete(path);

                Firebird db = (Firebird)tablenode.Parent.Tag;
                // The answer Shop becomes the alias of table SHOP, and the relation form lists the
                // table as alias (name).
                Assert.Equal("Shop", new FirebirdTable(db, "SHOP").Alias);
                using (RelationForm relation = new RelationForm(db, "BOOK", false))
                    Assert.Contains("Shop (SHOP)", ((ComboBox)relation.Controls["cmbTable"]).Items.Cast<object>().Select(i => i.ToString()));
            });
        }

        [Fact]
        public void NewCardFileFromAFileThatIsNoDefinitionIsReportedAndTheProgramGoesOn()
        {
            WithMain((main, tablenode) =>
            {
                string path = Path.Combine(Path.GetTempPath(), "evremex-design-" + Guid.NewGuid().ToString("N") + ".vvtmp");
                File.WriteAllText(path, "design");
                string shown = null;
                // New → New card file → ファイルを選ぶ → テーブル名 → 読めない理由 (ファイル選択は Tick の外で開く: Tick の中の入れ子のモーダルは Mono の X 接続を壊す)
                int step = 0;
                // The timer plays the user. Every 200 ms it looks at visible modal forms and acts
                // on the one expected for the current step. step advances once per action, so no
                // dialog is handled twice.
                Timer user = new Timer { Interval = 200 };
                user.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (!f.Visible || !f.Modal) continue;
                        if (step == 0 && f is NewProjForm)
                        {
                            step = 1;
                            ((ListBox)f.Controls["list"]).SelectedIndex = (int)CreateType.CardFile;
                            f.BeginInvoke((MethodInvoker)((Button)f.Controls["btnCreate"]).PerformClick);
                        }
                        else if (step == 1 && f.GetType().Name == "DialogForm")
                        {
                            step = 2;
                            // The file dialog is recognised by its type name. Its editable combo
                            // takes the path, and the Open button is found with the & accelerator
                            // removed.
                            f.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                            f.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "Open").PerformClick();
                        }
                        else if (step == 2 && f is InputBox) { step = 3; ((InputBox)f).InputText = "DESIGN"; f.DialogResult = DialogResult.OK; }
                        else if (step == 3 && f.GetType().Name == "MessageBoxForm") { step = 4; shown = f.Text; f.Close(); }
                    }
                };
                user.Start();
                // NewProject runs the whole dialog chain and returns only when it ends, so the
                // timer is stopped straight after.
                typeof(MainForm).GetMethod("NewProject", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, null);
                user.Stop();
                File.Delete(path);

                // The message box caption is the information title, and the file node still holds
                // only BOOK, so no table was made from the unreadable file.
                Assert.Equal(Properties.Resources.str_Information, shown);
                Assert.Single(tablenode.Parent.Nodes.Cast<TreeNode>());
            });
        }

        [Fact]
        public void GestureSetForMoveNextMovesTheCardFormToTheNextCard()
        {
            // The existing shortcut file is kept in memory so the finally block can restore it, or
            // delete the file if there was none.
            string path = FileUtility.ShortcutDefinePath, saved = File.Exists(path) ? File.ReadAllText(path) : null;
            try
            {
                File.WriteAllText(path, "<Shortcuts><Shortcut><Command>MoveNext</Command><Keys>AltRightArrow</Keys><Gesture>B,R</Gesture></Shortcut></Shortcuts>");
                // Shortcuts are reloaded after writing so the executor uses the new gesture.
                ShortcutExecutor.LoadShortcutData();
                WithMain((main, tablenode) =>
                {
                    DataBaseForm card = (DataBaseForm)Open(tablenode, new DataBaseFormPlugin());
                    // 右ボタンを押し (WM_RBUTTONDOWN)、押したまま下、右へ動かし (WM_MOUSEMOVE, MK_RBUTTON)、離します (WM_RBUTTONUP)
                    Func<int, int, int, bool> send = (msg, x, y) =>
                    {
                        // wParam 2 marks the right button as held, and lParam packs y in the high
                        // word and x in the low word: (10, 60) gives 60 << 16 | 10 = 3932170.
                        Message m = Message.Create(card.Handle, msg, (IntPtr)2, (IntPtr)((y << 16) | x));
                        return main.PreFilterMessage(ref m);
                    };
                    // With the button held, the pointer moves 50 pixels down and then 50 pixels
                    // right.
                    send(0x204, 10, 10); send(0x200, 10, 10); send(0x200, 10, 60); send(0x200, 60, 60);
                    // Releasing the button ends the gesture, and PreFilterMessage returns true
                    // when it consumes it. The card form is then expected to be on card 2.
                    Assert.True(send(0x205, 60, 60));
                    Assert.Equal(2, card.CurrentID);
                });
            }
            finally
            {
                if (saved != null) File.WriteAllText(path, saved);
                else File.Delete(path);
                ShortcutExecutor.LoadShortcutData();
            }
        }
    }
}
