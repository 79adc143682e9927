/*
 * Defines three form parts, a combo box, a radio button group and a tab control, each built from
 * tagged records read from a BinaryReader until TAG_END. Tags that SetBasicParam does not accept
 * are handled by the part itself or skipped with ReadUnknownData. CreateControl then builds the
 * WinForms control and stores it in the shared control field before calling the base. The combo
 * and radio parts report a column type through SQLTypeDefine, save their starting value in
 * InitalizeValue so that Modified can compare it with the current value, and move selection
 * changes onto the UI thread with Invoke.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using EvreMex.Plugin;
using System.Windows.Forms;
using System.ComponentModel;
using EvreMex.Database;
using System.Drawing.Drawing2D;
using System.Reflection;

namespace EvreMex.DBForm
{
	/// <summary>
	/// コンボボックスパーツのふるまいを実装する
	/// </summary>
	public class DBComboParts : DBPartsOnForm
	{
		#region イベント定義
		/// <summary>
		/// 対応テーブルの変更を行おうとした場合のイベント
		/// </summary>
		public event EventHandler ChangeRelation;
		/// <summary>
		/// 対応テーブルの解除をした場合のイベント
		/// </summary>
		public event EventHandler RemoveRelation;
		#endregion

		/// <summary>
		/// The combo box has no tags of its own, so every tag that SetBasicParam rejects is
		/// skipped.
		/// </summary>
		public DBComboParts(BinaryReader r)
		{
			while (true)
			{
				byte tag = r.ReadByte();
				if (tag == (byte)PartsDataTags.TAG_END)
					break;

				if (!SetBasicParam(tag, r))
					ReadUnknownData(r);
			}
		}
		#region レイアウト
		public override void CreateControl(Control parent)
		{
			var c = new DBComboBox();
			// The item height comes from the stored bounds minus the vertical margin; for example,
			// a height of 24 with a vertical margin of 6 gives 18.
			c.ItemHeight = bounds.Height - c.Margin.Vertical;
			// The control field is set before the base call, so the base works on the new combo
			// box.
			control = c;
			base.CreateControl(parent);
		}

		protected override void CreateMenu()
		{
			menu = new ContextMenuStrip();
			var item = menu.Items.Add(Properties.Resources.str_ChangeRelation);
			item.Click += (param0, param1) =>
				{
					if (ChangeRelation != null)
						ChangeRelation(this, new EventArgs());
				};
			cmRemoveRelation = (ToolStripMenuItem)menu.Items.Add(Properties.Resources.str_RemoveRelation);
			cmRemoveRelation.Click += (param0, param1) =>
				{
					if (RemoveRelation != null)
						RemoveRelation(this, new EventArgs());
				};
			// The remove item is made visible again each time the menu opens, so it always matches
			// the current relation state.
			menu.Opening += new System.ComponentModel.CancelEventHandler(OnCMenuOpening);
			base.CreateMenu();
		}
		ToolStripMenuItem cmRemoveRelation = null;

		void OnCMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			cmRemoveRelation.Visible = ComboBox.IsRelated;
		}
		#endregion
		public override SQLTypeDefine SQLTypeDefine
		{
			get
			{
				// The column stores the id of the selected item, which is why its type is INTEGER.
				return new SQLTypeDefine(){name = name, deftype = "INTEGER"};
			}
		}
		public DBComboBox ComboBox
		{
			get
			{
				return (DBComboBox)control;
			}
		}
		public override void InitalizeValue(Hashtable entries)
		{
			base.InitalizeValue(entries);
			// The starting value is saved so that Modified can later compare it with the current
			// value.
			beginPosition = (int)Value;
		}
		delegate DBAttributedData SelectedItemHandler();
		DBAttributedData GetSelectedItem()
		{
			var o = ComboBox;
			// Off the UI thread, the method calls itself again through Invoke and casts the
			// returned object back to the item type.
			if (o.InvokeRequired)
			{
				var r = o.Invoke(new SelectedItemHandler(GetSelectedItem));
				return r as DBAttributedData;
			}
			else
				return ComboBox.SelectedItem as DBAttributedData;
		}
		public override object Value
		{
			get
			{
				if (!ComboBox.Enabled) //無効ならレコード追加時なので最初に見つかったものを使用する
					return beginPosition;
				DBAttributedData data = GetSelectedItem();
				if (data != null)
					return data.id;
				// When nothing is selected, the value is 0.
				return 0;
			}
			set
			{
				// An int id is turned into a list index through the cache; an index outside the
				// item range, such as -1, clears the selection. Any other value, or a missing
				// cache, selects the first item, and an empty list leaves the selection unchanged.
				if (value is int && ComboBox.Cache != null)
				{
					var id = (int)value;
					var index = ComboBox.Cache.Find(id);
					if (index >= 0 && index < ComboBox.Items.Count)
						SetValue(index);
					else
						SetValue(-1);
				}
				else
				{
					if (ComboBox.Items.Count > 0)
						SetValue(0);
				}
			}
		}
		void SetValue(int i)
		{
			// This uses the same pattern as GetSelectedItem: it re-enters itself on the UI thread
			// and then sets the index there.
			if (control.InvokeRequired)
			{
				control.Invoke((MethodInvoker)(()=>{SetValue(i); }));
				return;
			}
			ComboBox.SelectedIndex = i;
		}
		int beginPosition;
		public override bool Modified
		{
			get
			{
				// While the box is disabled, Value returns beginPosition, so Modified is false.
				return beginPosition != (int)this.Value;
			}
		}
		FirebirdTable relation_table = null;
		/// <summary>
		/// The attached table's cache is what the Value setter uses to map ids to indices.
		/// </summary>
		public void AttachTable(FirebirdTable table)
		{
			relation_table = table;
			ComboBox.AttachComboBoxCache(table.ComboBoxCache);
		}
		public void DetachTable(bool remove_reference)
		{
			// The table's reference to this part's name is removed only when a table is attached
			// and remove_reference is true; the cache is detached in every case.
			if (relation_table != null)
			{
				if (remove_reference)
				{
					relation_table.RemoveComboReference(name);
				}
			}
			relation_table = null;
			ComboBox.DetachComboBoxCache();
		}
	}



	/// <summary>
	/// ラジオボタンパーツの振る舞いを実装する
	/// </summary>
	public class DBRadioParts : DBPartsOnForm
	{
		public delegate void RadioChangedHandler(object sender, EventArgs e);
		public event RadioChangedHandler OnRadioChanged;
		/// <summary>
		/// This holds the index selected right after InitalizeValue and is compared by Modified.
		/// </summary>
		int beginIndex;
		bool vertical;
		string[] candidates;
		bool asinteger;
		/// <summary>
		/// The array follows the panel's child order, and any child that is not a RadioButton
		/// becomes null.
		/// </summary>
		public RadioButton[] Radios
		{
			get
			{
				var panel = (FlowLayoutPanel)control;
				var radios = new RadioButton[panel.Controls.Count];
				for (int i = 0 ; i < radios.Length ; i++)
					radios[i] = panel.Controls[i] as RadioButton;
				return radios;
			}
		}
		public bool VerticalOrder
		{
			get
			{
				return vertical;
			}
		}
		public string[] Candidates
		{
			get
			{
				return candidates;
			}
		}
		public bool AsInteger
		{
			get
			{
				return asinteger;
			}
		}
		public DBRadioParts(BinaryReader r)
		{
			while (true)
			{
				byte tag = r.ReadByte();
				if (tag == (byte)PartsDataTags.TAG_END)
					break;
				if (!SetBasicParam(tag, r))
					switch (tag)
					{
						case (byte)PartsDataTags.TAG_RADIOBUTTON_CANDIDATE:
							ReadData(r, out candidates);
							break;
						case (byte)PartsDataTags.TAG_RADIOBUTTON_VERTICAL:
							ReadData(r, out vertical);
							break;
						case (byte)PartsDataTags.TAG_RADIOBUTTON_ASINTEGER:
							ReadData(r, out asinteger);
							break;
						default:
							ReadUnknownData(r);
							break;
					}
			}
		}
		public override void CreateControl(Control parent)
		{
			var panel = new FlowLayoutPanel();
			if (vertical)
				panel.FlowDirection = FlowDirection.TopDown;
			else
				panel.FlowDirection = FlowDirection.LeftToRight;
			control = panel;
			// An empty candidate list is replaced by a single "Nothing" button, so the panel
			// always has at least one button.
			if (candidates.Length == 0)
			{
				candidates = new string[1];
				candidates[0] = "Nothing";
			}
			foreach (var str in candidates)
			{
				var r = new RadioButton();
				r.Name = r.Text = str;
				r.AutoSize = true;
				// Each button's CheckedChanged is passed on as OnRadioChanged with the button as
				// sender, so one click can raise it twice: once for the button that clears and
				// once for the button that becomes checked.
				r.CheckedChanged += new EventHandler(OnCheckedChanged);
				panel.Controls.Add(r);
			}
			base.CreateControl(parent);
		}
		public override SQLTypeDefine SQLTypeDefine {
			get
			{
				// The index is stored as SMALLINT and the text as VARCHAR(100).
				return new SQLTypeDefine(){name = name, deftype = asinteger ? "SMALLINT" : "VARCHAR(100)"};
			}
		}
		void OnCheckedChanged(object sender, EventArgs e)
		{
			if (OnRadioChanged != null)
				OnRadioChanged(sender, e);
		}
		public int SelectedIndex
		{
			get
			{
				var panel = (FlowLayoutPanel)control;
				int i = 0;
				// This returns the position of the first checked button; for example, the third
				// button gives 2. With none checked it returns 0, the same as the first button.
				foreach (RadioButton l in panel.Controls)
				{
					if (l.Checked)
						return i;
					i++;
				}
				return 0;
			}
			set
			{
				var panel = (FlowLayoutPanel)control;
				// Indexes at or beyond the number of buttons are ignored.
				if (value < panel.Controls.Count)
					((RadioButton)panel.Controls[value]).Checked = true;
			}
		}
		public string SelectedText
		{
			get
			{
				var panel = (FlowLayoutPanel)control;
				// When no button is checked, this returns the text of the first button.
				return panel.Controls[SelectedIndex].Text;
			}
			set
			{
				var panel = (FlowLayoutPanel)control;
				foreach (RadioButton l in panel.Controls)
				{
					// Only the first button with matching text is checked; if none matches, the
					// selection stays as it is.
					if (l.Text == value)
					{
						l.Checked = true;
						break;
					}
				}
			}
		}
		public override void InitalizeValue(Hashtable entries)
		{
			base.InitalizeValue(entries);
			beginIndex = SelectedIndex;
		}
		public override object Value
		{
			get
			{
				if (asinteger)
					return SelectedIndex;
				else
					return SelectedText;
			}
			set
			{
				SetValue(value);
			}
		}
		void SetValue(object value)
		{
			if (control.InvokeRequired)
			{
				control.Invoke((MethodInvoker)(()=>{SetValue(value); }));
				return;
			}
			// Null selects the first button, an Int16 or int selects by index, and any other value
			// is matched by its text.
			if (value == null)
			{
				SelectedIndex = 0;
				return;
			}
			if (value is Int16 || value is int)
				SelectedIndex = Convert.ToInt32(value);
			else
				SelectedText = value.ToString();
		}
		public override bool Modified
		{
			get
			{
				// Indexes are compared even when the value is stored as text.
				return SelectedIndex != beginIndex;
			}
		}
	}

	

	/// <summary>
	/// タブパーツの振る舞いを実装する
	/// </summary>
	public class DBTabParts : DBPartsOnForm
	{
		TabAlignment tabalign;
		public AllRoundTabControl Tab
		{
			get
			{
				return (AllRoundTabControl)control;
			}
		}
		public List<TabPageData> Pages
		{
			get
			{
				return pages;
			}
		}
		List<TabPageData> pages = new List<TabPageData>();

		public DBTabParts(BinaryReader r)
		{
			while (true)
			{
				byte tag = r.ReadByte();
				if (tag == (byte)PartsDataTags.TAG_END)
					break;
				if (!SetBasicParam(tag, r))
					switch (tag)
					{
						case (byte)PartsDataTags.TAG_TAB_ALIGNMENT:
							byte a;
							ReadData(r, out a);
							// The alignment is stored as one byte and cast directly to
							// TabAlignment.
							tabalign = (TabAlignment)a;
							break;
						case (byte)PartsDataTags.TAG_TAB_PAGEINFO:
							// The UInt32 after the page-info tag is read and discarded; the inner
							// loop then reads page records until it reaches its own TAG_END.
							r.ReadUInt32();
							while (true)
							{
								byte tag2 = r.ReadByte();
								if (tag2 == (byte)PartsDataTags.TAG_END)
									break;
								switch (tag2)
								{
									case (byte)PartsDataTags.TAG_TABPAGE_HEADER:
										// Each page header holds a name, then a UInt16 count of
										// parts, each part being a type byte and a UInt32 length
										// followed by its data; a count of 0 gives a page with no
										// parts.
										TabPageData d = new TabPageData();
										ReadData(r, out d.name);
										d.parts = new List<DBPartsOnForm>();
										for (UInt16 l = r.ReadUInt16() ; l > 0 ; l--)
										{
											var partsType = r.ReadByte();
											r.ReadUInt32();	//length
											DBPartsOnForm p = DBFormData.CreateParts(partsType, r);
											// Parts that CreateParts returns as null are dropped.
											if (p != null)
												d.parts.Add(p);
										}
										pages.Add(d);
										break;
									default:
										ReadUnknownData(r);
										break;
								}
							}
							break;
						default:
							ReadUnknownData(r);
							break;
					}
			}
		}
		public override void CreateControl(Control parent)
		{
			var tab = new AllRoundTabControl();
			control = tab;
			tab.Alignment = tabalign;
			// One tab page is added for each page, using its name and the order in which the pages
			// were read; the page's parts are not added to it here.
			foreach (var p in pages)
				tab.TabPages.Add(p.name);
					
			base.CreateControl(parent);
		}
		public TabAlignment TabAlign
		{
			get
			{
				return tabalign;
			}
			// The setter only changes the field, and the value takes effect when CreateControl
			// runs.
			set
			{
				tabalign = value;
			}
		}
	}
}
