/*
 * Declares the shared contracts between the host and its plugins. It holds flag and value enums
 * for card attributes, update kinds, calculation types and menu states, plus small structs for
 * column definitions and a record type that sorts by ID. It also has interfaces for Firebird
 * queries and tables, for document windows, and for plugin kinds. The host passes an IVVUtility to
 * plugins through IVVReceivable.GetUtility. Card-form plugins then create IVVForm windows for an
 * IFirebirdTable, and windows learn of table changes through INotifyUpdate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using EvreMex.Database;

namespace EvreMex.Plugin
{
    /// <summary>
    /// カードの属性 (FORMテーブルの属性列) を表すフラグ
    /// </summary>
    [Flags]
    public enum DBAttrType
    {
        /// <summary>
        /// Each real attribute is a distinct power of two, so attributes can be combined and tested
        /// with bitwise operators.
        /// </summary>
        None = 0,
        Title = 1,
        Category = 2,
        Main = 4,
        ImagePath = 8,
        ThumbNail = 16,
        Date1 = 32,
        Date2 = 64,
        /// <summary>Grepでの呼び名 (Mainと同じ列)</summary>
        SubCategory = Main,
        /// <summary>コンボボックスに表示する内容</summary>
        ComboBoxContent = Title | ImagePath,
        /// <summary>
        /// All is every attribute bit together: 1+2+4+8+16+32+64 = 127.
        /// </summary>
        All = Title | Category | Main | ImagePath | ThumbNail | Date1 | Date2,
    }

    /// <summary>
    /// 更新通知の種類
    /// </summary>
    public enum UpdateType
    {
        Change,
        Delete,
        /// <summary>
        /// Remove is an alias with Delete's value, so handlers that compare against Delete also
        /// catch Remove.
        /// </summary>
        Remove = Delete,
    }

    /// <summary>
    /// 計算部品の計算型
    /// </summary>
    public enum CalculationType
    {
        /// <summary>
        /// The values are 0, 1 and 2 in declaration order. DBCalculateParts stores this type as a
        /// byte in form definitions, so reordering members would change how saved definitions are
        /// read.
        /// </summary>
        Simply,
        Integer,
        Currency,
    }

    /// <summary>
    /// フォームで有効なメニュー
    /// </summary>
    [Flags]
    public enum EnableType
    {
        /// <summary>
        /// The flags combine, so a window can report, say, SAVE | UNDO (3). IVVForm.EnableMenus
        /// returns this type.
        /// </summary>
        NONE = 0,
        SAVE = 1,
        UNDO = 2,
        COPY = 4,
    }

    /// <summary>
    /// テーブル作成時の列定義
    /// </summary>
    public struct SQLTypeDefine
    {
        public string name;
        public string deftype;

        public bool IsEmpty
        {
            // A column needs both a name and a type. A default struct is empty, which DataBaseForm
            // takes to mean the part has no column.
            get { return string.IsNullOrEmpty(name) || string.IsNullOrEmpty(deftype); }
        }
    }

    /// <summary>
    /// テーブルの列情報
    /// </summary>
    public struct FbFieldData
    {
        public string fieldname;
        public string type;
        public short length;
        public short blobtype;
    }

    /// <summary>
    /// 属性付きの値 (ID順に並ぶ)
    /// </summary>
    public class DBAttributedData : IComparable<DBAttributedData>, IComparable
    {
        /// <summary>
        /// Only id takes part in ordering; all other fields are ignored by CompareTo.
        /// </summary>
        public int id;
        public string title;
        public string category;
        public int category_index;
        public string main;
        public DateTime date1;
        public DateTime date2;
        public string imgpath;
        public Image image;
        public Image thumbnail;

        public int CompareTo(DBAttributedData other)
        {
            // A null other returns 1, so null sorts before every record. Otherwise records order
            // by ascending id, and equal ids compare as 0.
            return other == null ? 1 : id.CompareTo(other.id);
        }

        public int CompareTo(object obj)
        {
            // Objects of any other type become null through the as cast, so they sort like null
            // instead of throwing.
            return CompareTo(obj as DBAttributedData);
        }
    }

    /// <summary>
    /// 検索結果 (1行ずつHashtableで返す)。Closeを必ず呼びます
    /// </summary>
    public interface IFbResult : IEnumerable, IEnumerator
    {
        /// <summary>
        /// The result enumerates itself row by row, and each row is handed out as a Hashtable.
        /// </summary>
        Hashtable DataTypeName { get; }
        int FieldCount { get; }
        void Close();
    }

    public interface IFirebird
    {
        IFbResult ExecCommand(string sqlcmd);
        IFirebirdTable CreateIFirebirdTable(string tablename);
    }

    public interface IFirebirdTable
    {
        string TableName { get; }
        IFirebird IFirebird { get; }
        string AliasName { get; }
    }

    /// <summary>
    /// テーブルの更新通知を受け取ります
    /// </summary>
    public interface INotifyUpdate
    {
        /// <summary>
        /// DataBaseForm reads param[0] as the ID of the changed card when it is an int, and treats
        /// anything else as 0.
        /// </summary>
        void NotifyUpdate(UpdateType type, FirebirdTable table, object[] param);
    }

    /// <summary>
    /// プロジェクトツリーに置かれる文書ウィンドウ
    /// </summary>
    public interface IVVForm
    {
        ToolStrip MainToolStrip { get; }
        ToolStrip SubToolStrip { get; }
        StatusStrip StatusStrip { get; }
        TreeNode ProjectNode { get; }
        EnableType EnableMenus { get; }
        void OnClickSave(bool saveas);
        void OnClickPrint();
    }

    /// <summary>
    /// ホストの機能を受け取るプラグイン
    /// </summary>
    public interface IVVReceivable
    {
        bool SingleReceive { get; }
        void GetUtility(IVVUtility util);
    }

    /// <summary>
    /// テーブルのフォームを作るプラグイン
    /// </summary>
    public interface IVVCardFormPlugin : IVVReceivable
    {
        IVVForm CreateVVForm(TreeNode node, IFirebirdTable table);
        Type FormType { get; }
        string PluginName { get; }
        Image PluginIcon { get; }
        UserControl SidePanel { get; }
    }

    /// <summary>
    /// 新規作成に並ぶエディタのプラグイン
    /// </summary>
    public interface IVVEditorPlugin
    {
        string PluginName { get; }
        string PluginDescription { get; }
        Image DescriptionImage { get; }
    }

    /// <summary>
    /// プラグインへ渡すホストの機能
    /// </summary>
    public interface IVVUtility
    {
        string GetShortcutTypeName(Shortcut sc);
        Shortcut GetShortcutFromName(string name);
        void ModifyShortcutToMenu(ToolStripMenuItem item, string shortcuttype);
        Form MainForm { get; }
        T[] EnumTarget<T>(TreeNode basenode, bool currenttableonly);
        IVVForm AppendNewPluginForm(IFirebirdTable table, TreeNode tablenode, IVVCardFormPlugin fp);
        string ToRelativePath(string basefolder, string targetpath);
        string ToAbsolutePath(string basepath, string targetpath);
        string ConfigDir { get; }
        Size GetThumbnailSize(Size bound, Size imagesize);
        Rectangle GetThumbnailRect(Rectangle bound, Size imagesize);
        Rectangle GetPictureRect(Rectangle bound, Size imagesize);
        Image CreateThumbnail(string path, Size size, bool usesystem, bool prio_quality);
        Image CreateThumbnail(string path, Size size, bool usesystem);
        Image CreateThumbnail(string path, Size size);
        Image CreateThumbnail(System.IO.Stream stream, Size size);
        Image ExtractImage(string path, Size size);
        IEnumerable<T> EnumPlugins<T>();
        DialogResult ShowInputDialog(Control parent, string title, string description, ref string restext);
        int ShowSelectDialog(Control parent, string title, string description, object[] items);
        bool ShowInformationDialog(Control parent, string title, string description);
    }
}
