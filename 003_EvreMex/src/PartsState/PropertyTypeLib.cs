/*
 * Supports property-grid editing of fonts and localized property text. PartsFont pairs a font name
 * with a size and uses FontPartsConverter to show both as one name-and-size line that can be typed
 * back. FontNameConverter lists four fixed names followed by the installed fonts. The three
 * Localize attributes keep a resource key and resolve it through PartsLocalize, so the grid's
 * labels come from that resource set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using EvreMex.DBForm;
using EvreMex.FormEditor.PartsState;
using EvreMex.Plugin.Properties;

namespace EvreMex.PartsState
{
	#region FontName
	public class FontPartsConverter : ExpandableObjectConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if ( destinationType == typeof( PartsFont ) )
				return true;
			
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if ( value is PartsFont )
			{
				PartsFont pf = (PartsFont)value;
				// The size is shown with two decimals. For example, name Arial and size 9 give
				// "Arial, 9.00".
				return string.Format("{0}, {1:f2}", pf.FontName, pf.FontSize);
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if ( sourceType == typeof( string ) )
				return true;

			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if ( value is string )
			{
				// The split stops at the first comma, so "Arial, 9.00" gives "Arial" and " 9.00",
				// and float.Parse accepts the leading space. Text with no comma has no second
				// element, and indexing it throws.
				string[] arr = value.ToString().Split(new char[] { ',' }, 2);
				// The constructor takes the size first and the name second, the reverse of the
				// displayed order.
				return new PartsFont(float.Parse(arr[1]), arr[0]);
			}

			return base.ConvertFrom(context, culture, value);
		}
	}

	public class FontNameConverter : StringConverter
	{
		public override System.Boolean GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context) 
		{
			return true;
		}

		public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
		{
			InstalledFontCollection col = new InstalledFontCollection();

			// The four fixed entries come first, so the array is sized as the number of installed
			// families plus 4. The families fill it from index 4 in collection order.
			string[] std = new string[col.Families.Length + 4];
			std[0] = DefinedFontName.SystemFont;
			std[1] = DefinedFontName.GenericSansSerif;
			std[2] = DefinedFontName.GenericSerif;
			std[3] = DefinedFontName.GenericMonospace;

			int idx = 4;
			foreach ( FontFamily ff in col.Families )
			{
				std[idx++] = ff.Name;
			}

			return new StandardValuesCollection(std);
		}
	}
	#endregion

	#region Attribute
	public class LocalizeDisplayName : DisplayNameAttribute
	{
		public LocalizeDisplayName(string displayName) : base(displayName)
		{
			display = displayName;
		}

		public override string DisplayName
		{
			get
			{
				// The stored key is looked up on every read, so the display name follows the
				// current UI culture at that moment.
				return PartsLocalize.GetString(display);
			}
		}

		private string display;
	}

	public class LocalizeCategory : CategoryAttribute
	{
		public LocalizeCategory(string category) : base(category)
		{
		}

		/// <summary>
		/// CategoryAttribute calls this once and then keeps the result, so the key is translated
		/// only on first use.
		/// </summary>
		protected override string GetLocalizedString(string value)
		{
			return PartsLocalize.GetString(value);
		}
	}

	public class LocalizeDescription : DescriptionAttribute
	{
		public LocalizeDescription(string description) : base(description)
		{
			desdefine = description;
		}

		public override string Description
		{
			get
			{
				// The stored key is looked up on every read, in the same way as
				// LocalizeDisplayName.
				return PartsLocalize.GetString(desdefine);
			}
		}

		private string desdefine;
	}
	#endregion

	#region Font
	[TypeConverter(typeof(FontPartsConverter))]
	public class PartsFont
	{
		public PartsFont(float _size, string _name)
		{
			size = _size;
			name = _name;
		}

		private string name;

		/// <summary>
		/// The DefaultValue settings of [System] and 9.0 only affect how the grid marks values. The
		/// constructor does not apply them.
		/// </summary>
		[LocalizeDisplayName("Disp_PartsFontName")]
		[LocalizeDescription("Desc_PartsFontName")]
		[DefaultValue("[System]")]
		[TypeConverter(typeof(FontNameConverter))]
		public string FontName
		{
			get { return name; }
			set { name = value; }
		}

		float size;

		[LocalizeDisplayName("Disp_PartsFontSize")]
		[LocalizeDescription("Desc_PartsFontSize")]
		[DefaultValue(9.0f)]
		public float FontSize
		{
			get { return size; }
			set { size = value; }
		}
	}
	#endregion

	#region Localize
	public class PartsLocalize
	{
		/// <summary>
		/// Keys are looked up in the PartsProperty resources of the executing assembly. GetString
		/// returns null for a key that is not found.
		/// </summary>
		private static System.Resources.ResourceManager rm = new System.Resources.ResourceManager("EvreMex.FormEditor.PartsState.PartsProperty", System.Reflection.Assembly.GetExecutingAssembly());

		public static string GetString(string name)
		{
			return rm.GetString(name);
		}
	}
	#endregion
}
