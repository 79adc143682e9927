/*
 * Tests that drive the Windows API paths of the program under Mono. They cover the
 * kana-insensitive search, a tab control with its tabs on the right, a save dialog with embedded
 * options, the refusal of an empty new-table name, and the script call that returns a reading. In
 * the two dialog tests the call under test blocks in a modal loop, so a Timer ticking on that loop
 * plays the user. Each tick launches a shell running xdotool that waits for the visible zenity
 * window and then presses keys at whatever has focus. Before every resend and after the dialog
 * returns, the earlier sender is killed, so no key press leaks into a later test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EvreMex.Component;
using EvreMex.Database;
using EvreMex.DBForm;
using EvreMex.ImportExport;
using EvreMex.Plugin;
using EvreMex.Script;
using EvreMex.Tool;
using Xunit;

namespace EvreMex.Tests
{
    /// <summary>
    /// Windows の DLL を呼ぶ部分が stubs/win32 の代替 (libwin32stub.so) で動くこと
    /// </summary>
    public class NativeStandInTests
    {
        [Fact]
        public void AmbiguousSearchMatchesAcrossKanaWidthCaseAndVoicing()
        {
            // kernel32 LCMapString: カタカナ・全角・大文字に揃え、濁点を無視する
            Assert.True(new AmbigiousSearch("カタカナ", null, 0).Search("ひらがなとかたかな"));
            // Half-width katakana matches hiragana, because both sides are mapped to full-width
            // katakana before they are compared.
            Assert.True(new AmbigiousSearch("ｶﾀｶﾅ", null, 0).Search("かたかな"));
            Assert.True(new AmbigiousSearch("ＥｖｒｅＭｅｘ", null, 0).Search("about evremex"));
            Assert.True(new AmbigiousSearch("はは", null, 0).Search("ぱぱ"));
            Assert.False(new AmbigiousSearch("カタカナ", null, 0).Search("ひらがな"));
            // Replase returns the text with the match swapped out. The small ャ matches the
            // full-size ヤ, so the pattern covers the last three characters and only the first one
            // is kept.
            Assert.Equal("キX", new AmbigiousSearch("ャノン", null, 0).Replase("キヤノン", "X"));
            // 途中まで一致した直後の本当の一致、同義語、拡張オプション (イ段・エ段+母音、促音、漢数字)
            Assert.True(new AmbigiousSearch("AAB", null, 0).Search("AAAB"));
            // The pattern is not in the text at all, so only the synonym can match. "ABAB" fails
            // at index 3, and the real match starts at index 2.
            Assert.True(new AmbigiousSearch("PC", new[] { "ABAC" }, 0).Search("ABABAC"));
            // With IEAYa, an i-row kana followed by ア is treated like the kana followed by ヤ, so
            // "キア" finds "キヤ".
            Assert.True(new AmbigiousSearch("キア", null, AmbigiousOption.IEAYa).Search("キヤ"));
            // With DblConsonant, the ッ is skipped, so "アッア" matches "アア" and the trailing ア stays
            // after the X.
            Assert.Equal("Xア", new AmbigiousSearch("アア", null, AmbigiousOption.DblConsonant).Replase("アッアア", "X"));
            // Adding KanSuzi leaves the small-kana match from the default case unchanged.
            Assert.Equal("キX", new AmbigiousSearch("ャノン", null, AmbigiousOption.KanSuzi).Replase("キヤノン", "X"));
        }

        [Fact]
        public void TabPartPlacesItsTabsOnTheRight()
        {
            // user32 GetWindowLongPtr / SetWindowLongPtr / GetWindow / GetClassName (OnHandleCreated, OnCreateControl)
            using (Form form = new Form { ClientSize = new Size(400, 300) })
            {
                AllRoundTabControl tab = new AllRoundTabControl { Alignment = TabAlignment.Right, Dock = DockStyle.Fill };
                tab.TabPages.Add("First");
                tab.TabPages.Add("Second");
                form.Controls.Add(tab);
                form.Show();
                // DoEvents lets handle creation and OnCreateControl run before the properties are
                // read.
                Application.DoEvents();
                // The value is read through the TabControl base type, so it is the alignment that
                // the base control itself reports.
                Assert.Equal(TabAlignment.Right, ((TabControl)tab).Alignment);
                // The client area is 400 wide, so a second tab starting past x = 300 sits on the
                // right edge.
                Assert.True(tab.GetTabRect(1).Left > 300);
                form.Close();
            }
        }

        [Fact]
        public void SaveDialogReturnsTheChosenFileAndTheEmbeddedOptions()
        {
            // comdlg32 GetSaveFileName with the hook that embeds ExOptControl (Export.ExportToFile)
            string path = Path.Combine(Path.GetTempPath(), "evremex-native-" + Guid.NewGuid().ToString("N") + ".csv");
            using (Form form = new Form())
            {
                form.Show();
                // The file name is preset, so pressing Return accepts it unchanged, and the
                // assertion below expects the same path back.
                FileDialogEx fd = new FileDialogEx(false) { Filter = "CSV (*.csv)|*.csv", FileName = path };
                ExOptControl options = new ExOptControl(fd);
                // 選択の間も Mono のメッセージが回るので、タイマーで利用者の代わりに操作する
                // Return は窓を指さずに、はめ込みを待って送り、届かなければ 20 秒ごとに送り直す (新しい表のテストを見よ)
                Process sender = null;
                // pkill -P kills the children of the sh process, which are the sleeping or waiting
                // xdotool commands. WaitForExit makes sure they are gone before going on.
                Action stop = () => { if (sender != null) Process.Start("pkill", "-P " + sender.Id).WaitForExit(); };
                Timer user = new Timer { Interval = 1500 };
                user.Tick += (s, e) => {
                    // The first tick comes after 1.5 s, and every later tick resends Return every
                    // 20 s in case the earlier press never arrived.
                    user.Interval = 20000;
                    ((CheckBox)options.Controls["chkFiles"]).Checked = true;
                    stop();
                    // The shell waits for a visible zenity window, waits again while the window is
                    // embedded, waits until it has focus, and only then presses Return. No window
                    // id is given to the key command.
                    sender = Process.Start("sh", "-c \"sleep 2 && xdotool search --sync --onlyvisible --class zenity sleep 2 windowfocus --sync && xdotool key Return\"");
                };
                user.Start();
                // ShowDialog blocks here, and the timer keeps ticking inside its message loop
                // until Return is accepted.
                Assert.Equal(DialogResult.OK, fd.ShowDialog(form));
                user.Stop();
                // A sender that is still waiting is killed, so it cannot press Return in a later
                // test's dialog.
                stop();
                Assert.Equal(path, fd.FileName);
                Assert.True(options.WithFiles);
                // Inlist was never touched, so it keeps its default of false.
                Assert.False(options.Inlist);
                form.Close();
            }
        }

        [Fact]
        public void NewTableRefusesAnEmptyNameOverTheDialogAndKeepsTheDialog()
        {
            // comdlg32 GetOpenFileName: OpenTableOption.OnFileOK shows its message over the dialog and keeps it open
            using (TestDatabase files = new TestDatabase())
            {
                string path = files.PathOf("project.vv"), define = files.PathOf("books.vvfrm");
                ProjectTests.WriteDefinition(define);
                // Constructing and disposing a Firebird on the path leaves an empty database file
                // for OpenFiles.
                new Firebird(path).Dispose();
                PluginUtility.Initialize();
                using (MainForm main = new MainForm())
                {
                    main.Show();
                    main.OpenFiles(new[] { path });
                    TreeView tree = ProjectTests.FindTree(main);
                    // The database node is selected, and that is where AddTableFromDefine adds the
                    // new table.
                    tree.SelectedNode = tree.Nodes[0];
                    // 利用者の代わりに: 表の名前を空のまま zenity でファイルを決める。断られたら知らせを閉じ、戻ったダイアログを取り消す
                    Form owner = null;
                    // round counts the sends: 1 is the definition path and 2 is the Escape. idle
                    // counts the ticks that found no box.
                    int round = 0, idle = 0;
                    // 鍵を送る xdotool は 1 つだけ: 送り直す前と終わりに、前のもの (はめ込みの前に送り、フォーカスを待ち続けるもの) を止める。
                    // 鍵は窓を指さずにフォーカスへ送る: 窓を指すと、押した後にその窓が消えたとき離す鍵を送れずに xdotool が落ち、
                    // 押されたままの鍵 (自動の繰り返し) が後のテストのダイアログを閉じ続ける
                    List<Process> senders = new List<Process>();
                    Action stop = () => { foreach (Process sender in senders) Process.Start("pkill", "-P " + sender.Id).WaitForExit(); senders.Clear(); };
                    Timer user = new Timer { Interval = 1000 };
                    user.Tick += (s, e) => {
                        // The box is found by its type name, so no reference to its type is needed
                        // here.
                        Form box = Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                        if (box != null) {
                            owner = box.Owner;
                            box.Close();
                        } else if (round == (owner == null ? 0 : 1) || ++idle % 20 == 0) {
                            // zenity の窓はダイアログにはめ込まれてから鍵を受ける。届かなかったとき (負荷の高いとき) は 20 秒ごとに送り直す
                            idle = 0;
                            round = owner == null ? 1 : 2;
                            stop();
                            // 見えてからはめ込まれるまで待つ。Ctrl+L は 2 度 (早すぎた 1 度目が落ちると、名前が検索に打たれる)
                            senders.Add(Process.Start("sh", "-c \"sleep 2 && xdotool search --sync --onlyvisible --class zenity sleep 2 windowfocus --sync && xdotool "
                                + (round == 1 ? "key ctrl+l sleep 1 key ctrl+l sleep 1 type " + define + " && sleep 1 && xdotool key Return\"" : "key Escape\"")));
                        }
                    };
                    user.Start();
                    // The private method is invoked by reflection. It blocks until the dialog is
                    // closed for good.
                    typeof(MainForm).GetMethod("AddTableFromDefine", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, null);
                    user.Stop();
                    stop();
                    // The box's owner has the new-table message as its title, which shows the
                    // refusal was placed over the dialog.
                    Assert.Equal(EvreMex.Properties.Resources.str_InputNewTableMsg, owner.Text);
                    // Reaching round 2 proves the dialog came back after the refusal and was then
                    // cancelled.
                    Assert.Equal(2, round);
                    // The cancelled dialog leaves the database node without a table.
                    Assert.Empty(tree.Nodes[0].Nodes);
                    ((Firebird)tree.Nodes[0].Tag).Dispose();
                }
            }
        }

        [Fact]
        public void ScriptYomiganaGivesTheReading()
        {
            // imm32: ImmGetConversionList の逆変換 (StrConv.yomigana)。IME の窓はフォームのアクティブなコントロール
            using (Form form = new Form())
            {
                CodeEditor editor = new CodeEditor();
                form.Controls.Add(editor);
                form.Show();
                form.ActiveControl = editor;
                // Init runs before any VVScript is built.
                ScriptEngine.Init();
                VVScript script = new VVScript(null, form, "function y(s) { return StrConv.yomigana(s); }");
                // Evaluating the source defines the function y, and CallFunction then calls it by
                // name with the argument array.
                Assert.True(script.EvaluateScript());
                Assert.Equal("かんじのよみ", script.CallFunction("y", new object[] { "漢字の読み" }));
                form.Close();
            }
        }
    }
}
