using System;
using System.Windows.Forms;
using EvreMex.Database;
using EvreMex.Plugin;
using EvreMex.Script;

namespace EvreMex.DBForm
{
	/// <summary>
	/// カード型フォーム (テーブルのカードを 1 枚ずつ表示・編集する画面)。
	/// いまは呼び出し側が使うメンバーだけを持つ仮の形です。
	/// </summary>
	public class DataBaseForm : Form, IVVForm
	{
		private static int skipcards = 10;
		private readonly TreeNode projectnode;

		public DataBaseForm(TreeNode pnode, FirebirdTable table)
		{
			projectnode = pnode;
		}

		/// <summary>まとめて移動するカードの枚数 (1 以上)</summary>
		public static int SkipCards
		{
			get { return skipcards; }
			set { skipcards = Math.Max(1, value); }
		}

		/// <summary>表示しているカードの ID</summary>
		public int CurrentID
		{
			get { return 0; }
		}

		/// <summary>画面の更新を止めている間 true</summary>
		public bool WindowLocked
		{
			get { return false; }
		}

		/// <summary>フォーカスのある部品のショートカット メニュー</summary>
		public ContextMenuStrip PartsMenu
		{
			set { }
		}

		public event CardEventHandler OnReadCard;
		public event CardEventHandler OnWriteCard;
		public event CardEventHandler OnDeleteCard;

		public void ShowErrorMessage(ScriptException se)
		{
		}

		public void SendNotifyUpdate(UpdateType type, FirebirdTable table, int id)
		{
		}

		public void UpdateMenu()
		{
		}

		#region IVVForm

		public ToolStrip MainToolStrip { get { return null; } }
		public ToolStrip SubToolStrip { get { return null; } }
		public StatusStrip StatusStrip { get { return null; } }
		public TreeNode ProjectNode { get { return projectnode; } }
		public EnableType EnableMenus { get { return EnableType.NONE; } }
		public void OnClickSave(bool saveas) { }
		public void OnClickPrint() { }

		#endregion
	}
}
