/*
 * Serves as the grid's editor for a cell whose value is the ID of a card picked from an image
 * combo box. The grid moves the cell value in and out as text: the setter selects the item whose
 * id matches, and the getter returns the selected item's id. Selection changes mark the cell dirty
 * so the grid commits them.
 */
using System;
using System.Windows.Forms;
using EvreMex.Plugin;

namespace EvreMex.DBForm.List
{
	/// <summary>
	/// DataGridViewImageComboBoxCell を編集する、画像付きのコンボボックス。
	/// セルの値は選んだカード (DBAttributedData) の ID です。
	/// </summary>
	internal class DataGridViewImageComboBoxEditingControl : DBComboBox, IDataGridViewEditingControl
	{
		private DataGridView gridview;
		private int rowindex;
		private bool changed;

		public DataGridViewImageComboBoxEditingControl()
		{
			this.TabStop = false;
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			// The base handler runs first, and then the cell is flagged as changed and dirty so
			// the grid commits the new ID when editing ends.
			base.OnSelectedIndexChanged(e);
			changed = true;
			if (gridview != null)
				gridview.NotifyCurrentCellDirty(true);
		}

		#region IDataGridViewEditingControl メンバ

		public object EditingControlFormattedValue
		{
			get { return GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Formatting); }
			set
			{
				int id;
				// Non-numeric or empty text, or an ID with no matching item, leaves the current
				// selection as it is.
				if (!int.TryParse(value as string, out id))
					return;
				for (int i = 0; i < Items.Count; i++)
				{
					DBAttributedData d = Items[i] as DBAttributedData;
					if (d != null && d.id == id)
					{
						SelectedIndex = i;
						return;
					}
				}
			}
		}

		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
		{
			DBAttributedData d = SelectedItem as DBAttributedData;
			// With no card selected the text is empty, which the cell sees as an empty value.
			return d == null ? string.Empty : d.id.ToString();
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
			// Modifier bits are masked off; the listed keys move through the list, and F4 is the
			// standard key to open a combo box's drop-down. Any other key stays with the control
			// only when the grid does not claim it.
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
