/*
 * Holds the values that a form editor's property grid shows and edits for template parts. The base
 * class gives each instance a GUID, a selection flag and a paper unit. A div part adds bounds, a
 * class name, text settings and background-image settings, and a paper part adds descriptive text,
 * size, margins, grid and page-break settings. The attributes drive the grid: localized category,
 * description and display-name keys, float type converters, a file-name editor, and DefaultValue
 * markers that let the grid reset a value and show changed values in bold. PaperParts setters
 * clamp sizes, and TplPartsStatus pairs a part with a state type and a list index.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Xml.Serialization;

using EvreMex.Controls;
using EvreMex.PartsState;

namespace EvreMex.FormEditor
{
    /// <summary>
    /// テンプレートパーツの基本プロパティを格納するクラスです。
    /// </summary>
    public class TplPartsBase
    {
        /// <summary>
        /// Each instance draws a fresh GUID when constructed. DivParts(Guid) overwrites it
        /// afterwards, and ChangeUniqueID replaces it, so identity stays unique unless an existing
        /// GUID is passed in on purpose.
        /// </summary>
        protected Guid guid = Guid.NewGuid();
        /// <summary>
        /// The selection flag is hidden from the property grid by Browsable(false), so the editor
        /// alone sets it.
        /// </summary>
        private bool selected = false;
        /// <summary>
        /// 単位（センチかインチか）格納用の変数です。
        /// </summary>
        protected PaperUnit unit;

        /// <summary>
        /// 選択した項目のオブジェクトであれば true を返します。
        /// </summary>
        [Browsable(false)]
        public bool Selected { get { return selected; } set { selected = value; } }

        /// <summary>
        /// 現在の図形に与えられた一意なIDを返します。
        /// </summary>
        [Browsable(false)]
        public Guid UniqueID { get { return guid; } }
        /// <summary>
        /// 一意なIDを新しく作成します。
        /// </summary>
        public virtual void ChangeUniqueID() { guid = Guid.NewGuid(); }
        /// <summary>
        /// サイズの単位を取得します。
        /// </summary>
        /// <returns>単位</returns>
        public PaperUnit GetSizeScale()
        {
            // The unit field has no initializer here, so a base or div part returns the enum's
            // zero value until SetSizeScale is called. PaperParts sets it to cm in its
            // constructor.
            return this.unit;
        }
        /// <summary>
        /// サイズの単位を設定します。
        /// </summary>
        /// <param name="ss">単位</param>
        public void SetSizeScale(PaperUnit ss)
        {
            // PaperParts.Unit reads and writes this same field, so setting the unit here or
            // through that property gives the same result.
            this.unit = ss;
        }
    }

    /// <summary>
    /// テンプレートのDivパーツのプロパティパネルに表示される
    /// 項目を格納するクラスです。
    /// </summary>
    public class DivParts : TplPartsBase
    {
        /// <summary>
        /// RectangleF.Empty means all four values are zero until the editor assigns bounds.
        /// </summary>
        protected RectangleF bounds = RectangleF.Empty;
        /// <summary>
        /// The class name is also what ToString returns, so the default empty string shows as blank
        /// text wherever the part is listed.
        /// </summary>
        protected string cls = String.Empty;
        protected string target = String.Empty;
        /* テキスト関連 */
        protected string text = String.Empty;
        protected HorizontalAlignment textalign = HorizontalAlignment.Left;
        protected bool wrapping = false;
        protected bool showover = false;
        /// <summary>
        /// The default font size is 0.8 and the name comes from a DBForm constant rather than a
        /// literal font family.
        /// </summary>
        protected PartsFont partsfont = new PartsFont(0.8f, DBForm.DefinedFontName.GenericSansSerif);
        protected Color color = Color.Black;
        protected string bgimage = string.Empty;
        protected ContentAlignment bgimgpos = ContentAlignment.MiddleCenter;
        protected ImageRepeat imgrepeat = ImageRepeat.NoRepeat;
        /// <summary>
        /// SizeF.Empty means a zero width and height until an image size is entered.
        /// </summary>
        protected SizeF bgsize = SizeF.Empty;

        /// <summary>
        /// DivParts クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DivParts() { }
        /// <summary>
        /// DivParts クラスの新しいインスタンスを指定された一意なIDで初期化します。
        /// </summary>
        /// <param name="guid">このDivPartsに割り当てるIDです。</param>
        public DivParts(Guid guid) { this.guid = guid; }

        /// <summary>
        /// クラス名を返します。
        /// </summary>
        public override string ToString()
        {
            // Controls that show objects through ToString, such as list boxes, display the Class
            // value. If Class was set to null, this returns null.
            return this.cls;
        }

        #region ------- プロパティ -------

        /// <summary>
        /// このパーツの表示範囲を取得または設定します。
        /// </summary>
        [LocalizeCategory("Category_Basic"),
         LocalizeDescription("Desc_DivBounds"),
         LocalizeDisplayName("Disp_DivBounds"),
         TypeConverter(typeof(RectFConverter))]
        public RectangleF Bounds { get { return bounds; } set { bounds = value; } }
        /// <summary>
        /// 検索条件に使用するCSSクラス名を取得または設定します。
        /// </summary>
        [LocalizeCategory("Category_Basic"),
         LocalizeDescription("Desc_DivClass"),
         LocalizeDisplayName("Disp_DivClass")]
        public string Class
        {
            // No validation is done, so empty, null and duplicate class names are all stored as
            // given.
            get { return this.cls; }
            set { this.cls = value; }
        }
        /// <summary>
        /// The Localize attributes hold resource keys rather than display text, so renaming a key
        /// needs a matching resource entry.
        /// </summary>
        [LocalizeCategory("Category_Basic"),
         LocalizeDescription("Desc_DivTarget"),
         LocalizeDisplayName("Disp_DivTarget")]
        public string Target
        {
            get { return this.target; }
            set { this.target = value; }
        }

        [LocalizeCategory("Category_Display"),
         LocalizeDescription("Desc_DivText"),
         LocalizeDisplayName("Disp_DivText")]
        public string Text
        {
            get { return this.text; }
            set { this.text = value; }
        }
        /// <summary>
        /// DefaultValue must match the field initializer (Left). If they differ, the grid resets to
        /// a value that a new part never had.
        /// </summary>
        [LocalizeCategory("Category_Display"),
         LocalizeDescription("Desc_DivTextAlign"),
         LocalizeDisplayName("Disp_DivTextAlign"),
         DefaultValue(HorizontalAlignment.Left)]
        public HorizontalAlignment TextAlign
        {
            get { return this.textalign; }
            set { this.textalign = value; }
        }
        /// <summary>
        /// Both flags start false, matching their DefaultValue attributes.
        /// </summary>
        [LocalizeCategory("Category_Display"),
         LocalizeDescription("Desc_Wrapping"),
         LocalizeDisplayName("Disp_Wrapping"),
         DefaultValue(false)]
        public bool Wrapping
        {
            get { return this.wrapping; }
            set { this.wrapping = value; }
        }
        [LocalizeCategory("Category_Display"),
         LocalizeDescription("Desc_ShowOverflow"),
         LocalizeDisplayName("Disp_ShowOverflow"),
         DefaultValue(false)]
        public bool ShowOverflow
        {
            get { return this.showover; }
            set { this.showover = value; }
        }
        [LocalizeCategory("Category_Display"),
         LocalizeDescription("Desc_DivFont"),
         LocalizeDisplayName("Disp_DivFont")]
        public PartsFont PartsFont { get { return this.partsfont; } set { this.partsfont = value; } }
        /// <summary>
        /// The Color type converter turns the string "Black" into a Color, which matches the
        /// Color.Black initializer.
        /// </summary>
        [LocalizeCategory("Category_Display"),
         LocalizeDescription("Desc_DivColor"),
         LocalizeDisplayName("Disp_DivColor"),
         DefaultValue(typeof(Color), "Black")]
        public Color Color
        {
            get { return this.color; }
            set { this.color = value; }
        }
        /// <summary>
        /// The grid opens FilteredFileNameEditor for this property, but the result is kept only as
        /// a string path and is not checked here.
        /// </summary>
        [Editor(typeof(FilteredFileNameEditor), typeof(UITypeEditor))]
        [LocalizeCategory("Category_Display"),
         LocalizeDescription("Desc_DivBG"),
         LocalizeDisplayName("Disp_DivBG")]
        public string Background
        {
            get { return this.bgimage; }
            set { this.bgimage = value; }
        }

        /// <summary>
        /// 背景画像を出力する位置を取得または設定します。
        /// </summary>
        [LocalizeCategory("Category_Display"),
         LocalizeDescription("Desc_ImageAlign"),
         LocalizeDisplayName("Disp_ImageAlign"),
         DefaultValue(ContentAlignment.MiddleCenter)]
        public ContentAlignment ImageAlign
        {
            get { return this.bgimgpos; }
            set { this.bgimgpos = value; }
        }
        [LocalizeCategory("Category_Display"),
         LocalizeDescription("Desc_ImageRepeat"),
         LocalizeDisplayName("Disp_ImageRepeat"),
         DefaultValue(ImageRepeat.NoRepeat)]
        public ImageRepeat ImageRepeat
        {
            get { return this.imgrepeat; }
            set { this.imgrepeat = value; }
        }
        /// <summary>
        /// SizeFConverter lets the grid expand and edit Width and Height separately. There is no
        /// DefaultValue here, so the grid offers no reset for this property.
        /// </summary>
        [LocalizeCategory("Category_Display"),
         LocalizeDescription("Desc_ImageSize"),
         LocalizeDisplayName("Disp_ImageSize"),
         TypeConverter(typeof(SizeFConverter))]
        public SizeF ImageSize { get { return this.bgsize; } set { this.bgsize = value; } }

        #endregion
    }

    //用紙用クラス
    /// <summary>
    /// テンプレートの「用紙」のプロパティパネルに表示される
    /// 項目を格納するクラスです。
    /// </summary>
    public class PaperParts : TplPartsBase
    {
        protected string title = String.Empty;
        protected string author = String.Empty;
        protected string descript = String.Empty;
        protected SizeF size = SizeF.Empty;
        /// <summary>
        /// The margin starts at zero on all four sides and, unlike Size, is not clamped.
        /// </summary>
        protected PaddingF margin = new PaddingF(0, 0, 0, 0);
        protected SizeF gridsize = new SizeF(1, 1);
        protected bool pagebreak = true;

        //-------------------------------
        //コンストラクタ
        //-------------------------------
        /// <summary>
        /// PaperParts クラスの新しいインスタンスを初期化します。
        /// </summary>
        public PaperParts()
        {
            // The constructor sets the unit to cm and the size to 21 by 29.7, which is A4 portrait
            // in centimeters. It repeats the grid and page-break initializers.
            this.unit = PaperUnit.cm;
            this.size = new SizeF(21f, 29.7f);
            this.gridsize = new SizeF(1f, 1f);
            this.pagebreak = true;
        }

        //-------------------------------
        //プロパティ
        //-------------------------------
        /// <summary>
        /// テンプレートのタイトルを取得または設定します。
        /// </summary>
        [LocalizeCategory("Category_Explain"),
         LocalizeDescription("Desc_TplTitle"),
         LocalizeDisplayName("Disp_TplTitle")]
        public string Title { get { return this.title; } set { this.title = value; } }
        /// <summary>
        /// テンプレートの作者情報を取得または設定します。
        /// </summary>
        [LocalizeCategory("Category_Explain"),
         LocalizeDescription("Desc_TplAuthor"),
         LocalizeDisplayName("Disp_TplAuthor")]
        public string Author { get { return this.author; } set { this.author = value; } }
        /// <summary>
        /// テンプレートの説明を取得または設定します。
        /// </summary>
        [LocalizeCategory("Category_Explain"),
         LocalizeDescription("Desc_TplDescript"),
         LocalizeDisplayName("Disp_TplDescript")]
        public string Description { get { return this.descript; } set { this.descript = value; } }
        /// <summary>
        /// サイズの単位を取得または設定します。
        /// </summary>
        [LocalizeCategory("Category_Basic"),
         LocalizeDescription("Desc_PaperUnit"),
         LocalizeDisplayName("Disp_PaperUnit"),
         DefaultValue(PaperUnit.cm)]
        public PaperUnit Unit { get { return this.unit; } set { this.unit = value; } }
        /// <summary>
        /// テンプレートのサイズを取得または設定します。
        /// </summary>
        [LocalizeCategory("Category_Basic"),
         LocalizeDescription("Desc_PaperSize"),
         LocalizeDisplayName("Disp_PaperSize")]
        public SizeF Size
        {
            get { return this.size; }
            set
            {
                this.size = value;
                // Clamping works because size is a field, so setting Width changes the stored
                // struct itself. Each side is kept between 3 and 100 in the current unit, with no
                // conversion, so 150 by 2 becomes 100 by 3. Switching Unit later does not rescale
                // or re-clamp the stored size.
                if (this.size.Width < 3f) { this.size.Width = 3f; }
                else if (this.size.Width > 100f) { this.size.Width = 100f; }
                if (this.size.Height < 3f) { this.size.Height = 3f; }
                else if (this.size.Height > 100f) { this.size.Height = 100f; }
            }
        }
        /// <summary>
        /// 用紙の余白を取得または設定します。
        /// </summary>
        [TypeConverter(typeof(PaddingFConverter)),
         LocalizeCategory("Category_Basic"),
         LocalizeDescription("Desc_PaperMargin"), 
         LocalizeDisplayName("Disp_PaperMargin")]
        public PaddingF Margin { get { return this.margin; } set { this.margin = value; } }
        /// <summary>
        /// 編集画面に表示するグリッドのサイズを取得または設定します。
        /// </summary>
        [LocalizeCategory("Category_Basic"),
         LocalizeDescription("Desc_PaperGridSize"),
         LocalizeDisplayName("Disp_PaperGridSize")]
        public SizeF GridSize
        {
            get { return this.gridsize; }
            set
            {
                this.gridsize = value;
                // Only a lower bound of 0.1 is enforced, so a grid size of 0 by 2 becomes 0.1 by
                // 2. There is no upper limit, and zero or negative grid steps cannot be stored.
                if (this.gridsize.Width < 0.1f) { this.gridsize.Width = 0.1f; }
                if (this.gridsize.Height < 0.1f) { this.gridsize.Height = 0.1f; }
            }
        }
        /// <summary>
        /// 印刷時の改頁位置を綺麗に調整するか取得または設定します。
        /// </summary>
        [LocalizeCategory("Category_Basic"),
         LocalizeDescription("Desc_PaperPageBreak"),
         LocalizeDisplayName("Disp_PaperPageBreak"),
         DefaultValue(true)]
        public bool PageBreak { get { return pagebreak; } set { pagebreak = value; } }
    }

    /// <summary>
    /// A plain holder with public fields and no checks. The parts field is typed as the base class,
    /// so it can carry a DivParts or a PaperParts, and callers must check or cast to reach the
    /// derived properties.
    /// </summary>
    public class TplPartsStatus
    {
        /// <summary>
        /// パーツのサイズを変更したかどうかを確認する変数です。
        /// </summary>
        public PartsStateType type;
        /// <summary>
        /// テンプレートパーツのプロパティを格納する変数です。
        /// </summary>
        public TplPartsBase parts;
        /// <summary>
        /// リストで選択された要素の番号を格納する変数です。
        /// </summary>
        public int index;
    }
}
