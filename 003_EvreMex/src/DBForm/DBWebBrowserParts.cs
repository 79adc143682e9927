/*
 * Hosts a WebBrowser in a bordered Panel, with an address bar made of a TextBox and a button when
 * the addressbar setting is on. Only with the address bar does the part own a database column, a
 * 300-character URL. current_url follows the typed text, and begin_url records the value after
 * initialization so Modified can compare them. Toolbar buttons go back, go forward, stop, refresh,
 * and copy the page URL into the address bar. Navigate drives the ActiveX IWebBrowser2 on .NET and
 * the managed wrapper on Mono.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace EvreMex.DBForm
{
	/// <summary>
	/// ウェブブラウザパーツの情報と挙動を扱うクラス。
	/// </summary>
	public class DBWebBrowserParts : DBPartsOnForm
	{
		/// <summary>
		/// 空白のURLを表します。
		/// </summary>
		private static readonly string BLANKURL = "about:blank";

		/// <summary>
		/// These are created in CreateControl; textbox and button stay null when there is no
		/// address bar.
		/// </summary>
		private WebBrowser browser;
		private TextBox textbox;
		private Button button;

		/// <summary>
		/// 戻るボタンのアイコン。
		/// </summary>
		private ToolStripButton ts_back;
		/// <summary>
		/// 進むボタンのアイコン。
		/// </summary>
		private ToolStripButton ts_forward;
		/// <summary>
		/// 中断ボタンのボタンのアイコン。
		/// </summary>
		private ToolStripButton ts_stop;
		/// <summary>
		/// 更新ボタンのアイコン。
		/// </summary>
		private ToolStripButton ts_refresh;
		/// <summary>
		/// カレントURLを取得ボタンのアイコン。
		/// </summary>
		private ToolStripButton ts_geturl;

		/// <summary>
		/// アドレスバーの存在を設定、または取得します。
		/// </summary>
		private bool addressbar;
		/// <summary>
		/// ブラウザ起動時のURLを表します。
		/// </summary>
		private string begin_url;
		/// <summary>
		/// カレントURLを表します。
		/// </summary>
		private string current_url;

		/// <summary>
		/// コントロールを取得します。
		/// </summary>
		public WebBrowser Browser { get { return this.browser; } }

		/// <summary>
		/// バイナリデータを読み取るコンストラクタ。
		/// </summary>
		/// <param name="r">パーツの設定情報を記録したバイナリ。</param>
		public DBWebBrowserParts(BinaryReader r)
		{
			while (true)
			{
				byte prop = r.ReadByte();
				if (prop == 0xFF)
					break;

				if (SetBasicParam(prop, r))
					continue;

				switch (prop)
				{
					// アドレスバーの存在
					case 0x00:
						// This flag decides later whether the address bar, the URL column and the
						// get-URL tool button exist.
						ReadData(r, out this.addressbar);
						break;
					// 未知のデータ
					default:
						ReadUnknownData(r);
						break;
				}
			}
		}
		/// <summary>
		/// コントロールを作成します。
		/// </summary>
		/// <param name="parent">配置するフォーム。</param>
		public override void CreateControl(Control parent)
		{
			// The panel becomes the part's control; the browser is laid out by hand in
			// panel_SizeChanged when the address bar exists, and docked to fill the panel
			// otherwise.
			Panel pnl = new Panel();
			pnl.BorderStyle = BorderStyle.FixedSingle;
			this.browser = new WebBrowser();
			this.browser.CanGoBackChanged += browser_CanGoBackChanged;
			this.browser.CanGoForwardChanged += browser_CanGoForwardChanged;
			this.browser.ScriptErrorsSuppressed = true;
			pnl.SuspendLayout();
			browser.TabIndex = 2;
			pnl.Controls.Add(this.browser);

			if (this.addressbar)
			{
				this.textbox = new TextBox();
				this.textbox.Leave += textbox_Leave;
				this.textbox.KeyDown += textbox_KeyDown;
				this.textbox.TextChanged += textbox_TextChanged;
				this.textbox.TabIndex = 0;
				this.textbox.Location = new Point(0, 0);
				this.textbox.Tag = this;
				// The text box's built-in shortcuts are turned off, and OnPreviewKeyDown performs
				// undo, cut, copy, paste and select-all for the keys that the shortcut table maps
				// to them.
				this.textbox.ShortcutsEnabled = false;
				this.textbox.PreviewKeyDown += OnPreviewKeyDown;

				this.button = new Button();
				// The refresh-style button is made square, matching the text box height.
				this.button.Height = this.button.Width = this.textbox.Height;
				this.button.TabIndex = 1;
				this.button.BackgroundImage = DBForm.Properties.Resources.img_Refresh;
				this.button.BackgroundImageLayout = ImageLayout.Center;
				this.button.Click += button_Click;
				this.button.Tag = this;

				pnl.Controls.Add(this.textbox);
				pnl.Controls.Add(this.button);
				pnl.SizeChanged += panel_SizeChanged;
			}
			else
			{
				this.browser.Dock = DockStyle.Fill;
			}
			pnl.ResumeLayout();

			control = pnl;

			base.CreateControl(parent);
		}
		/// <summary>
		/// Key data is cast to Shortcut for lookup; only events from the address text box are acted
		/// on.
		/// </summary>
		void OnPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			var type = Shortcuts.ShortcutExecutor.GetShortcutType((Shortcut)e.KeyData);
			if (sender == textbox)
			{
				switch (type)
				{
					case Shortcuts.ShortcutType.Undo:
						textbox.Undo();
						break;
					case Shortcuts.ShortcutType.Cut:
						textbox.Cut();
						break;
					case Shortcuts.ShortcutType.Copy:
						textbox.Copy();
						break;
					case Shortcuts.ShortcutType.Paste:
						textbox.Paste();
						break;
					case Shortcuts.ShortcutType.SelectAll:
						textbox.SelectAll();
						break;
				}
			}
		}

		/// <summary>
		/// テキストボックスのテキストが変更されたらカレントURLを書き換えます。
		/// </summary>
		/// <param name="sender">送信元オブジェクト。</param>
		/// <param name="e">イベント情報。</param>
		void textbox_TextChanged(object sender, EventArgs e)
		{
			// current_url follows every edit, even before any navigation, so Value and Modified
			// reflect typed but unvisited addresses.
			this.current_url = textbox.Text;
		}
		/// <summary>
		/// アドレスバーのボタンが押下された際に呼ばれるメソッド。
		/// </summary>
		/// <param name="sender">送信元オブジェクト。</param>
		/// <param name="e">イベント情報。</param>
		void button_Click(object sender, EventArgs e)
		{
			this.browser.Navigate(textbox.Text);
		}
		/// <summary>
		/// パネルのサイズが変更された時に呼び出されるメソッド。
		/// </summary>
		/// <param name="sender">送信元オブジェクト。</param>
		/// <param name="e">イベント情報。</param>
		void panel_SizeChanged(object sender, EventArgs e)
		{
			var pnl = (Panel)sender;
			// For example, a 400 wide panel with a 20 high text box gives height 21, a 379 wide
			// text box, a 21 by 21 button at x 379, and the browser starting at y 22.
			var height = textbox.Height + 1;

			this.textbox.Location = new Point(0, 0);
			this.textbox.Width = pnl.ClientSize.Width - height;

			this.button.Height = height;
			this.button.Width = height;
			this.button.Location = new Point(pnl.ClientRectangle.Right - height, 0);

			this.browser.Bounds = new Rectangle(0, height + 1, pnl.ClientRectangle.Width, pnl.ClientRectangle.Height - (height + 1));
		}
		/// <summary>
		/// ツールバーを作成します。
		/// </summary>
		protected override void CreateTool()
		{
			// Back and forward start disabled and are enabled by the browser's CanGoBackChanged
			// and CanGoForwardChanged events.
			this.tool = new ToolStrip();
			ts_back = (ToolStripButton)tool.Items.Add(DBForm.Properties.Resources.img_Back);
			ts_forward = (ToolStripButton)tool.Items.Add(DBForm.Properties.Resources.img_Forward);
			ts_stop = (ToolStripButton)tool.Items.Add(DBForm.Properties.Resources.img_Stop);
			ts_refresh = (ToolStripButton)tool.Items.Add(DBForm.Properties.Resources.img_Refresh);
			ts_back.ToolTipText = Properties.Resources.str_Back;
			ts_forward.ToolTipText = Properties.Resources.str_Forward;
			ts_stop.ToolTipText = Properties.Resources.str_Stop;
			ts_refresh.ToolTipText = Properties.Resources.str_Refresh;
			ts_back.Click += OnClickToolButton;
			ts_forward.Click += OnClickToolButton;
			ts_stop.Click += OnClickToolButton;
			ts_refresh.Click += OnClickToolButton;

			if (addressbar)
			{
				tool.Items.Add(new ToolStripSeparator());
				// The get-URL button exists only with the address bar, so its handler can always
				// write to textbox.
				ts_geturl = (ToolStripButton)tool.Items.Add(DBForm.Properties.Resources.img_GetUrl);
				ts_geturl.ToolTipText = Properties.Resources.str_GetURL;
				ts_geturl.Click += OnClickToolButton;
			}

			ts_back.Enabled = ts_forward.Enabled = false;

			base.CreateTool();
		}
		/// <summary>
		/// 進むボタンの使用可否に関する処理
		/// </summary>
		/// <param name="sender">送信元オブジェクト。</param>
		/// <param name="e">イベント情報。</param>
		void browser_CanGoForwardChanged(object sender, EventArgs e)
		{
			// The browser events are subscribed in CreateControl but the buttons are made in
			// CreateTool, so an event can arrive while they are still null.
			if (ts_forward == null)
				return;
			ts_forward.Enabled = browser.CanGoForward;
		}
		/// <summary>
		/// 戻るボタンの使用可否に関する処理
		/// </summary>
		/// <param name="sender">送信元オブジェクト。</param>
		/// <param name="e">イベント情報。</param>
		void browser_CanGoBackChanged(object sender, EventArgs e)
		{
			if (ts_back == null)
				return;
			ts_back.Enabled = browser.CanGoBack;
		}
		/// <summary>
		/// ツールボタンがクリックされたら呼ばれるメソッド。
		/// </summary>
		/// <param name="sender">送信元オブジェクト。</param>
		/// <param name="e">イベント情報。</param>
		void OnClickToolButton(object sender, EventArgs e)
		{
			if (sender == this.ts_back)
			{
				this.browser.GoBack();
			}
			else if (sender == this.ts_forward)
			{
				this.browser.GoForward();
			}
			else if (sender == this.ts_stop)
			{
				this.browser.Stop();
			}
			else if (sender == this.ts_refresh)
			{
				this.browser.Refresh();
			}
			else if (sender == this.ts_geturl)
			{
				// Setting the text raises TextChanged, which also updates current_url and so
				// Modified.
				this.textbox.Text = this.browser.Url.OriginalString;
			}
		}
		/// <summary>
		/// URLのテキストボックスがキー入力を受けた際に呼ばれるメソッド。
		/// </summary>
		/// <param name="sender">送信元オブジェクト。</param>
		/// <param name="e">イベント情報。</param>
		void textbox_KeyDown(object sender, KeyEventArgs e)
		{
			// Return navigates exactly as leaving the box does.
			if (e.KeyCode == Keys.Return)
				this.textbox_Leave(sender, e);
		}
		/// <summary>
		/// URLのテキストボックスがフォーカスを失った際に呼ばれるメソッド。
		/// </summary>
		/// <param name="sender">送信元オブジェクト。</param>
		/// <param name="e">イベント情報。</param>
		void textbox_Leave(object sender, EventArgs e)
		{
			var tx = (TextBox)sender;
			// Navigation happens on every focus loss, even when the text is unchanged.
			this.browser.Navigate(tx.Text);
		}

		/// <summary>
		/// メインSQLテーブルに属する型を持つオブジェクトを取得します。
		/// </summary>
		public override EvreMex.Plugin.SQLTypeDefine SQLTypeDefine
		{
			get
			{
				// Without an address bar an empty definition is returned instead of a named
				// column.
				if (!this.addressbar)
					return new EvreMex.Plugin.SQLTypeDefine();
				return new EvreMex.Plugin.SQLTypeDefine
				{
					name = this.name,
					deftype = "VARCHAR(300)",
				};
			}
		}
		/// <summary>
		/// アドレスバーの存在を取得、または設定します。
		/// </summary>
		public bool AddressBar
		{
			get { return this.addressbar; }
			set
			{
				if (!this.propertylock)
					this.addressbar = value;
			}
		}
		/// <summary>
		/// 設定ファイルから抜き取った状態の値を取得、または設定します。
		/// 設定では null を渡せるものとします。
		/// </summary>
		public override object Value
		{
			get
			{
				// Without an address bar there is no value to store.
				if (!this.addressbar)
					return null;
				return this.current_url;
			}
			set
			{
				string url;
				// Null shows a blank page but records the URL as an empty string, so the text box
				// is emptied as well.
				if (value == null)
				{
					this.current_url = String.Empty;
					url = BLANKURL;
				}
				else
				{
					this.current_url = value.ToString();
					url = this.current_url;
				}

				// Navigate does nothing before CreateControl has created the browser.
				Navigate(url);
				
				if (textbox != null)
					textbox.Text = this.current_url;
			}
		}
		/// <summary>
		/// パーツに対する値をエントリーの内容を元に初期化を行います。
		/// 通常は InitalizeValue(value) に対する戻り値を利用して初期化を行います。
		/// サブSQLテーブルが初期化された後に呼び出されます。
		/// </summary>
		/// <param name="entries">現在編集しているレコード。</param>
		public override void InitalizeValue(Hashtable entries)
		{
			// begin_url is read back through Value after base initialization, so later edits are
			// compared with whatever that initialization produced.
			base.InitalizeValue(entries);
			this.begin_url = this.Value as string;
		}
		/// <summary>
		/// 設定を行うフォームにおいて、値が更新されているかどうかを調べることができます。
		/// </summary>
		public override bool Modified
		{
			get
			{
				if (!this.addressbar)
					return false;
				// String comparison is by content, so null and an empty string count as different.
				return (this.begin_url != this.current_url);
			}
		}
		/// <summary>
		/// アドレスを指定してページに遷移します。
		/// </summary>
		/// <param name="url">遷移先のアドレス。</param>
		public void Navigate(string url)
		{
			if (this.browser != null)
			{
				// Mono の WebBrowser には表示エンジン (ActiveXInstance) が無いので，ラッパーの Navigate に渡します
				if (Type.GetType("Mono.Runtime") != null)
				{
					browser.Navigate(url);
					return;
				}
				// Navigate2 takes all of its arguments by reference as objects, so each one is
				// boxed into a local first.
				SHDocVw.IWebBrowser2 wb2 = (SHDocVw.IWebBrowser2)browser.ActiveXInstance;
				object flags = 2;
				object target = url;
				object postData = null;
				object headers = null;
				object name = null;
				wb2.Navigate2(ref target, ref flags, ref name, ref postData, ref headers);
			}
		}
	}
}
