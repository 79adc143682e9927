/*
 * Three readers behind IImportData take an Excel sheet, a delimited text file or an XML file and
 * yield rows as dictionaries from field name to string. Each is used by calling Open, then
 * ReadFields until it returns null, then Close. Open sets FiledNames from the sheet's column
 * names, the first text record, or the child names of the first XML record.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using System.Xml;
using Microsoft.VisualBasic.FileIO;
using System.Data;

namespace EvreMex.ImportExport {
	/// <summary>
	/// Reads Sheet1 through OLE DB, using one forward-only reader that stays open between
	/// ReadFields calls.
	/// </summary>
	public class ExcelImport : IImportData {
		private OleDbConnection ocn;
		private OleDbCommand com;
		private OleDbDataReader reader;
		private string[] fieldnames;

		public string[] FiledNames {
			get { return fieldnames; }
		}

		public void Open( string path ) {
			string cnpara = "Excel ";
			// .xlsx gets Excel 12.0 in the extended properties, and any other extension gets Excel
			// 10.0.
			if( Path.GetExtension( path ).ToLower() == ".xlsx" ) {
				cnpara += "12.0";
			} else {
				cnpara += "10.0";
			}
			ocn = new OleDbConnection();
			ocn.ConnectionString = string.Format( "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties=\"{1}\"", path, cnpara );
			try {
				ocn.Open();
				com = new OleDbCommand( "SELECT * FROM [Sheet1$]", ocn );
				//コマンドを実行する
				//SELECT コマンドを使用する場合には、ExecuteReader メソッドを使用します。
				//ExecuteReader メソッドは、SELECT コマンドを実行して、結果セットを OleDbDataReader オブジェクトに返します。
				reader = com.ExecuteReader();
				// The provider takes the first row as the header, and its column names give the field names;
				// GetName returns each of them as text.
				int fields = reader.FieldCount;
				fieldnames = new string[fields];
				for( int i = 0; i < fields; i++ ) {
					fieldnames[i] = reader.GetName( i );
				}
			} catch( Exception ex ) {
				// On failure the reader and connection are closed and the error is rethrown as
				// IOException. An InvalidOperationException also gets a hint line from resources.
				string msg = ex.Message;
				if( ex is InvalidOperationException ) {
					msg = msg + Environment.NewLine + Properties.Resources.str_Get64bitOleDB;
				}
				if( reader != null ) {
					reader.Close();
				}
				ocn.Close();
				ocn = null;
				throw new IOException( msg );
			}
		}

		/// <summary>
		/// Database nulls become null; other values go through ToString, so numbers and dates
		/// arrive as culture-formatted text.
		/// </summary>
		public Dictionary<string, string> ReadFields() {
			if( !reader.Read() ) {
				return null;
			}
			Dictionary<string, string> dic = new Dictionary<string, string>();
			int fields = reader.FieldCount;
			for( int i = 0; i < fields; i++ ) {
				if( reader.IsDBNull( i ) ) {
					dic.Add( reader.GetName( i ), null );
				} else {
					dic.Add( reader.GetName( i ), reader.GetValue( i ).ToString() );
				}
			}
			return dic;
		}

		public void Close() {
			if( reader != null ) {
				reader.Close();
			}
			if( ocn != null ) {
				ocn.Close();
			}
		}
	}

	public class CSVImport : IImportData {
		private TextFieldParser parser;
		private string[] fieldnames;

		public string[] FiledNames {
			get { return fieldnames; }
		}

		/// <summary>
		/// Treats the file as UTF-16 if it starts with either byte-order mark or has a zero in its
		/// first two bytes; otherwise it reads UTF-8. A file shorter than two bytes leaves zeros
		/// and is read as UTF-16. The first record becomes the header.
		/// </summary>
		public void Open( string path ) {
			bool csv = ( Path.GetExtension( path ).ToLower() != ".tsv" );
			System.Text.Encoding encoding = System.Text.Encoding.UTF8;
			FileStream fs = new FileStream( path, FileMode.Open, FileAccess.Read );
			byte[] bom = new byte[2];
			fs.Read( bom, 0, 2 );
			fs.Close();
			if( ( bom[0] == 0xFE && bom[1] == 0xFF ) || ( bom[0] == 0xFF && bom[1] == 0xFE ) || bom[0] == 0 || bom[1] == 0 ) {
				encoding = System.Text.Encoding.Unicode;
			}
			parser = new TextFieldParser( path, encoding );
			parser.TextFieldType = FieldType.Delimited;
			parser.SetDelimiters( csv ? "," : "\t" );
			fieldnames = parser.ReadFields();
		}

		/// <summary>
		/// Pairs each header name with the value at the same index. A record needs at least as many
		/// fields as the header, and extra fields are ignored. A repeated header name makes Add
		/// throw.
		/// </summary>
		public Dictionary<string, string> ReadFields() {
			if( parser.EndOfData ) {
				return null;
			}
			Dictionary<string, string> dic = new Dictionary<string, string>();
			string[] s = parser.ReadFields();
			int n = fieldnames.Length;
			for( int i = 0; i < n; i++ ) {
				dic.Add( fieldnames[i], s[i] );
			}
			return dic;
		}

		public void Close() {
			if( parser != null ) {
				parser.Close();
			}
		}
	}

	/// <summary>
	/// Loads the whole file and treats each child of the root as one record. Field names come from
	/// the children of the first record, and a null XmlResolver stops external resources from being
	/// resolved.
	/// </summary>
	public class XmlImport : IImportData {
		private XmlDocument doc;
		private XmlNodeList nl;
		private int npos;
		private string[] fieldnames;

		public string[] FiledNames {
			get { return fieldnames; }
		}

		public void Open( string path ) {
			doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load( path );
			nl = doc.DocumentElement.ChildNodes;
			XmlNodeList xnl = nl[0].ChildNodes;
			fieldnames = new string[xnl.Count];
			for( int i = 0; i < xnl.Count; i++ ) {
				fieldnames[i] = xnl[i].Name;
			}
			npos = 0;
		}

		/// <summary>
		/// There is nothing to release, because the document is held fully in memory.
		/// </summary>
		public void Close() {
		}

		/// <summary>
		/// Each child becomes an entry holding its inner text, so an empty element gives an empty
		/// string, not null. Nested content, such as an exported inner list, gives the joined text
		/// of its descendants.
		/// </summary>
		public Dictionary<string, string> ReadFields() {
			Dictionary<string, string> dic = new Dictionary<string, string>();
			int n = nl.Count;
			if( npos >= n ) {
				return null;
			}
			XmlNodeList xnl = nl[npos].ChildNodes;
			for( int i = 0; i < xnl.Count; i++ ) {
				dic.Add( xnl[i].Name, xnl[i].InnerText );
			}
			++npos;
			return dic;
		}
	}
}
