using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using EvreMex.FormEditor;

namespace EvreMex.Controls
{
	/// <summary>
	/// PaddingF をプロパティ グリッドで "左; 上; 右; 下" の文字列、または展開した 4 項目で編集します。
	/// </summary>
	public class PaddingFConverter : ExpandableObjectConverter
	{
		private static readonly string[] order = { "Left", "Top", "Right", "Bottom" };

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string s = value as string;
			if (s == null)
				return base.ConvertFrom(context, culture, value);
			float[] v = FloatList.Parse(s, culture, 4);
			return new PaddingF(v[0], v[1], v[2], v[3]);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is PaddingF)
			{
				PaddingF p = (PaddingF)value;
				return FloatList.Format(culture, p.Left, p.Top, p.Right, p.Bottom);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			return new PaddingF((float)propertyValues["Left"], (float)propertyValues["Top"],
				(float)propertyValues["Right"], (float)propertyValues["Bottom"]);
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return TypeDescriptor.GetProperties(typeof(PaddingF), attributes).Sort(order);
		}
	}

	/// <summary>
	/// 区切り文字で並べた実数の読み書き (区切りはカルチャのリスト区切り)
	/// </summary>
	internal static class FloatList
	{
		public static float[] Parse(string s, CultureInfo culture, int count)
		{
			if (culture == null) culture = CultureInfo.CurrentCulture;
			string[] items = s.Split(new string[] { culture.TextInfo.ListSeparator }, StringSplitOptions.None);
			if (items.Length != count)
				throw new FormatException(string.Format("{0} numbers are needed: \"{1}\"", count, s));
			float[] v = new float[count];
			for (int i = 0; i < count; i++)
				v[i] = float.Parse(items[i].Trim(), NumberStyles.Float, culture);
			return v;
		}

		public static string Format(CultureInfo culture, params float[] values)
		{
			if (culture == null) culture = CultureInfo.CurrentCulture;
			string[] items = new string[values.Length];
			for (int i = 0; i < values.Length; i++)
				items[i] = values[i].ToString(culture);
			return string.Join(culture.TextInfo.ListSeparator + " ", items);
		}
	}
}
