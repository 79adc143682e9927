/*
 * Adds a table name and alias input panel to a FileDialogEx used to open a table file. The
 * constructor puts the panel into the dialog and hooks the dialog's FileOk. When the user
 * confirms, OnFileOK copies the text boxes into the name and alias. A rejected entry gets a
 * message and keeps the dialog open. An empty alias falls back to the table name. Callers read
 * TableName and AliasName after the dialog returns.
 */
using System.ComponentModel;
using System.Windows.Forms;
using EvreMex.Tool;
using EvreMex.Database;
using EvreMex.Properties;


namespace EvreMex
{
    /// <summary>
    /// DBFileViewerの共有ダイアログのコントロールとして埋め込む事を前提とした、
    /// （表ファイルを開く）ためのユーザコントロールです。
    /// このコントロールを単独で使用する事はできません。
    /// </summary>
    public partial class OpenTableOption : UserControl
    {
        /// <summary>
        /// Held only to ask whether a table with the entered name already exists.
        /// </summary>
        Firebird    database;
        string      tablename;
        string      aliasname;

        /// <summary>
        /// 表を開くためのユーザコントロールを生成します。
        /// </summary>
        /// <param name="database">
        /// この表を開くためのデータベース接続オブジェクトを指定します。
        /// </param>
        /// <param name="basedlg">
        /// このコントロールを埋め込むための共有ダイアログオブジェクトを指定します。
        /// このコントロールを使用するために、入力のチェックやイベントを登録します。
        /// </param>
        public OpenTableOption(Firebird database, FileDialogEx basedlg)
        {
            this.database   = database;

            InitializeComponent();

            // Both start empty so the properties are not null before the dialog is confirmed.
            tablename = aliasname = string.Empty;

            // Only the registration through this dialog shows the control and triggers validation.
            basedlg.SubControl = this;
            basedlg.FileOk += this.OnFileOK;
        }


        #region 公開プロパティ

        /// <summary>
        /// 表の名前を取得・設定します。
        /// </summary>
        public string TableName { get { return tablename;  } set { tablename = value;  }  }

        /// <summary>
        /// 表の別名を取得・設定します。
        /// </summary>
        public string AliasName { get { return aliasname;  } set { aliasname = value;  }  }

        #endregion


        #region イベントハンドラ

        /// <summary>
        /// ファイルダイアログの保存前に呼び出されます。正しいものとして保存してよいかチェックします。
        /// </summary>
        /// <param name="sender">
        /// ファイルダイアログのオブジェクトです。
        /// </param>
        /// <param name="e">
        /// イベント情報です。このイベント情報のCancelにtrueをセットすると処理をキャンセルします。
        /// </param>
        void OnFileOK(object sender, CancelEventArgs e)
        {
            // プロパティを入力された値で更新する。
            tablename = this.txtName.Text;
            aliasname = this.txtAlias.Text;

            var basedlg = (FileDialogEx)sender;
            string message = null;

            // An empty name is rejected first. A name that passes CheckNameIsValid is then checked
            // against the existing tables.
            if (string.IsNullOrEmpty(tablename))
                message = Resources.str_CardIsEmpty;

            else if (ReserveWord.CheckNameIsValid(tablename, out message))
            {
                if (database.ExistTable(tablename))
                    message = string.Format(EvreMex.Plugin.Properties.Resources.str_AlreadyExist, tablename);
            }
            else if (string.IsNullOrEmpty(aliasname))
                message = Resources.str_AliasIsEmpty;

            // Any message keeps the dialog open. The message box is parented to the native dialog
            // window through a temporary NativeWindow, and the handle is released straight
            // afterwards.
            if (! string.IsNullOrEmpty(message))
            {
                var win = new NativeWindow();
                win.AssignHandle(basedlg.DialogHandle);
                MessageBox.Show(win, message, EvreMex.Plugin.Properties.Resources.str_Information, MessageBoxButtons.OK, MessageBoxIcon.Information);
                win.ReleaseHandle();
                e.Cancel = true;
                return;
            }

            // For example, name "ORDERS" with an empty alias leaves AliasName as "ORDERS".
            if (string.IsNullOrEmpty(AliasName))
                aliasname = tablename;
        }

        #endregion
    }
}
