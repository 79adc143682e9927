/*
 * Holds four float margins (left, top, right, bottom) that are fixed when the struct is built.
 * TPEditorForm reads them as the paper margin and draws them as a dashed box. ToString lists the
 * four values separated by commas, in that same order.
 */
using System;

namespace EvreMex.FormEditor
{
	/// <summary>
	/// 実数で表す余白 (System.Windows.Forms.Padding の float 版)。用紙の余白に使います。
	/// </summary>
	[Serializable]
	public struct PaddingF
	{
		private readonly float left;
		private readonly float top;
		private readonly float right;
		private readonly float bottom;

		public PaddingF(float left, float top, float right, float bottom)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
		}

		public float Left { get { return left; } }
		public float Top { get { return top; } }
		public float Right { get { return right; } }
		public float Bottom { get { return bottom; } }

		public override string ToString()
		{
			return string.Format("{0}, {1}, {2}, {3}", left, top, right, bottom);
		}
	}
}
