/*
 * Drop-down list that edits a DataGridViewRadioCell through the grid's editing protocol. Choosing
 * an item sets the changed flag and tells the grid the cell is dirty, and the grid reads the value
 * back through GetEditingControlFormattedValue. Whether that value is the selected index or the
 * item text depends on the current cell's AsInteger, so the grid must be set before values are
 * exchanged.
 */
using System;
using System.Windows.Forms;

namespace EvreMex.DBForm.List
{
	/// <summary>
	/// DataGridViewRadioCell を編集するドロップダウン リスト。候補は DataGridViewRadioColumn.Condidates です。
	/// 値は、整数として保存する列では候補の番号、それ以外では候補の文字列です。
	/// </summary>
	internal class RadioEditingControl : ComboBox, IDataGridViewEditingControl
	{
		private DataGridView gridview;
		private int rowindex;
		private bool changed;

		public RadioEditingControl()
		{
			// DropDownList allows only listed candidates to be chosen, never free text.
			this.DropDownStyle = ComboBoxStyle.DropDownList;
			this.TabStop = false;
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			// The flag and the notification go together so that the grid commits the choice when
			// editing ends.
			changed = true;
			if (gridview != null)
				gridview.NotifyCurrentCellDirty(true);
		}

		private bool AsInteger
		{
			get
			{
				// This is read from the grid's current cell on every call; with no grid or a
				// non-radio cell, the value is treated as text.
				DataGridViewRadioCell cell = (gridview == null) ? null : gridview.CurrentCell as DataGridViewRadioCell;
				return cell != null && cell.AsInteger;
			}
		}

		#region IDataGridViewEditingControl メンバ

		public object EditingControlFormattedValue
		{
			get { return GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Formatting); }
			set
			{
				string s = value as string;
				int ind;
				if (s == null)
					return;
				// With AsInteger, "2" selects the third item when there are at least three. A
				// non-number or an index out of range falls back to matching the text as an item.
				if (AsInteger && int.TryParse(s, out ind) && ind >= 0 && ind < Items.Count)
					SelectedIndex = ind;
				else
					SelectedItem = s;
			}
		}

		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
		{
			if (AsInteger)
				return SelectedIndex.ToString();
			return SelectedItem == null ? string.Empty : SelectedItem.ToString();
		}

		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
		{
			this.Font = dataGridViewCellStyle.Font;
			this.ForeColor = dataGridViewCellStyle.ForeColor;
			this.BackColor = dataGridViewCellStyle.BackColor;
		}

		public DataGridView EditingControlDataGridView
		{
			get { return gridview; }
			set { gridview = value; }
		}

		public int EditingControlRowIndex
		{
			get { return rowindex; }
			set { rowindex = value; }
		}

		public bool EditingControlValueChanged
		{
			get { return changed; }
			set { changed = value; }
		}

		/// <summary>上下キーは候補の選択に使います</summary>
		public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up:
				case Keys.Down:
				case Keys.PageUp:
				case Keys.PageDown:
				case Keys.Home:
				case Keys.End:
				case Keys.F4:
					return true;
				default:
					// Other keys go to the control only when the grid does not want them itself.
					return !dataGridViewWantsInputKey;
			}
		}

		public Cursor EditingPanelCursor
		{
			get { return base.Cursor; }
		}

		public void PrepareEditingControlForEdit(bool selectAll)
		{
		}

		public bool RepositionEditingControlOnValueChange
		{
			get { return false; }
		}

		#endregion
	}
}
