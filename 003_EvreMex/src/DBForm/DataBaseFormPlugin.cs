/// <summary>
/// DataBaseFormPlugin.cs
/// </summary>
using System;
using System.Windows.Forms;
using System.ComponentModel.Composition;
using EvreMex.Database;
using EvreMex.Plugin;

namespace EvreMex.DBForm
{
	/// <summary>
	/// カード型フォーム プラグイン
	/// </summary>
	[Export(typeof(IVVCardFormPlugin))]
	[Export(typeof(IVVReceivable))]
	public class DataBaseFormPlugin : IVVCardFormPlugin
	{
		/// <summary>
		/// The table is cast to FirebirdTable, so only that implementation can be passed in.
		/// </summary>
		public IVVForm CreateVVForm(TreeNode pnode, IFirebirdTable table)
		{
			return new DataBaseForm(pnode, (FirebirdTable)table);
		}

		public bool SingleReceive
		{
			get { return true; }
		}

		public Type FormType
		{
			get { return typeof(DataBaseForm); }
		}

		public string PluginName
		{
			get { return EvreMex.Plugin.Properties.Resources.str_DBForm; }
		}

		public System.Drawing.Image PluginIcon
		{
			get { return EvreMex.Plugin.Properties.Resources.img_Form; }
		}

		public UserControl SidePanel
		{
			get { return null; }
		}

		/// <summary>
		/// The utility object is received but nothing from it is kept.
		/// </summary>
		public void GetUtility(IVVUtility util){}
	}
}
