/*
 * A window that shows and edits one record ("card") of a table at a time. Its parts, layout,
 * background and script come from the form definition stored with the table. The constructor
 * builds the controls, toolbars and script, then shows the first card. Every navigation goes
 * through ConfirmChange and ReadCard, which offer to write a modified card before another is
 * loaded. ApplyCard writes plain columns, then sub-entries, then recalculated stored results,
 * tells other windows and reloads. Updates from other windows arrive through NotifyUpdate and may
 * refresh combo caches or reload the current card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EvreMex.Component;
using EvreMex.Database;
using EvreMex.Plugin;
using EvreMex.Script;
using EvreMex.Shortcuts;
using EvreMex.Tool;
using AppRes = EvreMex.Properties.Resources;
using PlugRes = EvreMex.Plugin.Properties.Resources;

namespace EvreMex.DBForm
{
	/// <summary>
	/// カード型フォーム (テーブルのカードを 1 枚ずつ表示・編集する画面)。
	/// テーブルに格納されたフォーム定義から部品を作り、フォームのスクリプトを実行します。
	/// </summary>
	public class DataBaseForm : Form, IVVForm, INotifyUpdate
	{
		/// <summary>
		/// Static, so every card window shares one skip size. It defaults to 10 and SkipCards keeps
		/// it at 1 or more.
		/// </summary>
		private static int skipcards = 10;
		private readonly TreeNode projectnode;
		private readonly FirebirdTable table;
		/// <summary>フォーム定義</summary>
		private readonly DBFormData data;
		/// <summary>タブの中も含めたすべての部品</summary>
		private readonly List<DBPartsOnForm> allparts;
		/// <summary>フォームのスクリプト (コードが無いときは null)</summary>
		private VVScript script;
		/// <summary>表示しているカードの ID (テーブルに無ければ新規カード)</summary>
		private int currentid;
		/// <summary>カードの読み書きの間 true</summary>
		private bool windowlocked;
		/// <summary>変更されたカードを確認せずに書き込む (ChangeInfoForm で「すべて」)</summary>
		private bool applyall;
		/// <summary>コンボが関連付いているテーブル</summary>
		private readonly Dictionary<DBComboParts, FirebirdTable> combotables = new Dictionary<DBComboParts, FirebirdTable>();

		private ToolStrip maintool;
		private StatusStrip statusstrip;
		private ToolStripLabelID lbID;
		private ToolStripLabel lbCount;
		private ToolStripStatusLabel lbStatus;
		private ToolStripDropDownButton btPartsMenu;
		private ToolStripButton btTop, btSkipPrev, btPrev, btNext, btSkipForward, btLast, btDelete;

		public DataBaseForm(TreeNode pnode, FirebirdTable table)
		{
			projectnode = pnode;
			this.table = table;
			Text = table.AliasName;

			data = new DBFormData(table);
			data.form.Form = this;
			// The client size comes from the definition. A definition that is not resizable gets a
			// fixed border with no maximize box.
			ClientSize = data.form.Size;
			if (!data.form.Changeable)
			{
				FormBorderStyle = FormBorderStyle.FixedSingle;
				MaximizeBox = false;
			}
			if (data.form.Background != null)
			{
				BackgroundImage = data.form.Background;
				// ImageLayout.None draws the background once at the top-left without stretching,
				// matching the positions of the parts.
				BackgroundImageLayout = ImageLayout.None;
			}
			// Lets parts placed outside the client area be reached by scrolling.
			AutoScroll = true;

			// 部品を作る (タブのページには入れ子の部品を作る)
			allparts = data.EnumAllParts();
			SuspendLayout();
			CreateParts(data.Parts, this);
			ResumeLayout();

			// The strips must exist before the script runs and before the first card is read.
			// ShowErrorMessage writes to lbStatus, and ReadCard ends in UpdateMenu, which sets the
			// toolbar labels and buttons.
			CreateStrips();
			CreateScript(data.ScriptCode);

			ReadCard(FirstID());
		}

		#region 部品の生成

		/// <summary>
		/// Parts inside a tab are created recursively on the matching page; Pages[i] pairs with
		/// TabPages[i]. Combo and internal list parts get their relation handlers, and any relation
		/// already stored for the table is attached right away.
		/// </summary>
		private void CreateParts(List<DBPartsOnForm> parts, Control parent)
		{
			foreach (DBPartsOnForm p in parts)
			{
				p.CreateControl(parent);
				if (p is DBTabParts)
				{
					DBTabParts tab = (DBTabParts)p;
					for (int i = 0; i < tab.Pages.Count; i++)
						CreateParts(tab.Pages[i].parts, tab.Tab.TabPages[i]);
				}
				else if (p is DBComboParts)
				{
					DBComboParts combo = (DBComboParts)p;
					combo.ChangeRelation += OnComboChangeRelation;
					combo.RemoveRelation += OnComboRemoveRelation;
					string tname = table.GetReferenceComboTableName(combo.Name);
					if (!string.IsNullOrEmpty(tname))
						AttachCombo(combo, tname);
				}
				else if (p is DBInternalListParts)
				{
					DBInternalListParts list = (DBInternalListParts)p;
					list.ChangeRelation += OnListChangeRelation;
					list.RemoveRelation += OnListRemoveRelation;
					string tname = table.GetReferenceInListTableName(list.Name);
					if (!string.IsNullOrEmpty(tname))
						list.CreateHeader(table, new FirebirdTable(table.Database, tname));
				}
				else if (p is DBTextBaseParts)
				{
					((DBTextBaseParts)p).OnGetCandidates += sender => table.GetCandidates(((DBPartsOnForm)sender).Name);
				}
			}
		}

		/// <summary>スクリプトを準備し、最上位のコードを実行します</summary>
		private void CreateScript(string code)
		{
			// With no code, script stays null, and every later script call is guarded by a null
			// check.
			if (string.IsNullOrEmpty(code)) return;
			script = new VVScript(table, this, code);
			// The form's own script is added before those of the parts, and the top-level code
			// runs once, after all of them are added.
			script.AppendPartsScript(data.form);
			foreach (DBPartsOnForm p in allparts)
				script.AppendPartsScript(p);
			try
			{
				script.EvaluateScript();
			}
			catch (ScriptException se)
			{
				// Script errors are only shown on the status bar and the window still opens. Other
				// exceptions leave the constructor.
				ShowErrorMessage(se);
			}
		}

		private ToolStripButton AddButton(string text, ShortcutType type)
		{
			// The lambda captures the command type, so toolbar buttons and shortcut keys both go
			// through ExecuteCommand.
			ToolStripButton b = new ToolStripButton(text, null, (s, e) => ExecuteCommand(type));
			b.DisplayStyle = ToolStripItemDisplayStyle.Text;
			maintool.Items.Add(b);
			return b;
		}

		private void CreateStrips()
		{
			maintool = new ToolStrip();
			maintool.GripStyle = ToolStripGripStyle.Hidden;
			btTop = AddButton(AppRes.str_sc_MoveTop, ShortcutType.MoveTop);
			btSkipPrev = AddButton(AppRes.str_sc_SkipPrev, ShortcutType.SkipPrev);
			btPrev = AddButton(AppRes.str_sc_MovePrev, ShortcutType.MovePrev);
			lbID = new ToolStripLabelID();
			maintool.Items.Add(lbID);
			btNext = AddButton(AppRes.str_sc_MoveNext, ShortcutType.MoveNext);
			btSkipForward = AddButton(AppRes.str_sc_SkipForward, ShortcutType.SkipForward);
			btLast = AddButton(AppRes.str_sc_MoveLast, ShortcutType.MoveLast);
			AddButton(AppRes.str_sc_Jump, ShortcutType.Jump);
			maintool.Items.Add(new ToolStripSeparator());
			AddButton(AppRes.str_sc_ApplyCard, ShortcutType.ApplyCard);
			AddButton(AppRes.str_sc_ResetCard, ShortcutType.ResetCard);
			btDelete = AddButton(AppRes.str_sc_DeleteCard, ShortcutType.DeleteCard);
			maintool.Items.Add(new ToolStripSeparator());
			btPartsMenu = new ToolStripDropDownButton(Properties.Resources.str_MenuText);
			// Stays disabled until a focused part supplies a menu through PartsMenu.
			btPartsMenu.Enabled = false;
			maintool.Items.Add(btPartsMenu);
			lbCount = new ToolStripLabel();
			maintool.Items.Add(lbCount);

			statusstrip = new StatusStrip();
			lbStatus = new ToolStripStatusLabel();
			// Spring makes the status label take the remaining width of the strip.
			lbStatus.Spring = true;
			lbStatus.TextAlign = ContentAlignment.MiddleLeft;
			statusstrip.Items.Add(lbStatus);
		}

		#endregion

		#region 公開メンバー

		/// <summary>まとめて移動するカードの枚数 (1 以上)</summary>
		public static int SkipCards
		{
			get { return skipcards; }
			// For example, setting 0 or a negative number stores 1.
			set { skipcards = Math.Max(1, value); }
		}

		/// <summary>表示しているカードの ID</summary>
		public int CurrentID
		{
			get { return currentid; }
		}

		/// <summary>カードの読み書きで画面を更新している間 true</summary>
		public bool WindowLocked
		{
			get { return windowlocked; }
		}

		/// <summary>フォーカスのある部品のショートカット メニュー</summary>
		public ContextMenuStrip PartsMenu
		{
			set
			{
				// Mono の DropDown は null を受け付けないので、メニューの無い部品では前のメニューを残して無効にします
				if (value != null) btPartsMenu.DropDown = value;
				btPartsMenu.Enabled = value != null;
			}
		}

		/// <summary>カードを読んだ後 (戻り値は使いません)</summary>
		public event CardEventHandler OnReadCard;
		/// <summary>カードを書き込む前 (false で中止)</summary>
		public event CardEventHandler OnWriteCard;
		/// <summary>カードを削除する前 (false で中止)</summary>
		public event CardEventHandler OnDeleteCard;

		/// <summary>スクリプトのエラーをステータス バーに表示します</summary>
		public void ShowErrorMessage(ScriptException se)
		{
			lbStatus.ForeColor = Color.Red;
			lbStatus.Text = se.Message;
			lbStatus.ToolTipText = se.Message;
		}

		/// <summary>ほかの画面にテーブルの更新を知らせます</summary>
		public void SendNotifyUpdate(UpdateType type, FirebirdTable table, int id)
		{
			if (projectnode != null)
				FormUtility.NotifyUpdate(projectnode, this, type, table, id);
		}

		/// <summary>カード番号と移動ボタンの状態を更新します</summary>
		public void UpdateMenu()
		{
			// For example, with min 3, max 10 and current 11 (a new card), Next and Delete are off
			// and Prev is on. SkipForward and Last are off because 11 is not below 10. At current
			// 10, Next is on (it leads to new card 11). In an empty table max is 0, so all
			// movement and Delete are off.
			int min = table.MinNumber;
			int max = table.MaxNumber;
			bool exist = table.ExistNumber(currentid);
			lbID.Text = currentid.ToString();
			lbCount.Text = string.Format("/ {0}", table.Count);
			bool notop = max > 0 && currentid > min;
			btTop.Enabled = btSkipPrev.Enabled = btPrev.Enabled = notop;
			btNext.Enabled = exist;
			btSkipForward.Enabled = btLast.Enabled = currentid < max;
			btDelete.Enabled = exist;
		}

		#endregion

		#region カード操作

		/// <summary>カード操作のコマンドを実行します。処理しなかったときは false</summary>
		public bool ExecuteCommand(ShortcutType type)
		{
			// Any other command type returns false, so ProcessCmdKey lets the key through to
			// default handling.
			switch (type)
			{
				case ShortcutType.MoveTop: MoveCard(FirstID()); return true;
				// In an empty table MaxNumber is 0, so this goes to new card 1.
				case ShortcutType.MoveLast: MoveCard(Math.Max(table.MaxNumber, 1)); return true;
				case ShortcutType.MovePrev: MoveCard(PrevID(1)); return true;
				case ShortcutType.SkipPrev: MoveCard(PrevID(SkipCards)); return true;
				case ShortcutType.MoveNext: MoveCard(NextID(1)); return true;
				case ShortcutType.SkipForward: MoveCard(NextID(SkipCards)); return true;
				case ShortcutType.Jump: Jump(); return true;
				case ShortcutType.ApplyCard: ApplyCard(); return true;
				case ShortcutType.DeleteCard: DeleteCard(true); return true;
				// Reset reloads the stored card straight away and drops edits without asking.
				case ShortcutType.ResetCard: ReadCard(currentid); return true;
			}
			return false;
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// The key is consumed only when it maps to a command handled here.
			if (ExecuteCommand(ShortcutExecutor.GetShortcutType((Shortcut)keyData)))
				return true;
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>先頭のカード (空のテーブルなら新規カード 1)</summary>
		private int FirstID()
		{
			int min = table.MinNumber;
			// A minimum of 0 is taken to mean the table is empty.
			return min > 0 ? min : 1;
		}

		/// <summary>
		/// step 枚先のカード。最後のカードの次は新規カード (最大 ID + 1) で、新規カードからは進みません
		/// </summary>
		private int NextID(int step)
		{
			int max = table.MaxNumber;
			// For example, with max 10, card 10 moves to new card 11, and card 11 stays at 11.
			if (currentid > max) return currentid;
			if (currentid == max) return max + 1;
			return table.GetSkippedNumber(currentid, step);
		}

		/// <summary>step 枚前のカード。先頭より前へは戻りません</summary>
		private int PrevID(int step)
		{
			int min = table.MinNumber;
			// An empty table (min 0), or a card at or before the first one, keeps the current ID.
			if (min == 0 || currentid <= min) return currentid;
			return table.GetSkippedNumber(currentid, -step);
		}

		/// <summary>番号を入力させてそのカードへ移動します</summary>
		private void Jump()
		{
			string text = InputBox.ShowInputBox(this, AppRes.str_sc_Jump, AppRes.str_sc_Jump);
			int id;
			// Text that is not a positive integer is ignored and the card stays.
			if (int.TryParse(text, out id) && id > 0)
				MoveCard(id);
		}

		/// <summary>変更を確かめてから別のカードを表示します</summary>
		public bool MoveCard(int id)
		{
			// Returns false, and the card stays, when the user cancels or when the write is
			// refused.
			if (!ConfirmChange()) return false;
			ReadCard(id);
			return true;
		}

		/// <summary>
		/// 表示中のカードが変更されていれば、書き込むかを尋ねます。続けてよいとき true
		/// </summary>
		private bool ConfirmChange()
		{
			if (!IsModified()) return true;
			// Once "All" has been chosen it lasts for this window's lifetime, and later modified
			// cards are written without asking.
			if (applyall) return ApplyCard();
			switch (ChangeInfoForm.ShowDialog(this, AppRes.str_ChangeData))
			{
				case ChangeFormResult.Yes:
					// If the script refuses the write, ApplyCard returns false, which also stops
					// the move or close.
					return ApplyCard();
				case ChangeFormResult.All:
					applyall = true;
					return ApplyCard();
				case ChangeFormResult.No:
					return true;
				default:
					// Any other answer, such as cancel, stops the move or close and leaves the
					// edits in place.
					return false;
			}
		}

		/// <summary>どれかの部品の値が変わっているか</summary>
		public bool IsModified()
		{
			foreach (DBPartsOnForm p in allparts)
				if (!p.ReadOnly && p.Modified) return true;
			return false;
		}

		/// <summary>HTML エディタ部品は読み込まれるときに内容を空にするので、表示するカードを読み直します</summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Reloads the current card after the base load, when the window's controls are shown.
			ReadCard(currentid);
		}

		/// <summary>カードを読み込んで部品に表示します (テーブルに無い ID は空の新規カード)</summary>
		public void ReadCard(int id)
		{
			// currentid is set first because Calculate reads it.
			currentid = id;
			Hashtable row = table.GetSingleFieldData(id);
			windowlocked = true;
			// Script events are locked and windowlocked is set while parts are filled, so change
			// handlers do not fire during loading. The finally block undoes both even if a part
			// throws.
			if (script != null) script.LockEvent(true);
			try
			{
				foreach (DBPartsOnForm p in allparts)
					p.InitalizeValue(row);
				Calculate();
			}
			finally
			{
				if (script != null) script.LockEvent(false);
				windowlocked = false;
			}
			// OnReadCard runs only after unlocking, and its result is ignored. The toolbar is then
			// updated for the new ID.
			FireCardEvent(OnReadCard, id);
			UpdateMenu();
		}

		/// <summary>計算部品の値を求めます</summary>
		private void Calculate()
		{
			foreach (DBPartsOnForm p in allparts)
			{
				DBCalculateParts calc = p as DBCalculateParts;
				if (calc != null)
					calc.Value = table.Calculate(currentid, calc.CalcType, calc.Formula);
			}
		}

		/// <summary>列を持つ部品の値</summary>
		private List<DictionaryEntry> CollectEntries(bool calculation)
		{
			List<DictionaryEntry> entries = new List<DictionaryEntry>();
			foreach (DBPartsOnForm p in allparts)
			{
				// Parts without a column, or that are read-only, are never written. The
				// calculation flag splits the parts into two groups so ApplyCard can write them in
				// two passes.
				if (p.ReadOnly || p.SQLTypeDefine.IsEmpty) continue;
				if ((p is DBCalculateParts) != calculation) continue;
				object value = p.Value;
				// 関連の無いコンボ (0) は NULL にする (参照制約のため)
				if (p is DBComboParts && value is int && (int)value == 0)
					value = DBNull.Value;
				entries.Add(new DictionaryEntry(p.Name, value));
			}
			return entries;
		}

		/// <summary>表示中のカードを書き込みます。スクリプトが拒否したときは false</summary>
		public bool ApplyCard()
		{
			// The script may veto the write before anything reaches the table.
			int id = currentid;
			if (!FireCardEvent(OnWriteCard, id)) return false;
			windowlocked = true;
			try
			{
				// Plain columns go first. Sub-entries follow with the same ID, and calculations
				// run only after that, so formulas see the values just written.
				table.Merge(id, CollectEntries(false));
				foreach (DBPartsOnForm p in allparts)
					p.StoreSubEntry(id);
				// 保存する計算部品は書き込んだ値から計算して書き込む
				Calculate();
				List<DictionaryEntry> calcs = CollectEntries(true);
				if (calcs.Count > 0)
					table.Merge(id, calcs);
			}
			finally
			{
				// If Merge throws, the exception leaves the method after unlocking. No notice is
				// sent and the card is not reloaded.
				windowlocked = false;
			}
			SendNotifyUpdate(UpdateType.Change, table, id);
			// Reloading shows exactly what is stored, including the newly computed results.
			ReadCard(id);
			return true;
		}

		/// <summary>表示中のカードを削除し、次のカードを表示します</summary>
		public bool DeleteCard(bool confirm)
		{
			int id = currentid;
			// A new card that is not yet in the table cannot be deleted and returns false without
			// a prompt.
			if (!table.ExistNumber(id)) return false;
			if (confirm && MessageBox.Show(this, AppRes.str_DeleteCard, PlugRes.str_Confirm,
				MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return false;
			// The script veto is checked after the user's confirmation and before the row is
			// removed.
			if (!FireCardEvent(OnDeleteCard, id)) return false;
			try
			{
				table.Delete(id);
			}
			catch (Exception ex)
			{
				// A failed delete is reported, and the card stays shown.
				MessageBox.Show(this, ex.Message, PlugRes.str_Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			SendNotifyUpdate(UpdateType.Delete, table, id);
			ReadCard(NearestID(id));
			return true;
		}

		/// <summary>削除したカードの次 (無ければ前、どちらも無ければ新規カード 1)</summary>
		private int NearestID(int id)
		{
			int max = table.MaxNumber;
			// The row is already deleted here, so max is the new maximum. An empty table leads to
			// new card 1.
			if (max == 0) return 1;
			if (id < max) return table.GetSkippedNumber(id, 1);
			return table.GetSkippedNumber(id, -1);
		}

		/// <summary>
		/// カードのイベントを呼び出します。どれかのハンドラが false を返したら false。
		/// スクリプトのエラーは表示して続けます
		/// </summary>
		private bool FireCardEvent(CardEventHandler handler, int id)
		{
			if (handler == null) return true;
			bool result = true;
			// Each handler is called on its own, so a script error in one does not skip the
			// others. A handler that throws is not counted as a veto. Exceptions other than
			// ScriptException are not caught.
			foreach (CardEventHandler h in handler.GetInvocationList())
			{
				try
				{
					if (!h(id)) result = false;
				}
				catch (ScriptException se)
				{
					ShowErrorMessage(se);
				}
			}
			return result;
		}

		#endregion

		#region 関連付け

		/// <summary>コンボを関連テーブルにつなぎます</summary>
		private void AttachCombo(DBComboParts combo, string tablename)
		{
			// Each combo gets its own table object with a combo cache. Storing it in combotables
			// lets NotifyUpdate refresh that cache later, and a second attach for the same combo
			// replaces the entry.
			FirebirdTable reftable = new FirebirdTable(table.Database, tablename);
			reftable.CreateComboBoxCache();
			combo.AttachTable(reftable);
			combotables[combo] = reftable;
		}

		private void OnComboChangeRelation(object sender, EventArgs e)
		{
			DBComboParts combo = (DBComboParts)sender;
			using (RelationForm rf = new RelationForm(table.Database, table.TableName, true))
			{
				// Returning here leaves the method, so a cancelled dialog changes nothing and does
				// not reload the card.
				if (rf.ShowDialog(this) != DialogResult.OK || string.IsNullOrEmpty(rf.TableName)) return;
				// The old table is detached before the stored reference is rewritten and the new
				// one is attached.
				combo.DetachTable(true);
				table.CreateComboReference(combo.Name, rf.TableName);
				AttachCombo(combo, rf.TableName);
			}
			// Reloads so the combo shows the current card's value against the new table.
			ReadCard(currentid);
		}

		private void OnComboRemoveRelation(object sender, EventArgs e)
		{
			((DBComboParts)sender).DetachTable(true);
			// Removing the entry stops NotifyUpdate from updating this combo's cache.
			combotables.Remove((DBComboParts)sender);
			ReadCard(currentid);
		}

		private void OnListChangeRelation(object sender, EventArgs e)
		{
			DBInternalListParts list = (DBInternalListParts)sender;
			using (RelationForm rf = new RelationForm(table.Database, table.TableName, false))
			{
				if (rf.ShowDialog(this) != DialogResult.OK || string.IsNullOrEmpty(rf.TableName)) return;
				// An existing list relation is removed before the new one is created.
				if (!string.IsNullOrEmpty(table.GetReferenceInListTableName(list.Name)))
					table.RemoveInListReference(list.Name);
				FirebirdTable reftable = new FirebirdTable(table.Database, rf.TableName);
				table.CreateInListReference(reftable, list.Name);
				list.CreateHeader(table, reftable);
			}
			ReadCard(currentid);
		}

		private void OnListRemoveRelation(object sender, EventArgs e)
		{
			DBInternalListParts list = (DBInternalListParts)sender;
			table.RemoveInListReference(list.Name);
			// Only the list is cleared; the card is not reloaded.
			list.Clear();
		}

		#endregion

		#region INotifyUpdate

		/// <summary>ほかの画面がテーブルを更新した (別スレッドから呼ばれます)</summary>
		public void NotifyUpdate(UpdateType type, FirebirdTable uptable, object[] param)
		{
			// Checking IsDisposed first ignores notices that arrive after the window closes.
			if (IsDisposed) return;
			if (InvokeRequired)
			{
				// BeginInvoke posts the same call to the UI thread and returns at once. The posted
				// call then runs the rest of this method on that thread.
				BeginInvoke((MethodInvoker)(() => NotifyUpdate(type, uptable, param)));
				return;
			}
			// The card ID comes from param[0] when it is an int; otherwise it is 0, which matches
			// no card.
			int id = (param != null && param.Length > 0 && param[0] is int) ? (int)param[0] : 0;
			bool reload = false;
			// 関連テーブルのコンボの候補を更新する (コンボはキャッシュから書き換わる)
			foreach (FirebirdTable reftable in combotables.Values)
				if (string.Compare(reftable.TableName, uptable.TableName, true) == 0)
					reftable.UpdateComboBoxCache(type, id);
			foreach (DBPartsOnForm p in allparts)
			{
				if (p is DBInternalListParts
					&& string.Compare(table.GetReferenceInListTableName(p.Name), uptable.TableName, true) == 0)
					reload = true;
			}
			// Table names are compared case-insensitively. Reloading is needed when an internal
			// list shows the updated table or when the shown card itself changed.
			if (string.Compare(uptable.TableName, table.TableName, true) == 0 && id == currentid)
				reload = true;
			// A modified card is never reloaded, so the user's edits survive and only the toolbar
			// is refreshed. For example, if another window deletes shown card 5 while it is
			// unmodified, the nearest card to 5 is shown instead.
			if (reload && !IsModified())
				ReadCard(type == UpdateType.Delete && id == currentid ? NearestID(id) : currentid);
			else
				UpdateMenu();
		}

		#endregion

		/// <summary>
		/// ConfirmChange may write the card. If the user cancels, or the script refuses the write,
		/// the close is cancelled and the window stays open.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// 表示していないフォーム (破棄だけ) は尋ねない
			if (Visible && !ConfirmChange()) e.Cancel = true;
			base.OnFormClosing(e);
		}

		#region IVVForm

		public ToolStrip MainToolStrip { get { return maintool; } }

		/// <summary>フォーカスのある部品のツールバー</summary>
		public ToolStrip SubToolStrip
		{
			get
			{
				// The walk goes from the focused control up through its parents and stops at the
				// form. The first control whose Tag is a part supplies that part's toolbar, so
				// controls nested inside a part are covered. It returns null when no part is
				// found.
				for (Control c = ActiveControl; c != null && c != this; c = c.Parent)
					if (c.Tag is DBPartsOnForm) return ((DBPartsOnForm)c.Tag).ControlTool;
				return null;
			}
		}

		public StatusStrip StatusStrip { get { return statusstrip; } }
		public TreeNode ProjectNode { get { return projectnode; } }
		/// <summary>
		/// No host menus are enabled, and the host's Save and Print do nothing here. Cards are
		/// written through ApplyCard instead.
		/// </summary>
		public EnableType EnableMenus { get { return EnableType.NONE; } }
		public void OnClickSave(bool saveas) { }
		public void OnClickPrint() { }

		#endregion
	}
}
