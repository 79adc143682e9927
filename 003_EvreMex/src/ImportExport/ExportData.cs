/*
 * Reads a FirebirdTable one row per call for the exporters. When asked, it also writes embedded
 * files and HTML editor images beside the output file and rewrites the row's values to point at
 * them. The constructor sorts the table's form parts into HTML editor parts, embedded file viewers
 * and inner list table names, and prepares the column list and alias names. ReadData keeps a row
 * offset that advances with each returned row, so calls on one instance must be sequential.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using EvreMex.Database;
using EvreMex.DBForm;
using EvreMex.Plugin;

namespace EvreMex.ImportExport {
	public class ExportData {
		/// <summary>
		/// Count of rows already returned, used as the SKIP offset of the next query.
		/// </summary>
		private int spos;
		private FirebirdTable table;
		private string dir;
		private List<string> hplist;
		private List<string> fplist;
		private List<string> iplist;
		/// <summary>
		/// Comma-separated column list for the SELECT, in GetTableFields order.
		/// </summary>
		private string fcmd;
		private string[] fieldnames;
		private string[] aliasnames;
		private bool exportfile;

		public string[] AliasNames {
			get { return aliasnames; }
		}
		public string[] FiledNames {
			get { return fieldnames; }
		}
		public List<string> InListList {
			get { return iplist; }
		}

		/// <summary>
		/// dir is made to end with a separator so file and folder names can be appended directly.
		/// </summary>
		public ExportData( string path, FirebirdTable table, bool exportfile ) {
			dir = Path.GetDirectoryName( path );
			if( !dir.EndsWith( Path.DirectorySeparatorChar.ToString() ) ) {
				dir = dir + Path.DirectorySeparatorChar;
			}
			this.exportfile = exportfile;
			this.table = table;
			spos = 0;
			hplist = new List<string>();
			fplist = new List<string>();
			iplist = new List<string>();
			DBFormData dform = new DBFormData( table );
			foreach( DBPartsOnForm p in dform.Parts ) {
				if( p is DBHTMLEditorParts ) {
					hplist.Add( p.UName );
				}
				else if( p is DBFileViewerParts && ((DBFileViewerParts)p).Embed ){
					fplist.Add( p.UName );
				}
				else if( p is DBInternalListParts ) {
					string tname = table.GetReferenceInListTableName( p.UName );
					if( tname != null ) {
						iplist.Add( tname );
					}
				}
			}

			StringBuilder sb = new StringBuilder();
			FbFieldData[] fd = table.GetTableFields();
			int n = fd.Length;
			fieldnames = new string[n];
			aliasnames = new string[n];
			// fieldnames and aliasnames share indexes, which keeps the CSV header in line with the
			// data columns.
			for( int i = 0; i < n; i++ ) {
				fieldnames[i] = fd[i].fieldname;
				aliasnames[i] = table.GetAliasName( fd[i].fieldname );
				if( i != 0 ) {
					sb.Append( "," );
				}
				sb.Append( fieldnames[i] );
			}
			fcmd = sb.ToString();
		}

		/// <summary>
		/// Returns fpath if it is free; otherwise it adds or increments a number after the last
		/// underscore and recurses until a name is unused. Example: a.png taken gives a_2.png, and
		/// if that is taken too, a_3.png. my_pic.png has a non-numeric tail after the underscore,
		/// so it becomes my_pic_2.png.
		/// </summary>
		static string GetNumberedPath( string fpath ) {
			if( !File.Exists( fpath ) ) {
				return fpath;
			}
			string fname = Path.GetFileNameWithoutExtension( fpath );
			string folder = Path.GetDirectoryName( fpath ) + Path.DirectorySeparatorChar;
			int n = 2;
			int idx = fname.LastIndexOf( '_' );
			if( idx != -1 ) {
				++idx;
				// A failed TryParse sets n to 0, hence the reset to 2.
				if( int.TryParse( fname.Substring( idx ), out n ) ) {
					++n;
				}
				else {
					n = 2;
					idx = -1;
				}
			}
			if( idx != -1 ) {
				string path = folder + fname.Substring( 0, idx ) + n.ToString() + Path.GetExtension( fpath );
				return GetNumberedPath( path );
			}
			string newpath = folder + fname + "_" + n.ToString() + Path.GetExtension( fpath );
			return GetNumberedPath( newpath );
		}

		/// <summary>
		/// Runs a fresh FIRST 1 SKIP query per call, ordered by id; e.g. the third call uses SKIP
		/// 2. Returns null once no row is left.
		/// </summary>
		public Hashtable ReadData() {
			FbResult fres = null;
			Hashtable table = null;
			string cmd;
			try {
				cmd = string.Format( "SELECT FIRST 1 SKIP {0} {1} FROM {2} ORDER BY {3};", spos, fcmd, this.table.TableName, FirebirdTable.str_id );
				fres = (FbResult)this.table.Database.ExecCommand( cmd );	//  SQLの作成
				if( !fres.MoveNext() ) {
					return null;
				}
				table = (Hashtable)fres.Current;
			}
			catch( Exception ) {
			  // DB読み込みで何かエラーが起こった
			  throw;
			}
			finally {
				if( fres != null ) {
					fres.Close();
				}
			}
			// A row that comes back empty is treated like the end of data, which ends the caller's loop.
			if( table == null ) {	//  正しい値が返ってこないとき
				return null;
			}
			// Each embedded file's bytes are read from the companion table named table$part and
			// written under files with a free name. The row value becomes the relative path, e.g.
			// files\report_2.pdf.
			if( exportfile ) {
				foreach( string partsname in fplist ) {
					// Only the file name of the stored value is kept, and any directory part is
					// dropped.
					string fname = table[partsname] as string;
					if( fname != null ) {
						fname = Path.GetFileName( fname );
						// 添付ファイルを作成
						cmd = string.Format( "SELECT {0} FROM {1}${2} WHERE {3}={4};", FirebirdTable.str_binary, this.table.TableName, partsname, FirebirdTable.str_id, table[FirebirdTable.str_id] );
						byte[] data = this.table.Database.ExecScalar( cmd ) as byte[];
						if( data != null ) {
							string folder = CreateDirectory( "files" );	//  出力ディレクトリの作成
							string fpath = GetNumberedPath( folder + fname );
							File.WriteAllBytes( fpath, data );
							table[partsname] = "files" + Path.DirectorySeparatorChar + Path.GetFileName( fpath );
						}
					}
				}

				foreach( string partsname in hplist ) {
					OutputHtmlFiles( table, partsname );
				}
			}

			// The offset advances only after a row is fully processed.
			++spos;
			return table;
		}

		class PartsData {
			public string pname;
			public Type type;
		}

		/// <summary>
		/// Writes the images stored for one HTML editor part and rewrites img sources in the row's
		/// HTML. Each stored path containing '/' is written into matching subfolders under dir; a
		/// path without one goes straight into dir. If the name had to be numbered, the old path is
		/// mapped to the new one, e.g. img/a.png to img/a_2.png.
		/// </summary>
		private void OutputHtmlFiles( Hashtable h, string pname ) {
			FbResult fres = null;
			try {
				string cmd = string.Format( "SELECT {0},{1} FROM {2}${3} WHERE {4}={5};", DBHTMLEditorParts.PATH, DBHTMLEditorParts.BINARY, table.TableName, pname, FirebirdTable.str_id, h[FirebirdTable.str_id] );
				fres = (FbResult)this.table.Database.ExecCommand( cmd );
				bool next = fres.MoveNext();
				if( next ) {
					//  HTMLを解析して添付画像の再タグ付けを行う
					mshtml.HTMLDocument compoundDoc = new mshtml.HTMLDocument();
					mshtml.IHTMLDocument2 hdoc = compoundDoc as mshtml.IHTMLDocument2;
					hdoc.write( h[pname] );
					hdoc.close();

					//  添付ファイルの吐き出しとHTML用のファイル名の作成
					Dictionary<string,string> imgdic = new Dictionary<string,string>();
					while( next ) {
						Hashtable tbl = (Hashtable)fres.Current;
						string path = tbl[DBHTMLEditorParts.PATH] as string;
						byte[] data = tbl[DBHTMLEditorParts.BINARY] as byte[];
						if( !string.IsNullOrEmpty( path ) && data != null ) {
							int n = path.LastIndexOf( '/' );
							string dpath;
							string fpath;
							if( n != -1 ) {
								// Slashes become backslashes, so a nested path creates nested
								// folders.
								dpath = CreateDirectory( path.Substring( 0, n ).Replace( '/', '\\' ) );
								fpath = dpath + path.Substring( n + 1 );
							} else {
								dpath = string.Empty;
								fpath = dir + path;
							}
							//  重複回避付きのファイル名で吐き出しを行い、ファイル名が変わっている場合にオリジナルのファイル名と対応表を作る
							string npath = GetNumberedPath( fpath );
							File.WriteAllBytes( npath, data );
							if( npath != fpath ) {
								npath = Path.GetFileName( npath );
								if( n == -1 ) {
									imgdic.Add( path, npath );
								} else {
									imgdic.Add( path, path.Substring( 0, n + 1 ) + npath );
								}
							}
						}
						next = fres.MoveNext();
					}

					//  img srcの"local/"は"local/"を削除し、local以外はimgdicから置換。置換した場合は置換したHTMLをstringで取りだしてhasdtbleに再格納
					bool done = false;
					// A leading about: is removed before matching, so about:local/x.png is treated
					// as local/x.png and becomes x.png.
					foreach( mshtml.IHTMLImgElement img in compoundDoc.images ) {
						string src = img.src;
						if( src.StartsWith( "about:" ) ) {
							src = src.Substring( "about:".Length );
						}
						if( src.StartsWith( "local/" ) ) {
							img.src = src.Substring( 6 );
							done = true;
						} else {
							if( imgdic.ContainsKey( src ) ) {
								img.src = imgdic[src];
								done = true;
							}
						}
					}
					
					// The row value is replaced only if some src changed, and then it holds the
					// body's innerHTML rather than the full document.
					if( done ) {
						h[pname] = hdoc.body.innerHTML;
					}
				}
			}
			finally {
				if( fres != null ) {
					fres.Close();
				}
			}
		}

		/// <summary>
		/// Returns dir plus folder with a trailing separator, creating the folder if it is absent.
		/// </summary>
		private string CreateDirectory( string folder ) {
			string newdir = dir + folder;
			if( !newdir.EndsWith( Path.DirectorySeparatorChar.ToString() ) ) {
				newdir += Path.DirectorySeparatorChar;
			}
			if( !Directory.Exists( newdir ) ) {
				Directory.CreateDirectory( newdir );
			}
			return newdir;
		}

	}
}
