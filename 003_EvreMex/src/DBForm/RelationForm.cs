/*
 * Shows a dialog listing the forms other than a given base table, each as alias with table name,
 * and returns the chosen table name. The constructor fills the combo box from the database, and
 * can drop forms whose title and picture attributes are both empty. OnLoad closes at once with a
 * notice if nothing was listed. OnClosing copies the selection into TableName.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace EvreMex.DBForm
{
	public class RelationForm : System.Windows.Forms.Form
	{
		private string tablename;
		/// <summary>
		/// Combo box item; ToString supplies the "alias (table)" text that the list shows.
		/// </summary>
		private struct RTableData {
			public string aliasname;
			public string tablename;
			public override string ToString()
			{
				return string.Format("{0} ({1})", aliasname, tablename);
			}
		}
		public string TableName { get { return tablename; } }
		/// <summary>
		/// TableName is taken on every close, whatever the DialogResult, and stays null if nothing
		/// was selected.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			if (cmbTable.SelectedItem != null) {
		        	tablename = ((RTableData)cmbTable.SelectedItem).tablename;
			}
			base.OnClosing (e);
		}
		public RelationForm(Database.Firebird database, string basetable, bool forcombo)
		{
			InitializeComponent();
			// Single quotes in the base table name are doubled so it stays one SQL string literal;
			// a null name is compared as an empty string.
			string sql_text = string.Format("SELECT {0}, {1} FROM {2} WHERE NOT {0} = '{3}';",
							Database.Firebird.str_tablename, Database.Firebird.str_alias, Database.Firebird.str_form,
							(basetable ?? string.Empty).Replace("'", "''"));
			DataSet ds =database.ExecSelect(sql_text);
			DataTable dt = ds.Tables[0];
			for(int i = 0; i < dt.Rows.Count; i++) {
				if (forcombo == true) {
					Database.FirebirdTable tbl = new Database.FirebirdTable(database, (string)dt.Rows[i][Database.Firebird.str_tablename]);
					sql_text = string.Format("SELECT {0},{1} FROM {2} WHERE {3} = '{4}';",
							Database.Firebird.str_attr_title, Database.Firebird.str_attr_picture, Database.Firebird.str_form,
							Database.Firebird.str_tablename, ((string)dt.Rows[i][Database.Firebird.str_tablename]).Replace("'", "''"));
					ds =database.ExecSelect(sql_text);
					DataTable dt2 = ds.Tables[0];
					// Only the first row for the table is checked; a DBNull or non-string value
					// counts as empty through the as cast.
					if (string.IsNullOrEmpty(dt2.Rows[0][Database.Firebird.str_attr_title] as string)
						&& string.IsNullOrEmpty(dt2.Rows[0][Database.Firebird.str_attr_picture] as string)) {
						continue;
					}
				}
				cmbTable.Items.Add(new RTableData() {
					tablename = (string)dt.Rows[i][Database.Firebird.str_tablename],
					aliasname = (string)dt.Rows[i][Database.Firebird.str_alias] } );
			}
		}
		protected override void OnLoad (EventArgs e)
		{
			// With no items the form closes during load after the notice; otherwise the first item
			// is preselected so OK always has a selection.
			if (cmbTable.Items.Count == 0) {
				MessageBox.Show(this.Parent, Properties.Resources.str_NoRelationCard,
						Plugin.Properties.Resources.str_Information, MessageBoxButtons.OK, MessageBoxIcon.Information);
		        	Close();
			} else {
				cmbTable.SelectedIndex = 0;
			}
			base.OnLoad (e);
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RelationForm));
			this.lblMessage = new System.Windows.Forms.Label();
			this.cmbTable = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.lblMessage.AccessibleDescription = null;
			this.lblMessage.AccessibleName = null;
            resources.ApplyResources(this.lblMessage, "lblMessage");
			this.lblMessage.Font = null;
			this.lblMessage.Name = "lblMessage";
			this.cmbTable.AccessibleDescription = null;
			this.cmbTable.AccessibleName = null;
            resources.ApplyResources(this.cmbTable, "cmbTable");
			this.cmbTable.BackgroundImage = null;
			this.cmbTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbTable.Font = null;
			this.cmbTable.FormattingEnabled = true;
			this.cmbTable.Name = "cmbTable";
			this.label1.AccessibleDescription = null;
			this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label1.Font = null;
			this.label1.Name = "label1";
			this.btnOK.AccessibleDescription = null;
			this.btnOK.AccessibleName = null;
            resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.BackgroundImage = null;
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Font = null;
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnCancel.AccessibleDescription = null;
			this.btnCancel.AccessibleName = null;
            resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.BackgroundImage = null;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Font = null;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
            this.AcceptButton = this.btnOK;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
            this.CancelButton = this.btnCancel;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cmbTable);
			this.Controls.Add(this.lblMessage);
			this.Font = null;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = null;
			this.Name = "RelationForm";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
		}
		#endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.ComboBox cmbTable;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
	}
}
