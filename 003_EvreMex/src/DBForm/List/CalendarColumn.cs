/*
 * Defines a grid column whose cells are CalendarCell instances and which carries a format string.
 * The constructor installs a CalendarCell as the template, Clone copies the format onto the copy,
 * and the CellTemplate setter throws InvalidCastException for any other cell type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EvreMex.DBForm.List
{
    /// <summary>
    /// カレンダーカラム
    /// </summary>
    public class CalendarColumn : DataGridViewColumn
    {
        private string format = String.Empty;

        public CalendarColumn()
            : base(new CalendarCell())
        {
        }

        public string Format
        {
            get { return format; }
            set { format = value; }
        }

        public override object Clone()
        {
            CalendarColumn col = (CalendarColumn)base.Clone();
           // The format is copied explicitly so a cloned column keeps this column's format string.
           col.Format = Format;
           return col;
        }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // Ensure that the cell used for the template is a CalendarCell.
                if (!(value is CalendarCell))
                {
                    throw new InvalidCastException();
                }
                base.CellTemplate = value;
            }
        }
	}
}
