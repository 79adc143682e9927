/*
 * Masked text box that serves as a grid editing control, implementing the
 * IDataGridViewEditingControl contract that the grid drives during an edit. The grid assigns the
 * owning view and row, sets the formatted value as text and applies the cell style. Each text
 * change then marks the control as changed and tells the grid the current cell is dirty. The grid
 * reads the plain Text back as the formatted value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvreMex.DBForm.List
{
    /// <summary>
    /// Control MaskedTextBox adapté glrille
    /// </summary>
    internal class MaskedTextBoxEditingControl : MaskedTextBox, IDataGridViewEditingControl
    {
        private DataGridView gridview;
        private int rowindex;
        /// <summary>
        /// Set by every text change and reset by the grid through EditingControlValueChanged.
        /// </summary>
        private bool changed = false;

        public MaskedTextBoxEditingControl()
            : base()
        {
            // Removes the control from its container's tab order.
            this.TabStop = false;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            changed = true;
            // The grid must already be assigned through EditingControlDataGridView; a text change
            // before that would dereference a null grid.
            gridview.NotifyCurrentCellDirty(true);
		}

        #region IDataGridViewEditingControl メンバ

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return this.Text;
        }

        public object EditingControlFormattedValue
        {
            get
            {
                return GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Formatting);
            }
            set
            {
                // The value must be a string or null, since any other type makes this cast throw.
                this.Text = ((String)value);
            }
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            this.Font = dataGridViewCellStyle.Font;
            this.ForeColor = dataGridViewCellStyle.ForeColor;
            this.BackColor = dataGridViewCellStyle.BackColor;

            // Each top, middle or bottom alignment maps to the matching horizontal alignment, so
            // MiddleRight gives Right. Left and unset alignments fall through to Left.
            switch (dataGridViewCellStyle.Alignment)
            {
                case DataGridViewContentAlignment.TopCenter:
                case DataGridViewContentAlignment.MiddleCenter:
                case DataGridViewContentAlignment.BottomCenter:
                    this.TextAlign = HorizontalAlignment.Center;
                    break;

               case DataGridViewContentAlignment.TopRight:
                case DataGridViewContentAlignment.MiddleRight:
                case DataGridViewContentAlignment.BottomRight:
                    this.TextAlign = HorizontalAlignment.Right;
                    break;

                default:
                    this.TextAlign = HorizontalAlignment.Left;
                    break;
            }
        }

        public DataGridView EditingControlDataGridView
        {
            get
            {
                return gridview;
            }
            set
            {
                gridview = value;
            }
        }

        public int EditingControlRowIndex
        {
            get
            {
                return rowindex;
            }
            set
            {
                rowindex = value;
            }
        }

        public bool EditingControlValueChanged
        {
            get
            {
                return changed;
            }
            set
            {
                changed = value;
            }
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            // Only the caret keys Left, Right, Home and End are kept by the control, with any
            // modifier, because the KeyCode mask strips modifiers. Every other key, including Up
            // and Down, is left for the grid to handle.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                    return true;
                default:
                    return false;
            }
        }

        public Cursor EditingPanelCursor
        {
            get
            {
                return base.Cursor;
            }
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            if (selectAll)
            {
                this.SelectAll();
            }
            else
            {
                // Without select-all, the caret is placed after the last character.
                this.SelectionStart = this.TextLength;
            }
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        #endregion
    }
}
