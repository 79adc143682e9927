/*
 * Binds a field to a plain text box. Its settings (maximum length, alignment, read-only, default
 * text, IME, input type and no-write) are read from a tag-coded stream that ends at 0xff. The
 * input type chooses both the database column type and how Value converts the text: integer,
 * currency and double values are parsed and fall back to zero, and strings are cut to the maximum
 * length. A no-write part defines no named column and reports itself read-only. Dropped text, or a
 * dropped file's path, replaces the box's content.
 */
using System;
using System.Windows.Forms;

using EvreMex.Database;
using EvreMex.DBForm.Properties;
using EvreMex.Plugin;

namespace EvreMex.DBForm
{
	public class DBTextParts : DBTextBaseParts
	{
		public TextBox TextBox { get { return (TextBox)control; } }

		public DBTextParts(System.IO.BinaryReader r)
		{
			for (; ; )
			{
				byte c = r.ReadByte();
				if (c != 0xff)
				{
					if (!SetBasicParam(c, r))
					{
						switch (c)
						{
							case 0x00:
								ReadData(r, out maxlen);
								break;
							case 0x01:
								byte u;
								ReadData(r, out u);
								textalign = (HorizontalAlignment)u;
								break;
							case 0x02:
								ReadData(r, out read_only);
								break;
							case 0x03:
								ReadData(r, out defaulttext);
								break;
							case 0x04:
								ReadData(r, out disableIME);
								break;
							case 0x05:
								ReadData(r, out u);
								inputtype = (SimpleTextType)u;
								break;
							case 0x06:
								ReadData(r, out no_write);
								break;
							default:
								ReadUnknownData(r);
								break;
						}
					}
				}
				else
					break;
			}
		}

		private SimpleTextType inputtype = 0;
		private bool read_only = false;
		private bool no_write = false;
		/// <summary>
		/// This default is both the text box's MaxLength and the VARCHAR size when the stream gives
		/// no length.
		/// </summary>
		private short maxlen = 260;

		public override void CreateControl(Control parent)
		{
			TextBox tb = new TextBox();
			this.control = tb;
			control.AllowDrop = true;
			control.DragEnter += new DragEventHandler(OnDragEnter);
			control.DragDrop += new DragEventHandler(OnDragDrop);
			this.InitializeTextBase(tb);
			tb.MaxLength = maxlen;
			tb.ReadOnly = read_only;
			base.CreateControl(parent);
			UpdateMenuEnable(tb, null);
		}

		private void OnDragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.Text) || e.Data.GetDataPresent(DataFormats.FileDrop))
				e.Effect = DragDropEffects.Copy;
		}
		/// <summary>
		/// A dropped text or file list replaces the whole text. When several files are dropped,
		/// only the first path is used.
		/// </summary>
		private void OnDragDrop(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.Text))
			{
				control.Text = (string)e.Data.GetData(DataFormats.Text);
			}
			else if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
				control.Text = files[0];
			}
		}

		public override SQLTypeDefine SQLTypeDefine
		{
			get
			{
				SQLTypeDefine st = new SQLTypeDefine();
				// A no-write part returns a definition with no name. The default case below also
				// clears the name for any input type not listed.
				if (no_write)
					return st;
				st.name = name;
				switch (inputtype)
				{
					case SimpleTextType.String:
						// For example, the default maxlen of 260 gives VARCHAR(260).
						st.deftype = String.Format("VARCHAR({0})", maxlen);
						break;
					case SimpleTextType.Integer:
						st.deftype = "INTEGER";
						break;
					case SimpleTextType.Currency:
						st.deftype = FirebirdTable.CurrencyDefine;
						break;
					case SimpleTextType.Double:
						st.deftype = FirebirdTable.DoubleDefine;
						break;
					default:
						st.name = null;
						break;
				}
				return st;
			}
		}

		public override object Value
		{
			get
			{
				string text = TextBox.Text;
				// Unparsable text becomes zero instead of raising an error; for example, "12a"
				// with type Integer gives 0.
				if (inputtype == SimpleTextType.Integer)
				{
					int r;
					if (Int32.TryParse(text, out r))
						return r;
					else
						return 0;
				}
				else if (inputtype == SimpleTextType.Currency)
				{
					Decimal r;
					if (Decimal.TryParse(text, out r))
						return r;
					else
						return 0;
				}
				else
				{
					if (inputtype == SimpleTextType.Double)
					{
						Double r;
						if (Double.TryParse(text, out r))
							return r;
						else
							return 0d;
					}
					// Only string input is truncated; for example, 300 characters set with maxlen
					// 260 keeps the first 260.
					if (text.Length > this.maxlen)
						text = text.Substring(0, this.maxlen);
					return text;
				}
			}
			set
			{
				if (value == null)
				{
					if (!String.IsNullOrEmpty(defaulttext))
						SetText(defaulttext);
					else
						SetText(String.Empty);
				}
				else
					SetText(value.ToString());
			}

		}

		public SimpleTextType InputType { get { return inputtype; } }
		/// <summary>
		/// Either flag makes the part read-only to callers.
		/// </summary>
		public override bool ReadOnly { get { return read_only | no_write; } }
		public bool NoWrite { get { return no_write; } }
		public short MaxLength { get { return maxlen; } }
	}
}
