/*
 * Geometry and image helpers for thumbnails. GetThumbnailSize scales an image size to fit a bound
 * while keeping its aspect ratio. GetThumbnailRect and GetPictureRect centre the result, or the
 * original size, inside a rectangle. CreateThumbnail loads an image from a file or stream and
 * redraws it at the fitted size. ExtractImage wraps that and falls back to a drawn card showing
 * the file name when the file cannot be loaded as an image.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace EvreMex.Tool
{
    /// <summary>
    /// 画像とサムネイルのユーティリティ
    /// </summary>
    public static class GraphicUtility
    {
        private static readonly string[] imageext = { ".bmp", ".gif", ".jpg", ".jpeg", ".jpe", ".png", ".tif", ".tiff", ".ico", ".emf", ".wmf" };

        public static bool IsImageFileExtension(string path)
        {
            // The extension is lower-cased first, so ".JPG" matches. A path with no extension
            // gives an empty string, which is not in the list.
            return Array.IndexOf(imageext, Path.GetExtension(path).ToLowerInvariant()) >= 0;
        }

        /// <summary>
        /// 縦横比を保ったままboundに収まる大きさを返します
        /// </summary>
        public static Size GetThumbnailSize(Size bound, Size imagesize)
        {
            // Non-positive image dimensions would divide by zero or invert the scale, so they
            // return Size.Empty instead.
            if (imagesize.Width <= 0 || imagesize.Height <= 0) return Size.Empty;
            // The smaller ratio wins so that both sides fit. For example, bound 100×100 and image
            // 400×200 give min(0.25, 0.5) = 0.25, so the result is 100×50. Images smaller than the
            // bound get a ratio above 1 and are enlarged.
            double scale = Math.Min((double)bound.Width / imagesize.Width, (double)bound.Height / imagesize.Height);
            // Truncation can reach 0 for very thin images, so each side is kept at least 1 pixel.
            return new Size(Math.Max(1, (int)(imagesize.Width * scale)), Math.Max(1, (int)(imagesize.Height * scale)));
        }

        /// <summary>
        /// サムネイルの大きさでboundの中央に置いた矩形を返します
        /// </summary>
        public static Rectangle GetThumbnailRect(Rectangle bound, Size imagesize)
        {
            return Center(bound, GetThumbnailSize(bound.Size, imagesize));
        }

        /// <summary>
        /// 画像がboundより小さければ原寸、大きければ縮小してboundの中央に置いた矩形を返します
        /// </summary>
        public static Rectangle GetPictureRect(Rectangle bound, Size imagesize)
        {
            // An image no larger than the bound keeps its size. For example, 60×40 in a 100×100
            // bound at (0,0) becomes (20,30,60,40).
            if (imagesize.Width <= bound.Width && imagesize.Height <= bound.Height)
                return Center(bound, imagesize);
            return GetThumbnailRect(bound, imagesize);
        }

        private static Rectangle Center(Rectangle bound, Size size)
        {
            // Uses integer division, so an odd leftover puts the extra pixel on the right or
            // bottom. A size larger than the bound gives a negative offset.
            return new Rectangle(bound.X + (bound.Width - size.Width) / 2, bound.Y + (bound.Height - size.Height) / 2, size.Width, size.Height);
        }

        /// <summary>
        /// 画像ファイルからサムネイルを作ります。読めないときは例外を投げます
        /// </summary>
        public static Image CreateThumbnail(string path, Size size, bool usesystem, bool prio_quality)
        {
            // Disposing the loaded image at the end releases the file that Image.FromFile keeps
            // open. The returned image is always a separate, newly made image that the caller must
            // dispose.
            using (Image image = Image.FromFile(path))
            {
                Size ts = GetThumbnailSize(size, image.Size);
                // GetThumbnailImage is GDI+'s own thumbnail routine. The other branch redraws the
                // image with a chosen interpolation.
                if (usesystem) return image.GetThumbnailImage(ts.Width, ts.Height, null, IntPtr.Zero);
                return Resize(image, ts, prio_quality);
            }
        }

        public static Image CreateThumbnail(string path, Size size)
        {
            return CreateThumbnail(path, size, false, true);
        }

        public static Image CreateThumbnail(Stream stream, Size size)
        {
            // The source image is disposed once the resized copy is made, so the stream only has
            // to stay open during this call. The caller still owns the stream.
            using (Image image = Image.FromStream(stream))
            {
                return Resize(image, GetThumbnailSize(size, image.Size), true);
            }
        }

        private static Image Resize(Image image, Size size, bool prio_quality)
        {
            Bitmap bmp = new Bitmap(size.Width, size.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // Low interpolation trades quality for speed when prio_quality is false.
                g.InterpolationMode = prio_quality ? InterpolationMode.HighQualityBicubic : InterpolationMode.Low;
                g.DrawImage(image, 0, 0, size.Width, size.Height);
            }
            return bmp;
        }

        /// <summary>
        /// 画像以外のファイルの見本: 画像ならそのサムネイル、それ以外はファイル名を描いた画像を返します
        /// </summary>
        public static Image ExtractImage(string path, Size size)
        {
            // Any failure to load or resize, such as a missing file or one that is not an image,
            // falls through to the drawn placeholder.
            try
            {
                return CreateThumbnail(path, size);
            }
            catch (Exception)
            {
            }
            Bitmap bmp = new Bitmap(size.Width, size.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            using (Font font = new Font(FontFamily.GenericSansSerif, 9f))
            {
                g.Clear(Color.White);
                // Width and height minus one keep the right and bottom border lines inside the
                // bitmap.
                g.DrawRectangle(Pens.Gray, 0, 0, size.Width - 1, size.Height - 1);
                g.DrawString(Path.GetFileName(path), font, Brushes.Black, new RectangleF(4, 4, size.Width - 8, size.Height - 8));
            }
            return bmp;
        }
    }
}
