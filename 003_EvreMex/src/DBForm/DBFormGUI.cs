/// <summary>
/// DBFormGUI.cs
/// </summary>
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using EvreMex.Database;
using EvreMex.Plugin;
using EvreMex.Component;
using EvreMex.Tool;

namespace EvreMex.DBForm
{
	#region ToolStripLabelID
	/// <summary>
	/// 拡張ToolStripLabel
	/// </summary>
	public class ToolStripLabelID : ToolStripLabel
	{
		/// <summary>
		/// AutoSize is off and the size is fixed at 60x22, so the framed box keeps its width
		/// whatever the text is.
		/// </summary>
		public ToolStripLabelID()
		{
			AutoSize = false;
			this.Size = new System.Drawing.Size( 60, 22 );
			TextAlign = ContentAlignment.MiddleCenter;
		}

		/// <summary>
		/// 独自の枠を描画します。
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Pen pen = new Pen(SystemColors.WindowFrame);
			Brush brush = new SolidBrush(SystemColors.Window);
			Rectangle rect = new Rectangle( 0,0,Width,Height );
			// Width and Height shrink by one because DrawRectangle strokes the right and bottom
			// edges at x+width and y+height, which would fall outside the item.
			rect.Width -= 1;
			rect.Height -= 1;
			e.Graphics.FillRectangle( brush, rect );
			e.Graphics.DrawRectangle(pen, rect);
			pen.Dispose();
			brush.Dispose();

