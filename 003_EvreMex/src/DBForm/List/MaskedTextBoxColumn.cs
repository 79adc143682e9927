/*
 * Grid column whose cells are MaskedTextBoxCell instances. It holds a mask string for them and
 * forwards a default row text into the cell template. The CellTemplate setter throws
 * InvalidCastException for any other cell type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EvreMex.DBForm.List
{
    /// <summary>
    /// For masked text
    /// </summary>
    public class MaskedTextBoxColumn : DataGridViewColumn
	{
        private string mask = String.Empty;

        public MaskedTextBoxColumn()
            : base(new MaskedTextBoxCell())
		{
        }

        public string Mask
        {
            get { return mask; }
            set { mask = value; }
        }

        public override object Clone()
        {
            MaskedTextBoxColumn col = (MaskedTextBoxColumn)base.Clone();
            // The mask is copied explicitly so a cloned column keeps it.
            col.Mask = Mask;
            return col;
        }

        public string DefaultRowText
        {
            set
            {
                // The value is stored only on the template cell; when the template is not a
                // MaskedTextBoxCell, it is silently dropped.
                MaskedTextBoxCell cell = this.CellTemplate as MaskedTextBoxCell;
                if (cell != null)
                {
                    cell.DefaultText = value;
                }
            }
        }

        public override DataGridViewCell CellTemplate
		{
			get
			{
				return base.CellTemplate;
			}
			set
			{
                // Ensure that the cell used for the template is a MaskedTextBoxCell.
				if (!(value is MaskedTextBoxCell))
				{
					throw new InvalidCastException();
				}
				base.CellTemplate = value;
			}
		}
	}
}
