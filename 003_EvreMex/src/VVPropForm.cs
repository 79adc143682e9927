/*
 * Dialog that edits one row of document properties stored in a Firebird table. The constructor
 * maps column names to text boxes with VARCHAR lengths and fills the boxes from the table,
 * ignoring any read failure. Closing with OK writes the boxes back, creating the table from the
 * same map if it does not exist.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;

using EvreMex.Database;
using EvreMex.Plugin;

namespace EvreMex
{
	public class VVPropForm : Form
	{
		private System.ComponentModel.IContainer components;
		private Label lblTitle;
		private Label lblSubtitle;
		private Label lblName;
		private Label lblAffiliation;
		private Label lblCategory;
		private Label lblKeyword;
		private Label lblComment;
		private Label lblAdmin;
		private TextBox txtTitle;
		private TextBox txtSubtitle;
		private TextBox txtName;
		private TextBox txtAdmin;
		private TextBox txtAffiliation;
		private TextBox txtCategory;
		private TextBox txtKeyword;
		private TextBox txtComment;
		private Label label1;
		private Button btnOK;
		private Button btnCancel;

		/// <summary>
		/// Pairs a column's SQL type with the text box that holds its value; for example, a length
		/// of 30 gives VARCHAR(30).
		/// </summary>
		private struct PropData {
			public string attr;
			public TextBox target;
			public PropData(int len, TextBox target) {
				this.attr = string.Format("VARCHAR({0})", len);
				this.target = target;
			}
		}
		private Firebird database;
		private Dictionary<string, PropData> propdata;

		public VVPropForm(Firebird database) {
			InitializeComponent();
			this.propdata = new Dictionary<string, PropData>();
			// The key set decides which result columns are loaded and which columns are created
			// and saved. Keys are compared case-sensitively, so a column name returned in
			// different case is skipped on load.
			propdata[Firebird.str_title] = new PropData(30, this.txtTitle);
			propdata["SUBTITLE"] = new PropData(30, this.txtSubtitle);
			propdata["NAME"] = new PropData(30, this.txtName);
			propdata["ADMINISTRATOR"] = new PropData(30, this.txtAdmin);
			propdata["AFFILIATION"] = new PropData(30, this.txtAffiliation);
			propdata["CATEGORY"] = new PropData(30, this.txtCategory);
			propdata["KEYWORD"] = new PropData(100, this.txtKeyword);
			propdata["COMMENT"] = new PropData(500, this.txtComment);

			this.database = database;

			try {
				string sql = string.Format("SELECT * FROM {0};", Firebird.str_vvproperty);
				IFbResult res = database.ExecCommand(sql);
				// Each row is a Hashtable mapping column to value. If there are several rows,
				// later rows overwrite earlier ones in the boxes.
				foreach (System.Collections.Hashtable table in res) {
					foreach (System.Collections.DictionaryEntry e in table) {
						string col = e.Key.ToString();
						if (this.propdata.ContainsKey(col)) {
							this.propdata[col].target.Text = e.Value.ToString();
						}
					}
				}
				res.Close();
			} catch (Exception) {
			}
		}

		private void SaveProperty() {
			// パラメータを保存
			int index = 0;
			// One row of column-name to current-text pairs, in the dictionary's enumeration order;
			// the same order builds the CREATE TABLE column list below.
			System.Collections.DictionaryEntry[][] data = new System.Collections.DictionaryEntry[1][];
			data[0] = new System.Collections.DictionaryEntry[this.propdata.Count];
			foreach (KeyValuePair<string, PropData> kv in this.propdata) {
				data[0][index] = new System.Collections.DictionaryEntry(kv.Key, kv.Value.target.Text);
				index++;
			}

			if (!database.ExistTable(Firebird.str_vvproperty)) {
				StringBuilder sql = new StringBuilder();
				sql.AppendFormat("CREATE TABLE {0} (", Firebird.str_vvproperty);
				bool first = true;
				foreach (KeyValuePair<string, PropData> kv in this.propdata) {
					if (!first) {
						sql.Append(", ");
					} else {
						first = false;
					}
					sql.AppendFormat("{0} {1}", kv.Key, kv.Value.attr);
				}
				sql.Append(");");
				this.database.ExecNonQuery(sql.ToString());
				FirebirdTable table = new FirebirdTable(this.database, Firebird.str_vvproperty);
				table.Insert(data);
			} else {
				FirebirdTable table = new FirebirdTable(this.database, Firebird.str_vvproperty);
				table.Update(data);
			}
		}

		protected override void OnClosed(EventArgs e) {
			// Only OK saves, and any database exception from SaveProperty propagates out of
			// OnClosed.
			if (this.DialogResult == DialogResult.OK) {
				SaveProperty();
			}
			base.OnClosed(e);
		}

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VVPropForm));
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblSubtitle = new System.Windows.Forms.Label();
			this.lblName = new System.Windows.Forms.Label();
			this.lblAffiliation = new System.Windows.Forms.Label();
			this.lblCategory = new System.Windows.Forms.Label();
			this.lblKeyword = new System.Windows.Forms.Label();
			this.lblComment = new System.Windows.Forms.Label();
			this.lblAdmin = new System.Windows.Forms.Label();
			this.txtTitle = new System.Windows.Forms.TextBox();
			this.txtSubtitle = new System.Windows.Forms.TextBox();
			this.txtName = new System.Windows.Forms.TextBox();
			this.txtAdmin = new System.Windows.Forms.TextBox();
			this.txtAffiliation = new System.Windows.Forms.TextBox();
			this.txtCategory = new System.Windows.Forms.TextBox();
			this.txtKeyword = new System.Windows.Forms.TextBox();
			this.txtComment = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			resources.ApplyResources(this.lblTitle, "lblTitle");
			this.lblTitle.Name = "lblTitle";
			// 
			// lblSubtitle
			// 
			resources.ApplyResources(this.lblSubtitle, "lblSubtitle");
			this.lblSubtitle.Name = "lblSubtitle";
			// 
			// lblName
			// 
			resources.ApplyResources(this.lblName, "lblName");
			this.lblName.Name = "lblName";
			// 
			// lblAffiliation
			// 
			resources.ApplyResources(this.lblAffiliation, "lblAffiliation");
			this.lblAffiliation.Name = "lblAffiliation";
			// 
			// lblCategory
			// 
			resources.ApplyResources(this.lblCategory, "lblCategory");
			this.lblCategory.Name = "lblCategory";
			// 
			// lblKeyword
			// 
			resources.ApplyResources(this.lblKeyword, "lblKeyword");
			this.lblKeyword.Name = "lblKeyword";
			// 
			// lblComment
			// 
			resources.ApplyResources(this.lblComment, "lblComment");
			this.lblComment.Name = "lblComment";
			// 
			// lblAdmin
			// 
			resources.ApplyResources(this.lblAdmin, "lblAdmin");
			this.lblAdmin.Name = "lblAdmin";
			// 
			// txtTitle
			// 
			resources.ApplyResources(this.txtTitle, "txtTitle");
			this.txtTitle.Name = "txtTitle";
			// 
			// txtSubtitle
			// 
			resources.ApplyResources(this.txtSubtitle, "txtSubtitle");
			this.txtSubtitle.Name = "txtSubtitle";
			// 
			// txtName
			// 
			resources.ApplyResources(this.txtName, "txtName");
			this.txtName.Name = "txtName";
			// 
			// txtAdmin
			// 
			resources.ApplyResources(this.txtAdmin, "txtAdmin");
			this.txtAdmin.Name = "txtAdmin";
			// 
			// txtAffiliation
			// 
			resources.ApplyResources(this.txtAffiliation, "txtAffiliation");
			this.txtAffiliation.Name = "txtAffiliation";
			// 
			// txtCategory
			// 
			resources.ApplyResources(this.txtCategory, "txtCategory");
			this.txtCategory.Name = "txtCategory";
			// 
			// txtKeyword
			// 
			resources.ApplyResources(this.txtKeyword, "txtKeyword");
			this.txtKeyword.Name = "txtKeyword";
			// 
			// txtComment
			// 
			resources.ApplyResources(this.txtComment, "txtComment");
			this.txtComment.Name = "txtComment";
			// 
			// label1
			// 
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// VVPropForm
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtComment);
			this.Controls.Add(this.txtKeyword);
			this.Controls.Add(this.txtCategory);
			this.Controls.Add(this.txtAffiliation);
			this.Controls.Add(this.txtAdmin);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.txtSubtitle);
			this.Controls.Add(this.txtTitle);
			this.Controls.Add(this.lblComment);
			this.Controls.Add(this.lblKeyword);
			this.Controls.Add(this.lblCategory);
			this.Controls.Add(this.lblAffiliation);
			this.Controls.Add(this.lblAdmin);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.lblSubtitle);
			this.Controls.Add(this.lblTitle);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "VVPropForm";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
