/*
 * Tests table data against an embedded Firebird database in a temporary folder. It covers CSV and
 * XML import through ImportForm, CSV, XML and HTML export, definition change through ChangeDefForm
 * and its log, and saving and reopening password-protected card files. The helpers build tables
 * from a form definition serialized in memory. They drive the dialogs by finding controls by name
 * and clicking them. They pump the message loop until background work is seen as finished, either
 * because a button is enabled again or because a path has left a hash. Each test disposes its
 * Firebird before TestDatabase deletes the folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using EvreMex.Component;
using EvreMex.Database;
using EvreMex.DBForm;
using EvreMex.FormEditor;
using EvreMex.ImportExport;
using EvreMex.PartsState;
using EvreMex.Plugin;
using EvreMex.Tool;
using Xunit;

namespace EvreMex.Tests
{
    /// <summary>
    /// テーブルデータ: インポート、エクスポート、定義変更、カードファイル (.vvcrd)
    /// </summary>
    public class TableDataTests
    {
        /// <summary>
        /// フォーム定義ファイル (.vvfrm) の内容。項目は "名前:別名:型"
        /// </summary>
        static byte[] FormFile(params string[] items)
        {
            // The form part comes first, and the text parts follow in argument order.
            List<PartsBase> list = new List<PartsBase>();
            PartsBase form = PartsBase.CreateParts(PartsType.Form);
            form.partsrect = new Rectangle(0, 0, 400, 300);
            list.Add(form);
            int y = 10;
            foreach (string item in items)
            {
                // Each item needs three colon-separated pieces. For example, "TITLE:Title:String"
                // gives name TITLE, alias Title and type String. Fewer pieces throw
                // IndexOutOfRangeException.
                string[] s = item.Split(':');
                SimpleTextParts p = (SimpleTextParts)PartsBase.CreateParts(PartsType.SimpleText);
                p.Name = s[0];
                p.Alias = s[1];
                // Enum.Parse is case-sensitive here and throws on a name SimpleTextType lacks.
                p.InputType = (SimpleTextType)Enum.Parse(typeof(SimpleTextType), s[2]);
                p.partsrect = new Rectangle(10, y, 200, 20);
                // Parts are stacked 30 pixels apart from y = 10, so the second part sits at y =
                // 40.
                y += 30;
                list.Add(p);
            }
            MemoryStream ms = new MemoryStream();
            new PartsListExport().ExportBinary(ms, Path.GetTempPath(), list, false);
            return ms.ToArray();
        }

        /// <summary>
        /// Built once when the type is initialized and shared by every table that CreateTable
        /// makes.
        /// </summary>
        static readonly byte[] BooksForm = FormFile("TITLE:Title:String", "PRICE:Price:Integer");

        /// <summary>
        /// フォーム付きの BOOKS テーブルを作り、カードを入れます
        /// </summary>
        static FirebirdTable CreateBooks(Firebird db, params object[] cards)
        {
            return CreateTable(db, "BOOKS", cards);
        }

        /// <summary>
        /// Every table gets the BooksForm definition whatever its name, so any table made here has
        /// TITLE and PRICE.
        /// </summary>
        static FirebirdTable CreateTable(Firebird db, string name, params object[] cards)
        {
            FirebirdTable table = new FirebirdTable(db, name);
            byte[] define; string script; Dictionary<DBAttrType, string> attrs;
            // Splits the serialized form file into the define bytes, script and attributes that
            // StoreFormDefine takes.
            DBFormData.SplitFormDefine(new MemoryStream(BooksForm), out define, out script, out attrs);
            table.StoreFormDefine(define, script, attrs);
            new DBFormData(table);
            // cards is a flat list of title and price pairs, and pair k becomes card ID k + 1. For
            // example, ("Kokoro", 400, "Sanshiro", 350) merges card 1 as Kokoro/400 and card 2 as
            // Sanshiro/350. An odd count throws at cards[i + 1].
            for (int i = 0; i < cards.Length; i += 2)
            {
                table.Merge(i / 2 + 1, new List<DictionaryEntry> { new DictionaryEntry("TITLE", cards[i]), new DictionaryEntry("PRICE", cards[i + 1]) });
            }
            return table;
        }

        /// <summary>
        /// メッセージを処理しながら条件を待ちます
        /// </summary>
        static void Pump(Func<bool> done)
        {
            // A 60-second deadline. Passing it fails the test with "timeout" instead of hanging.
            DateTime limit = DateTime.Now.AddSeconds(60);
            while (!done())
            {
                Assert.True(DateTime.Now < limit, "timeout");
                // Processes queued window messages on this thread, including timer ticks, so work
                // that reports back through the UI can finish.
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        static Control Child(Control parent, string name)
        {
            // Searches all nested children. The first match is taken, and a missing name throws on
            // [0].
            return parent.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// ImportForm で列を項目へ対応づけ (indexes[i] = i 列目のコンボの選択) 、取り込みます
        /// </summary>
        static void Import(string path, FirebirdTable table, params int[] indexes)
        {
            using (ImportForm form = new ImportForm(path, table))
            {
                // A null ErrMsg means the file was read. Later steps assume the column combos
                // exist.
                Assert.Null(form.ErrMsg);
                form.Show();
                List<ComboBox> combos = new List<ComboBox>();
                // Only combos that sit directly in panelc are taken, in Controls order. There must
                // be one combo per file column, matching indexes.Length.
                foreach (Control c in Child(form, "panelc").Controls) if (c is ComboBox) combos.Add((ComboBox)c);
                Assert.Equal(indexes.Length, combos.Count);
                // In these tests index 0 leaves a column unused, and 1 and 2 pick TITLE and PRICE.
                for (int i = 0; i < indexes.Length; i++) combos[i].SelectedIndex = indexes[i];
                Button ok = (Button)Child(form, "btnOK");
                ok.PerformClick();
                // OK being enabled again is taken as the end of the import.
                Pump(() => ok.Enabled);
                form.Close();
            }
        }

        /// <summary>
        /// エクスポートのダイアログ (FileDialogEx) の下で動く書き出し処理を呼びます
        /// </summary>
        static void Export(string method, string option, string path, FirebirdTable table, bool csv)
        {
            // Finds the private nested option type by name. An unknown name returns null, and
            // CreateInstance then throws.
            Type opt = typeof(Export).GetNestedType(option, BindingFlags.NonPublic);
            object op = Activator.CreateInstance(opt);
            // GetField without flags finds only public instance fields, so path and table must be
            // public on the option type.
            opt.GetField("path").SetValue(op, path);
            opt.GetField("table").SetValue(op, table);
            // csv is set only when the option type declares it, so the value passed for XmlOption
            // may go unused.
            if (opt.GetField("csv") != null) opt.GetField("csv").SetValue(op, csv);
            // Calls the private static export method with the option as its only argument. Its
            // exceptions arrive wrapped in TargetInvocationException.
            typeof(Export).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { op });
        }

        [Fact]
        public void ImportAddsOneCardPerCsvRow()
        {
            using (TestDatabase files = new TestDatabase())
            {
                Firebird db = files.Open("cards.vv");
                FirebirdTable table = CreateBooks(db);
                string csv = files.PathOf("books.csv");
                // A header row and three data rows. The header does not become a card, as the
                // count of 3 shows.
                File.WriteAllText(csv, "TITLE,PRICE\nBotchan,500\nSanshiro,600\nKusamakura,700\n");

                Import(csv, table, 1, 2);

                Assert.Equal(3, table.Count);
                Assert.Equal("Botchan", table.GetSingleFieldData(1)["TITLE"]);
                // PRICE comes back as the integer 700, so the text column was converted to the
                // field type.
                Assert.Equal(700, table.GetSingleFieldData(3)["PRICE"]);
                // 読めないファイルはエラーのメッセージになる
                using (ImportForm missing = new ImportForm(files.PathOf("missing.csv"), table))
                    Assert.Contains("missing.csv", missing.ErrMsg);
                db.Dispose();
            }
        }

        [Fact]
        public void ExportWritesCsvAndXml()
        {
            using (TestDatabase files = new TestDatabase())
            {
                Firebird db = files.Open("cards.vv");
                FirebirdTable table = CreateBooks(db, "Kokoro", 400, "Sanshiro", 350);

                Export("ExportAsCsvTsv", "CsvOption", files.PathOf("books.csv"), table, true);
                Export("ExportAsXml", "XmlOption", files.PathOf("books.xml"), table, false);

                // The CSV starts with an ID column and uses the aliases as headers. Every value is
                // quoted, numbers included, and each line ends in \n.
                Assert.Equal("\"ID\",\"Title\",\"Price\"\n\"1\",\"Kokoro\",\"400\"\n\"2\",\"Sanshiro\",\"350\"\n", File.ReadAllText(files.PathOf("books.csv")));
                XmlDocument doc = new XmlDocument();
                doc.Load(files.PathOf("books.xml"));
                Assert.Equal("EVREMEX", doc.DocumentElement.Name);
                // One CARD element per card. Unlike the CSV header, the element names are the
                // field names (TITLE, PRICE), not the aliases.
                Assert.Equal(2, doc.DocumentElement.ChildNodes.Count);
                // XPath positions start at 1, so CARD[2] is the second card, Sanshiro.
                Assert.Equal("Sanshiro", doc.SelectSingleNode("/EVREMEX/CARD[2]/TITLE").InnerText);
                Assert.Equal("350", doc.SelectSingleNode("/EVREMEX/CARD[2]/PRICE").InnerText);
                db.Dispose();
            }
        }

        /// <summary>
        /// NOTE を加えた定義ファイルでテーブルの定義を変え、OK を押せるまで待ってログの文字を返します。
        /// lose なら変更の作業の前に定義ファイルを消します
        /// </summary>
        static string ChangeDefinition(TestDatabase files, FirebirdTable table, bool lose)
        {
            string path = files.PathOf("books2.vvfrm");
            // Same two items plus NOTE, so the alter list has one column to add.
            File.WriteAllBytes(path, FormFile("TITLE:Title:String", "PRICE:Price:Integer", "NOTE:Note:String"));

            using (ChangeDefForm form = new ChangeDefForm(path, table))
            {
                Assert.Null(form.ErrMsg);
                form.Show();
                ((Button)Child(form, "btnOK")).PerformClick();
                // The file is deleted after OK but before the log form starts the change, so the
                // change work finds it missing.
                if (lose) File.Delete(path);
                // The log form carries out the AlterList that the definition form built when OK
                // was clicked.
                using (ChangeDefLogForm log = new ChangeDefLogForm(table, form.AlterList, path))
                {
                    log.Show();
                    // The log's OK becomes enabled when the change work ends, whether it succeeded
                    // or failed.
                    Pump(() => Child(log, "btnOK").Enabled);
                    return Child(log, "txtLog").Text;
                }
            }
        }

        [Fact]
        public void DefinitionChangeAddsColumnAndKeepsCards()
        {
            using (TestDatabase files = new TestDatabase())
            {
                Firebird db = files.Open("cards.vv");
                FirebirdTable table = CreateBooks(db, "Kokoro", 400);
                ChangeDefinition(files, table, false);

                // The new NOTE column now exists in the database table.
                Assert.Contains(table.GetTableFields(), f => f.fieldname == "NOTE");
                Assert.Equal(3, new DBFormData(table).Parts.Count);
                // Merging only NOTE into card 1 must leave TITLE and PRICE as they were, which
                // proves the existing card survived the change.
                table.Merge(1, new List<DictionaryEntry> { new DictionaryEntry("NOTE", "first edition") });
                Hashtable card = table.GetSingleFieldData(1);
                Assert.Equal("Kokoro", card["TITLE"]);
                Assert.Equal(400, card["PRICE"]);
                Assert.Equal("first edition", card["NOTE"]);
                db.Dispose();
            }
        }

        /// <summary>
        /// 定義の変更が裏の処理で失敗すると (定義ファイルが消えた)、ログにそのエラーを出して OK を押せるようにします
        /// </summary>
        [Fact]
        public void DefinitionChangeThatFailsShowsTheErrorInTheLog()
        {
            using (TestDatabase files = new TestDatabase())
            {
                Firebird db = files.Open("cards.vv");
                // The error text in the log names the definition file that went missing.
                Assert.Contains("books2.vvfrm", ChangeDefinition(files, CreateBooks(db, "Kokoro", 400), true));
                db.Dispose();
            }
        }

        /// <summary>
        /// カードファイルを開き、パスワードの問いに答えます。開いている間に出た画面のタイトルを返します
        /// </summary>
        static List<string> OpenCardFile(string path, Firebird db, string password, out OpenTableFile file)
        {
            List<string> shown = new List<string>();
            // target is the owner form handed to OpenTableFile, and it is shown first.
            using (Form target = new Form())
            using (System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer() { Interval = 50 })
            {
                target.Show();
                answer.Tick += (s, e) =>
                {
                    // A copy is taken, because closing forms changes OpenForms while it is being
                    // walked.
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // Only visible password prompts (InputBox) and forms titled "IO Error" are
                        // handled, and each is recorded once per tick.
                        if (!f.Visible || !(f is InputBox || f.Text == "IO Error")) continue;
                        shown.Add(f.Text);
                        // Setting DialogResult answers the prompt as OK with the given password.
                        // The error form is closed instead.
                        if (f is InputBox) { ((InputBox)f).InputText = password; f.DialogResult = DialogResult.OK; }
                        else f.Close();
                    }
                };
                answer.Start();
                file = new OpenTableFile(path, target);
                file.Open(db, path, true);
                // The path leaving LoadHash is taken as the end of the load.
                Pump(() => !FileUtility.LoadHash.ContainsKey(path));
            }
            return shown;
        }

        static string SaveCardFile(Firebird db, TestDatabase files, string password)
        {
            FirebirdTable table = CreateBooks(db, "Kokoro", 400, "Sanshiro", 350);
            string path = files.PathOf("books.vvcrd");
            // TableData wraps the table with no owner, and both saves share the same data object.
            TableData data = new TableData(null, table);
            new SaveTableFile(path, null, data, true, password).Save();
            // 書き出している間にもう一度保存すると、前の保存を待ってから書き直す
            new SaveTableFile(path, null, data, true, password).Save();
            // Waits until both saves have finished and the path has left SaveHash.
            Pump(() => !FileUtility.SaveHash.ContainsKey(path));
            // 同じデータベースへ開き直すため、元のテーブルを消す
            table.Drop();
            return path;
        }

        [Fact]
        public void CardFileRoundTripWithPassword()
        {
            using (TestDatabase files = new TestDatabase())
            {
                Firebird db = files.Open("cards.vv");
                string path = SaveCardFile(db, files, "secret");

                OpenTableFile file;
                OpenCardFile(path, db, "secret", out file);

                // The reopened table is a FirebirdTableFile that keeps the password and path it
                // was opened with.
                FirebirdTableFile table = Assert.IsType<FirebirdTableFile>(file.TableData.Table);
                Assert.Equal("secret", table.Password);
                Assert.Equal(path, table.FilePath);
                Assert.Equal(2, table.Count);
                Assert.Equal("Sanshiro", table.GetSingleFieldData(2)["TITLE"]);
                // The form definition came back with the cards: two parts, TITLE and PRICE.
                Assert.Equal(2, new DBFormData(table).Parts.Count);
                db.Dispose();
            }
        }

        [Fact]
        public void CardFileWithWrongPasswordIsRefused()
        {
            using (TestDatabase files = new TestDatabase())
            {
                Firebird db = files.Open("cards.vv");
                string path = SaveCardFile(db, files, "secret");

                OpenTableFile file;
                List<string> shown = OpenCardFile(path, db, "wrong", out file);

                // パスワードを問い、誤りを知らせて、テーブルは残さない
                Assert.Equal(new[] { "Password", "IO Error" }, shown);
                Assert.Null(file.TableData.Table);
                // The BOOKS table made while loading is not left in the database after the
                // refusal.
                Assert.False(db.ExistTable("BOOKS"));
                db.Dispose();
            }
        }

        [Fact]
        public void ExportWritesHtmlPartImagesAndPointsTheHtmlAtTheWrittenFiles()
        {
            using (TestDatabase files = new TestDatabase())
            {
                Firebird db = files.Open("cards.vv");
                // A NOTES table whose form has one HTML editor part, BODY.
                FirebirdTable table = CardFormTests.CreateTable(db, "NOTES", null, CardFormTests.Part(PartsType.HTMLEditor, "BODY", 10, 10, 400, 200));
                new DBFormData(table);
                // The body refers to three images. a and c are stored in the database, while b is
                // only a local path.
                table.Merge(1, new List<DictionaryEntry> { new DictionaryEntry("BODY", "<p>x</p><img src=\"images/a.png\"><img src=\"local/pics/b.png\"><img src=\"images/c.png\">") });
                // The side table NOTES$BODY holds the image bytes for each card ID and PATH.
                new FirebirdTable(db, "NOTES$BODY").Insert(new List<DictionaryEntry[]> {
                    new[] { new DictionaryEntry("ID", 1), new DictionaryEntry("PATH", "images/a.png"), new DictionaryEntry("BINARY", new byte[] { 1, 2 }) },
                    new[] { new DictionaryEntry("ID", 1), new DictionaryEntry("PATH", "images/c.png"), new DictionaryEntry("BINARY", new byte[] { 3 }) } });
                // 書き出し先に同じ名前があると番号付きの名前で書き、HTML の src もその名前にする
                Directory.CreateDirectory(files.PathOf("images"));
                // A file named a.png already exists at the destination, which forces the numbered
                // name a_2.png.
                File.WriteAllBytes(files.PathOf("images/a.png"), new byte[] { 0 });

                Hashtable row = new ExportData(files.PathOf("notes.csv"), table, true).ReadData();

                // a is renamed to a_2, local/pics/b.png loses its local/ prefix and becomes
                // pics/b.png, and c is kept as it is.
                Assert.Equal("<p>x</p><img src=\"images/a_2.png\"><img src=\"pics/b.png\"><img src=\"images/c.png\">", row["BODY"]);
                Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes(files.PathOf("images/a_2.png")));
                Assert.Equal(new byte[] { 3 }, File.ReadAllBytes(files.PathOf("images/c.png")));
                db.Dispose();
            }
        }

        [Fact]
        public void CsvQuotingSurvivesExportAndImport()
        {
            using (TestDatabase files = new TestDatabase())
            {
                Firebird db = files.Open("cards.vv");
                // The title holds a quote, a comma and a newline, each of which needs CSV quoting.
                string title = "Say \"yes\", please\nor no";
                FirebirdTable table = CreateBooks(db, title, 100);
                Export("ExportAsCsvTsv", "CsvOption", files.PathOf("books.csv"), table, true);

                FirebirdTable copy = CreateTable(db, "COPY");
                // 列 ID は使わず、Title と Price を取り込む
                Import(files.PathOf("books.csv"), copy, 0, 1, 2);

                Assert.Equal(title, copy.GetSingleFieldData(1)["TITLE"]);
                Assert.Equal(100, copy.GetSingleFieldData(1)["PRICE"]);
                db.Dispose();
            }
        }

        [Fact]
        public void XmlImportSkipsColumnTheTableLacksAndKeepsCardMissingAField()
        {
            using (TestDatabase files = new TestDatabase())
            {
                Firebird db = files.Open("cards.vv");
                FirebirdTable table = CreateBooks(db);
                string xml = files.PathOf("books.xml");
                // The first card has every field plus AUTHOR. The second card lacks PRICE.
                File.WriteAllText(xml, "<EVREMEX><CARD><TITLE>Mon</TITLE><AUTHOR>Soseki</AUTHOR><PRICE>800</PRICE></CARD>"
                    + "<CARD><TITLE>Kojin</TITLE><AUTHOR>Soseki</AUTHOR></CARD></EVREMEX>");

                // AUTHOR は対応する項目がないので使わない
                Import(xml, table, 1, 0, 2);

                Assert.Equal(2, table.Count);
                Assert.Equal(800, table.GetSingleFieldData(1)["PRICE"]);
                Hashtable card = table.GetSingleFieldData(2);
                Assert.Equal("Kojin", card["TITLE"]);
                // A missing PRICE stays null rather than 0, and the card is still added.
                Assert.Null(card["PRICE"]);
                db.Dispose();
            }
        }
    }
}
