// Stand-in for the commercial QWhale editor: printing of SyntaxEdit's text through a
// PrintDocument, written from the project's callers; see SyntaxEdit.cs.
namespace QWhale.Editor
{
	using System;
	using System.Drawing;
	using System.Drawing.Printing;
	using System.Windows.Forms;
	using QWhale.Common;

	/// <summary>
	/// Prints the editor's text in its font, page by page, with optional line numbers, wrapping
	/// and page numbers. Without a printer the dialogs and Print say so instead of throwing.
	/// </summary>
	public sealed class EditPrinting
	{
		private readonly SyntaxEdit owner;
		private readonly PrintDocument document = new PrintDocument();
		private bool lineNumbers;
		private bool wrapLines = true;
		private bool pageNumbers = true;
		private string[] lines;
		private int nextLine;
		private string rest;      // part of a wrapped line still to print
		private int page;

		internal EditPrinting(SyntaxEdit owner)
		{
			this.owner = owner;
			document.BeginPrint += OnBeginPrint;
			document.PrintPage += OnPrintPage;
		}

		public DialogResult ExecutePageSetupDialog()
		{
			return Run(() =>
			{
				using (PageSetupDialog dialog = new PageSetupDialog())
				{
					dialog.Document = document;
					return dialog.ShowDialog(owner.TopLevelControl);
				}
			});
		}

		public DialogResult ExecutePrintDialog()
		{
			return Run(() =>
			{
				using (PrintDialog dialog = new PrintDialog())
				{
					dialog.Document = document;
					dialog.UseEXDialog = true;
					return dialog.ShowDialog(owner.TopLevelControl);
				}
			});
		}

		public DialogResult ExecutePrintPreviewDialog()
		{
			return Run(() =>
			{
				// Mono's preview leaves its own controller on the document (Print afterwards would only
				// preview again) and keeps the one that Printer setting's OK put there (the preview
				// would print), so it starts with none and the document's own comes back after it.
				PrintController controller = document.PrintController;
				document.PrintController = null;
				using (PrintPreviewDialog dialog = new PrintPreviewDialog())
				{
					dialog.Document = document;
					try
					{
						return dialog.ShowDialog(owner.TopLevelControl);
					}
					finally
					{
						document.PrintController = controller;
					}
				}
			});
		}

		public DialogResult ExecutePrintOptionsDialog()
		{
			using (Form form = SearchDialog.NewDialog(StringConsts.PrintOptions, new Size(260, 110)))
			{
				CheckBox numbers = new CheckBox { Text = StringConsts.PrintLineNumbers, Checked = lineNumbers, AutoSize = true, Location = new Point(8, 8) };
				CheckBox wrap = new CheckBox { Text = StringConsts.PrintWrapLines, Checked = wrapLines, AutoSize = true, Location = new Point(8, 30) };
				CheckBox pages = new CheckBox { Text = StringConsts.PrintPageNumbers, Checked = pageNumbers, AutoSize = true, Location = new Point(8, 52) };
				form.Controls.AddRange(new Control[] { numbers, wrap, pages });
				SearchDialog.AddOkCancel(form, 80);
				DialogResult result = form.ShowDialog(owner.TopLevelControl);
				if (result == DialogResult.OK)
				{
					lineNumbers = numbers.Checked;
					wrapLines = wrap.Checked;
					pageNumbers = pages.Checked;
				}
				return result;
			}
		}

		public void Print()
		{
			Run(() =>
			{
				document.Print();
				return DialogResult.OK;
			});
		}

		private DialogResult Run(Func<DialogResult> action)
		{
			try
			{
				return action();
			}
			catch (InvalidPrinterException ex)
			{
				MessageBox.Show(owner.TopLevelControl, ex.Message, StringConsts.PrintCaption,
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return DialogResult.Cancel;
			}
		}

		private void OnBeginPrint(object sender, PrintEventArgs e)
		{
			lines = owner.Text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
			nextLine = 0;
			rest = null;
			page = 0;
		}

		private void OnPrintPage(object sender, PrintPageEventArgs e)
		{
			Graphics g = e.Graphics;
			// Mono's printer graphics put coordinates and text of 1/100 inch on the paper as points
			// (1/72 inch), and keep one transform for all pages: scaled by 72/100 the page fits the
			// paper. (The preview draws them right.)
			if (!document.PrintController.IsPreview)
			{
				g.ResetTransform();
				g.ScaleTransform(0.72f, 0.72f);
			}
			Font font = owner.Font;
			Rectangle area = e.MarginBounds;
			float height = font.GetHeight(g);
			float bottom = area.Bottom - (pageNumbers ? height : 0);
			string numberFormat = new string('0', lines.Length.ToString().Length);
			float numberWidth = lineNumbers ? g.MeasureString(numberFormat + "0", font).Width : 0;
			float textWidth = Math.Max(1, area.Width - numberWidth);
			page++;
			StringFormat format = StringFormat.GenericTypographic;
			using (StringFormat oneRow = new StringFormat(format))
			{
				oneRow.FormatFlags |= StringFormatFlags.NoWrap;
				PrintRows(g, font, area, height, bottom, numberFormat, numberWidth, textWidth, format, oneRow);
			}
			if (pageNumbers)
			{
				string number = page.ToString();
				float width = g.MeasureString(number, font).Width;
				g.DrawString(number, font, Brushes.Black, area.Left + (area.Width - width) / 2, area.Bottom - height);
			}
			e.HasMorePages = rest != null || nextLine < lines.Length;
		}

		private void PrintRows(Graphics g, Font font, Rectangle area, float height, float bottom, string numberFormat,
			float numberWidth, float textWidth, StringFormat format, StringFormat oneRow)
		{
			float y = area.Top;
			while (y + height <= bottom && (rest != null || nextLine < lines.Length))
			{
				bool first = rest == null;
				string text = first ? lines[nextLine].Replace("\t", new string(' ', EditConsts.DefaultTabStop)) : rest;
				if (first && lineNumbers)
					g.DrawString((nextLine + 1).ToString().PadLeft(numberFormat.Length), font, Brushes.Gray, area.Left, y, format);
				// A layout box of exactly one line height holds no line for libgdiplus, so the boxes
				// are taller; the row format keeps to one row. (Not clipped: Mono's printer graphics
				// drop text drawn inside a clip.)
				SizeF room = new SizeF(textWidth, height * 1.5f);
				int fitted = text.Length;
				if (wrapLines && text.Length > 0)
				{
					int rows;
					g.MeasureString(text, font, room, format, out fitted, out rows);
					fitted = Math.Max(1, fitted);
				}
				g.DrawString(text.Substring(0, fitted), font, Brushes.Black, new RectangleF(new PointF(area.Left + numberWidth, y), room), oneRow);
				// A wrapped row's continuation starts at its next word.
				rest = fitted < text.Length ? text.Substring(fitted).TrimStart(' ') : null;
				if (rest != null && rest.Length == 0)
					rest = null;
				if (rest == null)
					nextLine++;
				y += height;
			}
		}
	}
}
