using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using EvreMex.FormEditor;
using EvreMex.PartsState;
using Xunit;

namespace EvreMex.Tests
{
    [Collection("Windows Forms")]
    public class TemplateEditorTests
    {
        [Fact]
        public void TemplateWithPaperAndTwoAreasIsSavedAndOpenedAgain()
        {
            using (TestDatabase files = new TestDatabase())
            {
                string path = files.PathOf("帳票.vvprt");
                TplPartsList list = new TplPartsList();
                list.Paper.Title = "納品書";
                list.Paper.Margin = new PaddingF(1, 1.5f, 1, 2);
                list.AppendParts(new RectangleF(1, 1, 10, 2));
                list.AppendParts(new RectangleF(1, 4, 19, 20));
                list.Undo();
                list.Redo();
                Assert.True(list.Save(path, null));

                using (TPEditorForm form = new TPEditorForm(path))
                {
                    TplPartsList again = form.PartsList;
                    Assert.Equal(path, form.LastSavePath);
                    Assert.Equal("納品書", again.Paper.Title);
                    Assert.Equal(new SizeF(21f, 29.7f), again.Paper.Size);
                    Assert.Equal(new PaddingF(1, 1.5f, 1, 2), again.Paper.Margin);
                    Assert.Equal(new[] { new RectangleF(1, 1, 10, 2), new RectangleF(1, 4, 19, 20) },
                        again.Cast<TplPartsBase>().OfType<DivParts>().Select(d => d.Bounds));
                    // プロパティ グリッドで打たれた "左, 上, 右, 下" の文字列から余白が作られる
                    TypeConverter margin = TypeDescriptor.GetProperties(again.Paper)["Margin"].Converter;
                    Assert.Equal(new PaddingF(2, 1.5f, 1, 3), margin.ConvertFromString(null, CultureInfo.InvariantCulture, "2, 1.5, 1, 3"));
                }
            }
        }

        [Fact]
        public void ChangingTheUnitConvertsPaperMarginAndAreasRoundedToHundredths()
        {
            TplPartsList list = new TplPartsList();
            list.Paper.Margin = new PaddingF(2.54f, 0, 0, 10);
            DivParts div = (DivParts)list.AppendParts(new RectangleF(2.54f, 5.08f, 10, 1));

            list.ChangeScale(PaperUnit.inch);
            Assert.Equal(PaperUnit.inch, list.Paper.Unit);
            Assert.Equal(new SizeF(8.27f, 11.69f), list.Paper.Size);
            Assert.Equal(new PaddingF(1, 0, 0, 3.94f), list.Paper.Margin);
            Assert.Equal(new RectangleF(1, 2, 3.94f, 0.39f), div.Bounds);
            // 画面の 96 ピクセルは 1 インチ、センチでは 2.54
            Assert.Equal(1f, list.PixelToScale(96f));
            list.ChangeScale(PaperUnit.cm);
            Assert.Equal(2.65f, list.PixelToScale(100f));
            Assert.Equal(new RectangleF(2.54f, 5.08f, 10.01f, 0.99f), div.Bounds);
        }
    }
}
