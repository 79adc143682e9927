/*
 * Serializes a list of form parts either as a tagged binary stream or as indented XML, with one
 * set of per-type writer methods serving both formats. The format is chosen by the writer fields:
 * WriteData and the group helpers check whether xw is non-null and fall back to bw otherwise.
 * Binary output starts with an ASCII id and a version, sorts parts by screen position, and writes
 * each part as a group: a code byte, a uint length that EndGroup patches afterwards, tagged
 * fields, and an end byte. XML output wraps the form part and a Parts element in one root element.
 * Tab parts recurse into WritePartsData for the parts on each page.
 */
using System;
using System.Collections.Generic;
using System.Text;
using EvreMex.DBForm;
using EvreMex.PartsState;
using System.IO;
using EvreMex.Tool;
using System.Drawing;
using System.Xml;

namespace EvreMex.FormEditor
{
	public class PartsListExport
	{
		private const byte	COMCODE		= 0x80;
		/// <summary>
		/// Ends every binary group and the whole stream. As a field code passed to WriteData, this
		/// value also means that no code byte is written.
		/// </summary>
		private const byte	ENDCODE		= 0xff;

		/// <summary>
		/// Base directory used to turn relative file paths (images, scripts, CSS) into absolute
		/// ones before their contents are embedded.
		/// </summary>
		private string			basepath;
		private	BinaryWriter	bw;
		private XmlWriter		xw;
		private bool			writeid;
		/// <summary>
		/// Orientation from the last SortParts call, reused so that tab-page children sort the same
		/// way as the top-level parts.
		/// </summary>
		private	bool			tab_vertical;

		public bool WriteID	{	get {	return writeid;	}	set {	writeid = value;	}	}

		/// <summary>
		/// Returns a sorted copy, so the caller's list keeps its order; it also records the
		/// orientation in tab_vertical.
		/// </summary>
		public List<PartsBase>	SortParts( List<PartsBase> list, bool vertical )
		{
			tab_vertical = vertical;
			PartsComparer pc = new PartsComparer(tab_vertical);
			List<PartsBase> retlist = new List<PartsBase>(list);
			retlist.Sort(pc);
			return	retlist;
		}

		private class	PartsComparer	: System.Collections.Generic.IComparer<PartsBase>
		{
			private bool vertical;

			/// <summary>
			/// Packs a position into one sortable number. In horizontal order (30,2) scores
			/// 2*10000+30=20030 and (5,3) scores 30005, so rows come first. In vertical order
			/// columns come first. The order holds while coordinates stay below 10000. A Form
			/// scores -1 so that it sorts ahead of parts at non-negative positions.
			/// </summary>
			public static	int CalcPosScore( bool vertical, PartsBase parts )
			{
				if( parts.Type == PartsType.Form )	return	-1;

				int	x = parts.partsrect.Left;
				int	y = parts.partsrect.Top;
				if( vertical )
				{
					return	y + x * 10000;
				}
				else
				{
					return	y * 10000 + x;
				}
			}

			public	PartsComparer( bool vertical )
			{
				this.vertical = vertical;
			}

			#region IComparer<PartsBase> メンバ

			/// <summary>
			/// Orders parts by the difference of their position scores.
			/// </summary>
			public int Compare(PartsBase x, PartsBase y)
			{
				return	CalcPosScore( vertical, x ) - CalcPosScore( vertical, y );
			}

			#endregion
		}
		
