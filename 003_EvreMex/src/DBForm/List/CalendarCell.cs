/*
 * Shows a date column's cells as text in the column's Format and edits them with a DateTimePicker
 * hosted as the grid's editing control. The cell and the picker use the same pattern: the cell
 * formats and exact-parses with ColumnFormat, and InitializeEditingControl gives the picker that
 * pattern as its CustomFormat. Because of that, the picker's formatted text parses back into a
 * DateTime without loss. Empty text becomes DBNull, and a cell with no date starts editing at
 * today.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace EvreMex.DBForm.List
{
	/// <summary>
	/// CalendarColumn のセル。日付を列の Format で表示し、DateTimePicker で編集します。
	/// </summary>
	public class CalendarCell : DataGridViewTextBoxCell
	{
		public CalendarCell()
			: base()
		{
		}

		/// <summary>列の書式 (空なら短い日付)</summary>
		private string ColumnFormat
		{
			get
			{
				CalendarColumn col = this.OwningColumn as CalendarColumn;
				// A missing or non-CalendarColumn owner or an empty Format falls back to the
				// standard "d" pattern, the current culture's short date.
				return (col == null || string.IsNullOrEmpty(col.Format)) ? "d" : col.Format;
			}
		}

		public override void InitializeEditingControl(int rowIndex,
			object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
		{
			// Mono の DataGridViewTextBoxCell.InitializeEditingControl は編集コントロールを自分のテキスト ボックスに
			// 差し替えるので、編集コントロールがまだグリッドにないとき (Windows) だけ呼びます
			if (DataGridView.EditingControl.Parent == null)
				base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
			// The cast gives null when the grid holds some other editing control, and in that case
			// the picker is left unconfigured.
			CalendarEditingControl ctl = DataGridView.EditingControl as CalendarEditingControl;
			if (ctl == null)
				return;
			ctl.Format = DateTimePickerFormat.Custom;
			// The culture's short date pattern is what "d" means, so with no column Format the
			// picker's text still matches what ParseFormattedValue expects.
			ctl.CustomFormat = DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
			CalendarColumn col = this.OwningColumn as CalendarColumn;
			if (col != null && !string.IsNullOrEmpty(col.Format))
				ctl.CustomFormat = col.Format;
			// 空のセルは今日の日付から編集を始めます
			object v = this.Value;
			// Null, DBNull or any non-DateTime value starts the picker at today; assigning Value
			// here also raises OnValueChanged in the picker.
			ctl.Value = (v is DateTime) ? (DateTime)v : DateTime.Today;
		}

		protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
			TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
		{
			// Only real DateTime values are formatted here; anything else, including DBNull on an
			// empty cell, goes to the base text-box formatting.
			if (value is DateTime)
				return ((DateTime)value).ToString(ColumnFormat);
			return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
		}

		public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
			TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
		{
			string s = formattedValue as string;
			DateTime d;
			// Parsing is exact against the same pattern used for display, so text with a different
			// separator or order does not parse here and falls through.
			if (s != null && DateTime.TryParseExact(s, ColumnFormat, CultureInfo.CurrentCulture, DateTimeStyles.None, out d))
				return d;
			// Cleared text stores DBNull rather than a date, which lets the user empty a date
			// cell.
			if (string.IsNullOrEmpty(s))
				return DBNull.Value;
			// Non-empty text that failed the exact parse is left to the base conversion; any error
			// it raises goes to the grid's DataError event.
			return base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
		}

		public override Type EditType
		{
			get { return typeof(CalendarEditingControl); }
		}

		public override Type ValueType
		{
			get { return typeof(DateTime); }
		}

		public override object DefaultNewRowValue
		{
			// Rows added through the grid's new-row line start with today's date.
			get { return DateTime.Today; }
		}
	}

	/// <summary>
	/// CalendarCell を編集する DateTimePicker
	/// </summary>
	internal class CalendarEditingControl : DateTimePicker, IDataGridViewEditingControl
	{
		private DataGridView gridview;
		private int rowindex;
		private bool changed;

		public CalendarEditingControl()
		{
			// Short is only the initial look; InitializeEditingControl switches to Custom with the
			// column's pattern before each edit.
			this.Format = DateTimePickerFormat.Short;
		}

		protected override void OnValueChanged(EventArgs eventargs)
		{
			// Marking the cell dirty tells the grid that the picker's value must be committed when
			// the edit ends; without it, a change made only with the picker could be lost.
			changed = true;
			if (gridview != null)
				gridview.NotifyCurrentCellDirty(true);
			base.OnValueChanged(eventargs);
		}

		#region IDataGridViewEditingControl メンバ

		public object EditingControlFormattedValue
		{
			get { return GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Formatting); }
			set
			{
				string s = value as string;
				DateTime d;
				// The lenient TryParse uses the current culture; text that does not parse leaves
				// the picker's value unchanged instead of throwing.
				if (s != null && DateTime.TryParse(s, out d))
					this.Value = d;
			}
		}

		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
		{
			// Returns text in the same pattern the cell parses with, normally the CustomFormat set
			// by InitializeEditingControl.
			return this.Value.ToString(this.Format == DateTimePickerFormat.Custom ? this.CustomFormat : "d");
		}

		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
		{
			this.Font = dataGridViewCellStyle.Font;
			this.CalendarForeColor = dataGridViewCellStyle.ForeColor;
			this.CalendarMonthBackground = dataGridViewCellStyle.BackColor;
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

		/// <summary>日付の各部分を移動・増減するキーはピッカーが使います</summary>
		public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
		{
			// The modifier bits are masked off, so Shift+Left and similar keys still stay with the
			// picker; any other key stays with the picker only when the grid does not claim it.
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Left:
				case Keys.Up:
				case Keys.Down:
				case Keys.Right:
				case Keys.Home:
				case Keys.End:
				case Keys.PageDown:
				case Keys.PageUp:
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
