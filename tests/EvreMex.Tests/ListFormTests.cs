/*
 * Drives the list plugin's grid, search dialog and replace dialog against tables in one shared
 * card file, writing form definitions and cards directly. Tables come from CreateBooks,
 * CreateOrders or CardFormTests.CreateTable, and a ListForm is then opened on them. Dialog state
 * is set through private controls found by name and committed by invoking private click handlers,
 * before ApplySearch or ApplyReplace reads it. The fixture's database lives for the whole class,
 * so every test uses its own table names and no test sees another test's cards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using EvreMex.Database;
using EvreMex.DBForm.List;
using EvreMex.Plugin;
using Xunit;

namespace EvreMex.Tests
{
    /// <summary>
    /// テストに共通の .vv (接続プールを何度も閉じないよう、クラスで 1 つにします)
    /// </summary>
    public sealed class ListFormDatabase : IDisposable
    {
        public readonly TestDatabase Files = new TestDatabase();
        public readonly Firebird Db;

        public ListFormDatabase()
        {
            Db = Files.Open("books.vv");
        }

        public void Dispose()
        {
            // The connection is closed before the TestDatabase it was opened from is disposed.
            Db.Dispose();
            Files.Dispose();
        }
    }

    public class ListFormTests : IClassFixture<ListFormDatabase>
    {
        static ListFormTests()
        {
            // フォームを作ってもテストのスレッドに WinForms の同期コンテキストを入れない (xunit の継続が止まるため)
            WindowsFormsSynchronizationContext.AutoInstall = false;
        }

        private readonly Firebird db;

        public ListFormTests(ListFormDatabase database)
        {
            // xunit creates the fixture once per class and passes it to every test instance, so
            // all tests share this connection.
            db = database.Db;
        }

        /// <summary>
        /// 文字部品 TITLE, AUTHOR のフォームを持つテーブルに本のカードを入れます
        /// </summary>
        static FirebirdTable CreateBooks(Firebird db, string tablename, params string[] titleauthor)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write((byte)0); w.Write(9u); w.Write((byte)0); w.Write(4u); w.Write((ushort)400); w.Write((ushort)300); w.Write((byte)255);
            foreach (string name in new[] { "Title", "Author" })
            {
                byte[] n = Encoding.UTF8.GetBytes(name);
                // The part length covers two records, each a code byte, a four-byte length and the
                // name, plus the closing 255. For Title this is 2 * (5 + 5) + 1 = 21.
                w.Write((byte)DBForm.PartsType.SimpleText); w.Write((uint)(2 * (5 + n.Length) + 1));
                // 129 and 130 are the 0x81 name and 0x82 alias codes. Both get the display name,
                // and the header test later expects Author for the AUTHOR column.
                w.Write((byte)129); w.Write((uint)n.Length); w.Write(n);
                w.Write((byte)130); w.Write((uint)n.Length); w.Write(n);
                w.Write((byte)255);
            }
            w.Write((byte)255);
            FirebirdTable table = new FirebirdTable(db, tablename);
            table.StoreFormDefine(ms.ToArray(), string.Empty, new Dictionary<DBAttrType, string>());
            // The DBFormData object is thrown away and built only for what its construction does
            // to the table. No Create call is made before the cards are merged into TITLE and
            // AUTHOR.
            new DBForm.DBFormData(table);
            // Values come in title, author pairs, and the integer division drops an odd last
            // value.
            for (int i = 0; i < titleauthor.Length / 2; i++)
                table.Merge(i + 1, new List<DictionaryEntry> { new DictionaryEntry("TITLE", titleauthor[2 * i]), new DictionaryEntry("AUTHOR", titleauthor[2 * i + 1]) });
            return table;
        }

        static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants and takes the first control of type T. First throws when
            // nothing matches, so a renamed control fails at once.
            return parent.Controls.Find(name, true).OfType<T>().First();
        }

        static void Click(object form, string handler)
        {
            // Handlers get a null sender, so any handler called this way must not depend on it.
            form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        /// <summary>検索条件の 1 行 (部品、文字、一致位置) を設定します</summary>
        static SearchRevControl SetCondition(SearchRevControl row, string part, string text, WordScene scene)
        {
            ComboBox target = Find<ComboBox>(row, "cmbTarget");
            // Parts are matched by display name, such as Title, not by column name.
            target.SelectedItem = target.Items.OfType<DBForm.DBPartsOnForm>().First(p => p.Name == part);
            StringDefCtrl def = row.Controls.OfType<StringDefCtrl>().First();
            Find<TextBox>(def, "txtCondition").Text = text;
            // The enum value is used directly as the combo index, so WordScene must keep the order
            // of the cmbPos items.
            Find<ComboBox>(def, "cmbPos").SelectedIndex = (int)scene;
            return row;
        }

        static string[] Titles(ListForm list)
        {
            // Rows are read in grid order, and only the TITLE cell is used.
            return list.GridView.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["TITLE"].Value).ToArray();
        }

        /// <summary>
        /// SHOP を参照するコンボ SHOPREF とチェックボックス PAID の部品を持つ注文のテーブル (店は north, south, east)。
        /// カード 1 は east で "T" です
        /// </summary>
        static FirebirdTable CreateOrders(Firebird db, string shopname, string ordername)
        {
            FirebirdTable shop = CardFormTests.CreateTable(db, shopname, null, "NAME", CardFormTests.Part(DBForm.PartsType.SimpleText, "NAME", 10, 10, 200, 24));
            new DBForm.DBFormData(shop);
            string[] names = { "north", "south", "east" };
            for (int i = 0; i < names.Length; i++)
                shop.Merge(i + 1, new List<DictionaryEntry> { new DictionaryEntry("NAME", names[i]) });
            FirebirdTable orders = CardFormTests.CreateTable(db, ordername, null,
                CardFormTests.Part(DBForm.PartsType.ComboBox, "SHOPREF", 10, 10, 200, 24),
                CardFormTests.Part(DBForm.PartsType.CheckBox, "PAID", 10, 40, 200, 24));
            new DBForm.DBFormData(orders);
            // SHOPREF is linked to the shop table, so its cells hold a shop card id; the 3 below
            // points at east.
            orders.CreateComboReference("SHOPREF", shopname);
            orders.Merge(1, new List<DictionaryEntry> { new DictionaryEntry("SHOPREF", 3), new DictionaryEntry("PAID", "T") });
            return orders;
        }

        /// <summary>
        /// These give five cards: 1 Kokoro/Soseki, 2 Rashomon/Akutagawa, 3 Botchan/Soseki, 4 50%
        /// Off/Shop and 5 1000 Cranes/Kawabata.
        /// </summary>
        static readonly string[] books = { "Kokoro", "Soseki", "Rashomon", "Akutagawa", "Botchan", "Soseki", "50% Off", "Shop", "1000 Cranes", "Kawabata" };

        [Fact]
        public void ListShowsTheCardsAndWritesEditsBack()
        {
            FirebirdTable table = CreateBooks(db, "BOOKS1", books);
            using (ListForm list = (ListForm)new ListFormPlugin().CreateVVForm(new TreeNode(), table))
            {
                // The titles appear in card id order, and the header text is the part name Author,
                // not the column name AUTHOR.
                Assert.Equal(new[] { "Kokoro", "Rashomon", "Botchan", "50% Off", "1000 Cranes" }, Titles(list));
                Assert.Equal("Author", list.GridView.Columns["AUTHOR"].HeaderText);

                // Row 1 is card 2 (Rashomon). Setting the cell value is expected to reach the
                // table without ending an edit.
                list.GridView.Rows[1].Cells["AUTHOR"].Value = "Ryunosuke";
                Assert.Equal("Ryunosuke", table.GetSingleFieldData(2)["AUTHOR"]);
            }
        }

        /// <summary>
        /// 条件で絞り込みます。先頭の行を消すと、残った行が (AND / OR なしの) 先頭になります
        /// </summary>
        [Fact]
        public void ConditionSearchNarrowsTheCards()
        {
            FirebirdTable table = CreateBooks(db, "BOOKS2", books);
            using (ListForm list = new ListForm(new TreeNode(), table))
            using (SearchForm search = new SearchForm(table, new DBForm.DBFormData(table).EnumAllParts()))
            {
                Control panel = search.Controls.Find("pnlsearch", true)[0];
                // Once this row is deleted below, only Author = Soseki remains, so cards 1 and 3
                // are expected.
                SearchRevControl first = SetCondition(panel.Controls.OfType<SearchRevControl>().First(), "Title", "Rashomon", WordScene.Entirety);
                Click(search, "btnNewDefine_Click");
                SetCondition(panel.Controls.OfType<SearchRevControl>().Last(), "Author", "Soseki", WordScene.Entirety);
                // 利用者のクリックと同じく先頭の行に入って (Enter) 選び、削除する
                typeof(SearchRevControl).GetMethod("OnEnter", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(object), typeof(EventArgs) }, null)
                    .Invoke(first, new object[] { first, EventArgs.Empty });
                Click(search, "btnDelDefine_Click");
                Click(search, "btnSearch_Click");
                // A WinForms Timer ticks from the message loop, which a modal box also runs, so it
                // can close the box while ApplySearch waits inside it. Disposing the timer stops
                // the ticks.
                using (Timer dismiss = new Timer() { Interval = 50 })
                {
                    // SQL の誤りのお知らせが出たら閉じる (検索の結果で失敗がわかる)
                    dismiss.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList().ForEach(f => f.Close());
                    dismiss.Start();
                    list.ApplySearch(search);
                }
                Assert.Equal(new[] { "Kokoro", "Botchan" }, Titles(list));
            }
        }

        [Fact]
        public void ReplaceChangesOnlyWhatMatches()
        {
            FirebirdTable table = CreateBooks(db, "BOOKS3", books);
            using (ListForm list = new ListForm(new TreeNode(), table))
            using (TextReplaceForm replace = new TextReplaceForm(new DBForm.DBFormData(table).EnumAllParts()))
            {
                ComboBox target = Find<ComboBox>(replace, "cmbTarget");
                target.SelectedItem = target.Items.OfType<DBForm.DBPartsOnForm>().First(p => p.Name == "Author");
                Find<TextBox>(replace, "txtBefore").Text = "Soseki";
                Find<TextBox>(replace, "txtAfter").Text = "Natsume Soseki";
                // The dialog's own click handler runs first, and ApplyReplace then uses what the
                // dialog holds.
                Click(replace, "btnReplace_Click");
                list.ApplyReplace(replace);

                // Soseki on cards 1 and 3 becomes Natsume Soseki, Akutagawa on card 2 stays, and
                // TITLE is untouched because only the Author part was chosen.
                Assert.Equal("Natsume Soseki", table.GetSingleFieldData(1)["AUTHOR"]);
                Assert.Equal("Natsume Soseki", table.GetSingleFieldData(3)["AUTHOR"]);
                Assert.Equal("Akutagawa", table.GetSingleFieldData(2)["AUTHOR"]);
                Assert.Equal("Kokoro", table.GetSingleFieldData(1)["TITLE"]);
            }
        }

        /// <summary>
        /// 関連カードのセルは関連するカードのコンボで編集し、選んだカードの ID を書きます
        /// </summary>
        [Fact]
        public void RelatedCardCellIsEditedWithTheComboOfCards()
        {
            FirebirdTable orders = CreateOrders(db, "SHOP1", "ORDERS1");
            using (ListForm list = new ListForm(new TreeNode(), orders))
            {
                // The edit tests show the form first so that the grid is live when BeginEdit runs.
                list.Show();
                DataGridView grid = list.GridView;
                grid.CurrentCell = grid.Rows[0].Cells["SHOPREF"];
                // true selects the cell's whole content, and the assertion fails if the grid
                // refuses to start editing.
                Assert.True(grid.BeginEdit(true));
                ComboBox combo = Assert.IsAssignableFrom<ComboBox>(grid.EditingControl);
                // The combo holds DBAttributedData items for the shop cards. Choosing north should
                // replace east (3) with north's id, 1.
                combo.SelectedItem = combo.Items.OfType<DBAttributedData>().First(d => d.title == "north");
                grid.EndEdit();
                Assert.Equal(1, orders.GetSingleFieldData(1)["SHOPREF"]);
            }
        }

        /// <summary>
        /// チェックボックスのセルはカードの "T" をチェックとして持ち、クリックで "F" を書きます
        /// </summary>
        [Fact]
        public void CheckBoxCellTakesTheCardsStateAndAClickWritesF()
        {
            FirebirdTable orders = CreateOrders(db, "SHOP2", "ORDERS2");
            using (ListForm list = new ListForm(new TreeNode(), orders))
            {
                list.Show();
                DataGridView grid = list.GridView;
                grid.CurrentCell = grid.Rows[0].Cells["PAID"];
                // OnCellContentClick is protected, so reflection stands in for a click on row 0's
                // content. This flips the box that the card's T had checked.
                typeof(DataGridView).GetMethod("OnCellContentClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(grid, new object[] { new DataGridViewCellEventArgs(grid.CurrentCell.ColumnIndex, 0) });
                // EndEdit commits the flipped value, which is then stored as F.
                grid.EndEdit();
                Assert.Equal("F", orders.GetSingleFieldData(1)["PAID"]);
            }
        }

        /// <summary>
        /// F2 で始めた編集を Esc でやめても、グリッドがフォーカスを持ちます
        /// </summary>
        [Fact]
        public void GridHasTheFocusAgainAfterEscape()
        {
            FirebirdTable table = CreateBooks(db, "BOOKS5", books);
            using (ListForm list = new ListForm(new TreeNode(), table))
            {
                list.Show();
                DataGridView grid = list.GridView;
                grid.CurrentCell = grid.Rows[0].Cells["TITLE"];
                Assert.True(grid.BeginEdit(true));
                grid.EditingControl.Focus();
                // 0x100 is WM_KEYDOWN with Escape as the key, addressed to the editing control's
                // own handle.
                Message esc = Message.Create(grid.EditingControl.Handle, 0x100, (IntPtr)Keys.Escape, IntPtr.Zero);
                // A true return means the key was handled during preprocessing.
                Assert.True(grid.EditingControl.PreProcessMessage(ref esc));
                Assert.False(grid.IsCurrentCellInEditMode);
                Assert.True(grid.Focused);
            }
        }

        /// <summary>
        /// 一覧でもフォームのスクリプトが動く: ボタンの click を付けても開け、セルの編集で gotfocus が呼ばれます
        /// </summary>
        [Fact]
        public void FormScriptRunsInTheListWithAButtonAndCellFocusEvents()
        {
            // The engine is set up before the table and the list exist, so the list can run the
            // form script when it opens.
            Script.ScriptEngine.Init();
            string script =
                "var focused = 0;\n" +
                "BTN.attachEvent('click', function() { });\n" +
                "TITLE.attachEvent('gotfocus', function() { focused++; });\n" +
                "function focusCount() { return focused; }\n";
            // The script gives the button a click handler, counts gotfocus events on TITLE, and
            // exposes the count through focusCount.
            FirebirdTable table = CardFormTests.CreateTable(db, "SCRIPTED1", script,
                CardFormTests.Part(DBForm.PartsType.Button, "BTN", 10, 10, 100, 24),
                CardFormTests.Part(DBForm.PartsType.SimpleText, "TITLE", 10, 40, 200, 24));
            new DBForm.DBFormData(table);
            table.Merge(1, new List<DictionaryEntry> { new DictionaryEntry("TITLE", "Kokoro") });
            using (ListForm list = new ListForm(new TreeNode(), table))
            {
                list.Show();
                DataGridView grid = list.GridView;
                grid.CurrentCell = grid.Rows[0].Cells["TITLE"];
                // Starting and ending one edit of the TITLE cell should raise gotfocus exactly
                // once.
                Assert.True(grid.BeginEdit(true));
                grid.EndEdit();
                DBForm.VVScript vs = (DBForm.VVScript)typeof(ListForm).GetField("script", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(list);
                // Convert.ToInt32 accepts whatever numeric type the call returns, where a cast
                // would require a boxed int.
                Assert.Equal(1, Convert.ToInt32(vs.CallFunction("focusCount")));
            }
        }

        /// <summary>
        /// 条件の行は順に AND / OR / NOT でつながり、LIKE の % は文字として探されます
        /// </summary>
        [Fact]
        public void ConditionsJoinWithOrAndNotAndMatchWildcardsLiterally()
        {
            FirebirdTable table = CreateBooks(db, "BOOKS4", books);
            using (ListForm list = new ListForm(new TreeNode(), table))
            using (SearchForm search = new SearchForm(table, new DBForm.DBFormData(table).EnumAllParts()))
            {
                Control panel = search.Controls.Find("pnlsearch", true)[0];
                // Contain with 0% matches only 50% Off.
                SetCondition(panel.Controls.OfType<SearchRevControl>().First(), "Title", "0%", WordScene.Contain);
                Click(search, "btnNewDefine_Click");
                SearchRevControl second = SetCondition(panel.Controls.OfType<SearchRevControl>().Last(), "Author", "Soseki", WordScene.Entirety);
                Find<RadioButton>(second, "rdoOr").Checked = true;
                Click(search, "btnNewDefine_Click");
                // The third row keeps its default join and has NOT set. Read left to right, {50%
                // Off} OR Soseki {Kokoro, Botchan} gives three cards, and NOT a title starting
                // with Bot then removes Botchan.
                SearchRevControl third = SetCondition(panel.Controls.OfType<SearchRevControl>().Last(), "Title", "Bot", WordScene.Head);
                Find<CheckBox>(third, "chkNot").Checked = true;
                Click(search, "btnSearch_Click");
                list.ApplySearch(search);

                // "0%" は "50% Off" だけ ("1000 Cranes" には当たらない)。Botchan は NOT で外れる
                Assert.Equal(new[] { "Kokoro", "50% Off" }, Titles(list));
            }
        }
    }
}