			// The base draws the text after the fill, so the text appears on top of the box.
			base.OnPaint(e);
		}
	}
	#endregion

	#region DBParts
	/// <summary>
	/// カード型フォーム部品の基本情報
	/// </summary>
	public class DBParts
	{
		/// <summary>部品の名前</summary>
		protected string name = string.Empty;
		/// <summary>部品名の属性バイナリ定義を変更不可にします。一度でもtrueになると変更不可</summary>
		protected bool propertylock;
		/// <summary>部品名の大文字表記</summary>
		protected string uname;
		/// <summary>部品に関連付けられたWindwosコンポーネント</summary>
		protected Control control;

		#region バイナリ定義を解釈するメソッド

		/// <summary>
		/// Skips a record whose tag the caller does not handle: it reads the 32-bit length and
		/// seeks past that many bytes.
		/// </summary>
		protected void ReadUnknownData(BinaryReader r)
		{
			uint size = r.ReadUInt32();
			r.BaseStream.Seek(size, SeekOrigin.Current);
		}

		/// <summary>
		/// Every ReadData overload starts with a 32-bit length. The string reader uses it as the
		/// UTF-8 byte count, while the fixed-size readers discard it and read their own width.
		/// </summary>
		protected void ReadData(BinaryReader r, out string value)
		{
			int size = (int)r.ReadUInt32();
			value = Encoding.UTF8.GetString(r.ReadBytes(size));
		}

		protected void ReadData(BinaryReader r, out Color value)
		{
			string s;
			ReadData(r, out s);
			// The colour is stored as text and parsed with ColorTranslator.FromHtml; for example,
			// "#FF0000" gives red.
			value = ColorTranslator.FromHtml(s);
		}

		protected void ReadData(BinaryReader r, out bool value)
		{
			r.ReadUInt32();
			value = r.ReadBoolean();
		}

		protected void ReadData(BinaryReader r, out byte value)
		{
			r.ReadUInt32();
			value = r.ReadByte();
		}

		protected void ReadData(BinaryReader r, out short value)
		{
			r.ReadUInt32();
			value = r.ReadInt16();
		}

		protected void ReadData(BinaryReader r, out int value)
		{
			r.ReadUInt32();
			value = r.ReadInt32();
		}

		protected void ReadData(BinaryReader r, out float value)
		{
			r.ReadUInt32();
			value = r.ReadSingle();
		}

		protected void ReadData(BinaryReader r, out Rectangle value)
		{
			r.ReadUInt32();
			value = new Rectangle();
			// Each coordinate is stored as an unsigned 16-bit value, so positions and sizes range
			// from 0 to 65535 and are never negative.
			value.X = r.ReadUInt16();
			value.Y = r.ReadUInt16();
			value.Width = r.ReadUInt16();
			value.Height = r.ReadUInt16();
		}

		protected void ReadData(BinaryReader r, out Size value)
		{
			r.ReadUInt32();
			value = new Size();
			value.Width = r.ReadUInt16();
			value.Height = r.ReadUInt16();
		}

		protected void ReadData(BinaryReader r, out byte[] value)
		{
			// 型が有っていないことが無いように組んであります
			uint count = r.ReadUInt32();
			// A zero length gives null rather than an empty array; DBFormParts checks for that
			// null.
			if (count == 0) { value = null; return; }
			value = r.ReadBytes((int)count);
		}

		protected void ReadData(BinaryReader r, out string[] value)
		{
			// The length is discarded. A one-byte count (at most 255 entries) follows, then
			// strings in BinaryReader's own length-prefixed format, not the UTF-8 form used by the
			// string overload.
			r.ReadUInt32(); byte count = r.ReadByte();
			value = new string[count];
			for (int i = 0; i < count; i++)
				value[i] = r.ReadString();
		}

		#endregion

		/// <summary>部品の名前</summary>
		public virtual string Name
		{
			get { return name; }
			set
			{
				// Once CreateControl sets propertylock, renames are silently ignored.
				if (!propertylock)
				{
					name = value;
					// uname holds the upper-case name, which is the key used to look up entry
					// values.
					uname = name.ToUpper();
				}
			}
		}

		/// <summary>部品の名前(大文字)</summary>
		public virtual string UName
		{
			get
			{
				// Filled lazily because SetBasicParam writes the name field directly, without
				// going through this setter.
				if (uname == null) uname = name.ToUpper();
				return uname;
			}
		}

		/// <summary>部品に関連付けられたWindwosコンストラ</summary>
		public Control Control
		{
			get { return control; }
		}
	}

	/// <summary>
	/// カード型フォームで実際に動作するフォーム部品
	/// </summary>
	public class DBPartsOnForm : DBParts
	{
		#region フィールド
		/// <summary>部品の表示領域</summary>
		protected Rectangle bounds = Rectangle.Empty;
		/// <summary>親フォームへの配置アンカー</summary>
		protected AnchorStyles anchor = AnchorStyles.Top | AnchorStyles.Left;
		/// <summary>フォント</summary>
		protected string fontname = DefinedFontName.GenericSansSerif;
		/// <summary>フォント サイズ</summary>
		protected float fontsize = 9f;
		/// <summary>部品のエイリアス</summary>
		protected string alias = string.Empty;

		/// <summary>コントロールのエリアを参照できる、または設定します</summary>
		public Rectangle Bounds
		{
			get { return bounds; }
			set
			{
				bounds = value;
				if (control != null)
				{
					control.Bounds = bounds;
					// A control that keeps its own height, such as a single-line box, is centred
					// in the requested area. For example, bounds.Top 10 and Height 30 with a
					// control height of 20 gives Top 15.
					if (control.Height != bounds.Height) // 異なった場合上下方向の中央に置く
						control.Top = bounds.Top + ((bounds.Height - control.Height) / 2);
				}
			}
		}

		#endregion

		#region データベース アクセス

		/// <summary>フォーム定義用のテーブルへ書き込む定義</summary>
		public virtual SQLTypeDefine SQLTypeDefine
		{
			get { return new SQLTypeDefine(); }
		}

		/// <summary>フォーム定義用のサブ テーブルへ書き込む定義</summary>
		public virtual SQLTypeDefine[] SubSQLTypeDefine
		{
			get { return null; }
		}

		/// <summary>フォーム定義用のサブ テーブル</summary>
		public virtual FirebirdTable SubTable
		{
			get { return subtable; }
		}
		/// <summary>サブ テーブル</summary>
		protected FirebirdTable subtable;

		/// <summary>サブ テーブルを作成します</summary>
		public virtual void CreateSubTable(FirebirdTable table)
		{ }

		/// <summary>サブ テーブルにエントリ データを追加します</summary>
		public virtual void StoreSubEntry(int id)
		{ }
		#endregion

		#region 表示名と代表値
		/// <summary>部品が表す値</summary>
		public virtual object Value
		{
			get { return null; }
			set { }
		}

		/// <summary>部品の値が変更されたか</summary>
		public virtual bool Modified
		{
			get { return false; }
		}

		/// <summary>部品を書き込み禁止状態にする</summary>
		public virtual bool ReadOnly
		{
			get { return false; }
		}

		public virtual void InitalizeValue(Hashtable entries)
		{
			// uname may still be null when the name came from the binary definition, which writes
			// the field directly.
			if (uname == null) uname = name.ToUpper(); // バグ対策
			if (entries == null)
			{
				Value = null;
				return;
			}
			// The value is looked up by the upper-case name; a missing key gives null through
			// Hashtable's indexer.
			Value = entries[uname];
		}

		#endregion

		#region Windowsコントロールで実装されるプロパティ

		/// <summary>テキスト前景の通色</summary>
		protected Color defaultFGColor;
		/// <summary>テキスト背景の通色</summary>
		protected Color defaultBGColor;

		/// <summary>テキスト前景の通色</summary>
		public Color DefaultFGColor { get { return defaultFGColor; } }

		/// <summary>テキスト背景の通色</summary>
		public Color DefaultBGColor { get { return defaultBGColor; } }

		/// <summary>部品のフォント名</summary>
		public string FontName
		{
			get { return fontname; }
			set
			{
				fontname = value;
				if (control != null)
				{
					Font f = control.Font;
					// Keeps the current size and changes only the family; the name is used as
					// given, without ConvertFontName.
					control.Font = new Font(fontname, f.Size);
				}
			}
		}

		/// <summary>部品のフォント サイズ</summary>
		public float FontSize
		{
			get { return fontsize; }
			set
			{
				fontsize = value;
				if (control != null)
				{
					Font f = control.Font;
					control.Font = new Font(f.Name, fontsize);
				}
			}
		}

		/// <summary>部品のAlias属性</summary>
		public string Alias
		{
			get { return alias; }
			set
			{
				if (!propertylock) alias = value;
			}
		}

		/// <summary>文字列形式を返します</summary>
		public override string ToString()
		{
			return string.Format("{0} ({1})",alias, name);
		}

		#endregion

		/// <summary>
		/// 部品にバイナリ定義を適用させます
		/// </summary>
		/// <param name="code">この定義のコード値</param>
		/// <param name="r">バイナリ バッファ</param>
		/// <returns>定義に属する場合true</returns>
		public bool SetBasicParam(byte code, BinaryReader r)
		{
			// Codes 128 to 254 are the shared properties every part understands. Lower codes
			// return false and are left to the part's own parser.
			if (code >= 128 && code != 255)
			{
				switch (code)
				{
					case 128:
						ReadData(r, out bounds);
						break;
					case 129: ReadData(r, out name); break;
					case 130:
						ReadData(r, out alias);
						// Only leading and trailing spaces are removed.
						alias = alias.Trim(new char[]{' '});
						break;
					case 131:
						byte b;
						ReadData(r, out b);
						// The stored byte is used directly as AnchorStyles flags.
						anchor = (AnchorStyles)b;
						break;
					case 132:
						byte inBits;
						// The font record is a nested tag list. Its length is skipped, then tag 0
						// gives the name and tag 1 the size, and unknown tags are skipped until
						// 255.
						r.ReadUInt32(); // 長さ
						while (true)
						{
							inBits = r.ReadByte();
							if (inBits == 255) break;
							switch (inBits)
							{
								case 0: ReadData(r, out fontname); break;
								case 1: ReadData(r, out fontsize); break;
								default: ReadUnknownData(r); break;
							}
						}
						break;
					// Unknown shared codes are skipped but still return true, so the subclass does
					// not try to parse them.
					default: ReadUnknownData(r); break;
				}
				return true;
			}
			return false;
		}
		/// <summary>コントロールを生成し親に登録します</summary>
		public virtual void CreateControl(Control parent)
		{
			// The subclass must assign control before calling this method.
			control.Bounds = bounds;
			control.Anchor = anchor;
			// Placeholder names such as "[System]" are turned into real families here.
			control.Font = new Font(DefinedFontName.ConvertFontName(fontname), fontsize);
			// Tag points back to this part, so code that only holds the control can reach it.
			control.Tag = this;
			control.Enter += new EventHandler(control_Enter);
			// The default colours are taken from the control as created, before anything changes
			// them.
			defaultBGColor = control.BackColor;
			defaultFGColor = control.ForeColor;
			parent.Controls.Add(control);
			// Subclasses fill menu and tool in their overrides of these hooks, and then the base
			// wires them to the control.
			CreateMenu();
			CreateTool();
			CreateDefaultShortcut();
			// From here on, the Name and Alias setters ignore changes.
			propertylock = true; // エディタに認識させる必要は無し
		}

		/// <summary>ツールボタン セットを取得します</summary>
		public ToolStrip ControlTool { get { return tool; } }

		/// <summary>ショートカット メニュー</summary>
		protected ContextMenuStrip menu;
		/// <summary>ツールボタン</summary>
		protected ToolStrip tool;

		/// <summary>ショートカット メニューを作成します</summary>
		protected virtual void CreateMenu()
		{
			if (menu == null) return;
			// The menu follows the control's enabled state.
			control.EnabledChanged += new EventHandler((param0,param1) =>
			{
				menu.Enabled = control.Enabled;
			});
			control.ContextMenuStrip = menu;
		}

		/// <summary>ツールボタンを作成します</summary>
		protected virtual void CreateTool()
		{
			if (tool == null) return;
			control.EnabledChanged += new EventHandler((param0, param1) =>
			{
				tool.Enabled = control.Enabled;
			});
		}

		protected virtual void CreateDefaultShortcut()
		{}

		/// <summary>コントロールのExitが発生した際、明示的に呼び出してください</summary>
		public void ActiveToolbar()
		{
			// Runs the focus handler again with null arguments, which the handler does not read,
			// to put this part's toolbar and menu back in place.
			control_Enter(null, null);
		}

		/// <summary>コントロールがフォーカスを取得したとき、すぐにツールバーを有効にします</summary>
		private void control_Enter(object sender, EventArgs e)
		{
			// 利用するコンポーネントはツールバーを作って良い
			FormUtility.SubToolStrip = tool;
			// The cast requires the hosting form to be a DataBaseForm.
			DataBaseForm form = (DataBaseForm)control.FindForm();
			form.PartsMenu = menu;
		}

		/// <summary>コントロールのテキストを書き換えます</summary>
		protected void SetText(string s)
		{
			// When called from another thread, this marshals the call to the UI thread and sets
			// Text there.
			if (control.InvokeRequired)
				control.Invoke((MethodInvoker)(() => { SetText(s); }));
			else
				control.Text = s;
		}
	}
	#endregion

	#region Editor (コード エディタ)部品
	/// <summary>
	/// カード型フォーム部品 テキスト表示枠
	/// </summary>
	public class DBCodeEditorParts : DBPartsOnForm
	{
		#region QWhaleEditor (エディタのコントロールを返します)
		/// <summary>編集の為の領域</summary>
		private CodeEditor editor;

		/// <summary>コード エディタのコントロールを返します</summary>
		public CodeEditor QWhaleEditor { get { return editor; } }

		#endregion

		/// <summary>カラー スキーマ ファイル名</summary>
		private string colordef;
		/// <summary>スペース表示</summary>
		private bool whitespace;
		/// <summary>
		/// URL highlighting and word wrap default to on when the definition leaves them out; the
		/// other flags default to off.
		/// </summary>
		private bool highlighturl = true;
		/// <summary>行番号</summary>
		private bool linenumber;
		/// <summary>キャレットのある行のカラフル表示</summary>
		private bool highlightline;
		/// <summary>カレント行セパレータ</summary>
		private bool lineseparator;
		/// <summary>改行折り返しの可否</summary>
		private bool wordwrap = true;
		/// <summary>水平ルーラを表示します</summary>
		private bool horzruler;

		public DBCodeEditorParts(BinaryReader r)
		{
			while (true)
			{
				byte inBits = r.ReadByte();
				if (inBits == 255) break;
				// Codes 128 and up go to SetBasicParam, codes 0 to 7 are the editor options, and
				// anything else is skipped by its length.
				if (!SetBasicParam(inBits, r))
				{
					switch (inBits)
					{
						case 0: ReadData(r, out colordef); break;
						case 1: ReadData(r, out whitespace); break;
						case 2: ReadData(r, out highlighturl); break;
						case 3: ReadData(r, out linenumber);break;
						case 4: ReadData(r, out highlightline);break;
						case 5: ReadData(r, out lineseparator);break;
						case 6: ReadData(r, out wordwrap); break;
						case 7: ReadData(r, out horzruler); break;
						default: ReadUnknownData(r); break;
					}
				}
			}
		}

		/// <summary>コントロールを生成し親に登録します</summary>
		public override void CreateControl(Control parent)
		{
			Panel panel = new Panel(); // テキスト境界表示
			editor = new CodeEditor();
			editor.Dock = DockStyle.Fill;
			editor.Margin = new System.Windows.Forms.Padding(0);
			panel.Controls.Add(editor);
			// The panel, not the editor, becomes control, so the base applies bounds, anchor and
			// font to the panel while the editor fills it.
			control = panel;

			// エディタに登録
			editor.WordWrap = wordwrap;
			// Both flags share one option set: lineseparator shows the separator, and
			// highlightline marks the current line.
			editor.LineSeparator.Options = 
				(lineseparator ? QWhale.Editor.SeparatorOptions.Visible : QWhale.Editor.SeparatorOptions.None) | 
				(highlightline ? QWhale.Editor.SeparatorOptions.CurrentLine : QWhale.Editor.SeparatorOptions.None);

			editor.Gutter.Options = QWhale.Editor.GutterOptions.Visible | QWhale.Editor.GutterOptions.ShowDivider |
				(linenumber ? QWhale.Editor.GutterOptions.ShowLineNumbers : QWhale.Editor.GutterOptions.None);
			editor.Gutter.Visible = linenumber;
			editor.Source.HighlightHyperText = highlighturl;
			// The vertical bar is always forced. The horizontal bar is forced when wrapping is on
			// and shown only as needed otherwise.
			editor.Scrolling.ScrollBars = RichTextBoxScrollBars.ForcedVertical | (wordwrap ? RichTextBoxScrollBars.ForcedHorizontal : RichTextBoxScrollBars.Horizontal);
			editor.ShowHorzRuler = horzruler;
			editor.WhiteSpace.Visible = whitespace;
			if (!string.IsNullOrEmpty(colordef))
			{
				// The path is the scheme folder plus the stored name plus the scheme extension. A
				// missing file or a load error leaves the editor's default lexer.
				string newschemefullpath = FileUtility.SchemeDir + colordef + FileUtility.EXT_VVSCM;
				if (File.Exists(newschemefullpath))
				{
					try
					{
						QWhale.Syntax.Lexer.Lexer lexer = new QWhale.Syntax.Lexer.Lexer();
						lexer.Scheme.LoadFile(newschemefullpath);
						editor.Lexer = lexer;
					}
					catch (Exception){}
				}
			}
			// Runs after the editor exists because the base calls CreateMenu and CreateTool, and
			// their overrides here use editor.
			base.CreateControl(parent);
			// The base set Tag and font only on the panel, so they are copied onto the editor as
			// well.
			editor.Tag = this;
			editor.Font = control.Font;
		}
		/// <summary>フォーム定義用のテーブルへ書き込むデータ</summary>
		public override SQLTypeDefine SQLTypeDefine
		{
			get
			{
				// The text is stored in a text BLOB column named after the part.
				return new SQLTypeDefine() { name = name, deftype = "BLOB SUB_TYPE 1" };
			}
		}

		/// <summary>エディタのValueを書き換えます</summary>
		private void OverwriteText(string s)
		{
			if (editor.InvokeRequired)
				editor.Invoke((MethodInvoker)(() => { OverwriteText(s); }));
			else
				editor.OverwriteText(s, true);
		}

		/// <summary>エディタに格納されているデータ</summary>
		public override object Value
		{
			get
			{
				return editor.Text;
			}
			set
			{
				// A null value becomes empty text.
				if (value == null) value = string.Empty;
				OverwriteText(value.ToString());
			}
		}

		public override void InitalizeValue(Hashtable entries)
		{
			base.InitalizeValue(entries);
			// History is cleared after loading, so undo cannot step back into the previous entry's
			// text.
			editor.ResetHistory();
		}

		/// <summary>エディタの値が変更されたか</summary>
		public override bool Modified
		{
			get { return editor.Modified; }
		}

		protected override void CreateTool()
		{
			// tool and menu are taken from the editor before the base links them to the enabled
			// state.
			tool = editor.CreateDefaultToolStrip();
			base.CreateTool();
		}

		protected override void CreateMenu()
		{
			menu = editor.CreateMenu();
			base.CreateMenu();
		}

		/// <summary>エディタに読み込んだスキーマ名</summary>
		public string ColorDefine { get { return colordef; } }
	}
	#endregion
}
