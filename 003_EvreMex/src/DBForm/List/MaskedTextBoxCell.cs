/*
 * Grid cell for MaskedTextBoxColumn. EditType names MaskedTextBoxEditingControl as its editor, and
 * InitializeEditingControl copies the owning column's Mask and the cell value into it. DefaultText
 * supplies the value for new rows, and Clone carries it from the column's template to each row's
 * cell.
 */
using System;
using System.Windows.Forms;

namespace EvreMex.DBForm.List
{
	/// <summary>
	/// MaskedTextBoxColumn のセル。列の Mask を付けた MaskedTextBoxEditingControl で編集します。
	/// </summary>
	public class MaskedTextBoxCell : DataGridViewTextBoxCell
	{
		private string defaulttext = string.Empty;

		public MaskedTextBoxCell()
			: base()
		{
		}

		/// <summary>新しい行の初期値</summary>
		public string DefaultText
		{
			get { return defaulttext; }
			// Null is stored as an empty string, so DefaultNewRowValue never returns null.
			set { defaulttext = value ?? string.Empty; }
		}

		/// <summary>行のセルはテンプレートの複製なので、初期値も写します</summary>
		public override object Clone()
		{
			MaskedTextBoxCell cell = (MaskedTextBoxCell)base.Clone();
			cell.defaulttext = defaulttext;
			return cell;
		}

		public override void InitializeEditingControl(int rowIndex,
			object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
		{
			// Mono の DataGridViewTextBoxCell.InitializeEditingControl は編集コントロールを自分のテキスト ボックスに
			// 差し替えるので、編集コントロールがまだグリッドにないとき (Windows) だけ呼びます
			if (DataGridView.EditingControl.Parent == null)
				base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
			MaskedTextBoxEditingControl ctl = DataGridView.EditingControl as MaskedTextBoxEditingControl;
			if (ctl == null)
				return;
			MaskedTextBoxColumn col = this.OwningColumn as MaskedTextBoxColumn;
			// A cell placed in any other column type edits with no mask.
			ctl.Mask = (col == null) ? string.Empty : col.Mask;
			// Null and DBNull both start editing with empty text; any other value shows its
			// ToString text.
			ctl.Text = (this.Value == null || Convert.IsDBNull(this.Value)) ? string.Empty : this.Value.ToString();
		}

		public override Type EditType
		{
			get { return typeof(MaskedTextBoxEditingControl); }
		}

		public override object DefaultNewRowValue
		{
			get { return defaulttext; }
		}
	}
}
