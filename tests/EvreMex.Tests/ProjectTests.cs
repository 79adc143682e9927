/*
 * Tests for databases and projects: a database gets a table from a form definition written by
 * hand, and the file comes back in MainForm's tree. They also check table-name rules, a server
 * database shared between an administrator and a reading member, stored properties, and settings
 * and shortcut files. WriteDefinition and FindTree are shared with NativeStandInTests.
 * KeepingConfigFiles snapshots the user's configure and shortcut files and the static settings
 * before running a test, then restores and reloads them, so tests that rewrite them leave the
 * user's own setup as it was.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using EvreMex.Database;
using EvreMex.DBForm;
using EvreMex.FormEditor;
using EvreMex.Plugin;
using EvreMex.Shortcuts;
using EvreMex.Tool;
using FirebirdSql.Data.FirebirdClient;
using Xunit;

namespace EvreMex.Tests
{
    /// <summary>
    /// Projects and databases: new, open, connect, properties, add table, settings and keys
    /// </summary>
    public class ProjectTests
    {
        /// <summary>A form definition (.vvfrm) with one text part TITLE</summary>
        internal static void WriteDefinition(string path)
        {
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                // The file starts with the ASCII tag and a ushort version. Each block after that
                // is a type byte, a uint byte count and the content.
                w.Write(Encoding.ASCII.GetBytes("VVTPL")); w.Write((ushort)1);
                w.Write((byte)0); w.Write(9u);                      // form block: size 400x300
                // Inside a block, each value is written as a byte, a uint count and that many
                // bytes. Here the count is 4, covering the two ushort sizes.
                w.Write((byte)0); w.Write(4u); w.Write((ushort)400); w.Write((ushort)300); w.Write((byte)255);
                byte[] name = Encoding.UTF8.GetBytes("TITLE");
                // The part block size is worked out from the name so it stays correct if the name
                // changes. For "TITLE" it is 1 + 4 + 5 + 1 + 4 + 2 + 1 = 18, the bytes written
                // through the closing byte below.
                w.Write((byte)PartsType.SimpleText); w.Write((uint)(1 + 4 + name.Length + 1 + 4 + 2 + 1));
                w.Write((byte)129); w.Write((uint)name.Length); w.Write(name);
                w.Write((byte)0); w.Write(2u); w.Write((short)40);   // max length
                w.Write((byte)255);
                w.Write((byte)255);
            }
        }

        internal static TreeView FindTree(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                // The search is depth-first through the children, and it returns the first
                // TreeView it meets or null when there is none.
                TreeView tree = c as TreeView ?? FindTree(c);
                if (tree != null) return tree;
            }
            return null;
        }

        [Fact]
        public void NewDatabaseGetsATableFromADefinitionAndOpensAgainInTheProjectTree()
        {
            using (TestDatabase files = new TestDatabase())
            {
                // New: a local database; add table: as MainForm.AddTableFromDefine does
                string path = files.PathOf("project.vv");
                Firebird db = new Firebird(path);
                // A newly created local database has no base tables.
                Assert.Empty(db.EnumBaseTable());
                WriteDefinition(files.PathOf("books.vvfrm"));
                FirebirdTable table = new FirebirdTable(db, "BOOKS");
                byte[] define; string script; Dictionary<DBAttrType, string> attributes;
                using (FileStream fs = File.OpenRead(files.PathOf("books.vvfrm")))
                    DBFormData.SplitFormDefine(fs, out define, out script, out attributes);
                table.StoreFormDefine(define, script, attributes);
                table.Alias = "Books";
                // The object is discarded. The next assertion expects the TITLE field from the
                // definition to exist once it has been built.
                new DBFormData(table);
                Assert.Contains(table.GetTableFields(), f => f.fieldname == "TITLE");
                db.Dispose();

                // Open: the file comes back into the tree with its table; a missing file is passed over
                PluginUtility.Initialize();
                using (MainForm main = new MainForm())
                {
                    // The missing file comes first, and a single node still results, so a file
                    // that cannot be opened is skipped without stopping the ones after it.
                    main.OpenFiles(new[] { files.PathOf("missing.vv"), path });
                    TreeNode dbnode = Assert.Single(FindTree(main).Nodes.Cast<TreeNode>());
                    Assert.IsType<Firebird>(dbnode.Tag);
                    Assert.Equal("Books", dbnode.Nodes[0].Text);
                    // The node shows the alias, while its Tag keeps the stored upper-case table
                    // name.
                    Assert.Equal("BOOKS", ((TableData)dbnode.Nodes[0].Tag).Table.TableName);
                    ((Firebird)dbnode.Tag).Dispose();
                }
            }
        }

        [Fact]
        public void TableNamesAreCheckedForRulesAndExistingTables()
        {
            string message;
            // Letters, digits and an underscore are accepted. A reserved word, a leading digit and
            // a $ are each refused.
            Assert.True(ReserveWord.CheckNameIsValid("BOOKS_2", out message));
            Assert.False(ReserveWord.CheckNameIsValid("SELECT", out message));
            Assert.False(ReserveWord.CheckNameIsValid("2BOOKS", out message));
            Assert.False(ReserveWord.CheckNameIsValid("BOOK$PART", out message));
            using (TestDatabase files = new TestDatabase())
            {
                Firebird db = files.Open("names.vv");
                // The table is created as "books" with no fields and then found as "Books", so the
                // existence check does not depend on case.
                new FirebirdTable(db, "books").Create(new List<SQLTypeDefine>());
                Assert.True(db.ExistTable("Books"));
                Assert.False(db.ExistTable("MAGAZINES"));
                db.Dispose();
            }
        }

        [Fact]
        public void ServerDatabaseIsCreatedByAdminAndReadByTheReadingMember()
        {
            // The Guid makes a new file in the server's data folder for every run, and the finally
            // block drops it.
            string path = "/var/lib/firebird/3.0/data/evremex-test-" + Guid.NewGuid().ToString("N") + ".fdb";
            Firebird admin = new Firebird(path, true, "masterkey", true);
            try
            {
                // The ConnectServer assertion shows that this constructor reaches the server
                // rather than a local file.
                Assert.True(admin.ConnectServer);
                FirebirdTable table = new FirebirdTable(admin, "CARDS");
                table.Create(new List<SQLTypeDefine> { new SQLTypeDefine() { name = "TITLE", deftype = "VARCHAR(40)" } });
                // Merge with key 1 writes the row that the reader fetches below through
                // GetSingleFieldData(1).
                table.Merge(1, new List<System.Collections.DictionaryEntry> { new System.Collections.DictionaryEntry("TITLE", "shared") });
                table.Alias = "Cards";

                // the reading member sees the table list (as MainForm shows it) and the cards
                Firebird reader = new Firebird(path, false, "reading", false);
                Assert.True(reader.ReadMember);
                Assert.Equal(new[] { "CARDS" }, reader.EnumBaseTable());
                Assert.Equal("Cards", new FirebirdTable(reader, "CARDS").Alias);
                Assert.Equal("shared", new FirebirdTable(reader, "CARDS").GetSingleFieldData(1)["TITLE"]);
                reader.Dispose();

                // a wrong password fails at login, not later
                Assert.ThrowsAny<FbException>(() => new Firebird(path, true, "wrong", false));
            }
            finally
            {
                // Dropping the database in finally removes the server file even when an assertion
                // above fails.
                admin.DropDatabase();
                admin.Dispose();   // 削除の後の Dispose は何もしない
            }
        }

        [Fact]
        public void PropertiesAreStoredAndEditedAgain()
        {
            using (TestDatabase files = new TestDatabase())
            {
                Firebird db = files.Open("prop.vv");
                // The first pass stores new property rows and the second updates them, and the
                // read-back shows only the second values.
                foreach (string title in new[] { "First", "Second" })   // create + insert, then update
                {
                    VVPropForm form = new VVPropForm(db);
                    form.Controls["txtTitle"].Text = title;
                    form.Controls["txtComment"].Text = "about " + title;
                    form.Show();
                    // The result is set to OK before Close, so closing the form stores the field
                    // values as if OK had been pressed.
                    form.DialogResult = DialogResult.OK;
                    form.Close();
                }
                VVPropForm again = new VVPropForm(db);
                Assert.Equal("Second", again.Controls["txtTitle"].Text);
                Assert.Equal("about Second", again.Controls["txtComment"].Text);
                // The stored value is also read straight from the database, not only through a
                // newly opened form.
                Assert.Equal("Second", db.ReadProperty("TITLE"));
                again.Dispose();
                db.Dispose();
            }
        }

        /// <summary>EvreMexApp.SaveConfigure / LoadConfigure (the class is internal)</summary>
        static void App(string method)
        {
            // The type is found in MainForm's assembly by name because it is internal. The method
            // is static and takes no arguments.
            typeof(MainForm).Assembly.GetType("EvreMex.EvreMexApp").GetMethod(method).Invoke(null, null);
        }

        /// <summary>configure.xml and shortcut.xml live in the user's folder: keep what was there</summary>
        static void KeepingConfigFiles(Action action)
        {
            string[] paths = { FileUtility.ConfigurePath, FileUtility.ShortcutDefinePath };
            // null marks a file that did not exist, and the finally block then deletes it instead
            // of writing it back.
            string[] saved = Array.ConvertAll(paths, p => File.Exists(p) ? File.ReadAllText(p) : null);
            string host = Firebird.Host, temp = Firebird.TemporaryFile;
            // These static values are changed by the tests, so they are restored as well as the
            // files.
            int port = Firebird.Port, skip = DataBaseForm.SkipCards;
            try { action(); }
            finally
            {
                Firebird.Host = host; Firebird.Port = port; Firebird.TemporaryFile = temp; DataBaseForm.SkipCards = skip;
                for (int i = 0; i < paths.Length; i++)
                {
                    if (saved[i] != null) File.WriteAllText(paths[i], saved[i]);
                    else File.Delete(paths[i]);
                }
                // Reloading brings the in-memory settings and shortcuts back in line with the
                // restored files.
                App("LoadConfigure");
                ShortcutExecutor.LoadShortcutData();
            }
        }

        [Fact]
        public void SettingsAreSavedAndComeBackAtTheNextStart()
        {
            KeepingConfigFiles(() =>
            {
                // the host stays this machine (other tests may reach the server meanwhile)
                Firebird.Host = "LOCALHOST"; Firebird.TemporaryFile = "/tmp/work.vv";
                DataBaseForm.SkipCards = 25;
                App("SaveConfigure");
                // Every value is changed before loading, so each assertion proves the file
                // supplied it.
                Firebird.Host = "localhost"; Firebird.TemporaryFile = "/tmp/other.vv"; DataBaseForm.SkipCards = 10;
                App("LoadConfigure");
                Assert.Equal("LOCALHOST", Firebird.Host);
                Assert.Equal("/tmp/work.vv", Firebird.TemporaryFile);
                Assert.Equal(25, DataBaseForm.SkipCards);

                // a port out of range and a skip count below 1 are not taken
                int port = Firebird.Port;
                // The saved XML is edited so the port becomes 70000, above the 65535 limit, and
                // the card skip becomes 0.
                File.WriteAllText(FileUtility.ConfigurePath, File.ReadAllText(FileUtility.ConfigurePath)
                    .Replace("<Port>" + port + "</Port>", "<Port>70000</Port>").Replace("<CardSkip>25</CardSkip>", "<CardSkip>0</CardSkip>"));
                App("LoadConfigure");
                Assert.Equal(port, Firebird.Port);
                // Both rejected values are ignored, so the port and skip count keep what they were
                // before the load.
                Assert.Equal(25, DataBaseForm.SkipCards);
            });
        }

        [Fact]
        public void KeysAndGesturesAreReadFromTheShortcutFile()
        {
            KeepingConfigFiles(() =>
            {
                // The file gives Connect Ctrl+Shift+K and the gesture R,B,L, and it moves Del to
                // Cut.
                File.WriteAllText(FileUtility.ShortcutDefinePath,
                    "<Shortcuts><Shortcut><Command>Connect</Command><Keys>CtrlShiftK</Keys><Gesture>R,B,L</Gesture></Shortcut>" +
                    "<Shortcut><Command>Cut</Command><Keys>Del</Keys></Shortcut></Shortcuts>");
                ShortcutExecutor.LoadShortcutData();
                Assert.Equal(ShortcutType.Connect, ShortcutExecutor.GetShortcutType(Shortcut.CtrlShiftK));
                // The reverse lookup returns the Shortcut value cast to Keys.
                Assert.Equal((Keys)Shortcut.CtrlShiftK, ShortcutExecutor.GetShortcutKey(ShortcutType.Connect));
                // 組み込みの Del を別の命令に割り当てると、Delete にはキーが表示されない
                Assert.Equal(ShortcutType.Cut, ShortcutExecutor.GetShortcutType(Shortcut.Del));
                Assert.Equal(Keys.None, ShortcutExecutor.GetShortcutKey(ShortcutType.Delete));
                List<MoveDirection> gesture = new List<MoveDirection> { MoveDirection.Right, MoveDirection.Bottom, MoveDirection.Left };
                // The gesture is looked up from the key bound to the same command and comes back
                // as right, bottom, left.
                Assert.Equal(gesture, ShortcutExecutor.FindGestureFromShortcut(Shortcut.CtrlShiftK));
            });
        }
    }
}
