/*
 * Drives the script editor form as a user would. Type feeds characters through OnKeyPress so that
 * code completion runs, and a 50 ms Windows Forms timer answers the modal prompts raised by saving
 * or closing. Scripts go either to a file or into a table's form definition, and the table tests
 * save and restore ScriptEditorForm.ShowScriptMessage so its value does not leak. The xUnit
 * collection keeps these tests from running in parallel with others in it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using EvreMex.Database;
using EvreMex.DBForm;
using EvreMex.FormEditor;
using EvreMex.Plugin;
using EvreMex.Plugin.Properties;
using EvreMex.Tool;
using QWhale.Syntax;
using QWhale.Syntax.CodeCompletion;
using Xunit;

namespace EvreMex.Tests
{
    [Collection("Windows Forms")]
    public class ScriptEditorTests
    {
        /// <summary>
        /// OnKeyPress is protected, so it is reached by reflection and invoked as if the key had
        /// been pressed.
        /// </summary>
        static readonly MethodInfo KeyPress = typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>利用者のように文字を打ちます (コード補完も起きる)</summary>
        static void Type(ScriptEditor editor, string text)
        {
            foreach (char c in text) KeyPress.Invoke(editor, new object[] { new KeyPressEventArgs(c) });
        }

        [Fact]
        public void ScriptFileIsOpenedEditedSavedAndOpenedAgain()
        {
            using (TestDatabase files = new TestDatabase())
            {
                string path = files.PathOf("calc.js");
                File.WriteAllText(path, "// 計算\n", Encoding.UTF8);
                using (ScriptEditorForm form = new ScriptEditorForm(path))
                {
                    form.Show();
                    // The expected text keeps the comment line, so these calls only drop the
                    // selection. MoveToLine(1) then puts the caret on the empty line after it.
                    form.ScriptEditor.Selection.SelectAll();
                    form.ScriptEditor.Selection.Clear();
                    form.ScriptEditor.MoveToLine(1);
                    Type(form.ScriptEditor, "function half(x) { return x / 2; }");
                    // Saves to the path the form was opened with and clears Modified.
                    form.OnClickSave(false);
                    Assert.False(form.ScriptEditor.Modified);
                }
                using (ScriptEditorForm again = new ScriptEditorForm(path))
                    Assert.Equal("// 計算\nfunction half(x) { return x / 2; }", again.ScriptEditor.Text);
            }
        }

        [Fact]
        public void TableScriptIsSavedIntoTheTableAndKeepsItsForm()
        {
            using (TestDatabase files = new TestDatabase())
            {
                Firebird db = files.Open("script.vv");
                FirebirdTable table = new FirebirdTable(db, "books");
                table.Create(new[] { new SQLTypeDefine() { name = "TITLE", deftype = "VARCHAR(100)" }, new SQLTypeDefine() }, true);
                // The script and the Title attribute are what must survive the editor's save.
                table.StoreFormDefine(new byte[] { 255 }, "var n = 0;", new Dictionary<DBAttrType, string>() { { DBAttrType.Title, "TITLE" } });

                bool shown = ScriptEditorForm.ShowScriptMessage;
                // With the message off, saving finishes without a modal notice; the old value is
                // restored after the form is closed.
                ScriptEditorForm.ShowScriptMessage = false;
                using (ScriptEditorForm form = new ScriptEditorForm(table))
                {
                    Assert.Equal("var n = 0;", new DBFormData(table).ScriptCode);
                    form.SetText("var n = 0;\nfunction OnReadCard(id) { n++; }", 0);
                    form.Show();
                    form.OnClickSave(false);
                }
                ScriptEditorForm.ShowScriptMessage = shown;

                // A fresh table object named BOOKS reads the new script, and the Title attribute
                // is kept.
                DBFormData data = new DBFormData(new FirebirdTable(db, "BOOKS"));
                Assert.Equal("var n = 0;\nfunction OnReadCard(id) { n++; }", data.ScriptCode);
                Assert.Equal("TITLE", data.Attributes[DBAttrType.Title]);
                db.Dispose();
            }
        }

        [Fact]
        public void TableScriptIsSavedOnClosingWithTheApplyMessageShownByDefault()
        {
            using (TestDatabase files = new TestDatabase())
            {
                Firebird db = files.Open("message.vv");
                FirebirdTable table = new FirebirdTable(db, "books");
                table.Create(new[] { new SQLTypeDefine() { name = "TITLE", deftype = "VARCHAR(100)" }, new SQLTypeDefine() }, true);
                table.StoreFormDefine(new byte[] { 255 }, "", new Dictionary<DBAttrType, string>() { { DBAttrType.Title, "TITLE" } });

                bool shown = ScriptEditorForm.ShowScriptMessage;
                int infos = 0;
                using (ScriptEditorForm form = new ScriptEditorForm(table))
                using (Timer answer = new Timer() { Interval = 50 })
                {
                    // 利用者の代わりに、保存の確認に Yes、適用のお知らせに OK と答える。ほかの画面
                    // (保存の失敗) はお知らせを止めてから閉じる
                    answer.Tick += (s, e) =>
                    {
                        // Only visible modal forms are answered. ToList copies the set first
                        // because clicking closes forms.
                        foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                        {
                            // InfoBox is the apply notice. Any other window, such as a failed
                            // save, turns the message off before closing so it does not come back.
                            if (f is InfoBox) { infos++; f.AcceptButton.PerformClick(); }
                            else if (f.Text == Resources.str_Confirm) f.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "Yes").PerformClick();
                            else { ScriptEditorForm.ShowScriptMessage = false; f.Close(); }
                        }
                    };
                    answer.Start();
                    form.Show();
                    Type(form.ScriptEditor, "var n = 1;");
                    // Unsaved text makes Close ask whether to save, and the timer's Yes stores the
                    // script in the table.
                    form.Close();
                }
                ScriptEditorForm.ShowScriptMessage = shown;

                // One notice shows that ShowScriptMessage is on by default, since the test never
                // changed it.
                Assert.Equal(1, infos);
                Assert.Equal("var n = 1;", new DBFormData(new FirebirdTable(db, "BOOKS")).ScriptCode);
                db.Dispose();
            }
        }

        /// <summary>
        /// 保存していないスクリプトを閉じるとき、保存に Yes と答えてファイルの選択をやめたら、閉じずに文字を残します
        /// </summary>
        [Fact]
        public void ClosingStaysOpenWhenTheSaveDialogIsCancelled()
        {
            // With no file or table behind the form, saving must ask for a file name, which the
            // timer cancels.
            using (ScriptEditorForm form = new ScriptEditorForm())
            using (Timer answer = new Timer() { Interval = 50 })
            {
                // 利用者の代わりに、保存の確認に Yes と答え、ファイルの選択 (保存ダイアログ) はやめる
                answer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                    {
                        if (f.Text == Resources.str_Confirm) f.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "Yes").PerformClick();
                        else f.Close();
                    }
                };
                answer.Start();
                form.Show();
                Type(form.ScriptEditor, "var n = 1;");
                form.Close();
                // Stopped before the checks so it closes nothing else.
                answer.Stop();

                Assert.False(form.IsDisposed);
                Assert.True(form.Visible);
                Assert.Equal("var n = 1;", form.ScriptEditor.Text);
                // Clearing Modified lets the last Close go through without a confirmation, which
                // nothing would now answer.
                form.ScriptEditor.Modified = false;
                form.Close();
            }
        }

        [Fact]
        public void CompletionListsTheMembersOfTheObjectBeforeTheDotOrTheSignatureBeforeTheParenthesis()
        {
            using (ScriptEditorForm form = new ScriptEditorForm())
            {
                form.Show();
                ScriptEditor editor = form.ScriptEditor;
                CodeCompletionArgs last = null;
                // Keeps only the latest request, so the assertions read the list produced by the
                // last key typed.
                editor.NeedCodeCompletion += (s, e) => last = e;
                string[] Names() { return last.Provider.Cast<IListMember>().Select(m => m.Name).ToArray(); }

                // 先頭の '.' や '(' でも落ちない (前に語がない: 共通の一覧)
                Type(editor, ".");
                // A leading dot with no word before it still shows the common list.
                Assert.True(last.NeedShow);
                editor.Text = "";
                Type(editor, "(");
                // A leading parenthesis has no function to describe, so nothing is shown.
                Assert.False(last.NeedShow);

                editor.Text = "";
                Type(editor, "var r = Math.");
                Assert.Contains("max", Names());
                Assert.Contains("PI", Names());
                // After Math. only Math members appear, not the Date method getFullYear.
                Assert.DoesNotContain("getFullYear", Names());

                Type(editor, "max(");
                // Typing ( after max switches to a tooltip holding the single signature of max.
                Assert.True(last.ToolTip);
                IListMember max = (IListMember)last.Provider.Cast<IListMember>().Single();
                Assert.Equal("max", max.Name);
                Assert.StartsWith("(Number [", max.ParamText);

                // 知らない名前の後では共通の一覧
                Type(editor, "x.");
                // An unknown object before the dot falls back to the common list, which lacks
                // Math's max.
                Assert.DoesNotContain("max", Names());
            }
        }
    }
}
