/*
 * Grid that shows one row per child-table card for an inner-list part. Initialize binds the child
 * table and leaves only the ID column. AppendColumn then adds one column per part, with a column
 * type chosen by the part's kind. CreateSelectCommand turns the column names into the SELECT list,
 * and AppendRow fills each result row in by column name. AppendNewCard inserts a card into the
 * child table, while RemoveSelectedCards leaves all database work to its OnRemoveSelectedRows
 * handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using EvreMex.Database;
using EvreMex.DBForm.List;
using EvreMex.Plugin;

namespace EvreMex.DBForm
{
	/// <summary>
	/// 内部リスト部品の一覧 (子テーブルのカードを 1 行ずつ表示するグリッド)。
	/// 列は子テーブルのフォームの部品ごとに作り、列名は部品名 (大文字) です。ID 列を必ず持ちます。
	/// </summary>
	public class VVListCtrl : DataGridView
	{
		private FirebirdTable reftable;

		/// <summary>選択した行を取り除く前に呼ばれます。Cancel で取り除きをやめます</summary>
		public event CancelEventHandler OnRemoveSelectedRows;

		public VVListCtrl()
		{
			// Rows are added and removed only through AppendRow, AppendNewCard and
			// RemoveSelectedCards, not by the user.
			AllowUserToAddRows = false;
			AllowUserToDeleteRows = false;
			AllowUserToResizeRows = false;
			SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			MultiSelect = true;
			RowHeadersVisible = false;
			ReadOnly = true;
			AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
		}

		/// <summary>
		/// Mono の CancelEdit (Esc) は、EndEdit と違い、フォーカスを持つ編集コントロールを捨てたあとグリッドへ
		/// フォーカスを戻さないので、キーもクリックも届かなくなります。Esc で編集をやめたらグリッドへ戻します
		/// </summary>
		protected override bool ProcessDataGridViewKey(KeyEventArgs e)
		{
			bool editing = IsCurrentCellInEditMode;
			bool done = base.ProcessDataGridViewKey(e);
			// The edit state is read before the base call, because handling Esc ends edit mode.
			if (editing && e.KeyCode == Keys.Escape)
				Focus();
			return done;
		}

		/// <summary>一覧に表示している子テーブル</summary>
		public FirebirdTable RefTable
		{
			get { return reftable; }
		}

		/// <summary>
		/// 子テーブルを設定し、ID 列だけの状態にします。
		/// </summary>
		/// <param name="reftable">子テーブル</param>
		/// <param name="data">子テーブルのフォーム定義</param>
		/// <param name="editable">一覧の中で値を編集できるようにするか</param>
		public void Initialize(FirebirdTable reftable, DBFormData data, bool editable)
		{
			this.reftable = reftable;
			Rows.Clear();
			Columns.Clear();
			// This applies to the whole grid; the ID column and columns of ReadOnly parts stay
			// read-only either way.
			ReadOnly = !editable;
			DataGridViewTextBoxColumn idcol = new DataGridViewTextBoxColumn();
			idcol.Name = FirebirdTable.str_id;
			idcol.HeaderText = FirebirdTable.str_id;
			idcol.ReadOnly = true;
			idcol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
			Columns.Add(idcol);
		}

		/// <summary>
		/// 部品の列を加えます。列を持たない部品 (ラベル、ボタン、内部リストなど) は加えません。
		/// </summary>
		/// <param name="index">フォームの中での部品の番号</param>
		/// <param name="part">部品</param>
		public void AppendColumn(int index, DBPartsOnForm part)
		{
			SQLTypeDefine def = part.SQLTypeDefine;
			// Parts with an empty SQL definition have no field to show, and a repeated UName would
			// add a second column with the same name.
			if (def.IsEmpty || Columns.Contains(part.UName))
				return;

			DataGridViewColumn col = CreateColumn(part);
			col.Name = part.UName;
			col.HeaderText = string.IsNullOrEmpty(part.Alias) ? part.Name : part.Alias;
			// Tag keeps the part so the column can be traced back to it.
			col.Tag = part;
			if (part.ReadOnly)
				col.ReadOnly = true;
			Columns.Add(col);
		}

		/// <summary>部品の種類に合った列を作ります</summary>
		private DataGridViewColumn CreateColumn(DBPartsOnForm part)
		{
			if (part is DBCheckParts)
			{
				DataGridViewCheckBoxColumn c = new DataGridViewCheckBoxColumn();
				c.CellTemplate = new CheckBoxCell();
				// "T" and "F" are the stored values for check parts; CheckBoxCell turns them into
				// bool for display.
				c.TrueValue = "T";
				c.FalseValue = "F";
				return c;
			}
			if (part is DBCalendarParts)
			{
				CalendarColumn c = new CalendarColumn();
				c.Format = ((DBCalendarParts)part).DateFormat;
				return c;
			}
			if (part is DBMaskParts)
			{
				MaskedTextBoxColumn c = new MaskedTextBoxColumn();
				c.Mask = ((DBMaskParts)part).Mask;
				return c;
			}
			if (part is DBRadioParts)
			{
				DBRadioParts r = (DBRadioParts)part;
				return new DataGridViewRadioColumn(r.Candidates, r.AsInteger);
			}
			if (part is DBComboParts && reftable != null)
			{
				try
				{
					// The combo column shows values from the referenced table's combo cache. When
					// there is no referenced table name, or reading it throws, the part falls
					// through to a plain text column.
					string name = reftable.GetReferenceComboTableName(part.Name);
					if (!string.IsNullOrEmpty(name))
					{
						FirebirdTable t = new FirebirdTable(reftable.Database, name);
						t.CreateComboBoxCache();
						return new DataGridViewImageComboBoxColumn(t.ComboBoxCache);
					}
				}
				catch (Exception)
				{
					// 参照先が読めない場合は ID のまま表示します
				}
			}
			DataGridViewTextBoxColumn tc = new DataGridViewTextBoxColumn();
			DBTextParts tp = part as DBTextParts;
			// Calculated parts and text parts whose input type is not String are right-aligned
			// like the ID column.
			if (part is DBCalculateParts || (tp != null && tp.InputType != SimpleTextType.String))
				tc.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
			return tc;
		}

		/// <summary>
		/// 検索に使える部品なら、その列で並べ替えられるようにします。
		/// </summary>
		public void AppendSearchIfEnable(DBPartsOnForm part)
		{
			if (!Columns.Contains(part.UName))
				return;
			string deftype = part.SQLTypeDefine.deftype ?? string.Empty;
			// Columns whose SQL type starts with BLOB cannot be sorted; every other column,
			// including one with a null type, sorts automatically.
			bool searchable = !deftype.StartsWith("BLOB");
			Columns[part.UName].SortMode = searchable ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
		}

		/// <summary>表示しているすべての行を消します</summary>
		public void Clear()
		{
			Rows.Clear();
		}

		/// <summary>
		/// 一覧の列を読む SELECT の列リスト ("ID,項目1,項目2...") を返します。
		/// </summary>
		public string CreateSelectCommand()
		{
			StringBuilder sb = new StringBuilder();
			foreach (DataGridViewColumn col in Columns)
			{
				// For example, columns ID, NAME and AGE give "ID,NAME,AGE"; names are used as
				// written, since they are the upper-case part names.
				if (sb.Length > 0)
					sb.Append(',');
				sb.Append(col.Name);
			}
			// A grid with no columns still selects the ID.
			if (sb.Length == 0)
				sb.Append(FirebirdTable.str_id);
			return sb.ToString();
		}

		/// <summary>
		/// カードを 1 行加えます (キーは列名 = 大文字の項目名)。
		/// </summary>
		/// <returns>加えた行</returns>
		public DataGridViewRow AppendRow(Hashtable row)
		{
			int index = Rows.Add();
			DataGridViewRow r = Rows[index];
			foreach (DataGridViewColumn col in Columns)
			{
				// A missing key and a DBNull value both leave the cell null, and a null row gives
				// an all-empty row.
				object v = (row == null) ? null : row[col.Name];
				r.Cells[col.Index].Value = Convert.IsDBNull(v) ? null : v;
			}
			return r;
		}

		/// <summary>
		/// 子テーブルに、いま表示しているカードを親とする新しいカードを作り、一覧に加えます。
		/// </summary>
		/// <returns>加えた行。カードを作れない場合は null</returns>
		public DataGridViewRow AppendNewCard()
		{
			DataBaseForm form = FindForm() as DataBaseForm;
			// A new card needs a child table, a hosting DataBaseForm and a current card with an ID
			// above 0.
			if (reftable == null || form == null || form.CurrentID <= 0)
				return null;
			// The new ID is one past the table's largest, for example 42 when MaxNumber is 41.
			int id = reftable.MaxNumber + 1;
			List<DictionaryEntry> entries = new List<DictionaryEntry>();
			// Only REFID is written, which links the new card to the current card.
			entries.Add(new DictionaryEntry(FirebirdTable.str_refid, form.CurrentID));
			reftable.Merge(id, entries);
			// The card is read back so the row shows stored values; if it cannot be read, no row
			// is added.
			Hashtable data = reftable.GetSingleFieldData(id);
			if (data == null)
				return null;
			DataGridViewRow row = AppendRow(data);
			// Only the new row is left selected.
			ClearSelection();
			row.Selected = true;
			return row;
		}

		/// <summary>
		/// 選択した行を取り除きます。OnRemoveSelectedRows がデータベースの処理をし、取り消すこともできます。
		/// </summary>
		public void RemoveSelectedCards()
		{
			if (SelectedRows.Count == 0)
				return;
			CancelEventArgs e = new CancelEventArgs();
			if (OnRemoveSelectedRows != null)
				OnRemoveSelectedRows(this, e);
			// A handler that sets Cancel keeps every row.
			if (e.Cancel)
				return;
			// Selected rows are copied first, because removing a row changes SelectedRows while it
			// is being enumerated.
			List<DataGridViewRow> rows = new List<DataGridViewRow>();
			foreach (DataGridViewRow r in SelectedRows)
				rows.Add(r);
			foreach (DataGridViewRow r in rows)
				Rows.Remove(r);
		}

		/// <summary>
		/// カードの "T"/"F" を bool で持つチェックボックスのセル。Mono の DataGridViewCheckBoxCell は
		/// TrueValue/FalseValue を見ず、bool の値だけをチェックとして描き、クリックで bool を入れます
		/// (bool はデータベースが "T"/"F" で書きます)
		/// </summary>
		private class CheckBoxCell : DataGridViewCheckBoxCell
		{
			protected override bool SetValue(int rowIndex, object value)
			{
				// Strings become bool: "T" is true and any other string, including "F", is false.
				// Values that are not strings, such as bool, pass through unchanged.
				return base.SetValue(rowIndex, value is string ? (object)((string)value == "T") : value);
			}
		}
	}
}
