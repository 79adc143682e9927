using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace EvreMex.Controls
{
	/// <summary>
	/// RectangleF をプロパティ グリッドで "X; Y; 幅; 高さ" の文字列、または展開した 4 項目で編集します。
	/// </summary>
	public class RectFConverter : ExpandableObjectConverter
	{
		private static readonly string[] order = { "X", "Y", "Width", "Height" };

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
			return new RectangleF(v[0], v[1], v[2], v[3]);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is RectangleF)
			{
				RectangleF r = (RectangleF)value;
				return FloatList.Format(culture, r.X, r.Y, r.Width, r.Height);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			return new RectangleF((float)propertyValues["X"], (float)propertyValues["Y"],
				(float)propertyValues["Width"], (float)propertyValues["Height"]);
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// 位置と大きさの 4 項目だけを見せます (Left や Location などは重複するので除きます)
			PropertyDescriptorCollection all = TypeDescriptor.GetProperties(typeof(RectangleF), attributes);
			PropertyDescriptor[] props = new PropertyDescriptor[order.Length];
			for (int i = 0; i < order.Length; i++)
				props[i] = all[order[i]];
			return new PropertyDescriptorCollection(props);
		}
	}
}
