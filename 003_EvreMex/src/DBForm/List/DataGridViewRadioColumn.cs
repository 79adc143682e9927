/*
 * Grid column holding the fixed list of choice strings and the flag that decides whether cell
 * values are read as indices. Its cells copy both into the editing control when an edit starts.
 * Both are set only by the constructor, and the cell template must be a DataGridViewRadioCell.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EvreMex.DBForm.List
{
	/// <summary>
	/// ラジオカラム
	/// </summary>
	public class DataGridViewRadioColumn : DataGridViewColumn
	{
        private string[] condidates;
        private bool asinteger = false;


        public string[] Condidates
        {
            get{return condidates;}
        }

        public bool AsInteger
        {
            get{return asinteger;}
        }

        public DataGridViewRadioColumn(string[] condidates, bool asinteger)
            : base(new DataGridViewRadioCell())
		{
            this.condidates = condidates;
            this.asinteger = asinteger;
		}
		
        /// <summary>
        /// Clone
        /// </summary>
        /// <returns>DataGridViewRadioColumn</returns>
        public override object Clone()
		{
			DataGridViewRadioColumn col = (DataGridViewRadioColumn)base.Clone();
            // The clone shares the same candidate array reference as this column.
            col.condidates = condidates;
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
                // Ensure that the cell used for the template is a DataGridViewRadioCell.
				if (!(value is DataGridViewRadioCell))
				{
					throw new InvalidCastException();
				}
				base.CellTemplate = value;
			}
		}
	}
}
