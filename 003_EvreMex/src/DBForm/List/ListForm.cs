/*
 * Shows a table's cards as grid rows and writes each committed cell edit straight back to the
 * table. Columns come from the stored form's parts, or from the raw table fields when there is no
 * form, and the saved column order is reapplied. Every load goes through LoadRows, which remembers
 * the SQL and the ID filter so that NotifyUpdate can repeat the same view when another screen
 * changes the table. The loading flag is raised around every programmatic change to rows or cells
 * so that OnCellValueChanged does not write those values back. Script handlers on OnReadCard,
 * OnWriteCard and OnDeleteCard can veto writes and deletes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using EvreMex.Database;
using EvreMex.Plugin;
using EvreMex.Script;
using EvreMex.Shortcuts;
using EvreMex.Tool;

using P = EvreMex.Plugin.Properties.Resources;

namespace EvreMex.DBForm.List
{
	/// <summary>
	/// リスト フォーム (テーブルのカードを一覧で表示・編集する画面)。
	/// 列はフォームの部品ごと (フォームが無いテーブルはテーブルの項目ごと)、行はカードです。
	/// セルの編集はそのままテーブルへ書き込みます。
	/// </summary>
	public class ListForm : Form, IVVForm, INotifyUpdate
	{
		private readonly TreeNode projectnode;
		private readonly FirebirdTable table;

		/// <summary>フォーム定義 (フォームが保存されていないテーブルでは null)</summary>
		private DBFormData formdata;
		/// <summary>フォーム上のすべての部品</summary>
		private List<DBPartsOnForm> parts = new List<DBPartsOnForm>();

		/// <summary>カードの一覧 (スクリプトが親を見るので、このフォームの直接の子です)</summary>
		private VVListCtrl grid;
		private ToolStrip tool;
		private StatusStrip status;
		private ToolStripStatusLabel lblCount;
		private VVScript script;

		/// <summary>いま一覧に出している SQL</summary>
		private string lastsql;
		/// <summary>全文検索で選んだカード (null は条件どおりすべて)</summary>
		private HashSet<int> idfilter;

		/// <summary>一覧を読み込み中 (セルの変更を書き込まない)</summary>
		private bool loading;
		/// <summary>最後に readcard を通知したカード</summary>
		private int readid;
		/// <summary>列の並びを変えたか</summary>
		private bool orderchanged;

		/// <summary>
		/// The order matters: columns must exist before the script binds parts to the grid, and
		/// rows are loaded last so the first read-card notification comes after the script has been
		/// evaluated.
		/// </summary>
		public ListForm(TreeNode projectnode, FirebirdTable table)
		{
			this.projectnode = projectnode;
			this.table = table;
			this.Text = table.Alias;

			grid = new VVListCtrl();
			grid.Dock = DockStyle.Fill;
			grid.AllowUserToOrderColumns = true;
			grid.CellValueChanged += OnCellValueChanged;
			grid.CurrentCellDirtyStateChanged += OnCurrentCellDirtyStateChanged;
			grid.CurrentCellChanged += OnCurrentCellChanged;
			// Reordering done by LoadColumns itself happens with loading set, so only the user's
			// drags are saved on close.
			grid.ColumnDisplayIndexChanged += (s, e) => { if (!loading) orderchanged = true; };
			// Conversion errors in cells are not thrown as exceptions.
			grid.DataError += (s, e) => { e.ThrowException = false; };

			tool = new ToolStrip();
			tool.GripStyle = ToolStripGripStyle.Hidden;
			ToolStripDropDownButton find = new ToolStripDropDownButton(P.img_Find);
			find.ToolTipText = P.str_Find;
			find.DropDownItems.Add(EvreMex.Properties.Resources.str_sc_Search, P.img_Find, (s, e) => SearchByCondition());
			find.DropDownItems.Add(Properties.Resources.str_lst_SQL, null, (s, e) => SearchBySQL());
			find.DropDownItems.Add(Properties.Resources.str_lst_FullText, null, (s, e) => SearchFullText());
			tool.Items.Add(find);
			tool.Items.Add(CreateButton(P.img_Replace, P.str_Replace, (s, e) => ReplaceText()));
			// Refresh drops any search condition or ID filter and shows every card again.
			tool.Items.Add(CreateButton(Properties.Resources.img_Refresh, Properties.Resources.str_Refresh, (s, e) => ShowCards(null, null)));
			tool.Items.Add(new ToolStripSeparator());
			tool.Items.Add(CreateButton(P.img_Delete, EvreMex.Properties.Resources.str_DeleteCard, (s, e) => DeleteSelectedCards()));

			status = new StatusStrip();
			lblCount = new ToolStripStatusLabel();
			status.Items.Add(lblCount);

			Controls.Add(grid);
			ClientSize = new System.Drawing.Size(640, 400);

			LoadColumns();
			LoadScript();
			ShowCards(null, null);
		}

		private static ToolStripButton CreateButton(System.Drawing.Image image, string tip, EventHandler click)
		{
			ToolStripButton button = new ToolStripButton(null, image, click);
			button.ToolTipText = tip;
			return button;
		}

		public event CardEventHandler OnReadCard;
		public event CardEventHandler OnWriteCard;
		public event CardEventHandler OnDeleteCard;

		/// <summary>一覧の表 (スクリプトとテストが使います)</summary>
		public DataGridView GridView
		{
			get { return grid; }
		}

		/// <summary>
		/// スクリプトのエラーを表示します
		/// </summary>
		public void ShowErrorMessage(ScriptException se)
		{
			MessageBox.Show(this, se.Message, P.str_Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		#region 列とスクリプト

		/// <summary>
		/// フォームの部品から列を作り、保存した列の並びを戻します
		/// </summary>
		private void LoadColumns()
		{
			byte[] define;
			Dictionary<DBAttrType, string> attributes;
			string code;
			table.ReadFormDefine(out define, out attributes, out code);
			// formdata is created only when a form definition is stored; otherwise parts stays an
			// empty list, so search, replace and the script see no parts.
			if (define != null)
			{
				formdata = new DBFormData(table);
				parts = formdata.EnumAllParts();
			}

			loading = true;
			grid.Initialize(table, formdata, true);
			if (formdata != null)
			{
				for (int i = 0; i < parts.Count; i++)
				{
					grid.AppendColumn(i, parts[i]);
					grid.AppendSearchIfEnable(parts[i]);
				}
			}
			else
			{
				// フォームが無いテーブルは項目をそのまま文字で並べます
				foreach (FbFieldData f in table.GetTableFields())
				{
					// The FirebirdTable.str_id field and non-text BLOBs (any sub type other than
					// 1) get no column.
					if (f.fieldname == FirebirdTable.str_id || (f.type == "BLOB" && f.blobtype != 1))
						continue;
					DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn();
					col.Name = col.HeaderText = f.fieldname;
					grid.Columns.Add(col);
				}
			}

			List<string> order = table.ReadListOrder();
			int index = 0;
			foreach (string name in order)
			{
				// Saved names are upper-cased to match column names, and unknown names are skipped
				// without using up a position. For example, saved [b, x, a] with no column X puts
				// B at 0 and A at 1.
				if (name != null && grid.Columns.Contains(name.ToUpper()))
					grid.Columns[name.ToUpper()].DisplayIndex = index++;
			}
			loading = false;
		}

		/// <summary>
		/// フォームのスクリプトを一覧に結び付けて実行します
		/// </summary>
		private void LoadScript()
		{
			// A table without a form or with empty script code runs no script.
			if (formdata == null || string.IsNullOrEmpty(formdata.ScriptCode))
				return;
			try
			{
				script = new VVScript(table, this, formdata.ScriptCode);
				script.AppendPartsScript(new DBListForm(), grid);
				foreach (DBPartsOnForm p in parts)
					script.AppendPartsScript(p, grid);
				script.EvaluateScript();
			}
			catch (ScriptException se)
			{
				// A script error is shown, and the form still opens with its columns and rows.
				ShowErrorMessage(se);
			}
		}

		/// <summary>
		/// 列の並びを変えていたら保存します
		/// </summary>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (orderchanged)
			{
				List<DataGridViewColumn> cols = new List<DataGridViewColumn>();
				foreach (DataGridViewColumn c in grid.Columns)
					cols.Add(c);
				// Sorting by DisplayIndex stores the names in on-screen left-to-right order, which
				// is the order LoadColumns applies again.
				cols.Sort((a, b) => a.DisplayIndex - b.DisplayIndex);
				List<string> names = new List<string>();
				foreach (DataGridViewColumn c in cols)
					names.Add(c.Name);
				table.StoreListOrder(names);
			}
			base.OnFormClosed(e);
		}

		#endregion

		#region カードの表示

		/// <summary>
		/// カードを一覧に出します
		/// </summary>
		/// <param name="where">条件 (別名 T のテーブルに対する WHERE の後ろ)。null はすべて</param>
		/// <param name="ids">出すカードを ID で絞る場合の ID。null は条件どおりすべて</param>
		public void ShowCards(string where, HashSet<int> ids)
		{
			// With where "T.NAME='x'" this builds "SELECT <columns> FROM <table> T WHERE
			// T.NAME='x' ORDER BY T.<FirebirdTable.str_id>;"; a null or empty where drops the
			// WHERE part.
			string sql = string.Format("SELECT {0} FROM {1} T{2} ORDER BY T.{3};",
				grid.CreateSelectCommand(), table.TableName,
				string.IsNullOrEmpty(where) ? string.Empty : " WHERE " + where, FirebirdTable.str_id);
			LoadRows(sql, ids);
		}

		/// <summary>
		/// SQL の結果を一覧に出します。ids があればその ID の行だけを出します
		/// </summary>
		private void LoadRows(string sql, HashSet<int> ids)
		{
			// The command runs before the grid is cleared, so if it throws, the rows, lastsql and
			// idfilter keep their previous values.
			IFbResult result = table.Database.ExecCommand(sql);
			loading = true;
			grid.Rows.Clear();
			try
			{
				foreach (Hashtable row in result)
				{
					// The ID filter is applied to each row here rather than in the SQL, so every
					// row of the query is still read.
					if (ids != null && !ids.Contains(Convert.ToInt32(row[FirebirdTable.str_id])))
						continue;
					grid.AppendRow(row);
				}
			}
			finally
			{
				result.Close();
				loading = false;
			}
			lastsql = sql;
			idfilter = ids;
			UpdateCount();
			// Clearing readid makes RaiseReadCard announce the current card again even if it has
			// the same ID as before the reload.
			readid = 0;
			RaiseReadCard();
		}

		private void UpdateCount()
		{
			// Rows shown against the table's total card count; for example, "12 / 40".
			lblCount.Text = string.Format("{0} / {1}", grid.Rows.Count, table.Count);
		}

		/// <summary>ID の行を探します</summary>
		private DataGridViewRow FindRow(int id)
		{
			foreach (DataGridViewRow row in grid.Rows)
			{
				// int.Equals(object) is true only for a boxed Int32, so an ID stored as another
				// numeric type does not match.
				if (id.Equals(row.Cells[FirebirdTable.str_id].Value))
					return row;
			}
			return null;
		}

		/// <summary>行の値をテーブルから読み直します</summary>
		private void RefreshRow(DataGridViewRow row, int id)
		{
			string sql = string.Format("SELECT {0} FROM {1} T WHERE T.{2} = {3};",
				grid.CreateSelectCommand(), table.TableName, FirebirdTable.str_id, id);
			IFbResult result = null;
			// loading stays set until the finally block, so the cell reassignments below are not
			// written back, even if reading fails.
			loading = true;
			try
			{
				result = table.Database.ExecCommand(sql);
				if (result.MoveNext())
				{
					Hashtable ht = (Hashtable)result.Current;
					foreach (DataGridViewColumn col in grid.Columns)
					{
						object v = ht[col.Name];
						row.Cells[col.Index].Value = Convert.IsDBNull(v) ? null : v;
					}
				}
				else
				{
					// When the card no longer exists in the table, its row is dropped instead of
					// being refreshed.
					grid.Rows.Remove(row);
				}
			}
			finally
			{
				if (result != null) result.Close();
				loading = false;
			}
		}

		#endregion

		#region 編集とスクリプトの通知

		private static int RowID(DataGridViewRow row)
		{
			object v = row.Cells[FirebirdTable.str_id].Value;
			// A row without an ID gives 0, which WriteCard and RaiseReadCard treat as no card.
			return v == null ? 0 : Convert.ToInt32(v);
		}

		/// <summary>
		/// スクリプトへ通知します。false が返ったら処理を取りやめます
		/// </summary>
		private bool RaiseCardEvent(CardEventHandler handler, int id)
		{
			// With no handler attached, the action always goes ahead; a script error is reported
			// and also lets it go ahead.
			if (handler == null)
				return true;
			try
			{
				return handler(id);
			}
			catch (ScriptException se)
			{
				ShowErrorMessage(se);
				return true;
			}
		}

		private void RaiseReadCard()
		{
			DataGridViewRow row = grid.CurrentRow;
			int id = row == null ? 0 : RowID(row);
			// Moving between cells of the same row does not raise OnReadCard again.
			if (id == 0 || id == readid)
				return;
			readid = id;
			RaiseCardEvent(OnReadCard, id);
		}

		private void OnCurrentCellChanged(object sender, EventArgs e)
		{
			if (!loading)
				RaiseReadCard();
		}

		/// <summary>チェックボックスはクリックしたときに値を確定します</summary>
		private void OnCurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			// Committing at once makes a check-box click raise CellValueChanged, and so get
			// written, without first leaving the cell.
			if (grid.IsCurrentCellDirty && grid.CurrentCell is DataGridViewCheckBoxCell)
				grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}

		private void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (loading || e.RowIndex < 0 || e.ColumnIndex < 0)
				return;
			DataGridViewRow row = grid.Rows[e.RowIndex];
			DataGridViewColumn col = grid.Columns[e.ColumnIndex];
			if (col.Name == FirebirdTable.str_id)
				return;
			int id = RowID(row);
			// If the write is vetoed or the row has no ID, the row is read back from the table so
			// the grid drops the rejected value.
			if (!WriteCard(id, col.Name, row.Cells[e.ColumnIndex].Value))
				RefreshRow(row, id);
		}

		/// <summary>
		/// カードの 1 項目をテーブルへ書き込みます。スクリプトが取りやめた場合は false
		/// </summary>
		private bool WriteCard(int id, string field, object value)
		{
			if (id == 0 || !RaiseCardEvent(OnWriteCard, id))
				return false;
			// A cleared cell (null) is stored as DBNull.
			table.Update(id, new DictionaryEntry[] { new DictionaryEntry(field, value ?? DBNull.Value) });
			FormUtility.NotifyUpdate(projectnode, this, UpdateType.Change, table, id);
			return true;
		}

		/// <summary>
		/// 選んだカードを削除します
		/// </summary>
		public void DeleteSelectedCards()
		{
			List<DataGridViewRow> rows = new List<DataGridViewRow>();
			foreach (DataGridViewRow r in grid.SelectedRows)
				rows.Add(r);
			// When no whole row is selected, the row of the current cell is deleted.
			if (rows.Count == 0 && grid.CurrentRow != null)
				rows.Add(grid.CurrentRow);
			if (rows.Count == 0)
				return;
			if (MessageBox.Show(this, EvreMex.Properties.Resources.str_DeleteCard, P.str_Confirm,
				MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
				return;
			foreach (DataGridViewRow r in rows)
			{
				int id = RowID(r);
				// Cards whose delete is vetoed stay in the table and in the grid, and the loop
				// goes on with the rest.
				if (!RaiseCardEvent(OnDeleteCard, id))
					continue;
				table.Delete(id);
				loading = true;
				grid.Rows.Remove(r);
				loading = false;
				FormUtility.NotifyUpdate(projectnode, this, UpdateType.Delete, table, id);
			}
			UpdateCount();
		}

		#endregion

		#region 検索と置換

		/// <summary>検索の条件にできる部品 (列を持つ部品と内部リスト)</summary>
		private List<DBPartsOnForm> SearchableParts()
		{
			List<DBPartsOnForm> list = new List<DBPartsOnForm>();
			foreach (DBPartsOnForm p in parts)
			{
				// A part qualifies if it has its own SQL column or is an internal list part, which
				// CmbDefCtrl searches through its child table.
				if (!p.SQLTypeDefine.IsEmpty || p is DBInternalListParts)
					list.Add(p);
			}
			return list;
		}

		/// <summary>
		/// 条件を指定して検索します
		/// </summary>
		public void SearchByCondition()
		{
			using (SearchForm form = new SearchForm(table, SearchableParts()))
			{
				if (form.ShowDialog(this) == DialogResult.OK)
					ApplySearch(form);
			}
		}

		/// <summary>
		/// 検索条件フォームで作った条件でカードを出します
		/// </summary>
		public void ApplySearch(SearchForm form)
		{
			// A blank condition shows all cards.
			string query = form.SQLQuery.Trim();
			LoadWithMessage(() => ShowCards(query.Length == 0 ? null : query, null));
		}

		/// <summary>
		/// WHERE 句を直接書いて検索します
		/// </summary>
		public void SearchBySQL()
		{
			string select = string.Format("{0} FROM {1} T", grid.CreateSelectCommand(), table.TableName);
			using (SQLForm form = new SQLForm(select))
			{
				if (form.ShowDialog(this) != DialogResult.OK)
					return;
				// The command run is "SELECT " followed by form.SQLCommand, and the result
				// bypasses ShowCards, so no ID filter applies.
				LoadWithMessage(() => LoadRows("SELECT " + form.SQLCommand, null));
			}
		}

		/// <summary>検索を実行し、SQL の誤りはメッセージで知らせます</summary>
		private void LoadWithMessage(MethodInvoker load)
		{
			try
			{
				load();
			}
			catch (FirebirdSql.Data.FirebirdClient.FbException ex)
			{
				MessageBox.Show(this, ex.Message, P.str_DBError, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>文字列が検索語に一致するかを調べる関数を作ります</summary>
		private static Predicate<string> CreateMatcher(FullTextForm form)
		{
			if (form.WordTypeIsRegex)
			{
				Regex re = new Regex(form.Keyword, form.RegexOption);
				return re.IsMatch;
			}
			AmbigiousSearch ambi = new AmbigiousSearch(form.Keyword, form.Thesaurus, form.AmbigiousOption);
			return ambi.Search;
		}

		/// <summary>
		/// 全文検索 (正規表現またはあいまい検索) をします
		/// </summary>
		public void SearchFullText()
		{
			using (FullTextForm form = new FullTextForm(parts))
			{
				if (form.ShowDialog(this) == DialogResult.OK)
					ApplyFullText(form);
			}
		}

		/// <summary>
		/// 全文検索フォームの指定で探し、その結果を一覧に出します
		/// </summary>
		public void ApplyFullText(FullTextForm form)
		{
			Predicate<string> match = CreateMatcher(form);
			string field = form.Target.UName;

			HashSet<int> shown = new HashSet<int>();
			foreach (DataGridViewRow row in grid.Rows)
				shown.Add(RowID(row));

			// 新規と追加はテーブル全体から、絞込みと除外は一覧の中から探します
			bool whole = form.SearchType == SearchType.New || form.SearchType == SearchType.Append;
			HashSet<int> found = new HashSet<int>();
			IFbResult result = null;
			try
			{
				// Every card's ID and target field are read; cards whose field value is not a
				// string, such as DBNull, never match.
				result = table.Database.ExecCommand(string.Format("SELECT {0}, {1} FROM {2};", FirebirdTable.str_id, field, table.TableName));
				foreach (Hashtable ht in result)
				{
					int id = Convert.ToInt32(ht[FirebirdTable.str_id]);
					string text = ht[field] as string;
					if ((whole || shown.Contains(id)) && text != null && match(text))
						found.Add(id);
				}
			}
			finally
			{
				if (result != null) result.Close();
			}

			// Example with shown {1,2,3}: New finding {2,5} shows {2,5}; Append finding {2,5}
			// shows {1,2,3,5}; Exclude finding {2} among the shown shows {1,3}; any other type
			// finding {2} among the shown shows {2}.
			switch (form.SearchType)
			{
				case SearchType.Append:
					found.UnionWith(shown);
					break;
				case SearchType.Exclude:
					shown.ExceptWith(found);
					found = shown;
					break;
			}
			// No WHERE is passed, so the ID set alone picks the rows; it is also kept as idfilter
			// for later reloads.
			ShowCards(null, found);
		}

		/// <summary>置換の関数を作ります</summary>
		private static Converter<string, string> CreateReplacer(TextReplaceForm form)
		{
			string before = form.Before, after = form.After;
			switch (form.ReplaceType)
			{
				case ReplaceType.Regex:
					Regex re = new Regex(before, form.RegexOption);
					return s => re.Replace(s, after);
				case ReplaceType.Ambiguous:
					AmbigiousSearch ambi = new AmbigiousSearch(before, form.Thesaurus, form.AmbigiousOption);
					return s => ambi.Replase(s, after);
				default:
					// The plain replacement is an ordinal, case-sensitive string.Replace.
					return s => s.Replace(before, after);
			}
		}

		/// <summary>
		/// 一覧にあるカードの 1 項目の文字を置き換えます
		/// </summary>
		public void ReplaceText()
		{
			using (TextReplaceForm form = new TextReplaceForm(parts))
			{
				if (form.ShowDialog(this) == DialogResult.OK)
					ApplyReplace(form);
			}
		}

		/// <summary>
		/// 置換フォームの指定で、一覧にあるカードの文字を置き換えます
		/// </summary>
		public void ApplyReplace(TextReplaceForm form)
		{
			string field = form.Target.UName;
			// The target must be a column in the grid, because only the cards and values shown are
			// replaced.
			if (!grid.Columns.Contains(field))
				return;
			Converter<string, string> replace = CreateReplacer(form);
			foreach (DataGridViewRow row in grid.Rows)
			{
				string text = row.Cells[field].Value as string;
				if (text == null)
					continue;
				string replaced = replace(text);
				// Unchanged text is skipped so no write or script event happens for it.
				if (replaced == text)
					continue;
				int id = RowID(row);
				// A vetoed card keeps its old text in the grid.
				if (!WriteCard(id, field, replaced))
					continue;
				// loading is set so that writing the new text into the cell does not start a
				// second write through OnCellValueChanged.
				loading = true;
				row.Cells[field].Value = replaced;
				loading = false;
			}
		}

		#endregion

		#region キー

		/// <summary>
		/// 検索・置換などのショートカット キーを処理します
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Shortcuts this form does not handle fall through to normal key processing.
			switch (ShortcutExecutor.GetShortcutType((Shortcut)keyData))
			{
				case ShortcutType.Search:
					SearchByCondition();
					return true;
				case ShortcutType.Replace:
					ReplaceText();
					return true;
				case ShortcutType.DeleteCard:
					DeleteSelectedCards();
					return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		#endregion

		#region INotifyUpdate

		/// <summary>
		/// ほかの画面がテーブルを変えたときに呼ばれます (別スレッドから)
		/// </summary>
		public void NotifyUpdate(UpdateType type, FirebirdTable t, object[] param)
		{
			// BeginInvoke needs a window handle, so the form ignores changes to other tables and
			// calls made before it is shown or after it is disposed.
			if (t == null || t.TableName != table.TableName || IsDisposed || !IsHandleCreated)
				return;
			BeginInvoke((MethodInvoker)delegate
			{
				// The form may have closed between BeginInvoke and this delegate running.
				if (IsDisposed)
					return;
				// param[0] is taken as the card ID only when it is an int; otherwise the whole
				// view is reloaded.
				int id = (param != null && param.Length > 0 && param[0] is int) ? (int)param[0] : 0;
				DataGridViewRow row = id == 0 ? null : FindRow(id);
				if (row != null && type == UpdateType.Delete)
				{
					loading = true;
					grid.Rows.Remove(row);
					loading = false;
					UpdateCount();
				}
				else if (row != null)
				{
					RefreshRow(row, id);
				}
				else
				{
					// 一覧に無いカード (新しいカードなど) は条件で出し直します
					LoadRows(lastsql, idfilter);
				}
			});
		}

		#endregion

		#region IVVForm

		public ToolStrip MainToolStrip { get { return tool; } }
		public ToolStrip SubToolStrip { get { return null; } }
		public StatusStrip StatusStrip { get { return status; } }
		public TreeNode ProjectNode { get { return projectnode; } }
		public EnableType EnableMenus { get { return EnableType.NONE; } }
		public void OnClickSave(bool saveas) { }
		public void OnClickPrint() { }

		#endregion
	}
}
