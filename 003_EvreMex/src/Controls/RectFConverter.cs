using System.Drawing;

namespace EvreMex.Controls
{
	/// <summary>
	/// RectangleF をプロパティ グリッドで "X; Y; 幅; 高さ" の文字列、または展開した 4 項目で編集します。
	/// </summary>
	public class RectFConverter : FloatFieldsConverter
	{
		public RectFConverter() : base(typeof(RectangleF), "X", "Y", "Width", "Height") { }

		protected override object Create(float x, float y, float width, float height)
		{
			return new RectangleF(x, y, width, height);
		}

		protected override float[] Fields(object value)
		{
			RectangleF r = (RectangleF)value;
			return new float[] { r.X, r.Y, r.Width, r.Height };
		}
	}
}
