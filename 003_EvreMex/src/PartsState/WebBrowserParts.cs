/*
 * Holds the address-bar setting of a web-browser part, which is shown in the property grid and
 * loaded from saved XML.
 */
using System.ComponentModel;
using EvreMex.DBForm;
using EvreMex.Tool;
using System.Xml;

namespace EvreMex.PartsState
{
	/// <summary>
	/// ブラウザ プロパティクラス
	/// </summary>
	public class WebBrowserParts : PartsOnForm
	{
		public WebBrowserParts()
		{
			type = PartsType.WebBrowser;
		}

		/// <summary>
		/// アドレスバー表示
		/// </summary>
		private bool addressbar = true;
		
		/// <summary>
		/// アドレスバー表示
		/// </summary>
		[LocalizeDisplayName("Disp_AddressBar")]
		[LocalizeDescription("Desc_AddressBar")]
		[LocalizeCategory("Category_Display")]
		[DefaultValue(true)]
		public bool AddressBar
		{
			get { return addressbar; }
			set { addressbar = value; }
		}

		public override void ImportXml(XmlNode node)
		{
 			base.ImportXml(node);

			// AddressBar starts true, but loading a node always overwrites it. bool.Parse throws
			// for any text other than True or False.
			addressbar = bool.Parse(FileUtility.GetXmlInnerText(node, "AddressBar"));
		}
	}
}
