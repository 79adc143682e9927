using System;
using System.Windows.Forms;

namespace EvreMex.FormEditor
{
	/// <summary>
	/// フォーム エディタ (カード型フォームのデザイン画面)。
	/// いまは呼び出し側が使うメンバーだけを持つ仮の形です。
	/// </summary>
	public class EditorForm : Form
	{
		/// <summary>編集中の部品のリスト</summary>
		public PartsList partslist;

		/// <summary>最後に保存したフォルダ (ファイル パスを相対にする基準)</summary>
		public string LastSavePath { get; set; }
	}
}
