/*
 * Shows a login dialog that takes a database file name, an account kind and a password, opens a
 * Firebird connection on a background worker, and on success saves the choices. The constructor
 * fills the controls from login.xml in the user's local application data, with the password
 * decrypted by per-user DPAPI. btnConnect_Click switches to the connecting panel and starts the
 * worker. OnWorkConnect builds the Firebird object off the UI thread, and OnCompleteConnect then
 * either reports the error and returns to the login panel, or saves the settings and closes with
 * OK. After OK, callers read Database and CreateNew.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using EvreMex.Database;


namespace EvreMex
{
	//ログイン画面
	public class LoginForm : Form
	{
		/// <summary>
		/// create is stored and passed on to the Firebird constructor.
		/// </summary>
		public LoginForm(bool create)
		{
			InitializeComponent();

			//新規作成時は閲覧用アカウントを利用できないのでDisableにしておく
			if (create) {
				rdoReading.Enabled = false;
			}

			this.create = create;

			database = null;

			//接続画面をログイン画面と同じ位置へ
			pnlConnect.Location = pnlLogin.Location;

			//ログイン情報の読みこみ
			settingpath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)+Path.DirectorySeparatorChar+"login.xml";

			// Any failure while reading or deserializing falls back to defaults: Admin true, empty
			// history and empty password.
			if(File.Exists(settingpath)){
				XmlSerializer xs = new XmlSerializer(typeof(LoginData));

				FileStream fs = null;

				try{
					fs = new FileStream(settingpath, FileMode.Open, FileAccess.Read);

					login = (LoginData)xs.Deserialize(fs);
					// UnprotectPassword hands back values it cannot decrypt unchanged.
					login.Password = UnprotectPassword(login.Password);
				}catch(Exception){
					login = new LoginData();
				}finally{
					if(fs != null) fs.Close();
				}

			}else login = new LoginData();


			//コントロールにデータをセットする
			txtPswd.Text = login.Password;

			// With default LoginData, Admin is true, so the admin radio button starts selected.
			if(login.Admin) rdoAdmin.Checked = true;
			else rdoReading.Checked = true;

			foreach(string item in login.History){
				cmbDatabase.Items.Add(item);
			}

			// The store-password box starts ticked only when a non-empty saved password was
			// loaded.
			if (!string.IsNullOrEmpty(txtPswd.Text)) {
				chkStorePswd.Checked = true;
			}
		}

		public bool CreateNew {
			get {
				return this.create;
			}
		}

		public Firebird Database {
			get {
				return database;
			}
		}

		//描写をスレッドからスレッドセーフに行うようにするデリゲート
		private delegate void SetConnectMessageHandler(string text);
		/// <summary>
		/// The Invoke branch sends calls made from a non-UI thread back to the label's thread.
		/// </summary>
		private void SetConnectMessage(string text)
		{
			if (lblConnectMsg.InvokeRequired) {
				lblConnectMsg.Invoke(new SetConnectMessageHandler(SetConnectMessage),
				                     new object[] { text });
			} else {
				lblConnectMsg.Text = text;
			}
		}

		//接続ボタンが押された時の処理
		//接続中画面を表示して非同期に接続する
		void btnConnect_Click(object sender, EventArgs e)
		{
			pnlConnect.Visible = true;
			pnlLogin.Visible = false;

			btnConnect.Enabled = false;


			// The inputs are copied into fields because OnWorkConnect runs off the UI thread and
			// reads login and filename, not the controls.
			login.Password = txtPswd.Text;
			login.Admin = rdoAdmin.Checked;

			filename = cmbDatabase.Text;

			// Each click creates a new worker, and btnCancel_Click cancels whichever one w holds.
			w = new BackgroundWorker();
			w.WorkerSupportsCancellation = true;

			w.DoWork += OnWorkConnect;
			w.RunWorkerCompleted += OnCompleteConnect;

			w.RunWorkerAsync();

			SetConnectMessage(string.Format(global::EvreMex.Properties.Resources.str_ConnectServer,
			                                Firebird.Host));
		}

		//通信中に実行する処理。
		//通信内容を e.Result に格納し終了したときに OnCompleteConnect に伝える
		void OnWorkConnect(object sender, DoWorkEventArgs e)
		{
			try{
				// A failure is stored in e.Result instead of being thrown, and OnCompleteConnect
				// tells the two outcomes apart by type.
				database = new Firebird(filename, login.Admin, login.Password, create);
				e.Result = true;
			}catch(Exception ex){
				e.Result = ex;
			}
		}

		//通信が終わったら実行する
		void OnCompleteConnect(object sender, RunWorkerCompletedEventArgs e)
		{
			// The dialog has already returned Cancel, so any opened connection is released.
			if(((BackgroundWorker)sender).CancellationPending){
				if(database != null){
					database.Dispose();
					database = null;
				}
				return;
			}

			if(e.Result is Exception){
				Exception ex = (Exception)e.Result;

				MessageBox.Show(this, ex.Message, Plugin.Properties.Resources.str_DBError,
				                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

				if(database != null){
					database.Dispose();
					database = null;
				}

				// Restores the login panel and the button so the user can correct the input and
				// retry.
				pnlLogin.Visible = true;
				pnlConnect.Visible = false;
				btnConnect.Enabled = true;
			}else{

				SaveLoginData();

				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		void SaveLoginData()
		{
			//入力フォームの値を保存ファイルにセットする
			if(chkStorePswd.Checked){
				// The password is written to the file only when the box is ticked; otherwise an
				// empty string is stored.
				login.Password = txtPswd.Text;

			}else{
				login.Password = string.Empty;
			}

			login.Admin = rdoAdmin.Checked;

			string db = cmbDatabase.Text;

			// History is kept newest first with at most 5 entries. With 5 saved and a new name, it
			// holds 6 after the insert, and RemoveRange(5, 1) drops the oldest. A name already in
			// the list keeps its place.
			if(!login.History.Contains(db)){
				login.History.Insert(0, db);

				if(login.History.Count > 5){
					login.History.RemoveRange(5, login.History.Count-5);
				}
			}

			//ログイン情報を保存する
			FileStream fs = null;

			try{
				fs = new FileStream(settingpath, FileMode.Create, FileAccess.Write);

				XmlSerializer xs = new XmlSerializer(typeof(LoginData));

				// A separate object is serialized so that login.Password keeps plain text while
				// the file gets the encrypted form; History is the same list.
				LoginData stored = new LoginData();
				stored.Admin = login.Admin;
				stored.History = login.History;
				stored.Password = ProtectPassword(login.Password);

				xs.Serialize(fs, stored);

			}catch(Exception ex){
				// A save failure is only shown in a message, and the dialog still closes with OK.
				MessageBox.Show(ex.Message, Plugin.Properties.Resources.str_Information,
				                MessageBoxButtons.OK, MessageBoxIcon.Error);
			}finally{
				if(fs != null) fs.Close();
			}
		}

		//パスワードを現在のユーザーでのみ復号できる形式に変換する
		private static string ProtectPassword(string password)
		{
			// An empty password is stored as an empty string rather than encrypted.
			if(string.IsNullOrEmpty(password)) return string.Empty;

			byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(password), null,
			                                    DataProtectionScope.CurrentUser);
			return Convert.ToBase64String(data);
		}

		//保存されたパスワードを復号する(以前の形式はそのまま返す)
		private static string UnprotectPassword(string stored)
		{
			if(string.IsNullOrEmpty(stored)) return string.Empty;

			try{
				byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(stored), null,
				                                      DataProtectionScope.CurrentUser);
				return Encoding.UTF8.GetString(data);
			}catch(FormatException){
				return stored;
			}catch(CryptographicException){
				return stored;
			}
		}

		//キャンセルが押されたらログイン中のキャンセルか、ログインウィンドウのキャンセルか
		//どちらのキャンセルが押されたかを見て処理を切り替える。
		void btnCancel_Click(object sender, EventArgs e)
		{
			// The connecting panel is visible only while a connection is running. btnCancel's
			// DialogResult is Cancel, so the click also ends the dialog, and the completion
			// handler releases any connection.
			if(pnlConnect.Visible){
				w.CancelAsync();
			}else{
				this.DialogResult = DialogResult.Cancel;
				this.Close();
			}
		}

		#region ログインフォーム

		/// <summary>
		/// XmlSerializer uses the public fields and the parameterless constructor; the
		/// constructor's values are the defaults.
		/// </summary>
		public class LoginData
		{
			public bool Admin;

			/// <summary>
			/// Tells the serializer that the untyped list holds strings.
			/// </summary>
			[XmlArrayItem(typeof(string))]
			public ArrayList History;
			public string Password;

			public LoginData()
			{
				Admin = true;
				History = new ArrayList();
				Password = string.Empty;
			}
		}


		//保存情報
		LoginData login;
		bool create;
		string settingpath;

		//コントロール
		TextBox txtPswd;
		ComboBox cmbDatabase;
		CheckBox chkStorePswd;

		//接続するデータベースファイル名
		string filename;

		//通信用
		Firebird database;
		BackgroundWorker w;

		#endregion

		#region 自動生成フォーム

		private IContainer components;
		private Button btnCancel;
		private Button btnConnect;
		private Panel pnlLogin;
		private Label lblPswd;
		private RadioButton rdoReading;
		private RadioButton rdoAdmin;
		private Panel pnlConnect;
		private Label lblConnectMsg;
		private ProgressBar pgbConnect;
		private GroupBox grpAccount;
		private Label lblDatabase;
		#endregion

		#region コードジェネレーターで作成されたフォーム
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginForm));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnConnect = new System.Windows.Forms.Button();
			this.pnlLogin = new System.Windows.Forms.Panel();
			this.cmbDatabase = new System.Windows.Forms.ComboBox();
			this.lblDatabase = new System.Windows.Forms.Label();
			this.chkStorePswd = new System.Windows.Forms.CheckBox();
			this.txtPswd = new System.Windows.Forms.TextBox();
			this.lblPswd = new System.Windows.Forms.Label();
			this.rdoReading = new System.Windows.Forms.RadioButton();
			this.rdoAdmin = new System.Windows.Forms.RadioButton();
			this.pnlConnect = new System.Windows.Forms.Panel();
			this.pgbConnect = new System.Windows.Forms.ProgressBar();
			this.lblConnectMsg = new System.Windows.Forms.Label();
			this.grpAccount = new System.Windows.Forms.GroupBox();
			this.pnlLogin.SuspendLayout();
			this.pnlConnect.SuspendLayout();
			this.grpAccount.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.AccessibleDescription = null;
			this.btnCancel.AccessibleName = null;
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.BackgroundImage = null;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Font = null;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnConnect
			// 
			this.btnConnect.AccessibleDescription = null;
			this.btnConnect.AccessibleName = null;
			resources.ApplyResources(this.btnConnect, "btnConnect");
			this.btnConnect.BackgroundImage = null;
			this.btnConnect.Font = null;
			this.btnConnect.Name = "btnConnect";
			this.btnConnect.UseVisualStyleBackColor = true;
			this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
			// 
			// pnlLogin
			// 
			this.pnlLogin.AccessibleDescription = null;
			this.pnlLogin.AccessibleName = null;
			resources.ApplyResources(this.pnlLogin, "pnlLogin");
			this.pnlLogin.BackgroundImage = null;
			this.pnlLogin.Controls.Add(this.cmbDatabase);
			this.pnlLogin.Controls.Add(this.lblDatabase);
			this.pnlLogin.Controls.Add(this.chkStorePswd);
			this.pnlLogin.Controls.Add(this.txtPswd);
			this.pnlLogin.Controls.Add(this.lblPswd);
			this.pnlLogin.Font = null;
			this.pnlLogin.Name = "pnlLogin";
			// 
			// cmbDatabase
			// 
			this.cmbDatabase.AccessibleDescription = null;
			this.cmbDatabase.AccessibleName = null;
			resources.ApplyResources(this.cmbDatabase, "cmbDatabase");
			this.cmbDatabase.BackgroundImage = null;
			this.cmbDatabase.Font = null;
			this.cmbDatabase.FormattingEnabled = true;
			this.cmbDatabase.Name = "cmbDatabase";
			// 
			// lblDatabase
			// 
			this.lblDatabase.AccessibleDescription = null;
			this.lblDatabase.AccessibleName = null;
			resources.ApplyResources(this.lblDatabase, "lblDatabase");
			this.lblDatabase.Font = null;
			this.lblDatabase.Name = "lblDatabase";
			// 
			// chkStorePswd
			// 
			this.chkStorePswd.AccessibleDescription = null;
			this.chkStorePswd.AccessibleName = null;
			resources.ApplyResources(this.chkStorePswd, "chkStorePswd");
			this.chkStorePswd.BackgroundImage = null;
			this.chkStorePswd.Font = null;
			this.chkStorePswd.Name = "chkStorePswd";
			this.chkStorePswd.UseVisualStyleBackColor = true;
			// 
			// txtPswd
			// 
			this.txtPswd.AccessibleDescription = null;
			this.txtPswd.AccessibleName = null;
			resources.ApplyResources(this.txtPswd, "txtPswd");
			this.txtPswd.BackgroundImage = null;
			this.txtPswd.Font = null;
			this.txtPswd.Name = "txtPswd";
			// 
			// lblPswd
			// 
			this.lblPswd.AccessibleDescription = null;
			this.lblPswd.AccessibleName = null;
			resources.ApplyResources(this.lblPswd, "lblPswd");
			this.lblPswd.Font = null;
			this.lblPswd.Name = "lblPswd";
			// 
			// rdoReading
			// 
			this.rdoReading.AccessibleDescription = null;
			this.rdoReading.AccessibleName = null;
			resources.ApplyResources(this.rdoReading, "rdoReading");
			this.rdoReading.BackgroundImage = null;
			this.rdoReading.Font = null;
			this.rdoReading.Name = "rdoReading";
			this.rdoReading.TabStop = true;
			this.rdoReading.UseVisualStyleBackColor = true;
			// 
			// rdoAdmin
			// 
			this.rdoAdmin.AccessibleDescription = null;
			this.rdoAdmin.AccessibleName = null;
			resources.ApplyResources(this.rdoAdmin, "rdoAdmin");
			this.rdoAdmin.BackgroundImage = null;
			this.rdoAdmin.Font = null;
			this.rdoAdmin.Name = "rdoAdmin";
			this.rdoAdmin.TabStop = true;
			this.rdoAdmin.UseVisualStyleBackColor = true;
			// 
			// pnlConnect
			// 
			this.pnlConnect.AccessibleDescription = null;
			this.pnlConnect.AccessibleName = null;
			resources.ApplyResources(this.pnlConnect, "pnlConnect");
			this.pnlConnect.BackgroundImage = null;
			this.pnlConnect.Controls.Add(this.pgbConnect);
			this.pnlConnect.Controls.Add(this.lblConnectMsg);
			this.pnlConnect.Font = null;
			this.pnlConnect.Name = "pnlConnect";
			// 
			// pgbConnect
			// 
			this.pgbConnect.AccessibleDescription = null;
			this.pgbConnect.AccessibleName = null;
			resources.ApplyResources(this.pgbConnect, "pgbConnect");
			this.pgbConnect.BackgroundImage = null;
			this.pgbConnect.Font = null;
			this.pgbConnect.Name = "pgbConnect";
			this.pgbConnect.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			// 
			// lblConnectMsg
			// 
			this.lblConnectMsg.AccessibleDescription = null;
			this.lblConnectMsg.AccessibleName = null;
			resources.ApplyResources(this.lblConnectMsg, "lblConnectMsg");
			this.lblConnectMsg.Font = null;
			this.lblConnectMsg.Name = "lblConnectMsg";
			// 
			// grpAccount
			// 
			this.grpAccount.AccessibleDescription = null;
			this.grpAccount.AccessibleName = null;
			resources.ApplyResources(this.grpAccount, "grpAccount");
			this.grpAccount.BackgroundImage = null;
			this.grpAccount.Controls.Add(this.rdoAdmin);
			this.grpAccount.Controls.Add(this.rdoReading);
			this.grpAccount.Font = null;
			this.grpAccount.Name = "grpAccount";
			this.grpAccount.TabStop = false;
			// 
			// LoginForm
			// 
			this.AcceptButton = this.btnConnect;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.grpAccount);
			this.Controls.Add(this.pnlConnect);
			this.Controls.Add(this.pnlLogin);
			this.Controls.Add(this.btnConnect);
			this.Controls.Add(this.btnCancel);
			this.Font = null;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = null;
			this.Name = "LoginForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.pnlLogin.ResumeLayout(false);
			this.pnlLogin.PerformLayout();
			this.pnlConnect.ResumeLayout(false);
			this.grpAccount.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
