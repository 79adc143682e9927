/*
 * Stores a calculation part's formula, calculation type and store-to-database flag as
 * designer-editable properties. It restores them from XML after the base class reads its shared
 * settings.
 */
using System;
using EvreMex.DBForm;
using System.Xml;
using EvreMex.Tool;
using EvreMex.Plugin;

namespace EvreMex.PartsState
{
	public class CalculationParts : PartsOnForm
	{
		private string formula = String.Empty;
		private CalculationType culctype = CalculationType.Simply;
		private bool storedb = false;

		public CalculationParts()
			: base()
		{
			// Sets the inherited part type so this object is handled as a calculation part.
			this.type = PartsType.Calculation;
		}

		#region プロパティ

		[LocalizeDescription("Desc_Formula")]
		[LocalizeDisplayName("Disp_Formula")]
		[LocalizeCategory("Category_Edit")]
		public string Formula
		{
			get { return this.formula; }
			set { this.formula = value; }
		}

		[LocalizeDescription("Desc_CalcType")]
		[LocalizeDisplayName("Disp_CalcType")]
		[LocalizeCategory("Category_Edit")]
		public CalculationType CalcType
		{
			get { return this.culctype; }
			set { this.culctype = value; }
		}

		[LocalizeDisplayName("Disp_StoreDB")]
		[LocalizeDescription("Desc_StoreDB")]
		[System.ComponentModel.DefaultValue(false)]
		[LocalizeCategory("Category_Edit")]
		public bool StoreDB
		{
			get { return this.storedb; }
			set { this.storedb = value; }
		}

		#endregion

		#region Import/Export

		public override void ImportXml(XmlNode node)
		{
			// Base settings load first, then the three fields below are read from the same node.
			base.ImportXml(node);

			this.formula = FileUtility.GetXmlInnerText(node, "Formula");
			// Boolean.Parse throws unless the text is true or false, in any letter case.
			this.storedb = Boolean.Parse(FileUtility.GetXmlInnerText(node, "StoreDB"));
			// The element is named CulcType, not CalcType; Enum.Parse throws on a name it does not
			// recognize.
			this.culctype = (CalculationType)Enum.Parse(typeof(CalculationType), FileUtility.GetXmlInnerText(node, "CulcType"));
		}
		#endregion
	}
}
