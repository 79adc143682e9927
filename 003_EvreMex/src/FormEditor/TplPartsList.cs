/*
 * Keeps an ordered list of form-template parts: the paper comes first and the drawn divs follow,
 * along with the current selection and an undo/redo history. Coordinates are stored in the paper's
 * unit, centimetres or inches, and are converted to and from screen pixels at 96 per inch for
 * drawing and hit testing. Every edit is recorded as XML text. AppendHistory stores appended or
 * deleted parts, while BeginModify and EndModify bracket an edit and store snapshots taken before
 * and after it. Undo and Redo parse those snapshots back into parts and match them with live parts
 * by UniqueID, and the same XML format is used to save and load template files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EvreMex.FormEditor.Properties;
using EvreMex.PartsState;
using System.Xml;
using System.IO;
using System.Globalization;

namespace EvreMex.FormEditor
{
    /// <summary>
    /// Enumerates the parts in list order with the paper first, so later parts are the ones
    /// GetPartsState tests first.
    /// </summary>
    public class TplPartsList : IEnumerable
    {
        /// <summary>
        /// dpi is screen pixels per inch and inch is centimetres per inch, so a centimetre value
        /// becomes pixels by multiplying by dpi / inch.
        /// </summary>
        public const float dpi = 96f;
        public const float inch = 2.54f;

        #region CollectionOperator

        /// <summary>
        /// Index 0 is expected to hold the PaperParts. Paper, GetPartsState, LastTopParts and the
        /// private Append all rely on that order.
        /// </summary>
        private List<TplPartsBase> partslist;
        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return this.partslist.GetEnumerator();
        }

        /// <summary>
        /// Casts the first element, so it throws if the list is empty or starts with a part that is
        /// not a paper.
        /// </summary>
        public PaperParts Paper { get { return (PaperParts)this.partslist[0]; } }

        #endregion

        #region Initialize

        /// <summary>
        /// Replaces both lists but leaves the history untouched. The constructors call it and then
        /// put a paper at index 0 before anything reads Paper.
        /// </summary>
        public void Initialize()
        {
            this.partslist = new List<TplPartsBase>();
            this.sellist = new List<TplPartsBase>();
        }

        /// <summary>
        /// Starts a new template with a default paper and an empty history.
        /// </summary>
        public TplPartsList()
        {
            this.Initialize();
            PaperParts pp = new PaperParts();
            this.partslist.Add(pp);
            this.InitHistory();
        }

        /// <summary>
        /// The given paper object itself becomes index 0, and later unit changes are made on it.
        /// </summary>
        public TplPartsList(PaperParts paper)
        {
            this.Initialize();
            this.partslist.Add(paper);
            this.InitHistory();
        }
        /// <summary>
        /// Loads a template file. An empty file makes Deserialize return null, and a parse error
        /// keeps only the parts read before it; a file without a Paper element puts a div at index
        /// 0.
        /// </summary>
        public TplPartsList(String path)
        {
            this.Initialize();
            this.partslist = Deserialize(File.ReadAllText(path));
            this.InitHistory();
        }

        #endregion

        #region TextLocation

        /// <summary>
        /// サイズ変換
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public float ScaleToPixel(float f)
        {
            PaperUnit unit = this.Paper.Unit;
            switch (unit)
            {
                case PaperUnit.cm:
                    // For example, 2.54 cm becomes 2.54 * 96 / 2.54 = 96 pixels, and 1 cm becomes
                    // about 37.8 pixels. Any unit other than cm or inch leaves the value
                    // unchanged.
                    f = f * TplPartsList.dpi / TplPartsList.inch;
                    break;
                case PaperUnit.inch:
                    f = f * TplPartsList.dpi;
                    break;
            }
            return f;
        }

        /// <summary>
        /// サイズ変換
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public RectangleF ScaleToPixel(RectangleF r)
        {
            PaperUnit unit = this.Paper.Unit;
            switch (unit)
            {
                case PaperUnit.cm:
                    // Each field is converted with the same factor as the float overload. For a
                    // unit other than cm or inch, the rectangle is returned as it was passed.
                    return new RectangleF(r.X * TplPartsList.dpi / TplPartsList.inch,
                        r.Y * TplPartsList.dpi / TplPartsList.inch,
                        r.Width * TplPartsList.dpi / TplPartsList.inch,
                        r.Height * TplPartsList.dpi / TplPartsList.inch);
                case PaperUnit.inch:
                    return new RectangleF(r.X * TplPartsList.dpi,
                        r.Y * TplPartsList.dpi,
                        r.Width * TplPartsList.dpi,
                        r.Height * TplPartsList.dpi);
            }
            return r;
        }

        /// <summary>
        /// サイズ変換
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public SizeF ScaleToPixel(SizeF s)
        {
            PaperUnit unit = this.Paper.Unit;
            switch (unit)
            {
                case PaperUnit.cm:
                    return new SizeF(s.Width * TplPartsList.dpi / TplPartsList.inch,
                        s.Height * TplPartsList.dpi / TplPartsList.inch);
                case PaperUnit.inch:
                    return new SizeF(s.Width * TplPartsList.dpi,
                        s.Height * TplPartsList.dpi);
            }
            return s;
        }

        public static float ChangeScale(PaperUnit before, PaperUnit after, float f)
        {
            // Converts between units and then rounds to two decimals in every case, even when
            // before equals after. Example: 10 cm gives 10 / 2.54 = 3.937 inch, and Floor(393.7 +
            // 0.5) / 100 = 3.94. Repeated conversions drift: 1 cm becomes 0.39 inch, which
            // converts back to 0.9906 and rounds to 0.99 cm.
            if (before == PaperUnit.cm && after == PaperUnit.inch)
                f /=  TplPartsList.inch;
            else if (before == PaperUnit.inch && after == PaperUnit.cm)
                f *= TplPartsList.inch;
            return (float)Math.Floor(100 * f + 0.5f) / 100;
        }

        /// <summary>
        /// スクリーン濃度上の位置から用紙上の位置に変換
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public float PixelToScale(float f)
        {
            PaperUnit unit = this.Paper.Unit;
            switch (unit)
            {
                case PaperUnit.cm:
                    // Rounds to two decimals. For 100 pixels in cm, 100 * 100 * 2.54 / 96 =
                    // 264.58; adding 0.5 and flooring gives 265, so the result is 2.65 cm. 96
                    // pixels gives exactly 2.54.
                    f = (float)Math.Floor(100 * f * TplPartsList.inch
                        / TplPartsList.dpi + 0.5f) / 100;
                    break;
                case PaperUnit.inch:
                    f = (float)Math.Floor(100 * f / TplPartsList.dpi + 0.5f) / 100;
                    break;
            }
            return f;
        }
        public PointF PixelToScale(PointF pt)
        {
            PaperUnit unit = this.Paper.Unit;
            switch (unit)
            {
                case PaperUnit.cm:
                    // Unlike the float overload, the point and rectangle versions do not round, so
                    // their results keep full float precision.
                    pt = new PointF(
                        pt.X * TplPartsList.inch / TplPartsList.dpi,
                        pt.Y * TplPartsList.inch / TplPartsList.dpi);
                    break;
                case PaperUnit.inch:
                    pt = new PointF(
                        pt.X / TplPartsList.dpi,
                        pt.Y / TplPartsList.dpi);
                    break;
            }
            return pt;
        }
        public RectangleF PixelToScale(RectangleF rc)
        {
            PaperUnit unit = this.Paper.Unit;
            switch (unit)
            {
                case PaperUnit.cm:
                    rc = new RectangleF(
                        rc.X * TplPartsList.inch / TplPartsList.dpi,
                        rc.Y * TplPartsList.inch / TplPartsList.dpi,
                        rc.Width * TplPartsList.inch / TplPartsList.dpi,
                        rc.Height * TplPartsList.inch / TplPartsList.dpi);
                    break;
                case PaperUnit.inch:
                    rc = new RectangleF(
                        rc.X / TplPartsList.dpi,
                        rc.Y / TplPartsList.dpi,
                        rc.Width / TplPartsList.dpi,
                        rc.Height / TplPartsList.dpi);
                    break;
            }
            return rc;
        }

        /// <summary>
        /// クリック位置に存在するパーツデータを取得
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="zoom"></param>
        /// <returns></returns>
        public TplPartsStatus GetPartsState(Point pt, float zoom)
        {
            var state = new TplPartsStatus();
            // Walks from the last part down to index 1, so the paper at index 0 is never returned
            // and later parts win over earlier ones. Every element after the paper is cast to
            // DivParts, so any other part type there throws.
            for (int j = this.partslist.Count - 1; j > 0; j--)
            {
                var p = (DivParts)this.partslist[j];
                state.parts = p;

                // Bounds are in paper units, so they are converted to pixels and then scaled by
                // zoom to match the click point's screen space. Example: a div at X = 1 cm with
                // zoom 2 lands at 1 * 96 / 2.54 * 2 ≈ 75.6 pixels.
                var rectScale = ScaleToPixel(p.Bounds);
                rectScale.X *= zoom;
                rectScale.Y *= zoom;
                rectScale.Width *= zoom;
                rectScale.Height *= zoom;
                //位置変更
                if (p.Selected)
                {
                    var rect = Rectangle.Round(rectScale);
                    // Only a selected part exposes its eight size handles, and they are tested
                    // before that part's own body. A click on one of its handles therefore reports
                    // PartsSize, with index giving the handle that was hit.
                    for (int i = 0; i < 8; i++)
                    {
                        if (PartsBase.GetNaviRect(i, rect).Contains(pt))
                        {
                            state.type = PartsStateType.PartsSize;
                            state.index = i;
                            return state;
                        }
                    }

                }
                //選択
                if (rectScale.Contains(pt))
                {
                    state.type = PartsStateType.Parts;
                    state.index = 0;
                    return state;
                }
            }
            // No part contains the point. The loop left the last tested part in state.parts, so it
            // is cleared here.
            state.type = PartsStateType.None;
            state.parts = null;
            state.index = 0;
            return state;
        }

        #endregion

        #region Event

        public delegate void PartsEventHandler(TplPartsBase parts);
        /// <summary>
        /// Private delegates sit behind the custom add/remove accessors below; each place that
        /// raises them checks for null before invoking.
        /// </summary>
        private PartsEventHandler EventAppendParts;
        private PartsEventHandler EventRemoveParts;
        /// <summary>
        /// パーツが追加されたときに発生
        /// </summary>
        public event PartsEventHandler OnAppendParts
        {
            add { this.EventAppendParts += value; }
            remove { this.EventAppendParts -= value; }
        }
        /// <summary>
        /// パーツが削除されたときに発生
        /// </summary>
        public event PartsEventHandler OnRemoveParts
        {
            add { this.EventRemoveParts += value; }
            remove { this.EventRemoveParts -= value; }
        }

        public delegate void PartsNameEventHandler(String oldname, String newname);
        private PartsNameEventHandler EventChangePartsName;
        /// <summary>
        /// パーツの名前が変更されたときに発生
        /// </summary>
        public event PartsNameEventHandler OnChangePartsName
        {
            add { this.EventChangePartsName += value; }
            remove { this.EventChangePartsName -= value; }
        }
        /// <summary>
        /// Lets callers outside the class raise the name-change notification; no code in this class
        /// raises it by itself.
        /// </summary>
        public void ExecPartsNameChangeEvent(String oldname, String newname)
        {
            if (this.EventChangePartsName != null)
                this.EventChangePartsName(oldname, newname);
        }
        #endregion

        #region Parts Collection & Selection

        public TplPartsBase LastTopParts
        {
            get
            {
                // Returns the last part, which GetPartsState tests first, or null when only the
                // paper remains.
                int cnt = this.partslist.Count;
                if (cnt == 1)
                    return null;
                return this.partslist[cnt - 1];
            }
        }

        /// <summary>
        /// パーツをリストの最後に追加
        /// </summary>
        /// <param name="pdata"></param>
        /// <returns></returns>
        public void AppendParts(TplPartsBase pdata)
        {
            // Adds the part without recording history and raises the append event once it is in
            // the list. A paper passed here also goes to the end, unlike the private Append.
            this.partslist.Add(pdata);
            if (this.EventAppendParts != null)
                this.EventAppendParts(pdata);
        }

        public TplPartsBase AppendParts(RectangleF rect)
        {
            DivParts div = new DivParts();
            div.Bounds = rect;
            // Tags the new div with the paper's unit so ChangeScale knows which unit Bounds is in;
            // rect must already be in that unit.
            div.SetSizeScale(this.Paper.Unit);
            // History is recorded before the part is added, so the data-modify notification fires
            // before the append notification.
            this.AppendHistory(HistoryState.Append, div);
            this.AppendParts(div);

            return div;
        }

        /// <summary>
        /// パーツを削除
        /// </summary>
        /// <param name="parts"></param>
        /// <returns></returns>
        public bool RemoveParts(TplPartsBase parts)
        {
            // Matches by UniqueID rather than by reference, so a copy parsed from history XML
            // removes the live part that has the same ID. Only the first match is removed, and the
            // method returns right after Remove, so the enumerator is never advanced after the
            // list changes.
            foreach (TplPartsBase p in this.partslist)
            {
                if (parts.UniqueID == p.UniqueID)
                {
                    bool result = this.partslist.Remove(p);
                    if (result && this.EventRemoveParts != null)
                        this.EventRemoveParts(p);
                    return result;
                }
            }
            return false;
        }

        public void RemoveSelectionParts()
        {
            // Each selected part is deselected and removed from partslist, raising the remove
            // event for each part found. The loop changes partslist but not sellist, which is
            // cleared afterwards, and no history is recorded here.
            foreach (TplPartsBase p in this.sellist)
            {
                p.Selected = false;
                this.RemoveParts(p);
            }
            this.sellist.Clear();
        }

        public void ResetSelection()
        {
            foreach (TplPartsBase p in this.sellist)
            {
                p.Selected = false;
            }
            this.sellist.Clear();
        }

        /// <summary>
        /// 選択対象のパーツを追加
        /// </summary>
        /// <param name="p"></param>
        public void AddSelection(TplPartsBase p)
        {
            // The paper never joins the selection. Adding a part that is already selected adds a
            // second entry, and Unselect removes only one entry at a time.
            if (p is PaperParts)
                return;
            p.Selected = true;
            this.sellist.Add(p);
        }

        public void Unselect(TplPartsBase p)
        {
            p.Selected = false;
            this.sellist.Remove(p);
        }

        /// <summary>
        /// Selected parts in the order they were added; they are the same objects as in partslist.
        /// AddSelection, Unselect, ResetSelection and RemoveSelectionParts set or clear each part's
        /// Selected flag as they change this list.
        /// </summary>
        private List<TplPartsBase> sellist;
        public int SelectedCount
        {
            get { return this.sellist.Count; }
        }

        public TplPartsBase OnlySelectedParts
        {
            get
            {
                // Null unless exactly one part is selected, so multi-selection callers must use
                // SelectionList or GetSelectionAt.
                if (this.sellist.Count != 1)
                    return null;
                return this.sellist[0];
            }
        }

        public TplPartsBase GetSelectionAt(int pos)
        {
            return this.sellist[pos];
        }

        public ReadOnlyCollection<TplPartsBase> SelectionList
        {
            // Read-only wrapper over the live list, so it reflects later selection changes.
            get { return this.sellist.AsReadOnly(); }
        }

        #endregion

        #region PartsListOperator

        public void MoveToLast(TplPartsBase data)
        {
            // Moving the part to the end makes it the first one GetPartsState tests. No event
            // fires and no history is recorded, and a part not already in the list is appended
            // anyway.
            this.partslist.Remove(data);
            this.partslist.Add(data);
        }

        #endregion

        #region History Operator

        /// <summary>
        /// 操作の履歴リスト
        /// </summary>
        private List<HistoryData> history;
        /// <summary>
        /// 現在の履歴リストの位置
        /// </summary>
        private int historypos;
        /// <summary>
        /// While true, AppendHistory records nothing. BeginModify and EndModify do not check this
        /// flag.
        /// </summary>
        private bool historylock;

        /// <summary>
        /// Pending edit between BeginModify and EndModify. templist is the list object passed in,
        /// not a copy. temp is its XML before the edit, or null when the edit extends the last
        /// Modify entry. modifying makes nested BeginModify calls return without effect.
        /// </summary>
        private List<TplPartsBase> templist;
        private String temp;
        private bool modifying;

        /// <summary>
        /// アンドゥ操作ができるか
        /// </summary>
        public bool CanUndo { get { return this.historypos >= 0; } }
        /// <summary>
        /// リドゥ操作ができるか
        /// </summary>
        public bool CanRedo { get { return this.historypos < this.history.Count - 1; } }
        public bool HistoryLock
        {
            get { return this.historylock; }
            set { this.historylock = value; }
        }
        /// <summary>
        /// One undoable step. For Append and Delete, before and after hold the same XML. For Modify
        /// they hold the snapshots taken around the edit, and modify_id lists the edited parts' IDs
        /// so BeginModify can recognise a repeated edit of the same set.
        /// </summary>
        struct HistoryData
        {
            public HistoryState state;
            public Guid[] modify_id;
            public String before;
            public String after;
        }

        /// <summary>
        /// 履歴を初期化
        /// </summary>
        private void InitHistory()
        {
            // historypos -1 means nothing can be undone. Entries 0 to historypos are applied, and
            // any later entries can be redone.
            this.history = new List<HistoryData>();
            this.historylock = false;
            this.historypos = -1;
        }

        public void RemoveRedo()
        {
            //Redo情報があれば削除
            if (this.history.Count > 0)
            {
                // Example: with five entries and historypos 2, pos is 3 and RemoveAt(3) runs
                // twice, dropping entries 3 and 4. Removing at a fixed index works because the
                // list shifts down each time.
                if (this.historypos != this.history.Count - 1)
                {
                    int orglen = this.history.Count;
                    int pos = this.historypos + 1;
                    // The saved position goes with the redo data, so no position matches it any more.
                    if (this.modifypos >= pos)
                        this.modifypos = -2;
                    for (int i = pos; i < orglen; i++)
                        this.history.RemoveAt(pos);
                }
            }
        }

        public void AppendHistory(HistoryState state)
        {
            // Records the current selection.
            this.AppendHistory(state, this.sellist);
        }

        public void AppendHistory(HistoryState state, TplPartsBase data)
        {
            List<TplPartsBase> li = new List<TplPartsBase>();
            li.Add(data);
            this.AppendHistory(state, li);
        }

        public void AppendHistory(HistoryState state, TplPartsBase[] data)
        {
            List<TplPartsBase> li = new List<TplPartsBase>(data);
            this.AppendHistory(state, li);
        }

        /// <summary>
        /// 操作の履歴情報に追加
        /// </summary>
        /// <param name="state"></param>
        /// <param name="data"></param>
        public void AppendHistory(HistoryState state, List<TplPartsBase> data)
        {
            if (this.historylock)
                return;
            // A Modify entry needs a before snapshot taken ahead of the edit, which only
            // BeginModify provides.
            if (state == HistoryState.Modify)
                throw new Exception("Use BeginModify");
            // A new step first discards any redo entries, then becomes the newest entry with
            // historypos pointing at it.
            this.RemoveRedo();

            HistoryData hd = new HistoryData();
            hd.state = state;
            hd.modify_id = null;
            hd.before = this.SerializeXmlText(data, true);
            hd.after = hd.before;
            this.history.Add(hd);
            this.historypos = this.history.Count - 1;
            // The flag tells listeners whether the current position differs from the saved one in
            // modifypos.
            if (this.EventDataModify != null)
                this.EventDataModify(this.modifypos != this.historypos);
        }

        /// <summary>
        /// 履歴情報がに変化があった時に発生
        /// </summary>
        public event DataModifyHandler OnDataModify
        {
            add { this.EventDataModify += value; }
            remove { this.EventDataModify -= value; }
        }

        public delegate void DataModifyHandler(bool changed);
        private DataModifyHandler EventDataModify;
        /// <summary>
        /// History position at the last ResetModify call. After RemoveRedo it can be -2, which
        /// never equals historypos because that is at least -1.
        /// </summary>
        private int modifypos;

        public void ResetModify()
        {
            // Marks the current position as the saved one and reports that there is no unsaved
            // change.
            this.modifypos = this.historypos;
            if (this.EventDataModify != null)
                this.EventDataModify(false);
        }

        /// <summary>
        /// 編集開始
        /// </summary>
        public void BeginModify()
        {
            this.BeginModify(this.sellist);
        }
        public void BeginModify(bool sel)
        {
            // true snapshots the selection; false snapshots the whole parts list, including the
            // paper.
            if (sel)
                this.BeginModify();
            else
                this.BeginModify(this.partslist);
        }

        /// <summary>
        /// 変更前のデータを一時的に保存
        /// </summary>
        /// <param name="before"></param>
        public void BeginModify(List<TplPartsBase> before)
        {
            if (this.modifying == true)
                return;
            this.modifying = true;
            this.templist = before;
            // If the newest applied entry is a Modify over exactly the same parts, temp is set to
            // null so EndModify extends that entry instead of adding one. Repeated edits of one
            // selection then undo as a single step: moving the same two parts twice gives one
            // entry whose before is the first state and whose after is the last.
            if (this.historypos >= 0 && this.history[this.historypos].state == HistoryState.Modify)
            {
                int cnt = 0;
                foreach (Guid uid in this.history[this.historypos].modify_id)
                {
                    foreach (TplPartsBase p in before)
                    {
                        if (p.UniqueID == uid)
                        {
                            cnt++;
                            break;
                        }
                    }
                }
                // Both counts must agree: every stored ID must be found in before, and before must
                // hold no more parts than the stored set.
                if (cnt == before.Count && cnt == this.history[this.historypos].modify_id.Length)
                {
                    this.temp = null;
                    return;
                }
            }
            // Snapshot of the parts as they are before the edit, compared in EndModify with the
            // state after it.
            this.temp = this.SerializeXmlText(before, true);
        }

        private bool EqualArray(Byte[] b1, Byte[] b2)
        {
            // Arrays of different lengths differ at once; otherwise bytes are compared in order
            // and the first mismatch returns false.
            if (b1.Length != b2.Length)
                return false;
            for (int i = 0; i < b1.Length; i++)
            {
                if (b1[i] != b2[i])
                    return false;
            }
            return true;
        }
        /// <summary>
        /// 編集終了
        /// </summary>
        public void EndModify()
        {
            if (this.modifying == false)
                return;
            // Redo entries are dropped before the comparison, so ending an edit that changed
            // nothing still clears them.
            this.RemoveRedo();

            // templist is the list object captured by BeginModify, so whatever it holds now is
            // serialized, including parts added to it since then.
            String after = this.SerializeXmlText(this.templist, true);
            HistoryData hd;
            if (this.temp == null)
            {
                //現在の操作と同じ
                hd = this.history[this.historypos];
                hd.after = after;
                // hd is a copy of the struct, so the new after text must be stored back into the
                // list or the update is lost.
                this.history[this.historypos] = hd;
                if (this.EventDataModify != null)
                    this.EventDataModify(true);
            }
            else if (this.temp != after)
            {
                // A new Modify entry is added only when the XML differs; an edit that left the
                // parts identical records nothing.
                hd.state = HistoryState.Modify;
                hd.before = this.temp;
                hd.after = after;
                int i = 0;
                hd.modify_id = new Guid[this.templist.Count];
                foreach (TplPartsBase p in this.templist)
                {
                    hd.modify_id[i++] = p.UniqueID;
                }
                this.history.Add(hd);
                // After RemoveRedo, historypos + 1 equals Count - 1, so the position lands on the
                // entry just added.
                this.historypos++;
                if (this.EventDataModify != null)
                    this.EventDataModify(true);
            }

            // Clearing the pending state lets the next BeginModify start instead of returning
            // early.
            this.temp = null;
            this.templist = null;
            this.modifying = false;
        }

        public void CancelModify()
        {
            // Drops the pending snapshot without recording anything; the parts keep any changes
            // already made to them.
            this.temp = null;
            this.templist = null;
            this.modifying = false;
        }

        /// <summary>
        /// 編集前の状態に戻す
        /// </summary>
        public void Undo()
        {
            if (this.CanUndo == false)
                return;

            // Takes the entry at historypos, then steps back one. An Append entry is undone by
            // removing its parts, a Delete entry by adding them back at the end (or at index 0 for
            // the paper), and a Modify entry by swapping in the before copies.
            HistoryData hd = this.history[this.historypos--];
            List<TplPartsBase> list = this.Deserialize(hd.before);
            foreach (TplPartsBase p in list)
            {
                switch (hd.state)
                {
                    case HistoryState.Append:
                        this.RemoveParts(p);
                        break;
                    case HistoryState.Delete:
                        this.Append(p);
                        break;
                    case HistoryState.Modify:
                        this.ReplaceParts(p);
                        break;
                }
            }
            if (this.EventDataModify != null)
                this.EventDataModify(this.modifypos != this.historypos);
        }

        /// <summary>
        /// 編集を再開する
        /// </summary>
        public void Redo()
        {
            if (this.CanRedo == false)
                return;

            // Moves forward first, then applies the entry's after text in the forward direction.
            HistoryData hd = this.history[++this.historypos];
            List<TplPartsBase> list = this.Deserialize(hd.after);
            foreach (TplPartsBase p in list)
            {
                switch (hd.state)
                {
                    case HistoryState.Append:
                        this.Append(p);
                        break;
                    case HistoryState.Delete:
                        this.RemoveParts(p);
                        break;
                    case HistoryState.Modify:
                        this.ReplaceParts(p);
                        break;
                }
            }
            if (this.EventDataModify != null)
                this.EventDataModify(this.modifypos != this.historypos);
        }

        private void ReplaceParts(TplPartsBase data)
        {
            if (data is PaperParts)
            {
                PaperParts pp = (PaperParts)data;
                this.partslist[0] = pp;
                // A restored paper replaces index 0, and then every part is converted to its unit,
                // because the restored paper may carry a different unit from the current parts.
                ChangeScale(pp.Unit, this.partslist);
            }
            else
            {
                // Any other part is removed by UniqueID and appended, so a modified div ends up
                // last in the list; both the remove and the append events fire.
                this.RemoveParts(data);
                this.Append(data);
            }
        }

        public void ChangeScale(PaperUnit after)
        {
            ChangeScale(after, this.partslist);
        }

        public static void ChangeScale(PaperUnit after, IEnumerable<TplPartsBase> list)
        {
            foreach (TplPartsBase p in list)
            {
                // Each part is converted from its own recorded unit, so parts already in the
                // target unit are skipped. The paper's margin, size and grid and a div's bounds
                // are converted, each rounded to two decimals; any other part type only gets its
                // unit tag changed.
                PaperUnit before = p.GetSizeScale();
                if (before != after)
                {
                    if (p is PaperParts)
                    {
                        PaperParts pp = (PaperParts)p;
                        PaddingF pad = pp.Margin;
                        pp.Margin = new PaddingF(
                            ChangeScale(before, after, pad.Left),
                            ChangeScale(before, after, pad.Top),
                            ChangeScale(before, after, pad.Right),
                            ChangeScale(before, after, pad.Bottom));
                        SizeF s = pp.Size;
                        pp.Size = new SizeF(
                            ChangeScale(before, after, s.Width),
                            ChangeScale(before, after, s.Height)
                            );
                        s = pp.GridSize;
                        pp.GridSize = new SizeF(
                            ChangeScale(before, after, s.Width),
                            ChangeScale(before, after, s.Height)
                            );
                    }
                    else if (p is DivParts)
                    {
                        DivParts dp = (DivParts)p;
                        RectangleF rc = dp.Bounds;
                        dp.Bounds = new RectangleF(
                            ChangeScale(before, after, rc.X),
                            ChangeScale(before, after, rc.Y),
                            ChangeScale(before, after, rc.Width),
                            ChangeScale(before, after, rc.Height)
                            );
                    }
                    p.SetSizeScale(after);
                }
            }
        }


        private void Append(TplPartsBase p)
        {
            if (p is PaperParts)
            {
                // The paper goes to index 0, restoring the order that Paper relies on.
                this.partslist.Insert(0, p);
                if (this.EventAppendParts != null)
                    this.EventAppendParts(p);
            }
            else
            {
                //最後にパーツを追加
                this.partslist.Add(p);
                if (this.EventAppendParts != null)
                    this.EventAppendParts(p);
            }
        }

        /// <summary>
        /// テキストデータから復元する
        /// </summary>
        /// <param name="xmltext">XMLテキスト</param>
        /// <returns></returns>
        public List<TplPartsBase> Deserialize(String xmltext)
        {
            // Returns null for null or empty text; otherwise returns a list, which may be empty.
            if (String.IsNullOrEmpty(xmltext))
                return null;
            List<TplPartsBase> partslist = new List<TplPartsBase>();

            try
            {
                XmlDocument xmldoc = new XmlDocument();
                // External references in the XML are not resolved while loading.
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(xmltext);
                XmlNode doc = xmldoc.DocumentElement;

                // Only a Paper element directly under the root is read. Its UniqueID is not read
                // back, so the restored paper keeps whatever ID the PaperParts constructor gives
                // it.
                XmlNode paper = doc.SelectSingleNode("Paper");
                if (paper != null)
                {
                    PaperParts pp = new PaperParts();
                    pp.Title = (String)this.ReadData(paper, "Title", typeof(String));
                    pp.Author = (String)this.ReadData(paper, "Author", typeof(String));
                    pp.Description = (String)this.ReadData(paper, "Description", typeof(String));
                    pp.Unit = (PaperUnit)this.ReadData(paper, "Unit", typeof(PaperUnit));
                    pp.Size = (System.Drawing.SizeF)this.ReadData(paper, "Size", typeof(System.Drawing.SizeF));
                    pp.Margin = (PaddingF)this.ReadData(paper, "Margin", typeof(PaddingF));
                    pp.GridSize = (System.Drawing.SizeF)this.ReadData(paper, "GridSize", typeof(System.Drawing.SizeF));
                    pp.PageBreak = (bool)this.ReadData(paper, "PageBreak", typeof(bool));
                    partslist.Add(pp);
                }

                XmlNode divs = doc.SelectSingleNode("Divs");
                if (divs != null)
                {
                    foreach (XmlNode div in divs.ChildNodes)
                    {
                        // The stored ID is kept when present so history replay finds the live
                        // part; files saved without IDs give each div one from the parameterless
                        // constructor.
                        Object uid = this.ReadData(div, "UniqueID", typeof(String));
                        DivParts dp;
                        if (uid != null)
                            dp = new DivParts(Guid.Parse((String)uid));
                        else
                            dp = new DivParts();
                        dp.Bounds = (RectangleF)this.ReadData(div, "Bounds", typeof(RectangleF));
                        dp.Class = (String)this.ReadData(div, "Class", typeof(String));
                        dp.Target = (String)this.ReadData(div, "Target", typeof(String));
                        dp.Text = (String)this.ReadData(div, "Text", typeof(String));
                        dp.TextAlign = (HorizontalAlignment)this.ReadData(div, "TextAlign", typeof(HorizontalAlignment));
                        dp.Wrapping = (bool)this.ReadData(div, "Wrapping", typeof(bool));
                        dp.ShowOverflow = (bool)this.ReadData(div, "ShowOverflow", typeof(bool));
                        dp.PartsFont = (EvreMex.PartsState.PartsFont)this.ReadData(div, "Font", typeof(EvreMex.PartsState.PartsFont));
                        dp.Color = (System.Drawing.Color)this.ReadData(div, "Color", typeof(System.Drawing.Color));
                        dp.Background = (String)this.ReadData(div, "Background", typeof(String));
                        dp.ImageAlign = (System.Drawing.ContentAlignment)this.ReadData(div, "ImageAlign", typeof(System.Drawing.ContentAlignment));
                        dp.ImageRepeat = (ImageRepeat)this.ReadData(div, "ImageRepeat", typeof(ImageRepeat));
                        partslist.Add(dp);
                    }
                }
            }
            catch (Exception)
            {

            }

            // Any exception stops parsing, including a missing bool or enum element whose null
            // result cannot be unboxed, and the parts read so far are returned.
            return partslist;
        }

        private object ReadData(XmlNode n, string name,Type type)
        {
            // A missing child element gives null, so string properties can end up null, while
            // value-type casts throw.
            n = n.SelectSingleNode(name);
            if (n == null)
                return null;
            if (type == typeof(SizeF) || type == typeof(RectangleF) || type == typeof(EvreMex.PartsState.PartsFont) || type == typeof(PaddingF))
            {
                // List values are comma separated, matching the format WriteData writes.
                // float.Parse uses the invariant culture, like String.Format on write.
                String[] d = n.InnerText.Split(new char[] { ',' });
                if (type == typeof(SizeF))
                    return new SizeF(float.Parse(d[0], CultureInfo.InvariantCulture), float.Parse(d[1], CultureInfo.InvariantCulture));
                else if (type == typeof(RectangleF))
                    return new RectangleF(float.Parse(d[0], CultureInfo.InvariantCulture), float.Parse(d[1], CultureInfo.InvariantCulture), float.Parse(d[2], CultureInfo.InvariantCulture), float.Parse(d[3], CultureInfo.InvariantCulture));
                else if (type == typeof(EvreMex.PartsState.PartsFont))
                {
                    // Font text is "name, size", as WriteData writes it. Example: "Arial, 10.5"
                    // splits into "Arial" and " 10.5", giving size 10.5 and name "Arial". A font
                    // name that contains a comma splits into more pieces and yields a size-0 font
                    // with an empty name.
                    if (d.Length != 2)
                        return new EvreMex.PartsState.PartsFont(0, String.Empty);
                    return new EvreMex.PartsState.PartsFont(float.Parse(d[1], CultureInfo.InvariantCulture), d[0].Trim());
                }
                else if (type == typeof(PaddingF))
                    return new PaddingF(float.Parse(d[0], CultureInfo.InvariantCulture), float.Parse(d[1], CultureInfo.InvariantCulture), float.Parse(d[2], CultureInfo.InvariantCulture), float.Parse(d[3], CultureInfo.InvariantCulture));
                return n.InnerText;
            }
            else if (type == typeof(PaperUnit) || type == typeof(System.Windows.Forms.HorizontalAlignment)
                || type == typeof(System.Drawing.ContentAlignment)|| type == typeof(ImageRepeat))
            {
                // Enum values are written with ToString and parsed back by name.
                return Enum.Parse(type, n.InnerText);
            }
            else if (type == typeof(System.Drawing.Color))
            {
                // Colors round-trip through HTML color text via ColorTranslator.
                return System.Drawing.ColorTranslator.FromHtml(n.InnerText);
            }
            else if (type == typeof(bool))
            {
                return bool.Parse(n.InnerText);
            }
            // Any other type returns the raw text. An element written for a null value reads back
            // as an empty string, not null.
            return n.InnerText;
        }

        public String SerializeSelection()
        {
            // Serializes the selected parts in selection order; the history and clipboard-style
            // callers get the same XML format.
            return this.SerializeXmlText(this.sellist, true);
        }

        /// <summary>
        /// リストの内容をテキストデータに変換
        /// </summary>
        /// <returns></returns>
        public String SerializeXmlText(List<TplPartsBase> list, bool withid)
        {
            // The text includes each part's UniqueID, which RemoveParts and ReplaceParts match on
            // when history is replayed.
            XmlDocument xmldoc = this.SerializeXml(list, true);
            
            StringWriter sw = new StringWriter();
            xmldoc.Save(sw);
            return sw.ToString();
        }

        /// <summary>
        /// リストの内容をxmlドキュメントに変換
        /// </summary>
        /// <returns></returns>
        private XmlDocument SerializeXml(List<TplPartsBase> list, bool withid)
        {
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                XmlDeclaration xmldec = xmldoc.CreateXmlDeclaration("1.0", "UTF-8", null);
                xmldoc.AppendChild(xmldec);
                // The root element name and its Version attribute mark the format; Deserialize
                // reads only the Paper and Divs children of whatever root it finds.
                XmlElement doc = xmldoc.CreateElement("EvreMexPrint");
                XmlAttribute xa_version = xmldoc.CreateAttribute("Version");
                xa_version.Value = "1.0";
                doc.Attributes.Append(xa_version);
                xmldoc.AppendChild(doc);

                // Defaults to the current paper's unit when the list has no paper. Divs are then stamped with this unit.
                PaperUnit unit = (this.partslist.Count > 0 && this.partslist[0] is PaperParts) ? this.Paper.Unit : PaperUnit.cm;
              
                XmlElement divs = null;
                foreach (TplPartsBase p in list)
                {
                    // Paper elements go straight under the root, while divs are gathered under one
                    // Divs element that is appended after the loop, matching where Deserialize
                    // looks for them.
                    String pname = (p is PaperParts) ? "Paper" : "Div";
                    XmlElement part = xmldoc.CreateElement(pname);
                    // Save passes false, so saved files carry no UniqueID elements.
                    if (withid)
                        this.WriteData(part, "UniqueID", p.UniqueID);
                    if (p is PaperParts)
                    {
                        PaperParts pp = (PaperParts)p;
                        this.WriteData(part, "Title", pp.Title);
                        this.WriteData(part, "Author", pp.Author);
                        this.WriteData(part, "Description", pp.Description);
                        this.WriteData(part, "Unit", pp.Unit);
                        this.WriteData(part, "Size", pp.Size);
                        this.WriteData(part, "Margin", pp.Margin);
                        this.WriteData(part, "GridSize", pp.GridSize);
                        this.WriteData(part, "PageBreak", pp.PageBreak);
                        unit = pp.Unit;
                        doc.AppendChild(part);
                    }
                    else if (p is DivParts)
                    {
                        if (divs == null)
                        {
                            divs = xmldoc.CreateElement("Divs");
                        }
                        DivParts dp = (DivParts)p;
                        this.WriteData(part, "Bounds", dp.Bounds);
                        this.WriteData(part, "Class", dp.Class);
                        this.WriteData(part, "Target", dp.Target);
                        this.WriteData(part, "Text", dp.Text);
                        this.WriteData(part, "TextAlign", dp.TextAlign);
                        this.WriteData(part, "Wrapping", dp.Wrapping);
                        this.WriteData(part, "ShowOverflow", dp.ShowOverflow);
                        this.WriteData(part, "Font", dp.PartsFont);
                        this.WriteData(part, "Color", dp.Color);
                        this.WriteData(part, "Background", dp.Background);
                        this.WriteData(part, "ImageAlign", dp.ImageAlign);
                        this.WriteData(part, "ImageRepeat", dp.ImageRepeat);
                        // Serializing also changes the part: its unit tag is set to the paper's
                        // unit, or the current paper's unit when no paper came before it in the list.
                        dp.SetSizeScale(unit);
                        divs.AppendChild(part);
                    }
                }
                if (divs != null)
                {
                    doc.AppendChild(divs);
                }
                return xmldoc;
            }
            catch (Exception)
            {
            }
            // On any exception the method returns null, and SerializeXmlText and Save then fail on
            // the null document.
            return null;
        }

        private void WriteData(XmlElement xe, String name, Object data)
        {
            XmlElement xd = xe.OwnerDocument.CreateElement(name);
            if (data is RectangleF)
            {
                RectangleF rc = (RectangleF)data;
                // Lists are written as invariant-culture numbers separated by a comma and a space,
                // e.g. "1.5, 2, 3, 0.75". ReadData splits on the comma, and float.Parse accepts
                // the leading space.
                xd.InnerText = String.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}, {3}",
               rc.X, rc.Y, rc.Width, rc.Height);
            }
            else if (data is PaddingF)
            {
                PaddingF pad = (PaddingF)data;
                xd.InnerText = String.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}, {3}",
               pad.Left, pad.Top, pad.Right, pad.Bottom);
            }
            else if (data is SizeF)
            {
                SizeF sz = (SizeF)data;
                xd.InnerText = String.Format(CultureInfo.InvariantCulture, "{0}, {1}",
                  sz.Width, sz.Height);
            }
            else if (data is EvreMex.PartsState.PartsFont)
            {
                EvreMex.PartsState.PartsFont ft = (EvreMex.PartsState.PartsFont)data;
                // Font order is name then size, the order ReadData expects.
                xd.InnerText = String.Format(CultureInfo.InvariantCulture, "{0}, {1}",
                 ft.FontName, ft.FontSize);
            }
            else if (data is System.Drawing.Color)
            {
                System.Drawing.Color cr = (System.Drawing.Color)data;
                xd.InnerText = System.Drawing.ColorTranslator.ToHtml(cr);
            }
            else if (data != null)
                xd.InnerText = data.ToString();

            xe.AppendChild(xd);
        }

        public bool Save(String path, IWin32Window parent)
        {
            bool result = true;
            FileStream fs = null;
            try
            {
                // The file is written in list order with the paper first and without IDs.
                XmlDocument xdoc = this.SerializeXml(this.partslist, false);
                // FileMode.Create replaces an existing file at the path.
                fs = new FileStream(path, FileMode.Create, FileAccess.Write);
                xdoc.Save(fs);
            }
            catch (Exception e)
            {
                // Any failure, including a null document from SerializeXml, is shown in a message
                // box owned by parent, and false is returned. The finally block closes the stream
                // whether or not writing succeeded.
                System.Windows.Forms.MessageBox.Show(parent,
                    e.Message, Resources.str_SaveError,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                result = false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
            return result;
        }

        #endregion
    }
}
