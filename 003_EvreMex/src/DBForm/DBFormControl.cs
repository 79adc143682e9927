/*
 * Turns the designer's bracketed font placeholders into real font family names, and reads the
 * form-level settings block of a card form's binary definition. DBFormParts parses a series of
 * tagged records that ends with byte 255. Tag 0 is the form size and tag 1 is whether the form can
 * be resized. Tag 2 is a background image: a UTF-8 file path when no table is passed (design
 * time), or raw image bytes at run time. DBListForm only fixes its Name as "Form".
 */
using System.IO;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using EvreMex.Database;

namespace EvreMex.DBForm
{
	#region 既定のフォント名
	/// <summary>
	/// 既定のフォント名を定義する
	/// </summary>
	public class DefinedFontName
	{
		/// <summary>システム フォント</summary>
		public static readonly string SystemFont = "[System]";
		/// <summary>ジェネリック サンセリフ フォント</summary>
		public static readonly string GenericSansSerif = "[Generic SansSerif]";
		/// <summary>ジェネリック セリフ フォント</summary>
		public static readonly string GenericSerif = "[Generic Serif]";
		/// <summary>ジェネリック 等幅フォント</summary>
		public static readonly string GenericMonospace = "[Generic Monospace]";

		/// <summary>
		/// ジェネリック コントロールで正しく表示できるようにフォント名を加工する
		/// </summary>
		/// <param name="fontname">デザイナが生成したフォント名</param>
		/// <returns>ジェネリック コントロールで利用できるフォント名</returns>
		public static string ConvertFontName(string fontname)
		{
			// A null or empty name falls back to the generic sans-serif family, the same as the
			// explicit placeholder, so an unset font in a definition still gives a usable font.
			if (string.IsNullOrEmpty(fontname) || fontname == GenericSansSerif)
				return System.Drawing.FontFamily.GenericSansSerif.Name;
			if (fontname == SystemFont)
				return SystemFonts.DefaultFont.Name;
			if (fontname == GenericSerif)
				return System.Drawing.FontFamily.GenericSerif.Name;
			if (fontname == GenericMonospace)
				return System.Drawing.FontFamily.GenericMonospace.Name;
			// Any other name is returned unchanged, so a stored family name such as a real font is
			// used as is.
			return fontname;
		}
	}
	#endregion

	#region DBFormParts (カード型フォームの基本設定を行います)
	/// <summary>
	/// カード型フォームの基本プロパティ
	/// </summary>
	public class DBFormParts : DBParts
	{
		/// <summary>生成フォームのサイズ</summary>
		private Size size = new Size(400, 300);
		/// <summary>フォーム サイズの変更可否</summary>
		private bool changeable;
		/// <summary>背景に表示する画像</summary>
		private Image background;

		/// <summary>Windowsフォームのサブクラフ</summary>
		public Form Form { get { return control as Form; } set { control = value; } }

		/// <summary>部品のName属性</summary>
		public override string Name
		{
			// The name is fixed and the setter ignores assignments, so this part always reports
			// "Form".
			get { return "Form"; }
			set { }
		}
		/// <summary>生成フォームのサイズ</summary>
		public Size Size
		{
			get { return size; }
			set { size = value; }
		}
		/// <summary>フォーム サイズの変更可否</summary>
		public bool Changeable
		{
			get
			{
				return changeable; 
			}
			set
			{
				changeable = value;
			}
		}
		/// <summary>背景に表示する画像</summary>
		public Image Background
		{
			get
			{
				return background;
			}
			set
			{
				background = value;
			}
		}

		/// <summary>
		/// バイナリ定義からカード型フォームの基本属性を設定します
		/// </summary>
		public DBFormParts(BinaryReader r,FirebirdTable table)
		{
			while (true)
			{
				// Each record starts with a tag byte, and 255 ends the block; unknown tags are
				// skipped by their length prefix.
				byte inBits = r.ReadByte();
				if (inBits == 255) break;

				switch (inBits)
				{
					case 0: ReadData(r, out size); break;
					case 1: ReadData(r, out changeable); break;
					case 2:
						byte[] buffer;
						ReadData(r, out buffer);
						// A zero-length payload reads as null and leaves no background.
						if (buffer == null) break;
						// A path or byte array that does not load as an image is swallowed, which
						// leaves the background unset instead of stopping the form load.
						try
						{
							if (table == null) // Desingからの作成
							{
								string filename = Encoding.UTF8.GetString(buffer);
								background = Image.FromFile(filename);
							}
							else // 実行時の作成
							{
								// Image.FromStream needs its stream while the image lives, so it stays open.
								MemoryStream inputStream = new MemoryStream(buffer);
								background = Image.FromStream(inputStream);
							}
						}
						catch {}
						break;
					// Tags 3 and 4 are not skipped; they abort the parse with
					// InvalidDataException.
					case 3:
					case 4:
						throw new InvalidDataException(); // 他に適当な例外クラスが見つからず。。
					default: ReadUnknownData(r); break;
				}
			}
		}
	}

	/// <summary>
	/// 別フォームのカード型フォームを呼び出す
	/// </summary>
	public class DBListForm : DBParts
	{
		/// <summary>部品のName属性</summary>
		public override string Name
		{
			get { return "Form"; }
			set { }
		}
	}
	#endregion
}
