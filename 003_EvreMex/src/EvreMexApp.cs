/*
 * Runs the application as a single-instance Windows Forms app and drives its lifetime. Startup
 * installs the error handlers and loads the XML settings into static properties across the
 * program. It may show the registration dialog and cancel startup, then initialises scripting and
 * plugins, creates the main form and opens any files named on the command line. A second launch
 * forwards its command line to the running instance. Shutdown writes the same static properties
 * back to the settings file and then releases the script engine.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Microsoft.VisualBasic.ApplicationServices;
using EvreMex.Properties;

using EvreMex.Component;
using EvreMex.Database;
using EvreMex.DBForm;
using EvreMex.FormEditor;
using EvreMex.Script;
using EvreMex.Plugin;
using EvreMex.Tool;


namespace EvreMex
{
    /// <summary>
    /// アプリケーションオブジェクトです。
    /// </summary>
    class EvreMexApp : WindowsFormsApplicationBase
    {
        /// <summary>
        /// EvreMexApp オブジェクトの新しいインスタンスを生成します。
        /// </summary>
        public EvreMexApp()
        {
            this.EnableVisualStyles = true;
            // With single instance on, a later launch does not start a second process: its command
            // line reaches OnStartupNextInstance in the running one.
            this.IsSingleInstance = true;

            this.Startup += this.OnStartup;
            this.Shutdown += this.OnShutdown;
            this.StartupNextInstance += this.OnStartupNextInstance;
        }


        #region アプリケーションイベントハンドラ

        /// <summary>
        /// アプリケーションの開始時に呼ばれます。
        /// </summary>
        /// <param name="sender">
        /// このイベントを呼び出したオブジェクトです。
        /// </param>
        /// <param name="e">
        /// イベント情報です。このイベント情報内にコマンドラインオプション等、初期ファイルの情報が設定されている場合があります。
        /// </param>
        void OnStartup(object sender, StartupEventArgs e)
        {
            // スレッド例外をハンドルするようにハンドラを追加する
            Application.ThreadException += new ThreadExceptionEventHandler(this.OnThreadException);

            // 未処理の例外をハンドルするようにハンドラを追加する
            this.UnhandledException += this.OnUnhandledException;

            // Settings are loaded before the registration check because the stored ID and key are
            // read here and applied through Regist.UpdateRegist, which IsRegisted then sees.
            LoadConfigure();

            // When the stored registration is not accepted, the registration dialog is shown
            // modally, and the user may choose to leave instead of registering.
            if(! Regist.IsRegisted())
            {
                var regist = new RegistForm();
                regist.ShowDialog();
                if(regist.Exit == true)
                {
                    // Cancelling the Startup event ends the application without creating or
                    // running a main form.
                    e.Cancel = true;
                    return;
                }
            }

            // The script engine and plugins are initialised before the main form exists, so the
            // form and the dialogs it opens can use them from the start.
            ScriptEngine.Init();
            PluginUtility.Initialize();
            // MainForm must be assigned before OpenFiles, which casts this same property to
            // MainForm and calls into it.
            MainForm = new MainForm();
            OpenFiles(e.CommandLine);
        }

        /// <summary>
        /// アプリケーションの終了時に呼ばれます。
        /// </summary>
        /// <param name="sender">
        /// このイベントを呼び出したオブジェクトです。
        /// </param>
        /// <param name="e">
        /// イベント情報です。
        /// </param>
        void OnShutdown(object sender, EventArgs e)
        {
            // Saving runs first; the settings file is written from the current static values even
            // if the script engine then fails to shut down.
            SaveConfigure();

            ScriptEngine.Uninit();
        }


        /// <summary>
        /// アプリケーションが起動されているが、多重起動を許可していない場合に呼ばれます。
        /// この関数では、起動したファイルを現在のウィンドウで開くように制御しています。
        /// </summary>
        /// <param name="sender">
        /// このイベントを呼び出したオブジェクトです。
        /// </param>
        /// <param name="e">
        /// イベント情報です。
        /// </param>
        void OnStartupNextInstance(object sender, StartupNextInstanceEventArgs e)
        {
            // Files named by the second launch open in the existing main form, for example a
            // document double-clicked while the program is already running.
            OpenFiles(e.CommandLine);
        }


        /// <summary>
        /// 指定されたファイルを開きます。
        /// </summary>
        /// <param name="list">
        /// 開くファイルのリストを指定します。
        /// </param>
        void OpenFiles(ReadOnlyCollection<string> list)
        {
            // An empty command line leaves the main form untouched; otherwise the read-only
            // collection is copied into the plain array that MainForm.OpenFiles takes.
            int count = list.Count;
            if(count > 0)
            {
                string[]  array = new string[count];
                list.CopyTo(array, 0);
                ((MainForm)MainForm).OpenFiles(array);
            }
        }


        /// <summary>
        /// プログラムで制御できない例外が発生した場合に呼ばれます。
        /// </summary>
        /// <param name="sender">
        /// このイベントを呼び出したオブジェクトです。
        /// </param>
        /// <param name="e">
        /// イベント情報です。
        /// </param>
        void OnUnhandledException(object sender, Microsoft.VisualBasic.ApplicationServices.UnhandledExceptionEventArgs e)
        {
            // Both unhandled-exception paths end in the same modal error window, so all such
            // failures are reported in one format.
            ShowErrorForm(e.Exception);
        }


        /// <summary>
        /// プログラムで制御できない、スレッド例外が発生した場合に呼ばれます。
        /// </summary>
        /// <param name="sender">
        /// このイベントを呼び出したオブジェクトです。
        /// </param>
        /// <param name="e">
        /// イベント情報です。
        /// </param>
        void OnThreadException(object sender, ThreadExceptionEventArgs e)
        {
            ShowErrorForm(e.Exception);
        }


        /// <summary>
        /// エラー情報画面を表示します。
        /// </summary>
        /// <param name="ex">
        /// エラー情報です。
        /// </param>
        void ShowErrorForm(Exception ex)
        {
            // The nested initializer sets Text on the form's existing txtLog box. Placeholder {7}
            // is the newline, giving a type heading, then source and exception type separated by "
            // / ", a blank line, the reason heading and message, a blank line, and the trace
            // heading and stack trace.
            var form = new ErrorForm() {
                txtLog = { Text = string.Format("{0}{7}{1} / {2}{7}{7}{3}{7}{4}{7}{7}{5}{7}{6}",
                           Resources.str_ErrType, ex.Source, ex.GetType().ToString(),
                           Resources.str_ErrReason, ex.Message,
                           Resources.str_ErrTrace, ex.StackTrace, Environment.NewLine
                           )}
            };
            // Shown modally, so the failing thread waits here until the user closes the window.
            form.ShowDialog();
        }
        #endregion

        #region 環境設定

        /// <summary>
        /// 現在の環境設定を保存します。
        /// </summary>
        public static void SaveConfigure()
        {
            // The writer is created without indent settings, so line breaks and tabs are written
            // by hand: one tab for section elements and two for the values inside them.
            var tabSpace = "\n\t";
            var tabSpace2 = "\n\t\t";

            XmlWriter writer = null;

            try
            {
                // Overwrites the settings file at FileUtility.ConfigurePath each time. Element
                // names written here must match those LoadConfigure looks up, including the
                // spelling "LineSeperater".
                writer = XmlWriter.Create(FileUtility.ConfigurePath);

                writer.WriteStartDocument();
                writer.WriteWhitespace("\n");

                writer.WriteStartElement("Configure");


                writer.WriteWhitespace(tabSpace);
                writer.WriteStartElement("Database");

                writer.WriteWhitespace(tabSpace2);
                writer.WriteStartElement("Host");
                writer.WriteString(Firebird.Host);
                writer.WriteEndElement();

                writer.WriteWhitespace(tabSpace2);
                writer.WriteStartElement("Port");
                // WriteValue writes the port as XML text, which LoadConfigure reads back with
                // int.TryParse and accepts only in the range 0 to 65535.
                writer.WriteValue(Firebird.Port);
                writer.WriteEndElement();

                writer.WriteWhitespace(tabSpace2);
                writer.WriteStartElement("TempPath");
                writer.WriteString(Firebird.TemporaryFile);
                writer.WriteEndElement();

                writer.WriteWhitespace(tabSpace);
                writer.WriteEndElement();


                writer.WriteWhitespace(tabSpace);
                writer.WriteStartElement("Card");

                writer.WriteWhitespace(tabSpace2);
                writer.WriteStartElement("CardSkip");
                // LoadConfigure restores this skip count only when it parses as a number greater
                // than zero, so a saved 0 or negative value comes back as the current default.
                writer.WriteValue(DataBaseForm.SkipCards);
                writer.WriteEndElement();

                writer.WriteWhitespace(tabSpace2);
                writer.WriteStartElement("ShowFilename");
                // Boolean values are written by WriteValue as lowercase "true" or "false", which
                // bool.TryParse on load accepts.
                writer.WriteValue(ThumbPctBox.ShowFileName);
                writer.WriteEndElement();

                writer.WriteWhitespace(tabSpace2);
                writer.WriteStartElement("ShowThumbnail");
                writer.WriteValue(ThumbPctBox.ShowThumbnail);
                writer.WriteEndElement();

                writer.WriteWhitespace(tabSpace2);
                writer.WriteStartElement("SingleClick");
                writer.WriteValue(DBFileViewerParts.SingleClick);
                writer.WriteEndElement();

                writer.WriteWhitespace(tabSpace);
                writer.WriteEndElement();


                writer.WriteWhitespace(tabSpace);
                writer.WriteStartElement("Editor");

                // The editor's initial font is stored as name and size only; style is not saved,
                // and loading builds a plain font from these two values.
                var font = CodeEditor.InitFont;

                writer.WriteWhitespace(tabSpace2);
                writer.WriteStartElement("FontName");
                writer.WriteString(font.Name);
                writer.WriteEndElement();
                
                writer.WriteWhitespace(tabSpace2);
                writer.WriteStartElement("FontSize");
                // The size is truncated to a whole number because LoadConfigure parses it as an
                // int; a 10.5 point font is saved as 10 and comes back as 10.
                writer.WriteValue((int)font.Size);
                writer.WriteEndElement();

                writer.WriteWhitespace(tabSpace2);
                writer.WriteStartElement("HorzRuler");
                writer.WriteValue(CodeEditor.HorzRuler);
                writer.WriteEndElement();

                writer.WriteWhitespace(tabSpace2);
                writer.WriteStartElement("LineNumber");
                writer.WriteValue(CodeEditor.LineNum);
                writer.WriteEndElement();

                writer.WriteWhitespace(tabSpace2);
                writer.WriteStartElement("HighlightLine");
                writer.WriteValue(CodeEditor.HighlightLine);
                writer.WriteEndElement();

                writer.WriteWhitespace(tabSpace2);
                writer.WriteStartElement("LineSeperater");
                writer.WriteValue(CodeEditor.LineSeparater);
                writer.WriteEndElement();

                writer.WriteWhitespace(tabSpace2);
                writer.WriteStartElement("WhiteSpace");
                writer.WriteValue(CodeEditor.InitWhiteSpace);
                writer.WriteEndElement();

                writer.WriteWhitespace(tabSpace2);
                writer.WriteStartElement("ShowEditorMsg");
                writer.WriteValue(ScriptEditorForm.ShowScriptMessage);
                writer.WriteEndElement();

                writer.WriteWhitespace(tabSpace);
                writer.WriteEndElement();
                

                writer.WriteWhitespace(tabSpace);
                writer.WriteStartElement("System");

                writer.WriteWhitespace(tabSpace2);
                writer.WriteStartElement("SoftwareID");
                // The software ID and registration key are stored in plain text in the same file,
                // and LoadConfigure feeds them back into Regist at the next start.
                writer.WriteString(Regist.UserID);
                writer.WriteEndElement();

                writer.WriteWhitespace(tabSpace2);
                writer.WriteStartElement("RegistKey");
                writer.WriteString(Regist.RegistKey);
                writer.WriteEndElement();

                writer.WriteWhitespace(tabSpace);
                writer.WriteEndElement();


                // Closes the root Configure element after a final line break, so the file ends
                // with the root tag on its own line.
                writer.WriteWhitespace("\n");
                writer.WriteEndElement();

                writer.WriteEndDocument();
            }
            catch(Exception)
            { }
            finally
            {
                // The catch block above discards any failure, so saving never stops shutdown.
                // Closing here runs whether or not writing finished, so a partial file may be left
                // behind.
                if(writer != null)
                    writer.Close();
            }
        }


        /// <summary>
        /// 保存されている環境設定を反映します。
        /// </summary>
        public static void LoadConfigure()
        {
            // Every failure is swallowed. A missing or malformed file leaves all settings at their
            // current defaults, and an exception partway through keeps whatever sections were
            // applied before it.
            try
            {
                var xml = new XmlDocument();
                var text = System.IO.File.ReadAllText(FileUtility.ConfigurePath);
                xml.LoadXml(text);

                int      workInt;
                bool     workBool;
                XmlNode  node, workNode;

                // Each section and each value is optional; an absent element or text that does not
                // parse leaves that property as it was.
                var tree = xml.DocumentElement;

                node = tree.SelectSingleNode("Database");
                if(node != null)
                {
                    // データベースのホスト名を保存
                    workNode = node.SelectSingleNode("Host");
                    if(workNode != null)
                        Firebird.Host = workNode.InnerText;

                    // データベースのポート番号を保存
                    workNode = node.SelectSingleNode("Port");
                    if(workNode != null && int.TryParse(workNode.InnerText, out workInt))
                    {
                        // For example, "3050" is applied, while "70000" or "-1" parse but are
                        // ignored.
                        if(workInt >= 0 && workInt < 65536)
                            Firebird.Port = workInt;
                    }

                    // 一時保管場ファイルの名前を保存
                    workNode = node.SelectSingleNode("TempPath");
                    if(workNode != null)
                        Firebird.TemporaryFile = workNode.InnerText;
                }


                node = tree.SelectSingleNode("Card");
                if(node != null)
                {
                    // カードのスキップ数を保存
                    workNode = node.SelectSingleNode("CardSkip");
                    if(workNode != null && int.TryParse(workNode.InnerText, out workInt))
                    {
                        // Only positive counts are taken; "0" keeps the current value.
                        if(workInt > 0)
                            DataBaseForm.SkipCards = workInt;
                    }

                    // ファイル名を表示するかどうか
                    workNode = node.SelectSingleNode("ShowFilename");
                    if(workNode != null && bool.TryParse(workNode.InnerText, out workBool))
                        ThumbPctBox.ShowFileName = workBool;

                    // サムネイルを表示するかどうか
                    workNode = node.SelectSingleNode("ShowThumbnail");
                    if(workNode != null && bool.TryParse(workNode.InnerText, out workBool))
                        ThumbPctBox.ShowThumbnail = workBool;

                    // カードをシングルクリックで開くかどうか
                    workNode = node.SelectSingleNode("SingleClick");
                    if(workNode != null && bool.TryParse(workNode.InnerText, out workBool))
                        DBFileViewerParts.SingleClick = workBool;
                }


                node = tree.SelectSingleNode("Editor");
                if(node != null)
                {
                    // ソースエディタにセットするフォント名を取得する
                    // 指定がない場合は、デフォルトのフォントを指定する。
                    var fontName = EvreMex.Plugin.Properties.Resources.DefaultMonoFontName;
                    workNode = node.SelectSingleNode("FontName");
                    if(workNode != null)
                        fontName = workNode.InnerText;

                    // ソースエディタにセットするフォントのサイズを取得する
                    // 指定がない場合は、既定のフォントサイズを指定する。
                    var fontSize = (float)12;
                    workNode = node.SelectSingleNode("FontSize");
                    // The size must be an integer; "10.5" fails int.TryParse and leaves the size
                    // at 12.
                    if(workNode != null && int.TryParse(workNode.InnerText, out workInt))
                        fontSize = workInt;

                    // フォント設定を保存
                    CodeEditor.InitFont = new System.Drawing.Font(fontName, fontSize);


                    // 水平ルーラを表示するかどうか
                    workNode = node.SelectSingleNode("HorzRuler");
                    if(workNode != null && bool.TryParse(workNode.InnerText, out workBool))
                        CodeEditor.HorzRuler = workBool;

                    // 行番号を表示するかどうか
                    workNode = node.SelectSingleNode("LineNumber");
                    if(workNode != null && bool.TryParse(workNode.InnerText, out workBool))
                        CodeEditor.LineNum = workBool;

                    // 現在行を強調表示するかどうか
                    workNode = node.SelectSingleNode("HighlightLine");
                    if(workNode != null && bool.TryParse(workNode.InnerText, out workBool))
                        CodeEditor.HighlightLine = workBool;

                    // 行区切り線を表示するかどうか
                    workNode = node.SelectSingleNode("LineSeperater");
                    if(workNode != null && bool.TryParse(workNode.InnerText, out workBool))
                        CodeEditor.LineSeparater = workBool;

                    // 空白文字を表示するかどうか
                    workNode = node.SelectSingleNode("WhiteSpace");
                    if(workNode != null && bool.TryParse(workNode.InnerText, out workBool))
                        CodeEditor.InitWhiteSpace = workBool;


                    // スクリプトエディタのメッセージを表示するかどうか
                    workNode = node.SelectSingleNode("ShowEditorMsg");
                    if(workNode != null && bool.TryParse(workNode.InnerText, out workBool))
                        ScriptEditorForm.ShowScriptMessage = workBool;
                }


                node = tree.SelectSingleNode("System");
                if(node != null)
                {
                    // 登録キーを取得する
                    workNode = node.SelectSingleNode("RegistKey");
                    // Both values are assigned before UpdateRegist, which applies them together.
                    // If the System section is absent, UpdateRegist is not called here.
                    if(workNode != null)
                        Regist.RegistKey = workNode.InnerText;


                    // ソフトウェアIDの取得をする
                    workNode = node.SelectSingleNode("SoftwareID");
                    if(workNode != null)
                        Regist.UserID = workNode.InnerText;

                    // 読み込んだ登録情報を反映する
                    Regist.UpdateRegist();
                }
            }
            catch(Exception)
            { }
        }
        #endregion
    }
}
