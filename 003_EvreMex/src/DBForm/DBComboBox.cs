/*
 * A non-editable, owner-drawn drop-down list whose items are DBAttributedData entries, each drawn
 * as an optional image followed by optional text. AttachComboBoxCache copies the entries of a
 * ComboBoxCache and subscribes to its insert, update and delete events. The handlers mirror each
 * change at the same index, moving onto the UI thread when raised elsewhere. Every attach first
 * detaches, so one cache at most is wired at a time.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using EvreMex.Plugin;
using EvreMex.Database;
using EvreMex.Tool;

namespace EvreMex.DBForm
{
	public class DBComboBox : ComboBox
	{
		public DBComboBox()
		{
			DropDownStyle = ComboBoxStyle.DropDownList;
			Sorted = false;
			DrawMode = DrawMode.OwnerDrawFixed;
		}
		
		
		/// <summary>
		/// With text, the image is sized by GetThumbnailSize, placed at the left edge and centred
		/// vertically. Without text, GetThumbnailRect places it within the bounds. Text then starts
		/// 2 pixels right of the image, or at the left edge when there is no image.
		/// </summary>
		public static void DrawComboImage(bool enabled, Graphics g, Rectangle bounds, Image image, string text, Color forecolor, Font font)
		{
			var hastext = !string.IsNullOrEmpty(text);
			var orect = bounds;
			Rectangle irect;
			if (image != null) {
				if (hastext) {
					var ss = GraphicUtility.GetThumbnailSize(orect.Size, image.Size);
					irect = new Rectangle();
					irect.X = orect.X;
					irect.Y = orect.Y + (orect.Height - ss.Height) / 2;
					irect.Size = ss;
				} else {
					irect = GraphicUtility.GetThumbnailRect(orect, image.Size);
				}
				g.InterpolationMode = InterpolationMode.High;
				g.DrawImage(image, irect, 0, 0, image.Size.Width, image.Size.Height, GraphicsUnit.Pixel);
				// On a disabled control, a 50% white hatch covers the image to grey it, and the
				// text is drawn in GrayText.
				if (!enabled) {
					var hb = new HatchBrush(HatchStyle.Percent50, Color.White, Color.Transparent);
					g.FillRectangle(hb, irect);
					hb.Dispose();
				}
				orect.X = irect.Right + 2;
			}
			if (hastext) {
				var sf = StringFormat.GenericDefault;
				sf.LineAlignment = StringAlignment.Center;
				sf.Alignment = StringAlignment.Near;

				Color fc;
				if (!enabled)
					fc = SystemColors.GrayText;
				else
					fc = forecolor;
				
				var sb = new SolidBrush(fc);
				g.DrawString(text, font, sb, orect, sf);
				sb.Dispose();
			}
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			// Index -1 arrives when there is no item to draw, for example while the list is empty.
			if (e.Index == -1)
				return;
			var g = e.Graphics;
			// Items must be DBAttributedData; a null title draws no text.
			var item = this.Items[e.Index] as DBAttributedData;

			e.DrawBackground();
			e.DrawFocusRectangle();

			var str = item.title == null ? null : item.title.ToString();
			DrawComboImage(Enabled, g, e.Bounds, item.image, str, e.ForeColor, Font);
		}

		ComboBoxCache cache;

		public ComboBoxCache Cache { get { return this.cache; } }

		public bool IsRelated {
			get {return this.cache != null;}
		}

		public void AttachComboBoxCache(ComboBoxCache cache)
		{
			this.DetachComboBoxCache();
			this.cache = cache;
			cache.OnInsert += OnInsertCache;
			cache.OnUpdate += OnUpdateCache;
			cache.OnDelete += OnDeleteCache;
			var items = Items;
			foreach (DBAttributedData i in cache) {
				items.Add(i);
			}
			// A non-empty list shows its first entry right after attaching.
			if (items.Count > 0)
				this.SelectedIndex = 0;
		}

		public void DetachComboBoxCache()
		{
			this.Items.Clear();
			if (this.cache == null)
				return;
			cache.OnInsert -= OnInsertCache;
			cache.OnUpdate -= OnUpdateCache;
			cache.OnDelete -= OnDeleteCache;
			cache = null;
		}

		void OnUpdateCache(int pos, DBAttributedData data)
		{
			if (this.InvokeRequired) {
				this.Invoke(new ComboBoxCache.UpdateDataHandler(OnUpdateCache), pos, data);
				return;
			}

			// The entry is read from the cache at pos, not taken from data. Only a change to the
			// selected row needs a repaint, because that row is shown in the closed box.
			Items[pos] = this.cache[pos];
			if (this.SelectedIndex == pos)
				this.Refresh();
		}

		void OnInsertCache(int pos, DBAttributedData data)
		{
			if (this.InvokeRequired) {
				this.Invoke(new ComboBoxCache.UpdateDataHandler(OnInsertCache), pos, data);
				return;
			}
			// Items mirrors the cache index for index, so pos is used unchanged.
			Items.Insert(pos, this.cache[pos]);
		}

		void OnDeleteCache(int index)
		{
			if (this.InvokeRequired) {
				this.Invoke(new ComboBoxCache.DeleteDataHandler(OnDeleteCache), index);
				return;
			}
			Items.RemoveAt(index);
		}
	}
}
