// Stand-in for the commercial QWhale editor, namespace QWhale.Common: written from the project's
// callers (CodeEditor, ScriptEditor, ScriptEditorForm, HTMLEditorControl); see SyntaxEdit.cs.
namespace QWhale.Common
{
	using System;
	using System.Drawing;
	using System.Globalization;
	using System.Windows.Forms;

	/// <summary>
	/// Border of the editor and of its scrolling buttons. The editor maps it onto the three
	/// borders a text box can draw: none, a single line, or sunken.
	/// </summary>
	public enum EditBorderStyle
	{
		None,
		Single,
		FixedSingle,
		FixedBlack,
		Inset,
		Sunken3D,
		Raised
	}

	/// <summary>
	/// Drawing surface handed to CustomDraw handlers. This editor does not raise CustomDraw, so no
	/// painter is ever created; the interface exists for the handlers' signatures.
	/// </summary>
	public interface IPainter
	{
		Color ForeColor { get; set; }
		void DrawLine(int x1, int y1, int x2, int y2);
		void FillRectangle(Rectangle rect);
	}

	/// <summary>
	/// The window messages the callers send, done without Win32.
	/// </summary>
	public static class OSUtils
	{
		private const int WM_SETREDRAW = 0x000B;

		/// <summary>
		/// Only WM_SETREDRAW is sent by the callers. Turning redraw back on repaints the control;
		/// turning it off changes nothing, as the callers do all their edits in one go anyway.
		/// Any other message has no window procedure to go to here and returns zero.
		/// </summary>
		public static IntPtr SendMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam)
		{
			Control control = Control.FromHandle(hwnd);
			if (msg == WM_SETREDRAW && control != null && wParam != IntPtr.Zero)
				control.Invalidate();
			return IntPtr.Zero;
		}

		/// <summary>
		/// Places the IME composition window at a point of the control's client area. There is no
		/// IMM here (the X input method places its own window), so this does nothing.
		/// </summary>
		public static void ImmSetCompositionWindow(IntPtr hwnd, Point point)
		{
		}
	}

	/// <summary>
	/// Texts of the editor's own dialogs (find, replace, go to line, print options), in English
	/// or Japanese.
	/// </summary>
	public static class StringConsts
	{
		internal static string FindCaption = "Find";
		internal static string ReplaceCaption = "Replace";
		internal static string GotoLineCaption = "Go To Line";
		internal static string FindWhat = "Find what:";
		internal static string ReplaceWith = "Replace with:";
		internal static string MatchCase = "Match case";
		internal static string WholeWord = "Match whole word";
		internal static string SearchUp = "Search up";
		internal static string FindNext = "Find Next";
		internal static string Replace = "Replace";
		internal static string ReplaceAll = "Replace All";
		internal static string Close = "Close";
		internal static string LineNumber = "Line number (1 - {0}):";
		internal static string OK = "OK";
		internal static string Cancel = "Cancel";
		internal static string NotFound = "The text was not found: {0}";
		internal static string Replaced = "{0} occurrence(s) replaced.";
		internal static string PrintOptions = "Print Options";
		internal static string PrintLineNumbers = "Print line numbers";
		internal static string PrintWrapLines = "Wrap long lines";
		internal static string PrintPageNumbers = "Print page numbers";
		internal static string PrintCaption = "Print";

		/// <summary>
		/// Japanese for a Japanese culture, English for any other.
		/// </summary>
		public static void Localize(CultureInfo culture)
		{
			bool ja = culture != null && culture.TwoLetterISOLanguageName == "ja";
			FindCaption = ja ? "検索" : "Find";
			ReplaceCaption = ja ? "置換" : "Replace";
			GotoLineCaption = ja ? "指定行へ移動" : "Go To Line";
			FindWhat = ja ? "検索する文字列:" : "Find what:";
			ReplaceWith = ja ? "置換後の文字列:" : "Replace with:";
			MatchCase = ja ? "大文字と小文字を区別する" : "Match case";
			WholeWord = ja ? "単語単位で探す" : "Match whole word";
			SearchUp = ja ? "上へ検索" : "Search up";
			FindNext = ja ? "次を検索" : "Find Next";
			Replace = ja ? "置換" : "Replace";
			ReplaceAll = ja ? "すべて置換" : "Replace All";
			Close = ja ? "閉じる" : "Close";
			LineNumber = ja ? "行番号 (1 - {0}):" : "Line number (1 - {0}):";
			OK = "OK";
			Cancel = ja ? "キャンセル" : "Cancel";
			NotFound = ja ? "見つかりません: {0}" : "The text was not found: {0}";
			Replaced = ja ? "{0} 個所を置換しました。" : "{0} occurrence(s) replaced.";
			PrintOptions = ja ? "印刷オプション" : "Print Options";
			PrintLineNumbers = ja ? "行番号を印刷する" : "Print line numbers";
			PrintWrapLines = ja ? "長い行を折り返す" : "Wrap long lines";
			PrintPageNumbers = ja ? "ページ番号を印刷する" : "Print page numbers";
			PrintCaption = ja ? "印刷" : "Print";
		}
	}
}
