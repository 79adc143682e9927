/*
 * Picture box that shows one file as a thumbnail or as its type's icon, with the file name drawn
 * on a band along the bottom. SetImage(string) chooses the image. SetImage(string, Bitmap) stores
 * the path and swaps the image on the control's thread, disposing the one it replaces.
 * GetThumbnail turns whatever is shown into PNG bytes for the database. ShowFileName and
 * ShowThumbnail are static, so changing either affects every box at once.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using EvreMex.Tool;

namespace EvreMex.DBForm
{
	/// <summary>
	/// ファイルビューワ部品の表示枠。ファイルのサムネイル (画像以外はアイコン) とファイル名を表示します。
	/// </summary>
	public class ThumbPctBox : PictureBox
	{
		/// <summary>データベースに保存するサムネイルの大きさ</summary>
		private static readonly Size DBThumbnailSize = new Size(128, 128);

		private static bool showfilename = true;
		private static bool showthumbnail = true;

		private string filename;
		/// <summary>
		/// Defaults to the window colour at alpha 128, about half transparent.
		/// </summary>
		private Color filenamebgcolor = Color.FromArgb(128, SystemColors.Window);
		private bool createthumbnailfordb;

		/// <summary>ファイル名を表示するか (すべての枠に共通の設定)</summary>
		public static bool ShowFileName
		{
			get { return showfilename; }
			set { showfilename = value; }
		}

		/// <summary>画像ファイルのサムネイルを表示するか (偽ならアイコン。すべての枠に共通の設定)</summary>
		public static bool ShowThumbnail
		{
			get { return showthumbnail; }
			set { showthumbnail = value; }
		}

		/// <summary>ファイル名の背景色 (半透明にできます)</summary>
		public Color FileNameBGColor
		{
			get { return filenamebgcolor; }
			// Invalidate repaints the band with the new colour at once.
			set { filenamebgcolor = value; Invalidate(); }
		}

		/// <summary>データベースに保存するサムネイルを作るか</summary>
		public bool CreateThumbnailForDB
		{
			get { return createthumbnailfordb; }
			set { createthumbnailfordb = value; }
		}

		/// <summary>表示しているファイルのフルパス (無ければ null)</summary>
		public string FileName
		{
			get { return filename; }
		}

		/// <summary>ファイルか画像が表示されているか</summary>
		public bool ExistImage
		{
			get { return !string.IsNullOrEmpty(filename) || Image != null; }
		}

		/// <summary>
		/// ファイルを表示します。画像ファイルはサムネイル、それ以外は拡張子のアイコンを表示します。
		/// </summary>
		/// <param name="fullpath">ファイルのフルパス。null なら表示を消します</param>
		public void SetImage(string fullpath)
		{
			if (string.IsNullOrEmpty(fullpath))
			{
				ResetImage();
				return;
			}
			Image img = null;
			// Thumbnails are tried only for image extensions of files that exist; any exception
			// while reading falls through to the icon.
			if (showthumbnail && GraphicUtility.IsImageFileExtension(fullpath) && File.Exists(fullpath))
			{
				try
				{
					img = GraphicUtility.CreateThumbnail(fullpath, ThumbnailBound);
				}
				catch (Exception)
				{
					img = null;
				}
			}
			if (img == null)
				img = GetExtensionIconImage(fullpath);
			SetImage(fullpath, img as Bitmap);
		}

		/// <summary>
		/// ファイル名と表示する画像を設定します。fullpath が null なら画像だけを表示します。
		/// </summary>
		public void SetImage(string fullpath, Bitmap bmp)
		{
			if (InvokeRequired)
			{
				// Invoke runs the same call on the control's thread and waits for it, so the image
				// is only swapped there.
				Invoke(new MethodInvoker(() => SetImage(fullpath, bmp)));
				return;
			}
			filename = fullpath;
			Image old = Image;
			Image = bmp;
			// The previous image is disposed only when it is a different object, so setting the
			// same bitmap again keeps it usable.
			if (old != null && old != bmp)
				old.Dispose();
			Invalidate();
		}

		/// <summary>表示を消します</summary>
		public void ResetImage()
		{
			SetImage(null, null);
		}

		/// <summary>
		/// ファイルの種類のアイコンを返します。取り出せない場合はファイル名を描いた画像を返します。
		/// </summary>
		public Image GetExtensionIconImage(string path)
		{
			try
			{
				if (!string.IsNullOrEmpty(path) && File.Exists(path))
				{
					// Any failure here, including a missing file or an empty path, falls through
					// to GraphicUtility.ExtractImage at 32x32; a null path is passed on as an
					// empty string.
					using (Icon icon = Icon.ExtractAssociatedIcon(path))
					{
						if (icon != null)
							return icon.ToBitmap();
					}
				}
			}
			catch (Exception)
			{
			}
			return GraphicUtility.ExtractImage(path ?? string.Empty, new Size(32, 32));
		}

		/// <summary>
		/// データベースに保存するサムネイル (PNG) を返します。表示が無ければ null です。
		/// </summary>
		public byte[] GetThumbnail()
		{
			Image src = Image;
			if (src == null)
				return null;
			Size ts = GraphicUtility.GetThumbnailSize(DBThumbnailSize, src.Size);
			// Images already within 128x128 keep their own size, so a 100x50 picture is stored as
			// 100x50 and is not enlarged.
			if (src.Width <= DBThumbnailSize.Width && src.Height <= DBThumbnailSize.Height)
				ts = src.Size;
			// The image is redrawn into a new bitmap at the target size, and that bitmap, not the
			// shown image, is encoded.
			using (Bitmap bmp = new Bitmap(ts.Width, ts.Height))
			{
				using (Graphics g = Graphics.FromImage(bmp))
				{
					g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
					g.DrawImage(src, 0, 0, ts.Width, ts.Height);
				}
				using (MemoryStream ms = new MemoryStream())
				{
					bmp.Save(ms, ImageFormat.Png);
					return ms.ToArray();
				}
			}
		}

		/// <summary>サムネイルを収める大きさ (枠の内側)</summary>
		private Size ThumbnailBound
		{
			get
			{
				Size s = ClientSize;
				// For the database the bound is at least 128 on each side. For example, an 80x60
				// box yields 128x128 and a 200x90 box yields 200x128, so a small box does not
				// limit the stored thumbnail.
				if (createthumbnailfordb)
					s = new Size(Math.Max(s.Width, DBThumbnailSize.Width), Math.Max(s.Height, DBThumbnailSize.Height));
				// Each side is at least 1, so a collapsed box still gives a valid size.
				return new Size(Math.Max(1, s.Width), Math.Max(1, s.Height));
			}
		}

		/// <summary>画像の上に、下端に沿ってファイル名を描きます</summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
			if (!showfilename || string.IsNullOrEmpty(filename))
				return;
			string text = Path.GetFileName(filename);
			Size ts = TextRenderer.MeasureText(pe.Graphics, text, Font);
			// The band is the text height plus 2 pixels, spans the full width and touches the
			// bottom edge.
			Rectangle band = new Rectangle(0, ClientSize.Height - ts.Height - 2, ClientSize.Width, ts.Height + 2);
			using (SolidBrush b = new SolidBrush(filenamebgcolor))
				pe.Graphics.FillRectangle(b, band);
			TextRenderer.DrawText(pe.Graphics, text, Font, band, ForeColor,
				TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
		}
	}
}
