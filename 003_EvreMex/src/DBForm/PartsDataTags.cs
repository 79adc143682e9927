namespace EvreMex.DBForm
{
	/// <summary>
	/// フォーム定義バイナリの部品ごとのタグです (PartsListExport が書くコード)。
	/// 値は部品の種類ごとに重なります。0x80 以上は全部品共通 (DBPartsOnForm.SetBasicParam) です。
	/// </summary>
	public enum PartsDataTags : byte
	{
		// ラジオボタン
		TAG_RADIOBUTTON_CANDIDATE = 0x00,
		TAG_RADIOBUTTON_VERTICAL = 0x01,
		TAG_RADIOBUTTON_ASINTEGER = 0x02,
		// タブ
		TAG_TAB_ALIGNMENT = 0x00,
		TAG_TAB_PAGEINFO = 0x01,
		TAG_TABPAGE_HEADER = 0xFE,
		// 定義の終わり
		TAG_END = 0xFF,
	}
}
