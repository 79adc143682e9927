/*
 * Applies a list of column alterations to a Firebird table on a background worker and shows
 * progress in a log box. OnLoad starts the worker, and OnWorkChangeTableDefines consumes the list
 * from its head in phases: drops, renames, type changes, then additions. Each statement runs in
 * its own try, so a failure is logged and the rest continue. AppendText moves log output onto the
 * UI thread. The worker then rereads the definition file, stores its stylesheet, script and
 * attributes in the table and rebuilds caches; OnWorkComplete logs any uncaught error and enables
 * OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using EvreMex.Database;
using EvreMex.DBForm;
using EvreMex.Plugin;
using EvreMex.Properties;

namespace EvreMex
{
  /// <summary>
  /// フォーマット変更ログフォーム
  /// </summary>
  public partial class ChangeDefLogForm : Form
  {
    /// <summary>
    /// Table altered in place; its Database runs every statement.
    /// </summary>
    private FirebirdTable table;

    // 変更コマンドのリスト（AlterList)プロパティで参照可能にする
    private List<AlterTableData> alterlist;
    // フォーマット定義ファイルへのパス
    private string path;

    #region コンストラクタ
    /// <summary>
    /// フォーマット変更ログフォーム
    /// </summary>
    /// <param name="table">変更対象のテーブル</param>
    /// <param name="alterlist">変更コマンドのリスト</param>
    /// <param name="path">フォーマット定義ファイルへのパス</param>
    public ChangeDefLogForm(FirebirdTable table,
      List<AlterTableData> alterlist, string path)
    {
      InitializeComponent();

      this.table = table;
      this.alterlist = alterlist;
      this.path = path;
    }
    #endregion

    #region OnLoad 処理開始
    /// <summary>
    /// フォームが最初に表示されるとき
    /// </summary>
    /// <param name="e"></param>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      BackgroundWorker bw = new BackgroundWorker();
      bw.DoWork += OnWorkChangeTableDefines;
      bw.RunWorkerCompleted += OnWorkComplete;
      bw.RunWorkerAsync();
    }

    /// <summary>
    /// Signature used to re-invoke AppendText on the text box's thread.
    /// </summary>
    private delegate void AppendTextHandler(string addtext);
    #endregion

    #region AppendText ログ画面に追記する
    private void AppendText(string addtext)
    {
      // Called from the worker thread, so the write goes through Invoke, which blocks until the UI
      // thread has appended the text.
      if (this.txtLog.InvokeRequired)
      {
        this.txtLog.Invoke(new AppendTextHandler(AppendText), addtext);
      }
      else
      {
        this.txtLog.AppendText(addtext);
      }
    }
    #endregion

    #region RenameTable テーブル名を変更する
    /// <summary>
    /// テーブル名を変更する
    /// </summary>
    /// <param name="oldname">以前のテーブル名</param>
    /// <param name="newname">変更後のテーブル名</param>
    /// <param name="define"></param>
    private void RenameTable(string oldname, string newname, IEnumerable<SQLTypeDefine> define)
    {
      // Copies rather than renames. It creates the new table from the given definitions, copies
      // every row with INSERT ... SELECT *, which needs matching column order and types, then
      // drops the old table.
      FirebirdTable newTable = new FirebirdTable(this.table.Database, newname);
      newTable.Create(define, false);

      string sql = string.Format("INSERT INTO {0} SELECT * FROM {1};", newname, oldname);
      this.table.Database.ExecNonQuery(sql);

      sql = string.Format("DROP TABLE {0};", oldname);
      this.table.Database.ExecNonQuery(sql);
    }
    #endregion

    #region OnWorkChangeTableDefines サブスレッドで定義を実質変更する
    /// <summary>
    /// 定義操作
    /// </summary>
    /// <param name="sender">無視</param>
    /// <param name="e">無視</param>
    private void OnWorkChangeTableDefines(object sender, DoWorkEventArgs e)
    {
      string sql;

      // 削除
      while (alterlist.Count > 0 && alterlist[0].type == AlterType.DROP)
      {
        // Drops come first. The loop stops at the first entry of another type, which is why the
        // list must arrive sorted by type. Each entry is removed whether or not its statement
        // succeeded.
        try
        {
          AppendText(string.Format(Resources.str_Alter_Delete, alterlist[0].before_name));
          sql = string.Format("ALTER TABLE {0} DROP {1};",
            this.table.TableName, this.alterlist[0].before_name);
          this.table.Database.ExecNonQuery(sql);
          AppendText(Resources.str_Complete + Environment.NewLine);
        }
        catch (Exception ex)
        {
          AppendText(ex.Message + Environment.NewLine);
        }
        this.alterlist.RemoveAt(0);
      }

      // リネーム退避
      List<AlterTableData> renamelist = new List<AlterTableData>();
      // Renames go through a temporary name with a $$ suffix. All affected columns are first moved
      // aside, then renamed to their targets, so a swap such as A to B and B to A never collides
      // with a live column. ALTER COLUMN ... TO is Firebird's column rename.
      while (alterlist.Count > 0 && alterlist[0].type == AlterType.CHANGE)
      {
        try
        {
          AppendText(string.Format(Resources.str_Alter_Shunt,
            this.alterlist[0].before_name,
            this.alterlist[0].after_parts.Name));
          sql = string.Format("ALTER TABLE {0} ALTER COLUMN {1} TO {1}$$;",
          this.table.TableName, this.alterlist[0].before_name);
          // The entry is queued for the final rename only after this succeeds, so a column that
          // failed to move aside is not renamed later.
          this.table.Database.ExecNonQuery(sql);

          // あとでリネームする
          renamelist.Add(this.alterlist[0]);

          // Sub-tables are named table$column. One tied to the old column name is moved aside to
          // table$column$$, but only when the new part has a sub-table definition.
          string tablename = this.table.TableName + "$" + alterlist[0].before_name;
          if (this.alterlist[0].after_parts != null
            && this.alterlist[0].after_parts.SubSQLTypeDefine != null
            && this.table.Database.ExistTable(tablename))
          {
            // テーブル名と元フィールド名からテーブル名を作ってRENAME
            this.RenameTable(tablename, tablename + "$$",
              this.alterlist[0].after_parts.SubSQLTypeDefine);
          }

          AppendText(Resources.str_Complete + Environment.NewLine);
        }
        catch (Exception ex)
        {
          AppendText(ex.Message + Environment.NewLine);
        }
        this.alterlist.RemoveAt(0);
      }

      // リネーム
      foreach (AlterTableData td in renamelist)
      {
        try
        {
          // Second half: each moved-aside column gets its final name, and its moved-aside
          // sub-table becomes table$newname. Without a moved-aside sub-table, the part creates a
          // fresh one.
          AppendText(string.Format(Resources.str_Alter_Rename,
            td.before_name, td.after_parts.Name));
          sql = string.Format("ALTER TABLE {0} ALTER COLUMN {1}$$ TO {2};",
            this.table.TableName, td.before_name, td.after_parts.Name);
          this.table.Database.ExecNonQuery(sql);

          if (td.after_parts != null && td.after_parts.SubSQLTypeDefine != null)
          {
            // テーブル名と元フィールド名からテーブル名を作ってRENAME
            string tablename = string.Format("{0}${1}$$",
                this.table.TableName, td.before_name);

            if (this.table.Database.ExistTable(tablename))
            {
              string newtablename = string.Format("{0}${1}",
                this.table.TableName, td.after_parts.Name);
              this.RenameTable(tablename, newtablename,
                td.after_parts.SubSQLTypeDefine);
            }
            else
            {
              // 退避テーブルがない場合はサブテーブルを作らなければならない
              td.after_parts.CreateSubTable(this.table);
            }
          }

          AppendText(Resources.str_Complete + Environment.NewLine);
        }
        catch (Exception ex)
        {
          AppendText(ex.Message + Environment.NewLine);
        }
      }
      // Emptied so the list can be reused for the type-change phase.
      renamelist.Clear();

      // 型変更退避
      while (alterlist.Count > 0 && alterlist[0].type == AlterType.MODIFY)
      {
        try
        {
          AppendText(string.Format(Resources.str_Alter_Shunt,
            this.alterlist[0].before_name,
            this.alterlist[0].after_parts.Name));
          // ALTER COLUMN ... TYPE converts the column in place. The column is then moved aside to
          // name$$ and renamed to its target only after every type change has run, again avoiding
          // clashes between old and new names.
          sql = string.Format("ALTER TABLE {0} ALTER COLUMN {1} TYPE {2};",
            this.table.TableName,
            this.alterlist[0].before_name,
            this.alterlist[0].after_parts.SQLTypeDefine.deftype);
          this.table.Database.ExecNonQuery(sql);

          if (this.alterlist[0].after_parts != null)
          {
            sql = string.Format("ALTER TABLE {0} ALTER COLUMN {1} TO {1}$$;",
              this.table.TableName, this.alterlist[0].before_name);
            this.table.Database.ExecNonQuery(sql);

            // あとでリネームする
            renamelist.Add(this.alterlist[0]);
          }

          AppendText(Resources.str_Complete + Environment.NewLine);
        }
        catch (Exception ex)
        {
          AppendText(ex.Message + Environment.NewLine);
        }
        this.alterlist.RemoveAt(0);
      }

      // 型変更後のRENAME
      foreach (AlterTableData td in renamelist)
      {
        try
        {
          AppendText(string.Format(Resources.str_Alter_Change,
            td.before_name, td.after_parts.Name));
          sql = string.Format("ALTER TABLE {0} ALTER COLUMN {1}$$ TO {2};",
            this.table.TableName, td.before_name, td.after_parts.Name);
          this.table.Database.ExecNonQuery(sql);
          AppendText(Resources.str_Complete + Environment.NewLine);
        }
        catch (Exception ex)
        {
          AppendText(ex.Message + Environment.NewLine);
        }
      }

      // 追加
      while (alterlist.Count > 0 && alterlist[0].type == AlterType.ADD)
      {
        try
        {
          // New columns are added last, after all drops and renames, so a name freed by either is
          // available.
          SQLTypeDefine df = this.alterlist[0].after_parts.SQLTypeDefine;
          AppendText(string.Format(Resources.str_Alter_AddField,
            df.name, df.deftype));
          sql = string.Format("ALTER TABLE {0} ADD {1} {2};",
            this.table.TableName, df.name, df.deftype);
          this.table.Database.ExecNonQuery(sql);
          AppendText(Resources.str_Complete + Environment.NewLine);
        }
        catch (Exception ex)
        {
          AppendText(ex.Message + Environment.NewLine);
        }
        this.alterlist.RemoveAt(0);
      }

      AppendText(Resources.str_Alter_Update);

      // フォーマットを書き込んでリストを作り直さなければ不整合が起こる
      table.ResetListOrder();

      // フォーマットファイルのレコードをVarMTフォーマットテーブルに変更反映
      {
        // This block is outside any try: an exception here ends the worker and reaches
        // OnWorkComplete as e.Error.
        byte[] stylesheet;
        string script;
        Dictionary<DBAttrType, string> attrList;
        // The definition file is reopened and split into stylesheet bytes, script text and
        // attributes, which are stored on the table.
        FileStream fs = File.OpenRead(path);
        DBFormData.SplitFormDefine(fs, out stylesheet, out script, out attrList);
        table.StoreFormDefine(stylesheet, script, attrList);
        fs.Close();

        AppendText(Resources.str_Complete);

        // テーブルコンボボックスのキャッシュを作成する
        table.CreateComboBoxCache(true);
      }
    }
    #endregion

    #region OnWorkComplete サブスレッド終了後の処理
    /// <summary>
    /// サブスレッド終了後の処理
    /// </summary>
    /// <param name="sender">無視</param>
    /// <param name="e">作業で起きたエラーがあれば表示します</param>
    private void OnWorkComplete(object sender, RunWorkerCompletedEventArgs e)
    {
      // Runs on the UI thread once the worker ends; only errors not caught by the per-statement
      // handlers reach here.
      if (e.Error != null)
      {
        AppendText(Environment.NewLine + e.Error.Message + Environment.NewLine);
      }
      // OK is enabled once all work has ended, whether it succeeded or not.
      this.btnOK.Enabled = true;
    }
    #endregion
  }
}
