/*
 * Lets the user pick an output file for a FirebirdTable and writes its rows as XML, an Excel
 * sheet, or comma or tab separated text, chosen by the file extension. ExportToFile fills a small
 * option object and passes it to a new thread. Each worker casts the object back and pulls rows
 * from ExportData.ReadData until it returns null, then writes them out. Workers show exceptions in
 * a message box instead of letting them escape the thread.
 */
using System;
using System.Collections;
using System.IO;
using System.Data.OleDb;
using System.Text;
using System.Xml;
using EvreMex.Database;
using EvreMex.Tool;
using EvreMex.Properties;
using EvreMex.Plugin;
using EvreMex.DBForm;

namespace EvreMex.ImportExport {
	public class Export {
		/// <summary>
		/// ExOptControl is built over the dialog, and its WithFiles and Inlist values are read
		/// after the dialog closes. The lower-cased extension picks the writer: .xml and .xls have
		/// their own, and every other extension goes to the delimited writer.
		/// </summary>
		public static void ExportToFile( FirebirdTable table ) {
			FileDialogEx fd = new FileDialogEx( false );
			fd.Filter = Resources.str_OleDBFilter + "|" + EvreMex.Plugin.Properties.Resources.str_AllFilesFilter;
			ExOptControl eOpt = new ExOptControl( fd );
			// Only Cancel stops here; any other dialog result goes on to export.
			if( fd.ShowDialog() == System.Windows.Forms.DialogResult.Cancel ) {
				return;
			}
			string path = fd.FileName;
			string ext = Path.GetExtension( path ).ToLower();
			if( ext == ".xml" ) {
				XmlOption op = new XmlOption();
				op.path = path;
				op.table = table;
				op.files = eOpt.WithFiles;
				op.inlist = eOpt.Inlist;
				// Export runs on a background thread and returns at once. Errors are reported
				// from there in a message box.
				System.Threading.Thread td = new System.Threading.Thread( ExportAsXml );
				td.Start( op );
			} else if( ext == ".xls" ) {
				ExcelOption op = new ExcelOption();
				op.path = path;
				op.table = table;
				System.Threading.Thread td = new System.Threading.Thread( ExportAsExcel );
				td.Start( op );
			}else{
				CsvOption op = new CsvOption();
				op.path = path;
				op.table = table;
				// Only .tsv gives tabs; any other extension, e.g. .txt, is written comma
				// separated.
				op.csv = ( ext != ".tsv" );
				op.files = eOpt.WithFiles;
				System.Threading.Thread td = new System.Threading.Thread( ExportAsCsvTsv );
				td.Start( op );
			}
		}

		/// <summary>
		/// Bundles ExportAsXml's arguments into the single object that a parameterized thread start
		/// can pass.
		/// </summary>
		class XmlOption {
			public string path;
			public FirebirdTable table;
			public bool files;
			public bool inlist;
		}

		/// <summary>
		/// Builds and runs CREATE TABLE Sheet1, mapping each Firebird field type to a Jet column
		/// type. Fields whose type matches no case get no column in the sheet.
		/// </summary>
		private static void CreateTable( FirebirdTable table, OleDbConnection cn ) {
			OleDbCommand ocom = new OleDbCommand();
			ocom.Connection = cn;

			StringBuilder sb = new StringBuilder();
			sb.Append( "CREATE TABLE Sheet1 (" );
			bool first = true;
			EvreMex.Plugin.FbFieldData[] fields = table.GetTableFields();
			foreach( EvreMex.Plugin.FbFieldData fbf in fields ) {
				string type;
				switch( fbf.type ) {
					case "TEXT":
					case "VARYING":
						// Character fields longer than 255 become TEXT; e.g. a VARYING of length
						// 100 becomes CHAR(100).
						if( fbf.length > 255 ) {
							type = "TEXT";
							break;
						}
						type = string.Format( "CHAR({1})", fbf.type, fbf.length );
						break;
					case "BLOB":
						// Blob subtype 1 becomes TEXT, and any other subtype becomes BINARY.
						if( fbf.blobtype == 1 ) {
							type = "TEXT";
							break;
						}
						type = "BINARY";
						break;
					case "TIMESTAMP":
						type = "DATETIME";
						break;
					case "SHORT":
						type = "SMALLINT";
						break;
					case "LONG":
						type = "INTEGER";
						break;
					case "INT64":
						type = "MONEY";
						break;
					case "DOUBLE":
						type = "FLOAT";
						break;
					default:
						type = null;
						break;
				}
				// The comma goes only between included fields, so a skipped type leaves no stray
				// separator.
				if( type != null ) {
					if( first ) {
						first = false;
					} else {
						sb.Append( "," );
					}
					sb.Append( fbf.fieldname + " " + type );
				}
			}
			sb.Append( ");" );
			ocom.CommandText = sb.ToString();
			ocom.ExecuteNonQuery();
			ocom.Dispose();
		}

