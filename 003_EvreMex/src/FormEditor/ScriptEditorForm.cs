/*
 * Hosts a script editor control in a window that works in one of two modes. With a database table,
 * saving merges the script text into the form record keyed by that table's name; without one,
 * saving writes the text as UTF-8 to a path chosen through a dialog. Init builds the editor, fills
 * its suggestion dictionary from form data when a table is given, loads a file when a path is
 * given, and adds a load-dictionary-from-file button only when there is no form data. Closing asks
 * to save when the script is modified, and the tree node kept in Tag is removed afterwards in a
 * way chosen by its parent's Tag. A small print dialog passes each of its buttons through to the
 * editor's printing object.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using QWhale.Editor;
using QWhale.Common;

using EvreMex.Plugin;
using EvreMex.Component;
using EvreMex.Database;
using EvreMex.Tool;
using EvreMex.DBForm;

using Res = EvreMex.FormEditor.Properties.Resources;
using ScriptRes = EvreMex.FormEditor.Properties.ScriptRes;

namespace EvreMex.FormEditor
{
    /// <summary>
    /// スクリプトエディタのフォームクラス
    /// </summary>
    public class ScriptEditorForm : Form, IVVForm
    {
        /// <summary>
        /// Shared by every instance. It is cleared once the user confirms the apply message in
        /// OnClickSave, so later table saves skip that message until ShowScriptMessage sets it
        /// again.
        /// </summary>
        private static bool show_scriptmsg = true;

        public ScriptEditor ScriptEditor
        {
            get { return editor; }
        }

        private ScriptEditor editor = null;
        private string filepath = null;
        private ToolStrip tool;

        /// <summary>
        /// Set only by the table constructor; a non-null value is what makes OnClickSave merge into
        /// the database instead of writing a file.
        /// </summary>
        private FirebirdTable table = null;
        /// <summary>
        /// Null in file mode. Init, EnableMenus and the dictionary button all branch on it.
        /// </summary>
        private DBFormData fmdata = null;
        /// <summary>
        /// Non-null only while the load-dictionary button and its separator sit at the front of the
        /// tool strip.
        /// </summary>
        private ToolStripButton tsLoadDictionary;

        private IContainer components = null;

        public ScriptEditorForm()
        {
            Init(null, null);
        }

        /// <summary>
        /// 引数付きのコンストラクタ
        /// </summary>
        /// <param name="table">スクリプトを保存するテーブル</param>
        public ScriptEditorForm(FirebirdTable table)
        {
            this.table = table;
            // The table is wrapped in form data so Init can build the suggestion dictionary from
            // it.
            Init(null, new DBFormData(table));
        }

        public ScriptEditorForm(string path)
        {
            Init(path, null);
        }

        private void Init(string path, DBFormData data)
        {
            InitializeComponent();

            this.editor = new ScriptEditor();
            this.fmdata = data;

            // The dictionary is built before any file is loaded into the editor.
            if (this.fmdata != null)
            {
                this.editor.CreateDictionaryFromDBFormData(this.fmdata);
            }
            else
            {
                this.fmdata = null;
            }

            this.Controls.Add(this.editor);

            this.filepath = path;
            if (this.filepath != null)
            {
                this.editor.LoadFile(path);
            }

            this.Icon = Plugin.Properties.Resources.ico_script;
            // The default tool strip comes from the editor, so the form's extra buttons have to be
            // added to it afterwards.
            this.tool = this.editor.CreateDefaultToolStrip();

            if (this.fmdata == null)
            {
                tsLoadDictionary = new ToolStripButton();
                tsLoadDictionary.Image = FormEditor.Properties.Resources.dic_file;
                tsLoadDictionary.ToolTipText = FormEditor.Properties.Resources.str_JS_DicFromFile;
                tsLoadDictionary.Click += new EventHandler(this.OnClickDicFromFile);

                // Both are inserted at index 0, so the button ends at index 0 and the separator at
                // index 1. RemoveDictionaryButton depends on this order, so nothing else may be
                // inserted ahead of them.
                this.tool.Items.Insert(0, new ToolStripSeparator());
                this.tool.Items.Insert(0, tsLoadDictionary);
            }
        }

        /// <summary>
        /// アプリケーション格納用ファイルからスクリプトエディタを開いたときはサジェスト用ファイル読み込みボタンを表示させないので
        /// ツールストリップから削除する
        /// </summary>
        public void RemoveDictionaryButton()
        {
            if (tsLoadDictionary != null)
            {
                // Removing index 0 twice takes out the button first; the separator then shifts to
                // index 0 and is removed by the second call.
                tool.Items.RemoveAt(0);
                tool.Items.RemoveAt(0);
                tsLoadDictionary = null;
            }
        }

        /// ファイルからサジェスト用ファイルを指定して読み込むボタンが押されたら呼ばれる
        private void OnClickDicFromFile(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter =
                Plugin.Properties.Resources.str_TPartsFilter + "|" +
                Plugin.Properties.Resources.str_TemplateFilter + "|" +
                Plugin.Properties.Resources.str_AllFilesFilter;

            if (ofd.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }

            string fileName = ofd.FileName;
            string ext = Path.GetExtension(fileName);

            // The comparison is an ordinal, case-sensitive string match, and any other extension
            // is ignored without a message.
            if (ext == FileUtility.EXT_VVFRM)
            {
                editor.CreateDictionaryFromDBFormData(fileName);
            }
            else if (ext == FileUtility.EXT_VVTMP)
            {
                editor.CreateDictonaryFromPartsList(fileName);
            }
        }


        /// <summary>
        /// スクリプトエディタの初期テキストを設定する。
        /// </summary>
        /// <param name="text">スクリプト</param>
        /// <param name="line">スクリプト中で選択行にしたい行</param>
        public void SetText(string text, int line)
        {
            this.editor.Text = text;
            if (line > 0)
            {
                this.editor.Source.LineStyles.ToggleLineStyle((line - 1), 0);
                this.editor.MoveToLine(line - 1);
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (editor.Modified == true)
            {
                // Brings the form to the front so the modal question appears over the editor being
                // closed.
                this.Activate();
                DialogResult res = MessageBox.Show(this, FormEditor.Properties.Resources.str_ConfirmSave, Plugin.Properties.Resources.str_Confirm,
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (res == DialogResult.Yes)
                {
                    try
                    {
                        OnClickSave(false);//保存
                    }
                    catch (Exception ex)
                    {
                        //保存に失敗した場合はメッセージボックスでエラーを出す
                        MessageBox.Show(ex.Message, Plugin.Properties.Resources.str_Information, MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                    }
                    // A failed save or a cancelled file dialog leaves the script modified, and the
                    // form stays open.
                    if (editor.Modified)
                    {
                        e.Cancel = true;
                    }
                }
                else if (res == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
            }

            // The base call runs in every case, including when e.Cancel has been set above.
            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            // Tag holds this editor's project tree node. The type of its parent node's Tag decides
            // whether the node goes with its children, alone, or together with its parent.
            TreeNodeEx parent = this.Tag as TreeNodeEx;
            if (parent != null)
            {
                if (parent.Parent.Tag is EditorForm)
                {
                    parent.RemoveNodeWithChild();
                }
                else if (parent.Parent.Tag is TableData)
                {
                    //DBFormから「ファイルを開く」で直接開いたスクリプトエディタの場合はノードを削除するだけ
                    parent.Remove();
                }
                else
                {
                    parent.RemoveNodeWithParent();
                }
            }
        }

        /// <summary>
        /// OnSizeChanged
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Size changes that arrive before the window handle exists are ignored.
            if(this.IsHandleCreated == false)
            {
                return;
            }

            // A maximized editor drops its border; otherwise a single fixed border is shown.
            if (this.WindowState == FormWindowState.Maximized)
            {
                editor.BorderStyle = EditBorderStyle.None;
            }
            else
            {
                editor.BorderStyle = EditBorderStyle.FixedSingle;
            }
        }

        //################################################################################
        // Properties
        //################################################################################
        public ToolStrip MainToolStrip
        {
            get { return this.tool; }
        }

        public ToolStrip SubToolStrip
        {
            get { return null; }
        }
        public StatusStrip StatusStrip
        {
            get { return null; }
        }
        public TreeNode ProjectNode
        {
            get { return this.Tag as TreeNode; }
        }

        /// <summary>
        /// どのメニューを利用できるか。
        /// </summary>
        public EnableType EnableMenus
        {
            // SAVE is enabled only in file mode. In table mode only UNDO and COPY are enabled.
            get
            {
                if (this.fmdata == null)
                {
                    //アプリケーションフォルダから開いた場合
                    return EnableType.SAVE | EnableType.UNDO | EnableType.COPY;
                }
                else
                {
                    return EnableType.UNDO | EnableType.COPY;
                }
            }
        }

        public static bool ShowScriptMessage
        {
            get { return show_scriptmsg; }
            set { show_scriptmsg = value; }
        }



        //################################################################################
        // Event
        //################################################################################

        #region OnClickMenu
        /// <summary>
        /// [File]-[Save]
        /// </summary>
        public void OnClickSave(bool saveas)
        {
            // アプリケーションから開いているスクリプトエディタであった場合
            if (this.table == null)
            {
                #region ファイル保存
                // A save-as request or a missing path opens the dialog. Cancelling it returns
                // without saving, which leaves Modified set, and OnClosing relies on that.
                if (saveas || string.IsNullOrEmpty(this.filepath))
                {
                    SaveFileDialog sfd = new SaveFileDialog();
                    sfd.DefaultExt = FileUtility.EXT_JS;
                    sfd.Filter =
                        Plugin.Properties.Resources.str_JSFilter + "|" +
                        Plugin.Properties.Resources.str_AllFilesFilter;

                    if (sfd.ShowDialog() == DialogResult.Cancel)
                    {
                        return;
                    }
                    this.filepath = sfd.FileName;
                }
                editor.SaveFile(this.filepath, System.Text.Encoding.UTF8);
                #endregion
            }
            else
            {
                #region 上書き保存
                bool ok;
                // The info box result only controls whether the message appears again; the merge
                // below runs whatever the user answers.
                if (show_scriptmsg)
                {
                    ok = InfoBox.ShowInfoBox(this, Plugin.Properties.Resources.str_Information, ScriptRes.str_ScriptApplyMsg);
                    if (ok)
                    {
                        show_scriptmsg = false;
                    }
                }

                // テーブルを上書きして保存
                List<DictionaryEntry> entries = new List<DictionaryEntry>();
                // MergeData receives the table-name and script-code pairs plus the table-name key,
                // so the script goes into the row for this table in the form table.
                entries.Add(new DictionaryEntry(Firebird.str_tablename, this.table.TableName));
                entries.Add(new DictionaryEntry(Firebird.str_scriptcode, editor.Text));
                this.table.Database.MergeData(Firebird.str_form, entries, Firebird.str_tablename);

                // Clearing the flag here lets OnClosing see that the save worked and allow the
                // window to close.
                editor.Modified = false;
                #endregion
            }
        }
        /// <summary>
        /// [File]-[Print]
        /// </summary>
        public void OnClickPrint()
        {
            // The print dialog works on this form's own editor, so page and printer settings apply
            // to it directly.
            ScriptPrintForm fm = new ScriptPrintForm(this.editor);
            fm.ShowDialog();
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ScriptEditorForm));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "ScriptEditorForm";
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// 印刷のフォーム
    /// </summary>
    public class ScriptPrintForm : Form
    {
        /// <summary>
        /// The script editor passed in by the caller; this form does not dispose it.
        /// </summary>
        private CodeEditor editor;

        private IContainer components = null;
        private Button btnPageSetting;
        private Button btnSetting;
        private Button btnPreview;
        private Button btnPrinter;
        private Button btnPrint;
        private Button btnCancel;

        public ScriptPrintForm(CodeEditor editor)
        {
            InitializeComponent();
            this.editor = editor;
        }

        private void btnPageSetting_Click(object sender, EventArgs e)
        {
            this.editor.Printing.ExecutePageSetupDialog();
        }

        private void btnSetting_Click(object sender, EventArgs e)
        {
            this.editor.Printing.ExecutePrintOptionsDialog();
        }

        private void btnPreview_Click(object sender, EventArgs e)
        {
            this.editor.Printing.ExecutePrintPreviewDialog();
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            // Printing goes straight to the editor's printing object, then the dialog reports OK
            // and closes.
            this.editor.Printing.Print();
            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void btnPrinter_Click(object sender, EventArgs e)
        {
            this.editor.Printing.ExecutePrintDialog();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Also triggered by Escape, since this button is set as the form's CancelButton.
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The six buttons form a 3 by 2 grid of 90 by 20 px cells, with columns at x 10, 100 and
        /// 190 and rows at y 10 and 30. Tab order runs across the top row and then the bottom row.
        /// Enter prints and Escape cancels through AcceptButton and CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnPageSetting = new Button();
            this.btnSetting = new Button();
            this.btnPreview = new Button();
            this.btnPrinter = new Button();
            this.btnPrint = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            //
            // btnPageSetting
            //
            this.btnPageSetting.Location = new Point(10, 10);
            this.btnPageSetting.Name = "btnPageSetting";
            this.btnPageSetting.Size = new Size(90, 20);
            this.btnPageSetting.TabIndex = 0;
            this.btnPageSetting.Text = "Page setting";
            this.btnPageSetting.UseVisualStyleBackColor = true;
            this.btnPageSetting.Click += new EventHandler(this.btnPageSetting_Click);
            //
            // btnSetting
            //
            this.btnSetting.Location = new Point(100, 10);
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.Size = new Size(90, 20);
            this.btnSetting.TabIndex = 1;
            this.btnSetting.Text = "Print setting";
            this.btnSetting.UseVisualStyleBackColor = true;
            this.btnSetting.Click += new EventHandler(this.btnSetting_Click);
            //
            // btnPreview
            //
            this.btnPreview.Location = new Point(10, 30);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Size = new Size(90, 20);
            this.btnPreview.TabIndex = 3;
            this.btnPreview.Text = "Preview";
            this.btnPreview.UseVisualStyleBackColor = true;
            this.btnPreview.Click += new EventHandler(this.btnPreview_Click);
            //
            // btnPrinter
            //
            this.btnPrinter.Location = new Point(190, 10);
            this.btnPrinter.Name = "btnPrinter";
            this.btnPrinter.Size = new Size(90, 20);
            this.btnPrinter.TabIndex = 2;
            this.btnPrinter.Text = "Printer setting";
            this.btnPrinter.UseVisualStyleBackColor = true;
            this.btnPrinter.Click += new EventHandler(this.btnPrinter_Click);
            //
            // btnPrint
            //
            this.btnPrint.Location = new Point(100, 30);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new Size(90, 20);
            this.btnPrint.TabIndex = 4;
            this.btnPrint.Text = "Print";
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new EventHandler(this.btnPrint_Click);
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(190, 30);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(90, 20);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            //
            // ScriptPrintForm
            //
            this.AcceptButton = this.btnPrint;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(290, 60);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnPrint);
            this.Controls.Add(this.btnPrinter);
            this.Controls.Add(this.btnPreview);
            this.Controls.Add(this.btnSetting);
            this.Controls.Add(this.btnPageSetting);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "ScriptPrintForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Print";
            this.ResumeLayout(false);
        }
    }
}
