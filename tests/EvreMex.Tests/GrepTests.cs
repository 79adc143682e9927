/*
 * Builds card files the way the main program saves them, runs the Grep search form without showing
 * it, and checks both the result tree and the attribute lookup behind it. FormDefine writes the
 * binary form definition and CreateTable turns it, the columns and the rows into a stored table.
 * Member reads the form's private fields by name. The search test sets the folder, target,
 * attribute and keyword, invokes the click handler, and then polls until the worker and its
 * threads are done before it reads the tree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using EvreMex.Database;
using EvreMex.Plugin;
using Grep;
using Xunit;

namespace EvreMex.Tests
{
    public class GrepTests
    {
        /// <summary>
        /// 本体のフォーム定義 (PartsListExport のバイナリ) と同じ並び:
        /// 部品ごとに 種類, 長さ, 0x81 部品名, 0x82 別名, 0xff。最後に 0xff
        /// </summary>
        static byte[] FormDefine(params string[] nameAndAlias)
        {
            // Each pair of arguments becomes one part. FormDefine("TITLE", "Book title") gives 32
            // bytes: the type and length take 1 + 4, the 0x81 record 1 + 4 + 5, the 0x82 record 1
            // + 4 + 10, the part's 0xff 1 and the closing 0xff 1.
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            for (int i = 0; i < nameAndAlias.Length; i += 2)
            {
                bw.Write((byte)7);
                bw.Write((uint)0);
                foreach (byte code in new byte[] { 0x81, 0x82 })
                {
                    // The ternary takes index i for the 0x81 record and index i + 1 for the 0x82
                    // record, so each part is written name first, then alias.
                    byte[] text = Encoding.UTF8.GetBytes(nameAndAlias[code == 0x81 ? i : i + 1]);
                    bw.Write(code);
                    // BinaryWriter writes this int as four little-endian bytes, so the prefix
                    // counts UTF-8 bytes, not characters.
                    bw.Write(text.Length);
                    bw.Write(text);
                }
                bw.Write((byte)0xff);
            }
            bw.Write((byte)0xff);
            return ms.ToArray();
        }

        /// <summary>本体が保存するときと同じ手順でテーブルとカードを作ります</summary>
        static FirebirdTable CreateTable(Firebird db, string name, string alias, byte[] define,
            Dictionary<DBAttrType, string> attributes, string[] columns, params string[][] cards)
        {
            FirebirdTable table = new FirebirdTable(db, name);
            List<SQLTypeDefine> defines = new List<SQLTypeDefine>();
            foreach (string column in columns)
            {
                defines.Add(new SQLTypeDefine() { name = column, deftype = "VARCHAR(100)" });
            }
            table.Create(defines, true);
            // A null alias leaves the table without one, which is why PLAIN is later shown under
            // its table name.
            if (alias != null) table.Alias = alias;
            table.StoreFormDefine(define, string.Empty, attributes);
            // Card ids start at 1 and follow the order of the cards argument, so CreateBooks makes
            // the novel card 1 and Dune card 2. Each row needs at least as many values as there
            // are columns.
            for (int id = 1; id <= cards.Length; id++)
            {
                List<DictionaryEntry> entries = new List<DictionaryEntry>();
                for (int c = 0; c < columns.Length; c++)
                {
                    entries.Add(new DictionaryEntry(columns[c], cards[id - 1][c]));
                }
                table.Merge(id, entries);
            }
            return table;
        }

        static FirebirdTable CreateBooks(Firebird db)
        {
            return CreateTable(db, "BOOKS", "本棚", FormDefine("TITLE", "Book title"),
                new Dictionary<DBAttrType, string> { { DBAttrType.Title, "TITLE" }, { DBAttrType.Category, "GENRE" }, { DBAttrType.Main, "NOTE" } },
                new[] { "TITLE", "GENRE", "NOTE" },
                new[] { "吾輩は猫である", "小説", "猫の目" }, new[] { "Dune", "SF", "Desert planet" });
        }

        static T Member<T>(object form, string name)
        {
            // GetField returns null for an unknown name, so a misspelled field fails here with a
            // NullReferenceException rather than with an assertion.
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        [Fact]
        public void SearchFindsAnAttributeKeywordOnlyInTheFileThatHoldsIt()
        {
            // 本体でファイルを開いたまま Grep で探すのと同じく、作った接続は検索の後まで残す
            using (TestDatabase files = new TestDatabase())
            using (Firebird books = files.Open("books.vv"))
            using (Firebird music = files.Open("music.vv"))
            {
                // books.vv gets two matching tables, BOOKS with Dune and PLAIN with Dune Messiah,
                // while music.vv has no card containing the keyword.
                CreateBooks(books);
                // 別名のないテーブルはテーブル名で示される
                CreateTable(books, "PLAIN", null, FormDefine("TITLE", "Title"),
                    new Dictionary<DBAttrType, string> { { DBAttrType.Title, "TITLE" } }, new[] { "TITLE" }, new[] { "Dune Messiah" });
                CreateTable(music, "CDS", "Music", FormDefine("NAME", "Album"),
                    new Dictionary<DBAttrType, string> { { DBAttrType.Title, "NAME" } },
                    new[] { "NAME" }, new[] { "Kind of Blue" });

                // The current context is saved so the finally block can restore it; otherwise the
                // plain context set below would stay on this thread for later tests.
                SynchronizationContext context = SynchronizationContext.Current;
                try
                {
                    // 本体にも MainForm があるので Grep のものを名前空間付きで指す
                    using (Grep.MainForm form = new Grep.MainForm())
                    {
                        // 画面は出さない: ハンドルが無いのでツリーへの追加は検索スレッドから直接行われ、
                        // BackgroundWorker の終了もメッセージ処理なしで届く (並行する画面テストを待たない)
                        SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
                        // フォルダ選択ダイアログと同じく末尾に \ の付いたフォルダ、対象は属性 (タイトル・カテゴリ・メイン)
                        Member<TextBox>(form, "txtFolder").Text = files.Folder + "\\";
                        Member<ComboBox>(form, "cmbTarget").SelectedIndex = 0;
                        Member<ComboBox>(form, "cmbAttribute").SelectedIndex = 0;
                        Member<TextBox>(form, "txtKeyword").Text = "Dune";
                        form.GetType().GetMethod("btnSearch_Click", BindingFlags.NonPublic | BindingFlags.Instance)
                            .Invoke(form, new object[] { null, EventArgs.Empty });

                        BackgroundWorker worker = Member<BackgroundWorker>(form, "w");
                        Stopwatch watch = Stopwatch.StartNew();
                        // The loop ends only when the worker is idle and every slot of the threads
                        // array is null. A null array counts as empty, and a hung search fails
                        // after 60 seconds instead of blocking the run.
                        while (worker.IsBusy || Array.Exists(Member<Thread[]>(form, "threads") ?? new Thread[0], t => t != null))
                        {
                            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(60), "search did not end");
                            Thread.Sleep(10);
                        }

                        TreeView tree = Member<TreeView>(form, "tree");
                        TreeNode file = Assert.Single(tree.Nodes.Cast<TreeNode>());
                        Assert.Equal("books.vv", file.Text);
                        // Table nodes read alias(name), falling back to the name for PLAIN.
                        // Ordinal sorting makes the check independent of the tree's own order.
                        Assert.Equal(new[] { "PLAIN(PLAIN)", "本棚(BOOKS)" }, file.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t, StringComparer.Ordinal));
                        // Only card 2 of BOOKS holds Dune, so card 1 must not appear. The node is
                        // found by the key BOOKS, and its text is the card id.
                        TreeNode card = Assert.Single(file.Nodes["BOOKS"].Nodes.Cast<TreeNode>());
                        Assert.Equal("2", card.Text);
                        Assert.Equal("Dune", ((Hashtable)card.Tag)["TITLE"]);
                    }
                }
                finally
                {
                    SynchronizationContext.SetSynchronizationContext(context);
                }
            }
        }

        [Fact]
        public void AttributeMaskSelectsTheColumnsTheFormTableNames()
        {
            using (TestDatabase files = new TestDatabase())
            using (Firebird db = files.Open("books.vv"))
            {
                FirebirdTable books = CreateBooks(db);

                // The three flags together return all three columns, including NOTE, which
                // CreateBooks stored under DBAttrType.Main.
                Dictionary<DBAttrType, string> all = books.GetAttributedParts(DBAttrType.Title | DBAttrType.Category | DBAttrType.SubCategory);
                Assert.Equal(new[] { "GENRE", "NOTE", "TITLE" }, all.Values.OrderBy(v => v));
                // Grep の「メイン」(SubCategory) は MAIN 列のこと
                Assert.Equal("NOTE", Assert.Single(books.GetAttributedParts(DBAttrType.SubCategory)).Value);
                Assert.Equal("GENRE", Assert.Single(books.GetAttributedParts(DBAttrType.Category)).Value);
            }
        }
    }
}
