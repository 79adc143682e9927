/*
 * A form part that shows a calculated number in a read-only, right-aligned text box. The
 * constructor reads its definition from a tagged binary stream. Tags shared by all parts are
 * handled by SetBasicParam, and the part's own tags set the formula, the store flag and the result
 * type. The store flag decides whether the part has a database column, what SQL type it uses, and
 * whether the form writes its value. Value parses the displayed text back into a number of the
 * matching type.
 */
using System;
using System.IO;
using System.Windows.Forms;
using EvreMex.Database;
using EvreMex.Plugin;

namespace EvreMex.DBForm
{
	/// <summary>
	/// カード型フォーム部品 計算結果の表示枠
	/// (定義は PartsListExport.WriteCalculationData: 0x00 式, 0x01 DBに保存, 0x02 計算型)
	/// </summary>
	public class DBCalculateParts : DBPartsOnForm
	{
		private string formula = string.Empty;
		private bool storedb;
		private CalculationType calctype = CalculationType.Simply;

		public DBCalculateParts(BinaryReader r)
		{
			while (true)
			{
				// Reading continues until the end tag. A stream that ends first makes
				// BinaryReader.ReadByte throw EndOfStreamException.
				byte tag = r.ReadByte();
				if (tag == (byte)PartsDataTags.TAG_END)
					break;
				// Shared tags are handled first. If SetBasicParam consumes a tag, the
				// part-specific switch never sees it.
				if (SetBasicParam(tag, r))
					continue;
				switch (tag)
				{
					case 0x00: ReadData(r, out formula); break;
					case 0x01: ReadData(r, out storedb); break;
					case 0x02:
						byte b;
						ReadData(r, out b);
						// The byte is cast without checking. A value outside the enum ends up in
						// the default branches below, so it is treated like Simply as a double.
						calctype = (CalculationType)b;
						break;
					// Unknown tags are skipped, so definitions with extra tags still load.
					default: ReadUnknownData(r); break;
				}
			}
		}

		/// <summary>計算式 (大文字、空白なし)</summary>
		public string Formula { get { return formula; } }

		/// <summary>計算結果の型</summary>
		public CalculationType CalcType { get { return calctype; } }

		/// <summary>計算結果をデータベースの列に保存するか</summary>
		public bool StoreDB { get { return storedb; } }

		/// <summary>
		/// This is only valid after CreateControl has run, because control is set there. Value
		/// relies on it.
		/// </summary>
		public TextBox TextBox { get { return (TextBox)control; } }

		public override void CreateControl(Control parent)
		{
			TextBox t = new TextBox();
			t.ReadOnly = true;
			t.TextAlign = HorizontalAlignment.Right;
			control = t;
			base.CreateControl(parent);
		}

		/// <summary>保存する場合だけ列を持ちます</summary>
		public override SQLTypeDefine SQLTypeDefine
		{
			get
			{
				SQLTypeDefine st = new SQLTypeDefine();
				// A part that is not stored returns an empty definition, so IsEmpty is true and no
				// column is made or written.
				if (!storedb)
					return st;
				st.name = name;
				switch (calctype)
				{
					case CalculationType.Integer: st.deftype = "INTEGER"; break;
					case CalculationType.Currency: st.deftype = FirebirdTable.CurrencyDefine; break;
					default: st.deftype = FirebirdTable.DoubleDefine; break;
				}
				return st;
			}
		}

		public override object Value
		{
			get
			{
				// Text that does not parse gives a zero of the result type. The boxed type (int,
				// decimal or double) matches the column type chosen in SQLTypeDefine.
				string text = TextBox.Text;
				switch (calctype)
				{
					case CalculationType.Integer:
						int i;
						return Int32.TryParse(text, out i) ? i : 0;
					case CalculationType.Currency:
						decimal m;
						return Decimal.TryParse(text, out m) ? m : 0m;
					default:
						double d;
						return Double.TryParse(text, out d) ? d : 0d;
				}
			}
			// A null value shows as empty text, which later reads back as zero.
			set { SetText(value == null ? string.Empty : value.ToString()); }
		}

		/// <summary>保存しない計算部品は書き込みません</summary>
		public override bool ReadOnly
		{
			// A part that is not stored reports read-only, so DataBaseForm ignores it both when
			// checking for changes and when collecting values to write.
			get { return !storedb; }
		}
	}
}
