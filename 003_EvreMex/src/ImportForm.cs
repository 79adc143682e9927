/*
 * Imports rows from a spreadsheet, XML or CSV file into a Firebird table. The user maps each
 * source field to an input part of the table's form. The constructor opens the source and builds
 * one mapping row per field. The first OK click starts a background import that inserts one record
 * per source row and logs its progress; after that finishes, OK closes the form. The source reader
 * stays open until the form closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using EvreMex.DBForm;
using EvreMex.Database;
using EvreMex.ImportExport;

namespace EvreMex
{
	/// <summary>
	/// インポートフォームを表します。
	/// </summary>
	public partial class ImportForm : Form
	{
		private IImportData idata;                           // インポートデータ
		private FirebirdTable table;                         // データベーステーブル
		private List<string> ilist;                          // アイテム名リスト
		private List<ComboBox> cboxlist;                     // フィールド項目コンボリスト
		private List<DBPartsOnForm> plist;                   // パーツリスト
		private Dictionary<string, DBPartsOnForm> adddata;   // 追加データ
		private string errmsg;                               // エラーメッセージ
		private TextBox textbox;                             // テキストボックス
		/// <summary>
		/// Set by OnCompleteImport; it makes btnOK close the form instead of starting the import.
		/// </summary>
		private bool complete;                               // 処理完了フラグ

		/// <summary>
		/// エラーメッセージを取得します。
		/// </summary>
		public string ErrMsg { get { return errmsg; } }

		/// <summary>
		/// インポートフォームのコンストラクタです。
		/// </summary>
		/// <param name="path">インポートデータのパス</param>
		public ImportForm( string path, Database.FirebirdTable table )
		{
			this.table = table;

			plist = new List<DBPartsOnForm>();

			DBFormData ddata = new DBFormData( table );
			// Only parts of these six kinds can receive imported values, so only they are offered
			// in the combos.
			foreach (DBForm.DBPartsOnForm p in ddata.Parts)
			{
				if (p is DBTextBaseParts || p is DBCalendarParts || p is DBCodeEditorParts || p is DBComboParts ||
						p is DBRadioParts || p is DBCheckParts)
				{
					plist.Add( p );
				}
			}
			// With no usable part the form returns before InitializeComponent, leaving only ErrMsg
			// set.
			if (plist.Count == 0)
			{
				errmsg = String.Format( Properties.Resources.str_NoImportData, table.Alias );
				return;
			}

			InitializeComponent();

			idata = null;
			// インポートオブジェクト取得
			try
			{
				string str = Path.GetExtension( path ).ToLower();
				// The extension, compared in lower case, chooses the reader: .xls and .xlsx use
				// Excel, .xml uses XML, and anything else uses CSV.
				if (str == ".xls" || str == ".xlsx") idata = new ExcelImport();
				else if (str == ".xml") idata = new XmlImport();
				else idata = new CSVImport();
				idata.Open( path );
			}
			catch (Exception)
			{
				errmsg = String.Format( Properties.Resources.str_NoImportData, Path.GetFileName( path ) );
				if (idata != null) idata.Close();
				// If opening fails, any reader is closed, the dialog is marked cancelled, and
				// ErrMsg names the file.
				DialogResult = DialogResult.Cancel;
				return;
			}
			SuspendLayout();

			cboxlist = new List<ComboBox>();
			ilist = new List<string>();

            // Each field gets a 20-pixel row: the name at x 10, an arrow at 90, and a combo
            // running from 110 to 10 pixels short of the panel's right edge. With three fields y
            // ends at 70, so panelc becomes 80 tall.
            int y = 10;
			string[] itemnames = idata.FiledNames;

			for (int i = 0; i < itemnames.Length; i++)
			{
				Label lb;

				lb = new Label();
				lb.Bounds = new System.Drawing.Rectangle( 10, y, 80, 20 );
				lb.Text = itemnames[i];
				lb.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
				panelc.Controls.Add( lb );

				lb = new Label();
				lb.Bounds = new System.Drawing.Rectangle( 90, y, 20, 20 );
				lb.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
				lb.Text = "->";
				panelc.Controls.Add( lb );

				ComboBox cb = new ComboBox();
				cb.Bounds = new System.Drawing.Rectangle( 110, y, panelc.ClientSize.Width - 110 - 10, 20 );
				cb.DropDownStyle = ComboBoxStyle.DropDownList;
				// Index 0 is the not-used entry, and the parts follow in plist order, so every
				// combo gives the same part the same index.
				cb.Items.Add( Plugin.Properties.Resources.str_NotUse );
				cb.Items.AddRange( plist.ToArray() );
				cb.SelectedIndex = 0;
				cb.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				cb.SelectedIndexChanged += new EventHandler( OnSelIndexChanged );
				panelc.Controls.Add( cb );

				cboxlist.Add( cb );
				ilist.Add( itemnames[i] );
				y += 20;
			}
			panelc.Height = y + 10;
            ResumeLayout();
		}

		/// <summary>
		/// コンボボックスの選択が変わったときに処理されるイベントハンドラです。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnSelIndexChanged( object sender, EventArgs e )
		{
			// Because all combos share one item order, equal indices mean the same part. The first
			// other combo holding that part is reset to not used, so each part stays mapped to at
			// most one field. The reset fires this handler again with index 0, which changes
			// nothing.
			ComboBox cb = (ComboBox)sender;
			int index = cb.SelectedIndex;
			foreach (ComboBox cbox in cboxlist)
			{
				if (cbox == cb) continue;

				if (cbox.SelectedIndex != 0 && cbox.SelectedIndex == index)
				{
					cbox.SelectedIndex = 0;
					break;
				}
			}
		}


		/// <summary>
		/// 破棄されたときに処理されるイベントハンドラです。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnClosed( EventArgs e )
		{
			// Releases the reader whenever the form closes with one open, including on cancel.
			if (idata != null) idata.Close();
			base.OnClosed( e );
		}


		/// <summary>
		/// OKボタンが押されたときに処理されるイベントハンドラです。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnOK_Click( object sender, EventArgs e )
		{
			if (complete)
			{
				DialogResult = DialogResult.OK;
				Close();
				return;
			}
			// 入力を解析する
			adddata = new Dictionary<string, DBPartsOnForm>();
			// Maps each source field name to its chosen part and skips fields left on not used.
			for (int i = 0; i < ilist.Count; i++)
			{
				if (cboxlist[i].SelectedIndex == 0) continue;
				adddata.Add( ilist[i], (DBPartsOnForm)cboxlist[i].SelectedItem );
			}
			// 出力用のテキストボックスを配置する
			textbox = new TextBox();
			textbox.Multiline = true;
			textbox.ScrollBars = ScrollBars.Both;
			textbox.Bounds = panel.Bounds;
			textbox.WordWrap = false;
			Controls.Add( textbox );
			// Both buttons stay disabled while the worker runs; OnCompleteImport re-enables only
			// OK.
			btnCancel.Enabled = btnOK.Enabled = false;

			panel.Visible = false;
			lblexplain.Text = Properties.Resources.str_Importing;

			complete = false;
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += OnWorkImport;
            bw.RunWorkerCompleted += OnCompleteImport;
            bw.RunWorkerAsync();
		}

        private void OnCompleteImport(object sender, RunWorkerCompletedEventArgs e)
        {
            complete = true;
            btnOK.Enabled = true;
        }

        private delegate void AddTextHandler(string text);

        private void AddText(string text)
        {
            // The worker calls this from its own thread, so the append is passed to the UI thread
            // with Invoke, which waits for it to finish.
            if (textbox.InvokeRequired)
            {
                textbox.Invoke(new AddTextHandler(AddText), new object[] { text });
                return;
            }
            textbox.AppendText( text );
        }

		private void OnWorkImport( object sender, DoWorkEventArgs e )
		{
			try
			{
				// ImportFileのうち，Columnと一致する列を読んで，DataTableにデータを入れる．
				int dataid = table.MaxNumber + 1;
				// There is one slot per mapped part plus a last slot for the record id. With two
				// mappings and MaxNumber 41, the first row holds part 1, part 2 and id 42. The
				// same array is refilled for every record and passed as a single-row batch.
				int length = adddata.Count + 1;
				DictionaryEntry[] deo = new DictionaryEntry[length];
				DictionaryEntry[][] dato = new DictionaryEntry[1][];
				dato[0] = deo;
				int line = 1;
				Dictionary<string, string> dict;

				// Reads until the reader returns null; line numbers the data records from 1 for
				// the log messages.
				while ((dict = idata.ReadFields()) != null)
				{
					int i = 0;
					foreach (KeyValuePair<string, DBPartsOnForm> kvp in adddata)
					{
						object value = null;
						try
						{
							// A field missing from the record throws here, and the general catch
							// logs it.
							string val = dict[kvp.Key];
							DBPartsOnForm parts = kvp.Value;
							if (parts is DBTextParts)
							{
								DBTextParts p = (DBTextParts)parts;
								if (p.InputType == SimpleTextType.Currency)
								{
									value = Decimal.Parse( val );
								}
								else if (p.InputType == SimpleTextType.Double)
								{
									value = Double.Parse( val );
								}
								else if (p.InputType == SimpleTextType.Integer)
								{
									value = Int32.Parse( val );
								}
								else
								{
									value = val;
								}
							}
							else if (parts is DBCalendarParts)
							{
								value = DateTime.Parse( val );
							}
							else if (parts is DBComboParts)
							{
								value = Int32.Parse( val );
							}
							else if (parts is DBRadioParts)
							{
								DBRadioParts p = (DBRadioParts)parts;
								if (p.AsInteger)
								{
									value = Int32.Parse( val );
								}
								else
								{
									value = val;
								}
							}
							else if (parts is DBCheckParts)
							{
								// Only t, true or 1, in any letter case, give true; any other text
								// gives false, and null leaves the value null.
								if (val != null)
								{
									val = val.ToLower();
									value = (val == "t" || val == "true" || val == "1");
								}
							}
							else
							{
								value = val;
							}
						}
						catch (System.FormatException)
						{
							// After a failed conversion the log shows line-field : text, the value
							// stays null, and the record is still inserted with null in that
							// column.
							this.AddText( String.Format( "{0}-{1} : {2}" + Environment.NewLine, line, kvp.Key, Properties.Resources.str_CantConvert ) );
						}
						catch (Exception ex)
						{
							this.AddText( String.Format( "{0}-{1} : {2}" + Environment.NewLine, line, kvp.Key, ex.Message ) );
						}
						deo[i] = new DictionaryEntry( kvp.Value.Name, value );
						++i;
					}
					deo[length - 1] = new DictionaryEntry( FirebirdTable.str_id, dataid );

					// Each record is inserted with its own id before the next one is read, and the
					// ids rise by one per record.
					table.Insert( dato );
					this.AddText( String.Format( Properties.Resources.str_AddCard + Environment.NewLine, dataid ) );
					++line;
					++dataid;
				}
				// An exception outside the value conversion, for example from Insert, skips this
				// line and logs its own message instead; the form still becomes complete.
				this.AddText( Properties.Resources.str_Complete );
			}
			catch (Exception ex) { this.AddText( ex.Message ); }
		}
	}
}
