/*
 * Dialog that builds a search from a vertical list of condition rows, each a SearchRevControl over
 * the given table and searchable parts. Every row except the top one shows a logical operator, and
 * the move, delete and load handlers keep that rule. current_src holds the row last activated
 * through PanelActivate, and the Up, Down and Delete buttons act on it. Search joins each row's
 * SQL in display order into SQLQuery and gathers RefTables; Open and Save use tab-separated files
 * that begin with search_header.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;
using System.IO;
using EvreMex.Plugin.Properties;

namespace EvreMex.DBForm.List
{
	/// <summary>
	/// 検索条件設定フォーム
	/// </summary>
	public partial class SearchForm : Form
	{
		private List<DBPartsOnForm> slist;
		private EvreMex.Database.FirebirdTable table;
		/// <summary>
		/// Null until a row activates, and null again after the active row is deleted.
		/// </summary>
		private SearchRevControl current_src;
		
		// 検索文字列
		private string query = string.Empty;
		public string SQLQuery {
			get {
				return query;
			}
		}
		
		// 参照するテーブル名(これ以下じゃクエリを実行できないもの)
		private List<string> reftables;
		/// <summary>
		/// Null until Search is clicked, and rebuilt on each click.
		/// </summary>
		public List<string> RefTables {
			get {
				return reftables;
			}
		}
		
		static readonly string search_header = "VVSearchDef";
		
		/// <summary>
		/// 標準のコンストラクタ
		/// </summary>
		public SearchForm(EvreMex.Database.FirebirdTable table,
		                  List<DBPartsOnForm> searchable_list)
		{
			InitializeComponent();
			this.table = table;
			slist = searchable_list;
			// 一個余計に作っているのでけす
			btnDelDefine.Enabled = false;
			
			btnOpen.Image = Resources.img_Open;
			btnSave.Image = Resources.img_Save;

			// 論理演算のは見えない位置に
			AppendSearchDefine().EnableOperator(false);
		}
		
		// コントロールリセット
		void OnResizeDefPanel(object sender, EventArgs e)
		{
			// パネルの物理エリアに会わせる
			int width = pnlsearch.ClientSize.Width;
			// Keeps each row exactly as wide as the panel's client area.
			foreach (Control c in pnlsearch.Controls) {
				c.Width = width;
			}
		}

		// 上移動
		void btnUpDefine_Click(object sender, EventArgs e)
		{
			// 何もなければ移動のしようがねぇも
			if (current_src == null) {return;}
			
			// 検索条件書く場所の添え字
			int index = pnlsearch.Controls.GetChildIndex(current_src, false);
			// A row moving into position 0 gives up its operator, and the row it displaced, now at
			// 1, gains one; for example, moving B up in A,B,C gives B,A,C, with the operator taken
			// from B and given to A.
			if (index > 0) {
				index--;
				// 上に移動
				pnlsearch.Controls.SetChildIndex(current_src,index);
				// 0の位置
				if (index == 0) {
					// 論理演算子を消して
					current_src.EnableOperator(false);
					// 新しい0のに演算子を付ける
					SearchRevControl srcup = (SearchRevControl)pnlsearch.Controls[1];
					srcup.EnableOperator(true);
				}
			}
			UpdateDefButtons();
		}
		
		// 下移動
		void btnDownDefine_Click(object sender, EventArgs e)
		{
			if (current_src == null) {return;}
			
			int index = pnlsearch.Controls.GetChildIndex(current_src, false);
			// Mirror of the Up case: moving the top row to 1 gives it an operator and removes the
			// operator from the row that rises to 0.
			if (index < (pnlsearch.Controls.Count-1)) {
				index++;
				// 下に移動
				pnlsearch.Controls.SetChildIndex(current_src,index);
				// 1に移った
				if (index == 1) {
					// それ自分に演算子つける
					current_src.EnableOperator(true);
					// 0につけちゃった人から外す
					SearchRevControl srcdown = (SearchRevControl)pnlsearch.Controls[0];
					srcdown.EnableOperator(false);
				}
			}
			UpdateDefButtons();
		}
		
		// ボタンクリックで新しい検索定義するのです
		void btnNewDefine_Click(object sender, EventArgs e)
		{
			AppendSearchDefine();
		}
		
		/// <summary>
		/// 新しい検索定義部品出力
		/// </summary>
		SearchRevControl AppendSearchDefine()
		{
			SearchRevControl src = new SearchRevControl(table, slist);
			pnlsearch.Controls.Add(src);
			// The panel grows by one row height here and shrinks by the same amount on delete.
			pnlsearch.Height += src.Height;
			// 大きさ規定
			src.Width = pnlsearch.Width;
			// アクティブになったのに気づけるように
			src.PanelActivate += new EventHandler(OnSrcActivate);
			// アクティブだ
			src.Focus();
			
			return src;
		}
		
		/// <summary>
		/// 検索条件定義コントロールアクティベート
		/// </summary>
		void OnSrcActivate(object sender, EventArgs e)
		{
			// もとのやつ排除
			if (current_src != null && current_src != sender) {
				// Reactivating the same row skips RemoveActive.
				current_src.RemoveActive();
			}
			current_src = sender as SearchRevControl;
			// ボタンリセットする
			UpdateDefButtons();
		}
		
		/// <summary>
		/// ボタンを現在の状態に従ってリセット
		/// </summary>
		void UpdateDefButtons()
		{
			// 一個も定義がなければ消せない
			btnDelDefine.Enabled = pnlsearch.Controls.Count > 1;
			// 上下移動ボタン
			int index = pnlsearch.Controls.GetChildIndex(current_src,false);
			// Up is enabled below the top row and Down above the bottom row; Delete, set just
			// above, needs at least two rows.
			btnUp.Enabled = index > 0;
			btnDown.Enabled = index < pnlsearch.Controls.Count - 1;
		}
		
		/// <summary>
		/// 検索定義削る
		/// </summary>
		void btnDelDefine_Click(object sender, EventArgs e)
		{
			if (current_src != null) {
				pnlsearch.Height -= current_src.Height;
				// Disposing the control also removes it from pnlsearch, after which the new top
				// row loses its operator.
				current_src.Dispose();
				current_src = null;
				if (pnlsearch.Controls.Count > 0) {
					((SearchRevControl)pnlsearch.Controls[0]).EnableOperator(false);
				}
			}
			// なんらかの変な現象でDelを押すことがあるらしいので
			btnDelDefine.Enabled = false;
		}
		
		/// <summary>
		/// 検索ボタン
		/// </summary>
		void btnSearch_Click(object sender, EventArgs e)
		{
			// 参照テーブル一覧生成
			reftables = new List<string>();
			// SQL文構築
			StringBuilder sb = new StringBuilder();
			// Rows are visited in display order, and each appends its clause and the tables it
			// needs.
			foreach(SearchRevControl src in pnlsearch.Controls) {
				src.AppendSQLQuery(sb,reftables);
			}
			query = sb.ToString();
			// 終了
			DialogResult = DialogResult.OK;
			Close();
		}
		
		/// <summary>
		/// ファイル読み込み
		/// </summary>
		void btnOpen_Click(object sender, EventArgs e)
		{
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.CheckFileExists = true;
			ofd.FileName = "*.vvsch";	// すぐに消すけど
			ofd.Filter = DBForm.Properties.Resources.str_lst_SearchFilter +
				"|" + Plugin.Properties.Resources.str_AllFilesFilter;
			// キャンセルだったら
			if (ofd.ShowDialog() == DialogResult.Cancel) {
				return;
			}

			// 再生開始
			this.SuspendLayout();
			// まずコントロール削除
			pnlsearch.Controls.Clear();
			// Existing rows are discarded before the file is parsed, so a failed load keeps only
			// the rows read before the error.
			current_src = null;
			
			// ファイル解析
			FileStream stream = null;
			bool notify_defloss = false;
			try
			{
				stream = File.OpenRead(ofd.FileName);
				StreamReader sr = new StreamReader(stream);
				// The first line must be search_header, a tab and a number; any other header, a
				// missing second field or an empty file ends in the catch below.
				string[] headers = sr.ReadLine().Split('\t');
				decimal ver;
				// なんかヘッダがおかしければ
				if (headers[0] != search_header ||
					!decimal.TryParse(headers[1],out ver))
				{
					throw new NotSupportedException();
				}
				// あとは読み込み
				while (true) {
					string line = sr.ReadLine();
					// 各
					if (line == null) {
						break;
					}
					string[] array = line.Split('\t');
					// Split returns at least one element, so even a blank line becomes a row that
					// SetValue then judges.
					if (array.Length > 0) {
						// The row is added before SetValue runs; a row that SetValue rejects is
						// disposed, and the loss is reported once after the loop.
						SearchRevControl src = AppendSearchDefine();
						// もし条件発見できなかったら
						if (!src.SetValue(array)) {
							src.Dispose();
							notify_defloss = true;
						}
					}
				}
				// ロスト通知
				if (notify_defloss) {
					MessageBox.Show(Properties.Resources.str_lst_SearchNotRef,
					                Resources.str_Information,
					                MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message,Resources.str_Information,
				                MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
			}
			finally
			{
				if (stream != null) {stream.Close();}
			}
			// At least one row is kept, and the top row has its operator turned off.
			if (pnlsearch.Controls.Count == 0) {AppendSearchDefine();}
			SearchRevControl ctrlsrc = (SearchRevControl)pnlsearch.Controls[0];
			// 演算子消しておけ
			ctrlsrc.EnableOperator(false);
			// ナウアクティブ
			ctrlsrc.Focus();
			pnlsearch.Top = 0;	// 上からが見やすいからね
			// 終了時再計算が入る
			this.ResumeLayout();
		}
		
		/// <summary>
		/// ファイル書き出し
		/// </summary>
		void btnSave_Click(object sender, EventArgs e)
		{
			SaveFileDialog sfd = new SaveFileDialog();
			sfd.OverwritePrompt = true;
			sfd.FileName = "notitle.vvsch";	// すぐ消すけど
			sfd.Filter = DBForm.Properties.Resources.str_lst_SearchFilter +
				"|" + Plugin.Properties.Resources.str_AllFilesFilter;
			if (sfd.ShowDialog() == DialogResult.Cancel) {
				return;
			}
			
			FileStream stream = null;
			try
			{
				stream = File.Create(sfd.FileName);
				StreamWriter sw = new StreamWriter(stream);
				// ファイル形式の管理情報を最初に書いておく
				sw.Write(search_header);
				// The layout is a header line of search_header, a tab and 1.0, then one line per
				// row holding the target name, the operation and each value, separated by tabs; no
				// newline follows the last row.
				sw.Write("\t1.0");	// バージョン
				// あとは定義要素ごとにヘッダ書く
				foreach (SearchRevControl ctrl in pnlsearch.Controls) {
					sw.WriteLine();
					sw.Write(ctrl.TargetName);
					sw.Write("\t");
					sw.Write(ctrl.Operation);
					foreach (string val in ctrl.Value) {
						sw.Write("\t");
						sw.Write(val);
					}
				}
				// Closing the writer flushes it; after an exception, the partly written file stays
				// on disk.
				sw.Close();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message,Resources.str_Information,
				                MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
			}
			finally
			{
				if (stream != null) {stream.Close();}
			}
		}
	}
}
