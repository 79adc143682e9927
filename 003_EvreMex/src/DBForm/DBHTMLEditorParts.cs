/*
 * Binds a database field to an HTML editor control. The constructor reads the part's settings,
 * including style text and named images, from a tag-coded binary stream. CreateControl builds the
 * editor, hands it that data and answers its ReadFile requests through OnReadImage. Keys starting
 * with "local/" are read from files under the database's edit path. Other keys are looked up in a
 * side table named after the main table plus "$" and the part name, keyed by record id and PATH.
 * StoreSubEntry rewrites that side table for a record from the editor's Images and skips "local/"
 * keys, so file-based images are never copied into it.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

using EvreMex.Database;
using EvreMex.Tool;
using EvreMex.Plugin;

namespace EvreMex.DBForm
{
	public class DBHTMLEditorParts : DBPartsOnForm
	{
		public HTMLEditorControl HTMLEditor { get { return (HTMLEditorControl)control; } }

		private string csstext;
		private Dictionary<string, byte[]> cssimages;
		private string imagefolder = null;

		public static readonly string PATH = "PATH";
		public static readonly string BINARY = "BINARY";

		/// <summary>
		/// Reads tagged entries until a 0xff byte. SetBasicParam gets each tag first, so tag 0x00
		/// means the CSS block only when the base did not consume it. ReadUnknownData skips any
		/// other tag.
		/// </summary>
		public DBHTMLEditorParts(BinaryReader r)
		{
			for (; ; )
			{
				byte c = r.ReadByte();
				if (c != 0xff)
				{
					if (!SetBasicParam(c, r))
					{
						switch (c)
						{
							case 0x00:
								// The stored block length is read and discarded, and the fields
								// after it are parsed one by one.
								r.ReadUInt32();	// length
								ReadData(r, out csstext);	// 独自タグ用CSS定義
								cssimages = new Dictionary<string, byte[]>();
								// The image count is a 16-bit value, followed by that many name,
								// 32-bit length and byte records. A repeated name makes
								// Dictionary.Add throw.
								for (UInt16 i = 0, num = r.ReadUInt16(); i < num; i++)
								{
									string fname = r.ReadString();
									int l = (int)r.ReadUInt32();
									byte[] imgdata = r.ReadBytes(l);
									cssimages.Add(fname, imgdata);
								}
								break;
							default:
								ReadUnknownData(r);
								break;
						}
					}
				}
				else
					break;
			}
		}
		public override void CreateControl(Control parent)
		{
			HTMLEditorControl hc = new HTMLEditorControl();
			// The HTMLEditor property casts control, so control must be assigned before anything
			// uses that property.
			control = hc;

			hc.SetCSSData(csstext, cssimages);
			hc.ReadFile += new EvreMex.Component.CustomBrowser.ReadFileHandler(OnReadImage);
			hc.Table = subtable;

			base.CreateControl(parent);
		}
		private byte[] OnReadImage(string path)
		{
			// The record id for the side-table query comes from the hosting DataBaseForm. Without
			// that form, or without a side table, no image can be resolved and null is returned.
			DataBaseForm db_form = control.FindForm() as DataBaseForm;
			if (subtable == null || db_form == null)
				return null;
			byte[] ret = null;
			if (path.StartsWith("local/"))
			{
				// For example, "local/img/a.png" gives relpath "img/a.png", which is then resolved
				// against the database's EditPath.
				string relpath = path.Substring(6);
				if (!IsInsideRelativePath(relpath))
					return null;
				string pathstr = FileUtility.ToAbsolutePath(subtable.Database.EditPath, relpath);
				if (File.Exists(pathstr))
				{
					// Recognised image files are returned as raw bytes. Any other file is turned
					// into a picture by ExtractImage at 512x512 and re-encoded as PNG.
					if (GraphicUtility.IsImageFileExtension(pathstr))
						ret = File.ReadAllBytes(pathstr);
					else
					{
						Image img = GraphicUtility.ExtractImage(pathstr, new Size(512, 512));
						MemoryStream ms = new MemoryStream();
						img.Save(ms, ImageFormat.Png);
						ret = ms.ToArray();
						ms.Close();
					}
				}
			}
			else
			{
				// Single quotes in the path are doubled so it stays one SQL string literal; for
				// example, a'b is written as 'a''b'.
				string q = String.Format("SELECT {0} FROM {1} WHERE {2}={3} AND {4}='{5}';",
					BINARY, subtable.TableName,
					FirebirdTable.str_id, db_form.CurrentID, PATH, path.Replace("'", "''"));
				// The result is null when no row matches or when the value is not a byte array.
				ret = subtable.Database.ExecScalar(q) as byte[];
			}
			return ret;
		}
		/// <summary>
		/// Rejects empty paths, invalid path characters, rooted paths and any colon. After that,
		/// any segment made only of dots and spaces, other than a single ".", fails: "..", "..."
		/// and ". ." are rejected, while "a/./b" and "a//b" pass.
		/// </summary>
		private static bool IsInsideRelativePath(string relpath)
		{
			if (String.IsNullOrEmpty(relpath) || relpath.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
				return false;
			if (Path.IsPathRooted(relpath) || relpath.IndexOf(':') >= 0)
				return false;
			foreach (string seg in relpath.Split('/', '\\'))
				if (seg.Length > 0 && seg != "." && seg.Trim(' ', '.').Length == 0)
					return false;
			return true;
		}

		public override SQLTypeDefine SQLTypeDefine
		{
			get
			{
				SQLTypeDefine st = new SQLTypeDefine();
				st.name = name;
				// The HTML itself goes into a text BLOB, and its embedded images go into the side
				// table described by SubSQLTypeDefine.
				st.deftype = "BLOB SUB_TYPE 1";
				return st;
			}
		}
		public override SQLTypeDefine[] SubSQLTypeDefine
		{
			get
			{
				return new SQLTypeDefine[]
				{
					new SQLTypeDefine
					{
						name = PATH,
						deftype = "VARCHAR(100)"
					},
					new SQLTypeDefine
					{
						name = BINARY,
						deftype = "BLOB"
					}
				};
			}
		}
		public override void CreateSubTable(FirebirdTable table)
		{
			// The side table's name is the main table name, then "$", then the part name; for
			// example, table ITEM with part BODY gives ITEM$BODY.
			subtable = new FirebirdTable(table.Database, table.TableName + "$" + name);
			subtable.Create(SubSQLTypeDefine, false);
		}
		/// <summary>
		/// Deletes every row for the id before inserting the current images, so images removed in
		/// the editor also disappear from the table. Each row holds the id, the PATH key and the
		/// BINARY bytes.
		/// </summary>
		public override void StoreSubEntry(int id)
		{
			Dictionary<string, byte[]> images = HTMLEditor.Images;
			List<DictionaryEntry[]> subentry = new List<DictionaryEntry[]>();

			foreach (KeyValuePair<string, byte[]> kvp in images)
				if (!kvp.Key.StartsWith("local/"))
				{
					DictionaryEntry[] dest = new DictionaryEntry[3];
					dest[0] = new DictionaryEntry(FirebirdTable.str_id, id);
					dest[1] = new DictionaryEntry(PATH, kvp.Key);
					dest[2] = new DictionaryEntry(BINARY, kvp.Value);
					subentry.Add(dest);
				}

			subtable.Delete(id);
			subtable.Insert(subentry);
		}

		private void OverwriteHTMLString(string s)
		{
			// When called off the UI thread, it re-invokes itself on the editor's thread and then
			// takes the else branch there.
			if (HTMLEditor.InvokeRequired)
				HTMLEditor.Invoke((MethodInvoker)delegate { OverwriteHTMLString(s); });
			else
				HTMLEditor.OverwriteHTMLString(s);
		}
		public override object Value
		{
			get { return HTMLEditor.HtmlText; }
			set { OverwriteHTMLString(value.ToString()); }
		}

		public string CSSText { get { return csstext; } set { csstext = value; } }
		public Dictionary<string, byte[]> CSSImages { get { return cssimages; } set { cssimages = value; } }
		public string ImageFolder { get { return imagefolder; } set { imagefolder = value; } }

		/// <summary>
		/// Clears the previous record's images first. It then loads the entry stored under the
		/// upper-cased part name, which is cached in uname on first use. A missing entry or a
		/// non-string value shows an empty document.
		/// </summary>
		public override void InitalizeValue(Hashtable entries)
		{
			HTMLEditorControl ctrl = this.HTMLEditor;
			ctrl.ClearImages();
			if (uname == null)
				uname = name.ToUpper();
			String str = null;
			if (entries != null)
				str = entries[uname] as String;
			if (str == null)
				str = String.Empty;
			ctrl.HtmlText = str;
		}

		public override bool Modified { get { return HTMLEditor.Modified; } }

		protected override void CreateMenu()
		{
			// Reuses the editor's own context menu and tool strip instead of building new ones,
			// then lets the base finish setup.
			menu = HTMLEditor.ContextMenuStrip;
			base.CreateMenu();
		}
		protected override void CreateTool()
		{
			tool = HTMLEditor.ToolStrip;
			base.CreateTool();
		}
	}
}
