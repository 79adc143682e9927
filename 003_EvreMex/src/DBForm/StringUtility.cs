namespace EvreMex.DBForm
{
	/// <summary>
	/// 文字列の補助関数
	/// </summary>
	public static class StringUtility
	{
		/// <summary>
		/// 拡張子からファイル ダイアログのフィルタを作ります。
		/// 例: ".png" → "PNG files (*.png)|*.png"。拡張子が無ければ "Files (*.*)|*.*"。
		/// </summary>
		/// <param name="ext">拡張子 (先頭の '.' はあってもなくてもよい)</param>
		public static string GetFileFilterFromExtention(string ext)
		{
			string e = (ext ?? string.Empty).Trim().TrimStart('.');
			if (e.Length == 0)
				return "Files (*.*)|*.*";
			string pattern = "*." + e.ToLowerInvariant();
			return string.Format("{0} files ({1})|{1}", e.ToUpperInvariant(), pattern);
		}
	}
}
