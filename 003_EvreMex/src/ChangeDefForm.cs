/*
 * Builds a dialog that maps each column of an existing Firebird table onto a part of a new form
 * definition read from a file, then turns the chosen mapping into a sorted list of alteration
 * commands. The constructor loads both definitions and keeps only parts with a non-empty SQL type.
 * It then adds one label-arrow-combo row per current part, offering the new parts that
 * IsConvartible accepts plus a trailing delete entry. OnSelIndexChanged keeps one new part from
 * being chosen by two rows. btnOK_Click walks the rows in the order they were built and fills
 * AlterList, which is sorted with the form itself as the IComparer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EvreMex.Database;
using EvreMex.DBForm;
using EvreMex.Plugin;
using EvreMex.Properties;

namespace EvreMex
{
  /// <summary>
  /// フォーマット変更フォーム
  /// </summary>
  public partial class ChangeDefForm : Form, IComparer<AlterTableData>
  {
    #region フィールド

    /// <summary>
    /// Target table; its current definition is loaded from it in the constructor.
    /// </summary>
    private FirebirdTable table;
    /// <summary>
    /// One combo per entry of plist1, in the same order; btnOK_Click relies on that pairing.
    /// </summary>
    private List<ComboBox> cboxlist;          // 対応づけするコンボボックスのリスト
    private List<DBPartsOnForm> plist1;       // 現在の定義
    /// <summary>
    /// New parts; btnOK_Click removes each part chosen in a row, so whatever is left afterwards
    /// becomes ADD commands.
    /// </summary>
    private List<DBPartsOnForm> plist2;       // 新しい定義
    /// <summary>
    /// Set instead of building rows when the file cannot be read or either definition has no typed
    /// parts; otherwise it stays null.
    /// </summary>
    private string errmsg;

    // 変更コマンドのリスト（AlterList)プロパティで参照可能にする
    private List<AlterTableData> alterlist;

    #endregion

    #region AlterListプロパティ
    /// <summary>
    /// 変更・追加リスト（OK後有効）
    /// </summary>
    public List<AlterTableData> AlterList { get { return alterlist; } }
    /// <summary>
    /// エラーメッセージ
    /// </summary>
    public string ErrMsg { get { return errmsg; } }
    #endregion

    #region C型_フィールド型列挙体
    /// <summary>
    /// フィールド型
    /// </summary>
    enum FieldType
    {
      /// <summary>
      /// Coarse classes of SQL type strings, used only to decide which conversions IsConvartible
      /// allows.
      /// </summary>
      VARCHAR,
      CHAR1,
      TIMESTAMP,
      DECIMAL,
      DOUBLE,
      SMALLINT,
      INTEGER,
      BLOB,
      BLOB_TEXT	// Text型
    }
    #endregion

    #region GetConvertType フィールド型を返す
    /// <summary>
    /// フィールド型を取得する
    /// </summary>
    /// <param name="p">ユーザー設定部品</param>
    /// <returns>フィールド型</returns>
    private FieldType GetConvertType(DBPartsOnForm p)
    {
      // Matches on the definition string: VARCHAR and DECIMAL use prefix tests, so any length or
      // precision matches, and the rest use exact tests, so CHAR(2) matches nothing.
      SQLTypeDefine df = p.SQLTypeDefine;

      if (df.deftype.StartsWith("VARCHAR")) return FieldType.VARCHAR;
      if (df.deftype.Equals("CHAR(1)")) return FieldType.CHAR1;
      if (df.deftype.Equals("TIMESTAMP")) return FieldType.TIMESTAMP;
      if (df.deftype.StartsWith("DECIMAL")) return FieldType.DECIMAL;
      if (df.deftype.Equals(FirebirdTable.DoubleDefine)) return FieldType.DOUBLE;
      if (df.deftype.Equals("SMALLINT")) return FieldType.SMALLINT;
      if (df.deftype.Equals("INTEGER")) return FieldType.INTEGER;
      if (df.deftype.Equals("BLOB")) return FieldType.BLOB;
      if (df.deftype.Equals("BLOB SUB_TYPE 1")) return FieldType.BLOB_TEXT;

      // Any other type string throws; the constructor does not catch it, so such a part makes
      // construction fail.
      throw new InvalidDataException();
    }
    #endregion

    #region GetVarCharLength VARCHARの定義長を取得する
    /// <summary>
    /// VARCHARの定義長を取得する
    /// </summary>
    /// <param name="sql">フィールド定義</param>
    /// <returns>文字数</returns>
    private int GetVarCharLength(string sql)
    {
      // Reads the first bracketed number: for VARCHAR(40), start is 7 and moves to 8, end is 10,
      // and the text 40 parses to 40.
      int start = sql.IndexOf("(");
      // Missing brackets or a non-numeric body yield 0 rather than an error.
      if (start == -1) return 0;
      start++;
      int end = sql.IndexOf(")", start);
      if (end == -1) return 0;
      string num = sql.Substring(start, end - start);

      int rv;
      bool b = int.TryParse(num, out rv);
      if (!b) return 0;
      return rv;
    }
    #endregion

    #region IsConvartible 型変換できるか？
    /// <summary>
    /// 型変換できるか？
    /// </summary>
    /// <param name="p1">現在の部品</param>
    /// <param name="p2">変更後の部品</param>
    /// <returns>型変換できる場合は真</returns>
    private bool IsConvartible(DBPartsOnForm p1, DBPartsOnForm p2)
    {
      // Parts backed by a sub-table map only to parts of the same class that also carry a
      // sub-table definition; their column type is not checked.
      if (p1.SubTable != null)
      {
        return p2.SubSQLTypeDefine != null
          && p1.GetType().Equals(p2.GetType());
      }

      FieldType to = GetConvertType(p2);

      switch (GetConvertType(p1))
      {
        case FieldType.VARCHAR:
          if (to != FieldType.VARCHAR)
          {
            return false;
          }
          // A VARCHAR may only stay a VARCHAR at least as long: VARCHAR(20) to VARCHAR(40) passes,
          // VARCHAR(40) to VARCHAR(20) fails.
          int mincnt = GetVarCharLength(p1.SQLTypeDefine.deftype);
          int maxcnt = GetVarCharLength(p2.SQLTypeDefine.deftype);
          return maxcnt >= mincnt;

        case FieldType.CHAR1:
          return to == FieldType.CHAR1;
        // Timestamps, decimals and doubles may keep their class or become text; no
        // cross-conversion between these numeric or date classes is allowed.
        case FieldType.TIMESTAMP:
          return to == FieldType.VARCHAR
            || to == FieldType.TIMESTAMP;
        case FieldType.DECIMAL:
          return to == FieldType.VARCHAR
            || to == FieldType.DECIMAL;
        case FieldType.DOUBLE:
          return to == FieldType.VARCHAR
            || to == FieldType.DOUBLE;
        // SMALLINT widens to any numeric class or to text; INTEGER does the same but cannot go
        // back to SMALLINT. Other targets fall through to false.
        case FieldType.SMALLINT:
          if (to == FieldType.VARCHAR
            || to == FieldType.DECIMAL
            || to == FieldType.DOUBLE
            || to == FieldType.INTEGER
            || to == FieldType.SMALLINT)
          {
            return true;
          }
          break;
        case FieldType.INTEGER:
          if (to == FieldType.VARCHAR
            || to == FieldType.DECIMAL
            || to == FieldType.DOUBLE
            || to == FieldType.INTEGER)
          {
            return true;
          }
          break;
        // For binary and text blobs only the part classes are compared, not the target type
        // string.
        case FieldType.BLOB:
          return p1.GetType().Equals(p2.GetType());
        case FieldType.BLOB_TEXT:
          return p1.GetType().Equals(p2.GetType());
      }

      return false;
    }
    #endregion

    #region コンストラクタ
    /// <summary>
    /// フォーマット変更フォーム
    /// </summary>
    /// <param name="path">新しいフォーマット定義ファイルへのパス</param>
    /// <param name="table">変更対象のテーブル</param>
    public ChangeDefForm(string path, FirebirdTable table)
    {
      InitializeComponent();

      // Information アイコンを設定
      this.pctInfo.Image = SystemIcons.Information.ToBitmap();

      this.cboxlist = new List<ComboBox>();
      this.plist1 = new List<DBPartsOnForm>();
      this.plist2 = new List<DBPartsOnForm>();

      this.table = table;

      // 現在の定義を取得
      DBFormData dbf = new DBFormData(table);
      // Parts without an SQL type are skipped, so rows exist only for parts that map to a column.
      foreach (DBPartsOnForm p in dbf.EnumAllParts())
      {
        SQLTypeDefine df = p.SQLTypeDefine;
        if (!df.IsEmpty) plist1.Add(p);
      }

      // 新しい定義を取得
      try
      {
        // Any failure opening or parsing the file is reported through ErrMsg with the path and
        // message, and the form is left without rows.
        using (FileStream fs = File.OpenRead(path))
        {
          DBFormData dbf2 = new DBFormData(fs);

          foreach (DBPartsOnForm p in dbf2.EnumAllParts())
          {
            SQLTypeDefine df = p.SQLTypeDefine;
            if (!df.IsEmpty) plist2.Add(p);
          }
        }
      }
      catch (Exception ex)
      {
        errmsg = path + Environment.NewLine + Environment.NewLine + ex.Message;
        return;
      }

      // With nothing on either side there is nothing to map.
      if (plist1.Count == 0 || plist2.Count == 0)
      {
        this.errmsg = Resources.str_NoCompatibleItem;
        return;
      }

      // Set once any current part has at least one convertible new part.
      bool f = false;

      // コンボボックスを作る
      int y = 10;
      foreach (DBPartsOnForm p in plist1)
      {
        // ラベル作成
        Label lbl1 = new Label();
        // Each row is 20 pixels tall, starting 10 pixels down. The name label spans x 10 to 150,
        // the arrow spans 150 to 170, and the combo runs from 170 to 10 pixels short of the
        // panel's right edge.
        lbl1.Bounds = new System.Drawing.Rectangle(10, y, 140, 20);
        lbl1.Text = p.ToString();
        lbl1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.panelc.Controls.Add(lbl1);

        // ラベル作成
        Label lbl2 = new Label();
        lbl2.Bounds = new System.Drawing.Rectangle(150, y, 20, 20);
        lbl2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        lbl2.Text = "->";
        this.panelc.Controls.Add(lbl2);

        // コンボボックスを配置
        ComboBox cb = new ComboBox();
        cb.Bounds = new System.Drawing.Rectangle(
          lbl2.Right, y, panelc.ClientSize.Width - lbl2.Right - 10, 20);
        cb.DropDownStyle = ComboBoxStyle.DropDownList;
        cb.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        // Hooked before items are added, so the automatic selections below already run the
        // duplicate check.
        cb.SelectedIndexChanged += OnSelIndexChanged;

        this.panelc.Controls.Add(cb);
        this.cboxlist.Add(cb);

        foreach (DBPartsOnForm p2 in plist2)
        {
          // フィールド定義が変更できるか？　＆
          // 互換条件に適合するか？
          if (IsConvartible(p, p2))
          {
            f = true;
            cb.Items.Add(p2);
            // A new part with the same name, ignoring case, is preselected; for example, name and
            // NAME match.
            if (string.Compare(p.Name, p2.Name, true) == 0)
            {
              cb.SelectedItem = p2;
            }
          }
        }
        // The delete entry is always appended last, so Items.Count - 1 always selects it, and a
        // string selection means drop.
        cb.Items.Add(Resources.str_DefDelete);

        // Rows with no same-named candidate default to deletion.
        if (cb.SelectedItem == null)
        {
          cb.SelectedIndex = cb.Items.Count - 1;
        }

        y += 20;
      }
      // The panel height covers all rows plus a 10 pixel margin: three rows give 10 + 60 + 10 =
      // 80.
      this.panelc.Height = y + 10;

      if (!f && plist2.Count == 0)
      {
        this.errmsg = Resources.str_NoCompatibleItem;
        return;
      }

      this.ResumeLayout();
    }
    #endregion

    #region OnSelIndexChanged 変更後のフィールド候補の二重表示を防ぐ
    /// <summary>
    /// 変更された
    /// </summary>
    /// <param name="sender">ComboBox</param>
    /// <param name="e">無視</param>
    private void OnSelIndexChanged(object sender, EventArgs e)
    {
      // When a row picks a new part, the first other row holding that same part object is switched
      // to its delete entry, so each new part is claimed by at most one row. Rows already on
      // delete are skipped. The reset raises this handler again with the delete string, which
      // never equals a part in the other rows.
      ComboBox cb = (ComboBox)sender;
      object o = cb.SelectedItem;
      foreach (ComboBox cb2 in this.cboxlist)
      {
        if (cb2 != cb && !(cb2.SelectedItem is string))
        {
          if (cb2.SelectedItem == o)
          {
            cb2.SelectedIndex = cb2.Items.Count - 1;
            break;
          }
        }
      }
    }
    #endregion

    #region btnOK_Click AlterListを作る
    /// <summary>
    /// 変更実行
    /// </summary>
    /// <param name="sender">無視</param>
    /// <param name="e">無視</param>
    private void btnOK_Click(object sender, EventArgs e)
    {
      // Rebuilt on each click and read by the caller through AlterList.
      alterlist = new List<AlterTableData>();

      IEnumerator<ComboBox> cbolist = this.cboxlist.GetEnumerator();
      IEnumerator<DBPartsOnForm> plist = this.plist1.GetEnumerator();
      // Rows and current parts are walked in step, because the constructor built one combo per
      // current part in the same order.
      while (cbolist.MoveNext() && plist.MoveNext())
      {
        AlterTableData tdata = new AlterTableData();
        tdata.type = AlterType.NONE;
        tdata.after_parts = null;
        tdata.before_name = null;

        // 現在のフィールド定義
        DBPartsOnForm cur_parts = plist.Current;

        // 空欄であれば削除
        if (cbolist.Current.SelectedItem is DBPartsOnForm)
        {
          DBPartsOnForm tar_parts = (DBPartsOnForm)cbolist.Current.SelectedItem;

          SQLTypeDefine cur_df = cur_parts.SQLTypeDefine;
          SQLTypeDefine tar_df = tar_parts.SQLTypeDefine;
          // The same type string with the same name, ignoring case, yields NONE and is left out. A
          // name change alone is CHANGE, and any type change is MODIFY.
          if (cur_df.deftype == tar_df.deftype)
          {
            // フィールド名が違う場合のみ追加
            if (string.Compare(cur_df.name, tar_df.name, true) != 0)
            {
              tdata.type = AlterType.CHANGE;
              tdata.before_name = cur_df.name;
              tdata.after_parts = tar_parts;
            }
          }
          else
          {
            tdata.type = AlterType.MODIFY;
            tdata.before_name = cur_df.name;
            tdata.after_parts = tar_parts;
          }
          // Removing the matched part leaves only unmatched new parts in plist2 for the ADD pass.
          this.plist2.Remove(tar_parts);
        }
        else
        {
          // The delete entry, or any selection that is not a part, becomes a DROP of the current
          // column.
          tdata.type = AlterType.DROP;
          tdata.before_name = cur_parts.Name;
        }

        if (tdata.type != AlterType.NONE)
        {
          this.alterlist.Add(tdata);
        }
      }

      // 新しく追加したフィールド
      foreach (DBPartsOnForm p in this.plist2)
      {
        AlterTableData tdata = new AlterTableData();
        tdata.type = AlterType.ADD;
        tdata.after_parts = p;
        this.alterlist.Add(tdata);
      }

      // Sorts by AlterType value. ChangeDefLogForm consumes the list from its head one type at a
      // time in the order DROP, CHANGE, MODIFY, ADD, so the numeric order must match that.
      // List.Sort is not stable, so entries of one type may be reordered.
      this.alterlist.Sort(this);
    }
    #endregion

    #region Compare フィールド追加時のソートアルゴリズム
    /// <summary>
    /// フィールド追加時のソートアルゴリズム
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public int Compare(AlterTableData x, AlterTableData y)
    {
      // Orders only by the type's underlying integer; entries of equal type compare as equal.
      return (int)x.type - (int)y.type;
    }
    #endregion
  }
}