		/// <summary>
		/// Writes the header ("VVTPL" in ASCII, then ushort 0x100), then each part in sorted order,
		/// then ENDCODE. The BinaryWriter is not disposed here, so the stream stays open.
		/// </summary>
		public	void	ExportBinary( Stream	stream, string basepath, List<PartsBase> list, bool tab_vertical )
		{
			this.basepath = basepath;
			bw = new BinaryWriter(stream);
			byte[]	id = Encoding.ASCII.GetBytes("VVTPL");
			bw.Write(id, 0, id.Length);
			bw.Write((ushort)0x100);	//version

			List<PartsBase>	parts_list = SortParts(list, tab_vertical);

			foreach( PartsBase p in parts_list )
			{
				WritePartsData(p);
			}
			bw.Write(ENDCODE);
		}
		private	XmlWriterSettings XMLSetting
		{
			get
			{
				// Builds fresh settings on each call: tab indentation and fragment conformance.
				return	new XmlWriterSettings()
				{
					ConformanceLevel = ConformanceLevel.Fragment,
					Indent = true,
					IndentChars = "\t"
				};
			}
		}
		public	string	ExportXml( List<PartsBase> list )
		{
			StringBuilder	sb = new StringBuilder();
			xw = XmlWriter.Create(sb, XMLSetting);
			SerializeXml(list, xw);
			xw.Close();

			return	sb.ToString();
		}
		public	void	ExportXml( Stream stream, List<PartsBase> list )
		{
			xw = XmlWriter.Create(stream, XMLSetting);
			SerializeXml(list, xw);
			xw.Close();
		}
		/// <summary>
		/// Only list[0] is treated as the form, and an empty list throws on that index. Unlike the
		/// binary path, the parts are written in list order without sorting.
		/// </summary>
		private	void	SerializeXml( List<PartsBase> list, XmlWriter xw )
		{
			xw.WriteProcessingInstruction("xml", "version=\"1.0\"");
			xw.WriteStartElement("EvreMexTemplete");

			// write form
			if( list[0].Type == PartsType.Form )
			{
				xw.WriteStartElement(list[0].Name);
				WritePartsData(list[0]);
				xw.WriteEndElement();
			}

			// write parts
			xw.WriteStartElement("Parts");
			foreach( PartsBase pb in list )
			{
				if( pb.Type != PartsType.Form )
				{
					xw.WriteStartElement("Part");
					WritePartsData(pb);
					xw.WriteEndElement();
				}
			}
			xw.WriteEndElement();
		}
		/// <summary>
		/// In binary mode this writes the code and a zero uint placeholder, then returns the
		/// position just past the placeholder so EndGroup can patch it. In XML mode it opens an
		/// element and returns 0.
		/// </summary>
		private	long	BeginGroup( byte code, string name )
		{
			long	s_group = 0;
			if( xw != null )
			{
				xw.WriteStartElement(name);
			}
			else
			{
				bw.Write(code);
				bw.Write((uint)0);
				s_group	= bw.BaseStream.Position;
			}
			return	s_group;
		}
		private	void	EndGroup( long s_group )
		{
			if( xw != null )
			{
				xw.WriteEndElement();
			}
			else
			{
				bw.Write(ENDCODE);
				Stream	stream = bw.BaseStream;
				long	e_group = stream.Position;
				// Seeks back over the 4-byte placeholder and stores the group size, counted from
				// just after the placeholder up to and including ENDCODE. For example, a start of
				// 20 and a position of 35 after ENDCODE give 15. The stream must be seekable.
				stream.Position = s_group -4;
				bw.Write((uint)(e_group - s_group));
				stream.Position = e_group;
			}
		}

