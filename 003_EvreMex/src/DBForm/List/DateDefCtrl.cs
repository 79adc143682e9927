/*
 * Edits a date range condition for one table column and writes it as an inclusive SQL comparison
 * between two TIMESTAMP casts. ExportValues writes the type name and both dates with
 * TimeStampFormat, and Reset(min, max) parses that text back.
 */
using System;
using System.Windows.Forms;
using System.Text;

namespace EvreMex.DBForm.List
{
	/// <summary>
	/// 検索条件定義コントロール(日付)
	/// </summary>
	public partial class DateDefCtrl : UserControl, ISQLSearch
	{
		// 時刻書式
		static readonly string TimeStampFormat = "yyyyy/MM/dd HH:mm:ss";

		private string tablename;
		private string fieldname;

		public DateDefCtrl()
		{
			InitializeComponent();
			// The CustomFormat set in Reset only takes effect while Format is Custom.
			dateMin.Format = DateTimePickerFormat.Custom;
			dateMax.Format = DateTimePickerFormat.Custom;
		}
		

		/// <summary>
		/// コントロールのリセット
		/// </summary>
		public void Reset(string dateformat)
		{
			// 日付表示書式の設定
			bool done = false;
			// A null format, or one that throws when assigned, falls back to the current culture's
			// full date-time pattern.
			try
			{
				if (dateformat != null) {
					dateMin.CustomFormat = dateMax.CustomFormat = dateformat;
					done = true;
				}
			}catch (Exception)
			{
				// なんかエラー
			}
			// 失敗したら
			if (!done) {
				dateMin.CustomFormat = dateMax.CustomFormat =
					System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FullDateTimePattern;
			}
			// Both bounds start at the current moment.
			dateMin.Value = DateTime.Now;
			dateMax.Value = DateTime.Now;
		}
		
		/// <summary>
		/// コントロールのリセット
		/// </summary>
		public void Reset(string dateformat, string min, string max)
		{
			// The format is applied first, then Reset(min, max) replaces the Now values that
			// Reset(dateformat) set.
			Reset(dateformat);
			Reset(min, max);
		}
		
		/// <summary>
		/// 初期値指定
		/// </summary>
		public void Reset(string min, string max)
		{
			IFormatProvider fi = System.Globalization.CultureInfo.CurrentCulture;
			// ParseExact throws on text that is not in TimeStampFormat, which is the format
			// ExportValues writes.
			dateMin.Value = DateTime.ParseExact(min,TimeStampFormat,fi);
			dateMax.Value = DateTime.ParseExact(max,TimeStampFormat,fi);
		}
		
		#region ISQLSearch Member

		/// <summary>
		/// 種別名
		/// </summary>
		public string TypeName
		{
			get
			{
				return "Date";
			}
		}
		
		/// <summary>
		/// シリアライズ用の文字列
		/// </summary>
		public string[] ExportValues
		{
			get
			{
				return new string[]{TypeName,
					dateMin.Value.ToString(TimeStampFormat),
					dateMax.Value.ToString(TimeStampFormat)
				};
			}
		}
		
		/// <summary>
		/// FB4にキャスト
		/// </summary>
		public static string GetTimeCastString(DateTime time)
		{
			// The five-digit year pattern gives a four-digit year one leading zero, which
			// TrimStart removes; the invariant culture keeps the separators fixed.
			return string.Format(
				 "CAST('{0}' AS TIMESTAMP)",
				  time.ToString(TimeStampFormat, System.Globalization.CultureInfo.InvariantCulture).TrimStart(new char[]{'0'})
			         );
		}

		/// <summary>
		/// SQL比較文作成
		/// </summary>
		/// <param name="sb">SQL文を書き出すストリーム</param>
		public void AppendSQLValue(StringBuilder sb)
		{
			// Both bounds are inclusive: (table.field>=CAST(...) AND table.field<=CAST(...)).
			sb.AppendFormat("({0}.{1}>={2} AND {0}.{1}<={3})",
			                tablename,fieldname,
			                GetTimeCastString(dateMin.Value),
			                GetTimeCastString(dateMax.Value));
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
