/*
 * Holds a label part's text, alignment, optional image file, text-and-image placement and font
 * color. Each property is shown in the property grid with localized attributes. ImportXml
 * overwrites all five values from a saved XML node after the base class has read its own.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using EvreMex.DBForm;
using EvreMex.FormEditor;
using EvreMex.Plugin.Properties;
using EvreMex.Tool;
using EvreMex.FormEditor.PartsState;

namespace EvreMex.PartsState
{
	/// <summary>
	/// ラベル プロパティクラス
	/// </summary>
	public class LabelParts : PartsOnForm
	{
		public LabelParts()
		{
			type = PartsType.Label;
			// The starting text is the name GetPartsName gives for the Label type, which replaces
			// the empty initializer.
			text = GetPartsName(PartsType.Label);
		}

		/// <summary>
		/// テキスト
		/// </summary>
		private string text = string.Empty;

		/// <summary>
		/// テキスト
		/// </summary>
		[LocalizeDisplayName("Disp_Text")]
		[LocalizeCategory("Category_Display")]
		[LocalizeDescription("Desc_Text")]
		public string Text
		{
			get { return text; }
			set { text = value; }
		}


		/// <summary>
		/// テキスト位置
		/// </summary>
		private HorizontalAlignment align = HorizontalAlignment.Left;

		/// <summary>
		/// テキスト位置
		/// </summary>
		[LocalizeDisplayName("Disp_Position")]
		[LocalizeCategory("Category_Display")]
		[DefaultValue(HorizontalAlignment.Left)]
		[LocalizeDescription("Desc_Position")]
		public HorizontalAlignment TextAlign
		{
			get { return align; }
			set { align = value; }
		}


		/// <summary>
		/// 画像ファイル
		/// </summary>
		private string imagelocale = string.Empty;

		/// <summary>
		/// 画像ファイル
		/// </summary>
		[LocalizeCategory("Category_Display")]
		[Editor(typeof(FilteredFileNameEditor), typeof(UITypeEditor))]
		[LocalizeDescription("Desc_Image")]
		[LocalizeDisplayName("Disp_Image")]
		public string ImageLocale
		{
			// Disp_Image is the label key that FilteredFileNameEditor matches in order to offer
			// the web image filter.
			get { return imagelocale; }
			set { imagelocale = value; }
		}


		/// <summary>
		/// テキストと画像の位置関係
		/// </summary>
		private TextImageRelation relation = TextImageRelation.Overlay;

		/// <summary>
		/// テキストと画像の位置関係
		/// </summary>
		[LocalizeDescription("Desc_ImageRelation")]
		[LocalizeCategory("Category_Display")]
		[LocalizeDisplayName("Disp_ImageRelation")]
		[DefaultValue(TextImageRelation.Overlay)]
		public TextImageRelation Relation
		{
			get { return relation; }
			set { relation = value; }
		}


		/// <summary>
		/// フォント色
		/// </summary>
		private Color fontcolor = Color.Black;

		/// <summary>
		/// フォント色
		/// </summary>
		[LocalizeDescription("Desc_FontColor")]
		[LocalizeCategory("Category_Display")]
		[LocalizeDisplayName("Disp_FontColor")]
		[DefaultValue(typeof(Color), "Black")]
		public Color FontColor
		{
			get { return fontcolor; }
			set { fontcolor = value; }
		}

		public override void ImportXml(XmlNode node)
		{
 			base.ImportXml(node);

			text = FileUtility.GetXmlInnerText(node, "Text");
			// Position and Relation are stored as enum member names and read with Enum.Parse.
			// Enum.Parse is case-sensitive here, throws on an unknown name, and also accepts
			// numeric text as the underlying value.
			align = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), FileUtility.GetXmlInnerText(node, "Position"));
			imagelocale = FileUtility.GetXmlInnerText(node, "Image");
			relation = (TextImageRelation)Enum.Parse(typeof(TextImageRelation), FileUtility.GetXmlInnerText(node, "Relation"));
			// The color text goes through ColorTranslator.FromHtml, so it may be a hex value or a
			// known color name. For example, #FF0000 gives the components 255, 0, 0.
			fontcolor = ColorTranslator.FromHtml(FileUtility.GetXmlInnerText(node, "Color"));
		}
	}
}
