/*
 * Binds a field to a masked text box. The constructor reads alignment, default text, the IME flag
 * and the mask from a tag-coded stream that ends at 0xff. Both the column width and the
 * text-length limit are the mask's length, and editing, menus and change tracking come from
 * DBTextBaseParts.
 */
using System;
using System.Windows.Forms;

using EvreMex.Plugin;

namespace EvreMex.DBForm
{
	public class DBMaskParts : DBTextBaseParts
	{
		public MaskedTextBox MaskedTextBox { get { return (MaskedTextBox)control; } }

		public DBMaskParts(System.IO.BinaryReader r)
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
								byte u;
								ReadData(r, out u);
								textalign = (HorizontalAlignment)u;
								break;
							case 0x01:
								ReadData(r, out defaulttext);
								break;
							case 0x02:
								ReadData(r, out disableIME);
								break;
							case 0x03:
								ReadData(r, out mask);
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

		private string mask = null;

		public override void CreateControl(Control parent)
		{
			MaskedTextBox tb = new MaskedTextBox(mask);
			// Overwrite mode makes typing replace characters at the mask positions instead of
			// shifting later text.
			tb.InsertKeyMode = InsertKeyMode.Overwrite;
			this.control = tb;
			this.InitializeTextBase(tb);
			base.CreateControl(parent);
			// Sets the initial menu and tool button states before any text event has fired.
			UpdateMenuEnable(tb, null);
		}

		public override SQLTypeDefine SQLTypeDefine
		{
			get
			{
				SQLTypeDefine st = new SQLTypeDefine();
				st.name = name;
				// Literal characters in the mask count toward the length; for example, mask
				// "000-0000" gives VARCHAR(8).
				st.deftype = String.Format("VARCHAR({0})", mask.Length);
				return st;
			}
		}

		public override object Value
		{
			get { return TextBoxBase.Text; }
			set
			{
				// A null value shows the default text when one is set, and an empty box otherwise.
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

		public string Mask { get { return mask; } set { mask = value; } }
		public override int TextLengthLimit { get { return mask.Length; } }
	}
}
