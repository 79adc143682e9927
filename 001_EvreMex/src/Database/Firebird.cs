/*
 * Wraps one Firebird connection, to either an embedded database file or a server database, and
 * runs SQL for the rest of the program. Every constructor builds its connection string through
 * CreateDBDefine. Commands open and close the connection per call, except after BeginTransaction,
 * which leaves it open until Commit or Rollback closes it. Execution is serialized on lockobj.
 * Row-returning queries give the command, that lock and a no-transaction flag to FbResult, which
 * callers here close in a finally block. Helpers check and list tables, create the FORM definition
 * table, and build INSERT, UPDATE or UPDATE OR INSERT statements from key/value entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.ComponentModel.Composition;
using System.Windows.Forms;

using Plugin = EvreMex.Plugin;
using FirebirdSql.Data.FirebirdClient;
using System.Collections;
using System.Data;
using System.Threading;
using System.Data.Common;
using System.Web;

namespace EvreMex.Database
{
	public class Firebird : Plugin.IFirebird, IDisposable
	{
		/// <summary>
		/// Names of Firebird catalog tables and columns, substituted into the catalog queries of
		/// ExistTable and GetRelationalTables.
		/// </summary>
		public static readonly string RDB_RELATIONS;
		public static readonly string RDB_RELATION_NAME;
		public static readonly string RDB_CONSTRAINT_NAME;
		public static readonly string RDB_RELATION_CONSTRAINTS;
		public static readonly string RDB_REF_CONSTRAINTS;
		public static readonly string RDB_CONST_NAME_UQ;
		public static readonly string str_vvproperty;
		public static readonly string SYSDBA;
		public static readonly string READING;

		/// <summary>
		/// Alias given to trimmed name columns, so each Hashtable row read back from FbResult is
		/// looked up by this key.
		/// </summary>
		private static readonly string str_tempname;
		public static readonly string str_form;
		public static readonly string str_tablename;
		public static readonly string str_alias;
		public static readonly string str_formdef;
		public static readonly string str_scripttype;
		public static readonly string str_scriptcode;
		public static readonly string str_attr_title;
		public static readonly string str_attr_category;
		public static readonly string str_attr_main;
		public static readonly string str_attr_picture;
		public static readonly string str_attr_date1;
		public static readonly string str_attr_date2;
		public static readonly string str_title;

		/// <summary>
		/// Host, port and the temporary path are static, so they are shared by every instance. They
		/// are read only when a connection string is built, so changing them affects later
		/// connections only.
		/// </summary>
		private static string temporary;
		private string editpath;
		private static int port;
		private static string host;
		private bool server;
		private FbConnection connection;

		public static string TemporaryFile
		{
			get
			{
				return Firebird.temporary;
			}
			set
			{
				Firebird.temporary = value;
			}
		}

		public string EditPath
		{
			get { return this.editpath; }
		}

		public static int Port
		{
			get
			{
				return Firebird.port;
			}
			set
			{
				Firebird.port = value;
			}
		}

		public static string Host
		{
			get
			{
				return Firebird.host;
			}
			set
			{
				Firebird.host = value;
			}
		}

		public bool ConnectServer
		{
			get { return this.server; }
		}

		public bool ReadMember
		{
			get { return this.readmember; }
		}

        /// <summary>
        /// Fills the name constants and the connection defaults. For a temp path of "/tmp", the
        /// separator is appended first, so TemporaryFile becomes "/tmp/temp.vv". Port 3050 is
        /// Firebird's standard listening port.
        /// </summary>
        static Firebird()
		{
			Firebird.RDB_RELATIONS = "RDB$RELATIONS";
			Firebird.RDB_RELATION_NAME = "RDB$RELATION_NAME";
			Firebird.RDB_CONSTRAINT_NAME = "RDB$CONSTRAINT_NAME";
			Firebird.RDB_RELATION_CONSTRAINTS = "RDB$RELATION_CONSTRAINTS";
			Firebird.RDB_REF_CONSTRAINTS = "RDB$REF_CONSTRAINTS";
			Firebird.RDB_CONST_NAME_UQ = "RDB$CONST_NAME_UQ";
			Firebird.str_vvproperty = "VVPROPERTY";
			Firebird.SYSDBA = "SYSDBA";
			Firebird.READING = "READING";
			Firebird.str_tempname = "TN";

			Firebird.str_form = "FORM";
			Firebird.str_tablename = "TABLENAME";
			Firebird.str_alias = "ALIAS";
			Firebird.str_formdef = "FORMDEFINE";
			Firebird.str_scripttype = "SCRIPTTYPE";
			Firebird.str_scriptcode = "SCRIPTCODE";

			Firebird.str_attr_title = "TITLE";
			Firebird.str_attr_category = "CATEGORY";
			Firebird.str_attr_main = "MAIN";
			Firebird.str_attr_picture = "PICTURE";
			Firebird.str_attr_date1 = "DATE1";
			Firebird.str_attr_date2 = "DATE2";

			Firebird.str_title = "TITLE";

			Firebird.temporary = Path.GetTempPath();

			string sSep = new String( Path.DirectorySeparatorChar, 1 );
			if (!Firebird.temporary.EndsWith(sSep))
				Firebird.temporary += sSep;
			
			Firebird.temporary += "temp.vv";
			Firebird.port = 3050;
			Firebird.host = "localhost";
		}

		/// <summary>
		/// Serializes use of the single connection, so the per-call Open and Close of one command
		/// cannot interleave with another's.
		/// </summary>
		private readonly object lockobj = new object();
		#region プロパティフィールド
		/// <summary>
		/// Every constructor overwrites this value: the embedded ones set false, and the server one
		/// sets !admin.
		/// </summary>
		private bool readmember = true;
		#endregion

		#region コンストラクタ
		/// <summary>
		/// Embedded database at the given path. The file is created if it does not exist, but the
		/// connection is not opened until a command runs.
		/// </summary>
		public Firebird(string path)
		{
			this.CreateDatabase(path);
		}

		public Firebird()
		{
			this.CreateDatabase(TemporaryFile);
		}

		/// <summary>
		/// Server database. admin selects SYSDBA rather than the READING account, and create makes
		/// the database before the login check.
		/// </summary>
		public Firebird(string dbpath, bool admin, string password, bool create)
		{
			this.editpath = dbpath;
			this.server = true;

			string user = admin? Firebird.SYSDBA : READING;
			string define = CreateDBDefine(dbpath, user, password, FbServerType.Default);

			if (create)
				FbConnection.CreateDatabase(define);

			this.connection = new FbConnection(define);
			// ログインを確かめます (ユーザー名・パスワードが違えばここで例外)
			this.connection.Open();
			this.connection.Close();

			// Only the non-admin READING login is marked as a read-only member.
			this.readmember = !admin;
		}

		/// <summary>
		/// All connection strings use UNICODE_FSS and the static host and port. The port and host
		/// are applied even for embedded connections.
		/// </summary>
		private static string CreateDBDefine(string path, string user, string password, FbServerType stype)
		{
			FbConnectionStringBuilder csb = new FbConnectionStringBuilder();
			csb.DataSource = host;
			csb.ServerType = stype;
			csb.Database = path;
			csb.UserID = user;
			csb.Password = password;
			csb.Charset = "UNICODE_FSS";
			csb.Port = Firebird.port;
			// FirebirdClient 10.3's pool deadlocks under Mono when ClearPool meets its own cleanup
			// timer, so each connection closes its attachment itself.
			csb.Pooling = false;

			return csb.ToString();
		}

		private static string CreateDBDefine(string path)
		{
			// Embedded connections always use SYSDBA; with an embedded server the password is not
			// checked. The native engine does not go through MONO_IOMAP, so backslashes in a
			// Windows-style path are turned into this system's separator for it.
			string define = CreateDBDefine(path.Replace('\\', Path.DirectorySeparatorChar), Firebird.SYSDBA, "masterkey", FbServerType.Embedded);

			// Creates the database file when it is missing, so the parameterless and path
			// constructors can start from an empty file.
			if (!File.Exists(path))
			{
				FbConnection.CreateDatabase( define );
				File.Move(path, path);
			}

			return define;
		}
		#endregion

		#region データベースCRUD
		/// <summary>
		/// Points this instance at an embedded file, replacing the connection field. Embedded use
		/// is treated as full access (readmember false).
		/// </summary>
		public void CreateDatabase(string path)
		{
			this.editpath = path;
			string define = CreateDBDefine( path );
			this.connection = new FbConnection(define);
			this.server = false;
			this.readmember = false;
		}

		public void Dispose()
		{
			// The pool is cleared first so that no pooled attachment keeps the database file open
			// after disposal. DropDatabase or an earlier Dispose leaves no connection to release.
			if (connection == null) return;
			FbConnection.ClearPool(connection);
			connection.Dispose();
			connection = null;
		}

		~Firebird()
		{
			// At process exit FirebirdClient shuts its pool manager down (ProcessExit), possibly
			// before HasShutdownStarted is set; ClearPool then throws on the finalizer thread,
			// which hangs Mono's exit.
			if (connection != null && !Environment.HasShutdownStarted)
			{
				try { this.Dispose(); }
				catch (ObjectDisposedException) { }
			}
		}

		/// <summary>
		/// Held under lockobj so that no command runs while the file is dropped. Afterwards
		/// connection is null, and any further command on this instance fails.
		/// </summary>
		public void DropDatabase()
		{
			lock (lockobj)
			{
				FbConnection.ClearPool(connection);
				FbConnection.DropDatabase(connection.ConnectionString);
				connection.Dispose();
				connection = null;
			}
		}

        /// <summary>
        /// DbDataAdapter.Fill opens a closed connection itself and closes it again afterwards. This
        /// call takes no lock and passes no transaction.
        /// </summary>
        public DataSet ExecSelect(string sqlcmd)
		{
			FbDataAdapter adapter = new FbDataAdapter(sqlcmd, connection);
			DataSet dataset = new DataSet();
			adapter.Fill(dataset);
			return dataset;
		}

        /// <summary>
        /// The returned FbResult receives the lock object and whether no transaction is active. The
        /// caller must Close it to finish the read.
        /// </summary>
        public Plugin.IFbResult ExecCommand(string sqlcmd)
        {
            FbResult result = null;
            try
            {
                FbCommand command = new FbCommand(sqlcmd, connection, tran);
                result = new FbResult(command, lockobj, tran == null);
            }
            catch (Exception)
            {
                // On failure, the connection is closed only when no transaction owns it, and
                // lockobj is exited before the exception is rethrown.
                if (tran == null) connection.Close();
                Monitor.Exit(lockobj);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Same as the string overload, but for a command whose parameters are already bound, as
        /// GetRelationalTables needs.
        /// </summary>
        private Plugin.IFbResult ExecCommand(FbCommand command)
        {
            FbResult result = null;
            try
            {
                result = new FbResult(command, lockobj, tran == null);
            }
            catch (Exception)
            {
                if (tran == null) connection.Close();
                Monitor.Exit(lockobj);
                throw;
            }
            return result;
        }

        public Plugin.IFirebirdTable CreateIFirebirdTable(string tablename)
        {
            return new FirebirdTable(this, tablename);
        }
		#endregion


		/// <summary>
		/// Non-null only between BeginTransaction and Commit or Rollback. While it is set, every
		/// Exec method skips its own Open and Close.
		/// </summary>
		private FbTransaction tran;

		#region メソッド
		/// <summary>
		/// Leaves the connection open for the whole transaction. Without a later Commit or Rollback
		/// it stays open.
		/// </summary>
		public void BeginTransaction()
		{
			connection.Open();
			tran = connection.BeginTransaction();
		}

		/// <summary>
		/// Does nothing when no transaction is active, so a repeated Commit or Rollback is
		/// harmless.
		/// </summary>
		public void Commit()
		{
			if (tran != null)
			{
				tran.Commit();
				tran = null;
				connection.Close();
			}
		}

		public void Rollback()
		{
			if (tran != null)
			{
				tran.Rollback();
				tran = null;
				connection.Close();
			}
		}

		/// <summary>
		/// A null or empty command is a no-op and never touches the connection.
		/// </summary>
		public void ExecNonQuery(string sqlcmd)
		{
			if (string.IsNullOrEmpty(sqlcmd))
				return;

			lock (lockobj)
			{
				try
				{
					FbCommand command = new FbCommand(sqlcmd, connection, tran);
					if (tran == null) connection.Open();
					command.ExecuteNonQuery();
				}
				catch (Exception)
				{
					throw;
				}
				finally
				{
					if (tran == null) connection.Close();
				}
			}
		}

		/// <summary>
		/// A DBNull result is returned as null, so callers can test it with as or a null check.
		/// </summary>
		public object ExecScalar(string sqlcmd)
		{
			object result = null;

			lock (lockobj)
			{
				try
				{
					FbCommand command = new FbCommand(sqlcmd, connection, tran);
					if (tran == null) connection.Open();
					result = command.ExecuteScalar();
				}
				catch (Exception ex)
				{
					throw ex;
				}
				finally
				{
					if (tran == null) connection.Close();
				}
			}

			if (result == System.DBNull.Value)
				return null;

			return result;
		}

		/// <summary>
		/// Binds one named parameter instead of formatting the value into the SQL, which ExistTable
		/// and ExistData use for their lookup values.
		/// </summary>
		private object ExecScalar(string sqlcmd, string valname, object value)
		{
			object result = null;

			lock (lockobj)
			{
				FbCommand command = new FbCommand(sqlcmd, connection, tran);
				command.Parameters.Add(valname, value);
				try
				{
					if (tran == null) connection.Open();
					result = command.ExecuteScalar();
				}
				finally
				{
					if (tran == null) connection.Close();
					command.Dispose();
				}
			}

			if (result == System.DBNull.Value)
				return null;

			return result;
		}

		public bool ExistTable(string tablename)
		{
			string refs = string.Format(
				"SELECT COUNT({0}) FROM {1} WHERE ({0} = @tablename)",
				Firebird.RDB_RELATION_NAME,
				Firebird.RDB_RELATIONS);

			// The name is upper-cased to match how unquoted identifiers are stored. COUNT never
			// returns NULL, so the conversion always receives a value.
			int count = Convert.ToInt32(ExecScalar(refs, "@tablename", tablename.ToUpper()));
			return count > 0;
		}

		/// <summary>
		/// Returns an empty list when the FORM table does not exist, rather than failing on the
		/// SELECT.
		/// </summary>
		public IList<string> EnumBaseTable()
		{
			List<string> names = new List<string>();

			if (this.ExistTable(Firebird.str_form))
			{
				string sqlcmd = string.Format(
					"SELECT TRIM({0}) AS {1} FROM {2};",
					Firebird.str_tablename, Firebird.str_tempname, Firebird.str_form);

				Plugin.IFbResult result = null;
				try
				{
					result = ExecCommand(sqlcmd);
					foreach (Hashtable dic in result)
						names.Add(dic[Firebird.str_tempname].ToString());

				}
				finally
				{
					if (result != null)
						result.Close();
				}
			}

			return names;
		}

		/// <summary>
		/// Finds the base table plus every table named BASE$…, all upper-cased. For "items", the
		/// query matches ITEMS and names such as ITEMS$1.
		/// </summary>
		public IList<string> GetRelationalTables(string basetablename)
		{
			int basenamelen = basetablename.Length;
			List<string> names = new List<string>();
			string cmd = string.Format(
				"SELECT TRIM({0}) AS {1} FROM {2} WHERE ({0} = @basename OR {0} LIKE @pattern);",
				Firebird.RDB_RELATION_NAME, Firebird.str_tempname, Firebird.RDB_RELATIONS);

			// RDB$RELATION_NAME is a blank-padded CHAR column, so the query TRIMs it; the length
			// check below then works on the bare name.
			string upper = basetablename.ToUpper();
			FbCommand command = new FbCommand(cmd, connection, tran);
			command.Parameters.Add("@basename", upper);
			command.Parameters.Add("@pattern", upper + "$%");

			Plugin.IFbResult result = null;
			try
			{
				result = ExecCommand(command);
				foreach (Hashtable dic in result)
				{
					string name = (string)dic[Firebird.str_tempname];
					// Only the exact base name has the base length, since the others carry a "$"
					// suffix. It is moved to index 0 whatever order the rows arrive in.
					if (name.Length == basenamelen)
					{
						names.Insert(0, name);	//基底テーブルを先頭へ
					}
					else
					{
						names.Add(name);
					}
				}
			}
			finally
			{
				if (result != null)
					result.Close();
			}

			return names;
		}

        /// <summary>
        /// Creates FORM only once. TABLENAME is the VARCHAR(30) primary key, FORMDEFINE is a binary
        /// BLOB, and SCRIPTCODE is a text BLOB (sub-type 1).
        /// </summary>
        internal void CreateFormDefineTable()
        {
			if (!this.ExistTable(Firebird.str_form))
            {
				const string pkeyType = "VARCHAR(30)";

				string sqlcmd = string.Format(
					"CREATE TABLE {1} ({2} {0} PRIMARY KEY, {3} {0}, {4} BLOB, {5} BLOB SUB_TYPE 1, {6} {0}, {7} {0}, {8} {0}, {9} {0}, {10} {0}, {11} {0});",
					pkeyType,
					Firebird.str_form, 
					Firebird.str_tablename,
					Firebird.str_alias,
					Firebird.str_formdef,
					Firebird.str_scriptcode,
					Firebird.str_attr_title, 
					Firebird.str_attr_category,
					Firebird.str_attr_main, 
					Firebird.str_attr_picture,
					Firebird.str_attr_date1,
					Firebird.str_attr_date2
					);

                ExecNonQuery(sqlcmd);

                // FBサーバの場合は閲覧用アカウントにもテーブル一覧を読めるようにする (FirebirdTable.Create と同じ)
                if (this.server)
                    ExecNonQuery(string.Format("GRANT SELECT ON {0} TO {1};", Firebird.str_form, Firebird.READING));
            }
        }

        /// <summary>
        /// Reads one column named by typename from VVPROPERTY. Any failure, such as a missing table
        /// or column, and any non-string value both yield null.
        /// </summary>
        public string ReadProperty(string typename)
        {
            try
            {
				string sqlcmd = string.Format("SELECT {0} FROM {1};", typename, Firebird.str_vvproperty);
                return this.ExecScalar(sqlcmd) as string;
            }
			catch (Exception){}

            return null;
        }

		/// <summary>
		/// データ存在チェック
		/// </summary>
		/// <param name="tablename">テーブル名</param>
		/// <param name="where_key">where 条件フィールド名</param>
		/// <param name="where_value">where 条件値</param>
		/// <returns>一致するデータがある場合 true</returns>
		public bool ExistData(string tablename, string where_key, object where_value)
		{
			string cmd = string.Format(
				"SELECT COUNT(*) FROM {0} WHERE {1} = @where_value;", tablename, where_key);

			// COUNT(*) always yields a number, so the conversion never sees null.
			return Convert.ToInt32(ExecScalar(cmd, "@where_value", where_value)) > 0;

		}
		/// <summary>
		/// マージ形式でデータを追加する
		/// </summary>
		/// <param name="tablename">テーブル名</param>
		/// <param name="entries">登録データ</param>
		/// <param name="target_key">同値判定するフィールド名</param>
		/// <returns>新規登録した場合true、上書きした場合false</returns>
		public bool MergeData(string tablename, IEnumerable<DictionaryEntry> entries, string target_key)
		{
			// type is passed by ref, and AppendData rewrites it to Insert or Update according to
			// what the database did.
			AppendDBType type = AppendDBType.Merge;
			AppendData(ref type, tablename, entries, target_key, null);
			return type == AppendDBType.Insert;
		}

		/// <summary>
		/// 指定テーブルにデータを追加する
		/// </summary>
		/// <param name="tablename">テーブル名</param>
		/// <param name="entries">登録データ</param>
		public void InsertData(string tablename, IEnumerable<DictionaryEntry> entries)
		{
			AppendData(AppendDBType.Insert, tablename, entries);
		}

		/// <summary>
		/// 指定テーブルのデータを更新する
		/// </summary>
		/// <param name="tablename">テーブル名</param>
		/// <param name="entries">登録データ</param>
		/// <param name="where_key">更新対象としてのwhere 条件フィールド名</param>
		/// <param name="where_value">更新対象としてのwhere 条件値</param>
		public void UpdateData(string tablename, IEnumerable<DictionaryEntry> entries, string where_key, object where_value)
		{
			// With a null where_key, no WHERE clause is added and every row of the table is
			// updated.
			AppendDBType type = AppendDBType.Update;
			AppendData(ref type, tablename, entries, where_key, where_value);
		}

		/// <summary>
		/// 指定データを追加
		/// </summary>
		/// <param name="type">SQL、Insert 文か,Update文か</param>
		/// <param name="tablename">テーブル名</param>
		/// <param name="entries">登録データ</param>
		private void AppendData(AppendDBType type, string tablename, IEnumerable<DictionaryEntry> entries)
		{
			AppendData(ref type, tablename, entries, null, null);
		}

		public enum AppendDBType
		{
			Insert,
			Update,
			Merge,
		}

		private void AppendData(ref AppendDBType type, 
			string tablename, IEnumerable<DictionaryEntry> entries, 
			string where_key, object where_value)
		{
			StringBuilder sbuf = new StringBuilder();

			StringBuilder valbuf = new StringBuilder();

			switch (type)
			{
				case AppendDBType.Insert:
					sbuf.AppendFormat("INSERT INTO {0}(", tablename);
					break;
				case AppendDBType.Update :
					sbuf.AppendFormat("UPDATE {0} SET ", tablename);
					break;
				default:
					sbuf.AppendFormat("UPDATE OR INSERT INTO {0}(", tablename);
					break;
			}

			object target_value = null;

			FbCommand command = new FbCommand();
			bool bfirst = true;
			foreach (DictionaryEntry entry in entries)
			{
				// Null values are skipped entirely. Their columns are left out of the statement,
				// so they keep their default or current value.
				if (entry.Value == null)
					continue;

				// The key is compared case-insensitively, and only the first match is kept, to be
				// compared later with the value the database returns.
				if (type == AppendDBType.Merge && target_value == null
					&& string.Compare(where_key, entry.Key.ToString(), true) == 0)
				{
					target_value = entry.Value; 		//Mergeの時は後で使う
				}

				//カンマ処理
				if (bfirst)
				{
					bfirst = false;
				}
				else
				{
					sbuf.Append(", ");
					if (type != AppendDBType.Update) valbuf.Append(", ");
				}

				// Each parameter is named after its column. The UPDATE form is "UPDATE T SET
				// ID=@ID, NAME=@NAME WHERE ID=@where_value;".
				string valname = "@" + entry.Key.ToString();
				if (type == AppendDBType.Update)
				{
					sbuf.AppendFormat("{0}={1}", entry.Key, valname);
				}
				else
				{
					sbuf.Append(entry.Key.ToString());
					valbuf.Append(valname);
				}

				// Booleans are stored as the characters "T" and "F", not as a native boolean.
				if (entry.Value is bool)
				{
					command.Parameters.Add(valname, 
						((bool)entry.Value)? "T" : "F");
				}
				else
				{
					command.Parameters.Add(valname, entry.Value);
				}
			}

            //条件指定
			if (type == AppendDBType.Update)
			{
				if (where_key != null)
				{
					sbuf.AppendFormat(" WHERE {0}=@where_value", where_key);
					command.Parameters.Add("@where_value", where_value);
				}
			}
			else
			{
				sbuf.AppendFormat(") VALUES ({0})", valbuf);

				// Without a where_key, no MATCHING clause is added, so the primary key decides the
				// match.
				if (type == AppendDBType.Merge && !string.IsNullOrEmpty(where_key))
				{
					sbuf.AppendFormat(" MATCHING({0}) RETURNING OLD.{0}", where_key);
				}
			}

			sbuf.Append(";");

			command.CommandText = sbuf.ToString();

			command.Connection = connection;
			command.Transaction = tran;

			lock (lockobj)
			{
				try
				{
					if (tran == null) connection.Open();

					// RETURNING OLD.key yields the stored key when a row was matched, and null
					// when a new row was inserted. object.Equals counts it as an update only if
					// type and value both equal the supplied key value.
					if (type == AppendDBType.Merge)
					{
						//期待通り動作しているか(キーが一致したら更新)
						object dbvalue = command.ExecuteScalar();
						if (object.Equals(target_value, dbvalue))
						{
							//更新されたと認識しているので更新に変更する
							type = AppendDBType.Update;
						}
						else
						{
							//追加する
							type = AppendDBType.Insert;
						}
					}
					else
					{
						command.ExecuteNonQuery();
					}
				}
			    finally
				{
					if (tran == null) connection.Close();
					command.Dispose();
				}
			}
		}

		/// <summary>
		/// FirebirdSql.Data.FirebirdClient.FbExceptionからエラー情報文字列を取得
		/// </summary>
		/// <param name="ex">例外</param>
		/// <param name="title">エラータイトル</param>
		/// <param name="message">エラー情報メッセージ</param>
		public static void GetErrorMessage(DbException ex, out string title, out string message)
		{
			// message is the resource text, a blank line, then the driver's message. With
			// ErrorCode 42, the title reads as the resource text followed by "(42)".
			string BR = Environment.NewLine;
			message = Plugin.Properties.Resources.str_DBErrorMsg + BR + BR + ex.Message;
			title = string.Format("{0}({1})",
				Plugin.Properties.Resources.str_DBError, ex.ErrorCode);
		}
		#endregion
	}
}