		/// <summary>
		/// In binary mode the part's type value becomes the group code. Fields shared by on-form
		/// parts use codes 0x80–0x84, and type-specific fields restart at 0x00 inside the same
		/// group. In XML mode the caller opens and closes the enclosing element.
		/// </summary>
		private void WritePartsData(PartsBase p)
		{
			long	s_parts	= 0;
			if( xw != null )
			{
				if( p.Type != PartsType.Form )	WriteData("Type", p.Type);
				if( writeid )
				{
					WriteData("ID", p.UniqueID);
					// The parent ID and the tab page index are written only for parts that sit
					// inside a parent.
					if( p.ParentID != Guid.Empty )
					{
						WriteData("ParentID", p.ParentID);
						WriteData("TabPage", p.TabIndex);
					}
				}
			}
			else
			{
				s_parts	= BeginGroup((byte)p.Type, null);
			}
			if( p is PartsOnForm )
			{
				PartsOnForm	tmp = (PartsOnForm)p;
				WriteData( 0x80, "Rect", p.partsrect );
				WriteData( 0x81, "Name", tmp.Name );
				WriteData( 0x82, "Alias", tmp.Alias );
				WriteData( 0x83, "Anchor", tmp.Anchor );
				// フォント書き込み
				long s_font	= BeginGroup(0x84, "Font");
				WriteData( 0x00, "Name", tmp.PartsFont.FontName );
				WriteData( 0x01, "Size", tmp.PartsFont.FontSize );
				EndGroup(s_font);
			}
			// Part types without a case here get only the shared fields.
			switch( p.Type )
			{
			case PartsType.Form:
				WriteFormData((FormParts)p);
				break;
			case PartsType.Label:
				WriteLabelData((LabelParts)p);
				break;
			case PartsType.Calendar:
				WriteCalenderData((CalendarParts)p);
				break;
			case PartsType.CheckBox:
				WriteCheckBoxData((CheckBoxParts)p);
				break;
			case PartsType.RadioList:
				WriteRadioListData((RadioListParts)p);
				break;
			case PartsType.Button:
				WriteButtonData((ButtonParts)p);
				break;
			case PartsType.SimpleText:
				WriteSimpleTextData((SimpleTextParts)p);
				break;
			case PartsType.MaskedText:
				WriteMaskedTextData((MaskedTextParts)p);
				break;
			case PartsType.CodeEditor:
				WriteCodeEditorData((CodeEditorParts)p);
				break;
			case PartsType.HTMLEditor:
				WriteHtmlEditorData((HTMLEditorParts)p);
				break;
			case PartsType.FileViewer:
				WriteFileViewerData((FileViewerParts)p);
				break;
			case PartsType.WebBrowser:
				WriteWebBrowserData((WebBrowserParts)p);
				break;
			case PartsType.ComboBox:
				WriteComboBoxData((ComboBoxParts)p);
				break;
			case PartsType.Tab:
				WriteTabData((TabParts)p);
				break;
			case PartsType.InternalList:
				WriteInternalListData((InternalListParts)p);
				break;
			case PartsType.Calculation:
				WriteCalculationData((CalculationParts)p);
				break;
			}
			if( xw == null )
			{
				EndGroup(s_parts);
			}
		}
		/// <summary>
		/// In binary mode a string value is taken as a file path and the file's contents are
		/// embedded: as text when istext is set, as raw bytes otherwise. A missing file writes
		/// nothing, not even the code. In other cases the value itself is written.
		/// </summary>
		private void WriteData(byte code, string name, object value, bool isfile, bool istext)
		{
			if( isfile && bw != null && value is string )
			{
				string	filename = (string)value;
				filename = FileUtility.ToAbsolutePath(basepath, filename);
				if( File.Exists(filename) )
				{
					if( istext )
					{
						WriteData(code, name, File.ReadAllText(filename));
					}
					else
					{
						byte[]	data = File.ReadAllBytes(filename);
						WriteData(code, name, data);
					}
				}
			}
			else
			{
				WriteData(code, name, value);
			}
		}
		/// <summary>
		/// XML-only writer that is a no-op in binary mode. Values that format to an empty string
		/// produce no element.
		/// </summary>
		private	void	WriteData(string name, object value)
		{
			if( xw == null )	return;

			string	buf;
			if( value is Rectangle )
			{
				Rectangle	tmp = (Rectangle)value;
				// Written as, for example, "10, 20, 100, 50" for Left, Top, Width and Height.
				buf = String.Format("{0}, {1}, {2}, {3}", tmp.Left, tmp.Top, tmp.Width, tmp.Height);
			}
			else if( value is Size )
			{
				Size	tmp = (Size)value;
				buf = String.Format("{0}, {1}", tmp.Width, tmp.Height);
			}
			else if( value is Color )
			{
				buf = ColorTranslator.ToHtml((Color)value);
			}
			else if( value is string[] )
			{
				// A string array becomes one element holding a Value child for each entry.
				xw.WriteStartElement(name);
				foreach( string v in (string[])value )
				{
					xw.WriteElementString("Value", v);
				}
				xw.WriteEndElement();
				return;
			}
			else
			{
				buf = value.ToString();
			}
			if( buf.Length > 0 )
				xw.WriteElementString(name, buf);
		}
		/// <summary>
		/// Binary layout per field: a code byte, then a 4-byte length, then the payload. A null
		/// value writes nothing at all, so a reader must treat absent codes as unset.
		/// </summary>
		private void WriteData(byte code, string name, object value)
		{
			if( value == null )	return;

			// XMLバージョン
			if( xw != null )
			{
				WriteData(name, value);
				return;
			}

			// バイナリバージョン
			if( code != 0xff )	bw.Write(code);
			if( value is string )
			{
				// 文字列
				byte[]	data = Encoding.UTF8.GetBytes((string)value);
				bw.Write(data.Length);
				bw.Write(data);
			}
			else if( value is bool )
			{
				// 1バイト
				bw.Write((uint)1);
				bw.Write((bool)value);
			}
			else if( value is byte )
			{
				// 1バイト
				bw.Write((uint)1);
				bw.Write((byte)value);
			}
			else if( value is short )
			{
				// 2バイト
				bw.Write((uint)2);
				bw.Write((short)value);
			}
			else if( value is float )
			{
				// 4バイト
				bw.Write((uint)4);
				bw.Write((float)value);
			}
			else if( value is Rectangle )
			{
				// 8バイト
				bw.Write((uint)8);
				Rectangle	data = (Rectangle)value;
				// Each coordinate is narrowed to ushort, giving a fixed 8-byte payload.
				bw.Write((ushort)data.Left);
				bw.Write((ushort)data.Top);
				bw.Write((ushort)data.Width);
				bw.Write((ushort)data.Height);
			}
			else if( value is Size )
			{
				// 4バイト
				bw.Write((uint)4);
				Size	data = (Size)value;
				bw.Write((ushort)data.Width);
				bw.Write((ushort)data.Height);
			}
			else if( value is byte[] )
			{
				// バイナリデータ
				byte[]	data = (byte[])value;
				bw.Write((uint)data.Length);
				bw.Write(data, 0, data.Length);
			}
			else if( value is string[] )
			{
				// 文字列配列
				string[]	data = (string[])value;
				// The entries are built in a separate buffer so that its total size can precede
				// them. The count is stored in one byte, and each string uses BinaryWriter's
				// length-prefixed form.
				MemoryStream	ms = new MemoryStream();
				BinaryWriter	wms = new BinaryWriter(ms);
				wms.Write((byte)data.Length);
				for( int i = 0; i < data.Length; i++ )
				{
					wms.Write(data[i]);
				}
				bw.Write((uint)ms.Length);
				bw.Write(ms.ToArray());
				ms.Close();
			}
			else if( value is Color )
			{
				byte[]	data = Encoding.UTF8.GetBytes(ColorTranslator.ToHtml((Color)value));
				bw.Write(data.Length);
				bw.Write(data);
			}
			else if( value.GetType().IsEnum )
			{
				// enum は byte で登録する
				int	v = (int)value;
				bw.Write((uint)1);
				bw.Write((byte)v);
			}
			else
			{
				// Any value type not handled above stops the export.
				throw	new InvalidCastException();
			}
		}
		/// <summary>
		/// Embeds a file's raw bytes after the code with an int length, and writes nothing if the
		/// file is missing.
		/// </summary>
		protected void WriteDataAsFile( byte code, string path )
		{
			path = FileUtility.ToAbsolutePath(basepath, path);
			if( !File.Exists(path) )	return;

			bw.Write(code);
			byte[]	data = File.ReadAllBytes(path);
			bw.Write(data.Length);
			bw.Write(data, 0, data.Length);
		}
		private void WriteFormData(FormParts p)
		{
			WriteData( 0x00, "Size", p.partsrect.Size );
			WriteData( 0x01, "Resizable", p.ChangeSize );
			// This call uses the XML-only overload, so binary output has no TabOrderVert field.
			WriteData( "TabOrderVert", p.TabVertical );
			WriteData( 0x02, "Background", p.BackgroundImage );
			// Attribute書き込み
			long s_attr	= BeginGroup(0x03, "Attribute");
			WriteData( 0x00, "Title", p.TitleAttr );
			WriteData( 0x01, "Category", p.CategoryAttr );
			WriteData( 0x02, "Main", p.MainAttr );
			WriteData( 0x03, "Picture", p.PictureAttr );
			WriteData( 0x04, "Date1", p.Date1Attr );
			WriteData( 0x05, "Date2", p.Date2Attr );
			EndGroup(s_attr);

			string		scr = p.Script;
			// In binary mode the script file's text is embedded, and a missing file becomes an
			// empty string. XML keeps the path as written.
			if( bw != null )
			{
				scr = FileUtility.ToAbsolutePath(basepath, scr);
				if( File.Exists(scr) )
				{
					scr = File.ReadAllText(scr);
				}
				else
				{
					scr = string.Empty;
				}
			}
			// An empty script still writes the code with a zero length in binary, but XML omits
			// the element.
			WriteData( 0x04, "Script", scr );
		}
		private void WriteLabelData(LabelParts p)
		{
			WriteData( 0x00, "Text", p.Text );
			WriteData( 0x01, "Position", p.TextAlign );
			// Because isfile is set, binary output embeds the image file's bytes instead of its
			// path.
			WriteData( 0x02, "Image", p.ImageLocale, true, false );
			WriteData( 0x03, "Relation", p.Relation );
			WriteData( 0x04, "Color", p.FontColor );
		}
		private void WriteCalenderData(CalendarParts p)
		{
			WriteData( 0x00, "Format", p.Format );
		}
		private void WriteCheckBoxData(CheckBoxParts p)
		{
			WriteData( 0x00, "Text", p.Text );
			WriteData( 0x01, "Left", p.LeftCheck );
		}
		private void WriteRadioListData(RadioListParts p)
		{
			WriteData( 0x00, "List", p.ListData );
			WriteData( 0x01, "Vertical", p.VerticalOrder );
			WriteData( 0x02, "AsInteger", p.AsInteger );
		}
		private void WriteButtonData(ButtonParts p)
		{
			WriteData( 0x00, "Text", p.Text );
			WriteData( 0x01, "Image", p.Image, true, false );
			WriteData( 0x02, "Relation", p.Relation );
		}
		private void WriteSimpleTextData(SimpleTextParts p)
		{
			WriteData( 0x00, "MaxLen", p.MaxLength );
			WriteData( 0x01, "Align", p.Align );
			WriteData( 0x03, "Default", p.DefaultText );
			WriteData( 0x04, "NoIME", p.DisableIME );
			WriteData( 0x05, "DataType", p.InputType );
			WriteData( 0x06, "NoWrite", p.NoWrite );
		}
		private void WriteMaskedTextData(MaskedTextParts p)
		{
			WriteData( 0x00, "Align", p.Align );
			WriteData( 0x01, "Default", p.DefaultText );
			WriteData( 0x02, "NoIME", p.DisableIME );
			WriteData( 0x03, "Mask", p.Mask );
		}
		private void WriteCodeEditorData(CodeEditorParts p)
		{
			WriteData( 0x00, "ColorDef", p.ColorDefine );
			WriteData( 0x01, "Whitespace", p.WhiteSpace );
			WriteData( 0x02, "URL", p.HighlightURL );
			WriteData( 0x03, "LineNum", p.LineNumber );
			WriteData( 0x04, "HighlightLine", p.HighlightLine );
			WriteData( 0x05, "Separator", p.LineSeparator );
			WriteData( 0x06, "WordWrap", p.WordWrap );
			WriteData( 0x07, "HorzRuler", p.ShowHorzRuler );
		}
		/// <summary>
		/// XML stores only the CSS path. Binary output, only when the file exists, writes group
		/// 0x00 holding the CSS text and then every distinct url() target that exists on disk.
		/// </summary>
		private void WriteHtmlEditorData(HTMLEditorParts p)
		{
			if( xw != null )
			{
				WriteData("CSS", p.CSSFile);
			}
			else
			{
				string		css = null;
				{
					string		path;
					path = FileUtility.ToAbsolutePath(basepath, p.CSSFile);
					if( File.Exists(path) )
					{
						long	s_css = this.BeginGroup(0x00, null);
						css = File.ReadAllText(path);
						byte[]	data = Encoding.UTF8.GetBytes(css);
						bw.Write(data.Length);
						bw.Write(data);
						Dictionary<string, string>
								list = new Dictionary<string, string>();
						System.Text.RegularExpressions.Regex
								r = new System.Text.RegularExpressions.Regex("url\\([\\\'\\\"\\s]*(?<locate>.+?)[\\\'\\\"\\s]*\\)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
						foreach( System.Text.RegularExpressions.Match m in r.Matches(css) )
						{
							string		relPath = m.Groups["locate"].Value;
							string		absPath = FileUtility.ToAbsolutePath(basepath, relPath);
							// Targets are keyed by their relative text, so a file referenced twice
							// is embedded once.
							if( ( File.Exists(absPath) ) && !(list.ContainsKey(relPath)) )
							{
								list[relPath] = absPath;
							}
						}
						// A ushort count precedes the entries. Each entry is a length-prefixed
						// path string, then a uint size, then the raw bytes.
						bw.Write((ushort)list.Count);
						if( list.Count > 0 )
						{
							foreach( KeyValuePair<string, string> kvp in list )
							{
								bw.Write(kvp.Key);
								data = File.ReadAllBytes(kvp.Value);
								bw.Write((uint)data.Length);
								bw.Write(data, 0, data.Length);
							}
						}
						EndGroup(s_css);
					}
				}
			}
		}
		private void WriteFileViewerData(FileViewerParts p)
		{
			WriteData( 0x00, "Embed", p.Embed );
			WriteData( 0x01, "Absolute", p.AbsolutePath );
		}
		private void WriteWebBrowserData(WebBrowserParts p)
		{
			WriteData( 0x00, "AddressBar", p.AddressBar );
		}
		private void WriteComboBoxData(ComboBoxParts p)
		{
		}
		private void WriteInternalListData(InternalListParts p)
		{
		}
		private void WriteCalculationData(CalculationParts p)
		{
			// Spaces are removed and the text is upper-cased, so "a + b" is written as "A+B".
			WriteData( 0x00, "Formula", p.Formula.Replace(" ", "").ToUpper() );
			WriteData( 0x01, "StoreDB", p.StoreDB );
			WriteData( 0x02, "CulcType", p.CalcType );
		}
		/// <summary>
		/// Writes the tab alignment, then group 0x01 with one block per page. In binary each block
		/// is the page name under code 0xfe, a ushort child count, then each child as a full part
		/// group. In XML each block is an element named after the page, holding Parts elements.
		/// </summary>
		private void WriteTabData(TabParts p)
		{
			WriteData( 0x00, "Align", p.TabAlign );

			long s_tab = BeginGroup(0x01, "TabPages");
			string[]						tabname = p.TabPageNames;
			List<PartsBase>[]	tabpages = p.Children;
			for( int i = 0; i < tabname.Length; i++ )
			{
				string	tabelm;
				if( xw != null )
				{
					// The encoding turns page names containing spaces or other characters not
					// allowed in names into valid element names.
					tabelm = XmlConvert.EncodeLocalName(tabname[i]);
					xw.WriteStartElement(tabelm);
				}
				else
				{
					WriteData(0xfe, null, tabname[i]);
				}
				// Children are sorted with the orientation recorded by the last SortParts call.
				List<PartsBase>	children_parts = SortParts(tabpages[i], tab_vertical);
				if( bw != null )
				{
					bw.Write((ushort)children_parts.Count);
				}
				foreach( PartsOnForm pd in children_parts )
				{
					if( xw != null )
					{
						xw.WriteStartElement("Parts");
					}
					WritePartsData(pd);
					if( xw != null )
					{
						xw.WriteEndElement();
					}
				}
				if( xw != null )
				{
					xw.WriteEndElement();
				}
			}
			EndGroup(s_tab);
		}
	}
}
