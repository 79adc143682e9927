/*
 * Edits one search condition on a check-box field whose stored values are "T" or other, and turns
 * it into a SQL comparison. The saved state is "1" or "0" through ExportValues and comes back
 * through Reset(string); TableName and FieldName must be set before AppendSQLValue.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace EvreMex.DBForm.List
{
	/// <summary>
	/// 検索条件定義コントロール(チェックボックス)
	/// チェックボックス部品は "T" / "F" で保存されます。
	/// </summary>
	public class CheckDefCtrl : UserControl, ISQLSearch
	{
		private string tablename;
		private string fieldname;
		private CheckBox chkCondition;

		public CheckDefCtrl()
		{
			this.chkCondition = new CheckBox();
			this.SuspendLayout();
			this.chkCondition.Dock = DockStyle.Top;
			this.chkCondition.Name = "chkCondition";
			this.chkCondition.Text = "Checked";
			this.chkCondition.Size = new Size(330, 20);
			this.chkCondition.TabIndex = 0;
			this.Controls.Add(this.chkCondition);
			this.Name = "CheckDefCtrl";
			this.Size = new Size(330, 23);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// リセット(チェックあり)
		/// </summary>
		public void Reset()
		{
			chkCondition.Checked = true;
		}

		/// <summary>
		/// リセット(保存した値 "1" / "0")
		/// </summary>
		public void Reset(string value)
		{
			// Accepts "1" or a case-insensitive "True"; null, "0" or any other text leaves the box
			// unchecked.
			chkCondition.Checked = (value == "1" || string.Compare(value, "True", true) == 0);
		}

		#region ISQLSearch メンバ

		public string TypeName
		{
			get { return "Check"; }
		}

		/// <summary>
		/// シリアライズ用の文字列
		/// </summary>
		public string[] ExportValues
		{
			get { return new string[] { TypeName, chkCondition.Checked ? "1" : "0" }; }
		}

		/// <summary>
		/// SQL比較文作成 (チェックなしは "T" 以外と未設定)
		/// </summary>
		public void AppendSQLValue(StringBuilder sb)
		{
			// With table "T" and field "F", checked gives T.F='T' and unchecked gives (T.F IS NULL
			// OR T.F<>'T'), so NULL rows count as unchecked.
			if (chkCondition.Checked)
				sb.AppendFormat("{0}.{1}='T'", tablename, fieldname);
			else
				sb.AppendFormat("({0}.{1} IS NULL OR {0}.{1}<>'T')", tablename, fieldname);
		}

		public string TableName
		{
			get { return tablename; }
			set { tablename = value; }
		}

		public string FieldName
		{
			get { return fieldname; }
			set { fieldname = value; }
		}

		#endregion
	}
}
