/*
 * Tests for the card form, built on one fixture path: CreateTable serializes a PartsList the way
 * the form designer does and stores it in a Firebird table, `new DBFormData(table)` makes the
 * columns, and Card fills rows by id. A DataBaseForm is then opened on the table; the tests check
 * what its parts show, how navigation commands move between ids, how script events can refuse
 * writes and deletes, and how calculated, combo, HTML and web parts round-trip. Two more tests
 * drive HTMLEditorControl and CustomBrowser without a database. DataBaseForm.SkipCards and the
 * thread culture are static state, so the tests that change them set them back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using EvreMex.Component;
using EvreMex.Database;
using EvreMex.DBForm;
using EvreMex.FormEditor;
using EvreMex.PartsState;
using EvreMex.Plugin;
using EvreMex.Script;
using EvreMex.Shortcuts;
using Xunit;

namespace EvreMex.Tests
{
    /// <summary>
    /// カード型フォーム (DataBaseForm): 格納されたフォーム定義で表示し、カードを読み書きする
    /// </summary>
    public class CardFormTests
    {
        /// <summary>
        /// フォーム デザイナと同じ道筋 (PartsList.SerializeBinary → SplitFormDefine → StoreFormDefine)
        /// でテーブルにフォームを格納します
        /// </summary>
        public static FirebirdTable CreateTable(Firebird db, string name, string script, params Action<PartsList>[] parts)
        {
            // A null titleattr ends up as an empty TitleAttr in the overload below.
            return CreateTable(db, name, script, null, parts);
        }

        public static FirebirdTable CreateTable(Firebird db, string name, string script, string titleattr, params Action<PartsList>[] parts)
        {
            // Every test table gets the same 520 x 420 form; only the parts differ.
            FormParts form = (FormParts)PartsBase.CreateParts(PartsType.Form);
            form.partsrect = new Rectangle(0, 0, 520, 420);
            form.TitleAttr = titleattr ?? string.Empty;
            // フォームのスクリプトはファイルで指定し、書き出すときに埋め込まれる
            string scriptpath = Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N") + ".js");
            // A null script still produces an empty file, so form.Script always names an existing
            // file while the list is serialized. The Guid in the name keeps two tables with the
            // same name from sharing one file.
            File.WriteAllText(scriptpath, script ?? string.Empty);
            form.Script = scriptpath;
            PartsList list = new PartsList(form);
            // Each Action appends its part to the list in argument order.
            foreach (Action<PartsList> add in parts) add(list);
            byte[] define;
            string code;
            Dictionary<DBAttrType, string> attributes;
            using (MemoryStream ms = new MemoryStream())
            {
                list.SerializeBinary(ms, Path.GetTempPath());
                // The stream must be rewound, or SplitFormDefine would start reading at the end
                // that SerializeBinary left.
                ms.Position = 0;
                // The serialized form is split into the definition bytes, the script code and the
                // attribute map, which StoreFormDefine takes in the same three pieces.
                DBFormData.SplitFormDefine(ms, out define, out code, out attributes);
            }
            // The temporary script is deleted only after serialization, because that is when its
            // contents are embedded.
            File.Delete(scriptpath);
            FirebirdTable table = new FirebirdTable(db, name);
            table.StoreFormDefine(define, code, attributes);
            return table;
        }

        /// <summary>部品を 1 つ加えます</summary>
        public static Action<PartsList> Part(PartsType type, string name, int x, int y, int w, int h, Action<PartsBase> set = null)
        {
            return list =>
            {
                // The part is appended first and named afterwards, so the optional set callback
                // runs last and sees the name.
                PartsBase p = list.AppendParts(type, new Rectangle(x, y, w, h));
                p.Name = name;
                if (set != null) set(p);
            };
        }

        static Action<PartsList> Text(string name, int y, SimpleTextType type = SimpleTextType.String)
        {
            // Text parts differ only in y and input type; x is always 10 and the size is always
            // 200 x 24. The cast holds because the part was created as PartsType.SimpleText.
            return Part(PartsType.SimpleText, name, 10, y, 200, 24, p => ((SimpleTextParts)p).InputType = type);
        }

        static void Card(FirebirdTable table, int id, params object[] values)
        {
            List<DictionaryEntry> entries = new List<DictionaryEntry>();
            // The values alternate column name and value, so ("TITLE", "apple", "PRICE", 120)
            // becomes TITLE=apple and PRICE=120. An odd count throws on values[i + 1].
            for (int i = 0; i < values.Length; i += 2)
                entries.Add(new DictionaryEntry(values[i], values[i + 1]));
            table.Merge(id, entries);
        }

        /// <summary>一時フォルダの .vv を開き、終わったら閉じます</summary>
        static void WithDb(string name, Action<Firebird> body)
        {
            // The usings dispose the Firebird connection before the TestDatabase, so the file is
            // closed before its folder is cleaned up.
            using (TestDatabase tdb = new TestDatabase())
            using (Firebird db = tdb.Open(name))
                body(db);
        }

        static DBPartsOnForm PartOf(DataBaseForm form, string name)
        {
            // Only direct children of the form are searched, and each part is found through its
            // control's Tag. The method returns null when no part has the name.
            foreach (System.Windows.Forms.Control c in form.Controls)
                if (c.Tag is DBPartsOnForm && ((DBPartsOnForm)c.Tag).Name == name) return (DBPartsOnForm)c.Tag;
            return null;
        }

        [Fact]
        public void CardFormShowsCardsThroughStoredFormAndWritesChangesBack()
        {
            WithDb("card.vv", db =>
            {
                FirebirdTable table = CreateTable(db, "BOOK", null, Text("TITLE", 10), Text("PRICE", 40, SimpleTextType.Integer));
                new DBFormData(table);   // 列を作る
                Card(table, 1, "TITLE", "apple", "PRICE", 120);
                Card(table, 2, "TITLE", "pear", "PRICE", 90);

                using (DataBaseForm form = new DataBaseForm(null, table))
                {
                    // The form opens on the lowest id, card 1.
                    Assert.Equal(1, form.CurrentID);
                    Assert.Equal("apple", PartOf(form, "TITLE").Control.Text);
                    form.ExecuteCommand(ShortcutType.MoveNext);
                    Assert.Equal("pear", PartOf(form, "TITLE").Control.Text);

                    PartOf(form, "TITLE").Control.Text = "quince";
                    // ApplyCard writes the edited control text to card 2 and returns true.
                    Assert.True(form.ApplyCard());
                }
                Assert.Equal("quince", table.GetSingleFieldData(2)["TITLE"]);
                // PRICE was never edited but still reads back as 90 after the write.
                Assert.Equal(90, table.GetSingleFieldData(2)["PRICE"]);
            });
        }

        [Fact]
        public void NavigationStopsAtTheFirstCardAndEndsOnOneNewCard()
        {
            WithDb("nav.vv", db =>
            {
                FirebirdTable table = CreateTable(db, "NAV", null, Text("TITLE", 10));
                // A table with no rows still opens, on new card 1.
                using (DataBaseForm empty = new DataBaseForm(null, table))
                    Assert.Equal(1, empty.CurrentID);   // 空のテーブルは新規カード 1
                foreach (int id in new[] { 3, 5, 8, 12 }) Card(table, id, "TITLE", "c" + id);
                // SkipCards is static and is set back to 10 at the end of this test.
                DataBaseForm.SkipCards = 2;

                using (DataBaseForm form = new DataBaseForm(null, table))
                {
                    Assert.Equal(3, form.CurrentID);
                    form.ExecuteCommand(ShortcutType.MovePrev);
                    // MovePrev on the first card (3) leaves the form there.
                    Assert.Equal(3, form.CurrentID);
                    form.ExecuteCommand(ShortcutType.SkipForward);   // 3 + 2 以上で最小
                    Assert.Equal(5, form.CurrentID);
                    form.ExecuteCommand(ShortcutType.SkipPrev);      // 5 - 2 以下で最大
                    Assert.Equal(3, form.CurrentID);
                    form.ExecuteCommand(ShortcutType.MoveLast);
                    Assert.Equal(12, form.CurrentID);
                    form.ExecuteCommand(ShortcutType.MoveNext);
                    // MoveNext past the last id 12 opens a new, empty card 13, which is 12 + 1.
                    Assert.Equal(13, form.CurrentID);
                    Assert.Equal(string.Empty, PartOf(form, "TITLE").Control.Text);
                    form.ExecuteCommand(ShortcutType.MoveNext);
                    // A second MoveNext stays on 13, so there is only ever one new card.
                    Assert.Equal(13, form.CurrentID);

                    // Card 8 is read directly and then deleted. The form moves on to 12, the next
                    // id that still exists.
                    form.ReadCard(8);
                    Assert.True(form.DeleteCard(false));
                    Assert.Equal(12, form.CurrentID);                // 削除したら次のカード
                }
                DataBaseForm.SkipCards = 10;
            });
        }

        [Fact]
        public void ScriptEventsSeeTheCardAndCanVetoWriteAndDelete()
        {
            // The script engine is initialized before any form that carries a script is created.
            ScriptEngine.Init();
            WithDb("veto.vv", db =>
            {
                // readcard remembers the last id read. writecard refuses when TITLE is 'no', and
                // deletecard refuses while card 1 is the card read. The remaining functions are
                // called directly through CallFunction.
                string script =
                    "var read = 0;\n" +
                    "Form.attachEvent('readcard', function(id) { read = id; });\n" +
                    "Form.attachEvent('writecard', function(id) { return TITLE.value != 'no'; });\n" +
                    "Form.attachEvent('deletecard', function(id) { return read != 1; });\n" +
                    "function lastRead() { return read; }\n" +
                    "function trimmed(s) { return StrConv.trim(s, '*'); }\n" +
                    "function otherTitle(path) { return new Database(path).execScalar('SELECT TITLE FROM SHELF WHERE ID=1'); }\n" +
                    "function ownTitle() { return Database.execScalar('SELECT TITLE FROM VETO WHERE ID=1'); }\n" +
                    "function noRow() { return Database.execCommand('SELECT TITLE FROM VETO WHERE ID=99').getValue('TITLE'); }\n";
                FirebirdTable table = CreateTable(db, "VETO", script, Text("TITLE", 10));
                new DBFormData(table);
                Card(table, 1, "TITLE", "keep");
                Card(table, 2, "TITLE", "two");
                // スクリプトが new Database(パス) で開く別のカードファイル
                string other = Path.Combine(Path.GetDirectoryName(db.EditPath), "other.vv");
                using (Firebird shelf = new Firebird(other))
                {
                    // Create makes the SHELF table, and a separate FirebirdTable object for the
                    // same name adds the row.
                    new FirebirdTable(shelf, "SHELF").Create(new List<SQLTypeDefine> { new SQLTypeDefine() { name = "TITLE", deftype = "VARCHAR(40)" } });
                    Card(new FirebirdTable(shelf, "SHELF"), 1, "TITLE", "far");
                }

                using (DataBaseForm form = new DataBaseForm(null, table))
                {
                    // The form's script object is private and is reached through reflection.
                    VVScript vs = (VVScript)typeof(DataBaseForm).GetField("script", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form);
                    // StrConv.trim drops the given character from both ends: "**abc*" becomes
                    // "abc".
                    Assert.Equal("abc", vs.CallFunction("trimmed", new object[] { "**abc*" }));
                    Assert.Equal("far", vs.CallFunction("otherTitle", new object[] { other }));
                    Assert.Equal("keep", vs.CallFunction("ownTitle"));
                    // A query that matches no row gives null rather than throwing.
                    Assert.Null(vs.CallFunction("noRow"));
                    PartOf(form, "TITLE").Control.Text = "no";
                    // The writecard handler returns false for "no", so ApplyCard fails and card 1
                    // keeps "keep".
                    Assert.False(form.ApplyCard());
                    // Card 1 is the card read, so deletecard refuses.
                    Assert.False(form.DeleteCard(false));
                    form.ReadCard(2);
                    // Reading card 2 sets read to 2, so deletecard now allows the delete.
                    Assert.True(form.DeleteCard(false));
                }
                Assert.Equal("keep", table.GetSingleFieldData(1)["TITLE"]);
                Assert.False(table.ExistNumber(2));
            });
        }

        [Fact]
        public void CalculationShowsItsTypeAndComboShowsTheRelatedCard()
        {
            WithDb("calc.vv", db =>
            {
                // SHOP's title attribute is NAME, which is what the combo on ORDERS shows for each
                // SHOP card.
                FirebirdTable shop = CreateTable(db, "SHOP", null, "NAME", Text("NAME", 10));
                new DBFormData(shop);
                Card(shop, 1, "NAME", "north");
                Card(shop, 2, "NAME", "south");

                FirebirdTable order = CreateTable(db, "ORDERS", null,
                    Text("PRICE", 10, SimpleTextType.Currency), Text("QTY", 40, SimpleTextType.Integer),
                    Part(PartsType.Calculation, "TOTAL", 10, 70, 200, 24, p => { ((CalculationParts)p).Formula = "PRICE*QTY"; ((CalculationParts)p).CalcType = CalculationType.Currency; }),
                    Part(PartsType.Calculation, "HALF", 10, 100, 200, 24, p => { ((CalculationParts)p).Formula = "QTY/2"; ((CalculationParts)p).CalcType = CalculationType.Integer; ((CalculationParts)p).StoreDB = true; }),
                    Part(PartsType.Calculation, "SPREAD", 10, 160, 200, 24, p => ((CalculationParts)p).Formula = "VAR_SAMP(QTY)"),
                    Part(PartsType.Calculation, "ABOVE", 10, 190, 200, 24, p => ((CalculationParts)p).Formula = "QTY-AVG(PRICE)"),
                    Part(PartsType.ComboBox, "SHOPREF", 10, 130, 200, 24));
                new DBFormData(order);
                // The link is made after the columns exist, and ties SHOPREF values to SHOP ids.
                order.CreateComboReference("SHOPREF", "SHOP");
                Card(order, 1, "PRICE", 2.5m, "QTY", 3, "SHOPREF", 2);
                Card(order, 2, "PRICE", -4m, "QTY", 5, "SHOPREF", 1);

                System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                // German culture uses a decimal comma, so this checks that formulas and currency
                // values do not depend on the thread culture. The finally block puts the culture
                // back.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                try
                {
                    using (DataBaseForm form = new DataBaseForm(null, order))
                    {
                        Assert.Equal(7.5m, PartOf(form, "TOTAL").Value);
                        // QTY / 2 for card 1 is 3 / 2, which the integer type shows as 1.
                        Assert.Equal(1, PartOf(form, "HALF").Value);
                        Assert.Equal(1.0, PartOf(form, "SPREAD").Value);   // 表全体の QTY 3, 5 から
                        Assert.Equal(3.75, PartOf(form, "ABOVE").Value);   // 3 - (-0.75)、ドイツ語の小数点でも
                        // SHOPREF 2 on card 1 selects the SHOP card with id 2, titled "south".
                        Assert.Equal("south", ((DBAttributedData)((DBComboParts)PartOf(form, "SHOPREF")).ComboBox.SelectedItem).title);
                        Assert.True(form.ApplyCard());
                    }
                }
                finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
                // The stored HALF is the same 1 the form showed, written back by ApplyCard.
                Assert.Equal(1, order.GetSingleFieldData(1)["HALF"]);
                Assert.Equal(2, order.GetSingleFieldData(1)["SHOPREF"]);
            });
        }

        [Fact]
        public void HtmlPartTextAndImagesRoundTripThroughTheShownCard()
        {
            WithDb("html.vv", db =>
            {
                FirebirdTable table = CreateTable(db, "NOTES", null, Part(PartsType.HTMLEditor, "BODY", 10, 10, 400, 200));
                new DBFormData(table);
                Card(table, 1, "BODY", "<p>one</p>");
                Card(table, 2, "BODY", "<p>two</p>");

                using (DataBaseForm form = new DataBaseForm(null, table))
                {
                    form.Show();
                    // The form is shown and the message queue is pumped so that the HTML editor is
                    // created before its value is read.
                    Application.DoEvents();
                    DBHTMLEditorParts part = (DBHTMLEditorParts)PartOf(form, "BODY");
                    // HTML エディタは読み込み時に内容を空にするが、表示中のカードが読み直される
                    Assert.Equal("<p>one</p>", part.Value);

                    part.Value = "<p>new</p><img src=\"images/a.png\">";
                    // Two images are set: one that the body references and one it does not.
                    part.HTMLEditor.Images = new Dictionary<string, byte[]> { { "images/a.png", new byte[] { 1, 2, 3 } }, { "images/unused.png", new byte[] { 9 } } };
                    Assert.True(form.ApplyCard());
                    Assert.True(form.ApplyCard());   // 読み直したカードの画像も保たれる
                    // Moving to card 2 and back checks that the written body is read again from
                    // the table.
                    form.ExecuteCommand(ShortcutType.MoveNext);
                    Assert.Equal("<p>two</p>", part.Value);
                    form.ExecuteCommand(ShortcutType.MovePrev);
                    Assert.Equal("<p>new</p><img src=\"images/a.png\">", part.Value);
                }
                Assert.Equal("<p>new</p><img src=\"images/a.png\">", table.GetSingleFieldData(1)["BODY"]);
                // 本文から参照される画像だけがサブテーブルに入る
                Assert.Equal(1, new FirebirdTable(db, "NOTES$BODY").Count);
                // The image bytes are kept under the sub-table row for card 1 with the path
                // exactly as written in src.
                Assert.Equal(new byte[] { 1, 2, 3 }, db.ExecScalar("SELECT BINARY FROM NOTES$BODY WHERE ID=1 AND PATH='images/a.png';"));
            });
        }

        [Fact]
        public void WebBrowserPartKeepsEachCardsAddressAndTakesTheFocusWithoutAMenu()
        {
            WithDb("web.vv", db =>
            {
                FirebirdTable table = CreateTable(db, "LINKS", null, Part(PartsType.WebBrowser, "WEB", 10, 10, 400, 200));
                new DBFormData(table);
                Card(table, 1, "WEB", "http://127.0.0.1:9/one");
                Card(table, 2, "WEB", "http://127.0.0.1:9/two");

                using (DataBaseForm form = new DataBaseForm(null, table))
                {
                    DBPartsOnForm part = PartOf(form, "WEB");
                    // The call must complete for a part that has no menu.
                    part.ActiveToolbar();   // メニューの無い部品
                    TextBox address = null;
                    // The address box is a TextBox among the web part's child controls; if there
                    // are several, the last one is taken.
                    foreach (Control c in part.Control.Controls)
                        if (c is TextBox) address = (TextBox)c;
                    Assert.Equal("http://127.0.0.1:9/one", address.Text);
                    address.Text = "http://127.0.0.1:9/changed";
                    Assert.True(form.ApplyCard());
                    form.ExecuteCommand(ShortcutType.MoveNext);
                    Assert.Equal("http://127.0.0.1:9/two", address.Text);
                }
                // The address typed on card 1 is what ApplyCard stored.
                Assert.Equal("http://127.0.0.1:9/changed", table.GetSingleFieldData(1)["WEB"]);
            });
        }

        [Fact]
        public void PastedHtmlGetsAbsoluteLinksAndItsImagesUnderImages()
        {
            using (TestDatabase files = new TestDatabase())
            using (Form form = new Form())
            {
                File.WriteAllBytes(files.PathOf("pic.png"), new byte[] { 7, 8 });
                // The page URI sits in the same temporary folder as pic.png, so relative
                // references in the fragment resolve to that folder.
                string page = new Uri(files.PathOf("page.html")).AbsoluteUri;
                string folder = page.Substring(0, page.LastIndexOf('/') + 1);
                HTMLEditorControl editor = new HTMLEditorControl();
                form.Controls.Add(editor);
                form.Show();
                Application.DoEvents();

                // クリップボードの "Html Format": ヘッダの SourceURL と StartFragment から EndFragment まで
                string clip = "Version:0.9\r\nSourceURL:" + page + "\r\n<html><body><!--StartFragment-->"
                    + "<a href=\"next.html\">next</a><img src=\"pic.png\"><img src=\"missing.png\"><!--EndFragment--></body></html>";
                DataObject data = new DataObject();
                // The clip is handed to the clipboard as a UTF-8 MemoryStream under the "Html
                // Format" name.
                data.SetData("Html Format", new MemoryStream(Encoding.UTF8.GetBytes(clip)));
                Clipboard.SetDataObject(data, true);
                // The paste handler is called directly with null sender and arguments.
                editor.OnClickPaste(null, null);

                // The relative href is made absolute against the folder of SourceURL, and both img
                // srcs are moved under images/, even the one whose file does not exist.
                Assert.Equal("<a href=\"" + folder + "next.html\">next</a><img src=\"images/pic.png\"><img src=\"images/missing.png\">", editor.HtmlText);
                Dictionary<string, byte[]> images = editor.Images;
                Assert.Equal(new byte[] { 7, 8 }, images["images/pic.png"]);
                Assert.False(images.ContainsKey("images/missing.png"));   // 読めない画像は持たない
            }
        }

        /// <summary>
        /// ソース表示の整列は DIV を閉じ、リストは LI を OL で囲み、文字の大きさは何もせず、
        /// 字上げは選択の中の BLOCKQUOTE だけを外して残りの文字を残す
        /// </summary>
        [Fact]
        public void SourceViewAlignmentClosesItsDivAndOutdentKeepsTheOtherText()
        {
            using (Form form = new Form())
            {
                HTMLEditorControl editor = new HTMLEditorControl();
                form.Controls.Add(editor);
                form.Show();
                editor.HtmlText = "one two";
                // Start 4 and length 3 select "two" in "one two".
                editor.Select(4, 3);
                editor.OnClickJustifyCenter(null, null);
                Assert.Equal("one <DIV ALIGN=\"CENTER\">two</DIV>", editor.HtmlText);

                editor.HtmlText = "abc";
                editor.Select(0, 3);
                editor.OnClickOrderedList(null, null);
                // The selected text is wrapped in LI, and the LI in OL.
                Assert.Equal("<OL><LI>abc</LI></OL>", editor.HtmlText);
                // 文字の大きさはブラウザの命令なので、ソース表示では何もしない
                ToolStripComboBox size = (ToolStripComboBox)typeof(HTMLEditorControl).GetField("cmbFontSize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(editor);
                // The private size combo is set to index 3. The editor puts it back to 0, which
                // shows that no size change is applied in source view.
                size.SelectedIndex = 3;
                Assert.Equal(0, size.SelectedIndex);

                editor.HtmlText = "a\nb";
                editor.Select(0, 3);
                // Indent wraps "a\nb" first. Outdent then runs on the whole text including " c",
                // and the result is the original text with " c" appended.
                editor.OnClickIndent(null, null);
                editor.HtmlText = editor.HtmlText + " c";
                editor.Select(0, editor.HtmlText.Length);
                editor.OnClickOutdent(null, null);
                Assert.Equal("a\nb c", editor.HtmlText);
            }
        }

        [Fact]
        public void LocalServerHandsEachBrowserItsOwnHtmlCssAndImages()
        {
            using (CustomBrowser browser = new CustomBrowser())
            using (CustomBrowser other = new CustomBrowser())
            {
                // Each browser's HTML, CSS and files come from its own delegates. The other
                // browser answers only for the HTML.
                browser.ReadHtml += () => "<p>card</p>";
                browser.ReadCss += () => "p{}";
                browser.ReadFile += path => path == "images/a.png" ? new byte[] { 1, 2 } : null;
                other.ReadHtml += () => "<p>other</p>";
                WebClient web = new WebClient();
                // With no proxy, the requests go straight to each browser's local TargetURL.
                web.Proxy = null;

                Assert.Equal("<p>card</p>", web.DownloadString(browser.TargetURL + "index.htm"));
                Assert.Equal("<p>other</p>", web.DownloadString(other.TargetURL + "index.htm"));
                Assert.Equal("p{}", web.DownloadString(browser.TargetURL + "style.css"));
                Assert.Equal(new byte[] { 1, 2 }, web.DownloadData(browser.TargetURL + "images/a.png"));
                // The ReadFile delegate returns null for images/b.png, and the server answers 404
                // Not Found.
                WebException missing = Assert.Throws<WebException>(() => web.DownloadData(browser.TargetURL + "images/b.png"));
                Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)missing.Response).StatusCode);
            }
        }
    }
}
