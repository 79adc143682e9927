using System;
using System.Windows.Forms;
using System.Text;
using System.Globalization;

namespace EvreMex.DBForm.List
{
	/// <summary>
	/// 検索条件定義コントロール(数値)
	/// </summary>
	public partial class NumberDefCtrl : UserControl,ISQLSearch
	{
		SimpleTextType numtype = SimpleTextType.Integer;

		private string tablename;
		private string fieldname;

		public NumberDefCtrl()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// 数値を取得
		/// </summary>
		object GetValue(bool ismin)
		{
			TextBox t = ismin ? txtMin : txtMax;
			switch (numtype)
			{
			case SimpleTextType.Double:
				double d;
				// Text that fails to parse widens that bound to the type's extreme, so an empty
				// box means no limit on that side.
				if (double.TryParse(t.Text, out d)) {
					return d;
				} else {
					return ismin ? double.MinValue : double.MaxValue;
				}
			case SimpleTextType.Currency:
				decimal m;
				if (decimal.TryParse(t.Text, out m)) {
					return m;
				} else {
					// おかしな値だったら
					return ismin ? decimal.MinValue : decimal.MaxValue;
				}
			// Any type other than Double or Currency is parsed as int, so a decimal or
			// out-of-range entry here also falls back to an extreme.
			default:
				int i;
				if (int.TryParse(t.Text, out i)) {
					return i;
				} else {
					// MinValue/MaxValueの方が余計なトラブル招かないだろ
					return ismin ? int.MinValue : int.MaxValue;
				}
			}
		}
		
		/// <summary>
		/// 数値入力型のリセット
		/// </summary>
		public void Reset(SimpleTextType type)
		{
			numtype = type;
			txtMin.Text = txtMax.
				Text = "0";
		}

		/// <summary>
		/// シリアライズ値を指定
		/// </summary>
		public void Reset(string type, string min,string max)
		{
			// Enum.Parse throws ArgumentException for a name that is not a SimpleTextType member,
			// so saved type names must keep matching the enum.
			numtype = (SimpleTextType)Enum.Parse(typeof(SimpleTextType),type);
			txtMin.Text = min;
			txtMax.Text = max;
		}
		
		#region ISQLSearch Member

		public string TypeName
		{
			get
			{
				return "Number";
			}
		}
		
		/// <summary>
		/// シリアライズ用の文字列
		/// </summary>
		public string[] ExportValues
		{
			get
			{
				// Unlike the date control, the numeric type is saved as the second value and the
				// raw box texts follow, not the parsed numbers.
				return new string[]{TypeName,numtype.ToString(),
					txtMin.Text, txtMax.Text
				};
			}
		}

		/// <summary>
		/// SQL比較文作成
		/// </summary>
		/// <param name="sb">SQL文を書き出すストリーム</param>
		public void AppendSQLValue(StringBuilder sb)
		{
			// The values are formatted through the invariant culture, so a double or decimal is
			// always written with a period as its decimal separator.
			sb.AppendFormat(CultureInfo.InvariantCulture, "({0}.{1}>={2} AND {0}.{1}<={3})",
			                tablename,fieldname,
			    			GetValue(true), GetValue(false)
			               );
		}

		/// <summary>
		/// テーブル名指定
		/// </summary>
		public string TableName
		{
			get
			{
				return tablename;
			}
			set
			{
				this.tablename = value;
			}
		}

		/// <summary>
		/// フィールド名指定
		/// </summary>
		public string FieldName
		{
			get
			{
				return fieldname;
			}
			set
			{
				this.fieldname = value;
			}
		}
		#endregion
	}
}
