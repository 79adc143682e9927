using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace EvreMex.DBForm
{
    public class HTMLEditorControl : UserControl
    {
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HTMLEditorControl));
            QWhale.Editor.ScrollingButton scrollingButton1 = new QWhale.Editor.ScrollingButton();
            QWhale.Editor.ScrollingButton scrollingButton2 = new QWhale.Editor.ScrollingButton();
            QWhale.Editor.ScrollingButton scrollingButton3 = new QWhale.Editor.ScrollingButton();
            this.browsermenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmMode = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuUndo = new System.Windows.Forms.ToolStripMenuItem();
            this.menuRedo = new System.Windows.Forms.ToolStripMenuItem();
            this.sep1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuCut = new System.Windows.Forms.ToolStripMenuItem();
            this.menuCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDel = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSelAll = new System.Windows.Forms.ToolStripMenuItem();
            this.sep2 = new System.Windows.Forms.ToolStripSeparator();
            this.menuFind = new System.Windows.Forms.ToolStripMenuItem();
            this.menuReplace = new System.Windows.Forms.ToolStripMenuItem();
            this.tool = new System.Windows.Forms.ToolStrip();
            this.tsHtmlMode = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolUndo = new System.Windows.Forms.ToolStripButton();
            this.toolRedo = new System.Windows.Forms.ToolStripButton();
            this.toolCut = new System.Windows.Forms.ToolStripButton();
            this.toolCopy = new System.Windows.Forms.ToolStripButton();
            this.toolPaste = new System.Windows.Forms.ToolStripButton();
            this.toolDelete = new System.Windows.Forms.ToolStripButton();
            this.toolReset = new System.Windows.Forms.ToolStripButton();
            this.he_sep1 = new System.Windows.Forms.ToolStripSeparator();
            this.cmbName = new System.Windows.Forms.ToolStripComboBox();
            this.cmbFontSize = new System.Windows.Forms.ToolStripComboBox();
            this.btnColor = new System.Windows.Forms.ToolStripDropDownButton();
            this.btnMarker = new System.Windows.Forms.ToolStripDropDownButton();
            this.he_sep2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolInsSeparator = new System.Windows.Forms.ToolStripButton();
            this.toolInsLink = new System.Windows.Forms.ToolStripButton();
            this.toolInsImage = new System.Windows.Forms.ToolStripButton();
            this.toolSep3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolBold = new System.Windows.Forms.ToolStripButton();
            this.toolItalic = new System.Windows.Forms.ToolStripButton();
            this.toolUnderline = new System.Windows.Forms.ToolStripButton();
            this.toolStrike = new System.Windows.Forms.ToolStripButton();
            this.toolSubScript = new System.Windows.Forms.ToolStripButton();
            this.toolSuperScript = new System.Windows.Forms.ToolStripButton();
            this.he_sep3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolTextLeft = new System.Windows.Forms.ToolStripButton();
            this.toolTextRight = new System.Windows.Forms.ToolStripButton();
            this.toolTextCenter = new System.Windows.Forms.ToolStripButton();
            this.toolOutdent = new System.Windows.Forms.ToolStripButton();
            this.toolIndent = new System.Windows.Forms.ToolStripButton();
            this.toolOrderedList = new System.Windows.Forms.ToolStripButton();
            this.toolUnorderedList = new System.Windows.Forms.ToolStripButton();
            this.panel = new System.Windows.Forms.Panel();
            this.editor = new EvreMex.Component.CodeEditor(this.components);
            this.browser = new EvreMex.Component.CustomBrowser();
            this.browsermenu.SuspendLayout();
            this.tool.SuspendLayout();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // browsermenu
            // 
            this.browsermenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmMode,
            this.toolStripSeparator1,
            this.menuUndo,
            this.menuRedo,
            this.sep1,
            this.menuCut,
            this.menuCopy,
            this.menuPaste,
            this.menuDel,
            this.menuSelAll,
            this.sep2,
            this.menuFind,
            this.menuReplace});
            this.browsermenu.Name = "browsermenu";
            resources.ApplyResources(this.browsermenu, "browsermenu");
            // 
            // cmMode
            // 
            this.cmMode.Name = "cmMode";
            resources.ApplyResources(this.cmMode, "cmMode");
            this.cmMode.Click += new System.EventHandler(this.cmMode_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // menuUndo
            // 
            resources.ApplyResources(this.menuUndo, "menuUndo");
            this.menuUndo.Name = "menuUndo";
            this.menuUndo.Click += new System.EventHandler(this.OnClickUndo);
            // 
            // menuRedo
            // 
            resources.ApplyResources(this.menuRedo, "menuRedo");
            this.menuRedo.Name = "menuRedo";
            this.menuRedo.Click += new System.EventHandler(this.OnClickRedo);
            // 
            // sep1
            // 
            this.sep1.Name = "sep1";
            resources.ApplyResources(this.sep1, "sep1");
            // 
            // menuCut
            // 
            resources.ApplyResources(this.menuCut, "menuCut");
            this.menuCut.Name = "menuCut";
            this.menuCut.Click += new System.EventHandler(this.OnClickCut);
            // 
            // menuCopy
            // 
            resources.ApplyResources(this.menuCopy, "menuCopy");
            this.menuCopy.Name = "menuCopy";
            this.menuCopy.Click += new System.EventHandler(this.OnClickCopy);
            // 
            // menuPaste
            // 
            resources.ApplyResources(this.menuPaste, "menuPaste");
            this.menuPaste.Name = "menuPaste";
            this.menuPaste.Click += new System.EventHandler(this.OnClickPaste);
            // 
            // menuDel
            // 
            resources.ApplyResources(this.menuDel, "menuDel");
            this.menuDel.Name = "menuDel";
            this.menuDel.Click += new System.EventHandler(this.OnClickDelete);
            // 
            // menuSelAll
            // 
            this.menuSelAll.Name = "menuSelAll";
            resources.ApplyResources(this.menuSelAll, "menuSelAll");
            this.menuSelAll.Click += new System.EventHandler(this.OnClickSelectAll);
            // 
            // sep2
            // 
            this.sep2.Name = "sep2";
            resources.ApplyResources(this.sep2, "sep2");
            // 
            // menuFind
            // 
            resources.ApplyResources(this.menuFind, "menuFind");
            this.menuFind.Name = "menuFind";
            this.menuFind.Click += new System.EventHandler(this.OnClickSearch);
            // 
            // menuReplace
            // 
            resources.ApplyResources(this.menuReplace, "menuReplace");
            this.menuReplace.Name = "menuReplace";
            this.menuReplace.Click += new System.EventHandler(this.OnClickReplace);
            // 
            // tool
            // 
            this.tool.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsHtmlMode,
            this.toolStripSeparator2,
            this.toolUndo,
            this.toolRedo,
            this.toolCut,
            this.toolCopy,
            this.toolPaste,
            this.toolDelete,
            this.toolReset,
            this.he_sep1,
            this.cmbName,
            this.cmbFontSize,
            this.btnColor,
            this.btnMarker,
            this.he_sep2,
            this.toolInsSeparator,
            this.toolInsLink,
            this.toolInsImage,
            this.toolSep3,
            this.toolBold,
            this.toolItalic,
            this.toolUnderline,
            this.toolStrike,
            this.toolSubScript,
            this.toolSuperScript,
            this.he_sep3,
            this.toolTextLeft,
            this.toolTextRight,
            this.toolTextCenter,
            this.toolOutdent,
            this.toolIndent,
            this.toolOrderedList,
            this.toolUnorderedList});
            resources.ApplyResources(this.tool, "tool");
            this.tool.Name = "tool";
            // 
            // tsHtmlMode
            // 
            this.tsHtmlMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsHtmlMode.Image = global::EvreMex.DBForm.Properties.Resources.img_HtmlMode;
            resources.ApplyResources(this.tsHtmlMode, "tsHtmlMode");
            this.tsHtmlMode.Name = "tsHtmlMode";
            this.tsHtmlMode.Click += new System.EventHandler(this.cmMode_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolUndo
            // 
            this.toolUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolUndo, "toolUndo");
            this.toolUndo.Name = "toolUndo";
            this.toolUndo.Tag = "undo";
            this.toolUndo.Click += new System.EventHandler(this.OnClickUndo);
            // 
            // toolRedo
            // 
            this.toolRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolRedo, "toolRedo");
            this.toolRedo.Name = "toolRedo";
            this.toolRedo.Tag = "redo";
            this.toolRedo.Click += new System.EventHandler(this.OnClickRedo);
            // 
            // toolCut
            // 
            this.toolCut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolCut, "toolCut");
            this.toolCut.Name = "toolCut";
            this.toolCut.Tag = "cut";
            this.toolCut.Click += new System.EventHandler(this.OnClickCut);
            // 
            // toolCopy
            // 
            this.toolCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolCopy, "toolCopy");
            this.toolCopy.Name = "toolCopy";
            this.toolCopy.Tag = "copy";
            this.toolCopy.Click += new System.EventHandler(this.OnClickCopy);
            // 
            // toolPaste
            // 
            this.toolPaste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolPaste, "toolPaste");
            this.toolPaste.Name = "toolPaste";
            this.toolPaste.Tag = "paste";
            this.toolPaste.Click += new System.EventHandler(this.OnClickPaste);
            // 
            // toolDelete
            // 
            this.toolDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolDelete, "toolDelete");
            this.toolDelete.Name = "toolDelete";
            this.toolDelete.Tag = "Delete";
            this.toolDelete.Click += new System.EventHandler(this.OnClickDelete);
            // 
            // toolReset
            // 
            this.toolReset.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolReset.Image = global::EvreMex.DBForm.Properties.Resources.img_TextReset;
            resources.ApplyResources(this.toolReset, "toolReset");
            this.toolReset.Name = "toolReset";
            this.toolReset.Tag = "removeformat";
            this.toolReset.Click += new System.EventHandler(this.OnClickRemoveFormat);
            // 
            // he_sep1
            // 
            this.he_sep1.Name = "he_sep1";
            resources.ApplyResources(this.he_sep1, "he_sep1");
            // 
            // cmbName
            // 
            resources.ApplyResources(this.cmbName, "cmbName");
            this.cmbName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbName.Name = "cmbName";
            // 
            // cmbFontSize
            // 
            resources.ApplyResources(this.cmbFontSize, "cmbFontSize");
            this.cmbFontSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFontSize.DropDownWidth = 45;
            this.cmbFontSize.Name = "cmbFontSize";
            // 
            // btnColor
            // 
            this.btnColor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnColor.Image = global::EvreMex.DBForm.Properties.Resources.img_FontColor;
            resources.ApplyResources(this.btnColor, "btnColor");
            this.btnColor.Name = "btnColor";
            // 
            // btnMarker
            // 
            this.btnMarker.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnMarker.Image = global::EvreMex.DBForm.Properties.Resources.img_Marker;
            resources.ApplyResources(this.btnMarker, "btnMarker");
            this.btnMarker.Name = "btnMarker";
            // 
            // he_sep2
            // 
            this.he_sep2.Name = "he_sep2";
            resources.ApplyResources(this.he_sep2, "he_sep2");
            // 
            // toolInsSeparator
            // 
            this.toolInsSeparator.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolInsSeparator.Image = global::EvreMex.DBForm.Properties.Resources.img_Separator;
            resources.ApplyResources(this.toolInsSeparator, "toolInsSeparator");
            this.toolInsSeparator.Name = "toolInsSeparator";
            this.toolInsSeparator.Tag = "inserthorizontalrule";
            this.toolInsSeparator.Click += new System.EventHandler(this.OnClickInsHorizon);
            // 
            // toolInsLink
            // 
            this.toolInsLink.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolInsLink.Image = global::EvreMex.DBForm.Properties.Resources.img_HyperLink;
            resources.ApplyResources(this.toolInsLink, "toolInsLink");
            this.toolInsLink.Name = "toolInsLink";
            this.toolInsLink.Tag = "createlink";
            this.toolInsLink.Click += new System.EventHandler(this.OnClickInsLink);
            // 
            // toolInsImage
            // 
            this.toolInsImage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolInsImage.Image = global::EvreMex.DBForm.Properties.Resources.img_Image;
            resources.ApplyResources(this.toolInsImage, "toolInsImage");
            this.toolInsImage.Name = "toolInsImage";
            this.toolInsImage.Tag = "insertimage";
            this.toolInsImage.Click += new System.EventHandler(this.OnClickInsImage);
            // 
            // toolSep3
            // 
            this.toolSep3.Name = "toolSep3";
            resources.ApplyResources(this.toolSep3, "toolSep3");
            // 
            // toolBold
            // 
            this.toolBold.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBold.Image = global::EvreMex.DBForm.Properties.Resources.img_Bold;
            resources.ApplyResources(this.toolBold, "toolBold");
            this.toolBold.Name = "toolBold";
            this.toolBold.Tag = "bold";
            this.toolBold.Click += new System.EventHandler(this.OnClickBold);
            // 
            // toolItalic
            // 
            this.toolItalic.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolItalic.Image = global::EvreMex.DBForm.Properties.Resources.img_Italic;
            resources.ApplyResources(this.toolItalic, "toolItalic");
            this.toolItalic.Name = "toolItalic";
            this.toolItalic.Tag = "italic";
            this.toolItalic.Click += new System.EventHandler(this.OnClickItalic);
            // 
            // toolUnderline
            // 
            this.toolUnderline.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolUnderline.Image = global::EvreMex.DBForm.Properties.Resources.img_Underline;
            resources.ApplyResources(this.toolUnderline, "toolUnderline");
            this.toolUnderline.Name = "toolUnderline";
            this.toolUnderline.Tag = "underline";
            this.toolUnderline.Click += new System.EventHandler(this.OnClickUnderline);
            // 
            // toolStrike
            // 
            this.toolStrike.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStrike.Image = global::EvreMex.DBForm.Properties.Resources.img_Strike;
            resources.ApplyResources(this.toolStrike, "toolStrike");
            this.toolStrike.Name = "toolStrike";
            this.toolStrike.Tag = "strikethrough";
            this.toolStrike.Click += new System.EventHandler(this.OnClickStrike);
            // 
            // toolSubScript
            // 
            this.toolSubScript.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolSubScript.Image = global::EvreMex.DBForm.Properties.Resources.img_SubScript;
            resources.ApplyResources(this.toolSubScript, "toolSubScript");
            this.toolSubScript.Name = "toolSubScript";
            this.toolSubScript.Tag = "subscript";
            this.toolSubScript.Click += new System.EventHandler(this.OnClickSubscript);
            // 
            // toolSuperScript
            // 
            this.toolSuperScript.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolSuperScript.Image = global::EvreMex.DBForm.Properties.Resources.img_SuperScript;
            resources.ApplyResources(this.toolSuperScript, "toolSuperScript");
            this.toolSuperScript.Name = "toolSuperScript";
            this.toolSuperScript.Tag = "superscript";
            this.toolSuperScript.Click += new System.EventHandler(this.OnClickSuperscript);
            // 
            // he_sep3
            // 
            this.he_sep3.Name = "he_sep3";
            resources.ApplyResources(this.he_sep3, "he_sep3");
            // 
            // toolTextLeft
            // 
            this.toolTextLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolTextLeft.Image = global::EvreMex.DBForm.Properties.Resources.img_TextLeft;
            resources.ApplyResources(this.toolTextLeft, "toolTextLeft");
            this.toolTextLeft.Name = "toolTextLeft";
            this.toolTextLeft.Tag = "justifyleft";
            this.toolTextLeft.Click += new System.EventHandler(this.OnClickJustifyLeft);
            // 
            // toolTextRight
            // 
            this.toolTextRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolTextRight.Image = global::EvreMex.DBForm.Properties.Resources.img_TextRight;
            resources.ApplyResources(this.toolTextRight, "toolTextRight");
            this.toolTextRight.Name = "toolTextRight";
            this.toolTextRight.Tag = "justifyright";
            this.toolTextRight.Click += new System.EventHandler(this.OnClickJustifyRight);
            // 
            // toolTextCenter
            // 
            this.toolTextCenter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolTextCenter.Image = global::EvreMex.DBForm.Properties.Resources.img_TextCenter;
            resources.ApplyResources(this.toolTextCenter, "toolTextCenter");
            this.toolTextCenter.Name = "toolTextCenter";
            this.toolTextCenter.Tag = "justifycenter";
            this.toolTextCenter.Click += new System.EventHandler(this.OnClickJustifyCenter);
            // 
            // toolOutdent
            // 
            this.toolOutdent.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolOutdent.Image = global::EvreMex.DBForm.Properties.Resources.img_Outdent;
            resources.ApplyResources(this.toolOutdent, "toolOutdent");
            this.toolOutdent.Name = "toolOutdent";
            this.toolOutdent.Tag = "outdent";
            this.toolOutdent.Click += new System.EventHandler(this.OnClickOutdent);
            // 
            // toolIndent
            // 
            this.toolIndent.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolIndent.Image = global::EvreMex.DBForm.Properties.Resources.img_Indent;
            resources.ApplyResources(this.toolIndent, "toolIndent");
            this.toolIndent.Name = "toolIndent";
            this.toolIndent.Tag = "indent";
            this.toolIndent.Click += new System.EventHandler(this.OnClickIndent);
            // 
            // toolOrderedList
            // 
            this.toolOrderedList.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolOrderedList.Image = global::EvreMex.DBForm.Properties.Resources.img_OrderedList;
            resources.ApplyResources(this.toolOrderedList, "toolOrderedList");
            this.toolOrderedList.Name = "toolOrderedList";
            this.toolOrderedList.Tag = "insertorderedlist";
            this.toolOrderedList.Click += new System.EventHandler(this.OnClickOrderedList);
            // 
            // toolUnorderedList
            // 
            this.toolUnorderedList.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolUnorderedList.Image = global::EvreMex.DBForm.Properties.Resources.img_UnorderedList;
            resources.ApplyResources(this.toolUnorderedList, "toolUnorderedList");
            this.toolUnorderedList.Name = "toolUnorderedList";
            this.toolUnorderedList.Tag = "insertunorderedlist";
            this.toolUnorderedList.Click += new System.EventHandler(this.OnClickUnorderedList);
            // 
            // panel
            // 
            this.panel.Controls.Add(this.editor);
            resources.ApplyResources(this.panel, "panel");
            this.panel.Name = "panel";
            // 
            // editor
            // 
            this.editor.BackColor = System.Drawing.SystemColors.Window;
            this.editor.BorderStyle = QWhale.Common.EditBorderStyle.Sunken3D;
            this.editor.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.editor, "editor");
            this.editor.EditMargin.Position = 13;
            this.editor.Gutter.Options = QWhale.Editor.GutterOptions.SingleColumnWidth;
            this.editor.HyperText.HighlightHyperText = true;
            this.editor.Name = "editor";
            this.editor.Pages.Rulers = QWhale.Editor.EditRulers.Up;
            this.editor.Pages.RulerUnits = QWhale.Editor.RulerUnits.Millimeter;
            scrollingButton1.AllowCheck = true;
            scrollingButton1.BorderStyle = QWhale.Common.EditBorderStyle.Raised;
            scrollingButton1.Checked = true;
            scrollingButton1.ImageIndex = 0;
            scrollingButton2.AllowCheck = true;
            scrollingButton2.BorderStyle = QWhale.Common.EditBorderStyle.Raised;
            scrollingButton2.Checked = true;
            scrollingButton2.ImageIndex = 0;
            scrollingButton3.AllowCheck = true;
            scrollingButton3.BorderStyle = QWhale.Common.EditBorderStyle.Raised;
            scrollingButton3.Checked = true;
            scrollingButton3.ImageIndex = 0;
            this.editor.Scrolling.HorzButtons.Add(scrollingButton1);
            this.editor.Scrolling.HorzButtons.Add(scrollingButton2);
            this.editor.Scrolling.HorzButtons.Add(scrollingButton3);
            this.editor.Scrolling.Options = ((QWhale.Editor.ScrollingOptions)(229));
            this.editor.Scrolling.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedVertical;
            this.editor.ShowHorzRuler = true;
            this.editor.UseDefaultMenu = false;
            this.editor.WhiteSpace.EofSymbol = '←';
            this.editor.WhiteSpace.EolSymbol = '↓';
            this.editor.WhiteSpace.Visible = true;
            this.editor.WhiteSpace.WordWrapSymbol = '↑';
            this.editor.WordWrap = true;
            this.editor.WrapAtMargin = true;
            // 
            // browser
            // 
            this.browser.AllowWebBrowserDrop = false;
            this.browser.ContextMenuStrip = this.browsermenu;
            this.browser.IsWebBrowserContextMenuEnabled = false;
            resources.ApplyResources(this.browser, "browser");
            this.browser.Name = "browser";
            this.browser.WebBrowserShortcutsEnabled = false;
            // 
            // HTMLEditorControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.browser);
            this.Controls.Add(this.panel);
            this.Controls.Add(this.tool);
            this.Name = "HTMLEditorControl";
            this.browsermenu.ResumeLayout(false);
            this.tool.ResumeLayout(false);
            this.tool.PerformLayout();
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>コントロールのサイズが変更されたらCustomBrowserのサイズとドロップエリアの位置を調整</summary>
        /// <param name="e">イベント引数</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (this.browser != null)
            {
                Rectangle bounds = this.Bounds;
                bounds.Inflate(-2, -2);
                bounds.X = bounds.Y = 2;
                this.browser.Bounds = bounds;
                droparea.Location = new Point(ClientSize.Width - 42, ClientSize.Height - 42);
            }
        }

        /// <summary>コントロールの背景を描写</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if(this.browser != null && this.browser.Visible)
            {
                Rectangle rect = this.Bounds;
                rect.X = rect.Y = 0;

                System.Windows.Forms.VisualStyles.TextBoxState state;
                if (TextBoxRenderer.IsSupported)
                {
                    if (this.browser.Focused)
                        state = System.Windows.Forms.VisualStyles.TextBoxState.Selected;
                    else if (!this.Enabled)
                        state = System.Windows.Forms.VisualStyles.TextBoxState.Disabled;
                    else
                        state = System.Windows.Forms.VisualStyles.TextBoxState.Normal;
                    TextBoxRenderer.DrawTextBox(e.Graphics, rect, state);

                }
                else
                {
                    ControlPaint.DrawBorder3D(e.Graphics, rect);
                }
            }
        }

        /// <summary>ショートカットを設定する</summary>
        public void SetDefaultShortcut()
        {
            Shortcuts.ShortcutExecutor.ModifyMenu(this.menuCopy, Shortcuts.ShortcutType.Copy);
            Shortcuts.ShortcutExecutor.ModifyMenu(this.menuCut, Shortcuts.ShortcutType.Cut);
            Shortcuts.ShortcutExecutor.ModifyMenu(this.menuDel, Shortcuts.ShortcutType.Delete);
            Shortcuts.ShortcutExecutor.ModifyMenu(this.menuFind, Shortcuts.ShortcutType.Search);
            Shortcuts.ShortcutExecutor.ModifyMenu(this.menuPaste, Shortcuts.ShortcutType.Paste);
            Shortcuts.ShortcutExecutor.ModifyMenu(this.menuRedo, Shortcuts.ShortcutType.Redo);
            Shortcuts.ShortcutExecutor.ModifyMenu(this.menuReplace, Shortcuts.ShortcutType.Replace);
            Shortcuts.ShortcutExecutor.ModifyMenu(this.menuSelAll, Shortcuts.ShortcutType.SelectAll);
            Shortcuts.ShortcutExecutor.ModifyMenu(this.menuUndo, Shortcuts.ShortcutType.Undo);
        }
        #region メンバ変数

        private System.Windows.Forms.ContextMenuStrip browsermenu;

        // データベースから読み出したファイル
        private Dictionary<string, byte[]> imagedata = new Dictionary<string, byte[]>();

        // エディタから読み出したhtml本文
        private string html = string.Empty;

        // ファイルから読み出したcss本文
        private string css = string.Empty;

        // 画像表示用
        private Dictionary<string, byte[]> cssimages = null;
        
        // 仮想URLを設定するために
        private EvreMex.Component.CustomBrowser.ReadFileHandler cf;

        // ブラウザのドキュメント
        private mshtml.IHTMLDocument2 doc;

        // 検索・置換ダイアログ
        private EvreMex.DBForm.HTMLEditorDialog.FindForm findform;
        private EvreMex.DBForm.HTMLEditorDialog.ReplaceForm repform;

        private System.Windows.Forms.ToolStripMenuItem menuUndo;
        private System.Windows.Forms.ToolStripMenuItem menuRedo;
        private System.Windows.Forms.ToolStripSeparator sep1;
        private System.Windows.Forms.ToolStripMenuItem menuCut;
        private System.Windows.Forms.ToolStripMenuItem menuCopy;
        private System.Windows.Forms.ToolStripMenuItem menuPaste;
        private System.Windows.Forms.ToolStripMenuItem menuDel;
        private System.Windows.Forms.ToolStripMenuItem menuSelAll;
        private System.Windows.Forms.ToolStripSeparator sep2;
        private System.Windows.Forms.ToolStripMenuItem menuFind;
        private System.Windows.Forms.ToolStripMenuItem menuReplace;

        private System.Windows.Forms.ToolStrip tool;
        private System.Windows.Forms.ToolStripComboBox cmbName;
        private System.Windows.Forms.ToolStripComboBox cmbFontSize;
        private System.Windows.Forms.ToolStripButton toolUndo;
        private System.Windows.Forms.ToolStripDropDownButton btnColor;
        private System.Windows.Forms.ToolStripSeparator he_sep1;
        private System.Windows.Forms.ToolStripButton toolRedo;
        private System.Windows.Forms.ToolStripButton toolCut;
        private System.Windows.Forms.ToolStripButton toolCopy;
        private System.Windows.Forms.ToolStripButton toolPaste;
        private System.Windows.Forms.ToolStripSeparator he_sep2;
        private System.Windows.Forms.ToolStripButton toolBold;
        private System.Windows.Forms.ToolStripButton toolItalic;
        private System.Windows.Forms.ToolStripButton toolUnderline;
        private System.Windows.Forms.ToolStripButton toolStrike;
        private System.Windows.Forms.ToolStripSeparator he_sep3;
        private System.Windows.Forms.ToolStripButton toolSubScript;
        private System.Windows.Forms.ToolStripButton toolSuperScript;
        private System.Windows.Forms.ToolStripButton toolTextLeft;
        private System.Windows.Forms.ToolStripButton toolTextRight;
        private System.Windows.Forms.ToolStripButton toolTextCenter;
        private System.Windows.Forms.ToolStripButton toolOutdent;
        private System.Windows.Forms.ToolStripButton toolIndent;
        private System.Windows.Forms.ToolStripButton toolOrderedList;
        private System.Windows.Forms.ToolStripButton toolUnorderedList;
        private System.Windows.Forms.ToolStripButton toolReset;
        private System.Windows.Forms.ToolStripButton toolInsSeparator;
        private System.Windows.Forms.ToolStripButton toolInsLink;
        private System.Windows.Forms.ToolStripButton toolInsImage;
        private System.Windows.Forms.ToolStripSeparator toolSep3;
        private System.Windows.Forms.ToolStripDropDownButton btnMarker;
        private System.Windows.Forms.ToolStripMenuItem cmMode;
        private System.Windows.Forms.ToolStripButton tsHtmlMode;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton toolDelete;

        // IEバージョン
        private static string IEVersion = null;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.Panel panel;
        private EvreMex.Component.CodeEditor editor;
        private EvreMex.Component.CustomBrowser browser;

        // ドロップエリアは常に小さくして左下に配置されます
        private System.Windows.Forms.Label droparea;

        // テーブル情報
        private Database.FirebirdTable table;

        static HTMLEditorControl()
        {
            Microsoft.Win32.RegistryKey BaseKey; 
            Microsoft.Win32.RegistryKey OpenKey; 
            string  StrBrVer; 

            BaseKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Default); 
            OpenKey = BaseKey.OpenSubKey(@"Software\Microsoft\Internet Explorer", false);             
            if (OpenKey == null) return;    // IE の無い環境 (Mono) では IEVersion は null のまま
            StrBrVer = OpenKey.GetValue("Version").ToString();  
            IEVersion = StrBrVer.Substring(0,StrBrVer.IndexOf(".")); 
             
            OpenKey.Close(); 
            BaseKey.Close();
        }

        #endregion

        static readonly string onselectionchange = "onselectionchange";
        static readonly string onkeydown = "onkeydown";
        EventHandler DropEventHandler;
        EventHandler SelectionChangeHandler;
        EventHandler KeyDownHandler;
        static readonly string ondragenter = "ondragenter";
        static readonly string ondragstart = "ondragstart";
        static readonly string ondragend = "ondragend";
        static readonly string ondragleave = "ondragleave";
        static readonly string ondragover = "ondragover";

        /// <summary>タグの挿入</summary>
        static readonly string DIV = "DIV";
        static readonly string ALIGN = "ALIGN=\"{0}\"";

        /// <summary>現在のカーソル位置</summary>
        int lastselpos = 0;

        #region contruct

        /// <summary>インスタンスの初期化</summary>
        public HTMLEditorControl()
        {
 
            InitializeComponent();
            this.toolDelete.Image = Plugin.Properties.Resources.img_Delete;

            editor.ContextMenuStrip = this.browsermenu;
            this.editor.SelectionChanged += new EventHandler((sender, e) =>
            {
                UpdateMenu();
            });
            this.editor.TextChanged += new EventHandler((sender, e) =>
            {
                ExecChangeEvent();
            });

            this.editor.Font = Component.CodeEditor.InitFont;

            //  Hot syntax highlighting
            try
            {
                editor.Lexer = new QWhale.Syntax.Lexer.Lexer();
                editor.Lexer.Scheme.LoadFile(Tool.FileUtility.SchemeDir + "html" + Tool.FileUtility.EXT_VVSCM);
            }
            catch (Exception) { }

            this.SetDefaultShortcut();

            // フォント設定
            cmbName.Items.Add("Font-Family");
            cmbName.Items.Add("sans-serif");
            cmbName.Items.Add("serif");
            cmbName.Items.Add("monospace");
            cmbName.Items.Add("cursive");
            cmbName.Items.Add("fantasy");
            System.Drawing.Text.InstalledFontCollection fonts = new System.Drawing.Text.InstalledFontCollection();
            foreach (System.Drawing.FontFamily family in fonts.Families)
            {
                cmbName.Items.Add(family.Name);
            }

            cmbName.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbName.ComboBox.SelectedIndex = 0;
            cmbName.SelectedIndexChanged += new EventHandler(cmbName_SelectedIndexChanged);

            // サイズ設定
            cmbFontSize.Items.Add("Size");
            for (int i = 1; i <= 7; i++)
            {
                cmbFontSize.Items.Add(i.ToString());
            }
            cmbFontSize.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbFontSize.SelectedIndex = 0;
            cmbFontSize.SelectedIndexChanged += new EventHandler(cmbFontSize_SelectedIndexChanged);

            // カラー設定
            Tool.ColorSelector cs;

            cs = new EvreMex.Tool.ColorSelector(this.btnColor);
            cs.Closed += new ToolStripDropDownClosedEventHandler(cs_Closed);
           
            cs = new EvreMex.Tool.ColorSelector(this.btnMarker);
            cs.Closed += new ToolStripDropDownClosedEventHandler(cs_Closed);

            //  ブラウザが利用できない場合はエラーメッセージを表示する
            //  ブラウザエラーの場合はコントロールは表示されていない
            //  Mono の WebBrowser には表示エンジンが無いので，ブラウザは利用できない
            if (!this.browser.EnableListener || Type.GetType("Mono.Runtime") != null)
            {
                Label err = new Label();
                err.Dock = DockStyle.Fill;
                err.TextAlign = ContentAlignment.MiddleCenter;
                err.Text = Plugin.Properties.Resources.str_HttpError;

                var cm = new System.Windows.Forms.ContextMenuStrip();
                var menu = new System.Windows.Forms.ToolStripMenuItem();
                menu.Text = Properties.Resources.str_TextMode;
                menu.Click += new EventHandler(this.cmMode_Click);
                err.ContextMenuStrip = cm;

                this.Controls.Add(err);
                this.browser.Dispose();
                this.browser = null;
            }

            // ドロップエリアの作成
            this.droparea = new Label();
            this.droparea.Size = new Size(32, 32);
            this.droparea.Visible = false;
            this.droparea.AllowDrop = true;
            this.droparea.BackColor = Color.Transparent;
            this.droparea.DragEnter += new DragEventHandler(OnDropAreaDragEnter);
            this.droparea.DragDrop += new DragEventHandler(OnDropAreaDragDrop);
            this.droparea.DragLeave += new EventHandler(OnDropAreaDragLeave);
            this.droparea.Paint += new PaintEventHandler(OnDropAreaPaint);
            this.Controls.Add(this.droparea);
            this.droparea.BringToFront();

            // イベントハンドラの作成
            this.DropEventHandler = new EventHandler(OnDrop);
            this.SelectionChangeHandler = new EventHandler(OnSelectionChange);
            this.KeyDownHandler = new EventHandler(OnKeyDown);
        }

        #endregion

        #region ウィンドウ表示制御

        /// <summary>制御がフォームに入ったとき</summary>
        /// <param name="e">イベント引数</param>
        protected override void OnEnter(EventArgs e)
        {
            if (this.HTMLMode)
            {
                this.browser.Focus();
            }
            else if (this.editor.Visible)
            {
                this.editor.Focus();
            }
            base.OnEnter(e);
        }

        /// <summary>ドロップエリアの背景を描画</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDropAreaPaint(object sender, PaintEventArgs e)
        {
            Rectangle rect = this.droparea.Bounds;
            rect.X = rect.Y = 0;
            e.Graphics.DrawImage(Properties.Resources.img_HtmlPlus, rect, rect, GraphicsUnit.Pixel);
        }

        /// <summary>ドロップエリアからマウスが出たとき</summary>
        /// <param name="sender">発生源の同期オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OnDropAreaDragLeave(object sender, EventArgs e)
        {
            this.droparea.Visible = false;
        }

        /// <summary>ドロップエリアにドロップされたとき</summary>
        /// <param name="sender">発生源の同期オブジェクト</param>
        /// <param name="e">ドロップ関連時に発生するDrag-and-Dropイベント引数</param>
        private void OnDropAreaDragDrop(object sender, DragEventArgs e)
        {
           this.droparea.Visible = false;

             string sourceurl = string.Empty;
             string html;
             object obj = e.Data.GetData("Html Format");
             if (obj == null)
             {
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                   System.Text.StringBuilder builder = new System.Text.StringBuilder();
                    foreach(string filepath in (string[])e.Data.GetData(DataFormats.FileDrop))
                    {
                        string alias = System.IO.Path.GetFileName(filepath);

                        try
                        {
                            this.imagedata[alias] = System.IO.File.ReadAllBytes(filepath);
                        }
                        catch(System.IO.IOException){}
                        
                        builder.AppendFormat("<img src=\"{0}\">",alias);
                    }
                    html = builder.ToString();
                }
                else
                {
                    html = e.Data.GetData(typeof(string)) as string;
                    if (string.IsNullOrEmpty(html))
                    {
                        return;
                    }
                }
              }
              else
              {
                  this.ConvertHtmlFormat((System.IO.MemoryStream)obj, out html, out sourceurl);
                  ModifyImageInHTML(sourceurl, ref html);
              }
              SafeInsertHtml(html);
              this.UpdateMenu();
        }

        /// <summary>ドロップエリア上にマウスが入ったとき</summary>
        /// <param name="sender">発生源の同期オブジェクト</param>
        /// <param name="e">ドロップ関連時に発生するDrag-and-Dropイベント引数</param>
        private void OnDropAreaDragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        /// <summary>ドロップダウンメニューが閉じたとき</summary>
        /// <param name="sender">発生源の同期オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void cs_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            Tool.ColorSelector cs = sender as Tool.ColorSelector;
            // ブラウザが使えないときは色を付ける文書がない
            if (cs != null && cs.SelectColor != Color.Transparent && this.browser != null)
            {
                string tag = (cs.DropDownButton == this.btnColor) ? "ForeColor" : "BackColor";
                if (cs.SelectColor == SystemColors.WindowText)
                {
                    this.browser.Document.ExecCommand(tag, false, string.Empty);
                }
                else
                {
                    this.browser.Document.ExecCommand(tag, false, System.Drawing.ColorTranslator.ToHtml(cs.SelectColor));
                }
            }
        }

        /// <summary>フォントのサイズが変更されたとき</summary>
        /// <param name="sender">発生源の同期オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void cmbFontSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.cmbFontSize.SelectedIndex == 0) return;
            if (this.browser != null) this.browser.Document.ExecCommand("fontsize", false, this.cmbFontSize.SelectedIndex);
            this.cmbFontSize.SelectedIndex = 0;
        }
        
        /// <summary>テキストフォントが変更されたとき</summary>
        /// <param name="sender">発生源の同期オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void cmbName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.cmbName.SelectedIndex == 0) return;
            if (this.browser != null) this.browser.Document.ExecCommand("fontname", false, cmbName.Text);
            this.cmbName.SelectedIndex = 0;
        }

        //  必要な機能のイベントをビューアに設定する
        /// <summary>ロード時の処理</summary>
        /// <param name="e">イベント引数</param>
        protected override void OnLoad(EventArgs e)
        {
            if (this.browser != null)
            {
                this.browser.ReadHtml += new EvreMex.Component.CustomBrowser.ReadTextHandler(this.browser_OnReadHtml);
                this.browser.ReadCss += new EvreMex.Component.CustomBrowser.ReadTextHandler(this.browser_OnReadCss);
                this.browser.ReadFile += new EvreMex.Component.CustomBrowser.ReadFileHandler(this.browser_OnReadImage);
                this.browser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(browser_DocumentCompleted);
                this.browser.ProgressChanged += new WebBrowserProgressChangedEventHandler(browser_ProgressChanged);
                this.browser.PreviewKeyDown += new PreviewKeyDownEventHandler(this.OnPreviewKeyDown);
            }

            if (this.Parent != null)
            {
                this.Parent.Disposed += new EventHandler(this.Parent_Disposed);
            }

            this.HtmlText = string.Empty;
            base.OnLoad(e);
        }
        
        /// <summary>読み込みの進行状況が変化したとき</summary>
        /// <param name="sender">発生源の同期オブジェクト</param>
        /// <param name="e">進行状況に応じた引数</param>
        private void browser_ProgressChanged(object sender, WebBrowserProgressChangedEventArgs e)
        {
            if (e.CurrentProgress == e.MaximumProgress)
            {
                this.UpdateMenu();
                this.AttachEvent();
            }
        }

        /// <summary>ドキュメントの読み込みが完了したとき</summary>
        /// <param name="sender">発生源の同期オブジェクト</param>
        /// <param name="e">読み込み終了時に発生するイベントの引数</param>
        private void browser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            this.doc = (mshtml.IHTMLDocument2)this.browser.Document.DomDocument;
            doc.designMode = "On";
            if (doc.body == null)
            {
                this.browser.Refresh();
            }
            this.UpdateMenu();
        }

        /// <summary>htmlDocumentにイベントを関連付けます</summary>
        private void AttachEvent()
        {
            System.Windows.Forms.HtmlDocument document = this.browser.Document;
            document.DetachEventHandler(onselectionchange, SelectionChangeHandler);
            document.DetachEventHandler(onkeydown, KeyDownHandler);
            document.AttachEventHandler(onselectionchange, SelectionChangeHandler);
            document.AttachEventHandler(onkeydown, KeyDownHandler);
            System.Windows.Forms.HtmlElement body = document.Body;
            //  ドキュメント情報がロードされていなければ関連付けしない
            if (body != null)
            {
                body.DetachEventHandler(ondragenter, DropEventHandler);
                body.DetachEventHandler(ondragstart, DropEventHandler);
                body.DetachEventHandler(ondragend, DropEventHandler);
                body.DetachEventHandler(ondragleave, DropEventHandler);
                body.DetachEventHandler(ondragover, DropEventHandler);
                body.AttachEventHandler(ondragenter, DropEventHandler);
                body.AttachEventHandler(ondragstart, DropEventHandler);
                body.AttachEventHandler(ondragend, DropEventHandler);
                body.AttachEventHandler(ondragleave, DropEventHandler);
                body.AttachEventHandler(ondragover, DropEventHandler);
            }
        }

        /// <summary>親が破棄されたときの処理</summary>
        /// <param name="sender">発生源の同期オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void Parent_Disposed(object sender, EventArgs e)
        {
            if (this.findform != null)
            {
                this.findform.Close();
            }
            if (this.repform != null)
            {
                this.repform.Close();
            }
        }

        /// <summary>モードが変更されたとき</summary>
        /// <param name="sender">発生源の同期オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void cmMode_Click(object sender, EventArgs e)
        {
            if (this.browser == null) return;
            if (this.browser.Visible)
            {
                this.editor.Text = this.browser.Document.Body.InnerHtml;
                this.panel.Visible = true;
                this.browser.Visible = false;
            }
            else
            {
                this.browser.Document.Body.InnerHtml = this.editor.Text;
                ConvertRelateImagelinks();
                this.panel.Visible = false;
                this.browser.Visible = true;
            }
            this.UpdateMenu();
        }

        /// <summary>設定情報の反映</summary>
        private void UpdateMenu()
        {
            if (this.HTMLMode)
            {
                if (doc != null)
                {
                    try
                    {
                        foreach (ToolStripItem item in this.tool.Items)
                        {
                            if (item is ToolStripButton && item.Tag is string)
                            {
                                item.Enabled = doc.queryCommandEnabled((string)item.Tag);
                            }
                        }
                        this.menuDel.Enabled = doc.queryCommandEnabled("delete");
                        this.menuSelAll.Enabled = doc.queryCommandEnabled("selectall");
                    }
                    catch (Exception) { }
                }
                this.tsHtmlMode.ToolTipText = Properties.Resources.str_TextMode;
                this.tsHtmlMode.Image = Properties.Resources.img_TextMode;
                ToolStripItem cMenu = this.browsermenu.Items[0];
                cMenu.Text = Properties.Resources.str_TextMode;
                cMenu.Image = Properties.Resources.img_TextMode;
            }
            else
            {
                QWhale.Editor.ISelection selection = this.editor.Selection;

                bool isempty = !selection.IsEmpty;

                this.toolCopy.Enabled = selection.CanCopy();
                this.toolCut.Enabled = selection.CanCut();
                this.toolPaste.Enabled = selection.CanPaste();
                this.toolBold.Enabled = isempty;
                this.toolSubScript.Enabled = isempty;
                this.toolSuperScript.Enabled = isempty;
                this.toolTextCenter.Enabled = isempty;
                this.toolTextLeft.Enabled = isempty;
                this.toolTextRight.Enabled = isempty;
                this.toolUnderline.Enabled = isempty;
                this.toolStrike.Enabled = isempty;
                this.toolIndent.Enabled = true;
                this.toolInsImage.Enabled = true;
                this.toolInsLink.Enabled = isempty;
                this.toolInsSeparator.Enabled = true;
                this.toolItalic.Enabled = isempty;
                this.toolOrderedList.Enabled = isempty;
                this.toolOutdent.Enabled = isempty;
                this.toolUnorderedList.Enabled = isempty;

                QWhale.Editor.TextSource.ITextSource source = editor.Source;
                this.toolRedo.Enabled = source.CanRedo();
                this.toolUndo.Enabled = source.CanUndo();

                this.menuDel.Enabled = !string.IsNullOrEmpty(editor.Text);
                this.menuSelAll.Enabled = this.menuDel.Enabled;

                ToolStripItem cMenu = this.browsermenu.Items[0];
                cMenu.Text = Properties.Resources.str_HTMLMode;
                cMenu.Image = Properties.Resources.img_HtmlMode;
                this.tsHtmlMode.ToolTipText = Properties.Resources.str_HTMLMode;
                this.tsHtmlMode.Image = Properties.Resources.img_HtmlMode;
            }
            this.menuCopy.Enabled = this.toolCopy.Enabled;
            this.menuCut.Enabled = this.toolCut.Enabled;
            this.menuPaste.Enabled = this.toolPaste.Enabled;
            this.menuRedo.Enabled = this.toolRedo.Enabled;
            this.menuUndo.Enabled = this.toolUndo.Enabled;
        }

        /// <summary>内容が変更されているかどうか</summary>
        public bool Modified
        {
            get
            {
                if (!this.HTMLMode)
                {
                    return this.editor.Modified;
                }
                return this.doc.queryCommandEnabled("undo");
            }
        }

        /// <summary>HTML の画像の src を value に取り出すパターン</summary>
        private const string ImageSrcPattern = "<\\s*?img.+?src=[\\\"\\s]*(?<value>.+?)[\\\"\\s>]";

        /// <summary>HTMLエディタの画像（仮想URL）への参照</summary>
        public Dictionary<string, byte[]> Images
        {
            set { this.ClearImages(); this.imagedata = value; }
            get
            {
                Dictionary<string, byte[]> reflist = new Dictionary<string, byte[]>();
                System.Text.RegularExpressions.Regex reg =
                    new System.Text.RegularExpressions.Regex(ImageSrcPattern,
                            System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                string key;
                foreach (System.Text.RegularExpressions.Match m
                    in reg.Matches(this.HtmlText))
                {
                    key = m.Groups["value"].Value;
                    if (this.imagedata.ContainsKey(key))
                    {
                        reflist[key] = this.imagedata[key];
                    }
                }
                return reflist;
            }
        }

        /// <summary>htmlエディタの文章をbrowserに出力する</summary>
        public string HtmlText
        {
            set
            {
                StringBuilder builder = new StringBuilder();

                builder.Append("<!DOCTYPE html>\n<html><head>");
                builder.Append("<meta http-equiv=\"X-UA-Compatible\" content=\"IE=");
                builder.Append(HTMLEditorControl.IEVersion);
                builder.Append("\">");
                builder.Append("<meta charset=\"utf-8\">");
                builder.Append("<meta http-equiv=\"expires\" content=\"0\">");
                builder.AppendFormat("<title>EvreMex Virtual Server [{0} {1}]</title>",DateTime.Now.ToShortDateString(),DateTime.Now.ToShortTimeString()); 
                builder.Append("<link rel=\"stylesheet\" type=\"text/css\" href=\"style.css\">");
                builder.Append("</head>\n<body>");
                builder.Append(value);
                builder.Append("</body></html>");

                this.html = builder.ToString();

                //  生成時はブラウザビューを使う場合がある
                if (this.browser != null)
                {
                    //  最初の表示の時だけ設定がうまくいかないので，Refreshメソッドで設定を反映して画面再描画を促す
                    //  何度も呼び出すと不正な操作なので，呼出を抑制するようにする
                    if (this.browser.Document != null)
                    {
                        this.browser.Refresh();
                    }
                    else
                    {
                        this.browser.BeginLoadCustomHtml();
                    }
                }
                else
                {
                    //  ブラウザが無いときは，ブラウザが求めるはずのカードの画像をここで読み込んでおく (書き込みで消えないように)
                    foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(value,
                        ImageSrcPattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                        this.browser_OnReadImage(m.Groups["value"].Value);
                }
                this.editor.Text = value;
                this.editor.ResetHistory();
            }
            get
            {
                if (this.HTMLMode)
                {
                    if (this.doc.body.innerHTML == null)
                    {
                        return string.Empty;
                    }
                    return this.doc.body.innerHTML;
                }
                return this.editor.Text;
            }
        }

        /// <summary>仮想URL</summary>
        public string VirtualURL
        {
            get
            {
                if (this.browser == null)
                {
                    return string.Empty;
                }
                return this.browser.TargetURL;
            }
        }

        /// <summary>
        /// 親コントロールにはめ込まずツールバー単独でコントロール列に載せる場合はこれを使います
        /// </summary>
        public ToolStrip ToolStrip
        {
            get { return this.tool; }
        }

        /// <summary>htmlファイルから参照しているCSSを取得する</summary>
        private string browser_OnReadCss()
        {
            return this.css;
        }

        /// <summary>エディタの内容を取得する</summary>
        private string browser_OnReadHtml()
        {
            return this.html;
        }

        public event EvreMex.Component.CustomBrowser.ReadFileHandler ReadFile
        {
            add { this.cf += value; }
            remove { this.cf -= value; }
        }

        /// <summary>ブラウザの要求に対して画像を返す</summary>
        private byte[] browser_OnReadImage(string path)
        {
            // ブラウザで表示するもの
            if (this.cssimages != null && this.cssimages.ContainsKey(path))
            {
                return this.cssimages[path];
            }

            if (!this.imagedata.ContainsKey(path) && this.cf != null)
            {
                this.imagedata[path] = this.cf(path);
            }

            return this.imagedata[path];
        }


        /// <summary>
        ///  ブラウザで参照するcssと画像を設定する
        /// </summary>
        public void SetCSSData(string csstext, Dictionary<string, byte[]> images)
        {
            if (csstext == null)
            {
                csstext = string.Empty;
            }
            else
            {
                this.css = csstext;
            }

            if (images != null)
            {
                this.cssimages = images;
            }
            else
            {
                this.cssimages = null;
            }
        }

        #endregion

        #region ブラウザの内容とエディタの内容を同期する

        /// <summary>仮想サーバの画像群を破棄する</summary>
        public void ClearImages()
        {
            this.imagedata.Clear();
        }

        /// <summary>HTMLファイルに属するデータはその名のデータベースにおかれるので，そのテーブル</summary>
        public Database.FirebirdTable Table
        {
            get { return table; }
            set { table = value; }
        }

        /// <summary>HTML文字列で内容を上書きする</summary>
        public void OverwriteHTMLString(string htmlstr)
        {
            //  開かれているビューに設定する
            if (this.HTMLMode)
            {
                mshtml.IHTMLDocument2 doc = (mshtml.IHTMLDocument2)this.browser.Document.DomDocument;
                doc.body.innerHTML = htmlstr;
            }
            else
            {
                this.editor.OverwriteText(htmlstr, false);

                this.UpdateMenu();
            }
            // 変更を通知
            this.ExecChangeEvent();
        }

        #endregion

        #region dragdrop

        /// <summary>webControlにデータがドラッグされた時に画像などを追加するためのdroparea表示を行う</summary>
        /// <param name="sender">発生源の同期オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OnDrop(object sender, EventArgs e)
        {
            mshtml.IHTMLEventObj obj = ((mshtml.IHTMLWindow2)this.browser.Document.Window.DomWindow).@event;
            mshtml.IHTMLEventObj2 obj2 = (mshtml.IHTMLEventObj2)obj;
            switch (obj.type)
            {
                case "dragstart":
                    this.dragging = true;
                    break;
                case "dragover":
                    if (!this.dragging)
                    {
                        this.droparea.Visible = true;
                    }
                    break;
                case "dragend":
                    this.dragging = false;
                    this.droparea.Visible = false;
                    break;
                case "dragleave":
                    this.dragging = false;
                    if (!this.droparea.Bounds.Contains(obj.clientX, obj.clientY))
                    {
                        this.droparea.Visible = false;
                    }
                    break;
                case "dragenter":
                    if (!this.dragging)
                    {
                        obj2.dataTransfer.dropEffect = "none";
                        obj.returnValue = false;
                        this.droparea.Visible = true;
                    }
                    break;
            }
        }

        /// <summary>wordなどからコピーするとドラッグドロップされるのでドラッグドロップを監視してドロップエリアの表示と削除を行う</summary>
        private bool dragging = false;

        #endregion

        #region イベント

        /// <summary>キャレットの位置を更新する</summary>
        private void UpdateCurrentPos()
        {
            if (this.browser.Focused && (this.doc.body.innerText != null))
            {
                mshtml.IHTMLTxtRange range = this.doc.selection.createRange() as mshtml.IHTMLTxtRange;
                if (range != null)
                {
                    range.moveStart("character", -this.doc.body.innerText.Length);
                    if (range.text == null)
                    {
                        this.lastselpos = 0;
                    }
                    else
                    {
                        this.lastselpos = range.text.Length;
                    }
                }
            }
        }

        /// <summary>選択されている文字の変化に応じた処理</summary>
        /// <param name="sender">発生源の同期オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OnSelectionChange(object sender, EventArgs e)
        {
            //  メッセージ付きダイアログが生成されるとIEのカーソルはうまく取得できなくなるので，前に検出したカーソルを設定しておく
            this.UpdateCurrentPos();
            this.UpdateMenu();
        }


        /// <summary>キーが押下されたとき</summary>
        /// <param name="sender">発生源の同期オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void OnKeyDown(object sender, EventArgs e)
        {
            //  メッセージ付きダイアログが生成されるとIEのカーソルはうまく取得できなくなるので，前に検出したカーソルを設定しておく
            this.UpdateCurrentPos();
            this.UpdateMenu();
            ExecChangeEvent();
        }

        /// <summary>編集時に生成するイベント</summary>
        public event EventHandler OnChangeText
        {
            add { this.cg += value; }
            remove { this.cg -= value; }
        }
        private EventHandler cg = null;

        /// <summary>変更通知を呼ぶ</summary>
        private void ExecChangeEvent()
        {
            if (this.cg != null)
            {
                this.cg(this, new EventArgs());
            }
        }

        /// <summary>ブラウザとエディタで使うコンテキストメニュー</summary>
        public System.Windows.Forms.ContextMenuStrip ContextMenuStrip
        {
            get { return browsermenu; }
        }

        #endregion

        #region キー処理

        /// <summary>キーボードを押したとき</summary>
        /// <param name="sender">発生源の同期オブジェクト</param>
        /// <param name="e">プレビュー イベントへの情報が入った引数</param>
        private void OnPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                if (this.HTMLMode)
                {
                    this.OnClickDelete(this, null);
                }
            }
            bool suc = true;
            switch (Shortcuts.ShortcutExecutor.GetShortcutType((Shortcut)e.KeyData))
            {
                case Shortcuts.ShortcutType.ChangeHtmlMode:
                    cmMode_Click(this, null);
                    break;
                case Shortcuts.ShortcutType.Undo:
                    this.OnClickUndo(this, null);
                    break;
                case Shortcuts.ShortcutType.Redo:
                    this.OnClickRedo(this, null);
                    break;
                case Shortcuts.ShortcutType.Cut:
                    this.OnClickCut(this, null);
                    break;
                case Shortcuts.ShortcutType.Copy:
                    this.OnClickCopy(this, null);
                    break;
                case Shortcuts.ShortcutType.Paste:
                    this.OnClickPaste(this, null);
                    break;
                case Shortcuts.ShortcutType.SelectAll:
                    this.OnClickSelectAll(this, null);
                    break;
                case Shortcuts.ShortcutType.Search:
                    this.OnClickSearch(this, null);
                    break;
                case Shortcuts.ShortcutType.Replace:
                    this.OnClickReplace(this, null);
                    break;
                case Shortcuts.ShortcutType.RemoveFormat:
                    this.OnClickRemoveFormat(this, null);
                    break;
                case Shortcuts.ShortcutType.Bold:
                    this.OnClickBold(this, null);
                    break;
                case Shortcuts.ShortcutType.Italic:
                    this.OnClickItalic(this, null);
                    break;
                case Shortcuts.ShortcutType.Underline:
                    this.OnClickUnderline(this, null);
                    break;
                case Shortcuts.ShortcutType.Strike:
                    this.OnClickStrike(this, null);
                    break;
                case Shortcuts.ShortcutType.Subscript:
                    this.OnClickSubscript(this, null);
                    break;
                case Shortcuts.ShortcutType.Superscript:
                    this.OnClickSuperscript(this, null);
                    break;
                case Shortcuts.ShortcutType.InsHorizon:
                    this.OnClickInsHorizon(this, null);
                    break;
                case Shortcuts.ShortcutType.JustifyLeft:
                    this.OnClickJustifyLeft(this, null);
                    break;
                case Shortcuts.ShortcutType.JustifyRight:
                    this.OnClickJustifyRight(this, null);
                    break;
                case Shortcuts.ShortcutType.JustifyCenter:
                    this.OnClickJustifyCenter(this, null);
                    break;
                case Shortcuts.ShortcutType.Outdent:
                    this.OnClickOutdent(this, null);
                    break;
                case Shortcuts.ShortcutType.Indent:
                    this.OnClickIndent(this, null);
                    break;
                case Shortcuts.ShortcutType.OrderedList:
                    this.OnClickOrderedList(this, null);
                    break;
                case Shortcuts.ShortcutType.UnorderedList:
                    this.OnClickUnorderedList(this, null);
                    break;
                default:
                    suc = false;
                    break;
            }

            if (suc)
            {
                this.UpdateMenu();
            }
        }
        #endregion

        #region htmlMode

        /// <summary>html編集モード</summary>
        public bool HTMLMode
        {
            get { return this.browser != null && this.browser.Visible; }
        }
        #endregion

        #region htmlComboBox

        /// <summary>ツールボタンに設定されたコマンドを実行する</summary>
        /// <param name="b">操作するボタン</param>
        private void ExecToolButton(ToolStripButton b)
        {
            if (b.Tag is string)
            {
                string cmd = b.Tag.ToString();
                this.ExecCommand(cmd);
                if (cmd != "copy")
                {
                    this.ExecChangeEvent();
                }
            }
        }

        #endregion

        #region html

        /// <summary>タグで囲う</summary>
        /// <param name="tag">html</param>
        /// <param name="attr">属性</param>
        private void InsertTag(string tag, string attr, bool close)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            builder.Append("<");
            builder.Append(tag);
            if (!string.IsNullOrEmpty(attr))
            {
                builder.Append(" ");
                builder.Append(attr);
            }
            builder.Append(">");
            builder.Append(this.editor.Selection.SelectedText);

            if (close)
            {
                builder.AppendFormat("</{0}>", tag);
            }

            this.editor.SafeSetSelectedText(builder.ToString());
        }

        /// <summary>タグで囲う</summary>
        /// <param name="tag">html</param>
        private void InsertTag(string tag, bool close)
        {
            this.InsertTag(tag, null, close);
        }

        /// <summary>タグで囲う</summary>
        /// <param name="tag">html</param>
        private void InsertTag(string tag)
        {
            this.InsertTag(tag, null, true);
        }

        /// <summary>コマンドを実行する</summary>
        /// <param name="cmd">HTMLコマンド</param>
        private void ExecCommand(string cmd)
        {
            if (this.browser.InvokeRequired)
            {
                this.browser.Invoke(new MethodInvoker(delegate()
                {
                    this.ExecCommand(cmd);
                }));
                return;
            }
            this.browser.Document.ExecCommand(cmd, false, null);
            this.UpdateMenu();
        }
        #endregion html

        #region コマンド

        /// <summary>アンドゥ</summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント引数</param>
        public void OnClickUndo(object sender, EventArgs e)
        {
            if (this.HTMLMode)
            {
                this.ExecToolButton(this.toolUndo);
            }
            else
            {
                this.editor.SafeUndo();
            }
        }

        /// <summary>リドゥ</summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント引数</param>
        public void OnClickRedo(object sender, EventArgs e)
        {
            if (this.HTMLMode)
            {
                this.ExecToolButton(this.toolRedo);
            }
            else
            {
                this.editor.SafeRedo();
            }
        }

        /// <summary>カット</summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント引数</param>
        public void OnClickCut(object sender, EventArgs e)
        {
            if (this.HTMLMode)
            {
                this.ExecToolButton(this.toolCut);
            }
            else
            {
                this.editor.SafeCut();
            }
        }

        /// <summary>コピー</summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント引数</param>
        public void OnClickCopy(object sender, EventArgs e)
        {
            if (this.HTMLMode)
            {
                this.ExecToolButton(this.toolCopy);
            }
            else
            {
                this.editor.Selection.Copy();
            }
        }

        /// <summary>クリップボードからhtmlデータを取り出す</summary>
        /// <param name="ms">Htmlを取得するためのストリーム</param>
        /// <param name="text">HTMLの内容</param>
        /// <param name="sourceurl">参照先</param>
        private void ConvertHtmlFormat(System.IO.MemoryStream ms, out string text, out string sourceurl)
        {
            // このように取得した場合バイト順序に従わない可能性があります
            text = System.Text.Encoding.UTF8.GetString(ms.ToArray());

            // ヘッダ
            int idx = text.IndexOf("<");
            string header = text.Substring(0, idx);
            text = text.Substring(idx);

            idx = header.IndexOf("SourceURL:", StringComparison.CurrentCultureIgnoreCase);
            if (idx == -1)
            {
                sourceurl = string.Empty;
            }
            else
            {
                idx += "SourceURL:".Length;
                int eol = header.IndexOf('\n', idx);
                if (eol == -1) eol = header.Length;
                sourceurl = header.Substring(idx, eol - idx).TrimEnd('\r');
            }

            // フラグメント
            idx = text.IndexOf("<!--StartFragment-->");
            if (idx != -1)
            {
                idx += "<!--StartFragment-->".Length;
                int end = text.IndexOf("<!--EndFragment-->", idx);
                if (end != -1)
                {
                    text = text.Substring(idx, end - idx);
                }
            }
            text = text.Trim('\r', '\n');
        }

        /// <summary>ペースト</summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント引数</param>
        public void OnClickPaste(object sender, EventArgs e)
        {
            string sourceurl = string.Empty;
            string html;

           // ドキュメントの挿入はハイパーリンクであれば取得するが
            // タグ内に画像が設定されているものはfileschemeで
            // 同一ドキュメントの画像ファイルに参照しているため挿入時に前後を付加すると
            // 同一ローカル環境でなければ経路が不明になる
            object nat = Clipboard.GetData("Html Format");
            if (nat == null)
            {
                html = Clipboard.GetText();
                if (string.IsNullOrEmpty(html)) return;
            }
            else
            {
                ConvertHtmlFormat((System.IO.MemoryStream)nat, out html, out sourceurl);
            }

            if (!ModifyImageInHTML(sourceurl, ref html))
            {
                if (this.HTMLMode)
                {
                    this.ExecToolButton(this.toolPaste);
                }
                else
                {
                    this.editor.SafePaste();
                }
                this.UpdateMenu();
                return;
            }
            SafeInsertHtml(html);
            this.UpdateMenu();

        }

        private void SafeInsertHtml(string s)
        {
            if (this.HTMLMode)
            {
                if (this.browser.InvokeRequired)
                {
                    this.browser.Invoke(new MethodInvoker(delegate()
                    {
                        SafeInsertHtml(s);
                    }));
                }
                else
                {
                    // Exploreのviewerの場合
                    mshtml.IHTMLTxtRange range = this.doc.selection.createRange() as mshtml.IHTMLTxtRange;
                    if (range.text == null)
                    {
                        //  入力した文字数分領域を移動する(コードビューから参照開始したとき0になるため)
                        range.moveStart("character", this.lastselpos);
                    }
                    range.pasteHTML(s);

                    // 各htmlから参照されているホストのURLがあれば，htmlから参照したいURLへ変換する．
                    ConvertRelateImagelinks();
                }
                this.ExecChangeEvent();
            }
            else
            {
                //  ちがうスレッドで実行する可能性も考慮
                if (this.editor.InvokeRequired)
                {
                    this.editor.Invoke(new MethodInvoker(delegate()
                    {
                        SafeInsertHtml(s);
                    }));
                    return;
                }

                // Other Editor
                this.editor.Selection.InsertString(s);
            }
        }

        /// <summary>取得したHTMLのイメージの埋め込みをハイパーリンクに変更する</summary>
        /// <param name="sourceurl"></param>
        /// <param name="html"></param>
        /// <returns></returns>
        private bool ModifyImageInHTML(string sourceurl, ref string html)
        {
            // 新しいdocumentが必要
            // JPEGの形式が正しくない例外はここで
            mshtml.HTMLDocument doc = new mshtml.HTMLDocument();

            mshtml.IHTMLDocument2 doc2 = doc as mshtml.IHTMLDocument2;
            doc2.write(new object[] { html });
            doc2.close();

            if (string.IsNullOrEmpty(sourceurl) || string.IsNullOrEmpty(doc2.body.innerHTML)) return false;
            {
                System.Uri current = new Uri(sourceurl);
                string org;

                // ハイパーリンクを設定しているドキュメントから参照しているドメインが変更される可能性があるので，
                // 同一ドメイン内で置き換える

                // ハイパーリンクだからといって負けない
                foreach (mshtml.IHTMLElement element in doc.links)
                {
                    mshtml.IHTMLAnchorElement ix = element as mshtml.IHTMLAnchorElement;
                    if (ix != null && ix.href != null)
                    {
                        org = ix.href;
                        // about: 付きのことがある
                        if (org.StartsWith("about:"))
                        {
                            org = org.Substring("about:".Length);
                        }
                        System.Uri hlink = new Uri(current, org);
                        ix.href = hlink.AbsoluteUri;
                    }
                }

                // 画像を埋め込みから参照に変える
                foreach (mshtml.IHTMLImgElement element in doc.images)
                {
                    string img_src = element.src;
                    if (img_src.StartsWith("about:"))
                    {
                        org = img_src.Substring("about:".Length);
                        System.Uri img_src_url = new Uri(current, org);
                        img_src = img_src_url.ToString();
                    }
                    else
                    {
                        org = img_src;
                    }

                    org = "images/" + System.IO.Path.GetFileName(org);

                    element.src = org;
                    System.Net.WebClient wc = new System.Net.WebClient();
                    wc.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.CacheIfAvailable);
                    try
                    {
                        // ここではバイトデータを入れておく
                        imagedata[org] = wc.DownloadData(img_src);
                    }
                    catch (Exception)
                    {
                        if (this.imagedata.ContainsKey(org))
                        {
                            this.imagedata.Remove(org);
                        }
                    }
                }
                // ファイルサイズ小さい html
                html = doc2.body.innerHTML;
                return true;
            }
        }

        private void ConvertRelateImagelinks()
        {
            // テンプレート情報は文字列が先行して読み込まれるため
            // 参照リンク情報がはじめ取得できない
            string vpath = this.browser.TargetURL;

            System.Uri current = new Uri(vpath);
            foreach (mshtml.IHTMLImgElement element in this.doc.images)
            {
                if (element.src.StartsWith(vpath))
                {
                    Uri img_src_url = current.MakeRelativeUri(new Uri(element.src));
                    element.src = img_src_url.ToString();
                }
            }
        }

        /// <summary>削除</summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント引数</param>
        public void OnClickDelete(object sender, EventArgs e)
        {
            if (this.HTMLMode)
            {
                this.ExecCommand("Delete");
            }
            else
            {
                this.editor.SafeDelete();
            }
        }

        /// <summary>すべて選択</summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント引数</param>
        public void OnClickSelectAll(object sender, EventArgs e)
        {
            if (this.HTMLMode)
            {
                this.ExecCommand("SelectAll");
            }
            else
            {
                this.editor.SafeSelectAll();
            }
        }


        /// <summary>書式の解除</summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント引数</param>
        public void OnClickRemoveFormat(object sender, EventArgs e)
        {
            if (this.HTMLMode)
            {
                this.ExecToolButton(this.toolReset);
            }
            else
            {
                //  必ず複数行を指定するので(Trim済であるため)タグを探すことはできない
                // 単純置換
                string org = this.editor.Selection.SelectedText;
                System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"<.*?>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                this.editor.SafeSetSelectedText(r.Replace(org, string.Empty));
            }
        }


        /// <summary>開始タグと終了タグを削除</summary>
        /// <param name="tag">半角大文字タグ</param>
        private void RemoveTag(string tag)
        {
            //  必ず複数行を指定するので(Trim済であるため)タグを探すことはできない
            // 単純置換
            string org = this.editor.Selection.SelectedText;

            System.Text.RegularExpressions.Regex reg =
                new System.Text.RegularExpressions.Regex(string.Format("<{0}>(?<value>.+?)</{0}>", tag),
                System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
            System.Text.StringBuilder builder = new StringBuilder();
            // タグの外の文字列はそのまま残す
            int last = 0;
            foreach (System.Text.RegularExpressions.Match m in reg.Matches(org))
            {
                builder.Append(org, last, m.Index - last);
                builder.Append(m.Groups["value"].Value);
                last = m.Index + m.Length;
            }
            builder.Append(org, last, org.Length - last);
            this.editor.SafeSetSelectedText(builder.ToString());
        }

        /// <summary>太字</summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント引数</param>
        public void OnClickBold(object sender, EventArgs e)
        {
            if (this.HTMLMode)
            {
                this.ExecToolButton(this.toolBold);
            }
            else
            {
                this.InsertTag("B");
            }
        }

        /// <summary>斜体</summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント引数</param>
        public void OnClickItalic(object sender, EventArgs e)
        {
            if (this.HTMLMode)
            {
                this.ExecToolButton(this.toolItalic);
            }
            else
            {
                this.InsertTag("I");
            }
        }

        /// <summary>下線</summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント引数</param>
        public void OnClickUnderline(object sender, EventArgs e)
        {
            if (this.HTMLMode)
            {
                this.ExecToolButton(this.toolUnderline);
            }
            else
            {
                this.InsertTag("U");
            }
        }

        /// <summary>取り消し線</summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント引数</param>
        public void OnClickStrike(object sender, EventArgs e)
        {
            if (this.HTMLMode)
            {
                this.ExecToolButton(this.toolStrike);
            }
            else
            {
                this.InsertTag("S");
            }
        }

        /// <summary>下付き</summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント引数</param>
        public void OnClickSubscript(object sender, EventArgs e)
        {
            if (this.HTMLMode)
            {
                this.ExecToolButton(this.toolSubScript);
            }
            else
            {
                this.InsertTag("SUB");
            }
        }

        /// <summary>上付き</summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント引数</param>
        public void OnClickSuperscript(object sender, EventArgs e)
        {
            if (this.HTMLMode)
            {
                this.ExecToolButton(this.toolSuperScript);
            }
            else
            {
                this.InsertTag("SUP");
            }
        }

        /// <summary>水平線挿入</summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント引数</param>
        public void OnClickInsHorizon(object sender, EventArgs e)
        {
            if (this.HTMLMode)
            {
                this.ExecToolButton(this.toolInsSeparator);
            }
            else
            {
                this.InsertTag("HR", false);
            }
        }

        /// <summary>左揃え</summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント引数</param>
        public void OnClickJustifyLeft(object sender, EventArgs e)
        {
            if (this.HTMLMode)
            {
                this.ExecToolButton(this.toolTextLeft);
            }
            else
            {
                this.InsertTag(DIV, string.Format(ALIGN, "LEFT"), true);
            }
        }

        /// <summary>右揃え</summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント引数</param>
        public void OnClickJustifyRight(object sender, EventArgs e)
        {
            if (this.HTMLMode)
            {
                this.ExecToolButton(this.toolTextRight);
            }
            else
            {
                this.InsertTag(DIV, string.Format(ALIGN, "RIGHT"), true);
            }
        }

        /// <summary>中央揃え</summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント引数</param>
        public void OnClickJustifyCenter(object sender, EventArgs e)
        {
            if (this.HTMLMode)
            {
                this.ExecToolButton(this.toolTextCenter);
            }
            else
            {
                this.InsertTag(DIV, string.Format(ALIGN, "CENTER"), true);
            }
        }

        /// <summary>字上げ</summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント引数</param>
        public void OnClickOutdent(object sender, EventArgs e)
        {
            if (this.HTMLMode)
            {
                this.ExecToolButton(this.toolOutdent);
            }
            else
            {
                this.RemoveTag("BLOCKQUOTE");
            }
        }

        /// <summary>字下げ</summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント引数</param>
        public void OnClickIndent(object sender, EventArgs e)
        {
            if (this.HTMLMode)
            {
                this.ExecToolButton(this.toolIndent);
            }
            else
            {
                this.InsertTag("BLOCKQUOTE");
            }
        }

        /// <summary>番号付リスト</summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント引数</param>
        public void OnClickOrderedList(object sender, EventArgs e)
        {
            if (this.HTMLMode)
            {
                this.ExecToolButton(this.toolOrderedList);
            }
            else
            {
                // 選択した文字を LI で囲み、それを OL で囲む
                this.InsertTag("LI");
                this.InsertTag("OL");
            }
        }

        /// <summary>番号なしリスト</summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント引数</param>
        public void OnClickUnorderedList(object sender, EventArgs e)
        {
            if (this.HTMLMode)
            {
                this.ExecToolButton(this.toolUnorderedList);
            }
            else
            {
                // 選択した文字を LI で囲み、それを UL で囲む
                this.InsertTag("LI");
                this.InsertTag("UL");
            }
        }

        #region HTMLEditorDialog

        /// <summary>検索パネル</summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント引数</param>
        public void OnClickSearch(object sender, EventArgs e)
        {
            if (this.findform == null || this.findform.IsDisposed)
            {
                this.findform = new EvreMex.DBForm.HTMLEditorDialog.FindForm();
                this.findform.OnFindNext += new EvreMex.DBForm.HTMLEditorDialog.FindForm.FindNextEvent(OnFindNext);
                this.findform.Disposed += new EventHandler(OnChildFormDisposed);
                this.findform.Show(this.ParentForm);
            }
        }

        /// <summary>置換パネル</summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント引数</param>
        public void OnClickReplace(object sender, EventArgs e)
        {
            if (this.repform == null || this.repform.IsDisposed)
            {
                this.repform = new EvreMex.DBForm.HTMLEditorDialog.ReplaceForm();
                this.repform.OnFindNext += new EvreMex.DBForm.HTMLEditorDialog.ReplaceForm.FindNextEvent(OnFindNext);
                this.repform.OnReplace += new EvreMex.DBForm.HTMLEditorDialog.ReplaceForm.ReplaceAndNext(OnReplace);
                this.repform.OnReplaceAll += new EvreMex.DBForm.HTMLEditorDialog.ReplaceForm.ReplaceAll(OnReplaceAll);
                this.repform.Disposed += new EventHandler(OnChildFormDisposed);
                this.repform.Show(this.ParentForm);
            }
        }

        /// <summary>検索オプションを作成する</summary>
        /// <param name="state">検索状態</param>
        /// <returns>検索内容</returns>
        private QWhale.Editor.TextSource.SearchOptions CreateSerchOption(EvreMex.DBForm.HTMLEditorDialog.FindState state)
        {
            QWhale.Editor.TextSource.SearchOptions ret =
                QWhale.Editor.TextSource.SearchOptions.WrapSearch;
            if (state.b_case)
            {
                ret |= QWhale.Editor.TextSource.SearchOptions.CaseSensitive;
            }
            if (!state.b_down)
            {
                ret |= QWhale.Editor.TextSource.SearchOptions.SearchBack;
            }
            if (state.b_word)
            {
                ret |= QWhale.Editor.TextSource.SearchOptions.WordSearch;
            }
            return ret;
        }

        /// <summary>検索語句を検索する</summary>
        /// <param name="state">検索内容</param>
        private bool OnFindNext(EvreMex.DBForm.HTMLEditorDialog.FindState state)
        {
            bool suc = false;
            if (this.HTMLMode)
            {
                mshtml.IHTMLTxtRange range;
                suc = this.BrowserFind(true, state, out range);
            }
            else
            {
                suc = this.editor.Find(state.findtext, this.CreateSerchOption(state));
            }
            if (!suc)
            {
                System.Media.SystemSounds.Beep.Play();
            }
            return suc;
        }

        /// <summary>検索語句を置換し，続けて置換する</summary>
        /// <param name="state">検索内容</param>
        private bool OnReplace(EvreMex.DBForm.HTMLEditorDialog.FindState state)
        {
            bool suc = false;
            if (this.HTMLMode)
            {
                mshtml.IHTMLTxtRange range;
                suc = this.BrowserFind(false, state, out range);
                if (suc)
                {
                    range.pasteHTML(state.reptext);
                    this.BrowserFind(false, state, out range);

                    // 値に変更があった
                    this.ExecChangeEvent();
                }
            }
            else
            {
                suc = this.editor.Replace(state.findtext, state.reptext, this.CreateSerchOption(state));
            }
            if (!suc)
            {
                System.Media.SystemSounds.Beep.Play();
            }
            return suc;
        }


        /// <summary>検索語句をすべて置換する</summary>
        /// <param name="state">検索内容</param>
        private bool OnReplaceAll(EvreMex.DBForm.HTMLEditorDialog.FindState state)
        {
            bool suc = false;
            if (this.HTMLMode)
            {
                mshtml.IHTMLTxtRange range;
                if (this.doc.selection != null)
                {
                    range = (mshtml.IHTMLTxtRange)this.doc.selection.createRange();
                    range.moveToPoint(0, 0);
                    range.select();
                }

                suc = this.BrowserFind(false, state, out range);
                if (suc)
                {
                    while (suc)
                    {
                        range.pasteHTML(state.reptext);
                        suc = this.BrowserFind(false, state, out range);
                    }

                    suc = true;

                    // 値に変更があった
                    this.ExecChangeEvent();
                }
                else
                {
                    System.Media.SystemSounds.Beep.Play();
                }
            }
            else
            {
                int count;
                suc = this.editor.ReplaceAll(state.findtext, state.reptext, this.CreateSerchOption(state), out count);
                if (!suc)
                {
                    System.Media.SystemSounds.Beep.Play();
                }
            }
            return suc;
        }
        #endregion HTMLEditorDialog

        /// <summary>ブラウザに対して検索する</summary>
        /// <param name="moverange">現在位置に存在していたら、探査開始位置をずらしてから検索</param>
        /// <param name="state">検索内容</param>
        /// <param name="range">見つけられた場合は，そこまで移動する</param>
        private bool BrowserFind(bool moverange, EvreMex.DBForm.HTMLEditorDialog.FindState state, out mshtml.IHTMLTxtRange range)
        {
            range = null;
            mshtml.IHTMLBodyElement body = (mshtml.IHTMLBodyElement)this.doc.body;
            if (body == null || this.doc.selection == null) return false;

            range = (mshtml.IHTMLTxtRange)this.doc.selection.createRange();

            //  最後に選択された領域の先頭における
            //  検索は飛ばしてしまうため

            if (moverange && range.text != null) // 未選択時のNullReferecenceWarningを防ぐ
            {
                if (state.b_down)
                {
                    range.moveStart("character", 1);
                }
                else
                {
                    //  始点を１つ進めると現在の選択領域は不正なので
                    range.moveEnd("character", -1);
                }
            }

            int flagByte = 0;

            // 大文字と小文字を区別する
            if (state.b_case)
            {
                flagByte |= 4;
            }

            // 単語単位で探す
            if (state.b_word)
            {
                flagByte |= 2;
            }

            bool result = range.findText(state.findtext, state.b_down ? 999999 : -999999, flagByte);
            if (result)
            {
                //  最後に整形済の領域を選択する処理でIEで上手く処理できなくなるので，ここで選択領域と表示領域を一致させる
                range.select();
                range.scrollIntoView(!state.b_down);      // 下方向に検索 ならばtrue
            }
            return result;
        }

        #region 選択

        public void Select(int s, int len)
        {
            if (this.HTMLMode)
            {
                if (this.doc == null || this.doc.selection == null) return;
                mshtml.IHTMLTxtRange range = (mshtml.IHTMLTxtRange)this.doc.selection.createRange();
                range.moveStart("character", s);
                range.moveEnd("character", s + len);
                range.select();
            }
            else
            {
                this.editor.Selection.SelectionStart = s;
                this.editor.Selection.SelectionLength = len;
            }

        }

        /// <summary>選択されている文字列</summary>
        public string SelectedText
        {
            get
            {
                if (this.HTMLMode)
                {
                    if (this.doc == null || this.doc.selection == null) return string.Empty;
                    mshtml.IHTMLTxtRange range = (mshtml.IHTMLTxtRange)this.doc.selection.createRange();
                    return range.htmlText;
                }

                return this.editor.Selection.SelectedText;
            }
        }

        /// <summary>選択された文字列のみを置換する</summary>
        /// <param name="s"></param>
        public void SetSafeSelectedText(string s)
        {
            if (this.HTMLMode)
            {
                if (this.browser.InvokeRequired)
                {
                    this.browser.Invoke(new MethodInvoker(delegate()
                    {
                        SetSafeSelectedText(s);
                    }));
                    return;
                }

                if (this.doc == null || this.doc.selection == null) return;
                mshtml.IHTMLTxtRange range = (mshtml.IHTMLTxtRange)this.doc.selection.createRange();
                range.pasteHTML(s);
            }
            else
            {
                if (this.editor.InvokeRequired)
                {
                    this.editor.Invoke(new MethodInvoker(delegate()
                    {
                        SetSafeSelectedText(s);
                    }));
                    return;
                }

                this.editor.Selection.SelectedText = s;
            }
        }
        #endregion

        /// <summary>FindForm, ReplaceFormの破棄</summary>
        private void OnChildFormDisposed(object sender, EventArgs e)
        {
            if (sender == this.findform)
            {
                this.findform = null;
            }
            else if (sender == this.repform)
            {
                this.repform = null;
            }
        }


        #region HRef

        /// <summary>画像</summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント引数</param>
        public void OnClickInsImage(object sender, EventArgs e)
        {
            HTMLEditorDialog.ImageForm imageform = new EvreMex.DBForm.HTMLEditorDialog.ImageForm(this.table);
            if (imageform.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(imageform.TagData))
            {
                // ローカルファイルを指定されたとき
                if (!imageform.LinkImg)
                {
                    string cname = imageform.UploadLocation;
                    // 他からのリンクはない
                    try
                    {
                        this.imagedata[cname] = System.IO.File.ReadAllBytes(imageform.FilePath);
                    }
                    catch (System.IO.IOException)
                    {
                        if (this.imagedata.ContainsKey(cname))
                        {
                            this.imagedata.Remove(cname);
                        }
                    }
                }

                if (this.HTMLMode)
                {
                    mshtml.IHTMLTxtRange range = (mshtml.IHTMLTxtRange)this.doc.selection.createRange();
                    //  現在の画像の置き方では相対パスを指定してもうまくいかない
                    range.pasteHTML(imageform.TagData);

                    // 各htmlから参照されているホストのURLがあれば，htmlから参照したいURLへ変換する．
                    ConvertRelateImagelinks();
                }
                else
                {
                    this.editor.Selection.InsertString(imageform.TagData);
                }

                //  画像の更新
                this.ExecChangeEvent();
            }
            this.UpdateMenu();
        }

        /// <summary>リンク</summary>
        /// <param name="sender">発信元</param>
        /// <param name="e">イベント引数</param>
        public void OnClickInsLink(object sender, EventArgs e)
        {
            HTMLEditorDialog.LinkDialog form = new EvreMex.DBForm.HTMLEditorDialog.LinkDialog();
            form.ShowDialog(this.browser);
            if (!string.IsNullOrEmpty(form.Url))
            {
                if (this.HTMLMode)
                {
                    this.browser.Document.ExecCommand("CreateLink", false, form.Url);
                }
                else
                {
                    this.InsertTag("A", string.Format("HREF=\"{0}\"", form.Url), true);
                }
                this.UpdateMenu();
                //  変更を通知
                this.ExecChangeEvent();
            }
        }
        #endregion

        #endregion

    }
}
