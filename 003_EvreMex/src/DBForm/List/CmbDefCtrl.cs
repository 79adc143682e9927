/*
 * Edits one text search condition on a field that refers to another table, and writes it as a
 * subquery against that table. One Reset overload fills the field list from the referenced card's
 * text attributes and another fills it from a child table's text columns; islist records which one
 * was used. The saved-state Reset succeeds only after the matching list reset, because it looks
 * the stored field up among the current items. AppendSQLValue combines the chosen field, the typed
 * text and the match position from cmbPos.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using EvreMex.Database;
using EvreMex.Plugin;

namespace EvreMex.DBForm.List
{
	/// <summary>
	/// 検索条件定義コントロール(参照テーブル)
	/// コンボボックス部品は参照先のカードの属性 (タイトル等) で、内部リスト部品は子テーブルの部品で探します。
	/// 条件は参照先テーブルへの副問い合わせで書くので、呼び出し側で参照テーブル (ReferenceName) を
	/// FROM に加えなくても正しく動きます。
	/// </summary>
	public class CmbDefCtrl : UserControl, ISQLSearch
	{
		/// <summary>探す項目</summary>
		private class FieldItem
		{
			/// <summary>
			/// Column name used in the SQL; text is only the label shown in the combo box.
			/// </summary>
			public string field;
			public string text;
			public override string ToString() { return text; }
		}

		private string tablename;
		private string fieldname;
		private string reftable;
		private bool islist;

		private ComboBox cmbField;
		private TextBox txtCondition;
		private ComboBox cmbPos;

		public CmbDefCtrl()
		{
			this.cmbField = new ComboBox();
			this.txtCondition = new TextBox();
			this.cmbPos = new ComboBox();
			this.SuspendLayout();
			// 
			// cmbField
			// 
			this.cmbField.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbField.Location = new Point(0, 0);
			this.cmbField.Size = new Size(330, 20);
			this.cmbField.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.cmbField.Name = "cmbField";
			this.cmbField.TabIndex = 0;
			// 
			// txtCondition
			// 
			this.txtCondition.Location = new Point(0, 24);
			this.txtCondition.Size = new Size(230, 19);
			this.txtCondition.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.txtCondition.Name = "txtCondition";
			this.txtCondition.TabIndex = 1;
			// 
			// cmbPos
			// 
			this.cmbPos.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbPos.Location = new Point(234, 24);
			this.cmbPos.Size = new Size(96, 20);
			this.cmbPos.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.cmbPos.Name = "cmbPos";
			this.cmbPos.TabIndex = 2;
			// WordScene の順
			this.cmbPos.Items.AddRange(new object[] { "Exact", "Contains", "Begins with", "Ends with" });
			// cmbPos indexes are cast to WordScene in AppendMatch, so the item order must stay
			// aligned with that enum.
			this.cmbPos.SelectedIndex = (int)WordScene.Contain;
			// 
			// CmbDefCtrl
			// 
			this.Controls.Add(this.cmbField);
			this.Controls.Add(this.txtCondition);
			this.Controls.Add(this.cmbPos);
			this.Name = "CmbDefCtrl";
			this.Size = new Size(330, 46);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>参照テーブル名</summary>
		public string ReferenceName
		{
			get { return reftable; }
		}

		/// <summary>
		/// コンボボックス部品用のリセット (参照先カードの属性から選びます)
		/// </summary>
		/// <param name="reftable">参照先テーブル</param>
		/// <param name="attributes">属性と、その属性を持つ参照先の項目名</param>
		public void Reset(string reftable, Dictionary<DBAttrType, string> attributes)
		{
			this.reftable = reftable;
			this.islist = false;
			cmbField.Items.Clear();
			foreach (KeyValuePair<DBAttrType, string> pair in attributes)
			{
				// 文字の属性だけを探せます
				if (pair.Key != DBAttrType.Title && pair.Key != DBAttrType.Category &&
					pair.Key != DBAttrType.Main && pair.Key != DBAttrType.ImagePath)
					continue;
				if (string.IsNullOrEmpty(pair.Value))
					continue;
				// The label shows the attribute and its column; for example, a Title attribute
				// stored in column NAME reads "Title (NAME)".
				cmbField.Items.Add(new FieldItem { field = pair.Value, text = string.Format("{0} ({1})", pair.Key, pair.Value) });
			}
			ResetCondition();
		}

		/// <summary>
		/// 内部リスト部品用のリセット (子テーブルの部品から選びます)
		/// </summary>
		/// <param name="reftable">子テーブル</param>
		/// <param name="parts">子テーブルのフォームの部品</param>
		public void Reset(string reftable, IEnumerable<DBPartsOnForm> parts)
		{
			this.reftable = reftable;
			this.islist = true;
			cmbField.Items.Clear();
			foreach (DBPartsOnForm p in parts)
			{
				SQLTypeDefine def = p.SQLTypeDefine;
				if (def.IsEmpty)
					continue;
				// 文字の列だけを探せます
				if (def.deftype.StartsWith("VARCHAR") || def.deftype.StartsWith("CHAR(") || def.deftype == "BLOB SUB_TYPE 1")
					cmbField.Items.Add(new FieldItem { field = def.name, text = p.ToString() });
			}
			ResetCondition();
		}

		private void ResetCondition()
		{
			// With no searchable field nothing is selected, and AppendSQLValue then writes a
			// condition that matches no row.
			if (cmbField.Items.Count > 0)
				cmbField.SelectedIndex = 0;
			txtCondition.Text = string.Empty;
			cmbPos.SelectedIndex = (int)WordScene.Contain;
		}

		/// <summary>
		/// 保存した条件から戻します
		/// (value は [0] 対象, [1] 演算子, [2] 種別名, [3] 項目名, [4] 文字列, [5] 一致位置)
		/// </summary>
		/// <param name="isList">内部リスト部品の条件か</param>
		/// <param name="value">保存した値</param>
		/// <returns>戻せた場合 true</returns>
		public bool Reset(bool isList, string[] value)
		{
			// The list kind and the field list come from the last Reset, so a condition saved for
			// the other kind of part, or an array shorter than six entries, is refused without any
			// change.
			if (isList != this.islist || value.Length < 6)
				return false;
			int pos;
			// A non-numeric or out-of-range position is refused before anything changes, so a bad
			// entry never leaves the control partly restored.
			if (!int.TryParse(value[5], out pos) || pos < 0 || pos >= cmbPos.Items.Count)
				return false;
			foreach (FieldItem item in cmbField.Items)
			{
				// Field names are compared case-insensitively; if the saved field is no longer
				// offered, the method returns false and the current state is kept.
				if (string.Compare(item.field, value[3], true) == 0)
				{
					cmbField.SelectedItem = item;
					txtCondition.Text = value[4];
					cmbPos.SelectedIndex = pos;
					return true;
				}
			}
			return false;
		}

		#region ISQLSearch メンバ

		public string TypeName
		{
			get { return "Reference"; }
		}

		public string[] ExportValues
		{
			get
			{
				FieldItem item = cmbField.SelectedItem as FieldItem;
				// Type name, field, text and position here are in the same order as entries [2] to
				// [5] that Reset(bool, string[]) reads back.
				return new string[]
				{
					TypeName, item == null ? string.Empty : item.field, txtCondition.Text, cmbPos.SelectedIndex.ToString()
				};
			}
		}

		/// <summary>
		/// SQL比較文作成
		/// コンボボックス: T.項目 IN (SELECT ID FROM 参照先 WHERE 条件)
		/// 内部リスト: T.ID IN (SELECT REFID FROM 子テーブル WHERE 条件)
		/// </summary>
		public void AppendSQLValue(StringBuilder sb)
		{
			FieldItem item = cmbField.SelectedItem as FieldItem;
			if (item == null || string.IsNullOrEmpty(reftable))
			{
				// 探せる項目が無い場合は何も一致しません
				sb.Append("1=0");
				return;
			}
			if (islist)
				sb.AppendFormat("{0}.{1} IN (SELECT R.{2} FROM {3} R WHERE ", tablename, FirebirdTable.str_id, FirebirdTable.str_refid, reftable);
			else
				sb.AppendFormat("{0}.{1} IN (SELECT R.{2} FROM {3} R WHERE ", tablename, fieldname, FirebirdTable.str_id, reftable);
			AppendMatch(sb, "R." + item.field);
			sb.Append(")");
		}

		/// <summary>文字列の一致条件 (StringDefCtrl と同じ書き方)</summary>
		private void AppendMatch(StringBuilder sb, string column)
		{
			// Doubling single quotes keeps the typed text inside the SQL literal; for example,
			// O'Neil becomes O''Neil.
			string val = txtCondition.Text.Replace("'", "''");
			WordScene sc = (WordScene)cmbPos.SelectedIndex;
			if (sc == WordScene.Entirety)
			{
				sb.AppendFormat("{0}='{1}'", column, val);
				return;
			}
			// For LIKE, the escape character, % and _ are prefixed with a backslash so they match
			// literally; for example, 50%_a with "Begins with" becomes '50\%\_a%' with ESCAPE '\'.
			val = val.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_");
			switch (sc)
			{
				case WordScene.Head: val += "%"; break;
				case WordScene.Tail: val = "%" + val; break;
				// Contains and any unrecognised position wrap the text in % on both sides.
				default: val = "%" + val + "%"; break;
			}
			sb.AppendFormat("{0} LIKE '{1}' ESCAPE '\\'", column, val);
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
