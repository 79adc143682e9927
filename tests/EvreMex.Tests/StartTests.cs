using System.IO;
using System.Linq;
using System.Windows.Forms;
using EvreMex.Database;
using EvreMex.DBForm;
using EvreMex.Plugin;
using EvreMex.Tool;
using Xunit;

namespace EvreMex.Tests
{
    public class StartTests
    {
        static TreeView ProjectTree(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                TreeView tv = c as TreeView ?? ProjectTree(c);
                if (tv != null) return tv;
            }
            return null;
        }

        [Fact]
        public void SettingsAreSavedAndReadBack()
        {
            Firebird.Host = "127.0.0.1";
            Firebird.Port = 3051;
            DataBaseForm.SkipCards = 7;
            EvreMexApp.SaveConfigure();
            Firebird.Host = "elsewhere";
            Firebird.Port = 3050;
            DataBaseForm.SkipCards = 10;

            EvreMexApp.LoadConfigure();
            Assert.Equal("127.0.0.1", Firebird.Host);
            Assert.Equal(3051, Firebird.Port);
            Assert.Equal(7, DataBaseForm.SkipCards);

            // 範囲外のポートと0以下のスキップ数は無視されます
            string xml = File.ReadAllText(FileUtility.ConfigurePath).Replace("<Port>3051</Port>", "<Port>70000</Port>").Replace("<CardSkip>7</CardSkip>", "<CardSkip>0</CardSkip>");
            File.WriteAllText(FileUtility.ConfigurePath, xml);
            EvreMexApp.LoadConfigure();
            Assert.Equal(3051, Firebird.Port);
            Assert.Equal(7, DataBaseForm.SkipCards);
            Firebird.Port = 3050;
        }

        [Fact]
        public void OpenFilesPutsTheDatabaseAndItsTablesIntoTheTree()
        {
            using (TestDatabase files = new TestDatabase())
            {
                Firebird db = files.Open("shop.vv");
                foreach (string name in new[] { "ITEMS", "STAFF" })
                {
                    FirebirdTable table = new FirebirdTable(db, name);
                    table.Create(new[] { new SQLTypeDefine() { name = "NAME", deftype = "VARCHAR(50)" } }, true);
                    table.StoreFormDefine(new byte[0], "", new System.Collections.Generic.Dictionary<DBAttrType, string>());
                }
                db.Dispose();

                PluginUtility.Initialize();
                using (MainForm form = new MainForm())
                {
                    Assert.Same(form, FormUtility.MainForm);
                    form.OpenFiles(new[] { files.PathOf("missing.vv"), files.PathOf("shop.vv") });
                    TreeView tree = ProjectTree(form);
                    TreeNode dbnode = Assert.Single(tree.Nodes.Cast<TreeNode>());
                    Assert.Equal("shop.vv", dbnode.Text);
                    Assert.Equal(new[] { "ITEMS", "STAFF" }, dbnode.Nodes.Cast<TreeNode>().Select(n => ((TableData)n.Tag).Table.TableName));
                    ((Firebird)dbnode.Tag).Dispose();
                }
            }
        }
    }
}
