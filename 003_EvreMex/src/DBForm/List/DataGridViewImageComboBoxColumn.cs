/*
 * Defines a grid column whose cells show an image and text taken from a shared ComboBoxCache and
 * are edited with a combo box. The cache can be given at construction or set later through the
 * property, and it may be null. The cells read it from their owning column when they paint, size
 * themselves and start an edit.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VVDB = EvreMex.Database;

namespace EvreMex.DBForm.List
{
	/// <summary>
	/// イメージとテキストにより表示されるコンボボックス
	/// </summary>
	public class DataGridViewImageComboBoxColumn : DataGridViewColumn
	{
		private VVDB.ComboBoxCache cbcache;
	
		public DataGridViewImageComboBoxColumn(VVDB.ComboBoxCache cache)
		: base(new DataGridViewImageComboBoxCell())
		{
			this.cbcache = cache;
		}

		public DataGridViewImageComboBoxColumn()
		: base(new DataGridViewImageComboBoxCell())
		{
			this.cbcache = null;
		}

		public VVDB.ComboBoxCache ComboBoxCache
		{
			get{ return cbcache;}
			set{ cbcache = value;}
		}

		public override object Clone()
		{
			DataGridViewImageComboBoxColumn col = (DataGridViewImageComboBoxColumn)base.Clone();
			// The clone shares the same cache object as this column.
			col.cbcache = this.cbcache;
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
                // Ensure that the cell used for the template is a DataGridViewImageComboBoxCell.
				if (!(value is DataGridViewImageComboBoxCell))
				{
					throw new InvalidCastException();
				}
				base.CellTemplate = value;
			}
		}
	}
}
