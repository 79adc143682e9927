/*
 * Saves a database table, its related sub-tables, form definition, script and attributes to one
 * file, and loads such a file back into new tables, each job on a background worker. A file starts
 * with a plain ASCII header, a version word and compress and encrypt flags. Everything after that
 * passes through an optional crypto stream and an optional deflate stream chained over the file
 * stream. Load and save workers are registered by path, so a new job can wait for or cancel one
 * already running on the same file. The reader must consume fields in exactly the order and with
 * the type tags the writer emits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using System.Globalization;
using System.Security.Cryptography;
using System.IO.Compression;
using EvreMex.Tool;
using EvreMex.Database;
using EvreMex.Component;
using EvreMex.Plugin;
using EvreMex.DBForm.Properties;

namespace EvreMex.DBForm
{
	/// <summary>
	/// Pairs a tree node with the table it stands for; the table stays null until a load completes.
	/// </summary>
	public class TableData
	{
		protected FirebirdTable table;
		public FirebirdTable Table
		{
			get { return table; }
			set { table = value; }
		}

		protected TreeNodeEx node;
		public TreeNodeEx TableNode
		{
			get { return node; }
			set { node = value; }
		}

		public TableData( TreeNodeEx tablenode )
		{
			node = tablenode;
		}

		public TableData( TreeNodeEx tablenode, FirebirdTable table )
		{
			this.table = table;
			node = tablenode;
		}
	}

	/// <summary>
	/// Common base for loading and saving: holds the path, the stream chain, the target form and
	/// the completion event.
	/// </summary>
	public class TableFile
	{
		protected static readonly string VVTableHeader = "VVTable";
		/// <summary>
		/// Rows are saved in pages of this many records.
		/// </summary>
		protected const int lines = 50;

		protected string path;
		public string Path
		{
			get { return path; }
		}

		protected TableData tabledata;

		protected Firebird database;

		protected object tag;
		public object Tag
		{
			get { return tag; }
			set { tag = value; }
		}
		/// <summary>
		/// Form used to marshal prompts and error boxes onto the UI thread; when it is null, worker
		/// errors are rethrown instead.
		/// </summary>
		protected Form target;
		public event EventHandler OnComplete;

		/// <summary>
		/// Stream chain: fstream is the file, cstream optionally wraps it for encryption, and
		/// dstream optionally wraps the crypto or file stream for compression.
		/// </summary>
		protected FileStream fstream;
		protected DeflateStream dstream;
		protected CryptoStream cstream;

		public TableData TableData
		{
			get { return tabledata; }
		}

		/// <summary>
		/// Taken from FileUtility so that jobs can look up running workers by path.
		/// </summary>
		protected Dictionary<string, BackgroundWorker> savehash = FileUtility.SaveHash;
		protected Dictionary<string, BackgroundWorker> loadhash = FileUtility.LoadHash;

		public TableFile( TableData data, Form target )
		{
			tabledata = data;
			this.target = target;
		}

		/// <summary>
		/// Must run before a new worker is registered. It waits until any load on the same path
		/// ends, and cancels and then waits for any save on it, so the later Add does not hit a key
		/// still held by that worker.
		/// </summary>
		protected void Initialize( string path )
		{
			this.path = path;
			BackgroundWorker loadworker;
			if( loadhash.TryGetValue( path, out loadworker ) )
			{
				while( loadworker.IsBusy )
				{
					// DoEvents keeps the UI pumping while waiting, which lets the worker's Invoke
					// calls on the target form complete instead of blocking forever.
					Application.DoEvents();
				}
			}
			BackgroundWorker saveworker;
			if( savehash.TryGetValue( path, out saveworker ) )
			{
				if( saveworker.WorkerSupportsCancellation )
				{
					saveworker.CancelAsync();
				}
				while( saveworker.IsBusy )
				{
					Application.DoEvents();
				}
			}
		}

		protected delegate void ShowErrorDG( Exception ex );

		/// <summary>
		/// Failed runs set Cancel in their catch blocks, so OnComplete is raised only for runs that
		/// finished normally.
		/// </summary>
		protected void OnRunComplete( object sender, RunWorkerCompletedEventArgs e )
		{
			if( !e.Cancelled && OnComplete != null )
			{
				OnComplete( this, e );
			}
		}

		/// <summary>
		/// Returns the file stream when neither wrapper exists, the crypto stream whenever one
		/// exists, and the deflate stream only when there is no crypto stream.
		/// </summary>
		protected Stream GetBaseStream()
		{
			if( ( dstream == null )
				&& ( cstream == null ) )
			{
				return fstream;
			}
			else if( cstream != null )
			{
				return cstream;
			}
			else
			{
				return dstream;
			}
		}

		/// <summary>
		/// Wrappers are closed before the file so buffered compressed or encrypted bytes reach it;
		/// the deflate stream is built with leaveOpen, so the inner stream is closed by its own
		/// step.
		/// </summary>
		protected void CloseStreams()
		{
			if( dstream != null )
			{
				dstream.Flush();
				dstream.Close();
				dstream = null;
			}
			if( cstream != null )
			{
				cstream.Flush();
				cstream.Close();
				cstream = null;
			}
			if( fstream != null )
			{
				fstream.Close();
				fstream = null;
			}
		}

		protected void ShowErrorMessage( Exception ex )
		{
			MessageBox.Show( target, ex.Message,
				"IO Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
		}

		/// <summary>
		/// Type tag stored per field in the file as one byte, so the existing numbers must stay as
		/// they are for old files to load.
		/// </summary>
		protected enum WriteType
		{
			WT_NoDefine = 0,
			WT_Int16 = 1,
			WT_Int32 = 2,
			WT_Double = 3,
			WT_Decimal = 4,
			WT_DateTime = 5,
			WT_String = 6,
			WT_Binary = 7
		}
	}

	/// <summary>
	/// Loads a table file into newly created database tables and places the result in
	/// TableData.Table.
	/// </summary>
	public class OpenTableFile : TableFile
	{
		public OpenTableFile( string path, Form target )
			: base( new TableData( null ), target )
		{
		}

		/// <summary>
		/// With independent set, the loaded table is a FirebirdTableFile that remembers the file
		/// path, password and compression.
		/// </summary>
		public void Open( Firebird database, string path, bool independent )
		{
			this.database = database;
			this.independent = independent;

			Initialize( path );

			BackgroundWorker worker = new BackgroundWorker();
			// Registered before the worker starts so that other jobs on this path wait for it; Add
			// throws if the path is still registered.
			loadhash.Add( path, worker );
			worker.DoWork += new DoWorkEventHandler( OnWorkLoadTable );
			worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler( OnRunComplete );
			worker.RunWorkerAsync();
		}

		/// <summary>
		/// Builds the read chain over fstream; with compression, the deflate stream wraps the
		/// crypto stream when one was created, and the file otherwise.
		/// </summary>
		protected Stream CreateStreams( bool compress, string password )
		{
			cstream = FileUtility.CreateCryptoStream( fstream, false, password );
			if( compress )
			{
				dstream = new DeflateStream( ( cstream != null )
					? ( Stream )cstream : ( Stream )fstream,
					CompressionMode.Decompress, true );
			}
			return GetBaseStream();
		}

		private WriteType GetWriteType( string sqldefine )
		{
			if( sqldefine == "VARCHAR"
				|| sqldefine == "CHAR"
				|| sqldefine == "BLOB SUB_TYPE 1" )
			{
				return WriteType.WT_String;
			}
			else if( sqldefine == "LONG" )
			{
				return WriteType.WT_Int32;
			}
			else if( sqldefine == "SMALLINT" )
			{
				return WriteType.WT_Int16;
			}
			else if( sqldefine == "INT64" )
			{
				return WriteType.WT_Decimal;
			}
			else if( sqldefine == "BLOB" )
			{
				return WriteType.WT_Binary;
			}
			else if( sqldefine == "TIMESTAMP" )
			{
				return WriteType.WT_DateTime;
			}
			else if( sqldefine.StartsWith( "DOUBLE" ) )
			{
				return WriteType.WT_Double;
			}
			else
			{
				throw new InvalidDataException( sqldefine );
			}
		}

		/// <summary>
		/// Reads one value in the layout WriteFromObject writes: DateTime as its ToBinary Int64,
		/// byte arrays as an Int32 length followed by the bytes, and strings length-prefixed by
		/// BinaryReader.
		/// </summary>
		private object ReadFromWriteType( BinaryReader br, WriteType type )
		{
			switch( type )
			{
				case WriteType.WT_Int16:
					return br.ReadInt16();
				case WriteType.WT_Int32:
					return br.ReadInt32();
				case WriteType.WT_Double:
					return br.ReadDouble();
				case WriteType.WT_Decimal:
					return br.ReadDecimal();
				case WriteType.WT_DateTime:
					return DateTime.FromBinary( br.ReadInt64() );
				case WriteType.WT_String:
					return br.ReadString();
				case WriteType.WT_Binary:
					int len = br.ReadInt32();
					return br.ReadBytes( len );
				default:
					throw new InvalidDataException();
			}
		}

		/// <summary>
		/// Reads the file in the order OnWorkSaveTable writes it and creates tables as it goes; on
		/// any failure it cancels and drops every table name it has recorded.
		/// </summary>
		private void OnWorkLoadTable( object sender, DoWorkEventArgs e )
		{
			List<string> tables = new List<string>();
			FirebirdTable datatable = null;
			string password = null;

			try
			{
				// The header part is read straight from the file, before any crypto or deflate
				// wrapper exists.
				fstream = File.OpenRead( path );

				BinaryReader fbr = new BinaryReader( fstream );
				byte[] fileheadbuf = Encoding.ASCII.GetBytes( VVTableHeader );
				byte[] filehead = fbr.ReadBytes( fileheadbuf.Length );

				// Any byte that differs from the ASCII header rejects the file.
				for( int hi = 0; hi < fileheadbuf.Length; hi++ )
				{
					if( fileheadbuf[ hi ] != filehead[ hi ] )
					{
						throw new IOException( Resources.str_NotVVCardFile );
					}
				}

				// The version word is read but not checked.
				fbr.ReadUInt16();

				bool compress = fbr.ReadBoolean();
				bool encrypt = fbr.ReadBoolean();

				if( encrypt )
				{
					// Prompts on the UI thread; an empty or cancelled entry cancels the load.
					password = ( string )target.Invoke( new InputPasswordDG( InputPassword ) );
					if( string.IsNullOrEmpty( password ) )
					{
						e.Cancel = true;
						return;
					}
				}
				else
				{
					// Unencrypted files use an empty password, which also keeps the wrong-password
					// wrapping in the catch from applying.
					password = string.Empty;
				}

				BinaryReader br = new BinaryReader( CreateStreams( compress, password ) );

				string bname = br.ReadString();
				// Keeps prompting while the stored name is invalid or already exists in the
				// database; an empty reply cancels.
				while( !IsValidName( bname ) || database.ExistTable( bname ) )
				{
					bname = ( string )target.Invoke( new InputTableNameDG( InputTableName ), bname );
					if( string.IsNullOrEmpty( bname ) )
					{
						e.Cancel = true;
						return;
					}
				}
				string balias = br.ReadString();
				// The form definition is a UInt32 byte count followed by that many bytes.
				uint fbsize = br.ReadUInt32();
				byte[] form = br.ReadBytes( ( int )fbsize );
				string bscript = br.ReadString();

				byte attcount = br.ReadByte();

				Dictionary<DBAttrType, string> attributes = new Dictionary<DBAttrType, string>();
				// The count is one byte, so there are at most 255 entries; a repeated type
				// overwrites the earlier value.
				for( byte ai = 0; ai < attcount; ai++ )
				{
					DBAttrType atype = ( DBAttrType )br.ReadByte();
					attributes[ atype ] = br.ReadString();
				}

				if( independent )
				{
					datatable = new FirebirdTableFile( database, bname )
						{ FilePath = path, Password = password, Compress = compress };
				}
				else
				{
					datatable = new FirebirdTable( database, bname );
				}
				datatable.Alias = balias;
				datatable.StoreFormDefine( form, bscript, attributes );

				// Table 0 is the main table under bname; each later table stores only its suffix
				// and is named bname$suffix.
				ushort tcount = br.ReadUInt16();
				for( ushort ti = 0; ti < tcount; ti++ )
				{
					string tblname = bname;
					if( ti != 0 )
					{
						string subname = br.ReadString();
						if( !IsValidName( subname ) )
						{
							throw new InvalidDataException( subname );
						}
						tblname += '$' + subname;
					}
					// Recorded before creation so the catch can drop it if anything below fails.
					tables.Add( tblname );

					ushort scount = br.ReadUInt16();

					List<SQLTypeDefine> attdefs = new List<SQLTypeDefine>();
					List<SQLTypeDefine> dbdefs = new List<SQLTypeDefine>();
					List<WriteType> wdef = new List<WriteType>();

					for( ushort si = 0; si < scount; si++ )
					{
						SQLTypeDefine sd = new SQLTypeDefine();

						sd.name = br.ReadString();
						sd.deftype = br.ReadString();

						WriteType wt = ( WriteType )br.ReadByte();

						// The id column stays in dbdefs so its values are read and inserted, but
						// is left out of attdefs, so Create receives only the other columns; every
						// other name and type must pass validation.
						if( sd.name != FirebirdTable.str_id )
						{
							if( !IsValidName( sd.name ) || !IsKnownTypeDefine( sd.deftype ) )
							{
								throw new InvalidDataException( sd.name );
							}
							attdefs.Add( sd );
						}
						dbdefs.Add( sd );

						wdef.Add( wt );
					}

					FirebirdTable tb = new FirebirdTable( database, tblname );
					// The creation flag is true only for the main table.
					tb.Create( attdefs, ti == 0 );

					int rcount = br.ReadInt32();
					if( rcount != 0 )
					{
						List<DictionaryEntry> record = new List<DictionaryEntry>();

						// For each field in order, a row holds a presence flag and, if the flag is
						// set, the value; absent fields are left out of the insert. Cancel is
						// checked before every row.
						for( uint ri = 0; ri < rcount; ri++ )
						{
							if( e.Cancel )
							{
								return;
							}
							record.Clear();
							IEnumerator<SQLTypeDefine> de = dbdefs.GetEnumerator();
							IEnumerator<WriteType> wi = wdef.GetEnumerator();
							while( de.MoveNext() && wi.MoveNext() )
							{
								bool isrecord = br.ReadBoolean();
								if( isrecord )
								{
									object rval = ReadFromWriteType( br, wi.Current );
									record.Add( new DictionaryEntry(
										de.Current.name, rval ) );
								}
							}
							database.InsertData( tblname, record );
						}
					}
				}

				// Reached only when everything was read, so TableData.Table stays unset on
				// failure.
				tabledata.Table = datatable;
			}
			catch( Exception ex )
			{
				e.Cancel = true;
				// When a password was given, any non-IO failure is reported as a wrong password,
				// keeping the original as the inner exception.
				if( !( ex is IOException ) && !string.IsNullOrEmpty( password ) )
				{
					ex = new Exception( Resources.str_WrongPswd, ex );
				}
				// Without a target form the exception is rethrown, which skips the table cleanup
				// below.
				if( target != null )
				{
					target.Invoke( new ShowErrorDG( ShowErrorMessage ), ex );
				}
				else
				{
					throw;
				}
				// Drops every recorded table, ignoring errors so that one failed drop does not
				// stop the rest.
				foreach( string tn in tables )
				{
					try
					{
						FirebirdTable dt = new FirebirdTable( datatable.Database, tn );
						dt.Drop();
					}
					catch( Exception )
					{
					}
				}
			}
			finally
			{
				// Runs on success, cancel and error alike, so the streams are always closed and
				// the path unregistered.
				CloseStreams();
				loadhash.Remove( path );
			}
		}

		/// <summary>
		/// True for non-empty names that ReserveWord accepts.
		/// </summary>
		private static bool IsValidName( string name )
		{
			string err;
			return !string.IsNullOrEmpty( name ) && ReserveWord.CheckNameIsValid( name, out err );
		}

		/// <summary>
		/// Accepts the fixed type texts the saver emits, plus CHAR(n) and VARCHAR(n) where n is
		/// digits only; e.g. VARCHAR(40) gives inner "40" and passes, while VARCHAR(-1) fails
		/// because NumberStyles.None allows no sign or spaces.
		/// </summary>
		private static bool IsKnownTypeDefine( string deftype )
		{
			if( deftype == "BLOB"
				|| deftype == "BLOB SUB_TYPE 1"
				|| deftype == "TIMESTAMP"
				|| deftype == "SMALLINT"
				|| deftype == "INTEGER"
				|| deftype == FirebirdTable.CurrencyDefine
				|| deftype == FirebirdTable.DoubleDefine )
			{
				return true;
			}
			string inner = null;
			if( deftype.StartsWith( "CHAR(" ) && deftype.EndsWith( ")" ) )
			{
				inner = deftype.Substring( 5, deftype.Length - 6 );
			}
			else if( deftype.StartsWith( "VARCHAR(" ) && deftype.EndsWith( ")" ) )
			{
				inner = deftype.Substring( 8, deftype.Length - 9 );
			}
			uint n;
			return inner != null && uint.TryParse( inner, NumberStyles.None, CultureInfo.InvariantCulture, out n );
		}

		private bool independent;
		private delegate string InputPasswordDG();
		private delegate string InputTableNameDG( string existname );

		/// <summary>
		/// Loops until the user enters a name that differs, ignoring case, from the existing one
		/// and that ReserveWord accepts; an empty reply returns string.Empty to cancel. The caller
		/// still checks the database for clashes.
		/// </summary>
		private string InputTableName( string existname )
		{
			string val;
			bool match;
			do
			{
				val = InputBox.ShowInputBox( target,
					Resources.str_InputNewName,
					string.Format( Resources.str_InputNewNameMsg,
						existname ), 10 );
				if( string.IsNullOrEmpty( val ) )
				{
					return string.Empty;
				}

				if( string.Compare( existname, val, true ) != 0 )
				{
					string err;
					match = ReserveWord.CheckNameIsValid( val,
						out err );
					if( !match )
					{
						MessageBox.Show( target, err,
							Plugin.Properties.Resources.str_Information,
							MessageBoxButtons.OK,
							MessageBoxIcon.Exclamation );
					}
				}
				else
				{
					// Re-entering the same name is never accepted.
					match = false;
				}
			} while( !match );

			return val;
		}

		private string InputPassword()
		{
			return InputBox.ShowInputBox( target,
				Resources.str_InputPswd, Resources.str_InputPswdMsg, true );
		}
	}

	/// <summary>
	/// Writes a table and its related tables to a file on a worker that can be cancelled.
	/// </summary>
	public class SaveTableFile : TableFile
	{
		private string password;
		private bool compress;

		public SaveTableFile( string path, Form target,
			TableData data, bool compress, string password )
			: base( data, target )
		{
			this.path = path;
			this.compress = compress;
			this.password = password;
		}

		/// <summary>
		/// Builds the write chain; the true argument asks FileUtility for an encrypting stream,
		/// which may be null.
		/// </summary>
		protected Stream CreateStreams( bool compress, string password )
		{
			cstream = FileUtility.CreateCryptoStream( fstream, true, password );
			if( compress )
			{
				dstream = new DeflateStream( ( cstream != null )
					? ( Stream )cstream : ( Stream )fstream,
					CompressionMode.Compress, true );
			}
			return GetBaseStream();
		}

		/// <summary>
		/// Writes one value according to its runtime type, mirroring ReadFromWriteType; any other
		/// type, e.g. a float or a long, throws and aborts the save.
		/// </summary>
		private void WriteFromObject( BinaryWriter bw, object obj )
		{
			if( obj is short )
			{
				bw.Write( ( short )obj );
			}
			else if( obj is int )
			{
				bw.Write( ( int )obj );
			}
			else if( obj is double )
			{
				bw.Write( ( double )obj );
			}
			else if( obj is decimal )
			{
				bw.Write( ( decimal )obj );
			}
			else if( obj is DateTime )
			{
				bw.Write( ( ( DateTime )obj ).ToBinary() );
			}
			else if( obj is string )
			{
				bw.Write( ( string )obj );
			}
			else if( obj is byte[] )
			{
				byte[] bin = ( byte[] )obj;
				bw.Write( bin.Length );
				bw.Write( bin );
			}
			else
			{
				throw new InvalidDataException();
			}
		}

		/// <summary>
		/// Saving again to the same path cancels the running save and waits for it in Initialize
		/// before the new one starts.
		/// </summary>
		public void Save()
		{
			database = tabledata.Table.Database;
			Initialize( path );

			BackgroundWorker worker = new BackgroundWorker();
			worker.WorkerSupportsCancellation = true;
			savehash.Add( path, worker );
			worker.DoWork += new DoWorkEventHandler( OnWorkSaveTable );
			worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler( OnRunComplete );
			worker.RunWorkerAsync();
		}

		private void OnWorkSaveTable( object sender, DoWorkEventArgs e )
		{
			IFbResult ifbr = null;
			try
			{
				string comstr;
				// The length of the upper-cased name is used to cut the main name off related
				// table names.
				string tablename = tabledata.Table.TableName.ToUpper();
				int rootlength = tablename.Length;

				fstream = File.Create( path );

				BinaryWriter bw = new BinaryWriter( CreateStreams( compress, password ) );

				// The header goes straight to the file through fbw, outside encryption and
				// compression, which matches how the loader reads it; everything after goes
				// through bw.
				BinaryWriter fbw = new BinaryWriter( fstream );

				fbw.Write( Encoding.ASCII.GetBytes( VVTableHeader ) );
				// Version word 1000; the loader reads it and ignores it.
				fbw.Write( ( ushort )1000 );
				fbw.Write( compress );
				// The encrypt flag records whether a crypto stream was actually created.
				fbw.Write( cstream != null );

				bw.Write( tabledata.Table.TableName );
				bw.Write( tabledata.Table.Alias );

				byte[] buffer;
				Dictionary<DBAttrType, string> atts;
				string script;

				tabledata.Table.ReadFormDefine( out buffer, out atts, out script );

				bw.Write( ( uint )buffer.Length );
				bw.Write( buffer );
				bw.Write( script );

				// The count is cast to a byte, matching the loader's one-byte count.
				bw.Write( ( byte )atts.Count );

				foreach( KeyValuePair<DBAttrType, string> kvp in atts )
				{
					bw.Write( ( byte )kvp.Key );
					bw.Write( kvp.Value );
				}

				int rowcount;

				// The first entry must be the main table, because the loader names entry 0 after
				// the main name and reads a suffix for every later entry.
				IList<string> tables = database.GetRelationalTables( tablename );
				bw.Write( ( ushort )tables.Count );

				foreach( string bt in tables )
				{
					if( e.Cancel )
					{
						break;
					}
					comstr = string.Format( "SELECT COUNT(*) FROM {0};", bt );
					rowcount = Convert.ToInt32( database.ExecScalar( comstr ) );

					// A related name is the main name, one separator character, then the suffix;
					// e.g. ORDERS$LINES with a root length of 6 writes LINES.
					if( bt.Length > rootlength )
					{
						bw.Write( bt.Substring( rootlength + 1 ) );
					}

					StringBuilder sb = new StringBuilder();
					List<string> fields = new List<string>();

					FirebirdTable fbt = new FirebirdTable( database, bt );
					FbFieldData[] fieldata = fbt.GetTableFields();

					bw.Write( ( ushort )fieldata.Length );
					foreach( FbFieldData fd in fieldata )
					{
						bw.Write( fd.fieldname );

						string stype;
						WriteType wt;
						// Maps Firebird field type names to the type text and tag the loader
						// accepts, e.g. VARYING with length 40 gives VARCHAR(40). Text BLOBs
						// (sub-type 1) are saved as strings and other BLOBs as bytes; any other
						// field type throws.
						switch( fd.type )
						{
							case "TEXT":
								stype = string.Format( "CHAR({1})", fd.type, fd.length );
								wt = WriteType.WT_String;
								break;
							case "VARYING":
								stype = string.Format( "VARCHAR({1})", fd.type, fd.length );
								wt = WriteType.WT_String;
								break;
							case "BLOB":
								if( fd.blobtype == 1 )
								{
									stype = fd.type + " SUB_TYPE 1";
									wt = WriteType.WT_String;
								}
								else
								{
									stype = fd.type;
									wt = WriteType.WT_Binary;
								}
								break;
							case "TIMESTAMP":
								stype = fd.type;
								wt = WriteType.WT_DateTime;
								break;
							case "SHORT":
								stype = "SMALLINT";
								wt = WriteType.WT_Int16;
								break;
							case "LONG":
								stype = "INTEGER";
								wt = WriteType.WT_Int32;
								break;
							case "INT64":
								stype = FirebirdTable.CurrencyDefine;
								wt = WriteType.WT_Decimal;
								break;
							case "DOUBLE":
								stype = FirebirdTable.DoubleDefine;
								wt = WriteType.WT_Double;
								break;
							default:
								throw new ArgumentException();
						}

						bw.Write( stype );
						bw.Write( ( byte )wt );

						if( sb.Length > 0 )
						{
							sb.Append( "," );
						}
						sb.Append( fd.fieldname );
						fields.Add( fd.fieldname );
					}

					string fstring = sb.ToString();
					// The loader reads exactly this many rows for the table.
					bw.Write( rowcount );

					if( rowcount != 0 )
					{
						// Pages through rows ordered by the id column, taking lines rows at a time
						// (SKIP 0, 50, 100, …), and stops after the first page that returns no
						// rows.
						int fence = 0;
						bool more;
						do
						{
							comstr = string.Format(
								"SELECT FIRST {0} SKIP {1} {4} FROM {2} ORDER BY {3};",
								lines, fence, bt, FirebirdTable.str_id, fstring );
							ifbr = database.ExecCommand( comstr );

							more = false;
							foreach( Hashtable hash in ifbr )
							{
								if( e.Cancel )
								{
									break;
								}

								more = true;
								foreach( string attname in fields )
								{
									// A missing or null column writes only a false flag; a present
									// one writes true and then the value.
									if( !hash.ContainsKey( attname ) || hash[ attname ] == null )
									{
										bw.Write( false );
									}
									else
									{
										bw.Write( true );
										WriteFromObject( bw, hash[ attname ] );
									}
								}
							}

							// Closed and cleared so that the finally block does not close it a
							// second time.
							ifbr.Close();
							ifbr = null;
							fence += lines;
						} while( more );
					}
				}

				// An independent table records its new path after a successful save.
				FirebirdTableFile bf = tabledata.Table as FirebirdTableFile;
				if( bf != null )
				{
					bf.FilePath = path;
				}
			}
			catch( Exception ex )
			{
				// Marks the run cancelled so OnComplete is not raised, then reports through the
				// form or rethrows.
				e.Cancel = true;
				if( target != null )
				{
					target.Invoke( new ShowErrorDG( ShowErrorMessage ), ex );
				}
				else
				{
					throw;
				}
			}
			finally
			{
				// Closes the stream chain, any open result and the path registration, whatever the
				// outcome.
				CloseStreams();
				if( ifbr != null )
				{
					ifbr.Close();
				}
				savehash.Remove( path );
			}
		}
	}
}
