using System;
using System.Windows.Forms;

namespace EvreMex.FormEditor
{
	/// <summary>
	/// テンプレート エディタ (印刷テンプレートのデザイン画面)。
	/// いまは呼び出し側が使うメンバーだけを持つ仮の形です。
	/// </summary>
	public class TPEditorForm : Form
	{
		/// <summary>最後に保存したフォルダ (ファイル パスを相対にする基準)</summary>
		public string LastSavePath { get; set; }
	}
}
