/*
 * Draws a fixed, read-only label by hand on a PictureBox, with optional text and image. The binary
 * constructor reads the text, alignment, image bytes, text-image relation and font color.
 * CreateControl sets the font and colors and hooks OnPaint. On each paint, OnPaint measures the
 * text and image, picks their positions through the helper methods according to the relation and
 * alignment, and draws both. The Text and Image setters invalidate the control so that the next
 * paint picks up the new content.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace EvreMex.DBForm
{
	/// <summary>
	/// サイズ固定ラベルパーツの情報と挙動を扱うクラス。
	/// </summary>
	public class DBLabelParts : DBPartsOnForm
	{
		/// <summary>
		/// Unset alignment and relation keep their zero enum values, HorizontalAlignment.Left and
		/// TextImageRelation.Overlay.
		/// </summary>
		private string text = string.Empty;
		private HorizontalAlignment textalign;
		private Image image;
		private TextImageRelation relation;
		private Color fontcolor = SystemColors.ControlText;

		/// <summary>
		/// コントロールを取得します。
		/// </summary>
		public new PictureBox Label
		{
			get { return (PictureBox)control; }
		}
		/// <summary>
		/// バイナリデータを読み取るコンストラクタ。
		/// </summary>
		/// <param name="r">パーツの設定情報を記録したバイナリ。</param>
		public DBLabelParts(BinaryReader r)
		{
			while (true)
			{
				byte prop = r.ReadByte();
				if (prop == 0xFF)
					break;

				if (SetBasicParam(prop, r))
					continue;

				switch (prop)
				{
					// Label
					case 0x00:
						ReadData(r, out this.text);
						break;

					// テキスト寄せ
					case 0x01:
						byte alignType;
						ReadData(r, out alignType);
						// The byte is cast to the enum without range checking; an undefined value
						// falls to the default layout case, which places content at 0.
						this.textalign = (HorizontalAlignment)alignType;
						break;

					// 表示イメージ
					case 0x02:
						byte[] bin;
						ReadData(r, out bin);
						// A null blob leaves image null, so only the text is drawn.
						if (bin != null)
						{
							// Image.FromStream is given its own stream, which stays open while the
							// image lives.
							MemoryStream s = new MemoryStream(bin);
							this.image = Image.FromStream(s);
						}
						break;

					// 文字とイメージの位置関係
					case 0x03:
						byte rel;
						ReadData(r, out rel);
						this.relation = (TextImageRelation)rel;
						break;

					// フォント色
					case 0x04:
						ReadData(r, out this.fontcolor);
						break;

					// 未知のデータ
					default:
						ReadUnknownData(r);
						break;
				}
			}
		}

		/// <summary>
		/// 全てのパーツが読み取り専用として扱われなければならない時に真を返します。
		/// </summary>
		public override bool ReadOnly
		{
			// This part always reports read-only, whatever the base settings are.
			get { return true; }
		}
		/// <summary>
		/// パーツを構成する、コントロールを作成します。
		/// </summary>
		/// <param name="parent">コントロールを配置するフォーム。</param>
		public override void CreateControl(Control parent)
		{
			PictureBox ctl = new PictureBox();
			control = ctl;

			ctl.Paint += OnPaint;
			// The font is built from the base class's font name and size; fontcolor is used both
			// as ForeColor and as the brush color in OnPaint.
			ctl.Font = new Font(this.fontname, this.fontsize);
			ctl.ForeColor = this.fontcolor;
			ctl.BackColor = Color.Transparent;
			defaultFGColor = fontcolor;
			defaultBGColor = Color.Transparent;

			base.CreateControl(parent);
		}
		/// <summary>
		/// 水平指定であるコントロールの高さから、指定されたテキストと画像の水平方向の位置を算出します。
		/// </summary>
		/// <param name="align">テキストと画像の寄せ。</param>
		/// <param name="ctl_sz">コントロールの大きさ。</param>
		/// <param name="txt_sz">テキストの大きさ。</param>
		/// <param name="img_sz">画像の大きさ。</param>
		/// <param name="txt_x">テキストの開始X座標格納先。</param>
		/// <param name="img_x">画像の開始X座標格納先。</param>
		private void GetHolizonPosH(HorizontalAlignment align, Size ctl_sz, Size txt_sz, Size img_sz, out int txt_x, out int img_x)
		{
			// The switch reads the field textalign rather than the align parameter; every caller
			// passes textalign, so the two agree.
			switch (textalign)
			{
				case HorizontalAlignment.Center:
					// Each item is centered on its own, for example control width 200 with a 32
					// wide image and 100 wide text gives image x 84 and text x 50; content wider
					// than the control gets a negative x.
					img_x = (ctl_sz.Width - img_sz.Width) / 2;
					txt_x = (ctl_sz.Width - txt_sz.Width) / 2;
					break;

				case HorizontalAlignment.Left:
					img_x = txt_x = 0;
					break;

				case HorizontalAlignment.Right:
					txt_x = ctl_sz.Width - txt_sz.Width;
					img_x = ctl_sz.Width - img_sz.Width;
					break;

				default:
					txt_x = img_x = 0;
					break;
			}
		}
		/// <summary>
		/// 垂直指定であるコントロールの高さから、指定されたテキストと画像の水平方向の位置を算出します。
		/// </summary>
		/// <param name="align">テキストと画像の寄せ。</param>
		/// <param name="imgbeforetext">画像をテキストの前に置く場合は真。</param>
		/// <param name="ctl_sz">コントロールの大きさ。</param>
		/// <param name="txt_sz">テキストの大きさ。</param>
		/// <param name="img_sz">画像の大きさ。</param>
		/// <param name="txt_x">テキストの開始X座標格納先。</param>
		/// <param name="img_x">画像の開始X座標格納先。</param>
		private void GetHolizonPosV(HorizontalAlignment align, bool imgbeforetext, Size ctl_sz, Size txt_sz, Size img_sz, out int txt_x, out int img_x)
		{
			int gap;

			switch (textalign)
			{
				case HorizontalAlignment.Center:
					// The text and image are centered as one block, for example width 200, text 80
					// and image 32 give gap 44, so with the image first it sits at 44 and the text
					// at 76.
					gap = (ctl_sz.Width - (txt_sz.Width + img_sz.Width)) / 2;
					if (imgbeforetext)
					{
						img_x = gap;
						txt_x = gap + img_sz.Width;
					}
					else
					{
						txt_x = gap;
						img_x = gap + txt_sz.Width;
					}
					break;

				case HorizontalAlignment.Left:
					if (imgbeforetext)
					{
						img_x = 0;
						txt_x = img_sz.Width;
					}
					else
					{
						txt_x = 0;
						img_x = txt_sz.Width;
					}
					break;

				case HorizontalAlignment.Right:
					// The trailing item is placed flush with the right edge and the other is
					// placed just before it.
					if (imgbeforetext)
					{
						txt_x = ctl_sz.Width - txt_sz.Width;
						img_x = txt_x - img_sz.Width;
					}
					else
					{
						img_x = ctl_sz.Width - img_sz.Width;
						txt_x = img_x - txt_sz.Width;
					}
					break;

				default:
					txt_x = img_x = 0;
					break;
			}
		}
		/// <summary>
		/// 垂直方向に描画する際のマージンを取得します。
		/// </summary>
		/// <param name="ctl_sz">コントロール。</param>
		/// <param name="txt_sz">テキストの大きさ。</param>
		/// <param name="img_sz">画像の大きさ。</param>
		private int GetAbovePos(Size ctl_sz, Size txt_sz, Size img_sz)
		{
			// Centers the stacked block vertically, for example height 100 with a 32 high image
			// and 16 high text gives 26, so for ImageAboveText the image starts at 26 and the text
			// at 58.
			int max_hei = img_sz.Height + txt_sz.Height;
			return (ctl_sz.Height - max_hei) / 2;
		}
		/// <summary>
		/// 垂直方向に中央寄せで描画する際の位置を取得します。
		/// </summary>
		/// <param name="ctl_sz">コントロール。</param>
		/// <param name="txt_sz">テキストの大きさ。</param>
		/// <param name="img_sz">画像の大きさ。</param>
		/// <param name="txt_y">テキストの開始Y座標格納先。</param>
		/// <param name="img_y">画像の開始Y座標格納先。</param>
		private void GetCenterPos(Size ctl_sz, Size txt_sz, Size img_sz, out int txt_y, out int img_y)
		{
			img_y = (ctl_sz.Height - img_sz.Height) / 2;
			txt_y = (ctl_sz.Height - txt_sz.Height) / 2;
		}
		/// <summary>
		/// ラベルの画像表示を更新します。
		/// テキストや画像を設定した際にも呼ばれます。
		/// </summary>
		/// <param name="sender">呼び出し元オブジェクト。</param>
		/// <param name="e">描画オブジェクト。</param>
		void OnPaint(object sender, PaintEventArgs e)
		{
			bool exist_txt = !string.IsNullOrEmpty(text);
			bool exist_img = (image != null);
			Size text_sz;
			Size imgs_sz;
			Size ctl_sz = this.control.ClientSize;

			// 描画する文字列と画像の大きさを格納
			if (exist_txt)
				text_sz = e.Graphics.MeasureString(this.text, this.control.Font).ToSize();
			else
				text_sz = new Size(0, 0);
			if (exist_img)
				imgs_sz = image.Size;
			else
				imgs_sz = new Size(0, 0);

			int imgx, imgy, textx, texty;

			// The cases match the enum member names as strings; any other value falls to the
			// default case, which draws at the origin.
			switch (relation.ToString())
			{
				// 文字画像重ね合わせ
				case "Overlay":
					GetCenterPos(ctl_sz, text_sz, imgs_sz, out texty, out imgy);
					GetHolizonPosH(textalign, ctl_sz, text_sz, imgs_sz, out textx, out imgx);
					break;
				// 文字が下
				case "ImageAboveText":
					imgy = GetAbovePos(ctl_sz, text_sz, imgs_sz);
					texty = imgy + imgs_sz.Height;
					GetHolizonPosH(textalign, ctl_sz, text_sz, imgs_sz, out textx, out imgx);
					break;
				// 文字が上
				case "TextAboveImage":
					texty = GetAbovePos(ctl_sz, text_sz, imgs_sz);
					imgy = texty + text_sz.Height;
					GetHolizonPosH(textalign, ctl_sz, text_sz, imgs_sz, out textx, out imgx);
					break;
				// 文字が右
				case "ImageBeforeText":
					GetCenterPos(ctl_sz, text_sz, imgs_sz, out texty, out imgy);
					GetHolizonPosV(textalign, true, ctl_sz, text_sz, imgs_sz, out textx, out imgx);
					break;
				// 文字が左
				case "TextBeforeImage":
					GetCenterPos(ctl_sz, text_sz, imgs_sz, out texty, out imgy);
					GetHolizonPosV(textalign, false, ctl_sz, text_sz, imgs_sz, out textx, out imgx);
					break;
				// Text and image drawn at the origin can overlap here.
				default:
					imgx = textx = imgy = texty = 0;
					break;
			}
			// 画像を描画
			if (exist_img)
				e.Graphics.DrawImage(image, new Rectangle(imgx, imgy, imgs_sz.Width, imgs_sz.Height), new Rectangle(0, 0, imgs_sz.Width, imgs_sz.Height), GraphicsUnit.Pixel);
			// 文字を描画
			if (exist_txt)
			{
				// A brush is made for each paint and disposed after drawing.
				SolidBrush brush = new SolidBrush(fontcolor);
				e.Graphics.DrawString(this.text, this.control.Font, brush, textx, texty);
				brush.Dispose();
			}
		}
		/// <summary>
		/// 文字列の寄せ位置を取得、または設定します。
		/// </summary>
		public HorizontalAlignment TextAlign
		{
			// Changing the alignment does not invalidate; the new alignment appears on the next
			// paint.
			get { return textalign; }
			set { textalign = value; }
		}
		/// <summary>
		/// ラベルに設定されたテキストを取得、または設定します。
		/// </summary>
		public string Text
		{
			get { return text; }
			// Invalidate queues a repaint so OnPaint redraws with the new text.
			set { text = value; Label.Invalidate(); }
		}
		/// <summary>
		/// ラベルに設定された画像を取得、または設定します。
		/// </summary>
		public Image Image
		{
			get { return image; }
			set { image = value; control.Invalidate(); }
		}
	}
}
