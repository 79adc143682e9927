/*
 * Holds the two flag settings of a file-viewer part. Each flag is shown in the property grid with
 * a localized label, category and description taken from resource keys. ImportXml restores both
 * flags from a saved XML node after the base class has read its own data.
 */
using System.ComponentModel;
using EvreMex.DBForm;
using EvreMex.Tool;
using System.Xml;

namespace EvreMex.PartsState
{
	/// <summary>
	/// ファイル参照 プロパティクラス
	/// </summary>
	public class FileViewerParts : PartsOnForm
	{
		public FileViewerParts()
		{
			// Marks the instance as a FileViewer part. Both flags start false, which matches their
			// DefaultValue attributes.
			type = PartsType.FileViewer;
		}


		/// <summary>
		/// ファイル表示位置
		/// </summary>
		private bool embed;

		/// <summary>
		/// ファイル表示位置
		/// </summary>
		[LocalizeDescription("Desc_Embed")]
		[LocalizeCategory("Category_Arrange")]
		[LocalizeDisplayName("Disp_Embed")]
		[DefaultValue(false)]
		public bool Embed
		{
			get { return embed ; }
			set { embed = value ; }
		}

		/// <summary>
		/// Data ディレクトリからの位置を出力するか
		/// </summary>
		private bool absolutepath;

		/// <summary>
		/// Data ディレクトリからの位置を出力するか
		/// </summary>
		[DefaultValue(false)]
		[LocalizeCategory("Category_Arrange")]
		[LocalizeDisplayName("Disp_AbsolutePath")]
		[LocalizeDescription("Desc_AbsolutePath")]
		public bool AbsolutePath
		{
			get { return absolutepath ; }
			set { absolutepath = value ; }
		}

		public override void ImportXml(XmlNode node)
		{
 			base.ImportXml(node);

			// The element names follow the saved format rather than the property names, for
			// example Absolute for AbsolutePath. bool.Parse throws for any text other than True or
			// False (case is ignored).
			embed = bool.Parse(FileUtility.GetXmlInnerText(node, "Embed"));
			absolutepath = bool.Parse(FileUtility.GetXmlInnerText(node, "Absolute"));
		}
	}
}
