/*
 * Plugin exported through MEF under both the card-form and the receivable plugin contracts. It
 * creates list forms for a table and supplies the name and icon shown for them from the plugin
 * resources. It offers no side panel and ignores the utility object it is given.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Composition;

// 加入インポート
using VV = EvreMex;
using VVTOOL = EvreMex.Tool;
using VVPLUGIN = EvreMex.Plugin;
using VVDB = EvreMex.Database;


using P = EvreMex.Plugin.Properties.Resources;

namespace EvreMex.DBForm.List
{
    /// <summary>
    /// リストフォーム用プラグインです。
    /// </summary>
    [Export(typeof(EvreMex.Plugin.IVVCardFormPlugin))]
    [Export(typeof(EvreMex.Plugin.IVVReceivable))]
    public class ListFormPlugin : VVPLUGIN.IVVCardFormPlugin
    {
        /// <summary>
        /// リストフォームを作成します。
        /// </summary>
        public VVPLUGIN.IVVForm CreateVVForm(TreeNode projectnode, VVPLUGIN.IFirebirdTable table)
        {
            // The table is cast through object to the concrete FirebirdTable, so any other
            // implementation of the interface throws InvalidCastException here.
            return new ListForm(projectnode, (VVDB.FirebirdTable)(object)table);
        }

        public bool SingleReceive
        {
            get { return false; }
        }

        public Type FormType
        {
            get { return typeof(ListForm);  }
        }

        public string PluginName
        {
            get { return P.str_List; }
        }

        public Image PluginIcon
        {
            get { return P.img_List; }
        }

        public UserControl SidePanel
        {
            get { return null; }
        }

        public void GetUtility(EvreMex.Plugin.IVVUtility util)
        {
        }
    }
}
