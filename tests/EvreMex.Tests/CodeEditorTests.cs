/*
 * Tests of CodeEditor through TypingEditor, which calls the key handlers directly instead of going
 * through Windows messages. Each editor is docked in a real shown Form. The tests cover undo and
 * redo by word, the replace dialog, the line-jump dialog and macro recording from the default
 * toolstrip. They also check that the editor's keys follow the bindings in ShortcutExecutor. Modal
 * dialogs are answered from a background thread by Answer, which must be set up before the key
 * that opens the dialog, because that key blocks the test until the dialog closes.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using EvreMex.Component;
using EvreMex.Shortcuts;
using Xunit;

namespace EvreMex.Tests
{
    /// <summary>
    /// xUnit runs no two tests of the same collection at once, so tests in this collection do not
    /// run in parallel with each other.
    /// </summary>
    [Collection("Windows Forms")]
    public class CodeEditorTests
    {
        /// <summary>キーを打つ利用者の代わり</summary>
        internal class TypingEditor : CodeEditor
        {
            public void Type(string text)
            {
                // Each character is a separate KeyPress event, as if typed one at a time.
                foreach (char c in text) OnKeyPress(new KeyPressEventArgs(c));
            }

            public void Press(Keys keys)
            {
                OnKeyDown(new KeyEventArgs(keys));
            }
        }

        internal static TypingEditor ShowEditor(Form form)
        {
            TypingEditor editor = new TypingEditor() { Dock = DockStyle.Fill };
            form.Controls.Add(editor);
            form.Show();
            Application.DoEvents();
            return editor;
        }

        /// <summary>owner の上に次に開くモーダル ダイアログで answer を実行します (テストは並行に走るので別スレッドで待つ)</summary>
        internal static void Answer(Form owner, Action<Form> answer)
        {
            new System.Threading.Thread(() =>
            {
                // Answer polls every 50 ms, 400 times, so it gives up silently after about 20
                // seconds. It runs answer on the dialog's own thread through BeginInvoke.
                for (int i = 0; i < 400; i++)
                {
                    System.Threading.Thread.Sleep(50);
                    try
                    {
                        Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Owner == owner && f.IsHandleCreated);
                        if (dialog == null) continue;
                        dialog.BeginInvoke(answer, dialog);
                        return;
                    }
                    catch (InvalidOperationException) { }
                }
            }) { IsBackground = true }.Start();
        }

        static Button ButtonOf(Form form, string text)
        {
            // Ampersands are removed so that a mnemonic caption such as "&Replace" matches
            // "Replace"; hidden buttons are skipped.
            return form.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == text && b.Visible);
        }

        [Fact]
        public void TypedTextIsUndoneAndRedoneFoundReplacedAndJumpedTo()
        {
            // Ctrl+G is bound to LineJump only for this test and unbound at its end.
            ShortcutExecutor.AddShortcut(Shortcut.CtrlG, ShortcutType.LineJump);
            using (Form form = new Form())
            {
                TypingEditor editor = ShowEditor(form);
                editor.Type("var a = 1;");
                editor.Press(Keys.Enter);
                editor.Type("a = a + 1;");
                Assert.Equal("var a = 1;\na = a + 1;", editor.Text);

                // 取り消しは打った語ごと
                editor.Press(Keys.Control | Keys.Z);
                // The undo removes the last typed word, " 1;", leaving "a = a +".
                Assert.Equal("var a = 1;\na = a +", editor.Text);
                editor.Press(Keys.Control | Keys.Y);
                Assert.Equal("var a = 1;\na = a + 1;", editor.Text);

                // 置換ダイアログ (Ctrl+R): "a" を "b" に 1 つずつ
                editor.MoveFileBegin();
                editor.Press(Keys.Control | Keys.R);
                Form dialog = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "SearchDialog");
                // The first text box is taken as the search text and the second as the
                // replacement, by their order in the dialog's controls.
                TextBox[] boxes = dialog.Controls.OfType<TextBox>().ToArray();
                boxes[0].Text = "a + 1";
                boxes[1].Text = "a * 2";
                ButtonOf(dialog, "Replace").PerformClick();
                ButtonOf(dialog, "Replace").PerformClick();
                Assert.Equal("var a = 1;\na = a * 2;", editor.Text);
                dialog.Hide();

                // 行へ移動 (利用者が LineJump に割り当てたキー)
                editor.MoveFileBegin();
                Answer(form, d => { d.Controls.OfType<NumericUpDown>().Single().Value = 2; ButtonOf(d, "OK").PerformClick(); });
                editor.Press(Keys.Control | Keys.G);
                Assert.Equal(1, editor.Position.Y);
                editor.Type("// ");
                Assert.Equal("var a = 1;\n// a = a * 2;", editor.Text);
            }
            ShortcutExecutor.RemoveShortcut(ShortcutType.LineJump);
        }

        [Fact]
        public void RecordedMacroIsPlayedBackFromTheToolStrip()
        {
            using (Form form = new Form())
            {
                TypingEditor editor = ShowEditor(form);
                ToolStrip strip = editor.CreateDefaultToolStrip();
                // Item 11 toggles record and stop, and item 12 plays the macro back once recording
                // has stopped.
                ToolStripItem recstop = strip.Items[11], pauseplay = strip.Items[12];

                recstop.PerformClick();
                editor.Type("x++;");
                editor.Press(Keys.Enter);
                recstop.PerformClick();
                Assert.False(editor.MacroRecording);

                pauseplay.PerformClick();
                // The playback types "x++;" and Enter again at the caret, which doubles the text.
                Assert.Equal("x++;\nx++;\n", editor.Text);
            }
        }

        [Fact]
        public void CodeEditorKeysReplaceTheDefaultsAndFollowTheUsersShortcuts()
        {
            using (Form form = new Form())
            {
                TypingEditor editor = ShowEditor(form);
                editor.Type("b");
                // Ctrl+Enter は上に、Ctrl+Shift+Enter は下に行を入れる
                editor.Press(Keys.Control | Keys.Enter);
                editor.Type("a");
                editor.Press(Keys.Control | Keys.Shift | Keys.Enter);
                editor.Type("c");
                Assert.Equal("a\nc\nb", editor.Text);

                // Ctrl+H (エディタ既定の置換) は外され、置換は利用者の Ctrl+R
                editor.Press(Keys.Control | Keys.H);
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.GetType().Name == "SearchDialog" && f.Visible);

                // 利用者がキーを外したコマンドはキーを持たない
                ShortcutExecutor.RemoveShortcut(ShortcutType.Undo);
                // This editor is created while Undo has no key, and Ctrl+Z is bound again only
                // afterwards. Ctrl+Z therefore does nothing in it, and "q" remains.
                TypingEditor unbound = ShowEditor(form);
                ShortcutExecutor.AddShortcut(Shortcut.CtrlZ, ShortcutType.Undo);
                unbound.Type("q");
                unbound.Press(Keys.Control | Keys.Z);
                Assert.Equal("q", unbound.Text);
            }
        }
    }
}
