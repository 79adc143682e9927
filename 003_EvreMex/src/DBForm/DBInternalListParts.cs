/*
 * Shows the rows of a related table whose refid points at the current record, in a VVListCtrl grid
 * with a context menu and a toolbar for cards and the relation. CreateHeader binds the source and
 * related tables, adds one column per part of the related table's form and enables the card
 * commands; Clear undoes that. UpdateList, via InitalizeValue, fills the grid by querying on
 * refid. Card edits run SQL on the related table's database and report through the owning
 * DataBaseForm's SendNotifyUpdate. Relation commands raise ChangeRelation or RemoveRelation for
 * outside handlers.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using EvreMex.Database;
using EvreMex.Tool;

namespace EvreMex.DBForm
{
	public class DBInternalListParts : DBPartsOnForm
	{
		/// <summary>
		/// Raised without data; this part does not change relate_table when it fires.
		/// </summary>
		public event EventHandler ChangeRelation;
		public event EventHandler RemoveRelation;

		public VVListCtrl VVListCtrl { get { return (VVListCtrl)control; } }

		public DBInternalListParts(BinaryReader r)
		{
			while (true) {
				var b = r.ReadByte();
				if (b == 0xFF)
					break;
				// Only the shared basic parameters are read, and every other tag is skipped.
				if (!base.SetBasicParam(b, r)) {
					base.ReadUnknownData(r);
				}
			}
		}

		public override void CreateControl(Control parent)
		{
			var c = new VVListCtrl();
			// Selection drives the delete commands, and row removal comes back through
			// OnRemoveSelectedRows for confirmation and SQL.
			c.SelectionChanged += OnSelectionChanged;
			c.OnRemoveSelectedRows += OnRemoveSelectedRows;

			control = c;
			base.CreateControl(parent);
		}

		protected override void CreateMenu()
		{
			menu = new ContextMenuStrip();
			cmCreateNewCard = (ToolStripMenuItem)menu.Items.Add(Properties.Resources.str_lst_NewCard);
			cmCreateNewCard.Image = Properties.Resources.img_lst_Newcard;
			cmAppendExistCard = (ToolStripMenuItem)menu.Items.Add(Properties.Resources.str_AppendExistCard);
			cmAppendExistCard.Image = Properties.Resources.img_lst_AddCard;
			cmDeleteCard = (ToolStripMenuItem)menu.Items.Add(Properties.Resources.str_lst_RmvCard);
			cmDeleteCard.Image = Properties.Resources.img_lst_RmvCard;
			cmCreateNewCard.Click += OnClickNewCard;
			cmAppendExistCard.Click += OnClickAddCard;
			cmDeleteCard.Click += OnClickDelCard;
			menu.Items.Add(new ToolStripSeparator());
			var remRel = menu.Items.Add(Properties.Resources.str_ChangeRelation);
			remRel.Image = Properties.Resources.img_Relation;
			remRel.Click += OnClickRelation;
			cmRemoveRelation = (ToolStripMenuItem)menu.Items.Add(Properties.Resources.str_RemoveRelation);
			cmRemoveRelation.Image = Properties.Resources.img_Unrelation;
			cmRemoveRelation.Click += OnClickUnrelation;
			// Card commands and unrelate start disabled until CreateHeader sets a related table;
			// delete follows the selection. Change relation stays enabled.
			cmCreateNewCard.Enabled = false;
			cmAppendExistCard.Enabled = false;
			cmRemoveRelation.Enabled = false;
			cmDeleteCard.Enabled = false;

			base.CreateMenu();
		}

		ToolStripMenuItem cmRemoveRelation;
		ToolStripMenuItem cmAppendExistCard;
		ToolStripMenuItem cmCreateNewCard;
		ToolStripMenuItem cmDeleteCard;

		ToolStripButton tsAddCard;
		ToolStripButton tsNewCard;
		ToolStripButton tsDelCard;
		ToolStripButton tsRelate;
		ToolStripButton tsUnrelate;

		protected override void CreateTool()
		{
			tool = new ToolStrip();

			tsNewCard = new ToolStripButton();
			tsNewCard.Image = Properties.Resources.img_lst_Newcard;
			tsNewCard.ToolTipText = Properties.Resources.str_lst_NewCard;
			tsNewCard.Click += OnClickNewCard;
			tsAddCard = new ToolStripButton();
			tsAddCard.Image = Properties.Resources.img_lst_AddCard;
			tsAddCard.ToolTipText = Properties.Resources.str_AppendExistCard;
			tsAddCard.Click += OnClickAddCard;
			tsDelCard = new ToolStripButton();
			tsDelCard.Image = Properties.Resources.img_lst_RmvCard;
			tsDelCard.ToolTipText = Properties.Resources.str_lst_RmvCard;;
			tsDelCard.Click += OnClickDelCard;
			tsDelCard.Enabled = false;

			tsRelate = new ToolStripButton();
			tsRelate.Image = Properties.Resources.img_Relation;
			tsRelate.ToolTipText = Properties.Resources.str_ChangeRelation;
			tsRelate.Click += OnClickRelation;
			tsUnrelate = new ToolStripButton();
			tsUnrelate.Image = Properties.Resources.img_Unrelation;
			tsUnrelate.ToolTipText = Properties.Resources.str_RemoveRelation;
			tsUnrelate.Click += OnClickUnrelation;

			tool.Items.Add(tsNewCard);
			tool.Items.Add(tsAddCard);
			tool.Items.Add(tsDelCard);
			tool.Items.Add(new ToolStripSeparator());
			tool.Items.Add(tsRelate);
			tool.Items.Add(tsUnrelate);

			tsNewCard.Enabled = false;
			tsAddCard.Enabled = false;
			tsDelCard.Enabled = false;
			tsUnrelate.Enabled = false;

			base.CreateTool();
		}

		void OnClickRelation(object sender, EventArgs e)
		{
			if (ChangeRelation != null)
				ChangeRelation(this, new EventArgs());
		}

		void OnClickUnrelation(object sender, EventArgs e)
		{
			// Confirms on the grid's form; Cancel returns before RemoveRelation is raised.
			var dr = MessageBox.Show(VVListCtrl.FindForm(),
			                         Properties.Resources.str_RemoveRelationMsg,
			                         Plugin.Properties.Resources.str_Confirm, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
			if (dr == DialogResult.Cancel)
				return;
			
			if (RemoveRelation != null)
				RemoveRelation(this, new EventArgs());
		}
		
		void OnClickNewCard(object sender, EventArgs e)
		{
			DataGridViewRow row;
			row = VVListCtrl.AppendNewCard();
			// SendAddCard returns without effect when the row is null.
			this.SendAddCard(row);
		}
		void OnClickAddCard(object sender, EventArgs e)
		{
			// Rows appended through OnAppend while the dialog is open are collected here, and the
			// list is dropped once the dialog closes.
			rowtemp = new System.Collections.Generic.List<DataGridViewRow>();
			var f = (DataBaseForm)VVListCtrl.FindForm();
			var scf = new SelCardForm(source_table, relate_table, f.CurrentID, f);
			scf.OnAppend += OnAppend;
			scf.ShowDialog(f);
			rowtemp = null;
			// Each id in MovedList is reported as changed in the source table, then the current
			// record is reported too.
			foreach (int i in scf.MovedList) {
				f.SendNotifyUpdate(Plugin.UpdateType.Change, source_table, i);
			}
			f.SendNotifyUpdate(Plugin.UpdateType.Change, source_table, f.CurrentID);
		}
		void OnAppend(System.Collections.Hashtable hash)
		{
			var row = VVListCtrl.AppendRow(hash);
			rowtemp.Add(row);
		}

		void SendAddCard(DataGridViewRow row)
		{
			if (row == null)
				return;

			var listctrl = VVListCtrl;
			// The row's id cell is unboxed as int, so it must hold an int value.
			var vcell = row.Cells[FirebirdTable.str_id];
			var form = (DataBaseForm)listctrl.FindForm();
			form.UpdateMenu();
			form.SendNotifyUpdate(Plugin.UpdateType.Change, listctrl.RefTable, (int)vcell.Value);
		}
		
		void OnClickDelCard(object sender, EventArgs e)
		{
			VVListCtrl.RemoveSelectedCards();
		}
		
		void OnRemoveSelectedRows(object sender, CancelEventArgs e)
		{
			var result = MessageBox.Show(VVListCtrl.FindForm(),
			                             Properties.Resources.str_DBList_DelCard,
			                             Plugin.Properties.Resources.str_Confirm, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
			// Yes deletes the selected rows, while No only sets their refid to NULL so they stay
			// but leave this record. Cancel sets e.Cancel so the grid keeps the rows.
			if (result == DialogResult.Cancel) {
				e.Cancel = true;
				return;
			}
			
			string cmd;
			var ft = VVListCtrl.RefTable;
			var form = (DataBaseForm)VVListCtrl.FindForm();
			foreach (DataGridViewRow row in VVListCtrl.SelectedRows) {
				var vcell = row.Cells[FirebirdTable.str_id];
				if (result == DialogResult.Yes) {
					// Both statements also require refid to equal the current record's id. For
					// example, with CurrentID 5 and row id 12, only the row with id 12 and refid 5
					// is touched.
					cmd = string.Format("DELETE FROM {0} WHERE {1}={2} AND {3}={4};",
					                    ft.TableName, FirebirdTable.str_refid, form.CurrentID, FirebirdTable.str_id, vcell.Value);
				} else {
					cmd = string.Format("UPDATE {0} SET {1}=NULL WHERE {1}={2} AND {3}={4};",
					                    ft.TableName, FirebirdTable.str_refid, form.CurrentID, FirebirdTable.str_id, vcell.Value);
				}
				ft.Database.ExecNonQuery(cmd);
				// Both Yes and No are reported as Delete for the row's id.
				form.SendNotifyUpdate(Plugin.UpdateType.Delete, VVListCtrl.RefTable, (int)vcell.Value);
			}
		}
		
		void OnSelectionChanged(object sender, EventArgs e)
		{
			// Delete is enabled exactly while at least one row is selected.
			bool b = VVListCtrl.SelectedRows.Count > 0;
			tsDelCard.Enabled = b;
			cmDeleteCard.Enabled = b;
		}

		public void Clear()
		{
			var ctrl = VVListCtrl;
			ctrl.Clear();
			ctrl.Columns.Clear();
			relate_table = null;
			// source_table is kept but relate_table is cleared, so UpdateList returns early until
			// CreateHeader runs again.
			cmRemoveRelation.Enabled = tsUnrelate.Enabled = false;
			cmAppendExistCard.Enabled = tsAddCard.Enabled = false;
			cmCreateNewCard.Enabled = tsNewCard.Enabled = false;
		}

		public void CreateHeader(FirebirdTable srctable, FirebirdTable reftable)
		{
			Clear();
			source_table = srctable;
			relate_table = reftable;
			// The parts of a DBFormData built on the related table give the grid columns in
			// enumeration order, at indices 0, 1, 2 and so on.
			var data = new DBFormData(reftable);
			var ctrl = VVListCtrl;
			ctrl.Initialize(reftable, data, false);
			cmRemoveRelation.Enabled = tsUnrelate.Enabled = true;
			cmAppendExistCard.Enabled = tsAddCard.Enabled = true;
			cmCreateNewCard.Enabled = tsNewCard.Enabled = true;

			int colindex = 0;
			foreach (DBPartsOnForm fp in data.EnumAllParts()) {
				ctrl.AppendColumn(colindex, fp);
				ctrl.AppendSearchIfEnable(fp);
				colindex++;
			}
		}

		
		FirebirdTable source_table;
		FirebirdTable relate_table;
		
		public void UpdateList(int index)
		{
			if (relate_table == null)
				return;
			var ctrl = VVListCtrl;
			ctrl.Clear();
			var sb = new System.Text.StringBuilder();
			sb.Append("SELECT ");
			sb.Append(ctrl.CreateSelectCommand());
			sb.Append(" FROM ");
			sb.Append(relate_table.TableName);
			// For example, index 7 lists the related rows whose refid is 7, ordered by id.
			sb.AppendFormat(" WHERE {0}={1} ORDER BY {2};", FirebirdTable.str_refid, index, FirebirdTable.str_id);
			Plugin.IFbResult result = null;
			try {
				result = relate_table.Database.ExecCommand(sb.ToString());
				foreach (System.Collections.Hashtable i in result) {
					ctrl.AppendRow(i);
				}
			} finally {
				if (result != null) {
					result.Close();
				}
			}
		}

		public override void InitalizeValue(System.Collections.Hashtable entries)
		{
			// Without an id entry the grid is just emptied and no query runs.
			if (entries != null && entries.ContainsKey(FirebirdTable.str_id)) {
				UpdateList((int)entries[FirebirdTable.str_id]);
			} else {
				VVListCtrl.Clear();
			}
		}

		System.Collections.Generic.List<DataGridViewRow> rowtemp;
	}
}
