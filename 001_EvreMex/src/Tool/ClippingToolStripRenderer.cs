/*
 * Draws status-label text clipped to the label's own width, ending with an ellipsis when it is too
 * long; all other items use the system renderer.
 */
using System.Windows.Forms;
using System.Drawing;

namespace EvreMex.Tool
{
    /// <summary>
    /// ステータスラベルの文字列をラベル幅に収め、省略記号付きで描画するレンダラー
    /// </summary>
    public class ClippingToolStripRenderer : ToolStripSystemRenderer
    {
        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            ToolStripStatusLabel lbl = e.Item as ToolStripStatusLabel;
            if (lbl != null)
            {
                Rectangle rc = e.TextRectangle;
                // Spans the full label width minus 2 pixels on each side, ignoring the rectangle
                // the layout computed.
                rc.X = 2;
                rc.Width = lbl.Width - 4;
                TextRenderer.DrawText(e.Graphics, lbl.Text, lbl.Font, rc, lbl.ForeColor, TextFormatFlags.EndEllipsis);
            }
            else
            {
                base.OnRenderItemText(e);
            }
        }
    }
}
