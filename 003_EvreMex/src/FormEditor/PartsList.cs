/*
 * Keeps the parts of a form designer: a top-level list whose first entry is the form, with tab
 * parts that hold further parts on their pages. It also keeps a selection list and an undo/redo
 * history. Lookups, renames, removal and re-insertion walk this tree recursively, and a part is
 * matched by name or by UniqueID. Each history entry stores XML snapshots produced by
 * SerializeXml. Undo and Redo turn those snapshots back into parts with Deserialize and remove,
 * re-add or replace the live parts by ID. Edits are recorded by wrapping them in BeginModify and
 * EndModify, while adds and deletes go through AppendHistory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using EvreMex.PartsState;
using EvreMex.FormEditor.Properties;

namespace EvreMex.FormEditor
{
    /// <summary>
    /// 部品リストを扱うクラス
    /// </summary>
    public class PartsList : IEnumerable
    {
        /// <summary>
        /// 部品リスト
        /// </summary>
        List<PartsBase> partslist;

        /// <summary>
        /// 選択中の部品リスト
        /// </summary>
        List<PartsBase> sellist;

        /// <summary>
        /// 操作履歴リスト
        /// </summary>
        List<HistoryData> history;

        /// <summary>
        /// 操作履歴の現在位置
        /// </summary>
        int historypos;

        /// <summary>
        /// 履歴ロック
        /// </summary>
        bool historylock;

        /// <summary>
        /// 変更中の部品リスト
        /// </summary>
        List<PartsBase> templist;

        /// <summary>
        /// 変更前のデータ
        /// </summary>
        string temp;

        /// <summary>
        /// 変更中フラグ
        /// </summary>
        bool modifying;

        /// <summary>
        /// データ変更通知
        /// </summary>
        DataModifyHandler modifyhandler;

        /// <summary>
        /// 変更なしとみなす履歴位置
        /// </summary>
        int modifypos;

        /// <summary>
        /// Signature shared by OnAppendParts and OnRemoveParts, which pass the part that was added
        /// or removed.
        /// </summary>
        public delegate void PartsEventHandler(PartsBase parts);

        public delegate void PartsNameEventHandler(string oldname, string newname);

        /// <summary>
        /// Yields only the top-level entries; parts sitting on tab pages are not enumerated.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)partslist).GetEnumerator();
        }

        /// <summary>
        /// Assumes index 0 holds the form; on a list built by the parameterless constructor and
        /// left empty, this indexer throws.
        /// </summary>
        public FormParts FormParts
        {
            get { return (FormParts)partslist[0];
            }
        }

        /// <summary>
        /// Replaces both the part list and the selection with new empty lists; the undo history is
        /// not touched here, InitHistory does that.
        /// </summary>
        public void Initialize()
        {
            /* 部品リストを作る */
            partslist = new List<PartsBase>();

            /* 選択リストを作る */
            sellist = new List<PartsBase>();
        }

        /// <summary>
        /// 空ペインを作る
        /// </summary>
        public PartsList()
        {
            Initialize();
            // A new list starts with no history, so CanUndo and CanRedo are both false.
            InitHistory();
        }

        /// <summary>
        /// フォームを作る
        /// </summary>
        /// <param name="formdata"></param>
        public PartsList(FormParts formdata)
        {
            Initialize();
            // The form must go in first because FormParts, LastTopParts, AppendWithAttachTab and
            // ReplaceParts all treat index 0 as the form.
            partslist.Add(formdata);
            InitHistory();
        }

        public event PartsEventHandler OnAppendParts;
        public event PartsEventHandler OnRemoveParts;
        public event PartsNameEventHandler OnChangePartsName;

        /// <summary>
        /// Events can only be invoked from inside the declaring class, so this method lets other
        /// code raise OnChangePartsName.
        /// </summary>
        public void ExecPartsNameChangeEvent(string oldname, string newname)
        {
            if (OnChangePartsName != null)
                OnChangePartsName(oldname, newname);
        }

        /// <summary>
        /// Returns the most recently added or front-moved top-level part; a count of 1 means only
        /// the form is present, e.g. [form, A, B] gives B and [form] gives null.
        /// </summary>
        public PartsBase LastTopParts
        {
            get {
                int size = partslist.Count;
                if (size == 1)
                    return null;
                else
                    return partslist[size - 1];
            }
        }

        /// <summary>
        /// Reports whether any other part in the whole tree, tabs included, already uses pb's name.
        /// pb itself is skipped by reference, so a part never clashes with its own name.
        /// </summary>
        public bool ExistPartsName(PartsBase pb)
        {
            foreach (PartsBase tp in partslist)
            {
                // Compares with the current culture and ignores case, so "Parts" and "parts"
                // clash.
                if (!Object.ReferenceEquals(pb, tp) && String.Compare(pb.Name, tp.Name, true) == 0)
                    return true;
                if (tp is TabParts && ExistPartsName((TabParts)tp, pb))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Recursive helper over every page of a tab; foreach casts each page entry to PartsOnForm,
        /// so pages must hold only such parts.
        /// </summary>
        public bool ExistPartsName(TabParts tp, PartsBase pb)
        {
            foreach (List<PartsBase> list in tp.Children)
            {
                foreach (PartsOnForm child in list)
                {
                    if (!Object.ReferenceEquals(pb, child) && String.Compare(pb.Name, child.Name, true) == 0)
                        return true;
                    if (child is TabParts && ExistPartsName((TabParts)child, pb))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Depth-first search of the tree by name. The first match in list order wins, and a part
        /// inside a tab is checked before the top-level parts that follow that tab.
        /// </summary>
        public PartsBase FindParts(string name)
        {
            foreach (PartsBase parts in partslist)
            {
                // Uses an ordinal, case-insensitive comparison, unlike the culture-based one in
                // ExistPartsName.
                if (String.Equals(name, parts.Name, StringComparison.OrdinalIgnoreCase))
                    return parts;
                if (parts is TabParts)
                {
                    PartsBase find = FindParts((TabParts)parts, name);
                    if( find != null)
                        return find;
                }
            }
            return null;
        }

        /// <summary>
        /// Walks each page of the tab in order and descends into nested tabs.
        /// </summary>
        private PartsBase FindParts(TabParts tp, string name)
        {
            foreach (List<PartsBase> list in tp.Children)
            {
                foreach (PartsOnForm child in list)
                {
                    if (String.Equals(name, child.Name, StringComparison.OrdinalIgnoreCase))
                        return child;
                    if (child is TabParts)
                    {
                        PartsBase find = FindParts((TabParts)child, name);
                        if (find != null)
                            return find;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 部品を追加する
        /// </summary>
        /// <param name="pdata"></param>
        public void AppendParts(PartsBase pdata)
        {
            // Adds at top level and raises OnAppendParts, but records no history; compare the
            // overload below.
            partslist.Add(pdata);
            if (OnAppendParts != null) OnAppendParts(pdata);
        }

        /// <summary>
        /// 部品を生成して追加する
        /// </summary>
        /// <param name="type"></param>
        /// <param name="rect"></param>
        /// <returns></returns>
        public PartsBase AppendParts(DBForm.PartsType type, Rectangle rect)
        {
            // Passing a null tab places the new part directly on the form.
            return AppendParts(type, rect, null);
        }

        /// <summary>
        /// Creates a part of the given type, gives it a unique name, places it either on the form
        /// or on a tab page, and records an Append history entry.
        /// </summary>
        public PartsBase AppendParts(DBForm.PartsType type, Rectangle rect, TabParts parenttab)
        {
            PartsBase newparts = PartsBase.CreateParts(type);

            // フォーム上のパーツ存在テーブル
            string defname = "Parts";
            // Candidate names are "Parts", then "Parts2", "Parts3" and so on; if "Parts" and
            // "Parts2" exist, the loop tries "Parts2", then "Parts3", and keeps the latter.
            string name = defname;

            /* 同名が存在するならばインクリメント */
            if (FindParts(name) != null)
            {
                int num = 2;
                do
                {
                    name = defname + num.ToString();
                    num++;
                } while (FindParts(name) != null);
            }
            newparts.Name = name;

            // The alias stays the base name even when the name got a number suffix.
            if (newparts is PartsOnForm)
                ((PartsOnForm)newparts).Alias = defname;
            newparts.partsrect = rect;

            if (parenttab == null)
            {
                // Only top-level parts are fitted to the form's absolute rectangle; a part placed
                // on a tab is handed to the tab as is.
                newparts.AdjustRectangle(this.FormParts.AbsoluteRectangle);

                partslist.Add(newparts);
                if (OnAppendParts != null) OnAppendParts(newparts);
            }
            else
            {
                // The tab branch raises no OnAppendParts; the cast requires the created type to be
                // a PartsOnForm.
                parenttab.AppendChild((PartsOnForm)newparts);
            }

            // Does nothing while HistoryLock is set, because AppendHistory returns early then.
            this.AppendHistory(HistoryState.Append, newparts);

            return newparts;
        }

        /// <summary>
        /// Hit-tests a point and returns the state reported by the first part that claims it, or a
        /// None status with no part.
        /// </summary>
        public PartsStatus GetPartsState(Point pt)
        {
            PartsStatus status;

            // 逆順が重要
            for (int i = partslist.Count - 1; i >= 0; i--)
            {
                // Scanning from the end gives priority to later entries, such as a part moved
                // there by MoveToLast. The form at index 0 is checked last, so it only catches
                // points no other part claims.
                status = partslist[i].GetPartsState(pt);
                if (status.type != PartsStateType.None)
                    return status;
            }

            // Reached only when no part claims the point; the fields are set to a None status with
            // index 0 and no part.
            status.type = PartsStateType.None;
            status.index = 0;
            status.parts = null;
            return status;
        }

        /// <summary>
        /// 部品を削除する
        /// </summary>
        /// <param name="parts"></param>
        public bool RemoveParts(PartsBase parts)
        {
            // Matches by UniqueID rather than by reference, so a deserialized copy from the
            // history can remove the live part it stands for.
            foreach (PartsBase child in partslist)
            {
                if (parts.UniqueID == child.UniqueID)
                {
                    // The method returns straight after Remove, so the enumerator never advances
                    // over the changed list, which would throw.
                    bool flag = partslist.Remove(child);
                    if (flag && OnRemoveParts != null)
                        OnRemoveParts(child);
                    return flag;
                }
                if (child is TabParts)
                {
                    bool f = RemoveParts(parts, (TabParts)child);
                    if (f)
                    {
                        // When the part was found inside a tab, the nested removal has already
                        // raised OnRemoveParts for it, and this raises it again with the top-level
                        // tab that contained it.
                        if (OnRemoveParts != null)
                            OnRemoveParts(child);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Removes the part from whichever page of this tab, or of a nested tab, holds it, and
        /// raises OnRemoveParts for it.
        /// </summary>
        private bool RemoveParts(PartsBase parts, TabParts tab)
        {
            foreach (List<PartsBase> child in tab.Children)
            {
                foreach (PartsOnForm p in child)
                {
                    if (parts.UniqueID == p.UniqueID)
                    {
                        bool flag = child.Remove(p);
                        if (flag && OnRemoveParts != null)
                            OnRemoveParts(p);
                        return flag;
                    }
                    if (p is TabParts)
                    {
                        bool f = RemoveParts(parts, (TabParts)p);
                        if (f) return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 選択部品を削除する
        /// </summary>
        public void RemoveSelectionParts()
        {
            // RemoveParts does not touch the selection list, so iterating it here while parts
            // leave the tree does not disturb the loop.
            foreach (PartsBase data in sellist)
            {
                data.Selected = false;
                RemoveParts(data);
            }

            // No history is recorded here; the selection is simply emptied after the parts are
            // gone.
            sellist.Clear();
        }

        /// <summary>
        /// 選択部品をリセットする
        /// </summary>
        public void ResetSelection()
        {
            foreach (PartsBase data in sellist)
                data.Selected = false;

            sellist.Clear();
        }

        /// <summary>
        /// 部品を選択リストに追加
        /// </summary>
        /// <param name="p"></param>
        public void AddSelection(PartsBase p)
        {
            // The form can never be selected, so selection-based operations such as
            // RemoveSelectionParts cannot remove it.
            if (p.Type == DBForm.PartsType.Form)
                return;
            p.Selected = true;
            sellist.Add(p);
        }

        /// <summary>
        /// 部品を選択リストから削除
        /// </summary>
        /// <param name="p"></param>
        public void Unselect(PartsBase p)
        {
            p.Selected = false;
            sellist.Remove(p);
        }

        /// <summary>
        /// 選択部品リスト
        /// </summary>
        public int SelectedCount
        {
            get { return sellist.Count; }
        }

        /// <summary>
        /// Returns the selected part only when exactly one is selected, otherwise null.
        /// </summary>
        public PartsBase OnlySelectedParts
        {
            get {
                if (sellist.Count != 1)
                    return null;
                else
                    return sellist[0];
            }
        }

        /// <summary>
        /// Throws for a position outside 0 to SelectedCount - 1.
        /// </summary>
        public PartsBase GetSelectionAt(int pos)
        {
            return sellist[pos];
        }

        /// <summary>
        /// The read-only wrapper reflects later changes to the selection rather than a snapshot of
        /// it.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<PartsBase> SelectionList
        {
            get {
                return this.sellist.AsReadOnly();
            }
        }

        /// <summary>
        /// リストの最後の位置に移動させる
        /// </summary>
        /// <param name="data"></param>
        public void MoveToLast(PartsBase data)
        {
            // Moving a part to the end of its own list gives it priority in GetPartsState. A part
            // on a tab is reordered only within its page at TabIndex; a top-level part is
            // reordered in the main list.
            if (data.Parent != null)
            {
                // タブページ内で処理が閉じている
                TabParts tab = data.Parent;
                List<PartsBase> page = tab.Children[data.TabIndex];
                page.Remove((PartsOnForm)data);
                page.Add((PartsOnForm)data);
            }else{
                partslist.Remove(data);
                partslist.Add(data);
            }
        }

        /// <summary>
        /// Undoフラグ
        /// </summary>
        public bool CanUndo
        {
            // historypos points at the last applied entry, so -1 means there is nothing to undo.
            get { return historypos >= 0; }
        }

        /// <summary>
        /// Redoフラグ
        /// </summary>
        public bool CanRedo
        {
            // Entries after historypos are undone steps that can still be redone.
            get { return historypos < (history.Count - 1); }
        }

        /// <summary>
        /// 履歴ロック
        /// </summary>
        public bool HistoryLock
        {
            // While true, AppendHistory records nothing; BeginModify and EndModify do not check
            // this flag.
            get { return historylock; }
            set { historylock = value; }
        }

        /// <summary>
        /// Undo/Redo用の各データをリセットする
        /// </summary>
        private void InitHistory()
        {
            /* 操作履歴リストを作る */
            history = new List<HistoryData>();
            historylock = false;
            // Starting at -1 keeps CanUndo false until the first entry is added.
            historypos = -1;
        }

        /// <summary>
        /// 履歴の反応を削除する。
        /// </summary>
        public void RemoveRedo()
        {
            // Drops every undone entry so that a new entry continues from the current position.
            if (history.Count == 0)
                return;

            if( historypos == (history.Count - 1) )
                return;

            // The count is taken before the loop because each RemoveAt shrinks the list. For
            // example, with 5 entries and historypos 2, two removals at index 3 leave 3 entries.
            int cnt = history.Count;
            int pos = historypos + 1;
            // The saved position goes with the redo data, so no position matches it any more.
            if (modifypos >= pos)
                modifypos = -2;
            for (int i = pos; i < cnt; i++)
            {
                // posを指定することで、連続削除を行うことができる
                history.RemoveAt(pos);
            }
        }

        /// <summary>
        /// Records the current selection list as the affected parts.
        /// </summary>
        public void AppendHistory(HistoryState state)
        {
            AppendHistory(state, sellist);
        }

        public void AppendHistory(HistoryState state, PartsBase data)
        {
            List<PartsBase> array = new List<PartsBase>();
            array.Add(data);
            AppendHistory(state, array);
        }

        public void AppendHistory(HistoryState state, PartsBase[] data)
        {
            List<PartsBase> array = new List<PartsBase>(data);
            AppendHistory(state, array);
        }

        /*
         *  追加
         *  削除
         *  修正
         */

        public void AppendHistory(HistoryState state, List<PartsBase> data)
        {
            // Returns without recording anything when the history is locked.
            if (historylock == true)
                return;

            // Edits need both a before and an after snapshot, which only the BeginModify and
            // EndModify pair captures.
            if (state == HistoryState.Modify)
                throw new Exception("Use BeginModify");

            /* 操作履歴リストを作る */
            this.RemoveRedo();

            HistoryData hd;
            hd.state = state;
            hd.modify_id = null;
            // For an add or delete one snapshot is enough, so before and after hold the same XML;
            // Undo reads before and Redo reads after.
            hd.before = SerializeXml(data);
            hd.after = hd.before;

            this.history.Add(hd);
            // After RemoveRedo and Add, the new entry is always the last one.
            this.historypos = this.history.Count - 1;

            // Reports a change whenever the new position differs from the one marked by
            // ResetModify.
            if (modifyhandler != null) modifyhandler(modifypos != historypos);
        }

        public delegate void DataModifyHandler(bool changed);

        /// <summary>
        /// Custom accessors store subscribers in modifyhandler, which the class invokes directly;
        /// the argument is true when the data differs from the marked position.
        /// </summary>
        public event DataModifyHandler OnDataModify
        {
            add { modifyhandler = (DataModifyHandler)Delegate.Combine(modifyhandler, value); }
            remove { modifyhandler = (DataModifyHandler)Delegate.Remove(modifyhandler, value); }
        }

        /// <summary>
        /// Marks the current history position as the unchanged state and tells subscribers there is
        /// no change.
        /// </summary>
        public void ResetModify()
        {
            modifypos = historypos;
            if (modifyhandler != null)
                modifyhandler(false);
        }

        /// <summary>
        /// Uses the live selection list, which EndModify serializes again at the end.
        /// </summary>
        public void BeginModify()
        {
            BeginModify(sellist);
        }

        /// <summary>
        /// Takes a before-snapshot of the given parts. A second call before EndModify or
        /// CancelModify is ignored.
        /// </summary>
        public void BeginModify(List<PartsBase> before)
        {
            if (modifying)
                return;
            modifying = true;

            // Keeps a reference to the caller's list, not a copy, so EndModify serializes whatever
            // that list holds when it runs.
            templist = before;

            // 直前の全変化データと同じならば、データを保持しない
            if (historypos >= 0 && history[historypos].state == HistoryState.Modify)
            {
                int matches = 0;
                // Counts how many IDs of the last Modify entry appear among the given parts; a
                // null entry in the list is skipped.
                foreach (Guid gu in history[historypos].modify_id)
                {
                    foreach (PartsBase pb in before)
                    {
                        if (pb != null && pb.UniqueID == gu)
                        {
                            matches++;
                            break;
                        }
                    }
                }
                // The sets match only when every recorded ID was found and both counts agree. For
                // example, recorded {A,B} and given {B,A} merge, while given {A} does not.
                if (matches == before.Count && matches == history[historypos].modify_id.Length)
                {
                    // A null temp tells EndModify to update the last entry's after-snapshot
                    // instead of adding a new entry, so repeated edits on the same parts become
                    // one undo step.
                    temp = null;
                    return;
                }
            }

            /* データを保持しておく */
            temp = SerializeXml(before);
        }

        /// <summary>
        /// Compares two byte arrays element by element; a length mismatch returns false at once.
        /// </summary>
        private bool EqualArray(byte[] b1, byte[] b2)
        {
            if (b1.Length != b2.Length) return false;
            for (int i = 0; i < b1.Length; i++)
            {
                if (b1[i] != b2[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 変更を終了する
        /// </summary>
        public void EndModify()
        {
            // Without a matching BeginModify there is nothing to record.
            if (!modifying)
                return;

            // 履歴の整理
            this.RemoveRedo();

            // The after-snapshot is taken from the same list BeginModify received.
            string curr = SerializeXml(templist);
            HistoryData hd;

            // 一つの処理で複数の更新を行うときは、
            // 前回データを使って現在データを作る
            if (temp == null)
            {
                // HistoryData is a struct, so hd is a copy and has to be written back into the
                // list for the new after-snapshot to be kept.
                hd = history[historypos];
                hd.after = curr;
                history[historypos] = hd;

                if (modifyhandler != null) modifyhandler(true);

            }
            else if ( temp != curr)
            {
                // A new Modify entry is only added when the XML really changed; if it is
                // identical, nothing is recorded.
                hd.state = HistoryState.Modify;
                hd.before = temp;
                hd.after = curr;

                /* ID */
                int pos = 0;
                // The IDs let the next BeginModify recognise the same set of parts and merge into
                // this entry.
                hd.modify_id = new Guid[templist.Count];
                foreach (PartsBase pb in templist)
                {
                    hd.modify_id[pos++] = pb.UniqueID;
                }

                this.history.Add(hd);
                // RemoveRedo has already trimmed the list, so the incremented position points at
                // the entry just added.
                historypos++;

                if (modifyhandler != null) modifyhandler(true);

            }

            temp = null;
            templist = null;
            modifying = false;
        }

        /// <summary>
        /// 変更をキャンセルする
        /// </summary>
        public void CancelModify()
        {
            // Discards the before-snapshot without touching the history, leaving the next
            // BeginModify free to start.
            temp = null;
            templist = null;
            modifying = false;
        }

        public void Undo()
        {
            if (CanUndo == false)
                return;

            // Reads the current entry, then steps back, so a later Redo takes this same entry
            // again.
            HistoryData hd = history[historypos--];
            // The before-snapshot undoes the step: an Append is removed, a Delete is put back, and
            // a Modify restores the earlier state of each part.
            List<PartsBase> list = Deserialize(hd.before);

            foreach (PartsBase pb in list)
            {
                switch (hd.state)
                {
                    case(HistoryState.Append):
                        this.RemoveParts(pb);
                        break;
                    case(HistoryState.Delete):
                        this.AppendWithAttachTab(pb);
                        break;
                    case(HistoryState.Modify):
                        this.ReplaceParts(pb);
                        break;
                }
            }

            // Moving back onto the position marked by ResetModify reports no change.
            if (modifyhandler != null) modifyhandler(modifypos != historypos);
        }

        public void Redo()
        {
            // 無いとは思うが・・・
            if (CanRedo == false)
                return;

            // Steps forward first, then applies that entry's after-snapshot, the reverse of Undo.
            HistoryData hd = history[++historypos];
            List<PartsBase> list = Deserialize(hd.after);

            foreach (PartsBase pb in list)
            {
                switch (hd.state)
                {
                    case (HistoryState.Append):
                        this.AppendWithAttachTab(pb);
                        break;
                    case (HistoryState.Delete):
                        this.RemoveParts(pb);
                        break;
                    case (HistoryState.Modify):
                        this.ReplaceParts(pb);
                        break;
                }
            }

            if (modifyhandler != null) modifyhandler(modifypos != historypos);
        }

        /// <summary>
        /// Swaps a live part for a deserialized copy with the same UniqueID.
        /// </summary>
        private void ReplaceParts(PartsBase data)
        {
            if (data is FormParts)
            {
                // The form is replaced in place so it stays at index 0.
                partslist[0] = data;
            }
            else
            {
                // Other parts are removed by ID and re-added, which puts them at the end of their
                // list or page.
                this.RemoveParts(data);
                this.AppendWithAttachTab(data);
            }
        }

        /// <summary>
        /// 部品のアタッチ処理を行いつつ追加する
        /// アタッチ数は1であること
        /// </summary>
        private void AppendWithAttachTab(PartsBase p)
        {
            // Adds a part restored from the history: the form goes first, a part with a known
            // parent tab goes back onto its page, and anything else goes to the end of the
            // top-level list.
            if (p.Type == DBForm.PartsType.Form)
            {
                partslist.Insert(0, p); // 画面必ず挿入
                if (OnAppendParts != null) OnAppendParts(p);
                return;
            }

            // The parent is found through the part's ParentID; a part whose parent tab is not in
            // the tree goes to the top level.
            TabParts tp = FindParentTab(p);
            if (tp != null)
            {
                // The part goes back onto the page numbered by its TabIndex. That page is
                // activated and shown through every enclosing tab, and no OnAppendParts is raised
                // on this path.
                int index = p.TabIndex;
                tp.Children[index].Add((PartsOnForm)p);
                tp.ActivePage = index;
                tp.Attach(p);
                this.EnsureVisible(p);
            }
            else
            {
                partslist.Add(p); // 適切に挿入
                if (this.OnAppendParts != null)
                    this.OnAppendParts(p);
            }
        }

        /// <summary>
        /// An empty ParentID means the part sits directly on the form, so null is returned without
        /// searching.
        /// </summary>
        public TabParts FindParentTab(PartsBase parts)
        {
            Guid g = parts.ParentID;
            if (g == Guid.Empty)
                return null;

            foreach (PartsBase p in partslist)
            {
                if (p is TabParts)
                {
                    TabParts ret = FindParentTab(g, (TabParts)p);
                    if (ret != null)
                        return ret;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns this tab if its UniqueID matches, otherwise searches nested tabs depth-first;
        /// only TabParts are checked, as only they can be parents.
        /// </summary>
        private TabParts FindParentTab(Guid guid, TabParts p)
        {
            if (p.UniqueID.Equals(guid))
                return p;

            foreach (List<PartsBase> list in p.Children)
            {
                foreach (PartsOnForm entry in list)
                {
                    if (entry is TabParts)
                    {
                        TabParts ret = FindParentTab(guid, (TabParts)entry);
                        if (ret != null)
                            return ret;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Walks up the parent chain and sets each tab's active page to the page holding the child
        /// below it. For a part on page 2 of T1, with T1 on page 0 of T2, T1 shows page 2 and T2
        /// shows page 0.
        /// </summary>
        public void EnsureVisible(PartsBase p)
        {
            for (TabParts t = p.Parent; t != null; t = t.Parent)
            {
                t.ActivePage = p.TabIndex;
                p = t;
            }
        }

        /// <summary>
        /// Writes the binary form of the whole top-level list and passes the form's TabVertical
        /// setting along.
        /// </summary>
        public void SerializeBinary(Stream stream, string basepath)
        {
            PartsListExport pli = new PartsListExport();
            pli.ExportBinary(stream, basepath, partslist, FormParts.TabVertical);
        }

        public string SerializeSelection()
        {
            return SerializeXml(sellist);
        }

        /// <summary>
        /// Turns a list of parts into XML with WriteID set; this is the format stored in the
        /// history and read back by Deserialize.
        /// </summary>
        public static string SerializeXml(List<PartsBase> list)
        {
            try
            {
                PartsListExport l = new PartsListExport();
                l.WriteID = true;
                return l.ExportXml(list);
            } catch( Exception ) {
                // Any export failure yields an empty string, for which Deserialize returns null.
                return string.Empty;
            }
        }

        /// <summary>
        /// XML形式でオブジェクトをファイルに書き込む
        /// </summary>
        /// <param name="path"></param>
        public bool Save(string path, IWin32Window parent)
        {
            // File.Create overwrites an existing file. Errors are shown in a message box and make
            // the method return false, and the stream is closed in every case.
            bool result = true;
            FileStream fs = null;
            try
            {
                fs = File.Create(path);
                PartsListExport pli = new PartsListExport();
                pli.ExportXml(fs, partslist);
            }
            catch (Exception exp)
            {
                MessageBox.Show(parent, exp.Message, Resources.str_SaveError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                result = false;
            }
            finally
            {
                if (fs != null) fs.Close();
            }
            return result;
        }

        /// <summary>
        /// Turns XML from SerializeXml or a saved file into new part objects, with the form first
        /// when present.
        /// </summary>
        public static List<PartsBase> Deserialize(string xmltext)
        {
            // Empty or null text gives null, not an empty list.
            if (string.IsNullOrEmpty(xmltext))
                return null;

            List<PartsBase> list = new List<PartsBase>();

            XmlDocument xd = new XmlDocument();
            xd.LoadXml(xmltext);

            XmlNode root = xd.DocumentElement;
            // The form node is optional, as a selection snapshot normally has none. When present
            // it is added first, matching the index-0 rule for the form.
            XmlNode form = root.SelectSingleNode("Form");
            if (form != null)
            {
                PartsBase pb = CreateParts(form);
                list.Add(pb);
            }

            // A Parts element must be present; SelectSingleNode returns null when it is missing,
            // and reading ChildNodes then throws.
            XmlNode parts = root.SelectSingleNode("Parts");
            foreach (XmlNode node in parts.ChildNodes)
            {
                PartsBase pb = CreateParts(node);
                list.Add(pb);
            }

            return list;
        }

        /// <summary>
        /// XMLファイルからデータを取り出してリストを取得する
        /// </summary>
        /// <param name="path"></param>
        public static PartsList Load(string path, IWin32Window parent)
        {
            // Reads a saved file into a new list that starts with an empty history.
            PartsList list = null;
            try
            {
                list = new PartsList();

                // Deserialize puts the form first, so the loaded list keeps the form at index 0.
                list.partslist.AddRange(Deserialize(
                    System.IO.File.ReadAllText(path)));

                foreach (PartsBase entry in list.partslist)
                {
                    if (list.OnAppendParts != null)
                        list.OnAppendParts(entry);
                }
            }
            catch (Exception e)
            {
                list = null;

                // With a parent window the error is shown and null is returned; without one the
                // exception is rethrown to the caller.
                if (parent != null)
                {
                    MessageBox.Show(parent, e.Message, Resources.str_LoadError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                } else {
                    throw;
                }
            }

            return list;
        }

        /// <summary>
        /// Builds a part from an XML node by reading its type name and letting the part import the
        /// rest.
        /// </summary>
        private static PartsBase CreateParts(XmlNode node)
        {
            XmlNode n = node.SelectSingleNode("Type");
            DBForm.PartsType type;
            if (n != null)
            {
                // Enum.Parse needs the exact member name and throws otherwise; this is outside the
                // try below.
                type = (DBForm.PartsType)Enum.Parse(typeof(DBForm.PartsType), n.InnerText);
            }
            else
            {
                // A node with no Type element is treated as the form.
                type = DBForm.PartsType.Form;
            }

            PartsBase pb = PartsBase.CreateParts(type);

            // Import errors are swallowed, so a partly imported part is still returned.
            try {
                pb.ImportXml(node);
            } catch (Exception) {
            }

            return pb;
        }

        /// <summary>
        /// 履歴データ
        /// </summary>
        private struct HistoryData
        {
            /// <summary>
            /// 操作履歴
            /// </summary>
            public HistoryState state;
            
            /// <summary>
            /// Set only for Modify entries and null otherwise; BeginModify compares it with the
            /// parts being edited.
            /// </summary>
            public Guid[] modify_id;
            /// <summary>
            /// Both snapshots are XML from SerializeXml and are identical for Append and Delete
            /// entries.
            /// </summary>
            public string before;
            public string after;
        }
    }
}
