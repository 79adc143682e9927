/*
 * Lets the user pick one candidate of a DBRadioParts from a drop-down and turns the choice into an
 * equality condition on one column. Reset(DBRadioParts) must run before Value or AppendSQLValue,
 * because both read rp.
 */
using System;
using System.Windows.Forms;
using System.Text;

namespace EvreMex.DBForm.List
{
	/// <summary>
	/// ラジオボタン風条件定義コントロール
	/// </summary>
	public partial class RadioDefCtrl : UserControl,ISQLSearch
	{
		DBRadioParts rp;

		private string tablename;
		private string fieldname;

		public RadioDefCtrl()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// 選択結果取得
		/// </summary>
		public object Value
		{
			get {
				// With AsInteger set, the zero-based position is returned; otherwise the selected
				// candidate itself is returned.
				return rp.AsInteger ? (object)cmbCondition.SelectedIndex : cmbCondition.SelectedItem;
			}
		}

		/// <summary>
		/// リセット(コンボボックスの中身を出力部品に従って変更)
		/// </summary>
		public void Reset(DBRadioParts rp)
		{
			this.rp = rp;
			// 出しなおし
			cmbCondition.Items.Clear();
			cmbCondition.Items.AddRange(rp.Candidates);
			// An empty candidate list leaves nothing selected.
			if (cmbCondition.Items.Count > 0) {
				cmbCondition.SelectedIndex = 0;
			}
		}
		
		/// <summary>
		/// リセット(文字列指定)
		/// </summary>
		public void Reset(string key)
		{
			// リストから検索
			int index = cmbCondition.FindString(key);
			// 失敗したら
			if (index == -1) {
				// FindString matches the first item that starts with key, ignoring case; with no
				// match, the first item is chosen.
				index = 0;
			}
			cmbCondition.SelectedIndex = index;
		}
		
		/// <summary>
		/// リセット(文字列指定)
		/// </summary>
		public void Reset(DBRadioParts rp, string key)
		{
			// The list must be refilled before key is looked up in it.
			Reset(rp);
			Reset(key);
		}
		
		#region ISQLSearch Member
		/// <summary>
		/// 種別名
		/// </summary>
		public string TypeName
		{
			get
			{
				return "Radio";
			}
		}
		
		/// <summary>
		/// シリアライズ用の文字列
		/// </summary>
		public string[] ExportValues
		{
			get
			{
				// 出力部品はリセットから推定する
				return new string[]{TypeName,cmbCondition.SelectedIndex.ToString()};
			}
		}
		
		/// <summary>
		/// SQL比較文作成
		/// </summary>
		/// <param name="sb">SQL文を書き出すストリーム</param>
		public void AppendSQLValue(StringBuilder sb)
		{
			sb.AppendFormat("{0}.{1}=",tablename,fieldname);
			if (rp.AsInteger) {
				sb.Append(Value);
			}else{
				// Single quotes are doubled for the SQL literal, so it's becomes 'it''s'; an
				// integer choice such as 2 is written bare, as table.field=2.
				sb.AppendFormat("'{0}'",Convert.ToString(Value).Replace("'", "''"));
			}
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
