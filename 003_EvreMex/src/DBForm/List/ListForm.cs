using System;
using System.Windows.Forms;
using EvreMex.Database;
using EvreMex.Plugin;
using EvreMex.Script;

namespace EvreMex.DBForm.List
{
	/// <summary>
	/// リスト フォーム (テーブルのカードを一覧で表示・編集する画面)。
	/// いまは呼び出し側が使うメンバーだけを持つ仮の形です。
	/// </summary>
	public class ListForm : Form, IVVForm
	{
		private readonly TreeNode projectnode;

		public ListForm(TreeNode projectnode, FirebirdTable table)
		{
			this.projectnode = projectnode;
		}

		public event CardEventHandler OnReadCard;
		public event CardEventHandler OnWriteCard;
		public event CardEventHandler OnDeleteCard;

		public void ShowErrorMessage(ScriptException se)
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