		private static void AppendField( FirebirdTable table, Hashtable h, OleDbConnection cn ) {
			OleDbCommand ocom = new OleDbCommand();
			ocom.Connection = cn;

			StringBuilder cmd = new StringBuilder();
			StringBuilder fld = new StringBuilder();
			cmd.AppendFormat( "INSERT INTO [Sheet1$](" );
			bool first = true;
			foreach( DictionaryEntry de in h ) {
				if( de.Value != null ) {
					if( first ) {
						first = false;
					} else {
						cmd.Append( ", " );
						fld.Append( ", " );
					}
					string key = "@" + de.Key.ToString();
					cmd.Append( de.Key.ToString() );
					fld.Append( key );
					ocom.Parameters.AddWithValue( key, de.Value );
				}
			}
			cmd.AppendFormat( ") VALUES ({0});", fld );
			ocom.CommandText = cmd.ToString();
			ocom.ExecuteNonQuery();
			ocom.Dispose();
		}

		class ExcelOption {
			public string path;
			public FirebirdTable table;
		}

		/// <summary>
		/// Deletes any existing file, opens it through the Jet Excel 8.0 provider, and streams the
		/// rows. ExportData is created with exportfile false, so no attached files are written.
		/// </summary>
		private static void ExportAsExcel( object o ) {
			ExcelOption op = (ExcelOption)o;
			if( File.Exists( op.path ) ) {
				File.Delete( op.path );
			}
			OleDbConnection cn = null;
			try {
				cn = new OleDbConnection();
				cn.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + op.path + ";Extended Properties=Excel 8.0;";
				cn.Open();
				ExportData ed = new ExportData( op.path, op.table, false );
				bool first = true;
				Hashtable h;
				while( (h = ed.ReadData()) != null ) {
					// The sheet is created on the first row, so a table with no rows issues no
					// CREATE TABLE.
					if( first ) {
						CreateTable( op.table, cn );
						first = false;
					}
					AppendField( op.table, h, cn );
				}
			}
			catch( Exception ex ) {
				//  エラーを通知する
				System.Windows.Forms.MessageBox.Show( ex.Message );
			}
			finally {
				if( cn != null ) {
					cn.Close();
					cn.Dispose();
				}
			}
		}

