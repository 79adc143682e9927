/*
 * Builds one row of a search form and a dialog for typing a WHERE clause by hand. A row lets the
 * user pick a target field, shows the value editor that fits that field, and can either write an
 * SQL condition fragment or export and import its settings as a string array. Rows sit side by
 * side in one parent and are reordered by dragging their drag label; after a drop, the first row
 * in the parent's collection has its AND/OR choice disabled. StringDefCtrl is the free-text
 * editor, building either an equality test or a LIKE test with escaped wildcards. SQLForm shows a
 * fixed SELECT part and, when it closes, joins that part with the typed WHERE text into one
 * command.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using EvreMex.Database;
using EvreMex.Plugin;

namespace EvreMex.DBForm.List
{
	public class SearchRevControl : UserControl
	{
		/// <summary>
		/// Backing delegate for PanelActivate, raised when the row gains focus and after a drop
		/// onto it.
		/// </summary>
		event EventHandler cr;
		public event EventHandler PanelActivate
		{
			add { cr += value; }
			remove { cr -= value; }
		}

		/// <summary>
		/// Marks this row as active by darkening its drag label; RemoveActive restores the normal
		/// color.
		/// </summary>
		private void OnEnter(object sender, EventArgs e)
		{
			lblDrag.BackColor = SystemColors.ControlDark;

			if (cr != null)
			{
				cr(this, new EventArgs());
			}
		}

		public void RemoveActive()
		{
			lblDrag.BackColor = SystemColors.Control;
		}

		/// <summary>
		/// Press location on lblDrag that arms a drag; Point.Empty means no drag is pending.
		/// </summary>
		Point mpos = Point.Empty;

		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			// Only data carrying a SearchRevControl is accepted, so other drag sources get no drop
			// effect.
			if (drgevent.Data.GetData(typeof(SearchRevControl)) != null)
			{
				drgevent.Effect = DragDropEffects.Move;
			}
			base.OnDragEnter(drgevent);
		}

		protected override void OnDragOver(DragEventArgs drgevent)
		{
			base.OnDragOver(drgevent);

			if (drgevent.Data.GetData(typeof(SearchRevControl)) != null)
			{
				Control ctrl = this.Parent;

				// Moves the dragged row to this row's index while the pointer is still moving, so
				// the order updates live; dragging the row at index 3 over the row at index 1 puts
				// it at 1 and shifts the others down.
				int idx = ctrl.Controls.GetChildIndex(this);
				ctrl.Controls.SetChildIndex((Control)drgevent.Data.GetData(typeof(SearchRevControl)), idx);
			}
		}

		private void lblDrag_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				this.Focus();
				mpos = e.Location;
			}
			else
			{
				mpos = Point.Empty;
			}
		}

		private void lblDrag_MouseMove(object sender, MouseEventArgs e)
		{
			if (mpos != Point.Empty)
			{
				Size dragsize = SystemInformation.DragSize;
				// The box is the system drag size centered on the press point; with a 4x4 size and
				// a press at (10,10) it spans 8 to 11 on each axis, so moving to (12,10) leaves it
				// and starts the drag.
				Rectangle rect = new Rectangle(
						mpos.X - dragsize.Width / 2,
						mpos.Y - dragsize.Height / 2,
						dragsize.Width, dragsize.Height);
				if (!rect.Contains(e.X, e.Y))
				{
					this.DoDragDrop(this, DragDropEffects.All);
					// Disarms so that one press starts at most one drag.
					mpos = Point.Empty;
				}
			}
		}

		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			bool toplevel = true;
			// The loop casts every child to SearchRevControl, so the parent must hold only such
			// rows; the first in collection order gets its operator disabled and every later row
			// gets it enabled.
			foreach (SearchRevControl ctrl in this.Parent.Controls)
			{
				ctrl.EnableOperator(!toplevel);
				toplevel = false;
			}

			if (cr != null)
			{
				cr(this, new EventArgs());
			}

			base.OnDragDrop(drgevent);
		}

		public void EnableOperator(bool enable)
		{
			rdoAnd.Enabled = rdoOr.Enabled = enable;
		}

		public SearchRevControl(FirebirdTable table, List<DBPartsOnForm> partslist)
		{
			InitializeComponent();

			this.table = table;

			// The id column always comes first, so index 0 is a string and the other items are
			// parts; selecting index 0 fires the change handler, which shows the numeric editor.
			cmbTarget.Items.Add(FirebirdTable.str_id);
			cmbTarget.Items.AddRange(partslist.ToArray());
			cmbTarget.SelectedIndex = 0;

			defchk.Width = 
			defcmb.Width = defdate.Width = defnum.Width = defradio.Width = defstr.Width = cmbTarget.Width;
		}

		FirebirdTable table;
		/// <summary>
		/// Hides every editor and then shows exactly one chosen by the selected item's type; which
		/// editor is visible is how AppendSQLQuery, Value and SetValue later tell the active one
		/// apart.
		/// </summary>
		private void cmbTarget_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.SuspendLayout();

			defchk.Visible = false;
			defstr.Visible = false;
			defnum.Visible = false;
			defcmb.Visible = false;
			defdate.Visible = false;
			defradio.Visible = false;

			ISQLSearch ctrl;
			if (cmbTarget.SelectedItem is string)
			{
				defnum.Reset(SimpleTextType.Integer);
				defnum.Visible = true;
				ctrl = defnum;
				ctrl.FieldName = FirebirdTable.str_id;
			}
			else
			{
				DBPartsOnForm item = (DBPartsOnForm)cmbTarget.SelectedItem;

				if (item is DBCalendarParts)
				{
					DBCalendarParts calender = (DBCalendarParts)item;

					defdate.Reset(calender.DateFormat);
					defdate.Visible = true;
					ctrl = defdate;
				}
				else if (item is DBComboParts)
				{
					// For a combo part, the editor is filled from the referenced table's
					// attributed parts.
					string reftable = table.GetReferenceComboTableName(item.Name);
					FirebirdTable list = new FirebirdTable(table.Database, reftable);

					Dictionary<DBAttrType, string> dict = list.GetAttributedParts(DBAttrType.All);

					defcmb.Reset(reftable, dict);
					defcmb.Visible = true;
					ctrl = defcmb;
				}
				else if (item is DBInternalListParts)
				{
					string reftable = table.GetReferenceInListTableName(item.Name);
					FirebirdTable list = new FirebirdTable(table.Database, reftable);
					DBFormData data = new DBFormData(list);

					var parts = data.EnumAllParts();

					defcmb.Reset(reftable, parts);
					defcmb.Visible = true;
					ctrl = defcmb;
				}
				else if (item is DBTextParts && ((DBTextParts)item).InputType != SimpleTextType.String)	// Number
				{
					defnum.Reset(((DBTextParts)item).InputType);
					defnum.Visible = true;
					ctrl = defnum;
				}
				else
				{
					if (item is DBCheckParts)
					{
						defchk.Reset();
						defchk.Visible = true;
						ctrl = defchk;
					}
					else if (item is DBRadioParts)
					{
						defradio.Reset((DBRadioParts)item);
						defradio.Visible = true;
						ctrl = defradio;
					}
					else
					{
						defstr.Reset();
						defstr.Visible = true;
						ctrl = defstr;
					}
				}

				ctrl.FieldName = item.Name;
			}

			// Every editor writes its field qualified as T.<field>.
			ctrl.TableName = "T";
			this.ResumeLayout();
		}

		protected override void OnResize(EventArgs e)
		{
			int width = this.ClientSize.Width;

			// The combo stretches to 10 px from the right edge, and NOT, OR and AND are
			// right-aligned with 10 px gaps; with a width of 400 and chkNot 50 wide, chkNot.Left
			// is 340.
			cmbTarget.Width = width - cmbTarget.Left - 10;

			lblSep.Width = width - lblSep.Left;

			defcmb.Width = defdate.Width = defnum.Width = defradio.Width = defstr.Width = cmbTarget.Width;

			chkNot.Left = width - 10 - chkNot.Width;
			rdoOr.Left = chkNot.Left - 10 - rdoOr.Width;
			rdoAnd.Left = rdoOr.Left - 10 - rdoAnd.Width;

			base.OnResize(e);
		}

		/// <summary>
		/// Writes an optional connector, an optional NOT and then the active editor's condition; a
		/// row with disabled radios writes no AND or OR. When the combo editor is active, its
		/// reference name is added to reftable.
		/// </summary>
		public void AppendSQLQuery(StringBuilder sb, List<string> reftable)
		{
			if (rdoAnd.Enabled && rdoAnd.Checked)
			{
				sb.Append(" AND");
			}
			else if (rdoOr.Enabled && rdoOr.Checked)
			{
				sb.Append(" OR");
			}

			if (chkNot.Checked)
			{
				sb.Append(" NOT");
			}

			sb.Append(" ");
			ISQLSearch ctrl = null;
			if (defchk.Visible)
			{
				ctrl = defchk;
			}
			else if (defcmb.Visible)
			{
				reftable.Add(defcmb.ReferenceName);
				ctrl = defcmb;
			}
			else if (defdate.Visible)
			{
				ctrl = defdate;
			}
			else if (defnum.Visible)
			{
				ctrl = defnum;
			}
			else if (defradio.Visible)
			{
				ctrl = defradio;
			}
			else
			{
				ctrl = defstr;
			}
			ctrl.AppendSQLValue(sb);
		}

		public string TargetName
		{
			get
			{
				object item = cmbTarget.SelectedItem;

				if (item is string)
				{
					return (string)item;
				}
				else
				{
					DBPartsOnForm part = (DBPartsOnForm)item;
					return part.Name;
				}
			}
		}

		/// <summary>
		/// Ignores whether the radios are enabled; OR with NOT checked gives "OR|NOT".
		/// </summary>
		public string Operation
		{
			get
			{
				string str;
				if (rdoAnd.Checked)
				{
					str = "AND";
				}
				else
				{
					str = "OR";
				}

				if (chkNot.Checked)
				{
					str += "|NOT";
				}

				return str;
			}
		}

		/// <summary>
		/// Uses the same visibility order as AppendSQLQuery; for the text editor the result is
		/// {"Text", text, position index}.
		/// </summary>
		public string[] Value
		{
			get
			{
				ISQLSearch ctrl = null;
				if (defchk.Visible)
				{
					ctrl = defchk;
				}
				else if (defcmb.Visible)
				{
					ctrl = defcmb;
				}
				else if (defdate.Visible)
				{
					ctrl = defdate;
				}
				else if (defnum.Visible)
				{
					ctrl = defnum;
				}
				else if (defradio.Visible)
				{
					ctrl = defradio;
				}
				else
				{
					ctrl = defstr;
				}
				return ctrl.ExportValues;
			}
		}

		/// <summary>
		/// Expects value[0] as target name, value[1] as operation and value[2] as editor type name,
		/// followed by editor data. Setting SelectedItem runs the change handler, so checking
		/// Visible confirms that the saved type matches the editor now shown. Returns false when no
		/// target matches, ignoring case, or when the types disagree.
		/// </summary>
		public bool SetValue(string[] value)
		{
			string name;
			DBPartsOnForm item = null;
			foreach (object t in cmbTarget.Items)
			{
				if (t is string)
				{
					name = (string)t;
				}
				else
				{
					item = (DBPartsOnForm)t;
					name = item.Name;
				}
				if (string.Compare(value[0], name, true) == 0)
				{
					cmbTarget.SelectedItem = t;

					string op = value[1];
					if (op.Contains("OR"))
					{
						rdoOr.Checked = true;
					}
					else
					{
						rdoAnd.Checked = true;
					}
					chkNot.Checked = op.Contains("NOT");

					if (value[2] == defstr.TypeName && defstr.Visible)
					{
						defstr.Reset(value[3], value[4]);
					}
					else if (value[2] == defchk.TypeName && defchk.Visible)
					{
						defchk.Reset(value[3]);
					}
					else if (value[2] == defcmb.TypeName && defcmb.Visible)
					{
						// The combo editor decides on its own whether restoring succeeded.
						return defcmb.Reset(item is DBInternalListParts, value);
					}
					else if (value[2] == defdate.TypeName && defdate.Visible)
					{
						defdate.Reset(((DBCalendarParts)item).DateFormat, value[3], value[4]);
					}
					else if (value[2] == defnum.TypeName && defnum.Visible)
					{
						defnum.Reset(value[3], value[4], value[5]);
					}
					else if (value[2] == defradio.TypeName && defradio.Visible)
					{
						defradio.Reset((DBRadioParts)item, value[3]);
					}
					else
					{
						return false;
					}

					return true;
				}
			}

			return false;
		}

		private System.ComponentModel.IContainer components = null;
		private Label lblSep;
		private ComboBox cmbTarget;
		private Label lblTarget;
		private DateDefCtrl defdate;
		private NumberDefCtrl defnum;
		private StringDefCtrl defstr;
		private Label lblOperator;
		private CheckBox chkNot;
		private RadioButton rdoAnd;
		private RadioButton rdoOr;
		private Label lblDrag;
		private CmbDefCtrl defcmb;
		private RadioDefCtrl defradio;
		private Label lblCondition;
		private CheckDefCtrl defchk;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchRevControl));
			this.lblSep = new Label();
			this.cmbTarget = new ComboBox();
			this.lblTarget = new Label();
			this.lblOperator = new Label();
			this.chkNot = new CheckBox();
			this.rdoAnd = new RadioButton();
			this.rdoOr = new RadioButton();
			this.lblDrag = new Label();
			this.lblCondition = new Label();
			this.defradio = new RadioDefCtrl();
			this.defcmb = new CmbDefCtrl();
			this.defstr = new StringDefCtrl();
			this.defnum = new NumberDefCtrl();
			this.defdate = new DateDefCtrl();
			this.defchk = new CheckDefCtrl();
			this.SuspendLayout();
			// 
			// lblSep
			// 
			this.lblSep.AccessibleDescription = null;
			this.lblSep.AccessibleName = null;
			resources.ApplyResources(this.lblSep, "lblSep");
			this.lblSep.BorderStyle = BorderStyle.Fixed3D;
			this.lblSep.Font = null;
			this.lblSep.Name = "lblSep";
			// 
			// cmbTarget
			// 
			this.cmbTarget.AccessibleDescription = null;
			this.cmbTarget.AccessibleName = null;
			resources.ApplyResources(this.cmbTarget, "cmbTarget");
			this.cmbTarget.BackgroundImage = null;
			this.cmbTarget.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbTarget.Font = null;
			this.cmbTarget.FormattingEnabled = true;
			this.cmbTarget.Name = "cmbTarget";
			this.cmbTarget.SelectedIndexChanged += new EventHandler(this.cmbTarget_SelectedIndexChanged);
			// 
			// lblTarget
			// 
			this.lblTarget.AccessibleDescription = null;
			this.lblTarget.AccessibleName = null;
			resources.ApplyResources(this.lblTarget, "lblTarget");
			this.lblTarget.Font = null;
			this.lblTarget.Name = "lblTarget";
			// 
			// lblOperator
			// 
			this.lblOperator.AccessibleDescription = null;
			this.lblOperator.AccessibleName = null;
			resources.ApplyResources(this.lblOperator, "lblOperator");
			this.lblOperator.Font = null;
			this.lblOperator.Name = "lblOperator";
			// 
			// chkNot
			// 
			this.chkNot.AccessibleDescription = null;
			this.chkNot.AccessibleName = null;
			resources.ApplyResources(this.chkNot, "chkNot");
			this.chkNot.BackgroundImage = null;
			this.chkNot.Font = null;
			this.chkNot.Name = "chkNot";
			this.chkNot.UseVisualStyleBackColor = true;
			// 
			// rdoAnd
			// 
			this.rdoAnd.AccessibleDescription = null;
			this.rdoAnd.AccessibleName = null;
			resources.ApplyResources(this.rdoAnd, "rdoAnd");
			this.rdoAnd.BackgroundImage = null;
			this.rdoAnd.Checked = true;
			this.rdoAnd.Font = null;
			this.rdoAnd.Name = "rdoAnd";
			this.rdoAnd.TabStop = true;
			this.rdoAnd.UseVisualStyleBackColor = true;
			// 
			// rdoOr
			// 
			this.rdoOr.AccessibleDescription = null;
			this.rdoOr.AccessibleName = null;
			resources.ApplyResources(this.rdoOr, "rdoOr");
			this.rdoOr.BackgroundImage = null;
			this.rdoOr.Font = null;
			this.rdoOr.Name = "rdoOr";
			this.rdoOr.UseVisualStyleBackColor = true;
			// 
			// lblDrag
			// 
			this.lblDrag.AccessibleDescription = null;
			this.lblDrag.AccessibleName = null;
			resources.ApplyResources(this.lblDrag, "lblDrag");
			this.lblDrag.BorderStyle = BorderStyle.FixedSingle;
			this.lblDrag.Font = null;
			this.lblDrag.Name = "lblDrag";
			this.lblDrag.MouseMove += new MouseEventHandler(this.lblDrag_MouseMove);
			this.lblDrag.MouseDown += new MouseEventHandler(this.lblDrag_MouseDown);
			// 
			// lblCondition
			// 
			this.lblCondition.AccessibleDescription = null;
			this.lblCondition.AccessibleName = null;
			resources.ApplyResources(this.lblCondition, "lblCondition");
			this.lblCondition.Font = null;
			this.lblCondition.Name = "lblCondition";
			// 
			// defradio
			// 
			this.defradio.AccessibleDescription = null;
			this.defradio.AccessibleName = null;
			resources.ApplyResources(this.defradio, "defradio");
			this.defradio.BackgroundImage = null;
			this.defradio.FieldName = null;
			this.defradio.Font = null;
			this.defradio.Name = "defradio";
			this.defradio.TableName = null;
			// 
			// defcmb
			// 
			this.defcmb.AccessibleDescription = null;
			this.defcmb.AccessibleName = null;
			resources.ApplyResources(this.defcmb, "defcmb");
			this.defcmb.BackgroundImage = null;
			this.defcmb.FieldName = null;
			this.defcmb.Font = null;
			this.defcmb.Name = "defcmb";
			this.defcmb.TableName = null;
			// 
			// defstr
			// 
			this.defstr.AccessibleDescription = null;
			this.defstr.AccessibleName = null;
			resources.ApplyResources(this.defstr, "defstr");
			this.defstr.BackgroundImage = null;
			this.defstr.FieldName = null;
			this.defstr.Font = null;
			this.defstr.Name = "defstr";
			// 
			// defnum
			// 
			this.defnum.AccessibleDescription = null;
			this.defnum.AccessibleName = null;
			resources.ApplyResources(this.defnum, "defnum");
			this.defnum.BackgroundImage = null;
			this.defnum.FieldName = null;
			this.defnum.Font = null;
			this.defnum.Name = "defnum";
			// 
			// defdate
			// 
			this.defdate.AccessibleDescription = null;
			this.defdate.AccessibleName = null;
			resources.ApplyResources(this.defdate, "defdate");
			this.defdate.BackgroundImage = null;
			this.defdate.FieldName = null;
			this.defdate.Font = null;
			this.defdate.Name = "defdate";
			// 
			// defchk
			// 
			this.defchk.AccessibleDescription = null;
			this.defchk.AccessibleName = null;
			resources.ApplyResources(this.defchk, "defchk");
			this.defchk.BackgroundImage = null;
			this.defchk.FieldName = null;
			this.defchk.Font = null;
			this.defchk.Name = "defchk";
			// 
			// SearchRevControl
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			this.AllowDrop = true;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = SystemColors.Control;
			this.BackgroundImage = null;
			this.Controls.Add(this.defchk);
			this.Controls.Add(this.defradio);
			this.Controls.Add(this.defcmb);
			this.Controls.Add(this.lblDrag);
			this.Controls.Add(this.chkNot);
			this.Controls.Add(this.rdoAnd);
			this.Controls.Add(this.rdoOr);
			this.Controls.Add(this.defstr);
			this.Controls.Add(this.defnum);
			this.Controls.Add(this.defdate);
			this.Controls.Add(this.lblOperator);
			this.Controls.Add(this.lblCondition);
			this.Controls.Add(this.lblTarget);
			this.Controls.Add(this.cmbTarget);
			this.Controls.Add(this.lblSep);
			this.Font = null;
			this.Name = "SearchRevControl";
			this.Enter += new EventHandler(this.OnEnter);
			this.ResumeLayout(false);
		}
	}

	public class StringDefCtrl : UserControl, ISQLSearch
	{
		private string fieldname;
		private string tablename;

		public StringDefCtrl()
		{
			InitializeComponent();
			// Defaults to the first match position.
			cmbPos.SelectedIndex = 0;
		}

		public string Value
		{
			get { return txtCondition.Text; }
		}

		public WordScene Scene
		{
			// The item order in cmbPos must follow the WordScene enum order, because the index is
			// cast directly.
			get { return (WordScene)cmbPos.SelectedIndex; }
		}

		#region ISQLSearch メンバ

		public string FieldName
		{
			get { return fieldname; }
			set { fieldname = value; }
		}

		public string TableName
		{
			get { return tablename; }
			set { tablename = value; }
		}

		public void Reset()
		{
			txtCondition.Text = string.Empty;
		}

		public void Reset(string text, string pos)
		{
			txtCondition.Text = text;
			// pos is the index string written by ExportValues; int.Parse throws on text that is
			// not a number.
			cmbPos.SelectedIndex = int.Parse(pos);
		}

		public void AppendSQLValue(StringBuilder sqlcmd)
		{
			// Doubling single quotes keeps the text inside the SQL string literal.
			string val = txtCondition.Text.Replace("'", "''");

			WordScene sc = this.Scene;
			if (sc == WordScene.Entirety)
			{
				// 完全一致
				sqlcmd.AppendFormat("{0}.{1}='{2}'", tablename, fieldname, val);
			}
			else
			{
				// Backslashes are escaped first so the ones added before % and _ are not doubled;
				// "50%_a" with Head becomes '50\%\_a%' with ESCAPE '\'.
				val = val.Replace("\\", "\\\\");
				val = val.Replace("%", "\\%");
				val = val.Replace("_", "\\_");
				switch (sc)
				{
					case WordScene.Head:	// 前方一致
						val += "%";
						break;

					case WordScene.Tail:	// 後方一致
						val = "%" + val;
						break;

					default:	// 部分一致
						val = "%" + val + "%";
						break;
				}
				sqlcmd.AppendFormat("{0}.{1} LIKE '{2}' ESCAPE '\\'", tablename, fieldname, val);
			}
		}

		public string TypeName
		{
			get { return "Text"; }
		}

		public string[] ExportValues
		{
			get
			{
				// SetValue reads this type name at index 2 and the text and position at 3 and 4.
				return new string[]
				{
					this.TypeName, txtCondition.Text, cmbPos.SelectedIndex.ToString()
				};
			}
		}

		#endregion

		private System.ComponentModel.IContainer components = null;
		private TextBox txtCondition;
		private ComboBox cmbPos;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StringDefCtrl));
			this.txtCondition = new TextBox();
			this.cmbPos = new ComboBox();
			this.SuspendLayout();
			// 
			// txtCondition
			// 
			this.txtCondition.AccessibleDescription = null;
			this.txtCondition.AccessibleName = null;
			resources.ApplyResources(this.txtCondition, "txtCondition");
			this.txtCondition.BackgroundImage = null;
			this.txtCondition.Font = null;
			this.txtCondition.Name = "txtCondition";
			// 
			// cmbPos
			// 
			this.cmbPos.AccessibleDescription = null;
			this.cmbPos.AccessibleName = null;
			resources.ApplyResources(this.cmbPos, "cmbPos");
			this.cmbPos.BackgroundImage = null;
			this.cmbPos.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbPos.Font = null;
			this.cmbPos.FormattingEnabled = true;
			this.cmbPos.Items.AddRange(new object[] {
				resources.GetString("cmbPos.Items"),
				resources.GetString("cmbPos.Items1"),
				resources.GetString("cmbPos.Items2"),
				resources.GetString("cmbPos.Items3")});
			this.cmbPos.Name = "cmbPos";
			// 
			// StringDefCtrl
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this.cmbPos);
			this.Controls.Add(this.txtCondition);
			this.Font = null;
			this.Name = "StringDefCtrl";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}

	public class SQLForm : Form
	{
		private string select;

		public SQLForm(string select)
		{
			InitializeComponent();
			this.select = select;
			// The SELECT keyword is shown only in the box; select itself is kept without it.
			txtSelect.Text = "SELECT " + select;
		}

		string sqlcmd = string.Empty;
		public string SQLCommand
		{
			get { return sqlcmd; }
		}

		/// <summary>
		/// Runs on every close, including Cancel, and builds select, a space if missing, "WHERE ",
		/// the typed text and a trailing semicolon if missing; "* FROM T" with "ID=1" gives "* FROM
		/// T WHERE ID=1;", without the SELECT keyword.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(select);
			if (!this.select.EndsWith(" "))
			{
				sb.Append(" ");
			}
			sb.Append("WHERE ");
			sb.Append(txtWhere.Text);
			if (!txtWhere.Text.EndsWith(";"))
			{
				sb.Append(";");
			}
			sqlcmd = sb.ToString();

			base.OnClosing(e);
		}

		private System.ComponentModel.IContainer components = null;
		private TextBox txtFrom;
		private Label lblWhere;
		private TextBox txtWhere;
		private Button btnCancel;
		private Button btnSearch;
		private Label label3;
		private TextBox txtSelect;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SQLForm));
			this.txtFrom = new TextBox();
			this.lblWhere = new Label();
			this.txtWhere = new TextBox();
			this.btnCancel = new Button();
			this.btnSearch = new Button();
			this.label3 = new Label();
			this.txtSelect = new TextBox();
			this.SuspendLayout();
			// 
			// txtFrom
			// 
			this.txtFrom.AccessibleDescription = null;
			this.txtFrom.AccessibleName = null;
			resources.ApplyResources(this.txtFrom, "txtFrom");
			this.txtFrom.BackgroundImage = null;
			this.txtFrom.Font = null;
			this.txtFrom.Name = "txtFrom";
			// 
			// lblWhere
			// 
			this.lblWhere.AccessibleDescription = null;
			this.lblWhere.AccessibleName = null;
			resources.ApplyResources(this.lblWhere, "lblWhere");
			this.lblWhere.Font = null;
			this.lblWhere.Name = "lblWhere";
			// 
			// txtWhere
			// 
			this.txtWhere.AccessibleDescription = null;
			this.txtWhere.AccessibleName = null;
			resources.ApplyResources(this.txtWhere, "txtWhere");
			this.txtWhere.BackgroundImage = null;
			this.txtWhere.Font = null;
			this.txtWhere.Name = "txtWhere";
			// 
			// btnCancel
			// 
			this.btnCancel.AccessibleDescription = null;
			this.btnCancel.AccessibleName = null;
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.BackgroundImage = null;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Font = null;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnSearch
			// 
			this.btnSearch.AccessibleDescription = null;
			this.btnSearch.AccessibleName = null;
			resources.ApplyResources(this.btnSearch, "btnSearch");
			this.btnSearch.BackgroundImage = null;
			this.btnSearch.DialogResult = DialogResult.OK;
			this.btnSearch.Font = null;
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.UseVisualStyleBackColor = true;
			// 
			// label3
			// 
			this.label3.AccessibleDescription = null;
			this.label3.AccessibleName = null;
			resources.ApplyResources(this.label3, "label3");
			this.label3.Font = null;
			this.label3.Name = "label3";
			// 
			// txtSelect
			// 
			this.txtSelect.AccessibleDescription = null;
			this.txtSelect.AccessibleName = null;
			resources.ApplyResources(this.txtSelect, "txtSelect");
			this.txtSelect.BackgroundImage = null;
			this.txtSelect.Font = null;
			this.txtSelect.Name = "txtSelect";
			this.txtSelect.ReadOnly = true;
			// 
			// SQLForm
			// 
			this.AcceptButton = this.btnSearch;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.txtSelect);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnSearch);
			this.Controls.Add(this.txtWhere);
			this.Controls.Add(this.txtFrom);
			this.Controls.Add(this.lblWhere);
			this.Controls.Add(this.label3);
			this.Font = null;
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.Icon = null;
			this.Name = "SQLForm";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
