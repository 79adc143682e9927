/*
 * Grid cell edited through a RadioEditingControl whose choices come from the owning
 * DataGridViewRadioColumn. When an edit starts, InitializeEditingControl loads the column's
 * candidate strings into the control and copies the column's integer flag. It then selects an
 * entry from the cell value: by index for short or integer-parsed values, and otherwise by
 * matching the value's text.
 */
using System;
using System.Windows.Forms;

namespace EvreMex.DBForm.List
{
	/// <summary>
	/// Represents a DataGridViewCell that can be edited using a RadioEditingControl.
	/// </summary>
	internal class DataGridViewRadioCell : DataGridViewTextBoxCell
	{
        /// <summary>
        /// Stays false until an edit first starts, and is refreshed from the column each time
        /// InitializeEditingControl runs.
        /// </summary>
        private bool asint = false;

        public DataGridViewRadioCell() : base()
        {
        }

        public bool AsInteger
        {
            get
            {
                return asint;
            }
        }


		public override void InitializeEditingControl(int rowIndex,
			object initialFormattedValue, DataGridViewCellStyle
			dataGridViewCellStyle)
		{
			// Mono の DataGridViewTextBoxCell.InitializeEditingControl は編集コントロールを自分のテキスト ボックスに
			// 差し替えるので、編集コントロールがまだグリッドにないとき (Windows) だけ呼びます
			// Set the value of the editing control to the current cell value.
			if (DataGridView.EditingControl.Parent == null)
				base.InitializeEditingControl(rowIndex,
				initialFormattedValue, dataGridViewCellStyle);

			RadioEditingControl ctl =
				DataGridView.EditingControl as RadioEditingControl;

            if (ctl != null)
            {
                DataGridViewRadioColumn col = this.OwningColumn as DataGridViewRadioColumn;

                // With no candidates the control keeps whatever items it already holds.
                if (col.Condidates != null)
                {
                    ctl.Items.Clear();
                    ctl.Items.AddRange(col.Condidates);
                }

                this.asint = col.AsInteger;

                if (this.Value == null)
                {
                    ctl.SelectedIndex = 0;
                }
                else if(this.Value is short)
                {
                    // A short value is used directly as the item index, so 2 selects the third
                    // candidate.
                    ctl.SelectedIndex = (short)Value;
                }
                else
                {
                    int ind;

                    // With AsInteger set, a value such as "1" parses to index 1. Values that do
                    // not parse, or any value when the flag is off, are matched against the items
                    // by their text.
                    if (AsInteger && int.TryParse(Value.ToString(), out ind))
                    {
                        ctl.SelectedIndex = ind;
                    }
                    else
                    {
                        ctl.SelectedItem = this.Value.ToString();
                    }
                }
             }
        }

        public override Type EditType
        {
            get
            {
                // Return the type of the editing contol that
                // DataGridViewRadioCell uses.
                return typeof(RadioEditingControl);
            }
        }
	}
}
