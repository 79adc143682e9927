/*
 * Tests the print template editor. One test saves a template with a paper title, a margin and two
 * areas, and reopens it under a comma-decimal culture. It also parses a margin string through the
 * property's TypeConverter and checks the modified mark after an undo that follows a save. The
 * other test converts paper, margin and areas between centimetres and inches with rounding to
 * hundredths, and checks pixel scaling.
 */
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using EvreMex.FormEditor;
using EvreMex.PartsState;
using Xunit;

namespace EvreMex.Tests
{
    /// <summary>
    /// Tests in the same named collection never run at the same time.
    /// </summary>
    [Collection("Windows Forms")]
    public class TemplateEditorTests
    {
        [Fact]
        public void TemplateWithPaperAndTwoAreasIsSavedAndOpenedAgain()
        {
            using (TestDatabase files = new TestDatabase())
            {
                // 小数点がコンマの地域設定でも、保存した大きさ・余白・位置がそのまま開ける
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                // de-DE writes decimals with a comma, so culture-dependent number text would break
                // the saved sizes. The finally block restores the culture.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                try
                {
                    string path = files.PathOf("帳票.vvprt");
                    TplPartsList list = new TplPartsList();
                    list.Paper.Title = "納品書";
                    list.Paper.Margin = new PaddingF(1, 1.5f, 1, 2);
                    list.AppendParts(new RectangleF(1, 1, 10, 2));
                    list.AppendParts(new RectangleF(1, 4, 19, 20));
                    // Undo then Redo brings the second area back, so both areas are saved.
                    list.Undo();
                    list.Redo();
                    Assert.True(list.Save(path, null));

                    using (TPEditorForm form = new TPEditorForm(path))
                    {
                        TplPartsList again = form.PartsList;
                        Assert.Equal(path, form.LastSavePath);
                        Assert.Equal("納品書", again.Paper.Title);
                        // The size is never set, so the list keeps its default size through the
                        // save.
                        Assert.Equal(new SizeF(21f, 29.7f), again.Paper.Size);
                        Assert.Equal(new PaddingF(1, 1.5f, 1, 2), again.Paper.Margin);
                        Assert.Equal(new[] { new RectangleF(1, 1, 10, 2), new RectangleF(1, 4, 19, 20) },
                            again.Cast<TplPartsBase>().OfType<DivParts>().Select(d => d.Bounds));
                        // プロパティ グリッドで打たれた "左, 上, 右, 下" の文字列から余白が作られる
                        TypeConverter margin = TypeDescriptor.GetProperties(again.Paper)["Margin"].Converter;
                        // The string is parsed with the invariant culture in the order left, top,
                        // right, bottom.
                        Assert.Equal(new PaddingF(2, 1.5f, 1, 3), margin.ConvertFromString(null, CultureInfo.InvariantCulture, "2, 1.5, 1, 3"));

                        // 保存の後に 1 つ取り消して別の変更をすると、保存した形とは違うので変更あり (*) になる
                        again.AppendParts(new RectangleF(1, 25, 5, 1));
                        form.OnClickSave(false);
                        again.Undo();
                        again.AppendParts(new RectangleF(1, 26, 5, 1));
                        Assert.EndsWith(" *", form.Text);
                    }
                }
                finally { Thread.CurrentThread.CurrentCulture = culture; }
            }
        }

        [Fact]
        public void ChangingTheUnitConvertsPaperMarginAndAreasRoundedToHundredths()
        {
            TplPartsList list = new TplPartsList();
            list.Paper.Margin = new PaddingF(2.54f, 0, 0, 10);
            DivParts div = (DivParts)list.AppendParts(new RectangleF(2.54f, 5.08f, 10, 1));

            // Centimetres are divided by 2.54 and rounded to hundredths. For example, 21 becomes
            // 8.27, 29.7 becomes 11.69, 10 becomes 3.94, 5.08 becomes 2 and 1 becomes 0.39.
            list.ChangeScale(PaperUnit.inch);
            Assert.Equal(PaperUnit.inch, list.Paper.Unit);
            Assert.Equal(new SizeF(8.27f, 11.69f), list.Paper.Size);
            Assert.Equal(new PaddingF(1, 0, 0, 3.94f), list.Paper.Margin);
            Assert.Equal(new RectangleF(1, 2, 3.94f, 0.39f), div.Bounds);
            // 画面の 96 ピクセルは 1 インチ、センチでは 2.54
            Assert.Equal(1f, list.PixelToScale(96f));
            list.ChangeScale(PaperUnit.cm);
            // 100 px is 100 / 96 inch, times 2.54, which is 2.6458 cm, rounded to 2.65.
            Assert.Equal(2.65f, list.PixelToScale(100f));
            // The rounded inch values are multiplied back: 3.94 × 2.54 = 10.0076, giving 10.01,
            // and 0.39 × 2.54 = 0.9906, giving 0.99. So rounding drifts over a round trip.
            Assert.Equal(new RectangleF(2.54f, 5.08f, 10.01f, 0.99f), div.Bounds);
            // インチのときに加えた領域も、センチに戻すと変換される
            list.ChangeScale(PaperUnit.inch);
            DivParts added = (DivParts)list.AppendParts(new RectangleF(1, 2, 3, 0.5f));
            list.ChangeScale(PaperUnit.cm);
            // The added area converts too: 3 × 2.54 = 7.62 and 0.5 × 2.54 = 1.27.
            Assert.Equal(new RectangleF(2.54f, 5.08f, 7.62f, 1.27f), added.Bounds);
        }
    }
}
