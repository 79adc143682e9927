/*
 * Design surface for a card form, built on a PartsList that holds the parts and their undo
 * history. Canvas mouse handlers turn drags into moves, resizes, rubber-band selection or new
 * parts, and toolbar buttons and shortcut keys go through Execute. Each change is bracketed by
 * CancelModify, BeginModify with the affected parts, and EndModify. ArmModify re-arms that bracket
 * after every step, so property-grid edits also become undo steps. One parts panel and one
 * property panel are shared by all editors and follow the active one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;

using EvreMex.Database;
using EvreMex.DBForm;
using EvreMex.Plugin;
using EvreMex.PartsState;
using EvreMex.Shortcuts;
using EvreMex.Tool;

using Res = EvreMex.FormEditor.Properties.Resources;
using MainRes = EvreMex.Properties.Resources;
using PlgRes = EvreMex.Plugin.Properties.Resources;

namespace EvreMex.FormEditor
{
	/// <summary>
	/// フォーム エディタ (カード型フォームのデザイン画面)。
	/// 部品一覧 (PartsListPanel) と プロパティ (PartsPropPanel) はメイン ウィンドウのドックに一つずつ置き、
	/// アクティブなエディタが使います
	/// </summary>
	public class EditorForm : Form, IVVForm
	{
		/// <summary>編集中の部品のリスト</summary>
		public PartsList partslist;

		/// <summary>最後に保存したファイルのパス (部品のファイル パスを相対にする基準)</summary>
		public string LastSavePath { get; set; }

		#region 共有パネル
		/// <summary>部品一覧 (すべてのエディタで共有)</summary>
		private static PartsListPanel toolbox = null;
		/// <summary>プロパティ パネル (すべてのエディタで共有)</summary>
		private static PartsPropPanel proppanel = null;
		/// <summary>パネルがいま扱っているエディタ</summary>
		private static EditorForm activeeditor = null;
		/// <summary>メイン ウィンドウのMDI切り替えを受けているか</summary>
		private static bool hooked = false;
		#endregion

		/// <summary>新しいフォームの大きさ</summary>
		private static readonly Size DefaultFormSize = new Size(400, 300);
		/// <summary>ルーラーの幅 (フォームの周りの余白)</summary>
		private const int RULER = 20;

		private PanelEx canvas;
		private ToolStrip tool;
		private ToolStrip subtool;
		private StatusStrip status;
		private ToolStripStatusLabel lblPos;
		/// <summary>
		/// tsUndo and tsRedo follow CanUndo and CanRedo; tsGrid and tsRuler show the toggle states.
		/// </summary>
		private ToolStripButton tsUndo, tsRedo, tsGrid, tsRuler;
		private bool showgrid = true;
		private bool showruler = true;
		/// <summary>
		/// Set only by OnDataModify; OnClosing asks to save while it is true.
		/// </summary>
		private bool modified = false;

		/// <summary>背景画像のキャッシュ</summary>
		private string bgpath = null;
		/// <summary>
		/// bgpath is the resolved path bgimage was loaded from; LoadBackground reloads only when
		/// that path changes.
		/// </summary>
		private Image bgimage = null;

		#region マウス操作
		/// <summary>
		/// Move and Size act on parts, Rubber selects by area, Create draws a new part and FormSize
		/// resizes the form from its right or bottom edge.
		/// </summary>
		private enum DragMode { None, Move, Size, Rubber, Create, FormSize }
		private DragMode drag = DragMode.None;
		/// <summary>
		/// dragstart and dragnow are in form coordinates, as returned by ToForm.
		/// </summary>
		private Point dragstart;
		private Point dragnow;
		/// <summary>
		/// naviindex is the handle dragged in Size mode; formnavi holds the form edges dragged in
		/// FormSize mode.
		/// </summary>
		private int naviindex;
		private NaviPosition formnavi;
		private PartsBase dragparts;
		/// <summary>
		/// Tab the new part goes into when Create starts on a tab grid; otherwise null.
		/// </summary>
		private TabParts createtab;
		/// <summary>
		/// Rectangles of the dragged parts at mouse down. Moves add the total offset to these, not
		/// to the current rectangles, so offsets never accumulate.
		/// </summary>
		private Dictionary<PartsBase, Rectangle> dragorg = new Dictionary<PartsBase, Rectangle>();
		#endregion

		/// <summary>
		/// 新しいフォームをデザインします
		/// </summary>
		public EditorForm()
		{
			FormParts form = new FormParts();
			// A new design starts with only a form part of 400x300 and no file path.
			form.partsrect = new Rectangle(Point.Empty, DefaultFormSize);
			Init(new PartsList(form), null);
		}

		/// <summary>
		/// 保存したデザイン (.vvtmp) を開きます
		/// </summary>
		private EditorForm(PartsList list, string path)
		{
			Init(list, path);
		}

		/// <summary>
		/// .vvtmp を開きます。読めなかったときはメッセージを出してnull
		/// </summary>
		public static EditorForm Open(string path, IWin32Window owner)
		{
			PartsList list = PartsList.Load(path, owner);
			if (list == null) return null;
			return new EditorForm(list, path);
		}

		private void Init(PartsList list, string path)
		{
			this.partslist = list;
			this.LastSavePath = path;

			SuspendLayout();
			canvas = new PanelEx();
			canvas.Dock = DockStyle.Fill;
			canvas.AllowDrop = true;
			canvas.Paint += OnCanvasPaint;
			canvas.MouseDown += OnCanvasMouseDown;
			canvas.MouseMove += OnCanvasMouseMove;
			canvas.MouseUp += OnCanvasMouseUp;
			canvas.DragEnter += OnCanvasDragEnter;
			// DragOver uses the same handler, so the effect is checked again while the pointer
			// moves.
			canvas.DragOver += OnCanvasDragEnter;
			canvas.DragDrop += OnCanvasDragDrop;
			// Repainting on resize keeps the rulers, which span the visible area, up to date.
			canvas.Resize += (s, e) => canvas.Invalidate();
			Controls.Add(canvas);

			CreateToolStrip();
			status = new StatusStrip();
			lblPos = new ToolStripStatusLabel();
			status.Items.Add(lblPos);

			Icon = Icon.FromHandle(MainRes.img_FormEditor.GetHicon());
			ClientSize = new Size(640, 480);
			ResumeLayout(false);

			// 開いた (作った) ときの状態を変更なしとします
			partslist.ResetModify();
			// OnDataModify keeps the title, the undo buttons and the scroll area in step with the
			// list.
			partslist.OnDataModify += OnDataModify;
			// The parts combo is rebuilt whenever parts are added or removed.
			partslist.OnAppendParts += p => RefreshPartsCombo();
			partslist.OnRemoveParts += p => RefreshPartsCombo();
			UpdateCanvasSize();
			UpdateTitle();
		}

		#region ツールストリップ
		private ToolStripButton AddButton(ToolStrip strip, string text, Image image, EventHandler click)
		{
			ToolStripButton b = new ToolStripButton(text, image, click);
			// Buttons with an image show only the image; the text remains as the tooltip.
			b.DisplayStyle = image == null ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.Image;
			b.ToolTipText = text;
			strip.Items.Add(b);
			return b;
		}

		/// <summary>
		/// メインのツールストリップ (編集、スクリプト、発行) と サブのツールストリップ (配置のコマンド)
		/// </summary>
		private void CreateToolStrip()
		{
			tool = new ToolStrip();
			tsUndo = AddButton(tool, PlgRes.str_Undo, PlgRes.img_Undo, (s, e) => Execute(ShortcutType.Undo));
			tsRedo = AddButton(tool, PlgRes.str_Redo, PlgRes.img_Redo, (s, e) => Execute(ShortcutType.Redo));
			AddButton(tool, PlgRes.str_Delete, PlgRes.img_Delete, (s, e) => Execute(ShortcutType.Delete));
			tool.Items.Add(new ToolStripSeparator());
			AddButton(tool, Res.str_Script, PlgRes.ico_script.ToBitmap(), (s, e) => OpenScript());
			AddButton(tool, Res.str_Publish_Publish, Res.Publish, (s, e) => OnClickPublish());

			subtool = new ToolStrip();
			AddButton(subtool, MainRes.str_sc_JustifyLeft, Res.AlignLeft, (s, e) => Execute(ShortcutType.JustifyLeft));
			AddButton(subtool, MainRes.str_sc_JustifyCenter, Res.AlignCenter, (s, e) => Execute(ShortcutType.JustifyCenter));
			AddButton(subtool, MainRes.str_sc_JustifyRight, Res.AlignRight, (s, e) => Execute(ShortcutType.JustifyRight));
			AddButton(subtool, MainRes.str_sc_JustifyTop, Res.AlignTop, (s, e) => Execute(ShortcutType.JustifyTop));
			AddButton(subtool, MainRes.str_sc_JustifyMiddle, Res.AlignVCenter, (s, e) => Execute(ShortcutType.JustifyMiddle));
			AddButton(subtool, MainRes.str_sc_JustifyBottom, Res.AlignBottom, (s, e) => Execute(ShortcutType.JustifyBottom));
			subtool.Items.Add(new ToolStripSeparator());
			AddButton(subtool, MainRes.str_sc_JustifyWidth, Res.SizeWidth, (s, e) => Execute(ShortcutType.JustifyWidth));
			AddButton(subtool, MainRes.str_sc_JustifyHeight, Res.SizeHeight, (s, e) => Execute(ShortcutType.JustifyHeight));
			AddButton(subtool, MainRes.str_sc_JustifySize, Res.SizeBoth, (s, e) => Execute(ShortcutType.JustifySize));
			subtool.Items.Add(new ToolStripSeparator());
			tsGrid = AddButton(subtool, MainRes.str_sc_ShowGrid, Res.Grid, (s, e) => Execute(ShortcutType.ShowGrid));
			tsRuler = AddButton(subtool, MainRes.str_sc_ShowRuler, Res.Ruler, (s, e) => Execute(ShortcutType.ShowRuler));
			AddButton(subtool, MainRes.str_sc_AdjustGrid, Res.AdjustGrid, (s, e) => Execute(ShortcutType.AdjustGrid));
			tsGrid.Checked = showgrid;
			tsRuler.Checked = showruler;
			// Undo and redo start in the state of the loaded list.
			UpdateUndoButtons();
		}

		private void UpdateUndoButtons()
		{
			tsUndo.Enabled = partslist.CanUndo;
			tsRedo.Enabled = partslist.CanRedo;
		}
		#endregion

		#region IVVForm
		public ToolStrip MainToolStrip
		{
			get { return tool; }
		}

		public ToolStrip SubToolStrip
		{
			get { return subtool; }
		}

		public StatusStrip StatusStrip
		{
			get { return status; }
		}

		public TreeNode ProjectNode
		{
			get { return this.Tag as TreeNode; }
		}

		public EnableType EnableMenus
		{
			get { return EnableType.SAVE | EnableType.UNDO; }
		}

		/// <summary>
		/// [File]-[Save] デザインを .vvtmp に保存します
		/// </summary>
		public void OnClickSave(bool saveas)
		{
			string path = LastSavePath;
			// Save As, or a design never saved, asks for a path; cancelling returns before
			// anything is saved.
			if (saveas || string.IsNullOrEmpty(path))
			{
				using (SaveFileDialog dlg = new SaveFileDialog())
				{
					dlg.Filter = PlgRes.str_TPartsFilter + "|" + PlgRes.str_AllFilesFilter;
					dlg.DefaultExt = FileUtility.EXT_VVTMP;
					dlg.OverwritePrompt = true;
					if (!string.IsNullOrEmpty(path)) dlg.FileName = path;
					if (dlg.ShowDialog(this) != DialogResult.OK) return;
					path = dlg.FileName;
				}
			}
			// A pending record is dropped before saving. After a successful save the list is
			// marked unchanged, and ArmModify starts a fresh record either way.
			partslist.CancelModify();
			if (partslist.Save(path, this))
			{
				LastSavePath = path;
				partslist.ResetModify();
			}
			ArmModify();
		}

		/// <summary>
		/// [File]-[Print] ページを設定して、デザインしたフォームを印刷します
		/// </summary>
		public void OnClickPrint()
		{
			using (PrintDocument doc = new PrintDocument())
			using (PageSetupDialog setup = new PageSetupDialog())
			{
				doc.DocumentName = Text;
				setup.Document = doc;
				// Cancelling either the page setup or the print dialog prints nothing.
				if (setup.ShowDialog(this) != DialogResult.OK) return;
				using (PrintDialog pd = new PrintDialog())
				{
					pd.Document = doc;
					pd.UseEXDialog = true;
					if (pd.ShowDialog(this) != DialogResult.OK) return;
				}
				// The page handler is attached only after both dialogs are accepted, and it always
				// prints a single page.
				doc.PrintPage += OnPrintPage;
				doc.Print();
			}
		}

		/// <summary>
		/// フォームを余白の内側に収まるように縮小して描画します
		/// </summary>
		private void OnPrintPage(object sender, PrintPageEventArgs e)
		{
			Rectangle fr = partslist.FormParts.partsrect;
			Rectangle mb = e.MarginBounds;
			// The scale can shrink the form but never enlarge it. For example, an 800x600 form on
			// 650x900 margins gives min(1, 0.8125, 1.5) = 0.8125.
			float scale = Math.Min(1.0f, Math.Min((float)mb.Width / fr.Width, (float)mb.Height / fr.Height));
			e.Graphics.TranslateTransform(mb.Left, mb.Top);
			e.Graphics.ScaleTransform(scale, scale);
			// Passing false leaves out the grid, which is drawn only on the design canvas.
			DrawForm(e.Graphics, false);
			e.HasMorePages = false;
		}
		#endregion

		#region 共有パネルの表示
		/// <summary>
		/// メイン ウィンドウの左右のドック
		/// </summary>
		private static VVDockPanel FindDock(Form main, bool left)
		{
			foreach (Control c in main.Controls)
			{
				VVDockPanel dock = c as VVDockPanel;
				// Returns the first docked VVDockPanel whose LeftDock matches, or null if the main
				// window has none.
				if (dock != null && dock.LeftDock == left) return dock;
			}
			return null;
		}

		private static void OnMdiChildActivate(object sender, EventArgs e)
		{
			Form main = (Form)sender;
			EditorForm ef = main.ActiveMdiChild as EditorForm;
			// Activating another kind of child window, or none, takes the panels away.
			if (ef != null && !ef.IsDisposed) ef.AttachPanels();
			else DetachPanels(main);
		}

		/// <summary>
		/// 部品一覧とプロパティをドックに置き、このエディタにつなぎます
		/// </summary>
		private void AttachPanels()
		{
			Form main = MdiParent;
			if (main == null) return;
			// The shared panels are created once, by the first editor attached, and their handlers
			// forward to whichever editor is active when the event fires.
			if (toolbox == null)
			{
				toolbox = new PartsListPanel();
				proppanel = new PartsPropPanel();
				proppanel.property.PropertyValueChanged += (s, e) => { if (activeeditor != null) activeeditor.OnPropertyValueChanged(e); };
				proppanel.cbox.DrawItem += OnComboDrawItem;
				proppanel.cbox.SelectionChangeCommitted += (s, e) => { if (activeeditor != null) activeeditor.OnComboSelect(); };
			}
			VVDockPanel left = FindDock(main, true);
			VVDockPanel right = FindDock(main, false);
			// A null Parent means the panel is not docked yet, so each panel is added only once.
			if (left != null && toolbox.Parent == null) left.AppendSubPanel(toolbox, MainRes.str_Parts, Res.Parts);
			if (right != null && proppanel.Parent == null) right.AppendSubPanel(proppanel, MainRes.str_sc_Property, PlgRes.img_Property);
			if (activeeditor != this)
			{
				// The previous editor's pending record is dropped before switching, so it does not
				// carry over.
				if (activeeditor != null) activeeditor.partslist.CancelModify();
				activeeditor = this;
				RefreshPartsCombo();
				UpdatePropertyGrid();
			}
		}

		/// <summary>
		/// エディタがアクティブでなくなったら、パネルをドックから外します
		/// </summary>
		private static void DetachPanels(Form main)
		{
			if (activeeditor != null) activeeditor.partslist.CancelModify();
			activeeditor = null;
			// Nothing exists to detach if no editor was ever attached.
			if (toolbox == null) return;
			proppanel.property.SelectedObject = null;
			proppanel.cbox.Items.Clear();
			VVDockPanel left = FindDock(main, true);
			VVDockPanel right = FindDock(main, false);
			// Each panel is removed only while it is still in that dock.
			if (left != null && toolbox.Parent == left) left.RemoveSubPanel(typeof(PartsListPanel));
			if (right != null && proppanel.Parent == right) right.RemoveSubPanel(typeof(PartsPropPanel));
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The MdiChildActivate handler is static and added once for all editors, by the first
			// one that loads with an MDI parent.
			if (!hooked && MdiParent != null)
			{
				MdiParent.MdiChildActivate += OnMdiChildActivate;
				hooked = true;
			}
		}

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			AttachPanels();
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			if (modified)
			{
				// Activate first, so the question appears over this editor.
				Activate();
				DialogResult res = MessageBox.Show(this, Res.str_ConfirmSave, PlgRes.str_Confirm,
					MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				if (res == DialogResult.Yes)
				{
					// If modified is still true after OnClickSave, because the dialog was
					// cancelled or saving failed, the close is stopped.
					OnClickSave(false);
					// 保存を取りやめたときは閉じません
					if (modified) e.Cancel = true;
				}
				else if (res == DialogResult.Cancel)
				{
					// Answering No closes without saving.
					e.Cancel = true;
				}
			}
			base.OnClosing(e);
		}

		protected override void OnClosed(EventArgs e)
		{
			// MdiParent is read before base.OnClosed runs, and that value is used for the rest of
			// this method.
			Form main = MdiParent;
			base.OnClosed(e);
			// Panels are detached only if this editor was the one using them.
			if (activeeditor == this && main != null)
			{
				DetachPanels(main);
			}
			// True when this editor is the only child left in MdiChildren.
			if (main != null && Array.FindAll(main.MdiChildren, f => f != this).Length == 0)
			{
				// 最後の子ウィンドウを閉じたときはツールストリップを外します
				FormUtility.MainToolStrip = null;
				FormUtility.SubToolStrip = null;
				FormUtility.StatusStrip = null;
			}
			TreeNodeEx node = this.Tag as TreeNodeEx;
			// A node with no TreeView has already been taken out of the tree.
			if (node != null && node.TreeView != null)
			{
				// スクリプト エディタなどの子ノードにも閉じるよう知らせます
				node.RemoveNodeWithChild();
			}
		}
		#endregion

		#region プロパティ パネル
		/// <summary>
		/// プロパティの変更の前の状態を記録しておきます (次の変更の取り消しのため)
		/// </summary>
		private void ArmModify()
		{
			partslist.CancelModify();
			// BeginModify records GridTargets, which is the selection or, when nothing is
			// selected, the form.
			partslist.BeginModify(GridTargets());
			// The name is kept so a rejected rename can be reverted and a valid one reported with
			// its old name.
			armedname = partslist.OnlySelectedParts != null ? partslist.OnlySelectedParts.Name : null;
		}

		/// <summary>記録したときの部品の名前 (名前を変えたときに戻すため)</summary>
		private string armedname = null;

		/// <summary>
		/// プロパティ グリッドが扱う部品 (選択がなければフォーム)
		/// </summary>
		private List<PartsBase> GridTargets()
		{
			List<PartsBase> list = new List<PartsBase>(partslist.SelectionList);
			if (list.Count == 0) list.Add(partslist.FormParts);
			return list;
		}

		/// <summary>
		/// 選択中の部品をプロパティ グリッドに出します
		/// </summary>
		private void UpdatePropertyGrid()
		{
			FormParts form = partslist.FormParts;
			// Removing before adding keeps exactly one subscription, however often this runs.
			form.GetPartsListEvent -= OnGetPartsList;
			form.GetPartsListEvent += OnGetPartsList;
			if (activeeditor == this && proppanel != null)
			{
				List<PartsBase> targets = GridTargets();
				proppanel.property.SelectedObjects = targets.ToArray();
				// The combo shows a part only for a single target; selecting several clears it.
				proppanel.cbox.SelectedItem = targets.Count == 1 ? targets[0] : null;
			}
			ArmModify();
			UpdateStatus();
			canvas.Invalidate();
		}

		/// <summary>
		/// フォームの属性に使える部品の名前
		/// </summary>
		private ICollection OnGetPartsList(PartsType[] targets)
		{
			List<string> names = new List<string>();
			// The leading empty entry lets an attribute name no part; null targets accepts every
			// part type.
			names.Add(string.Empty);
			foreach (PartsBase p in AllParts())
			{
				if (targets == null || Array.IndexOf(targets, p.Type) >= 0) names.Add(p.Name);
			}
			return names;
		}

		/// <summary>
		/// フォームとタブの中を含むすべての部品
		/// </summary>
		private List<PartsBase> AllParts()
		{
			List<PartsBase> list = new List<PartsBase>();
			foreach (PartsBase p in partslist)
			{
				// The form itself is excluded; parts inside tab pages are added through AddParts.
				if (p.Type == PartsType.Form) continue;
				AddParts(list, p);
			}
			return list;
		}

		private static void AddParts(List<PartsBase> list, PartsBase p)
		{
			list.Add(p);
			TabParts tab = p as TabParts;
			if (tab == null) return;
			// Recursion walks tabs inside tabs to any depth.
			foreach (List<PartsBase> page in tab.Children)
				foreach (PartsBase c in page) AddParts(list, c);
		}

		private void RefreshPartsCombo()
		{
			// Only the active editor fills the shared combo.
			if (activeeditor != this || proppanel == null) return;
			ComboBox cb = proppanel.cbox;
			cb.BeginUpdate();
			cb.Items.Clear();
			// The form is always the first entry.
			cb.Items.Add(partslist.FormParts);
			foreach (PartsBase p in AllParts()) cb.Items.Add(p);
			cb.EndUpdate();
		}

		private static void OnComboDrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			// An index below 0 draws only the background.
			if (e.Index < 0) return;
			ComboBox cb = (ComboBox)sender;
			PartsBase p = (PartsBase)cb.Items[e.Index];
			Image img = PartsBase.GetPartsIcon(p.Type);
			// The icon sits 1 pixel from the left, vertically centred; the text starts 20 pixels
			// in and shows the name followed by the type's display name.
			if (img != null) e.Graphics.DrawImage(img, e.Bounds.Left + 1, e.Bounds.Top + (e.Bounds.Height - img.Height) / 2, img.Width, img.Height);
			TextRenderer.DrawText(e.Graphics, p.Name + "  " + PartsBase.GetPartsName(p.Type), e.Font,
				new Rectangle(e.Bounds.Left + 20, e.Bounds.Top, e.Bounds.Width - 20, e.Bounds.Height), e.ForeColor,
				TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
		}

		private void OnComboSelect()
		{
			PartsBase p = proppanel.cbox.SelectedItem as PartsBase;
			if (p == null) return;
			partslist.ResetSelection();
			// Choosing the form leaves the selection empty, so GridTargets falls back to the form.
			if (p.Type != PartsType.Form)
			{
				partslist.EnsureVisible(p);
				partslist.AddSelection(p);
			}
			UpdatePropertyGrid();
		}

		private void OnPropertyValueChanged(PropertyValueChangedEventArgs e)
		{
			PropertyDescriptor pd = e.ChangedItem.PropertyDescriptor;
			if (pd != null && pd.Name == "Name" && partslist.OnlySelectedParts != null)
			{
				PartsBase p = partslist.OnlySelectedParts;
				string oldname = armedname;
				// An empty name, or one already used by another part, is reverted to the name
				// recorded by ArmModify. The method then returns without EndModify, so no undo
				// step is made.
				if (string.IsNullOrEmpty(p.Name) || partslist.ExistPartsName(p))
				{
					MessageBox.Show(this, Res.str_ExistPartsName, PlgRes.str_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					p.Name = oldname;
					proppanel.property.Refresh();
					return;
				}
				// Listeners such as an open script editor receive the old and new name.
				partslist.ExecPartsNameChangeEvent(oldname, p.Name);
			}
			foreach (PartsBase p in GridTargets())
			{
				// タブの名前を変えたらページのリストを合わせます
				if (p is TabParts) ((TabParts)p).UpdatePartsList();
			}
			// This closes the record opened by ArmModify, so the edit becomes one undo step, and
			// then re-arms for the next edit.
			partslist.EndModify();
			ArmModify();
			RefreshPartsCombo();
			canvas.Invalidate();
		}
		#endregion

		#region 表示
		private void OnDataModify(bool changed)
		{
			modified = changed;
			UpdateTitle();
			UpdateUndoButtons();
			UpdateCanvasSize();
			canvas.Invalidate();
		}

		private void UpdateTitle()
		{
			string name = string.IsNullOrEmpty(LastSavePath) ? Res.str_FormEditor : Path.GetFileName(LastSavePath);
			// " *" marks unsaved changes; the project tree node shows the same text.
			Text = name + (modified ? " *" : string.Empty);
			TreeNode node = ProjectNode;
			if (node != null) node.Text = Text;
		}

		private void UpdateStatus()
		{
			PartsBase p = partslist.OnlySelectedParts;
			Rectangle r = p != null ? p.partsrect : partslist.FormParts.partsrect;
			// For example, "Text1  (10, 20)  100 x 20". Without a single selected part, the form's
			// name and rectangle are shown.
			lblPos.Text = string.Format("{0}  ({1}, {2})  {3} x {4}", p != null ? p.Name : partslist.FormParts.Name, r.X, r.Y, r.Width, r.Height);
		}

		private void UpdateCanvasSize()
		{
			Size s = partslist.FormParts.partsrect.Size;
			// Adds room for a ruler on each side; for example, a 400x300 form gives a 440x340
			// scroll area.
			canvas.AutoScrollMinSize = new Size(s.Width + RULER * 2, s.Height + RULER * 2);
		}

		/// <summary>
		/// キャンバス上のフォームの原点
		/// </summary>
		private Point Origin
		{
			get
			{
				Rectangle ib = canvas.InnerBounds;
				Point sp = canvas.AutoScrollPosition;
				// AutoScrollPosition is negative when scrolled, so the origin moves left and up;
				// the ruler width keeps the form clear of the rulers.
				return new Point(ib.X + sp.X + RULER, ib.Y + sp.Y + RULER);
			}
		}

		private Point ToForm(Point pt)
		{
			Point o = Origin;
			// Converts canvas coordinates to form coordinates; with origin (25, 25), for example,
			// a click at (125, 45) becomes (100, 20).
			return new Point(pt.X - o.X, pt.Y - o.Y);
		}

		/// <summary>
		/// フォームと部品を描画します
		/// </summary>
		private void DrawForm(Graphics g, bool design)
		{
			FormParts form = partslist.FormParts;
			Rectangle fr = form.partsrect;
			// Drawing order is fill, background image at its own size, grid (design only), parts,
			// then border, so parts are drawn over the grid.
			g.FillRectangle(SystemBrushes.Control, fr);
			Image bg = LoadBackground(form);
			if (bg != null) g.DrawImage(bg, fr.Location);
			if (design && showgrid) form.DrawArea(g);
			foreach (PartsBase p in partslist)
			{
				if (p.Type != PartsType.Form) p.DrawArea(g);
			}
			// Width-1 and Height-1 keep the border inside the form rectangle.
			g.DrawRectangle(SystemPens.ControlDarkDark, fr.X, fr.Y, fr.Width - 1, fr.Height - 1);
		}

		private Image LoadBackground(FormParts form)
		{
			// Relative paths resolve against the last saved file, or against the current directory
			// when the design was never saved.
			string path = string.IsNullOrEmpty(form.BackgroundImage) ? null
				: FileUtility.ToAbsolutePath(LastSavePath ?? Environment.CurrentDirectory + Path.DirectorySeparatorChar, form.BackgroundImage);
			// The same resolved path, including null for no image, returns the cache without
			// touching the disk.
			if (path == bgpath) return bgimage;
			if (bgimage != null) bgimage.Dispose();
			bgpath = path;
			bgimage = null;
			try
			{
				// A missing or unreadable file leaves bgimage null while its path stays cached, so
				// the load is not tried again on every paint.
				if (path != null && File.Exists(path)) bgimage = Image.FromFile(path);
			}
			catch (Exception) { }
			return bgimage;
		}

		private void OnCanvasPaint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Point o = Origin;
			// Everything up to ResetTransform draws in form coordinates.
			g.TranslateTransform(o.X, o.Y);
			DrawForm(g, true);

			// フォームの大きさを変えるノブ
			Rectangle fr = partslist.FormParts.partsrect;
			// Indices 3, 6 and 7 are the ones the Size drag treats as bottom-right, right and
			// bottom, matching the edges FormNavi accepts.
			foreach (Rectangle r in new Rectangle[] { PartsBase.GetNaviRect(3, fr), PartsBase.GetNaviRect(6, fr), PartsBase.GetNaviRect(7, fr) })
				g.FillRectangle(SystemBrushes.ControlDarkDark, r);

			// The dotted rectangle shows the area being selected or drawn.
			if (drag == DragMode.Rubber || drag == DragMode.Create)
			{
				using (Pen pen = new Pen(SystemColors.Highlight) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot })
					g.DrawRectangle(pen, DragRect());
			}
			g.ResetTransform();
			// Rulers are drawn after the reset, so they stay at the canvas edges over any form
			// content scrolled beneath them.
			if (showruler) DrawRulers(g, o);
		}

		/// <summary>
		/// 上と左のルーラー (フォームの座標、10ピクセルごと)
		/// </summary>
		private void DrawRulers(Graphics g, Point o)
		{
			Size cs = canvas.ClientSize;
			g.FillRectangle(SystemBrushes.Window, 0, 0, cs.Width, RULER);
			g.FillRectangle(SystemBrushes.Window, 0, 0, RULER, cs.Height);
			using (Font font = new Font(FontFamily.GenericSansSerif, 6.5f))
			{
				// Starts at a multiple of 10 near the visible edge. With origin 20, x starts at
				// -20 (px 0, skipped under the ruler), and the first tick drawn is x 0 at px 20.
				for (int x = (-o.X / 10) * 10; x + o.X < cs.Width; x += 10)
				{
					int px = x + o.X;
					if (px < RULER) continue;
					// Ticks fall every 10 form pixels: 5 long, 10 at multiples of 50, and the full
					// 20 with a number at multiples of 100.
					int len = x % 100 == 0 ? RULER : (x % 50 == 0 ? RULER / 2 : RULER / 4);
					g.DrawLine(SystemPens.WindowText, px, RULER - len, px, RULER);
					if (x % 100 == 0) g.DrawString(x.ToString(), font, SystemBrushes.WindowText, px + 1, 0);
				}
				for (int y = (-o.Y / 10) * 10; y + o.Y < cs.Height; y += 10)
				{
					int py = y + o.Y;
					if (py < RULER) continue;
					int len = y % 100 == 0 ? RULER : (y % 50 == 0 ? RULER / 2 : RULER / 4);
					g.DrawLine(SystemPens.WindowText, RULER - len, py, RULER, py);
					if (y % 100 == 0)
					{
						// 縦のルーラーの数字は下から上へ書きます
						string label = y.ToString();
						float w = g.MeasureString(label, font).Width;
						System.Drawing.Drawing2D.GraphicsState st = g.Save();
						// Shifting down by the text width and rotating by -90 degrees makes the
						// label run upward and end just below the tick.
						g.TranslateTransform(0, py + 1 + w);
						g.RotateTransform(-90);
						g.DrawString(label, font, SystemBrushes.WindowText, 0, 0);
						g.Restore(st);
					}
				}
			}
			// The corner square where the two rulers meet is covered last.
			g.FillRectangle(SystemBrushes.Control, 0, 0, RULER, RULER);
		}
		#endregion

		#region マウス
		private Rectangle DragRect()
		{
			// Normalised, so dragging up or left still gives a positive size.
			return Rectangle.FromLTRB(Math.Min(dragstart.X, dragnow.X), Math.Min(dragstart.Y, dragnow.Y),
				Math.Max(dragstart.X, dragnow.X), Math.Max(dragstart.Y, dragnow.Y));
		}

		/// <summary>
		/// フォームの端 (右・下) の上にあるか
		/// </summary>
		private NaviPosition FormNavi(Point pt)
		{
			Rectangle fr = partslist.FormParts.partsrect;
			NaviPosition n = NaviPosition.None;
			// Near the right edge, between the top and just below the bottom. Near the corner both
			// tests match, giving Right|Bottom.
			if (Math.Abs(pt.X - fr.Right) <= PartsBase.NAVISIZE + 1 && pt.Y >= fr.Top && pt.Y <= fr.Bottom + PartsBase.NAVISIZE) n |= NaviPosition.Right;
			if (Math.Abs(pt.Y - fr.Bottom) <= PartsBase.NAVISIZE + 1 && pt.X >= fr.Left && pt.X <= fr.Right + PartsBase.NAVISIZE) n |= NaviPosition.Bottom;
			return n;
		}

		private void OnCanvasMouseDown(object sender, MouseEventArgs e)
		{
			// Focus moves to the form so its shortcut keys work instead of going to a text box.
			ActiveControl = null;
			Focus();
			if (e.Button != MouseButtons.Left) return;
			Point pt = ToForm(e.Location);
			dragstart = dragnow = pt;
			PartsStatus ps = partslist.GetPartsState(pt);
			// Without the panel, the pointer tool is assumed.
			PartsType newtype = toolbox != null ? toolbox.SelectedParts : PartsType.Pointer;

			// A tool other than the pointer creates a part only on empty space or a tab grid; on
			// an existing part the click selects as usual.
			if (newtype != PartsType.Pointer && (ps.type == PartsStateType.None || ps.type == PartsStateType.TabGrid))
			{
				// 部品一覧で選んだ部品を描いた矩形で作ります
				drag = DragMode.Create;
				createtab = ps.type == PartsStateType.TabGrid ? (TabParts)ps.parts : null;
				return;
			}
			switch (ps.type)
			{
				case PartsStateType.PartsSize:
					BeginDrag(DragMode.Size, new PartsBase[] { ps.parts });
					dragparts = ps.parts;
					naviindex = ps.index;
					return;
				case PartsStateType.TabPage:
					((TabParts)ps.parts).ActivePage = Math.Min(ps.index, ((TabParts)ps.parts).Children.Length - 1);
					goto case PartsStateType.Parts;
				case PartsStateType.TabGrid:
				case PartsStateType.Parts:
					// Ctrl or Shift toggles the part's selection without starting a drag.
					if ((ModifierKeys & (Keys.Control | Keys.Shift)) != 0)
					{
						if (ps.parts.Selected) partslist.Unselect(ps.parts);
						else partslist.AddSelection(ps.parts);
						UpdatePropertyGrid();
						return;
					}
					// Clicking an already selected part keeps the whole selection, so the group
					// moves together.
					if (!ps.parts.Selected)
					{
						partslist.ResetSelection();
						partslist.AddSelection(ps.parts);
					}
					UpdatePropertyGrid();
					BeginDrag(DragMode.Move, partslist.SelectionList);
					return;
			}
			// The form's right and bottom edges are tested only when no part was hit.
			formnavi = FormNavi(pt);
			if (formnavi != NaviPosition.None)
			{
				BeginDrag(DragMode.FormSize, new PartsBase[] { partslist.FormParts });
				return;
			}
			partslist.ResetSelection();
			UpdatePropertyGrid();
			drag = DragMode.Rubber;
		}

		private void BeginDrag(DragMode mode, IEnumerable<PartsBase> parts)
		{
			drag = mode;
			dragorg.Clear();
			List<PartsBase> list = new List<PartsBase>(parts);
			// Original rectangles are saved before BeginModify, and moves are computed from them.
			foreach (PartsBase p in list) dragorg[p] = p.partsrect;
			partslist.CancelModify();
			partslist.BeginModify(list);
			// Capture keeps MouseMove and MouseUp arriving when the pointer leaves the canvas.
			canvas.Capture = true;
		}

		private void OnCanvasMouseMove(object sender, MouseEventArgs e)
		{
			Point pt = ToForm(e.Location);
			dragnow = pt;
			// dx and dy are the total offset from the mouse-down point.
			int dx = pt.X - dragstart.X, dy = pt.Y - dragstart.Y;
			switch (drag)
			{
				case DragMode.Move:
					foreach (KeyValuePair<PartsBase, Rectangle> kv in dragorg)
					{
						Rectangle r = kv.Value;
						r.Offset(dx, dy);
						kv.Key.partsrect = r;
						// Each moved part is passed to AdjustRectangle against the form's absolute
						// rectangle on every step.
						kv.Key.AdjustRectangle(partslist.FormParts.AbsoluteRectangle);
					}
					break;
				case DragMode.Size:
					{
						Rectangle r = dragorg[dragparts];
						int l = r.Left, t = r.Top, rt = r.Right, b = r.Bottom;
						// The handle index decides which edges follow the mouse: 0 top-left, 1
						// top-right, 2 bottom-left, 3 bottom-right, 4 top, 5 left, 6 right, 7
						// bottom.
						if (naviindex == 0 || naviindex == 2 || naviindex == 5) l += dx;
						if (naviindex == 1 || naviindex == 3 || naviindex == 6) rt += dx;
						if (naviindex == 0 || naviindex == 1 || naviindex == 4) t += dy;
						if (naviindex == 2 || naviindex == 3 || naviindex == 7) b += dy;
						// Min and Max keep the rectangle valid when an edge passes the opposite
						// one. For example, left 100 dragged by 60 against right 150 gives left
						// 150 and right 160.
						dragparts.partsrect = Rectangle.FromLTRB(Math.Min(l, rt), Math.Min(t, b), Math.Max(l, rt), Math.Max(t, b));
						dragparts.AdjustRectangle(partslist.FormParts.AbsoluteRectangle);
					}
					break;
				case DragMode.FormSize:
					{
						FormParts form = partslist.FormParts;
						Rectangle r = dragorg[form];
						// The size goes through RoundGrid and never drops below 50; dragging a
						// 400-wide form's right edge 30 left gives Math.Max(50, RoundGrid(370)).
						if ((formnavi & NaviPosition.Right) != 0) r.Width = Math.Max(50, PartsBase.RoundGrid(r.Width + dx));
						if ((formnavi & NaviPosition.Bottom) != 0) r.Height = Math.Max(50, PartsBase.RoundGrid(r.Height + dy));
						form.partsrect = r;
						UpdateCanvasSize();
					}
					break;
				case DragMode.None:
					// With no drag, only the cursor changes; the status and canvas are left alone.
					UpdateCursor(pt);
					return;
			}
			UpdateStatus();
			canvas.Invalidate();
		}

		private void UpdateCursor(Point pt)
		{
			PartsStatus ps = partslist.GetPartsState(pt);
			Cursor c = Cursors.Default;
			if (ps.type == PartsStateType.PartsSize)
			{
				switch (ps.index)
				{
					// The cursor shape per handle index uses the same numbering as the Size drag.
					case 0: case 3: c = Cursors.SizeNWSE; break;
					case 1: case 2: c = Cursors.SizeNESW; break;
					case 4: case 7: c = Cursors.SizeNS; break;
					default: c = Cursors.SizeWE; break;
				}
			}
			else if (ps.type == PartsStateType.Parts)
			{
				c = Cursors.SizeAll;
			}
			else if (ps.type == PartsStateType.None)
			{
				NaviPosition n = FormNavi(pt);
				// Near the form corner both bits are set, which gives the diagonal cursor.
				if (n == (NaviPosition.Right | NaviPosition.Bottom)) c = Cursors.SizeNWSE;
				else if (n == NaviPosition.Right) c = Cursors.SizeWE;
				else if (n == NaviPosition.Bottom) c = Cursors.SizeNS;
			}
			if (canvas.Cursor != c) canvas.Cursor = c;
		}

		private void OnCanvasMouseUp(object sender, MouseEventArgs e)
		{
			DragMode mode = drag;
			// The mode is cleared first, so the repaint that follows no longer draws the dotted
			// rectangle.
			drag = DragMode.None;
			canvas.Capture = false;
			switch (mode)
			{
				case DragMode.Move:
				case DragMode.Size:
				case DragMode.FormSize:
					// After FormSize, every part is adjusted against the new form rectangle within
					// the same undo step.
					if (mode == DragMode.FormSize)
					{
						// フォームを小さくしたら部品をフォームの中に戻します
						foreach (PartsBase p in partslist)
							if (p.Type != PartsType.Form) p.AdjustRectangle(partslist.FormParts.AbsoluteRectangle);
					}
					partslist.EndModify();
					break;
				case DragMode.Rubber:
					{
						Rectangle rr = DragRect();
						foreach (PartsBase p in partslist)
						{
							// Parts touching the band are added. A zero-width band, such as a
							// click, adds nothing, and mouse down has already cleared the
							// selection.
							if (p.Type != PartsType.Form && rr.Width > 0 && rr.IntersectsWith(p.AbsoluteRectangle)) partslist.AddSelection(p);
						}
					}
					break;
				case DragMode.Create:
					{
						Rectangle r = DragRect();
						// A click or a drag under 10 pixels in width or height creates a 100x20
						// part at the starting point.
						if (r.Width < 10 || r.Height < 10) r = new Rectangle(dragstart, new Size(100, 20));
						CreateParts(toolbox.SelectedParts, r, createtab);
					}
					break;
				default:
					return;
			}
			UpdatePropertyGrid();
		}

		/// <summary>
		/// 部品を作って選択します
		/// </summary>
		private void CreateParts(PartsType type, Rectangle r, TabParts tab)
		{
			// A pending record is dropped, so the new part is its own change.
			partslist.CancelModify();
			PartsBase p = partslist.AppendParts(type, r, tab);
			partslist.ResetSelection();
			partslist.AddSelection(p);
			RefreshPartsCombo();
			UpdatePropertyGrid();
		}

		private void OnCanvasDragEnter(object sender, DragEventArgs e)
		{
			// Only drags carrying a PartsType are accepted, as a copy.
			e.Effect = e.Data.GetDataPresent(typeof(PartsType)) ? DragDropEffects.Copy : DragDropEffects.None;
		}

		private void OnCanvasDragDrop(object sender, DragEventArgs e)
		{
			if (!e.Data.GetDataPresent(typeof(PartsType))) return;
			PartsType type = (PartsType)e.Data.GetData(typeof(PartsType));
			if (type == PartsType.Pointer) return;
			// Screen drop coordinates are converted to canvas and then form coordinates; a drop on
			// a tab grid puts the part into that tab.
			Point pt = ToForm(canvas.PointToClient(new Point(e.X, e.Y)));
			PartsStatus ps = partslist.GetPartsState(pt);
			CreateParts(type, new Rectangle(pt, new Size(100, 20)), ps.type == PartsStateType.TabGrid ? (TabParts)ps.parts : null);
		}
		#endregion

		#region コマンド
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// テキストを編集しているときは、そのコントロールに任せます
			if (!(ActiveControl is TextBoxBase))
			{
				// The key is mapped to a ShortcutType and run through Execute; when Execute
				// returns false, normal key processing continues.
				if (Execute(ShortcutExecutor.GetShortcutType((Shortcut)keyData))) return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// エディタのコマンドを実行します。処理しなかったときはfalse
		/// </summary>
		public bool Execute(ShortcutType type)
		{
			switch (type)
			{
				case ShortcutType.Undo:
				case ShortcutType.Redo:
					// A pending record is dropped before undo or redo, and the selection is
					// cleared afterwards.
					partslist.CancelModify();
					if (type == ShortcutType.Undo) partslist.Undo(); else partslist.Redo();
					partslist.ResetSelection();
					RefreshPartsCombo();
					break;
				case ShortcutType.Delete:
					// With nothing selected, Delete returns false so the key can reach other
					// handlers.
					if (partslist.SelectedCount == 0) return false;
					partslist.CancelModify();
					// A Delete history entry is pushed before removal, so Undo can bring the parts
					// back.
					partslist.AppendHistory(HistoryState.Delete);
					partslist.RemoveSelectionParts();
					break;
				case ShortcutType.SelectAll:
					partslist.ResetSelection();
					foreach (PartsBase p in partslist) partslist.AddSelection(p);
					break;
				case ShortcutType.JustifyLeft: Arrange(ArrangeAlignment.Left); break;
				case ShortcutType.JustifyRight: Arrange(ArrangeAlignment.Right); break;
				case ShortcutType.JustifyCenter: Arrange(ArrangeAlignment.HCenter); break;
				case ShortcutType.JustifyTop: Arrange(ArrangeAlignment.Top); break;
				case ShortcutType.JustifyBottom: Arrange(ArrangeAlignment.Bottom); break;
				case ShortcutType.JustifyMiddle: Arrange(ArrangeAlignment.VCenter); break;
				case ShortcutType.JustifyWidth: Arrange(SizeArrange.Width); break;
				case ShortcutType.JustifyHeight: Arrange(SizeArrange.Height); break;
				case ShortcutType.JustifySize: Arrange(SizeArrange.Both); break;
				case ShortcutType.ShowGrid:
					showgrid = !showgrid;
					tsGrid.Checked = showgrid;
					break;
				case ShortcutType.ShowRuler:
					showruler = !showruler;
					tsRuler.Checked = showruler;
					break;
				case ShortcutType.AdjustGrid:
					AdjustGrid();
					break;
				default:
					return false;
			}
			// Every handled command refreshes the grid, which also re-arms the modify record.
			UpdatePropertyGrid();
			return true;
		}

		/// <summary>
		/// 選択した部品を最初に選んだ部品にそろえます
		/// </summary>
		public void Arrange(ArrangeAlignment align)
		{
			// At least two parts must be selected; the first in SelectionList is the reference.
			if (partslist.SelectedCount < 2) return;
			List<PartsBase> list = new List<PartsBase>(partslist.SelectionList);
			// For HCenter, a reference at Left 10 and width 100 moves a part at Left 40 and width
			// 50 by (10+50)-(40+25) = -5. Offsets come from absolute rectangles but are added to
			// partsrect, so parts with relative coordinates move by the same amount.
			Rectangle b = list[0].AbsoluteRectangle;
			partslist.CancelModify();
			partslist.BeginModify(list);
			foreach (PartsBase p in list)
			{
				Rectangle a = p.AbsoluteRectangle;
				switch (align)
				{
					case ArrangeAlignment.Left: p.partsrect.X += b.Left - a.Left; break;
					case ArrangeAlignment.Right: p.partsrect.X += b.Right - a.Right; break;
					case ArrangeAlignment.HCenter: p.partsrect.X += (b.Left + b.Width / 2) - (a.Left + a.Width / 2); break;
					case ArrangeAlignment.Top: p.partsrect.Y += b.Top - a.Top; break;
					case ArrangeAlignment.Bottom: p.partsrect.Y += b.Bottom - a.Bottom; break;
					case ArrangeAlignment.VCenter: p.partsrect.Y += (b.Top + b.Height / 2) - (a.Top + a.Height / 2); break;
				}
			}
			partslist.EndModify();
		}

		/// <summary>
		/// 選択した部品の大きさを最初に選んだ部品に合わせます
		/// </summary>
		public void Arrange(SizeArrange size)
		{
			if (partslist.SelectedCount < 2) return;
			List<PartsBase> list = new List<PartsBase>(partslist.SelectionList);
			// Width and Height are flags; Both sets both sides.
			Size s = list[0].partsrect.Size;
			partslist.CancelModify();
			partslist.BeginModify(list);
			foreach (PartsBase p in list)
			{
				if ((size & SizeArrange.Width) != 0) p.partsrect.Width = s.Width;
				if ((size & SizeArrange.Height) != 0) p.partsrect.Height = s.Height;
			}
			partslist.EndModify();
		}

		/// <summary>
		/// 選択した部品 (選択がなければすべて) をグリッドに合わせます
		/// </summary>
		private void AdjustGrid()
		{
			List<PartsBase> list = new List<PartsBase>(partslist.SelectionList);
			// With nothing selected, every part except the form is adjusted.
			if (list.Count == 0)
			{
				foreach (PartsBase p in partslist)
					if (p.Type != PartsType.Form) list.Add(p);
			}
			if (list.Count == 0) return;
			partslist.CancelModify();
			partslist.BeginModify(list);
			foreach (PartsBase p in list) p.AdjustRectangle(partslist.FormParts.AbsoluteRectangle);
			partslist.EndModify();
		}
		#endregion

		#region スクリプト
		/// <summary>
		/// フォームのスクリプト ファイルをスクリプト エディタで開きます (プロジェクト ツリーではこのエディタの下)
		/// </summary>
		private void OpenScript()
		{
			FormParts form = partslist.FormParts;
			// An existing script path is resolved against the last saved file.
			string path = string.IsNullOrEmpty(form.Script) ? null : FileUtility.ToAbsolutePath(LastSavePath, form.Script);
			if (path == null)
			{
				using (SaveFileDialog dlg = new SaveFileDialog())
				{
					dlg.Filter = PlgRes.str_JSFilter + "|" + PlgRes.str_AllFilesFilter;
					dlg.DefaultExt = FileUtility.EXT_JS;
					// An existing file is opened rather than replaced, and only a missing file is
					// created empty.
					dlg.OverwritePrompt = false;
					if (dlg.ShowDialog(this) != DialogResult.OK) return;
					path = dlg.FileName;
				}
				if (!File.Exists(path)) File.WriteAllText(path, string.Empty);
				partslist.CancelModify();
				partslist.BeginModify(new List<PartsBase>() { form });
				// The path is stored relative to the design file once that has been saved,
				// otherwise as an absolute path, and the change is recorded as an undoable edit to
				// the form.
				form.Script = string.IsNullOrEmpty(LastSavePath) ? path : FileUtility.ToRelativePath(LastSavePath, path);
				partslist.EndModify();
				UpdatePropertyGrid();
			}
			else if (!File.Exists(path))
			{
				// A recorded script whose file is gone is recreated empty.
				File.WriteAllText(path, string.Empty);
			}

			ScriptEditorForm script = new ScriptEditorForm(path);
			// The editor's dictionary starts from the current parts and then follows additions,
			// removals and renames. The subscriptions are removed when it closes, so the list
			// stops calling a closed editor.
			script.ScriptEditor.CreateDictonaryFromPartsList(partslist);
			partslist.OnAppendParts += script.ScriptEditor.OnAppendParts;
			partslist.OnRemoveParts += script.ScriptEditor.OnRemoveParts;
			partslist.OnChangePartsName += script.ScriptEditor.OnChangePartsName;
			script.FormClosed += (s, e) =>
			{
				partslist.OnAppendParts -= script.ScriptEditor.OnAppendParts;
				partslist.OnRemoveParts -= script.ScriptEditor.OnRemoveParts;
				partslist.OnChangePartsName -= script.ScriptEditor.OnChangePartsName;
			};
			script.Text = Path.GetFileName(path);

			TreeNode parent = ProjectNode;
			if (parent != null)
			{
				TreeNodeEx node = new TreeNodeEx();
				node.OnRemoveNode += FormUtility.OnRemoveNode;
				node.Text = script.Text;
				node.Tag = script;
				parent.Nodes.Add(node);
				parent.Expand();
				// The node and the form point to each other through Tag, so either side can find
				// the other.
				script.Tag = node;
			}
			// The script editor opens as another MDI child of the same main window.
			script.MdiParent = MdiParent;
			script.Show();
		}
		#endregion

		#region 発行
		/// <summary>
		/// デザインしたフォームをフォーム定義 (.vvfrm) に発行し、開いているデータベースにそのカード ファイル (テーブル) を作ります
		/// </summary>
		private void OnClickPublish()
		{
			MainForm main = MdiParent as MainForm;
			// Publishing needs a MainForm as MDI parent; otherwise nothing happens.
			if (main == null) return;
			string path;
			using (SaveFileDialog dlg = new SaveFileDialog())
			{
				dlg.Filter = PlgRes.str_TemplateFilter + "|" + PlgRes.str_AllFilesFilter;
				dlg.DefaultExt = FileUtility.EXT_VVFRM;
				dlg.OverwritePrompt = true;
				// The suggested name is the design's file name with the .vvfrm extension.
				if (!string.IsNullOrEmpty(LastSavePath)) dlg.FileName = Path.ChangeExtension(LastSavePath, FileUtility.EXT_VVFRM);
				if (dlg.ShowDialog(this) != DialogResult.OK) return;
				path = dlg.FileName;
			}
			partslist.CancelModify();
			try
			{
				// The definition is written first, then the file is reopened so the card file is
				// created from its bytes, named after the file without extension.
				using (FileStream fs = File.Create(path))
					partslist.SerializeBinary(fs, LastSavePath);
				using (FileStream fs = File.OpenRead(path))
					main.CreateCardFile(fs, Path.GetFileNameWithoutExtension(path));
			}
			catch (Exception ex)
			{
				// Any failure in writing or creating is shown, and ArmModify runs either way.
				MessageBox.Show(this, ex.Message, Res.str_PublishError, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				ArmModify();
			}
		}

		/// <summary>
		/// フォーム定義 (VVTPL) からテーブルを作り、定義を格納します。作ったテーブルを返します
		/// </summary>
		/// <param name="db">データベース</param>
		/// <param name="tablename">テーブル名</param>
		/// <param name="define">フォーム定義 (SerializeBinaryの出力か .vvfrm)</param>
		public static FirebirdTable Publish(Firebird db, string tablename, Stream define)
		{
			byte[] form;
			string script;
			Dictionary<DBAttrType, string> attributes;
			// The stream is split into form bytes, script and attributes, which are stored on the
			// new table.
			DBFormData.SplitFormDefine(define, out form, out script, out attributes);
			FirebirdTable table = new FirebirdTable(db, tablename);
			table.StoreFormDefine(form, script, attributes);
			// 別名は利用者が付けた名前 (リレーションの選択などに表示されます)
			table.Alias = tablename;
			// 格納した定義を読むと、部品ごとの列を持つテーブルが作られます
			new DBFormData(table);
			return table;
		}
		#endregion
	}
}
