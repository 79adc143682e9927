using System;
using System.Windows.Forms;
using System.Drawing;
using EvreMex.Database;
using EvreMex.Plugin;
using VVTool = EvreMex.Tool;

namespace EvreMex.DBForm.List
{
	/// <summary>
	/// Represents a DataGridViewCell that shows an image and a text and is edited using a combo box.
	/// </summary>
	internal class DataGridViewImageComboBoxCell : DataGridViewTextBoxCell
	{
		public DataGridViewImageComboBoxCell()
		: base()
		{
		}

		/// <summary>
		/// The width is replaced by image width plus text width when the value resolves through the
		/// cache; the height stays as the base computed it.
		/// </summary>
		protected override Size GetPreferredSize(Graphics graphics, DataGridViewCellStyle cellStyle, int rowIndex, Size constraintSize)
        {
			Size sze = new Size();

            // The preferred size will be the maximum size of the formatted text and the potential image.
			sze = base.GetPreferredSize(graphics, cellStyle, rowIndex, constraintSize);

            // Shared or template cells have a negative RowIndex and have no Value to measure.
            if (this.RowIndex < 0)
            {
                return sze;
            }

			DataGridViewImageComboBoxColumn col = this.OwningColumn as DataGridViewImageComboBoxColumn;
			DataGridViewImageComboBoxEditingControl ctl = this.DataGridView.EditingControl as DataGridViewImageComboBoxEditingControl;

			try
			{
	            // Get the image
		        if ((col != null) && (col.ComboBoxCache != null) && (Value is int))
		        {
					DBAttributedData dac = col.ComboBoxCache.GetAt((int)Value);
			        if (dac != null)
			        {
				        int nlg=0;
		                string txt;

						if (dac.image != null)
						{
							// The width bound of 10000 leaves the width free, so the thumbnail is
							// scaled by cell height alone.
							Size sz=new Size(10000, constraintSize.Height);
			   		        Size dsze = VVTool.GraphicUtility.GetThumbnailSize(sz, dac.image.Size);

				            // The desired width is the sum of both image+
				            nlg=dsze.Width;
					    }

					    if (dac.title != null)
					    {
						    txt = dac.title.ToString();

						    if (dac.image != null)
						    {
							    // A 2-pixel gap separates the image from the text. For example, a
							    // 16-wide thumbnail and 40-wide text give a width of 58.
							    nlg += 2;
						    }

						    nlg += TextRenderer.MeasureText(txt, cellStyle.Font).Width;
					    }

		                sze.Width = nlg;
			        }
		        }
			}
			catch (Exception)
			{
			}

			return sze;
		}