		/// <summary>
		/// Builds the whole document in memory under an EVREMEX root with one CARD per row and one
		/// child element per column. It saves only after the last row, so an error before that
		/// writes no file.
		/// </summary>
		private static void ExportAsXml( object o ) {
			XmlOption op = (XmlOption)o;
			try {
				//XmlDocument作成
				XmlDocument doc = new XmlDocument();
				//宣言部分を作成
				XmlDeclaration dec = doc.CreateXmlDeclaration( "1.0", "UTF-8", null );
				doc.AppendChild( dec );
				// ルートエレメント
				XmlElement rootEle = doc.CreateElement( "EVREMEX" );
				doc.AppendChild( rootEle );

				// レコード作成
				ExportData ed = new ExportData( op.path, op.table, op.files );
				Hashtable h;
				while( (h = ed.ReadData()) != null ) {
					XmlElement cardEle = doc.CreateElement( "CARD" );
					foreach( DictionaryEntry de in h ) {
						XmlElement childEle = doc.CreateElement( (string)de.Key );
						// A null value still yields an element, left empty.
						if( de.Value != null ) {
							childEle.InnerText = de.Value.ToString();
						}
						cardEle.AppendChild( childEle );
					}
					// For each inner list table, selects the rows whose refid equals this row's
					// id. Those rows are nested as CARD elements under an element named after the
					// table, and their id and refid columns are dropped.
					if( op.inlist ) {
						foreach( string iname in ed.InListList ) {
							XmlElement inEle = doc.CreateElement( iname );
							string cmd = string.Format( "SELECT * FROM {0} WHERE {1}={2};", iname, FirebirdTable.str_refid, h[FirebirdTable.str_id] );
							FbResult fres = null;
							try {
								fres = (FbResult)op.table.Database.ExecCommand( cmd );
								foreach( Hashtable ih in fres ) {
									XmlElement icEle = doc.CreateElement( "CARD" );
									foreach( DictionaryEntry ide in ih ) {
										string s = (string)ide.Key;
										if( s != FirebirdTable.str_id && s != FirebirdTable.str_refid ) {
											XmlElement iiEle = doc.CreateElement( s );
											if( ide.Value != null ) {
												iiEle.InnerText = ide.Value.ToString();
											}
											icEle.AppendChild( iiEle );
										}
									}
									inEle.AppendChild( icEle );
								}
							}
							catch( Exception ) {
								//  何かのエラーが起こった
							}
							finally {
								if( fres != null ) {
									fres.Close();
								}
							}
							cardEle.AppendChild( inEle );
						}
					}
					rootEle.AppendChild( cardEle );
				}

				// XmlDocumentの保存
				doc.Save( op.path );
			}
			catch( Exception ex ) {
				//  エラーを通知する
				System.Windows.Forms.MessageBox.Show( ex.Message );
			}
		}

		class CsvOption {
			public string path;
			public FirebirdTable table;
			public bool csv;
			public bool files;
		}

		/// <summary>
		/// Writes a header of alias names, then one line per row in FiledNames order. Every value
		/// is quoted and inner quotes are doubled, e.g. He said "hi" becomes "He said ""hi""".
		/// Lines end with a bare LF.
		/// </summary>
		private static void ExportAsCsvTsv( object o ) {
			CsvOption op = (CsvOption)o;
			char sep = op.csv ? ',' : '\t';
			FileStream fs = null;
			try {
				ExportData ed = new ExportData( op.path, op.table, op.files );
				fs = new FileStream( op.path, FileMode.Create, FileAccess.Write );
				StreamWriter sr = new StreamWriter( fs );
				Hashtable h;
				bool first = true;
				while( (h = ed.ReadData()) != null ) {
					if( first ) {
						// first doubles as the header separator flag and ends false, so the header
						// is written once. With no rows the file is created empty.
						foreach( string s in ed.AliasNames ) {
							if( !first ) {
								sr.Write( sep );
							}
							sr.Write( "\"" + s.Replace( "\"", "\"\"" ) + "\"" );
							first = false;
						}
						sr.Write( "\n" );
					}
					bool firstField = true;
					foreach( string s in ed.FiledNames ) {
						string str;
						// A missing key and a null value both write an empty quoted field.
						if( !h.ContainsKey( s ) ) {
							str = string.Empty;
						} else {
							object o1 = h[s];
							str = ( o1 == null ) ? string.Empty : o1.ToString();
						}
						if( !firstField ) {
							sr.Write( sep );
						}
						sr.Write( "\"" + str.Replace( "\"", "\"\"" ) + "\"" );
						firstField = false;
					}
					sr.Write( "\n" );
				}
				// The writer buffers its output, and closing the underlying FileStream alone would
				// not flush it.
				sr.Flush();
			}
			catch( Exception ex ) {
				//  エラーを通知する
				System.Windows.Forms.MessageBox.Show( ex.Message );
			}
			finally {
				if( fs != null ) {
					fs.Close();
				}
			}
		}
	}
}
