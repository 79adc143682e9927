/*
 * Holds the form-level settings edited in the property grid: a resize flag, a tab-order flag, a
 * background image, a script file, and six attribute fields that each name a part on the form.
 * Each attribute property has a TypeConverter whose drop-down list comes from GetPartsList.
 * GetPartsList raises GetPartsListEvent with that converter's allowed part types, and an outside
 * subscriber supplies the matching parts. ImportXml fills all nine fields from a saved node after
 * the base class has read its own data.
 */
using System;
using System.Collections;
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
	/// 部品、フォーム プロパティクラス
	/// </summary>
	[DisplayName("Form")]
	public class FormParts : PartsBase
	{
		/// <summary>
		/// パーツ一覧取得イベント データシスに対しフォーム上部品の一覧取得の命令を出す
		/// </summary>
		[field: NonSerialized]
		public event GetPartsListHandler GetPartsListEvent;

		/// <summary>
		/// パーツ一覧取得イベント用デリゲート
		/// </summary>
		/// <param name="targets">パーツタイプ絞込み</param>
		/// <returns>フォーム上部品一覧</returns>
		public delegate ICollection GetPartsListHandler(PartsType[] targets);

		/// <summary>
		/// パーツ一覧取得
		/// </summary>
		/// <param name="targets">パーツタイプ絞込み</param>
		/// <returns>フォーム上部品一覧</returns>
		public ICollection GetPartsList(PartsType[] targets)
		{
			// With no subscriber the result is null. If several handlers are attached, only the
			// last handler's return value comes back. Filtering by part type is left entirely to
			// the handler.
			if ( GetPartsListEvent == null ) return null;
			return GetPartsListEvent(targets);
		}

		/// <summary>
		/// サイズ変更可能
		/// </summary>
		private bool changesize; // resizable

		/// <summary>
		/// サイズ変更可能
		/// </summary>
		[LocalizeDisplayName("Disp_SizeVariable")]
		[LocalizeCategory("Category_Display")]
		[LocalizeDescription("Desc_SizeVariable")]
		[DefaultValue(false)]
		public bool ChangeSize
		{
			get { return changesize; }
			set { changesize = value; }
		}

		/// <summary>
		/// TABキーで移動する順序を垂直方向にする
		/// true の場合は項目が上から下へ順に移動する
		/// </summary>
		private bool tab_vertical = true; // TabOrderVert

		/// <summary>
		/// TABキーで移動する順序を垂直方向にする
		/// </summary>
		[LocalizeDisplayName("Disp_VerticalTabOrder")]
		[LocalizeDescription("Desc_VerticalTabOrder")]
		[LocalizeCategory("Category_Display")]
		[DefaultValue(true)]
		public bool TabVertical
		{
			// tab_vertical starts true, which matches DefaultValue(true). The string fields start
			// empty instead of null.
			get { return tab_vertical; }
			set { tab_vertical = value; }
		}


		/// <summary>
		/// 背景画像ファイル名
		/// </summary>
		private string bgimage = string.Empty; // Background

		/// <summary>
		/// 背景画像ファイル名
		/// </summary>
		[LocalizeDescription("Desc_Background")]
		[LocalizeCategory("Category_Display")]
		[Editor(typeof(FilteredFileNameEditor), typeof(UITypeEditor))]
		[LocalizeDisplayName("Disp_Background")]
		public string BackgroundImage
		{
			// The value is whatever FilteredFileNameEditor returns. Its label key,
			// Disp_Background, is the one that editor matches in order to offer the web image
			// filter.
			get { return bgimage; }
			set { bgimage = value; }
		}


		/// <summary>
		/// タイトルに設定する項目ラベル名
		/// </summary>
		private string title_attr = string.Empty; // Title

		/// <summary>
		/// タイトルに設定する項目ラベル名
		/// </summary>
		[LocalizeDescription("Desc_TitleAttribute")]
		[LocalizeCategory("Category_Attribute")]
		[LocalizeDisplayName("Disp_TitleAttribute")]
		[TypeConverter(typeof(TitlePartsConverter))]
		public string TitleAttr
		{
			// The drop-down lists the SimpleText and MaskedText parts through TitlePartsConverter.
			// The base StringConverter does not mark the list as exclusive, so typed text is also
			// accepted.
			get { return title_attr; }
			set { title_attr = value; }
		}


		/// <summary>
		/// カテゴリに設定する項目ラベル名
		/// </summary>
		private string category_attr = string.Empty; // Category

		/// <summary>
		/// カテゴリに設定する項目ラベル名
		/// </summary>
		[LocalizeDescription("Desc_CateglryAttribute")]
		[LocalizeCategory("Category_Attribute")]
		[LocalizeDisplayName("Disp_CateglryAttribute")]
		[TypeConverter(typeof(CategoryPartsConverter))]
		public string CategoryAttr
		{
			// CategoryPartsConverter offers text, masked text, combo box and radio-list parts.
			get { return category_attr; }
			set { category_attr = value; }
		}


		/// <summary>
		/// 本文に設定する項目ラベル名
		/// </summary>
		private string main_attr = string.Empty; // Main

		/// <summary>
		/// 本文に設定する項目ラベル名
		/// </summary>
		[LocalizeDescription("Desc_MainAttribute")]
		[LocalizeCategory("Category_Attribute")]
		[LocalizeDisplayName("Disp_MainAttribute")]
		[TypeConverter(typeof(MainPartsConverter))]
		public string MainAttr
		{
			// MainPartsConverter offers text, masked text, code editor and HTML editor parts.
			get { return main_attr; }
			set { main_attr = value; }
		}


		/// <summary>
		/// イメージエリアに設定する項目ラベル名
		/// </summary>
		private string picture_attr = string.Empty; // Picture

		/// <summary>
		/// イメージエリアに設定する項目ラベル名
		/// </summary>
		[LocalizeDescription("Desc_PictureAttribute")]
		[LocalizeCategory("Category_Attribute")]
		[LocalizeDisplayName("Disp_PictureAttribute")]
		[TypeConverter(typeof(PctPartsConverter))]
		public string PictureAttr
		{
			// PctPartsConverter limits the choices to FileViewer parts.
			get { return picture_attr; }
			set { picture_attr = value; }
		}


		/// <summary>
		/// 日付1に設定する項目ラベル名
		/// </summary>
		private string date1_attr = string.Empty; // Date1

		/// <summary>
		/// 日付1に設定する項目ラベル名
		/// </summary>
		[LocalizeDescription("Desc_Date1Attribute")]
		[LocalizeCategory("Category_Attribute")]
		[LocalizeDisplayName("Disp_Date1Attribute")]
		[TypeConverter(typeof(DatePartsConverter))]
		public string Date1Attr
		{
			// Date1Attr and Date2Attr share DatePartsConverter, so both list the same Calendar
			// parts.
			get { return date1_attr; }
			set { date1_attr = value; }
		}


		/// <summary>
		/// 日付2に設定する項目ラベル名
		/// </summary>
		private string date2_attr = string.Empty; // Date2

		/// <summary>
		/// 日付2に設定する項目ラベル名
		/// </summary>
		[LocalizeDescription("Desc_Date2Attribute")]
		[LocalizeCategory("Category_Attribute")]
		[LocalizeDisplayName("Disp_Date2Attribute")]
		[TypeConverter(typeof(DatePartsConverter))]
		public string Date2Attr
		{
			get { return date2_attr; }
			set { date2_attr = value; }
		}


		/// <summary>
		/// スクリプトファイル名
		/// </summary>
		private string script = string.Empty; // Script

		/// <summary>
		/// スクリプトファイル名
		/// </summary>
		[LocalizeDescription("Desc_Script")]
		[LocalizeCategory("Category_Script")]
		[LocalizeDisplayName("Disp_Script")]
		[Editor(typeof(FilteredFileNameEditor), typeof(UITypeEditor))]
		public string Script
		{
			// Disp_Script is the label key that FilteredFileNameEditor matches in order to offer
			// the ECMAScript filter.
			get { return script; }
			set { script = value; }
		}

		public override void ImportXml(XmlNode node)
		{
 			// The base class reads its own fields from the same node before the form's fields are
 			// set.
 			base.ImportXml(node);

        // The element names follow the saved format rather than the property names: Resizable for
        // ChangeSize and TabOrderVert for TabVertical. bool.Parse throws for any text other than
        // True or False.
        changesize = bool.Parse(FileUtility.GetXmlInnerText(node, "Resizable"));
        tab_vertical = bool.Parse(FileUtility.GetXmlInnerText(node, "TabOrderVert"));
        bgimage = FileUtility.GetXmlInnerText(node, "Background");

        // 1: 列属性
        XmlNode parts_attr = node.SelectSingleNode("Attribute");

        title_attr = FileUtility.GetXmlInnerText(parts_attr, "Title");
        category_attr = FileUtility.GetXmlInnerText(parts_attr, "Category");
        main_attr = FileUtility.GetXmlInnerText(parts_attr, "Main");
        picture_attr = FileUtility.GetXmlInnerText(parts_attr, "Picture");
        date1_attr = FileUtility.GetXmlInnerText(parts_attr, "Date1");
        date2_attr = FileUtility.GetXmlInnerText(parts_attr, "Date2");

        // Script is read from the top level of node again, outside the Attribute element.
        script = FileUtility.GetXmlInnerText(node, "Script");
		}

		public FormParts()
		{
			// Marks the instance as the Form part type.
			type = PartsType.Form;
		}

		/// <summary>
		/// The name is fixed as Form, and setting it always throws NotSupportedException. Any code
		/// that assigns part names must therefore skip the form.
		/// </summary>
		public override string Name
		{
			get { return "Form"; }
			set { throw new NotSupportedException(); }
		}
	}
}