        // The work is done in the Paint method using the PaintBorder, PaintBackground, and PaintContent properties from the base class.
		protected override void Paint(Graphics graphics,
            Rectangle clipBounds,
            Rectangle cellBounds,
            int rowIndex,
            DataGridViewElementStates cellState,
            object value,
            object formattedValue,
            string errorText,
            DataGridViewCellStyle cellStyle,
            DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
			DataGridViewImageComboBoxColumn col = this.OwningColumn as DataGridViewImageComboBoxColumn;

            // First paint the borders and background of the cell.
            if ((paintParts & DataGridViewPaintParts.Border) != 0)
            {
                PaintBorder(graphics, clipBounds, cellBounds, cellStyle,
                    advancedBorderStyle);
            }

            Rectangle borderWidths = this.BorderWidths(advancedBorderStyle);
            // Width and height subtract only the right and bottom borders, while the origin moves
            // by the left and top borders.
            Rectangle valBounds = new Rectangle(
                cellBounds.Left + borderWidths.Left,
                cellBounds.Top + borderWidths.Top,
                cellBounds.Width - borderWidths.Right,
                cellBounds.Height - borderWidths.Bottom);

            bool cellSelected = (cellState & DataGridViewElementStates.Selected) != 0;

			Color backColor;
            if (cellSelected
                && (paintParts & DataGridViewPaintParts.SelectionBackground)
                != 0)
            {
				backColor = cellStyle.SelectionBackColor;
            }
            else
            {
                backColor = cellStyle.BackColor;
            }

            if ((paintParts & DataGridViewPaintParts.Background) != 0)
            {
				using (SolidBrush cellBackground = new SolidBrush(backColor))
                {
                    graphics.FillRectangle(cellBackground, valBounds);
                }
            }

            // A null or DBNull value is painted as the value 1, so an empty cell shows the first
            // cache entry.
            if (value == null || Convert.IsDBNull(value))
            {
                value = 1;
            }

            // Without a cache only the border and background are drawn.
            if (col == null || col.ComboBoxCache == null)
            {
                return;
            }

            DBAttributedData val;
            string txt;
            Color border;

            // The content rectangle moves right by the right padding, not the left, and then
            // shrinks by the full horizontal and vertical padding.
            valBounds.Offset(cellStyle.Padding.Right, cellStyle.Padding.Top);
            valBounds.Width -= cellStyle.Padding.Horizontal;
            valBounds.Height -= cellStyle.Padding.Vertical;

			if ((paintParts & DataGridViewPaintParts.ContentForeground) != 0 &&
                col != null && value is int && ((int)value) >= 1)
			{
				// Stored values start at 1, but the cache indexer starts at 0, so value 3 draws
				// entry 2.
				val = col.ComboBoxCache[((int)value) - 1];
                if (val != null)
                {
			        txt = ((val.title == null) ? null : val.title.ToString());

			        // Selected cells draw in the highlight text colour so the content stays
			        // readable on the selection background.
			        if ((cellState & DataGridViewElementStates.Selected) != 0)
			        {
                    	border = SystemColors.HighlightText;
			        }
			        else
			        {
					    border = cellStyle.ForeColor;
			        }

					DBComboBox.DrawComboImage(true, graphics, valBounds,
                                              val.image,
                                              txt,
                                              border,
                                              cellStyle.Font);
                }
			}
        }
        
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Mono's DataGridViewTextBoxCell.InitializeEditingControl puts its own text box in place of
            // the grid's editing control (this cell's combo), so the base runs only while the combo has
            // no parent yet (Windows adds it to the grid there; Mono has added it already).
            if (DataGridView.EditingControl.Parent == null)
                base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

            DataGridViewImageComboBoxEditingControl ctrl = DataGridView.EditingControl as DataGridViewImageComboBoxEditingControl;

            if (ctrl != null)
            {
				DataGridViewImageComboBoxColumn col = this.OwningColumn as DataGridViewImageComboBoxColumn;
                if (col.ComboBoxCache != null)
                {
                    ctrl.AttachComboBoxCache(col.ComboBoxCache);
                }

                if (!(this.Value is int))
            	{
                	ctrl.SelectedIndex = 0;
				}
                else
                {
                    // This reads the cache without a null check, so a missing cache throws here.
                    int ind = col.ComboBoxCache.Find((int)this.Value);
                    
                    // An index that is not found or is past the item count falls back to the first
                    // item.
                    if ((ind >= 0) && (ind < ctrl.Items.Count))
                    {
                        ctrl.SelectedIndex = ind;
                    }
                    else
                    {
                        ctrl.SelectedIndex = 0;
					}
				}
            }
		}

        public override Type EditType
        {
            get
            {
                // Return the type of the editing contol that
                // DataGridViewImageComboBoxCell uses.
                return typeof(DataGridViewImageComboBoxEditingControl);
            }
        }

        public override Type ValueType
        {
            get
            {
                // Return the type of the value that DataGridViewImageComboBoxCell contains.
                return typeof(int);
            }
        }

        /// <summary>
        /// New rows start at 0, while painting draws only values of 1 or more, so a new row shows
        /// no content until a value is picked.
        /// </summary>
        public override object DefaultNewRowValue
        {
            get
            {
                return 0;
            }
        }
	}
}
