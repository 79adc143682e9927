/*
 * Adds two option checkboxes to a file dialog and records their state. The constructor attaches
 * the control to the dialog and subscribes to its filter-change and OK events. Filter changes turn
 * the boxes on or off, and OK copies their checked state into the fields that the two properties
 * return.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Tool = EvreMex.Tool;

namespace EvreMex.ImportExport
{
	/// <summary>
	/// ファイル入出力ダイアログボックスのオプション部分のユーザーコントロールを表します。
	/// </summary>
    public partial class ExOptControl : UserControl
    {
		/// <summary>
		/// Holds chkFiles.Checked as it was at OK, and stays false until then; inlist does the same
		/// for chkInList.
		/// </summary>
		private bool files;
		private bool inlist;

		/// <summary>
		/// ファイル入出力オプションコントロールのコンストラクタです。
		/// </summary>
		/// <param name="basedlg">親となるダイアログ</param>
		public ExOptControl( Tool.FileDialogEx basedlg )
		{
			InitializeComponent();

			basedlg.SubControl = this;
			basedlg.FileOk += new CancelEventHandler( OnFileOK );
			basedlg.OnFilterIndexChanged += new Tool.FileDialogEx.FilterIndexChangedHandler( OnFilterIndexChanged );
			// Sets the starting state as for filter 1, which takes the default branch: chkFiles is
			// enabled and chkInList is not.
			OnFilterIndexChanged( 1 );
		}

		/// <summary>
		/// フィルタのインデックスが変わったときに呼ばれるハンドラです。
		/// </summary>
		/// <param name="index">インデックス</param>
		private void OnFilterIndexChanged( int index )
		{
			// Filter 3 enables both boxes, filter 4 disables both, and any other index enables
			// only chkFiles.
			switch (index)
			{
				case 3:
					chkFiles.Enabled = true;
					chkInList.Enabled = true;
					break;

				case 4:
					chkFiles.Enabled = false;
					chkInList.Enabled = false;
					break;

				default:
					chkFiles.Enabled = true;
					chkInList.Enabled = false;
					break;
			}
		}

		/// <summary>
		/// ファイル毎出力チェックボックス
		/// </summary>
		public bool WithFiles { get { return files; } }

		/// <summary>
		/// リスト内のみ出力チェックボックス
		/// </summary>
		public bool Inlist { get { return inlist; } }

		/// <summary>
		/// OKボタンを押下したときに呼ばれるイベントハンドラです。
		/// </summary>
		/// <param name="sender">イベントの起源</param>
		/// <param name="e">イベント引数</param>
		private void OnFileOK( object sender, CancelEventArgs e )
		{
			this.files = this.chkFiles.Checked;
			this.inlist = this.chkInList.Checked;
		}
    }
}
