/*
 * Type converters that let a property grid edit a value made of four floats. The value can be
 * edited either as one list-separated string or as four expanded sub-properties. The abstract
 * FloatFieldsConverter does the string parsing and formatting through FloatList and rebuilds
 * values from the grid's property dictionary. Subclasses supply the target type, the four property
 * names in order, and Create and Fields, which must use that same order. PaddingFConverter fills
 * these in for PaddingF as Left, Top, Right and Bottom.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using EvreMex.FormEditor;

namespace EvreMex.Controls
{
	/// <summary>
	/// 4 つの実数からなる値をプロパティ グリッドで "a; b; c; d" の文字列、または展開した 4 項目で編集します。
	/// </summary>
	public abstract class FloatFieldsConverter : ExpandableObjectConverter
	{
		private readonly Type type;
		private readonly string[] order;

		/// <param name="type">編集する値の型</param>
		/// <param name="order">4 項目のプロパティ名 (文字列の並びと同じ順)</param>
		protected FloatFieldsConverter(Type type, params string[] order)
		{
			this.type = type;
			// The order array must list the names in the same order that Create takes its
			// arguments and Fields returns its values. Parse, Format and CreateInstance all rely
			// on the same positions.
			this.order = order;
		}

		/// <summary>4 つの実数から値を作ります</summary>
		protected abstract object Create(float a, float b, float c, float d);

		/// <summary>値の 4 つの実数 (order の順)</summary>
		protected abstract float[] Fields(object value);

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string s = value as string;
			if (s == null)
				return base.ConvertFrom(context, culture, value);
			// Needs exactly four numbers, otherwise FloatList throws FormatException. For example,
			// with ',' as the list separator, "1, 2.5, 0, 4" gives Create(1, 2.5, 0, 4).
			float[] v = FloatList.Parse(s, culture, 4);
			return Create(v[0], v[1], v[2], v[3]);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Only values of the configured type are formatted here. Anything else, including
			// null, goes to the base converter.
			if (destinationType == typeof(string) && type.IsInstanceOfType(value))
				return FloatList.Format(culture, Fields(value));
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			// Returning true makes the grid rebuild the whole value through CreateInstance
			// whenever one sub-property is edited, rather than setting the field on the existing
			// value.
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// The grid supplies the current values keyed by property name. Each one is unboxed as
			// float, so the named properties must be of type float.
			return Create((float)propertyValues[order[0]], (float)propertyValues[order[1]],
				(float)propertyValues[order[2]], (float)propertyValues[order[3]]);
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// 4 項目だけを order の順に見せます (RectangleF の Left や Location などは重複するので除きます)
			PropertyDescriptorCollection all = TypeDescriptor.GetProperties(type, attributes);
			// Only the names in order are looked up, and the array keeps that order.
			PropertyDescriptor[] props = new PropertyDescriptor[order.Length];
			for (int i = 0; i < order.Length; i++)
				props[i] = all[order[i]];
			return new PropertyDescriptorCollection(props);
		}
	}

	/// <summary>
	/// PaddingF をプロパティ グリッドで "左; 上; 右; 下" の文字列、または展開した 4 項目で編集します。
	/// </summary>
	public class PaddingFConverter : FloatFieldsConverter
	{
		/// <summary>
		/// These names match Create's parameter order and the order of the array that Fields
		/// returns.
		/// </summary>
		public PaddingFConverter() : base(typeof(PaddingF), "Left", "Top", "Right", "Bottom") { }

		protected override object Create(float left, float top, float right, float bottom)
		{
			return new PaddingF(left, top, right, bottom);
		}

		protected override float[] Fields(object value)
		{
			PaddingF p = (PaddingF)value;
			return new float[] { p.Left, p.Top, p.Right, p.Bottom };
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
			// The separator is matched exactly and empty items are kept. So "1,,2,3" has four
			// items, and the empty one fails in float.Parse.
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
			// A space follows each separator for readability. Parse trims it away again.
			return string.Join(culture.TextInfo.ListSeparator + " ", items);
		}
	}
}
