/*
 * Runs an MDI child that designs a print template. The canvas draws the paper, its margin and
 * every DivParts region. A mouse drag either moves the region under the pointer or draws a new
 * one. A PropertyGrid edits the selected regions, or the paper when nothing is selected. All of
 * these share one TplPartsList. SelectInGrid always cancels the pending edit and begins a new one
 * on what it shows. A finished edit calls EndModify before the next SelectInGrid. Positions are
 * converted between panel pixels and paper units with ScaleToPixel and PixelToScale. Saving and
 * the close prompt are offered to the main window through IVVForm.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

using EvreMex.Plugin;
using EvreMex.PartsState;
using EvreMex.Tool;

using Res = EvreMex.FormEditor.Properties.Resources;
using PluginRes = EvreMex.Plugin.Properties.Resources;

namespace EvreMex.FormEditor
{
	/// <summary>
	/// テンプレート エディタ (印刷テンプレートのデザイン画面)。
	/// 用紙の上でドラッグすると領域 (DivParts) を追加し、クリックで選択、選択した領域のドラッグで移動します。
	/// 選択した領域 (なければ用紙) をプロパティ グリッドで編集します。
	/// </summary>
	public class TPEditorForm : Form, IVVForm
	{
		/// <summary>
		/// The regions and the paper, shared by the canvas, the grid and the toolbar. Its
		/// OnDataModify event sets the modified flag, and its Undo and Redo back the toolbar
		/// buttons.
		/// </summary>
		private TplPartsList partslist;
		/// <summary>
		/// Target of Save. It is null for a new template, and then the first Save asks for a name.
		/// </summary>
		private string filepath = null;
		/// <summary>
		/// The last state reported by OnDataModify. It puts " *" on the title and makes closing ask
		/// about saving.
		/// </summary>
		private bool modified = false;

		private PanelEx canvas = new PanelEx();
		private PropertyGrid grid = new PropertyGrid();
		private Splitter splitter = new Splitter();
		private ToolStrip tool = new ToolStrip();
		private ToolStripButton tool_undo;
		private ToolStripButton tool_redo;
		private ToolStripButton tool_delete;

		/// <summary>ドラッグの始点 (用紙上のピクセル)。ドラッグしていないときは null</summary>
		private Point? dragstart = null;
		/// <summary>
		/// The latest mouse location during a drag, taken from e.Location like dragstart.
		/// </summary>
		private Point dragnow;
		/// <summary>ドラッグで移動している領域。null なら新しい領域を描いている</summary>
		private DivParts moving = null;
		/// <summary>
		/// Bounds of the moved region when the press happened, in paper units. Each MouseMove adds
		/// the whole offset from dragstart to these bounds, not a step from the last move, so
		/// rounding does not build up. MouseUp compares against these bounds to see whether the
		/// region really moved.
		/// </summary>
		private RectangleF movingbounds;
		/// <summary>グリッドで編集する前の用紙の単位</summary>
		private PaperUnit lastunit;

		/// <summary>最後に保存したファイル (ファイル パスを相対にする基準)</summary>
		public string LastSavePath { get; set; }

		public TplPartsList PartsList { get { return partslist; } }

		/// <summary>
		/// A blank template with no path, so the first Save opens the file dialog.
		/// </summary>
		public TPEditorForm() : this(new TplPartsList(), null) { }

		/// <summary>
		/// Loads the template from path. The same path becomes the save target and LastSavePath.
		/// </summary>
		public TPEditorForm(string path) : this(new TplPartsList(path), path) { }

		private TPEditorForm(TplPartsList list, string path)
		{
			this.partslist = list;
			this.filepath = path;
			this.LastSavePath = path;
			this.Text = path == null ? EvreMex.Properties.Resources.str_new_Template : Path.GetFileName(path);
			this.ClientSize = new Size(740, 560);
			this.Icon = PluginRes.ico_script;

			// Undo and Redo can change both the regions and the paper size, so AfterEdit clears
			// the selection, resizes the scroll area and rebuilds the grid.
			tool_undo = new ToolStripButton(PluginRes.str_Undo, PluginRes.img_Undo, (s, e) => { partslist.Undo(); AfterEdit(); });
			tool_redo = new ToolStripButton(PluginRes.str_Redo, PluginRes.img_Redo, (s, e) => { partslist.Redo(); AfterEdit(); });
			tool_delete = new ToolStripButton(PluginRes.str_Delete, PluginRes.img_Delete, (s, e) => DeleteSelection());
			tool.Items.AddRange(new ToolStripItem[] { tool_undo, tool_redo, new ToolStripSeparator(), tool_delete });

			grid.Dock = DockStyle.Right;
			grid.Width = 300;
			grid.PropertyValueChanged += OnPropertyValueChanged;
			splitter.Dock = DockStyle.Right;
			canvas.Dock = DockStyle.Fill;
			canvas.Paint += OnPaintCanvas;
			canvas.MouseDown += OnCanvasMouseDown;
			canvas.MouseMove += OnCanvasMouseMove;
			canvas.MouseUp += OnCanvasMouseUp;
			canvas.Resize += (s, e) => canvas.Invalidate();
			// Docking lays out the last control in the collection first. So the grid takes the
			// right edge, the splitter sits to its left, and the canvas fills the rest.
			Controls.AddRange(new Control[] { canvas, splitter, grid });

			// Every change in the list's modified state updates the flag, the title and the
			// toolbar buttons.
			partslist.OnDataModify += changed => { modified = changed; UpdateMenu(); };
			partslist.ResetModify();
			UpdatePaperSize();
			// Nothing is selected yet, so this first call puts the paper in the grid and begins
			// the first edit on it.
			SelectInGrid();
		}

		/// <summary>用紙の左上 (パネル上のピクセル)</summary>
		private Point PaperOrigin
		{
			get
			{
				Rectangle inner = canvas.InnerBounds;
				// AutoScrollPosition is zero or negative, so scrolling moves the paper up and
				// left. The 20 pixel offset matches the 40 pixels that UpdatePaperSize adds,
				// leaving 20 pixels on each side.
				return new Point(inner.X + canvas.AutoScrollPosition.X + 20, inner.Y + canvas.AutoScrollPosition.Y + 20);
			}
		}

		private void UpdatePaperSize()
		{
			SizeF size = partslist.ScaleToPixel(partslist.Paper.Size);
			// Example: a paper of 595.3 x 841.9 pixels truncates to 595 x 841, which gives a
			// scroll size of 635 x 881.
			canvas.AutoScrollMinSize = new Size((int)size.Width + 40, (int)size.Height + 40);
			canvas.Invalidate();
		}

		private void UpdateMenu()
		{
			tool_undo.Enabled = partslist.CanUndo;
			tool_redo.Enabled = partslist.CanRedo;
			// Delete is enabled only while some region is selected.
			tool_delete.Enabled = partslist.SelectedCount > 0;
			string name = filepath == null ? EvreMex.Properties.Resources.str_new_Template : Path.GetFileName(filepath);
			// The file name, or the new-template caption, gets a trailing " *" while there are
			// unsaved changes.
			Text = modified ? name + " *" : name;
		}

		/// <summary>選んだ領域、なければ用紙をプロパティ グリッドに出し、変更の前の状態を取ります</summary>
		private void SelectInGrid()
		{
			// Cancelling first discards an edit that was begun but never ended, such as one opened
			// by a click that changed nothing.
			partslist.CancelModify();
			List<TplPartsBase> target = new List<TplPartsBase>(partslist.SelectionList);
			// With no selection the paper itself is edited, so the grid is never empty.
			if (target.Count == 0)
				target.Add(partslist.Paper);
			partslist.BeginModify(target);
			// Remembered so that OnPropertyValueChanged can tell whether this edit changed the
			// unit.
			lastunit = partslist.Paper.Unit;
			grid.SelectedObjects = target.ToArray();
			UpdateMenu();
			canvas.Invalidate();
		}

		private void AfterEdit()
		{
			// Clearing the selection also means the grid falls back to the paper.
			partslist.ResetSelection();
			UpdatePaperSize();
			SelectInGrid();
		}

		private void OnPropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			// 単位を変えたときは用紙と領域の寸法をその単位に換算します
			PaperUnit after = partslist.Paper.Unit;
			// By now the grid has already stored the new unit on the paper. SetSizeScale is given
			// the old unit and ChangeScale the new one, so the paper and the regions can restate
			// their numbers between the two. grid.Refresh then shows the new values.
			if (after != lastunit)
			{
				partslist.Paper.SetSizeScale(lastunit);
				partslist.ChangeScale(after);
				grid.Refresh();
			}
			// Ends the edit that SelectInGrid began. The SelectInGrid call below begins the next
			// edit on the same objects.
			partslist.EndModify();
			UpdatePaperSize();
			SelectInGrid();
		}

		private void DeleteSelection()
		{
			if (partslist.SelectedCount == 0) return;
			// The open grid edit is cancelled before the selected regions are removed from the
			// list.
			partslist.CancelModify();
			partslist.RemoveSelectionParts();
			AfterEdit();
		}

		#region 描画とマウス

		private void OnPaintCanvas(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Point origin = PaperOrigin;
			SizeF size = partslist.ScaleToPixel(partslist.Paper.Size);
			// The paper rectangle starts at PaperOrigin, with its size rounded to whole pixels.
			Rectangle paper = new Rectangle(origin, Size.Round(size));
			g.FillRectangle(Brushes.White, paper);
			g.DrawRectangle(Pens.Black, paper);

			// 余白
			PaddingF m = partslist.Paper.Margin;
			// Each margin is converted to pixels and taken in from its edge. Example: a 100 x 150
			// pixel paper with 10 pixels on every side gives a box from (10,10) to (90,140), which
			// is then shifted by the origin.
			RectangleF inner = RectangleF.FromLTRB(partslist.ScaleToPixel(m.Left), partslist.ScaleToPixel(m.Top),
				size.Width - partslist.ScaleToPixel(m.Right), size.Height - partslist.ScaleToPixel(m.Bottom));
			using (Pen dash = new Pen(Color.Gray) { DashStyle = DashStyle.Dash })
				g.DrawRectangle(dash, origin.X + inner.X, origin.Y + inner.Y, inner.Width, inner.Height);

			// Only DivParts regions are drawn; any other part in the list is skipped.
			foreach (TplPartsBase p in partslist)
			{
				DivParts div = p as DivParts;
				if (div == null) continue;
				Rectangle r = Rectangle.Round(partslist.ScaleToPixel(div.Bounds));
				r.Offset(origin);
				g.FillRectangle(Brushes.AliceBlue, r);
				g.DrawRectangle(Pens.SteelBlue, r);
				// Empty text falls back to the region's ToString, so every region still shows a
				// label.
				string label = string.IsNullOrEmpty(div.Text) ? div.ToString() : div.Text;
				TextRenderer.DrawText(g, label, Font, r, div.Color, TextFormatFlags.WordBreak);
				if (div.Selected)
				{
					// A selected region gets eight black handle squares, and GetNaviRect gives the
					// square for each index from 0 to 7.
					for (int i = 0; i < 8; i++)
						g.FillRectangle(Brushes.Black, PartsBase.GetNaviRect(i, r));
				}
			}

			// The dotted drag rectangle appears only while a new region is being drawn, not while
			// a region is being moved.
			if (dragstart.HasValue && moving == null)
			{
				using (Pen dash = new Pen(Color.Black) { DashStyle = DashStyle.Dot })
					g.DrawRectangle(dash, DragRect());
			}
		}

		private Rectangle DragRect()
		{
			Point a = dragstart.Value, b = dragnow;
			// Puts the two corners in order. Example: a start of (50,80) and a current point of
			// (20,100) give left 20, top 80, right 50, bottom 100. So dragging up or left still
			// gives a positive width and height.
			return Rectangle.FromLTRB(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));
		}

		private void OnCanvasMouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left) return;
			Point origin = PaperOrigin;
			// Hit testing uses paper pixels, so the mouse point is made relative to PaperOrigin.
			Point pt = new Point(e.X - origin.X, e.Y - origin.Y);
			TplPartsStatus state = partslist.GetPartsState(pt, 1f);
			// PartsStateType.None means nothing is under the point, and a hit that is not a
			// DivParts counts as a miss.
			DivParts hit = state.type == PartsStateType.None ? null : state.parts as DivParts;

			// A click on empty paper clears the selection. A click on an unselected region
			// replaces the selection, or adds to it when Shift is held. A click on an already
			// selected region leaves the selection as it is.
			if (hit == null)
				partslist.ResetSelection();
			else if (!hit.Selected)
			{
				if ((ModifierKeys & Keys.Shift) == 0) partslist.ResetSelection();
				partslist.AddSelection(hit);
			}
			// The edit begun here is the one that MouseUp ends when a region has been moved.
			SelectInGrid();

			// Only the pressed region is moved, even when several are selected. Capture keeps
			// MouseMove and MouseUp coming while the pointer is outside the canvas.
			dragstart = e.Location;
			dragnow = e.Location;
			moving = hit;
			if (hit != null) movingbounds = hit.Bounds;
			canvas.Capture = true;
		}

		private void OnCanvasMouseMove(object sender, MouseEventArgs e)
		{
			if (!dragstart.HasValue) return;
			dragnow = e.Location;
			if (moving != null)
			{
				// The offset is the whole distance from the press, converted to paper units.
				// Example: a 30 pixel drag to the right adds PixelToScale(30) to the starting X.
				PointF d = partslist.PixelToScale(new PointF(dragnow.X - dragstart.Value.X, dragnow.Y - dragstart.Value.Y));
				moving.Bounds = new RectangleF(movingbounds.X + d.X, movingbounds.Y + d.Y, movingbounds.Width, movingbounds.Height);
			}
			canvas.Invalidate();
		}

		private void OnCanvasMouseUp(object sender, MouseEventArgs e)
		{
			if (!dragstart.HasValue) return;
			canvas.Capture = false;
			// The rectangle is read before dragstart is cleared, because DragRect reads dragstart.
			Rectangle r = DragRect();
			dragstart = null;
			if (moving != null)
			{
				// A click without movement leaves the bounds equal and ends nothing. The following
				// SelectInGrid cancels that open edit.
				if (moving.Bounds != movingbounds)
					partslist.EndModify();
				moving = null;
				SelectInGrid();
				return;
			}
			// A drag under 4 pixels in either direction creates nothing. Example: 3 x 50 pixels is
			// dropped and only repaints to erase the dotted rectangle.
			if (r.Width < 4 || r.Height < 4)
			{
				canvas.Invalidate();
				return;
			}
			Point origin = PaperOrigin;
			// Converts back from panel pixels to paper pixels and then to paper units. The open
			// grid edit is cancelled before the region is appended.
			r.Offset(-origin.X, -origin.Y);
			partslist.CancelModify();
			TplPartsBase div = partslist.AppendParts(new RectangleF(
				partslist.PixelToScale((float)r.X), partslist.PixelToScale((float)r.Y),
				partslist.PixelToScale((float)r.Width), partslist.PixelToScale((float)r.Height)));
			// The new region becomes the only selection and is shown in the grid.
			partslist.ResetSelection();
			partslist.AddSelection(div);
			SelectInGrid();
		}

		#endregion

		#region IVVForm

		/// <summary>
		/// The undo, redo and delete strip becomes the main window's menu row. This form has no sub
		/// toolbar and no status strip.
		/// </summary>
		public ToolStrip MainToolStrip { get { return tool; } }
		public ToolStrip SubToolStrip { get { return null; } }
		public StatusStrip StatusStrip { get { return null; } }
		/// <summary>
		/// Tag holds the tree node that MainForm.ShowEditorForm made for this form.
		/// </summary>
		public TreeNode ProjectNode { get { return this.Tag as TreeNode; } }
		/// <summary>
		/// With SAVE set, MainForm enables Save. Print stays off because MainForm excludes this
		/// form type.
		/// </summary>
		public EnableType EnableMenus { get { return EnableType.SAVE | EnableType.UNDO; } }

		/// <summary>
		/// [File]-[Save]。まだ保存していないとき、または名前を付けて保存のときはファイルを選びます
		/// </summary>
		public void OnClickSave(bool saveas)
		{
			if (saveas || string.IsNullOrEmpty(filepath))
			{
				using (SaveFileDialog sfd = new SaveFileDialog())
				{
					sfd.DefaultExt = FileUtility.EXT_VVPRT;
					sfd.Filter = Res.str_TplPublishFilter + "|" + PluginRes.str_AllFilesFilter;
					if (sfd.ShowDialog(this) == DialogResult.Cancel)
						return;
					// The chosen name is kept even if the save then fails, so a later plain Save
					// writes there without asking.
					filepath = sfd.FileName;
				}
			}
			// Only a successful save moves LastSavePath, clears the modified state and renames the
			// tree node.
			if (partslist.Save(filepath, this))
			{
				LastSavePath = filepath;
				partslist.ResetModify();
				if (ProjectNode != null)
					ProjectNode.Text = Path.GetFileName(filepath);
			}
		}

		public void OnClickPrint()
		{
		}

		#endregion

		protected override void OnClosing(CancelEventArgs e)
		{
			if (modified)
			{
				DialogResult res = MessageBox.Show(this, Res.str_ConfirmSave, PluginRes.str_Confirm,
					MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				// Yes saves to the current path, or asks for one if there is none. No closes
				// without saving. Cancel keeps the form open.
				if (res == DialogResult.Yes)
				{
					OnClickSave(false);
					// 保存を取りやめたときは閉じません
					if (modified) e.Cancel = true;
				}
				else if (res == DialogResult.Cancel)
					e.Cancel = true;
			}
			base.OnClosing(e);
		}

		protected override void OnClosed(EventArgs e)
		{
			// Tag is the node from MainForm.ShowEditorForm. A form without such a node skips the
			// removal.
			base.OnClosed(e);
			// ファイルのノードごとツリーから外します
			TreeNodeEx node = this.Tag as TreeNodeEx;
			if (node != null)
				node.RemoveNodeWithParent();
		}
	}
}
