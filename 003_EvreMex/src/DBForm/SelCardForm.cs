/*
 * Dialog that moves existing child-table cards under the current parent card. LoadCards lists
 * every child card whose REFID is not the current ID, with its title and current parent. OK, or a
 * double click, sets the REFID of each selected card to the current ID. It also records the former
 * parents in MovedList and raises OnAppend with the card read back, so the caller can add it to
 * its list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EvreMex.Database;
using EvreMex.Plugin;

namespace EvreMex.DBForm
{
	/// <summary>
	/// 内部リストに既存のカードを加えるダイアログ。
	/// 子テーブルのカードのうち、いまのカードに属していないものを選び、REFID をいまのカードに付け替えます。
	/// </summary>
	public class SelCardForm : Form
	{
		public delegate void AppendHandler(Hashtable row);

		/// <summary>カードを付け替えるたびに、そのカードの値で呼ばれます</summary>
		public event AppendHandler OnAppend;

		private readonly FirebirdTable related;
		private readonly int currentid;
		/// <summary>
		/// Holds former parent IDs without duplicates; cards that had no parent add nothing.
		/// </summary>
		private readonly List<int> movedlist = new List<int>();

		private ListView lstCards;
		private Button btnOK;
		private Button btnCancel;

		/// <param name="source">親のテーブル</param>
		/// <param name="related">子のテーブル (内部リストのテーブル)</param>
		/// <param name="currentid">いまのカードの ID</param>
		/// <param name="owner">いまのカードのフォーム</param>
		public SelCardForm(FirebirdTable source, FirebirdTable related, int currentid, DataBaseForm owner)
		{
			this.related = related;
			this.currentid = currentid;
			InitializeComponent();
			if (owner != null)
				this.Font = owner.Font;
			LoadCards();
		}

		/// <summary>付け替えたカードが以前属していた、親のカードの ID</summary>
		public IEnumerable<int> MovedList
		{
			get { return movedlist; }
		}

		/// <summary>いまのカードに属していないカードを並べます</summary>
		private void LoadCards()
		{
			Dictionary<int, string> titles = new Dictionary<int, string>();
			try
			{
				// Titles are looked up by card ID; if reading them throws, the list still loads
				// with empty titles.
				foreach (DBAttributedData d in related.GetAttributedValue(DBAttrType.Title))
					titles[d.id] = d.title;
			}
			catch (Exception)
			{
				// タイトルの属性が無いテーブル
			}

			IFbResult result = null;
			try
			{
				result = related.Database.ExecCommand(string.Format("SELECT {0},{1} FROM {2} ORDER BY {0};",
					FirebirdTable.str_id, FirebirdTable.str_refid, related.TableName));
				foreach (Hashtable h in result)
				{
					int id = Convert.ToInt32(h[FirebirdTable.str_id]);
					object refid = h[FirebirdTable.str_refid];
					// A null or DBNull REFID means the card belongs to no parent; it is listed
					// with an empty parent column.
					bool attached = refid != null && !Convert.IsDBNull(refid);
					if (attached && Convert.ToInt32(refid) == currentid)
						continue;
					string title;
					titles.TryGetValue(id, out title);
					ListViewItem item = new ListViewItem(id.ToString());
					item.SubItems.Add(title ?? string.Empty);
					item.SubItems.Add(attached ? refid.ToString() : string.Empty);
					// The ID is kept in Tag so that OK does not have to parse the first column.
					item.Tag = id;
					lstCards.Items.Add(item);
				}
			}
			finally
			{
				// The result is closed even if reading a row throws.
				if (result != null)
					result.Close();
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			foreach (ListViewItem item in lstCards.SelectedItems)
			{
				int id = (int)item.Tag;
				int oldparent;
				// The parent column is empty for unattached cards, so TryParse fails and no entry
				// is added.
				if (int.TryParse(item.SubItems[2].Text, out oldparent) && !movedlist.Contains(oldparent))
					movedlist.Add(oldparent);
				related.Update(id, new DictionaryEntry[] { new DictionaryEntry(FirebirdTable.str_refid, currentid) });
				// The card is read again after the update so OnAppend gets its stored values; a
				// null read skips the event.
				Hashtable row = related.GetSingleFieldData(id);
				if (row != null && OnAppend != null)
					OnAppend(row);
			}
			DialogResult = DialogResult.OK;
			Close();
		}

		private void InitializeComponent()
		{
			this.lstCards = new ListView();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// lstCards
			this.lstCards.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lstCards.FullRowSelect = true;
			this.lstCards.HideSelection = false;
			this.lstCards.Location = new Point(12, 12);
			this.lstCards.MultiSelect = true;
			this.lstCards.Name = "lstCards";
			this.lstCards.Size = new Size(360, 220);
			this.lstCards.TabIndex = 0;
			this.lstCards.View = View.Details;
			this.lstCards.Columns.Add(FirebirdTable.str_id, 60, HorizontalAlignment.Right);
			this.lstCards.Columns.Add(EvreMex.Plugin.Properties.Resources.str_AttrTitle, 200);
			this.lstCards.Columns.Add(FirebirdTable.str_refid, 80, HorizontalAlignment.Right);
			this.lstCards.DoubleClick += new EventHandler(this.btnOK_Click);
			// btnOK
			this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnOK.Location = new Point(216, 240);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.Text = EvreMex.Plugin.Properties.Resources.str_OK;
			this.btnOK.TabIndex = 1;
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			// btnCancel
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(297, 240);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.Text = EvreMex.Plugin.Properties.Resources.str_Cancel;
			this.btnCancel.TabIndex = 2;
			// SelCardForm
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(384, 275);
			this.Controls.Add(this.lstCards);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "SelCardForm";
			this.Text = EvreMex.DBForm.Properties.Resources.str_AppendExistCard;
			this.ResumeLayout(false);
		}
	}
}
