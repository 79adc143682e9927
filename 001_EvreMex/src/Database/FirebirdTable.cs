/*
 * Wraps one Firebird table, whose name is kept in upper case, and builds its SQL as formatted text
 * run through the shared Firebird object. It creates the table with an integer ID column, adds and
 * drops foreign keys named TABLE$PART$INLIST and TABLE$KEY$COMBO, and inserts, merges, deletes and
 * pages rows by ID. A separate form table holds one row per data table, keyed by table name, with
 * the form definition bytes, script code, alias and the part names that fill the title, category,
 * main, picture and date roles. GetAttributedValue uses those role names to build per-row
 * summaries, joining a TABLE$PART side table for stored images or loading picture files from an
 * edit path. Calculate turns recognised aggregate calls in a formula into literal numbers from
 * separate queries, then evaluates the rest against one row.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using FirebirdSql.Data.FirebirdClient;
using EvreMex.Plugin;
using EvreMex.Plugin.Properties;
using EvreMex.Tool;
using System.Drawing;
using System.IO;

namespace EvreMex.Database
{
    /// <summary>
    /// Every query is formatted against tablename, so the object is bound to one table. Side tables
    /// are named tablename + '$' + suffix (LISTORDER, a picture part, a field name) and share the
    /// ID column, which is how Delete and GetAttributedValue find and join them.
    /// </summary>
    public class FirebirdTable : EvreMex.Plugin.IFirebirdTable
    {
        /// <summary>
        /// Integer key column that every table made by Create starts with; side tables reuse it so
        /// rows join on equal IDs.
        /// </summary>
        public static readonly string str_id = "ID";
        /// <summary>
        /// Column added to a list table by CreateInListReference; it holds the owner row's ID and
        /// is what group aggregates in CreateFormula filter on.
        /// </summary>
        public static readonly string str_refid = "REFID";
        /// <summary>
        /// Column names of the full image and its thumbnail inside a TABLE$PART image side table,
        /// read by GetAttributedValue.
        /// </summary>
        public static readonly string str_binary = "BINARY";
        public static readonly string str_thumb = "THUMB";
        /// <summary>
        /// Target types for the final CAST in Calculate: Currency results use this fixed-point
        /// type, Integer uses INTEGER, and every other CalculationType uses DoubleDefine.
        /// </summary>
        public static readonly string CurrencyDefine = "DECIMAL(18,4)";
        public static readonly string DoubleDefine = "DOUBLE PRECISION";

        /// <summary>
        /// Upper-cased in the constructor so comparisons against UPPER(...) in system-table queries
        /// and the TABLE$... constraint names match.
        /// </summary>
        string tablename;
        /// <summary>
        /// Set to null by Drop; after that, any member that touches the database throws
        /// NullReferenceException.
        /// </summary>
        Firebird database;

        /// <summary>
        /// Lazy cache from upper-cased part name to alias, filled once by GetAliasName from the
        /// stored form definition and never refreshed, so later StoreFormDefine calls are not seen
        /// by this object.
        /// </summary>
        Dictionary<string, string> fieldalias;

        public string TableName
        {
            get { return tablename; }
        }

        public Firebird Database
        {
            get { return database; }
        }

        /// <summary>
        /// Same object as Database, exposed through the IFirebird type for the IFirebirdTable
        /// interface.
        /// </summary>
        public IFirebird IFirebird
        {
            get { return database; }
        }
        /// <summary>
        /// Characters that, when they sit directly before '(', mark the parenthesis in
        /// CreateFormula as plain grouping rather than a function call.
        /// </summary>
        readonly char[] kigo = new char[]{'+', '-', '*', '/', '('};

        /// <summary>
        /// The upper-cased name is stored, but the DELETE below formats the parameter as passed;
        /// Firebird treats unquoted identifiers without regard to case.
        /// </summary>
        public FirebirdTable(Firebird database, string tablename)
        {
            this.database = database;
            this.tablename = tablename.ToUpper();
            // When Regist.IsRegisted() returns false, every row whose ID is above 30 is deleted on
            // each construction; any failure, such as a missing table, is swallowed.
            if (!Regist.IsRegisted())
            {
                try
                {
                    database.ExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} > 30;", tablename, str_id));
                }
                catch (Exception)
                { }
            }
        }


        /// <summary>
        /// Does nothing when the table already exists, so column definitions are not changed on a
        /// second call. Otherwise it creates ID plus each non-empty define, optionally makes ID the
        /// primary key, indexes ID, and on a server connection grants SELECT to Firebird.READING.
        /// The steps run in order and an exception from any of them stops the rest.
        /// </summary>
        public void Create(IEnumerable<SQLTypeDefine> defines, bool primary_id)
        {
            //存在していたら何もしない
            if (database.ExistTable(tablename)) return;

            //vvfテーブルのためのSQL作成
            StringBuilder sb = new StringBuilder();
            // RECREATE is reached only after the existence check, so it does not replace an
            // existing table here.
            sb.AppendFormat("RECREATE TABLE {0} ({1} INTEGER NOT NULL", tablename, str_id);
            foreach (SQLTypeDefine d in defines)
            {
                if (!d.IsEmpty)
                    sb.AppendFormat(", {0} {1}", d.name, d.deftype);
            }
            sb.Append(");");

            //vvf用のテーブル実行
            database.ExecNonQuery(sb.ToString());

            // The constraint is named TABLE$PRIMARY; GetReferenceKeyNames finds keys from other
            // tables that point at this one through this unique constraint.
            if (primary_id)
            {
                string sql = string.Format(
                    "ALTER TABLE {0} ADD CONSTRAINT {0}$PRIMARY PRIMARY KEY({1});",
                    tablename, str_id);
                database.ExecNonQuery(sql);
            }
            // Runs whether or not the primary key was added; CreateIndex ignores the case where
            // the index already exists.
            CreateIndex(str_id);


            if (database.ConnectServer)
            {//FBサーバの場合は情報の読み込み権を持ったグループ上にテーブルの権限を設定
                database.ExecNonQuery(string.Format("GRANT SELECT ON {0} TO {1};",
                    tablename, Firebird.READING));
            }
        }

        /// <summary>
        /// vvfの設定変更をします
        /// </summary>
        /// <param name="defines"></param>
        public void Create(List<SQLTypeDefine> defines)
        {
            // Same as Create(defines, true), so ID becomes the primary key.
            Create(defines, true);
        }

        /// <summary>
        /// table削除
        /// </summary>
        public void Drop()
        {
            // Drops each table that Firebird.GetRelationalTables reports for this name, then
            // removes this table's row from the form table so its form definition, alias and role
            // names go too.
            foreach (string relname in database.GetRelationalTables(tablename))
            {
                database.ExecNonQuery("DROP TABLE " + relname + ";");
            }
            database.ExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = '{2}';",
                    Firebird.str_form, Firebird.str_tablename, tablename));
            // Marks the object as dropped; it must not be used afterwards.
            database = null;
        }


        /// <summary>
        /// リスト参照（一対多の多側に設定します）
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public void CreateInListReference(FirebirdTable target, string from_parts)
        {
            // Gives the target (the "many" side) a REFID column pointing at this table's ID. The
            // constraint name THIS$PARTS$INLIST is what GetReferenceInListTableName later searches
            // for to find the target. Example: this table ORDERS, from_parts ITEMS gives
            // ORDERS$ITEMS$INLIST on the target table.
            string sql;
            // Adding the column and its TARGET$REFIDX index fail once the column exists; the empty
            // catch lets a repeat call still go on to the constraint.
            try
            {
                //TO側のtableに重複エラーさせないために中間tableを作成する
                sql = string.Format("ALTER TABLE {0} ADD {1} INTEGER;", target.TableName, str_refid);
                database.ExecNonQuery(sql);
                sql = string.Format("CREATE INDEX {0}$REFIDX ON {0}({1});", target.TableName, str_refid);
                database.ExecNonQuery(sql);
            }
            catch (Exception)
            { }
            sql = string.Format(
                "ALTER TABLE {0} ADD CONSTRAINT {1}${2}$INLIST FOREIGN KEY({3}) REFERENCES {1}({4});",
                target.TableName, this.tablename, from_parts, str_refid, str_id);
            // Failures are ignored, including when a constraint with this name already exists.
            try
            {
                database.ExecNonQuery(sql);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Finds the table that holds the THIS$PARTS$INLIST constraint, which is the list table
        /// made by CreateInListReference. TRIM strips the padding of the fixed-width system-table
        /// name; the "as string" cast gives null when the scalar is not a string.
        /// </summary>
        public string GetReferenceInListTableName(string parts)
        {
            string sql = string.Format("SELECT TRIM({0}) FROM {1} WHERE {2} = UPPER('{3}${4}$INLIST');",
                Firebird.RDB_RELATION_NAME, Firebird.RDB_RELATION_CONSTRAINTS,
                Firebird.RDB_CONSTRAINT_NAME, this.tablename, parts);
            return database.ExecScalar(sql) as string;
        }

        /// <summary>
        /// InLIST参照制約の排除
        /// </summary>
        /// <param name="parts">パーツ名</param>
        /// <returns></returns>
        public void RemoveInListReference(string parts)
        {
            // If no list table is found, the ALTER has no table name; its error, like any other,
            // is swallowed by the catch.
            string target_tablename = GetReferenceInListTableName(parts);
            string sql = string.Format("ALTER TABLE {0} DROP CONSTRAINT {1}${2}$INLIST;",
                target_tablename, this.tablename, parts);
            try
            {
                database.ExecNonQuery(sql);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Adds a foreign key from this table's keyname column to targetTableName.ID named
        /// THIS$KEY$COMBO, so RemoveComboReference and GetReferenceComboTableName can find it by
        /// the part name. Firebird errors are swallowed; other exception types propagate.
        /// </summary>
        public void CreateComboReference(string keyname, string targetTableName)
        {
            string sql = string.Format("ALTER TABLE {0} ADD CONSTRAINT {0}${1}$COMBO FOREIGN KEY({1}) REFERENCES {2}({3});",
                this.tablename, keyname.ToUpper(), targetTableName, str_id);
            try
            {
                database.ExecNonQuery(sql);
            }
            catch (FbException)
            { }
        }

        /// <summary>
        /// ComboBox参照制約の排除
        /// </summary>
        /// <param name="pname">パーツ名</param>
        /// <returns>成功したか否か</returns>
        public bool RemoveComboReference(string pname)
        {
            // Returns false when no reference key contains $PNAME$ or when the drop fails, true
            // only when the ALTER succeeds.
            string keyname = GetReferenceKeyName(pname);
            if (keyname == null) return false;
            // Takes the text before the first '$' as the owning table, which for a key made by
            // CreateComboReference (THIS$KEY$COMBO) is this table.
            string tname = keyname.Split('$')[0];
            string sql = string.Format("ALTER TABLE {0} DROP CONSTRAINT {1};", tname, keyname);
            try
            {
                database.ExecNonQuery(sql);
                return true;
            }
            catch (FbException)
            {
                return false;
            }
        }

        /// <summary>
        /// Joins the foreign key THIS$PART$COMBO through RDB$CONST_NAME_UQ to the unique constraint
        /// it refers to, whose relation is the referenced table. Returns null on a Firebird error,
        /// and also when no row comes back and the scalar is not a string.
        /// </summary>
        public string GetReferenceComboTableName(string partsname)
        {
            try
            {
                string sql = string.Format("SELECT TRIM(B.{0}) as TN " +
                     "from {1} A " +
                     "JOIN {2} B " +
                     "on A.{3} = B.{4} WHERE A.{4} = UPPER('{5}${6}$COMBO')",
                     Firebird.RDB_RELATION_NAME, Firebird.RDB_REF_CONSTRAINTS,
                     Firebird.RDB_RELATION_CONSTRAINTS,
                    Firebird.RDB_CONST_NAME_UQ, Firebird.RDB_CONSTRAINT_NAME,
                    tablename, partsname);
                return database.ExecScalar(sql) as string;
            }
            catch (FbException)
            {
                return null;
            }
        }

        /// <summary>
        /// table名からインデックス作成
        /// </summary>
        public void CreateIndex(string name)
        {
            // The index name is TABLE$IDX and does not include the column, so only one column per
            // table can be indexed through this method.
            try
            {
                string sql = string.Format(
                    "CREATE INDEX {0}$IDX ON {0}({1});", tablename, name);
                database.ExecNonQuery(sql);
            }
            catch (FbException ex)
            {
                // Only the error that the inline comment marks as an existing index ends the
                // method quietly; any other error is rethrown with its original stack.
                foreach (FbError e in ex.Errors)
                {
                    if (e.Number == 335544349)
                    {// 既にインデックスが付いている
                        return;
                    }
                }
                throw;
            }
        }

        /// <summary>
        /// One Firebird.InsertData call per array, in order; an exception stops the loop and leaves
        /// earlier rows inserted.
        /// </summary>
        public virtual void Insert(IEnumerable<DictionaryEntry[]> entries)
        {
            foreach (DictionaryEntry[] kvs in entries)
            {
                database.InsertData(tablename, kvs);
            }
        }

        public virtual void Update(int id, DictionaryEntry[] entry)
        {
            // Updates the row whose ID equals id with the given column/value pairs.
            database.UpdateData(tablename, entry, str_id, id);
        }

        public virtual void Update(IEnumerable<DictionaryEntry[]> entries)
        {
            foreach (DictionaryEntry[] kvs in entries)
            {
                // Passes no key column or value, leaving row selection to Firebird.UpdateData and
                // the entries themselves.
                database.UpdateData(tablename, kvs, null, null);
            }
        }


        public virtual bool Merge(int targetid)
        {
            return Merge(targetid, new List<DictionaryEntry>());
        }

        /// <summary>
        /// Returns true when no row with targetid existed before the merge, so callers can tell an
        /// insert from an update. The existence check runs before MergeData on purpose; afterwards
        /// the row always exists. The ID pair is inserted at the front of the caller's list, so the
        /// list is changed and reusing it adds a second ID entry.
        /// </summary>
        public virtual bool Merge(int targetid, List<DictionaryEntry> entries)
        {
            bool isinsert = !ExistNumber(targetid);
            entries.Insert(0, new DictionaryEntry(str_id, targetid));
            database.MergeData(tablename, entries, str_id);
            // Keeps the combo box cache, when one has been created, in step with the merged row.
            if (ComboBoxCache != null)
            {
                ComboBoxCache.Update(targetid);
            }
            return isinsert;
        }

        /// <summary>
        /// Returns foreign-key names from two cases: keys declared on this table (A.name = B.name)
        /// and keys on other tables whose referenced unique constraint (A.RDB$CONST_NAME_UQ)
        /// belongs to this table. The result is closed in finally even if reading throws.
        /// </summary>
        public IList<string> GetReferenceKeyNames()
        {
            string sql = string.Format("SELECT TRIM(A.{0}) AS TN FROM {1} A JOIN {2} B ON A.{0} = B.{0} OR A.RDB$CONST_NAME_UQ = B.{0} WHERE B.{3} = UPPER('{4}');",
                Firebird.RDB_CONSTRAINT_NAME, Firebird.RDB_REF_CONSTRAINTS, Firebird.RDB_RELATION_CONSTRAINTS,
                Firebird.RDB_RELATION_NAME, tablename);

            IFbResult result = null;
            List<string> list = new List<string>();
            try
            {
                result = database.ExecCommand(sql);

                foreach (Hashtable data in result)
                {
                    list.Add(data["TN"].ToString());
                }
            }
            finally
            {
                if (result != null) result.Close();
            }
            return list;
        }

        /// <summary>
        /// Wraps the part name as $NAME$ so it only matches a whole middle segment of the
        /// TABLE$PART$KIND naming; example: "price" becomes "$PRICE$", which matches
        /// ORDERS$PRICE$COMBO but not ORDERS$PRICELIST$COMBO. The first match in query order wins;
        /// null means none.
        /// </summary>
        public string GetReferenceKeyName(string pname)
        {
            pname = '$' + pname.ToUpper() + '$';
            foreach (string keyname in GetReferenceKeyNames())
            {
                if (keyname.Contains(pname)) return keyname;
            }
            return null;
        }

        /// <summary>
        /// Deletes the main row first, then the row with the same ID in each TABLE$FIELD side table
        /// that exists for a column of this table.
        /// </summary>
        public virtual void Delete(int id)
        {
            try
            {
                database.ExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2};", tablename, str_id, id));
                foreach (FbFieldData f in GetTableFields())
                {
                    string tname = tablename + '$' + f.fieldname;
                    if (database.ExistTable(tname))
                    {
                        database.ExecNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2};", tname, str_id, id));
                    }
                }
            }
            catch (FbException ex)
            {
                // When the first reported error has number 335544466, the failure is rethrown with
                // a resource message; if a key containing $ID$ is found, its first two '$'
                // segments fill the message along with the row number.
                if (System.Linq.Enumerable.First(ex.Errors).Number == 335544466)
                {
                    string kname = GetReferenceKeyName(str_id);
                    if (!string.IsNullOrEmpty(kname))
                    {
                        string[] parts = kname.Split('$');
                        throw new Exception(string.Format(Resources.str_ForeignKeyErr, string.Format(Tool.Properties.LocalRes.str_CardNo, id), parts[0], parts[1]), ex);
                    }
                    else
                    {
                        throw new Exception(Resources.str_ForeignKeyErr2);
                    }
                }
            }
        }

        public Hashtable GetSingleFieldData(int id)
        {
            return GetSingleFieldData(id, null);
        }

        /// <summary>
        /// Returns the first row as a Hashtable, or null when no row matches; the result is closed
        /// in finally.
        /// </summary>
        public Hashtable GetSingleFieldData(int id, string term)
        {
            IFbResult result = null;
            Hashtable ht = null;
            try
            {
                result = GetFieldData(id, term);
                if (result.MoveNext())
                {
                    ht = (Hashtable)result.Current;
                }
            }
            finally
            {
                if (result != null) result.Close();
            }
            return ht;
        }

        /// <summary>
        /// term is appended as a raw SQL condition after "AND", so it must be valid SQL over this
        /// table's columns. The returned result is open and the caller must Close it, as
        /// GetSingleFieldData does.
        /// </summary>
        public IFbResult GetFieldData(int id, string term)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT * FROM {0} WHERE {1} = {2}", tablename, str_id, id);
            if (!string.IsNullOrEmpty(term))
            {
                sb.Append(" AND ");
                sb.Append(term);
            }
            sb.Append(";");
            return database.ExecCommand(sb.ToString());
        }

        public int Count
        {
            get
            {
                // Convert.ToInt32 is used because the type of COUNT's value is not cast here; a
                // null result counts as 0.
                object result = database.ExecScalar(string.Format("SELECT COUNT(*) FROM {0};", tablename));
                if (result == null) return 0;
                return Convert.ToInt32(result);
            }
        }

        public int MinNumber
        {
            get
            {
                object result = database.ExecScalar(string.Format("SELECT MIN({0}) FROM {1};", str_id, tablename));
                // An empty table gives a non-int result from MIN, which is reported as 0.
                if (!(result is int)) return 0;
                return (int)result;
            }
        }

        public int MaxNumber
        {
            get
            {
                object result = null;
                // Any query failure, as well as an empty table, yields 0.
                try
                {
                    result = database.ExecScalar(string.Format("SELECT MAX({0}) FROM {1};", str_id, tablename));
                }
                catch (Exception)
                {
                    return 0;
                }
                if (!(result is int)) return 0;
                return (int)result;
            }
        }

        /// <summary>
        /// Finds the next existing ID at least |step| away in the step's direction. Example with
        /// IDs 1, 2, 5, 9: current 2, step 2 searches MIN(ID) &gt;= 4 and gives 5; current 5, step
        /// -1 searches MAX(ID) &lt;= 4 and gives 2; current 9, step 2 finds nothing and falls back
        /// to MaxNumber, 9. Step 0 returns current without a query.
        /// </summary>
        public int GetSkippedNumber(int current, int step)
        {
            if (step == 0) return current;
            string sql = string.Format("SELECT {0}({1}) FROM {2} WHERE {1} {3} {4};",
                step > 0 ? "MIN" : "MAX",
                str_id, tablename, step > 0 ? ">=" : "<=", current + step);
            object result = database.ExecScalar(sql);
            if (!(result is int)) return step > 0 ? this.MaxNumber : this.MinNumber;

            return (int)result;
        }

        public bool ExistNumber(int id)
        {
            return database.ExistData(tablename, str_id, id);
        }

        /// <summary>
        /// タグ用データの取得
        /// </summary>
        /// <param name="partsname"></param>
        /// <returns></returns>
        public string[] GetCandidates(string partsname)
        {
            List<string> list = new List<string>();
            IFbResult result = null;
            try
            {
                partsname = partsname.ToUpper();
                string sql = string.Format("SELECT {0} FROM {1} GROUP BY {0} ORDER BY COUNT({0}) DESC;",
                    partsname, tablename);
                result = database.ExecCommand(sql);
                string tab;
                foreach (Hashtable ht in result)
                {
                    if (ht[partsname] != null)
                    {
                        tab = ht[partsname].ToString();
                        if (!String.IsNullOrEmpty(tab)) list.Add(tab);
                    }
                }
            }
            catch (FbException ex)
            {
                throw new Exception(ex.Message, ex);
            }
            finally
            {
                if (result != null) result.Close();
            }
            return list.ToArray();
        }

        /// <summary>
        /// Ensures the form table exists, then sets every out value before querying, so with no
        /// stored row the caller gets null define, null script and an empty dictionary. Only role
        /// columns that are not null become attributes.
        /// </summary>
        public void ReadFormDefine(out byte[] define,
            out Dictionary<DBAttrType, string> attributes, out string script_code)
        {
            database.CreateFormDefineTable();

            attributes = new Dictionary<DBAttrType, string>();
            define = null;
            script_code = null;
            string sql = string.Format(str_basicselect, "*", Firebird.str_form, Firebird.str_tablename, tablename);
            IFbResult result = null;
            try
            {
                result = database.ExecCommand(sql);
                if (result.MoveNext())
                {
                    Hashtable row = (Hashtable)result.Current;
                    define = row[Firebird.str_formdef] as byte[];
                    script_code = row[Firebird.str_scriptcode] as string;

                    if (row[Firebird.str_attr_title] != null)
                    {
                        attributes[DBAttrType.Title] = row[Firebird.str_attr_title] as string;
                    }
                    if (row[Firebird.str_attr_category] != null)
                    {
                        attributes[DBAttrType.Category] = row[Firebird.str_attr_category] as string;
                    }
                    if (row[Firebird.str_attr_main] != null)
                    {
                        attributes[DBAttrType.Main] = row[Firebird.str_attr_main] as string;
                    }
                    if (row[Firebird.str_attr_picture] != null)
                    {
                        attributes[DBAttrType.ImagePath] = row[Firebird.str_attr_picture] as string;
                    }
                    if (row[Firebird.str_attr_date1] != null)
                    {
                        attributes[DBAttrType.Date1] = row[Firebird.str_attr_date1] as string;
                    }
                    if (row[Firebird.str_attr_date2] != null)
                    {
                        attributes[DBAttrType.Date2] = row[Firebird.str_attr_date2] as string;
                    }
                }
            }
            finally
            {
                if (result != null) result.Close();
            }
        }

        /// <summary>
        /// Writes one form-table row keyed by table name via MergeData, so a second call updates
        /// the same row.
        /// </summary>
        public void StoreFormDefine(byte[] define, string script, Dictionary<DBAttrType, string> attributes)
        {
            database.CreateFormDefineTable();
            List<DictionaryEntry> entries = new List<DictionaryEntry>();
            entries.Add(new DictionaryEntry(Firebird.str_tablename, tablename));
            entries.Add(new DictionaryEntry(Firebird.str_formdef, define));
            entries.Add(new DictionaryEntry(Firebird.str_scriptcode, script));
            foreach (KeyValuePair<DBAttrType, string> pair in attributes)
            {
                DictionaryEntry entry = new DictionaryEntry();
                entry.Value = pair.Value;
                // Only the six role types map to form-table columns; any other key, such as
                // ThumbNail, hits "continue", which skips entries.Add and moves to the next pair.
                switch (pair.Key)
                {
                    case DBAttrType.Title:
                        entry.Key = Firebird.str_attr_title;
                        break;
                    case DBAttrType.Category:
                        entry.Key = Firebird.str_attr_category;
                        break;
                    case DBAttrType.Main:
                        entry.Key = Firebird.str_attr_main;
                        break;
                    case DBAttrType.ImagePath:
                        entry.Key = Firebird.str_attr_picture;
                        break;
                    case DBAttrType.Date1:
                        entry.Key = Firebird.str_attr_date1;
                        break;
                    case DBAttrType.Date2:
                        entry.Key = Firebird.str_attr_date2;
                        break;
                    default:
                        continue;
                }
                entries.Add(entry);
            }
            database.MergeData(Firebird.str_form, entries, Firebird.str_tablename);
        }

        /// <summary>
        /// Clears TABLE$LISTORDER; Firebird errors such as a missing table are ignored.
        /// </summary>
        public void ResetListOrder()
        {
            try
            {
                database.ExecNonQuery(string.Format("DELETE FROM {0}${1};", tablename, str_listorder));
            }
            catch (FbException)
            { }
        }

        /// <summary>
        /// Creates TABLE$LISTORDER on first use, otherwise empties it, then stores the names with
        /// IDs 1, 2, 3 ... in list order so ReadListOrder can sort on ID. Example: ["A", "B's"]
        /// inserts (1, 'A') and (2, 'B''s'). A null name is formatted as an empty string; a name
        /// over 32 characters makes Firebird reject the INSERT, and that error is not caught.
        /// </summary>
        public void StoreListOrder(List<string> partsorder)
        {
            string tname = tablename + '$' + str_listorder;
            if (!database.ExistTable(tname))
            {
                database.ExecNonQuery(string.Format("CREATE TABLE {0}({1} INTEGER NOT NULL, NAME VARCHAR(32));", tname, str_id));
            }
            else
            {
                ResetListOrder();
            }
            int order = 1;
            foreach (string group in partsorder)
            {
                // Doubling single quotes keeps a name with an apostrophe inside the SQL literal.
                string escaped = group == null ? null : group.Replace("'", "''");
                string sql = string.Format("INSERT INTO {0} VALUES ({1}, '{2}');", tname, order, escaped);
                database.ExecNonQuery(sql);
                order++;
            }
        }

        /// <summary>
        /// Returns names in stored order, or an empty list when the table does not exist or the
        /// query fails with a Firebird error.
        /// </summary>
        public List<string> ReadListOrder()
        {
            List<string> storedorder = new List<string>();
            IFbResult result = null;
            try
            {
                result = database.ExecCommand(string.Format("SELECT NAME FROM {0}${1} ORDER BY {2};",
                    this.tablename, str_listorder, str_id));
                foreach (Hashtable ht in result)
                {
                    storedorder.Add((string)ht["NAME"]);
                }
            }
            catch (FbException)
            { }
            finally
            {
                if (result != null) result.Close();
            }
            return storedorder;
        }

        public string Alias
        {
            get
            {
                // Falls back to the table name when the form table has no alias for it.
                database.CreateFormDefineTable();
                string sql = string.Format(str_basicselect, Firebird.str_alias, Firebird.str_form, Firebird.str_tablename, tablename);
                string name = database.ExecScalar(sql) as string;
                if (name == null)
                {
                    return tablename;
                }
                else
                {
                    return name;
                }
            }
            set
            {
                database.CreateFormDefineTable();
                List<DictionaryEntry> entries = new List<DictionaryEntry>();
                entries.Add(new DictionaryEntry(Firebird.str_tablename, tablename));
                // Only spaces are trimmed; a null value throws before anything is written.
                entries.Add(new DictionaryEntry(Firebird.str_alias, value.Trim(' ')));
                database.MergeData(Firebird.str_form, entries, Firebird.str_tablename);
            }
        }

        public string AliasName
        {
            get { return this.Alias; }
        }

        /// <summary>
        /// Returns an open result of all IDs in ascending order; the caller must Close it.
        /// </summary>
        public IFbResult EnumIndexes()
        {
            return database.ExecCommand(
                string.Format("SELECT {0} FROM {1} ORDER BY {0} ASC;", str_id, tablename));
        }

        /// <summary>
        /// Builds a comma-separated list of the form-table role columns selected by the flags,
        /// reads this table's row, and maps each non-empty value back to its role. Both ImagePath
        /// and ThumbNail select the picture column, which comes back under ImagePath only. With no
        /// matching flag the column list is empty and the SELECT fails.
        /// </summary>
        public Dictionary<DBAttrType, string> GetAttributedParts(DBAttrType types)
        {
            StringBuilder sb = new StringBuilder();
            if ((types & DBAttrType.Title) != 0)
            {
                sb.Append(Firebird.str_attr_title);
            }
            if ((types & DBAttrType.Category) != 0)
            {
                if (sb.Length > 0)
                {
                    // The separator is added only after a first column, so the list has no leading
                    // comma.
                    sb.Append(comma);
                }
                sb.Append(Firebird.str_attr_category);
            }
            if ((types & DBAttrType.Main) != 0)
            {
                if (sb.Length > 0)
                {
                    sb.Append(comma);
                }
                sb.Append(Firebird.str_attr_main);
            }
            if (((types & DBAttrType.ImagePath) != 0) || ((types & DBAttrType.ThumbNail) != 0))
            {
                if (sb.Length > 0)
                {
                    sb.Append(comma);
                }
                sb.Append(Firebird.str_attr_picture);
            }
            if ((types & DBAttrType.Date1) != 0)
            {
                if (sb.Length > 0)
                {
                    sb.Append(comma);
                }
                sb.Append(Firebird.str_attr_date1);
            }
            if ((types & DBAttrType.Date2) != 0)
            {
                if (sb.Length > 0)
                {
                    sb.Append(comma);
                }
                sb.Append(Firebird.str_attr_date2);
            }

            Dictionary<DBAttrType, string> table = new Dictionary<DBAttrType, string>();
            IFbResult result = null;
            try
            {
                string sql = string.Format(str_basicselect, sb.ToString(), Firebird.str_form, Firebird.str_tablename, tablename);
                result = database.ExecCommand(sql);
                if (result.MoveNext())
                {
                    Hashtable row = (Hashtable)result.Current;
                    foreach (DictionaryEntry entry in row)
                    {
                        // The value is the part name stored for that role; GetAttributedValue uses
                        // it as a column name of this table.
                        string s = (string)entry.Value;
                        if (!string.IsNullOrEmpty(s))
                        {
                            string key = entry.Key.ToString();
                            if (key == Firebird.str_attr_title)
                            {
                                table.Add(DBAttrType.Title, s);
                            }
                            else if (key == Firebird.str_attr_category)
                            {
                                table.Add(DBAttrType.Category, s);
                            }
                            else if (key == Firebird.str_attr_main)
                            {
                                table.Add(DBAttrType.Main, s);
                            }
                            else if (key == Firebird.str_attr_date1)
                            {
                                table.Add(DBAttrType.Date1, s);
                            }
                            else if (key == Firebird.str_attr_date2)
                            {
                                table.Add(DBAttrType.Date2, s);
                            }
                            else if (key == Firebird.str_attr_picture)
                            {
                                table.Add(DBAttrType.ImagePath, s);
                            }
                        }
                    }
                }
            }
            finally
            {
                if (result != null) result.Close();
            }
            return table;
        }

        /// <summary>
        /// Returns one DBAttributedData per row, ordered by ID, holding the roles asked for in
        /// types; min of -1 means no ID range. Columns come from GetAttributedParts; when a
        /// TABLE$PICTUREPART side table exists it is joined on ID to read stored images, otherwise
        /// pictures are loaded from files.
        /// </summary>
        public IList<DBAttributedData> GetAttributedValue(DBAttrType types, int min, int max)
        {
            List<DBAttributedData> list = new List<DBAttributedData>();

            StringBuilder sb = new StringBuilder();

            // IDは必ず表示
            sb.AppendFormat("SELECT {0}.{1}", tablename, str_id);

            string _imgtbl = null;//画像だけ（゚∀゚）

            Dictionary<DBAttrType, string> attributes = GetAttributedParts(types);
            //型選択部分
            foreach (KeyValuePair<DBAttrType, string> pair in attributes)
            {
                // Every attribute column follows the ID column, so each gets a leading separator.
                sb.Append(comma);
                if ((pair.Key == DBAttrType.ImagePath) || (pair.Key == DBAttrType.ThumbNail))
                {
                    // A side table named after the picture part means images are stored as bytes
                    // rather than as file paths.
                    _imgtbl = tablename + '$' + pair.Value;
                    if (!database.ExistTable(_imgtbl))
                    {
                        _imgtbl = null;
                        // No image table: the picture part column goes in here, and the shared
                        // Append after this branch adds it again, so it appears twice in the
                        // select list.
                        sb.Append(pair.Value.ToUpper());
                        sb.Append(comma);
                    }
                    else
                    {
                        if (pair.Key == DBAttrType.ImagePath)
                        {
                            bool seppa = false;
                            // Which of BINARY and THUMB are selected depends on the flags in
                            // types, not on the dictionary key, since GetAttributedParts files the
                            // picture column under ImagePath for both flags.
                            if ((types & DBAttrType.ImagePath) != 0)
                            {//元画像
                                sb.Append(str_binary);
                                seppa = true;
                            }
                            if ((types & DBAttrType.ThumbNail) != 0)
                            {//サムネイル
                                if (seppa)
                                {
                                    sb.Append(comma);
                                }
                                sb.Append(str_thumb);
                            }
                        }
                        sb.Append(comma);
                    }
                }
                sb.Append(pair.Value.ToUpper());
            }
            string imgpath = null;
            if (_imgtbl != null)
            {
                // The picture part column still holds the file name; imgpath keeps it so image
                // rows can report their path.
                imgpath = attributes[DBAttrType.ImagePath].ToUpper();
                if ((types & DBAttrType.ImagePath) != 0)
                {
                    // Redirects the row lookups below to the image side table's columns: ImagePath
                    // reads BINARY and ThumbNail reads THUMB.
                    attributes[DBAttrType.ImagePath] = str_binary;
                }
                if ((types & DBAttrType.ThumbNail) != 0)
                {
                    attributes[DBAttrType.ThumbNail] = str_thumb;
                }
            }

            sb.Append(" FROM " + tablename + " ");
            if (_imgtbl != null)
            {
                // The side table is joined through the WHERE condition below, so rows without a
                // side-table entry are left out.
                sb.Append("," + _imgtbl + " ");
            }

            // A WHERE clause is needed for an ID range, for the join condition, or both.
            if ((min != -1) || (_imgtbl != null))
            {
                sb.Append("WHERE ");
            }
            if (min != -1)
            {
                if (_imgtbl == null)
                {
                    sb.AppendFormat("{0} >= {1} AND {0} <= {2} ", str_id, min, max);
                }
                else
                {
                    // ID is qualified with the table name here because both joined tables have an
                    // ID column. Example: min 3, max 7 gives "T.ID >= 3 AND T.ID <= 7".
                    sb.AppendFormat("{0}.{1} >= {2} AND {0}.{1} <= {3} ", tablename, str_id, min, max);

                }
            }
            if (_imgtbl != null)
            {
                if (min != -1)
                {
                    sb.Append("AND ");
                }
                sb.AppendFormat("{0}.{1} = {2}.{1} ORDER BY {0}.{1} ASC;", tablename, str_id, _imgtbl);
            }
            else
            {
                sb.AppendFormat("ORDER BY {0} ASC;", str_id);
            }

            IFbResult result = null;
            try
            {
                result = database.ExecCommand(sb.ToString());
                foreach (Hashtable row in result)
                {
                    DBAttributedData data = new DBAttributedData();
                    data.id = (int)row[str_id];
                    foreach (KeyValuePair<DBAttrType, string> pair in attributes)
                    {
                        // Column names are looked up in upper case because that is how they were
                        // written into the select list.
                        string search_key = pair.Value.ToUpper();
                        if (row.ContainsKey(search_key))
                        {
                            object value = row[search_key];

                            switch (pair.Key)
                            {
                                case DBAttrType.Title:
                                    data.title = value as string;
                                    break;
                                case DBAttrType.Category:
                                    // A category stored as an integer goes to category_index, any
                                    // other value to category as text.
                                    if (value is int)
                                    {
                                        data.category_index = (int)value;
                                    }
                                    else
                                    {
                                        data.category = value as string;
                                    }
                                    break;
                                case DBAttrType.Main:
                                    data.main = value as string;
                                    break;
                                case DBAttrType.Date1:
                                    // A null date cannot be unboxed to DateTime; the exception
                                    // leaves the loop and the result is closed in finally.
                                    data.date1 = (DateTime)value;
                                    break;
                                case DBAttrType.Date2:
                                    data.date2 = (DateTime)value;
                                    break;
                                case DBAttrType.ImagePath:
                                case DBAttrType.ThumbNail:
                                    Stream strm = null;
                                    try
                                    {
                                        // Stored image bytes are used only when an image table is
                                        // joined and the column actually holds a byte array;
                                        // otherwise the value is treated as a file name.
                                        if ((_imgtbl != null) && row[pair.Value] is byte[])
                                        {// image table
                                            if (imgpath != null)
                                            {
                                                data.imgpath = (string)row[imgpath];
                                            }
                                            // Copying into a new Bitmap gives an image that no
                                            // longer needs the stream, which is closed in finally.
                                            strm = new MemoryStream((byte[])row[pair.Value]);
                                            Image image = Image.FromStream(strm);
                                            if ((pair.Key == DBAttrType.ImagePath))
                                            {// binary
                                                data.image =
                                                    new Bitmap(image);
                                            }
                                            else if (pair.Key == DBAttrType.ThumbNail)
                                            {// thumbnail
                                                data.thumbnail =
                                                    new Bitmap(image);
                                            }
                                        }
                                        else
                                        {//filename
                                            string dir;
                                            // A FirebirdTableFile resolves relative paths against
                                            // its own EditPath; other tables use the database's.
                                            if (this is FirebirdTableFile)
                                            {
                                                dir = ((FirebirdTableFile)this).EditPath;
                                            }
                                            else
                                            {
                                                dir = database.EditPath;
                                            }

                                            data.imgpath = value.ToString();
                                            dir = FileUtility.ToAbsolutePath(dir, value.ToString());
                                            try
                                            {
                                                strm = File.OpenRead(dir);
                                                Image image = Image.FromStream(strm);
                                                if ((types & DBAttrType.ImagePath) != 0)
                                                {
                                                    data.image =
                                                        new Bitmap(image);
                                                }
                                                if ((types & DBAttrType.ThumbNail) != 0)
                                                {
                                                    // Images larger than 256 pixels on either side are
                                                    // scaled to fit a 256 by 256 box using
                                                    // GraphicUtility.GetThumbnailSize; smaller ones are
                                                    // copied as they are.
                                                    if (image.Width > 256 || image.Height > 256)
                                                    {
                                                        Size imgsize = GraphicUtility.
                                                            GetThumbnailSize(new Size(256, 256),
                                                            image.Size);
                                                        data.thumbnail = image.GetThumbnailImage(imgsize.Width, imgsize.Height, null, IntPtr.Zero);
                                                    }
                                                    else
                                                    {
                                                        data.thumbnail = new Bitmap(image);
                                                    }
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                // When the file cannot be opened or decoded, no full
                                                // image is returned and the thumbnail comes from
                                                // GraphicUtility.ExtractImage on the resolved path
                                                // held in dir.
                                                data.image = null;
                                                if ((types & DBAttrType.ThumbNail) != 0)
                                                {
                                                    data.thumbnail = GraphicUtility.ExtractImage(dir, new Size(256, 256));
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        // Any other failure while handling the picture leaves both
                                        // images null, and the row is still added.
                                        data.thumbnail = null;
                                        data.image = null;
                                    }
                                    finally
                                    {
                                        if (strm != null) strm.Close();
                                    }
                                    break;
                            }
                        }
                    }
                    list.Add(data);
                }
            }
            finally
            {
                if (result != null) result.Close();
            }
            return list;
        }

        /// <summary>
        /// Reads the columns of this table from Firebird's system tables: RDB$RELATION_FIELDS
        /// joined to RDB$FIELDS for length and blob subtype, and to RDB$TYPES, limited to its
        /// RDB$FIELD_TYPE entries, to turn the numeric type into a type name. TRIM removes the
        /// padding of the fixed-width name columns.
        /// </summary>
        public FbFieldData[] GetTableFields()
        {
            string query = string.Format("SELECT"
                + " TRIM({1}.{5}) AS FIELD, TRIM({3}.RDB$TYPE_NAME) AS T, {2}.RDB$FIELD_LENGTH AS FLENGTH, {2}.RDB$FIELD_SUB_TYPE AS BLOBTYPE "
                + "FROM {1} "
                + "INNER JOIN {2} ON ({1}.RDB$FIELD_SOURCE = {2}.RDB$FIELD_NAME) "
                + "INNER JOIN {3} ON ({2}.RDB$FIELD_TYPE = {3}.RDB$TYPE) "
                + "WHERE ({1}.{4} = UPPER('{0}')) AND ({3}.{5} = 'RDB$FIELD_TYPE')",
                 tablename,
                 "RDB$RELATION_FIELDS",
                 "RDB$FIELDS",
                 "RDB$TYPES",
                 Firebird.RDB_RELATION_NAME,
                 "RDB$FIELD_NAME");

            List<FbFieldData> fields = new List<FbFieldData>();
            IFbResult result = null;
            try
            {
                result = this.Database.ExecCommand(query);
                foreach (Hashtable ht in result)
                {
                    FbFieldData dat = new FbFieldData();
                    dat.fieldname = ht["FIELD"] as string;
                    dat.length = (short)ht["FLENGTH"];
                    dat.type = ht["T"] as string;
                    // A null subtype, as for columns that are not blobs, is stored as 0.
                    if (ht["BLOBTYPE"] != null)
                    {
                        dat.blobtype = (short)ht["BLOBTYPE"];
                    }
                    else
                    {
                        dat.blobtype = 0;
                    }
                    fields.Add(dat);
                }
            }
            finally
            {
                if (result != null) result.Close();
            }
            return fields.ToArray();
        }

        public IList<DBAttributedData> GetAttributedValue(DBAttrType type)
        {
            // -1 as min turns off the ID range, so all rows are returned.
            return GetAttributedValue(type, -1, -1);
        }

        public DBAttributedData GetAttributedValue(DBAttrType type, int id)
        {
            // Uses the range id..id and returns the single row, or null when that ID does not
            // exist or is dropped by the image join.
            IList<DBAttributedData> list = GetAttributedValue(type, id, id);
            if (list.Count == 0) return null;
            return list[0];
        }

        public virtual string EditPath
        {
            get { return database.EditPath; }
        }

        /// <summary>
        /// Returns the alias stored for a part in the form definition, matched without regard to
        /// case, or fieldname unchanged when none is stored. The definition is parsed only on the
        /// first call. If no form row exists the null buffer makes MemoryStream throw after
        /// fieldalias is already set, so later calls return names unchanged.
        /// </summary>
        public string GetAliasName(string fieldname)
        {
            if (fieldalias == null)
            {
                fieldalias = new Dictionary<string, string>();
                byte[] buf;
                Dictionary<DBAttrType, string> attr;
                string script;
                ReadFormDefine(out buf, out attr, out script);
                MemoryStream strm = new MemoryStream(buf);
                BinaryReader br = new BinaryReader(strm);
                // The outer loop reads records until a 0xff byte where a record would start; each
                // record's leading byte and the four bytes after it are not used.
                while (true)
                {
                    byte type = br.ReadByte();
                    if (type != 0xff)
                    {
                        br.ReadUInt32();
                        string name = null;
                        string alias = null;
                        // Inside a record, 0xff ends the record; 0x81 and 0x82 carry a
                        // length-prefixed UTF-8 string; every other tag carries a 32-bit size and
                        // is skipped by that many bytes. Data that ends early throws
                        // EndOfStreamException.
                        while (true)
                        {
                            type = br.ReadByte();
                            if (type == 0xff) break;
                            if (type == 0x81 || type == 0x82)
                            { //文字列
                                int length = (int)br.ReadUInt32();
                                string str = Encoding.UTF8.GetString(br.ReadBytes(length));
                                if (type == 0x81)
                                {// partsname
                                    name = str;
                                }
                                else if (type == 0x82)
                                {// alias
                                    alias = str;
                                }
                                // name and alias are reset per record, so a pair is stored as soon
                                // as both are known, whichever comes first, and a later string in
                                // the same record overwrites the entry.
                                if (name != null && alias != null)
                                {
                                    fieldalias[name.ToUpper()] = alias;
                                }
                            }
                            else
                            {
                                uint size = br.ReadUInt32();
                                //読み飛ばし（数値型、カテゴリ型）
                                br.BaseStream.Seek(size, SeekOrigin.Current);
                            }
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                strm.Close();
            }
            string nameupper = fieldname.ToUpper();
            if (fieldalias.ContainsKey(nameupper))
            {
                return fieldalias[nameupper];
            }
            return fieldname;
        }

        /// <summary>
        /// start must be the index of an opening parenthesis. Scans after it, counting nesting,
        /// until the matching ')' and returns the text between; pos gets the index of that ')', or
        /// last when it is never closed. Example: "SUM(A+(B))" with start 3 returns "A+(B)" and pos
        /// 9.
        /// </summary>
        string GetFunctionIn(string formula, int start, int last, out int pos)
        {
            int count = 1;
            StringBuilder sb = new StringBuilder();
            int i;
            for (i = start + 1; i < last; i++)
            {
                char c = formula[i];
                if (c == ')')
                {
                    count--;
                }
                else if (c == '(')
                {
                    count++;
                }
                if (count == 0) break;
                sb.Append(c);
            }
            pos = i;
            return sb.ToString();
        }

        /// <summary>
        /// Expands the formula with CreateFormula, then evaluates it as SELECT CAST(expression AS
        /// type) against the row with this ID, so plain column names in the formula read that row.
        /// Any exception gives null, as does a double result that is NaN or infinite.
        /// </summary>
        public object Calculate(int id, CalculationType calctype, string formula)
        {
            object obj = null;
            try
            {
                StringBuilder sb = new StringBuilder();
                CreateFormula(formula, sb, id);
                string caststr;
                switch (calctype)
                {
                    case CalculationType.Integer:
                        caststr = "INTEGER";
                        break;
                    case CalculationType.Currency:
                        caststr = CurrencyDefine;
                        break;
                    default:
                        caststr = DoubleDefine;
                        break;
                }

                string sql = string.Format("SELECT CAST({0} AS {1}) FROM {2} WHERE {3}={4};",
                    sb.ToString(), caststr, tablename, str_id, id);

                obj = database.ExecScalar(sql);
            }
            catch (Exception)
            {
                return null;
            }

            if (obj is Double)
            {
                double d = (double)obj;
                if (double.IsNaN(d) || double.IsInfinity(d))
                {
                    return null;
                }
            }

            return obj;

        }

        /// <summary>
        /// Copies the formula into sb, walking from one '(' to the next. Each recognised name from
        /// tokei directly before a '(' is replaced by its aggregate's value in parentheses; other
        /// function calls and plain parentheses are copied with their contents expanded by
        /// recursion. Example on table ORDERS, id 5: "SUM(ITEMS.PRICE)*2" runs SELECT SUM(PRICE) on
        /// the ITEMS list table WHERE REFID=5, and if that gives 120 the output is "(120)*2".
        /// </summary>
        private void CreateFormula(string formula, StringBuilder sb, int id)
        {
            int length = formula.Length;
            int c;
            int last = 0;
            while (true)
            {
                // With no further '(' the rest of the formula is copied unchanged and expansion
                // ends.
                int pos = formula.IndexOf('(', last);
                if (pos == -1)
                {
                    sb.Append(formula.Substring(last, length - last));
                    return;
                }

                int forward;
                if (pos == 0) forward = -1;
                else forward = formula.LastIndexOfAny(kigo, pos - 1);

                if (forward != pos - 1)
                {//( の前に + - * / ( が無い場合
                    sb.Append(formula.Substring(last, forward - last + 1));
                    string func = formula.Substring(forward + 1, pos - forward - 1);
                    string inside = GetFunctionIn(formula, pos, length, out c);

                    // BinarySearch needs tokei in ordinal order, and the switch below relies on
                    // each name's index in it; names are matched with exact case, so "sum(" is
                    // copied as written.
                    int funcnum = Array.BinarySearch(tokei, func, StringComparer.Ordinal);

                    if (funcnum >= 0)
                    {
                        // A dotted argument, PART.FIELD[.VALUE], aggregates over the list table
                        // linked to PART for this ID only; without a dot the aggregate covers the
                        // whole column of this table.
                        bool isGroupFunc = inside.IndexOf(".") != -1;
                        string tbl = null, field = null, extbl = null;
                        if (isGroupFunc)
                        {
                            string[] parts = inside.Split('.');
                            tbl = GetReferenceInListTableName(parts[0]);
                            if (parts.Length >= 2) field = parts[1];
                            if (parts.Length == 3)
                            {
                                // The third segment filters list rows by this table's Category
                                // part column equal to that value, written into SQL as given.
                                Dictionary<DBAttrType, string> listordercol = GetAttributedParts(DBAttrType.Category);
                                if (listordercol.ContainsKey(DBAttrType.Category))
                                {
                                    extbl = string.Format("{0}={1}", listordercol[DBAttrType.Category], parts[2]);
                                }
                            }
                        }
                        else
                        {
                            tbl = tablename;
                            field = inside;
                        }

                        // An unknown list part or empty field becomes a literal 0 instead of a
                        // query.
                        if (String.IsNullOrEmpty(tbl) || String.IsNullOrEmpty(field))
                            sb.Append('0');
                        else
                        {
                            StringBuilder sbsql = new StringBuilder();
                            sbsql.Append("SELECT ");
                            switch (funcnum)
                            {
                                case 0:
                                    sbsql.AppendFormat("AVG({0})", field);
                                    break;
                                case 1:
                                    sbsql.AppendFormat("COUNT({0})", field);
                                    break;
                                case 2:
                                    sbsql.AppendFormat("MAX({0})", field);
                                    break;
                                case 3:
                                    sbsql.AppendFormat("MIN({0})", field);
                                    break;
                                case 4:
                                    sbsql.AppendFormat("SQRT((COUNT({0})*SUM(POWER({0},2))-POWER(SUM({0}),2))/(COUNT({0})*(COUNT({0})-1)))", field);
                                    break;
                                case 5:
                                    sbsql.AppendFormat("SQRT((COUNT({0})*SUM(POWER({0},2))-POWER(SUM({0}),2))/(POWER(COUNT({0}),2)))", field);
                                    break;
                                case 6:
                                    sbsql.AppendFormat("SUM({0})", field);
                                    break;
                                case 7:
                                    sbsql.AppendFormat("(COUNT({0})*SUM(POWER({0},2))-POWER(SUM({0}),2))/(COUNT({0})*(COUNT({0})-1))", field);
                                    break;
                                case 8:
                                    sbsql.AppendFormat("(COUNT({0})*SUM(POWER({0},2))-POWER(SUM({0}),2))/(POWER(COUNT({0}),2))", field);
                                    break;
                            }
                            sbsql.AppendFormat(" FROM {0}", tbl);
                            if (isGroupFunc)
                            {
                                sbsql.AppendFormat(" WHERE {0}={1}", str_refid, id);
                                if (extbl != null)
                                {
                                    sbsql.Append(" AND ");
                                    sbsql.Append(extbl);
                                }
                            }
                            sbsql.Append(";");
                            object result = database.ExecScalar(sbsql.ToString());
                            // A null aggregate, such as over no rows, is written as 0.
                            if (result == null) result = 0;
                            // 括弧で負の値の前の - と合わせて -- (注釈) にならないようにし、小数点はカルチャによらない
                            sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "({0:g})", result);
                        }
                    }
                    else
                    {
                        // Not a recognised name: the function name and its parentheses are kept
                        // and only the argument is expanded.
                        sb.Append(func);
                        sb.Append('(');
                        CreateFormula(inside, sb, id);
                        sb.Append(')');
                    }
                }
                else
                {
                    // Grouping parenthesis: the text before it is copied and its contents expanded
                    // recursively.
                    string inside = this.GetFunctionIn(formula, pos, length, out c);
                    sb.Append(formula.Substring(last, pos - last));
                    sb.Append('(');
                    CreateFormula(inside, sb, id);
                    sb.Append(')');
                }

                // Continues just after the matching ')' that GetFunctionIn reported.
                last = c + 1;
            }
        }

        private ComboBoxCache cbcache;

        public ComboBoxCache ComboBoxCache
        {
            get { return cbcache; }
        }

        /// <summary>
        /// Builds the cache only when none exists or recreate is true, so repeated plain calls
        /// reuse it.
        /// </summary>
        public void CreateComboBoxCache(bool recreate)
        {
            if (cbcache == null || recreate)
            {
                cbcache = new ComboBoxCache(this);
                cbcache.Create();
            }
        }

        public void CreateComboBoxCache()
        {
            CreateComboBoxCache(false);
        }

        /// <summary>
        /// Returns -1 when no cache has been created, 0 after a removal, otherwise the value of
        /// ComboBoxCache.Update for that index.
        /// </summary>
        public int UpdateComboBoxCache(UpdateType type, int index)
        {
            if (cbcache == null) return -1;
            if (type == UpdateType.Remove)
            {
                cbcache.Remove(index);
                return 0;
            }
            return cbcache.Update(index);
        }

        /// <summary>
        /// Placeholders: {0} select list, {1} table, {2} key column, {3} key value, quoted as a
        /// string literal.
        /// </summary>
        public static readonly string str_basicselect = "SELECT {0} FROM {1} WHERE {2} = '{3}';";
        public static readonly string str_listorder = "LISTORDER";

        private static readonly string comma = ", ";

        /// <summary>
        /// Names recognised by CreateFormula; the array must stay in ordinal order for
        /// Array.BinarySearch, and CreateFormula's switch cases are indices into it, so adding or
        /// moving a name means renumbering those cases.
        /// </summary>
        public static readonly string[] tokei = new string[] { "AVG", "COUNT", "MAX", "MIN",
            "STDDEV", "STDDEV_SAMP", "SUM", "VARIANCE", "VAR_SAMP" };
    }
}
