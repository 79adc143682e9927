/*
 * Models the parts placed on a form designer surface, draws them, hit-tests them and loads them
 * from XML. The base class keeps each part's identity GUID, the tab container it sits in, the page
 * index within that container and a rectangle relative to the container's grid area. Absolute
 * position, visibility, selection outlines, the eight resize handles and hit testing are all
 * derived from those fields. Static helpers map the part type enumeration to names, to icons in
 * one lazily built shared ImageList, and to new subclass instances. Loading runs through
 * ImportXml, where each subclass calls its base first and then reads its own child elements from
 * the same node.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using System.Web;
using System.ComponentModel;
//EvreMex
using EvreMex.FormEditor;
using EvreMex.FormEditor.PartsState;
using EvreMex.DBForm;
using EvreMex.Tool;

namespace EvreMex.PartsState
{
    /// <summary>
    /// 帳票上に配置されるパーツを表す基本クラス
    /// </summary>
    public class PartsBase
    {
        #region コンストラクタ
        /// <summary>
        /// 帳票上に配置されたパーツを表すクラスをインスタンス化
        /// </summary>
        public PartsBase()
        {
        }
        #endregion
        #region プロパティ
        /// <summary>
        /// 所属するタブページを取得または設定
        /// </summary>
        [Browsable(false)]
        public TabParts Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
                // Keeps ParentID in step with Parent, so clearing the parent also resets the id to
                // Guid.Empty and a detached part matches no container by id.
                if (parent == null) parentid = Guid.Empty;
                else parentid = value.guid;
            }
        }
        /// <summary>
        /// 所属するタブページ番号を取得
        /// ネストされている場合には、直近の親の番号
        /// </summary>
        [Browsable(false)]
        public int TabIndex
        {
            get
            {
                return tabindex;
            }
            set
            {
                tabindex = value;
            }
        }
        /// <summary>
        /// 所属する親のタブページのID
        /// </summary>
        [Browsable(false)]
        public Guid ParentID
        {
            get
            {
                // Has no setter; it changes only through the Parent setter or when ImportXml reads
                // a ParentID element.
                return parentid;
            }
        }
        /// <summary>
        /// このパーツだけを一意に示すID
        /// </summary>
        [Browsable(false)]
        public Guid UniqueID
        {
            get
            {
                // The value comes from the field initializer at construction and is replaced only
                // by ImportXml or ChangeUniqueID.
                return this.guid;
            }
        }
        /// <summary>
        /// パーツの種類を取得
        /// </summary>
        [Browsable(false)]
        public PartsType Type
        {
            get
            {
                // Stays at the enumeration's zero value unless a subclass constructor assigns
                // type, as CodeEditorParts does. Drawing, icon lookup and hit testing all branch
                // on it.
                return this.type;
            }
        }
        /// <summary>
        /// パーツ名を取得または設定
        /// </summary>
        [Browsable(false)]
        public virtual string Name
        {
            get
            {
                // The base returns an empty string and its setter discards the value, so ToString
                // and the drawn caption are blank unless a subclass overrides Name.
                return string.Empty;
            }
            set
            {
                //派生クラスで上書きしない場合は、プロパティがシリアライズされないようにする
            }
        }
        /// <summary>
        /// 選択状態を取得または設定
        /// </summary>
        [Browsable(false)]
        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;
            }
        }
        /// <summary>
        /// 表示状態になっているか（非表示→表示になっていないか）
        /// </summary>
        [Browsable(false)]
        public bool IsVisible
        {
            get
            {
                // Walks from this part up through each enclosing tab container. At every level,
                // the page index the child sits on must equal that container's ActivePage.
                TabParts parts = Parent;
                int tabnum = tabindex;
                while (parts != null)
                {
                    // Example: a part on page 1 of tab A, whose ActivePage is 1, passes the first
                    // step. If tab A sits on page 0 of tab B and B's ActivePage is 2, the second
                    // step fails and the part is hidden.
                    if (tabnum != parts.ActivePage) return false;
                    tabnum = parts.TabIndex;
                    parts = parts.Parent;
                }
                // A part with no parent, or one whose whole chain is on active pages, counts as
                // visible.
                return true;
            }
        }
        /// <summary>
        /// 絶対座標での位置を取得
        /// </summary>
        [Browsable(false)]
        public Rectangle AbsoluteRectangle
        {
            get
            {
                // Rectangle is a struct, so offsetting this local copy leaves partsrect unchanged.
                Rectangle parentrect = partsrect;
                // Adds only the immediate parent's GridArea location, which makes partsrect
                // relative to that area. Example: partsrect at (20,30) inside a GridArea at
                // (100,50) gives (120,80).
                if (parent != null) parentrect.Offset(parent.GridArea.Location);
                return parentrect;
            }
        }

        #endregion
        #region メンバー変数
        //パーツの配置された親のフォームかタブページ
        protected TabParts parent = null;
        //親パーツのTabIndexプロパティの値。ネストされている場合には、直近の親
        protected int tabindex = -1;
        //親パーツのID。同じ親を持つパーツかどうかの判断に使われる
        protected Guid parentid = System.Guid.Empty;
        //Name文字列がある場合は参照しても良い。
        //このオブジェクトだけをユニークに示す
        protected Guid guid = System.Guid.NewGuid();
        //パーツの種類
        protected PartsType type;
        //選択状態
        private bool selected = false;
        //パーツの位置
        [Browsable(false)]
        public Rectangle partsrect = Rectangle.Empty;
        //部品イメージの一覧
        private static ImageList icons = null;
        //部品イメージの並び順に対応する部品の種類
        private static PartsType[] partsdata = new PartsType[]
        {
            PartsType.Pointer,
            PartsType.Label,
            PartsType.SimpleText,
            PartsType.MaskedText,
            PartsType.CodeEditor,
            PartsType.HTMLEditor,
            PartsType.Calendar,
            PartsType.ComboBox,
            PartsType.CheckBox,
            PartsType.RadioList,
            PartsType.FileViewer,
            PartsType.WebBrowser,
            PartsType.Button,
            PartsType.Tab,
            PartsType.InternalList,
            PartsType.Calculation
        };
        #region 定数
        //部品サイズ調整ノブのサイズ
        public const int NAVISIZE = 2;
        #endregion
        #endregion
        #region パブリックメソッド
        #region リソース関係
        #region パーツの名前を返す関数
        /// <summary>
        /// パーツの名前を返す。言語指定版
        /// </summary>
        /// <param name="type">パーツの種類</param>
        /// <param name="english">英語かどうか</param>
        /// <returns>パーツの名前</returns>
        public static string GetPartsName(PartsType type, bool english)
        {
            if (!english)
            {
                // A non-English request falls through to the overload that reads localized strings
                // from PartsResource.
                return GetPartsName(type);
            }


            // Returns fixed English names. Several differ from the enumeration member names; for
            // example WebBrowser gives "Browser" and Calculation gives "Statistics".
            switch (type)
            {
                case PartsType.Form:
                    return "Form";
                case PartsType.Pointer:
                    return "Pointer";
                case PartsType.Label:
                    return "Label";
                case PartsType.SimpleText:
                    return "SimpleText";
                case PartsType.MaskedText:
                    return "MaskedText";
                case PartsType.CodeEditor:
                    return "QEditor";
                case PartsType.HTMLEditor:
                    return "HTMLEditor";
                case PartsType.ComboBox:
                    return "ComboBox";
                case PartsType.Button:
                    return "Button"; 
                case PartsType.CheckBox:
                    return "CheckBox";
                case PartsType.RadioList:
                    return "RadioList";
                case PartsType.FileViewer:
                    return "FileViewer";
                case PartsType.WebBrowser:
                    return "Browser";
                case PartsType.Calendar:
                    return "Calendar";
                case PartsType.Tab:
                    return "Tab";
                case PartsType.InternalList:
                    return "InternalList";
                case PartsType.Calculation:
                    return "Statistics";
                default:
                    // Any type not listed gets an empty string.
                    return string.Empty;
            }
        }
        /// <summary>
        /// パーツの名前を返す
        /// </summary>
        /// <param name="type">パーツの種類</param>
        /// <returns>パーツの名前</returns>
        public static string GetPartsName(PartsType type)
        {
            // These localized names also serve as the image keys when CreatePartsImages fills the
            // ImageList.
            switch (type)
            {
                case PartsType.Form:
                    return PartsResource.str_Form;
                case PartsType.Pointer:
                    return PartsResource.str_Pointer;
                case PartsType.Label:
                    return PartsResource.str_Label;
                case PartsType.SimpleText:
                    return PartsResource.str_SimpleText;
                case PartsType.MaskedText:
                    return PartsResource.str_MaskedText;
                case PartsType.CodeEditor:
                    return PartsResource.str_CodeEditor;
                case PartsType.HTMLEditor:
                    return PartsResource.str_HTMLEditor;
                case PartsType.ComboBox:
                    return PartsResource.str_ComboBox;
                case PartsType.Button:
                    return PartsResource.str_Button;
                case PartsType.CheckBox:
                    return PartsResource.str_CheckBox;
                case PartsType.RadioList:
                    return PartsResource.str_RadioList;
                case PartsType.FileViewer:
                    return PartsResource.str_FileViewer;
                case PartsType.WebBrowser:
                    return PartsResource.str_Browser;
                case PartsType.Calendar:
                    return PartsResource.str_Calendar;
                case PartsType.Tab:
                    return PartsResource.str_Tab;
                case PartsType.InternalList:
                    return PartsResource.str_InternalList;
                case PartsType.Calculation:
                    return PartsResource.str_Calculation;
                default:
                    // An unlisted type gets an empty string here too.
                    return string.Empty;
            }
        }
        #endregion

        /// <summary>
        /// 表示すべきイメージの一覧を取得
        /// </summary>
        public static ImageList PartsIcons
        {
            get
            {
                // The list is built on the first read and then shared by every caller for the rest
                // of the process.
                if (icons == null) CreatePartsImages();
                return icons;
            }
        }
        /// <summary>
        /// 部品一覧で指定した場所にあった部品の種類を取得
        /// </summary>
        /// <param name="index">位置</param>
        /// <returns>部品の種類</returns>
        public static PartsType GetDataFromIndex(int index)
        {
            // The index follows the palette order of partsdata, so 0 gives Pointer and 15 gives
            // Calculation. Any index outside 0 to 15 throws IndexOutOfRangeException.
            return PartsBase.partsdata[index];
        }
        /// <summary>
        /// 部品イメージを作成
        /// </summary>
        private static void CreatePartsImages()
        {
            // Images must be added in exactly the order of partsdata, because image index i is
            // treated as partsdata[i] by GetDataFromIndex, GetPartsIcon and DrawPartsIcon. A new
            // palette entry has to go into both lists at the same position.
            icons = new ImageList();
            // 32-bit colour depth keeps the alpha channel of the resource images.
            icons.ColorDepth = ColorDepth.Depth32Bit;
            icons.Images.Add(GetPartsName(PartsType.Pointer), FormEditor.PartsState.PartsResource.img_Pointer);
            icons.Images.Add(GetPartsName(PartsType.Label), FormEditor.PartsState.PartsResource.img_Label);
            icons.Images.Add(GetPartsName(PartsType.SimpleText), FormEditor.PartsState.PartsResource.img_Textbox);
            icons.Images.Add(GetPartsName(PartsType.MaskedText), FormEditor.PartsState.PartsResource.img_MaskEdit);
            icons.Images.Add(GetPartsName(PartsType.CodeEditor), FormEditor.PartsState.PartsResource.img_QWEditor);//QEditor
            icons.Images.Add(GetPartsName(PartsType.HTMLEditor), FormEditor.PartsState.PartsResource.img_HTMLEditor);//HTML
            icons.Images.Add(GetPartsName(PartsType.Calendar), FormEditor.PartsState.PartsResource.img_Calendar);
            icons.Images.Add(GetPartsName(PartsType.ComboBox), FormEditor.PartsState.PartsResource.img_Combo);
            icons.Images.Add(GetPartsName(PartsType.CheckBox), FormEditor.PartsState.PartsResource.img_CheckBox);
            icons.Images.Add(GetPartsName(PartsType.RadioList), FormEditor.PartsState.PartsResource.img_Radio);
            icons.Images.Add(GetPartsName(PartsType.FileViewer), FormEditor.PartsState.PartsResource.img_FileViewer);//Viewer
            icons.Images.Add(GetPartsName(PartsType.WebBrowser), FormEditor.PartsState.PartsResource.img_Browser);
            icons.Images.Add(GetPartsName(PartsType.Button), FormEditor.PartsState.PartsResource.img_Button);
            icons.Images.Add(GetPartsName(PartsType.Tab), FormEditor.PartsState.PartsResource.img_Tab);
            icons.Images.Add(GetPartsName(PartsType.InternalList), FormEditor.PartsState.PartsResource.img_IntList);
            icons.Images.Add(GetPartsName(PartsType.Calculation), FormEditor.PartsState.PartsResource.img_Statistics);
        }
        /// <summary>
        /// 指定した部品の種類のイメージを取得する
        /// </summary>
        /// <param name="type">部品の種類</param>
        /// <returns>部品のイメージ</returns>
        public static Image GetPartsIcon(PartsType type)
        {
            // まずアイコンを検索
            for (int i = 0; i < icons.Images.Count; i++)
            {
                // Finds the type by its position in partsdata and returns the image at the same
                // index. The shared list is read directly here, so PartsIcons must have been read
                // at least once before this runs.
                if (partsdata[i] == type) return icons.Images[i];
            }
            // フォームの場合
            if (type == PartsType.Form)
            {
                // Form has no palette entry, so it gets its own resource image.
                return FormEditor.Properties.Resources.Preview;
            }

            // A type that is neither in the palette nor Form gets no image.
            return null;
        }
        /// <summary>
        /// 指定した部品の種類を指定したグラフィックスの矩形で座標中央になるように描画する
        /// </summary>
        /// <param name="g">グラフィックス</param>
        /// <param name="type">部品の種類</param>
        /// <param name="rect">描画領域</param>
        public static void DrawPartsIcon(Graphics g, PartsType type, Rectangle rect)
        {
            for (int i = 0; i < icons.Images.Count; i++)
            {
                if (partsdata[i] == type)
                {
                    // Centres the image in rect. Example: a 100x40 rect at (0,0) and a 16x16
                    // ImageSize give x = (100-16)/2 = 42 and y = (40-16)/2 = 12.
                    icons.Draw(g,
                        rect.Left + (rect.Width - icons.ImageSize.Width) / 2,
                        rect.Top + (rect.Height - icons.ImageSize.Height) / 2,
                        i);
                    // Stops at the first match. A type not in the palette draws nothing.
                    return;
                }
            }
        }
        #endregion
        #region 部品生成
        /// <summary>
        /// 指定した部品の種類のクラスのインスタンスを生成
        /// </summary>
        /// <param name="type">種別</param>
        /// <returns>PartsBaseから派生するクラスのインスタンス</returns>
        public static PartsBase CreateParts(PartsType type)
        {
            // Creates the concrete subclass for each type that can be placed. Pointer is a palette
            // entry but is not in this switch, so it falls into the default and throws, like any
            // other unknown value.
            switch (type)
            {
                case PartsType.Form: return new FormParts();
                case PartsType.Button: return new ButtonParts();
                case PartsType.Calendar: return new CalendarParts();
                case PartsType.CheckBox: return new CheckBoxParts();
                case PartsType.ComboBox: return new ComboBoxParts();
                case PartsType.FileViewer: return new FileViewerParts();
                case PartsType.HTMLEditor: return new HTMLEditorParts();
                case PartsType.Label: return new LabelParts();
                case PartsType.MaskedText: return new MaskedTextParts();
                case PartsType.CodeEditor: return new CodeEditorParts();
                case PartsType.RadioList: return new RadioListParts();
                case PartsType.SimpleText: return new SimpleTextParts();
                case PartsType.Tab: return new TabParts();
                case PartsType.WebBrowser: return new WebBrowserParts();
                case PartsType.InternalList: return new InternalListParts();
                case PartsType.Calculation: return new CalculationParts();
                default: throw new InvalidEnumArgumentException();
            }
        }
        #endregion
        #region WinForm部品として
        /// <summary>
        /// 部品のサイズ調節ノブの矩形を返す
        /// </summary>
        /// <param name="x">中心のX座標</param>
        /// <param name="y">中心のY座標</param>
        /// <returns>矩形</returns>
        private static Rectangle GetNaviRect(int x, int y)
        {
            // Builds a square centred on (x,y). With NAVISIZE 2 the point (10,10) gives (8,8) with
            // a size of 5x5, covering pixels 8 to 12 on each axis.
            return new Rectangle(
                x - NAVISIZE,
                y - NAVISIZE,
                NAVISIZE * 2 + 1,
                NAVISIZE * 2 + 1);
        }
        /// <summary>
        /// 指定したインデックスのサイズ調節ノブの位置を返す
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <param name="rect">部品の位置</param>
        /// <returns>サイズ調節ノブの矩形</returns>
        public static Rectangle GetNaviRect(int index, Rectangle rect)
        {
            // Indices 0 to 3 are the top-left, top-right, bottom-left and bottom-right corners.
            // Indices 4 to 7 are the midpoints of the top, left, right and bottom edges.
            // GetPartsState reports these same indices.
            switch (index)
            {
                case 0: return GetNaviRect(rect.Left, rect.Top);
                case 1: return GetNaviRect(rect.Right, rect.Top);
                case 2: return GetNaviRect(rect.Left, rect.Bottom);
                case 3: return GetNaviRect(rect.Right, rect.Bottom);
                // The midpoint uses integer division; for a rect at left 0 with width 51, the
                // handle centre is at x = 25.
                case 4: return GetNaviRect(rect.Left + rect.Width / 2, rect.Top);
                case 5: return GetNaviRect(rect.Left, rect.Top + rect.Height / 2);
                case 6: return GetNaviRect(rect.Right, rect.Top + rect.Height / 2);
                case 7: return GetNaviRect(rect.Left + rect.Width / 2, rect.Bottom);
                default:
                    // An index outside 0 to 7 gives Rectangle.Empty, which contains no point.
                    return Rectangle.Empty;
            }
        }
        /// <summary>
        /// 指定した位置の8つのサイズ調節ノブを返す
        /// </summary>
        /// <param name="rect">位置</param>
        /// <returns>サイズ調節ノブの矩形の配列</returns>
        public static Rectangle[] GetAllNaviRects(Rectangle rect)
        {
            // The array order matches the index scheme of GetNaviRect.
            Rectangle[] v = new Rectangle[8];
            for (int i = 0; i < 8; i++)
            {
                v[i] = GetNaviRect(i, rect);
            }
            return v;
        }
        /// <summary>
        /// 選択状態を描画
        /// </summary>
        /// <param name="g"></param>
        public void DrawSelectedRect(Graphics g)
        {
            // The outline is drawn in absolute coordinates, the same ones DrawArea and
            // GetPartsState use.
            Rectangle rect = AbsoluteRectangle;

            // First a solid line in the window colour, then a dashed line in the frame colour over
            // the same rectangle. The gaps in the dash therefore show a contrasting colour on any
            // background.
            Pen pen = new Pen(SystemColors.Window);
            g.DrawRectangle(pen, rect);
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            pen.Color = SystemColors.WindowFrame;
            g.DrawRectangle(pen, rect);
            pen.Dispose();

            // The handles are filled in the frame colour and stick out NAVISIZE pixels beyond the
            // rectangle.
            SolidBrush brush = new SolidBrush(SystemColors.WindowFrame);
            Rectangle[] v = GetAllNaviRects(rect);
            foreach (Rectangle r in v)
            {
                g.FillRectangle(brush, r);
            }
            brush.Dispose();
        }
        /// <summary>
        /// 部品の表示（通常の描画はこれを使う）
        /// </summary>
        /// <param name="g">グラフィックス</param>
        public virtual void DrawArea(Graphics g)
        {
            // Parts on an inactive tab page, or inside a hidden container, draw nothing.
            if (!IsVisible) return;
            // A form draws only a 10-pixel grid over its own partsrect, with no parent offset. The
            // grid step matches RoundGrid.
            if (type == PartsType.Form)
            {
                ControlPaint.DrawGrid(g, partsrect, new Size(10, 10), SystemColors.Control);
                return;
            }
            Rectangle rect = AbsoluteRectangle;
            Pen pen = new Pen(SystemColors.ActiveBorder);
            SolidBrush brush = new SolidBrush(SystemColors.Window);

            // Fills the rectangle first and then draws the border, so the border is not covered.
            g.FillRectangle(brush, rect);
            g.DrawRectangle(pen, rect);
            brush.Dispose();
            pen.Dispose();

            // Selection is drawn before the clip is narrowed, so the handles that reach outside
            // the rectangle stay visible.
            if (selected)
            {
                DrawSelectedRect(g);
            }

            // Saves the current clip so it can be restored once the icon and caption are drawn.
            System.Drawing.RectangleF clipbounds = g.ClipBounds;
            // Intersecting with the part's rectangle keeps the icon and caption from spilling onto
            // neighbouring parts. The NoClip flag below leaves clipping to this region.
            g.SetClip(rect, System.Drawing.Drawing2D.CombineMode.Intersect);
            Font font = new System.Drawing.Font(FontFamily.GenericSansSerif, 9);
            SolidBrush textbrush = new SolidBrush(SystemColors.WindowText);
            StringFormat strformat = StringFormat.GenericDefault;
            strformat.LineAlignment = StringAlignment.Center;
            strformat.Alignment = StringAlignment.Center;
            strformat.FormatFlags |= StringFormatFlags.NoClip;
            //アイコンの描画
            Image img = GetPartsIcon(type);
            // Draws the icon at its natural size, 2 pixels in from the top-left corner.
            g.DrawImage(img, new Rectangle(rect.Left + 2, rect.Top + 2, img.Width, img.Height),
                0, 0, img.Width, img.Height, GraphicsUnit.Pixel);
            //ラベルに文字列があればその文字列を、それ以外はパーツ名を描画
            string str;
            // A Label with non-empty text shows that text; every other part, and an empty Label,
            // shows Name. The cast holds because CreateParts builds a LabelParts for the Label
            // type.
            if (type == PartsType.Label && ((LabelParts)this).Text.Length != 0)
                str = ((LabelParts)this).Text;
            else str = Name;
            g.DrawString(str, font, textbrush, rect, strformat);

            font.Dispose();
            textbrush.Dispose();
            // Restores the clip saved above, so later drawing on the same Graphics is unaffected.
            g.SetClip(clipbounds);
        }
        /// <summary>
        /// 部品の位置を部品の配置される親の位置に応じて調整
        /// </summary>
        /// <param name="limitrect">親の矩形領域</param>
        public virtual void AdjustRectangle(Rectangle limitrect)
        {
            if (type == PartsType.Form)
            {
                // A form simply takes the whole limit rectangle and is not snapped.
                partsrect = limitrect;
                return;
            }
            Rectangle rc;
            // A top-level part is clamped to limitrect. A nested part is clamped to its parent's
            // GridArea moved to the origin, because partsrect is stored relative to that area.
            if (parent == null) rc = limitrect;
            else
            {
                rc = parent.GridArea;
                rc.X = rc.Y = 0;
            }
            // The snapped and clamped result replaces the stored rectangle.
            partsrect = AdjustRectangle(partsrect, rc);
        }
        /// <summary>
        /// 矩形を指定した親の矩形に調整
        /// </summary>
        /// <param name="rc">調整する領域</param>
        /// <param name="crc">親の領域</param>
        /// <returns>調整した領域</returns>
        public virtual Rectangle AdjustRectangle(Rectangle rc, Rectangle crc)
        {
            // Rounds the parent width down to a multiple of 10, e.g. 95 becomes 90. The upper
            // clamp is checked first, so a parent narrower than 10 gives a width of 0.
            int width = crc.Width / 10 * 10;
            rc.Width = RoundGrid(rc.Width);
            if (rc.Width > width) rc.Width = width;
            else if (rc.Width < 10) rc.Width = 10;

            // A part left of the parent moves to its left edge; otherwise X is rounded to the
            // grid.
            if (rc.Left < crc.Left) rc.X = crc.Left;
            else rc.X = RoundGrid(rc.X);

            int right = crc.Right / 10 * 10;
            // Moves the part left so its right edge lies within the grid-aligned right edge.
            // Example: crc (0,0,95,63) and rc (13,7,44,58) give width 40, X 10, right 90, so it
            // fits.
            if (rc.Right > right) rc.X = right - rc.Width;

            int height = crc.Height / 10 * 10;
            // Continuing that example, the height of 58 rounds to 60, which equals the
            // grid-aligned height of 60, and Y of 7 rounds to 10.
            rc.Height = RoundGrid(rc.Height);
            if (rc.Height > height) rc.Height = height;
            else if (rc.Height < 10) rc.Height = 10;

            if (rc.Top < crc.Top) rc.Y = crc.Top;
            else rc.Y = RoundGrid(rc.Y);

            int bottom = crc.Bottom / 10 * 10;
            // The bottom would be 70, past 60, so Y becomes 0. The final result is (10,0,40,60).
            if (rc.Bottom > bottom) rc.Y = bottom - rc.Height;
            return rc;
        }
        /// <summary>
        /// 数をグリッドの大きさでまるめる
        /// </summary>
        /// <param name="n">丸める数</param>
        /// <returns>丸めた結果</returns>
        public static int RoundGrid(int n)
        {
            // Rounds half up for positive values: 14 gives 10 and 15 gives 20. The cast truncates
            // toward zero, so -14 gives 0 and -16 gives -10.
            return 10 * (int)(0.5f + (float)n / 10);
        }
        /// <summary>
        /// 指定した座標において部品がどのような状態のか
        /// </summary>
        /// <param name="pt">座標</param>
        /// <returns></returns>
        public virtual PartsStatus GetPartsState(Point pt)
        {
            // PartsStatus must be a struct, since its fields are assigned one by one on an
            // uninitialized local. It defaults to None with index 0, pointing at this part.
            PartsStatus ps;
            ps.type = PartsStateType.None;
            ps.parts = this;
            ps.index = 0;

            // Forms and hidden parts never report a hit.
            if (type == PartsType.Form) return ps;
            if (!IsVisible) return ps;
            Rectangle rc = AbsoluteRectangle;
            if (selected) //選択状態なら、サイズ調節ノブ上にあるかどうかを確認
            {
                // Handles are tested before the body, and they reach NAVISIZE pixels past the
                // edge. A point just outside a selected part therefore still reports PartsSize. On
                // a tiny part, a lower index wins where handles overlap.
                for (int i = 0; i < 8; i++)
                {
                    if (GetNaviRect(i, rc).Contains(pt))
                    {
                        ps.type = PartsStateType.PartsSize;
                        ps.index = i;
                        return ps;
                    }
                }
            }
            // For a point outside the rectangle, the result stays None.
            if (!rc.Contains(pt)) return ps;
            ps.type = PartsStateType.Parts;
            return ps;
        }
        #endregion
        
        #region メンバ関数
        /// <summary>
        /// 2つのバイト配列を比較するための静的メソッド
        /// </summary>
        /// <param name="p1">バイト配列1</param>
        /// <param name="p2">バイト配列2</param>
        /// <returns>等しいかどうか</returns>
        public static bool Equals(byte[] p1, byte[] p2)
        {
            // The same reference, including two nulls, counts as equal before any length is read.
            if (Object.ReferenceEquals(p1, p2)) return true;
            // Arrays of different length are unequal; equal-length arrays are compared byte by
            // byte, stopping at the first difference.
            if (p1.Length == p2.Length)
            {
                for (int i = 0; i < p1.Length; i++)
                {
                    if (p1[i] != p2[i]) return false;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// オブジェクトの文字列表示を、パーツ名に設定
        /// </summary>
        /// <returns>パーツ名</returns>
        public override string ToString()
        {
            // Lists and property grids that call ToString show the part name, which is empty for
            // the base class.
            return this.Name;
        }
        /// <summary>
        /// 新しいGUIDを生成し直す
        /// コンストラクタのGUID生成だけでは足りない場合は、派生クラスでオーバーライドする
        /// </summary>
        public virtual void ChangeUniqueID()
        {
            // Only the part's own GUID is replaced. The doc comment leaves wider regeneration to
            // overrides.
            guid = System.Guid.NewGuid();
        }
        /// <summary>
        /// Detaches this part from its container. The parent id and page fields are left as they
        /// are.
        /// </summary>
        public virtual void Remove()
        {
            if (parent != null)
            {
                // The as cast passes null when this object is not a PartsOnForm.
                parent.RemoveChild(this as PartsOnForm);
            }
        }
        #region インポート＆エクスポート
        /// <summary>
        /// オブジェクトのデータをロードする
        /// </summary>
        /// <param name="node">ノード</param>
        public virtual void ImportXml(XmlNode node)
        {
            // A missing ID element gives a fresh GUID; a present one must be in a format the Guid
            // constructor accepts.
            XmlNode xnTemp = node.SelectSingleNode("ID");
            if (xnTemp != null)
            {
                guid = new System.Guid(xnTemp.InnerText);
            }
            else guid = System.Guid.NewGuid();
            // A missing ParentID leaves the current parent id untouched.
            xnTemp = node.SelectSingleNode("ParentID");
            if (xnTemp != null)
            {
                parentid = new System.Guid(xnTemp.InnerText);
            }
            xnTemp = node.SelectSingleNode("TabPage");
            // int.Parse throws FormatException for non-numeric text. Without the element, the page
            // index keeps its previous value.
            if (xnTemp != null) tabindex = int.Parse(xnTemp.InnerText);
            xnTemp = node.SelectSingleNode("Rect");
            // Rect holds "x,y,width,height", for example "10,20,100,30". When it is present, it
            // wins and the method returns.
            if (xnTemp != null)
            {
                string[] v = SplitComma(xnTemp);
                partsrect = new Rectangle(int.Parse(v[0]), int.Parse(v[1]), int.Parse(v[2]), int.Parse(v[3]));
                return;
            }
            // Size is read only when Rect is absent. It gives a rectangle at (0,0) with the stored
            // width and height.
            xnTemp = node.SelectSingleNode("Size");
            if (xnTemp != null)
            {
                string[] v = SplitComma(xnTemp);
                partsrect = new Rectangle(0, 0, int.Parse(v[0]), int.Parse(v[1]));
            }
        }
        private string[] SplitComma(XmlNode n)
        {
            // RemoveEmptyEntries makes "10,,20,30,40" yield four values, so a doubled comma does
            // not shift the indices.
            return n.InnerText.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }
        #endregion
        #endregion
        #endregion

    }  // class PartsBase

    /// <summary>
    /// フォーム上に配置したパーツ（テキストボックスなど）を表すクラス
    /// </summary>
    public class PartsOnForm : PartsBase
    {
        #region Category_Basic
        #region ThisName
        /// <summary>
        /// このオブジェクトの名前を取得または設定
        /// </summary>
        [LocalizeCategory("Category_Basic")]
        [LocalizeDisplayName("Disp_ThisName")]
        [LocalizeDescription("Desc_ThisName")]
        [Browsable(true)]
        public override string Name
        {
            get
            {
                // Backs Name with a field, so derived parts show and keep a real name, unlike the
                // base, which discards it.
                return name;
            }
            set
            {
                name = value;
            }
        }
        #endregion
        #region Alias
        /// <summary>
        /// このオブジェクトのエイリアスを取得または設定
        /// </summary>
        [LocalizeCategory("Category_Basic")]
        [LocalizeDisplayName("Disp_Alias")]
        [LocalizeDescription("Desc_Alias")]
        [Browsable(true)]
        public string Alias
        {
            get
            {
                return alias;
            }
            set
            {
                alias = value;
            }
        }
        #endregion
        #region Anchor
        /// <summary>
        /// 配置端を取得または設定
        /// </summary>
        [LocalizeCategory("Category_Basic")]
        [LocalizeDisplayName("Disp_Anchor")]
        [LocalizeDescription("Desc_Anchor")]
        [DefaultValue(AnchorStyles.Top | AnchorStyles.Left)]
        public AnchorStyles Anchor
        {
            get
            {
                return anchor;
            }
            set
            {
                anchor = value;
            }
        }
        #endregion
        #region Font
        /// <summary>
        /// フォントを取得または設定
        /// </summary>
        [LocalizeCategory("Category_Basic")]
        [LocalizeDisplayName("Disp_Font")]
        [LocalizeDescription("Desc_Font")]
        public PartsFont PartsFont
        {
            get
            {
                return partsfont;
            }
            set
            {
                partsfont = value;
            }
        }
        /// <summary>
        /// シリアライズするかどうか
        /// </summary>
        /// <returns>するかどうか</returns>
        protected bool ShouldSerializePartsFont()
        {
            // Follows the ShouldSerialize plus property name convention of System.ComponentModel.
            // The font counts as a changed value only when it differs from the system font at size
            // 9, the same values the field initializer uses.
            if (partsfont.FontName != DefinedFontName.SystemFont ||
                partsfont.FontSize != 9.0f) return true;
            return false;
        }
        #endregion
        #endregion

        public PartsOnForm()
        {
        }

        //名前とエイリアスと配置方向は、全体共通
        protected string name = string.Empty;
        /// <summary>
        /// Alias starts empty and is replaced from the Alias element on import.
        /// </summary>
        protected string alias = string.Empty;
        /// <summary>
        /// This initial value must match the DefaultValue attribute on Anchor, or the property grid
        /// will treat the initial anchor as changed.
        /// </summary>
        private AnchorStyles anchor = AnchorStyles.Top | AnchorStyles.Left;
        /// <summary>
        /// Size 9 with the system font is the default that ShouldSerializePartsFont compares
        /// against.
        /// </summary>
        private PartsFont partsfont = new PartsFont(9.0f, DefinedFontName.SystemFont);

        #region インポート＆エクスポート
        /// <summary>
        /// オブジェクトのデータをロードする
        /// </summary>
        /// <param name="node">ノード</param>
        public override void ImportXml(XmlNode node)
        {
            // The base runs first and sets the GUID, parent id, page index and rectangle before
            // the names and styles here.
            base.ImportXml(node);
            name = FileUtility.GetXmlInnerText(node, "Name");
            alias = FileUtility.GetXmlInnerText(node, "Alias");
            // Anchor is required here: if the element is missing, SelectSingleNode returns null
            // and the InnerText access throws. Enum.Parse accepts comma-joined flag names such as
            // "Top, Left".
            anchor = (AnchorStyles)Enum.Parse(typeof(AnchorStyles), node.SelectSingleNode("Anchor").InnerText);

            // The node variable now points at the Font child, so the Name and Size that follow
            // come from inside Font, not from the part's own Name.
            node = node.SelectSingleNode("Font");
            partsfont.FontName = FileUtility.GetXmlInnerText(node, "Name");
            // float.Parse uses the current culture's number format.
            partsfont.FontSize = float.Parse(FileUtility.GetXmlInnerText(node, "Size"));
        }
        #endregion

    }  // class PartsOnForm

    /// <summary>
    /// コードを色分けするQWエディットコントロールの部品
    /// </summary>
    public class CodeEditorParts : PartsOnForm
    {
        public CodeEditorParts()
        {
            // Setting type here lets the base class find the icon, caption and drawing for this
            // part. CreateParts builds this class for the CodeEditor type.
            type = PartsType.CodeEditor;
        }
        #region Category_Edit

        #region Highlight
        /// <summary>
        /// コード色分け定義を取得または設定
        /// </summary>
        [LocalizeCategory("Category_Edit")]
        [LocalizeDisplayName("Disp_Highlight")]
        [LocalizeDescription("Desc_Highlight")]
        [Editor(typeof(HighlightFileEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ColorDefine
        {
            get
            {
                return colordef;
            }
            set
            {
                colordef = value;
            }
        }
        #endregion

        #region Whitespace
        /// <summary>
        /// ホワイトスペースを表示するかどうか
        /// </summary>
        [LocalizeCategory("Category_Edit")]
        [LocalizeDisplayName("Disp_Whitespace")]
        [LocalizeDescription("Desc_Whitespace")]
        [DefaultValue(false)]
        public bool WhiteSpace
        {
            get
            {
                return whitespace;
            }
            set
            {
                whitespace = value;
            }
        }
        #endregion

        #region EnableURL
        /// <summary>
        /// URLを認識して強調表示するかどうか
        /// </summary>
        [LocalizeCategory("Category_Edit")]
        [LocalizeDisplayName("Disp_EnableURL")]
        [LocalizeDescription("Desc_EnableURL")]
        [DefaultValue(true)]
        public bool HighlightURL
        {
            get
            {
                return highlighturl;
            }
            set
            {
                highlighturl = value;
            }
        }
        #endregion
        #endregion

        #region Category_Line

        #region HorzRuler
        /// <summary>
        /// 水平定規を表示するかどうか
        /// </summary>
        [LocalizeCategory("Category_Line")]
        [LocalizeDisplayName("Disp_HorzRuler")]
        [LocalizeDescription("Desc_HorzRuler")]
        [DefaultValue(false)]
        public bool ShowHorzRuler
        {
            get
            {
                return showhorzruler;
            }
            set
            {
                showhorzruler = value;
            }
        }
        #endregion

        #region LineNumber
        /// <summary>
        /// 行番号を表示するかどうか
        /// </summary>
        [LocalizeCategory("Category_Line")]
        [LocalizeDisplayName("Disp_LineNumber")]
        [LocalizeDescription("Desc_LineNumber")]
        [DefaultValue(false)]
        public bool LineNumber
        {
            get
            {
                return linenumber;
            }
            set
            {
                linenumber = value;
            }
        }

        #endregion

        #region  HighlightLine
        /// <summary>
        /// 編集中の行をハイライト表示するかどうか
        /// </summary>
        [LocalizeCategory("Category_Line")]
        [LocalizeDisplayName("Disp_HighlightLine")]
        [LocalizeDescription("Desc_HighlightLine")]
        [DefaultValue(false)]
        public bool HighlightLine
        {
            get
            {
                return highlightline;
            }
            set
            {
                highlightline = value;
            }
        }
        #endregion

        #region LineSeparator
        /// <summary>
        /// 行中の改行記号を表示するかどうか
        /// </summary>
        [LocalizeCategory("Category_Line")]
        [LocalizeDisplayName("Disp_LineSeparator")]
        [LocalizeDescription("Desc_LineSeparator")]
        [DefaultValue(false)]
        public bool LineSeparator
        {
            get
            {
                return lineseparator;
            }
            set
            {
                lineseparator = value;
            }
        }
        #endregion

        #region Wordwrap
        /// <summary>
        /// エディット部分の表示を折り返すかどうか
        /// </summary>
        [LocalizeCategory("Category_Line")]
        [LocalizeDisplayName("Disp_Wordwrap")]
        [LocalizeDescription("Desc_Wordwrap")]
        [DefaultValue(true)]
        public bool WordWrap
        {
            get
            {
                return wordwrap;
            }
            set
            {
                wordwrap = value;
            }
        }
        #endregion
        #endregion

        //ハイライト場合指定
        private string colordef = string.Empty;
        /// <summary>
        /// These initial values must match the DefaultValue attributes on WhiteSpace and
        /// HighlightURL.
        /// </summary>
        private bool whitespace = false;
        private bool highlighturl = true;

        //水平定規を表示するかどうか
        private bool showhorzruler = false;
        //行番号を表示するかどうか
        private bool linenumber = false;
        //現在編集中の行を強調表示するかどうか
        private bool highlightline = false;
        //改行記号を表示するかどうか
        private bool lineseparator = false;
        //折り返して表示するかどうか
        private bool wordwrap = true;

        #region インポート＆エクスポート
        /// <summary>
        /// オブジェクトのデータをロードする
        /// </summary>
        /// <param name="node">ノード</param>
        public override void ImportXml(XmlNode node)
        {
            // Base and PartsOnForm data load first, then the editor options.
            base.ImportXml(node);
            colordef = FileUtility.GetXmlInnerText(node, "ColorDef");
            // Each flag goes through bool.Parse, which accepts only "true" or "false" in any
            // letter case and throws FormatException for other text. Several element names differ
            // from the property names: URL, LineNum and Separator.
            whitespace = bool.Parse(FileUtility.GetXmlInnerText(node, "Whitespace"));
            highlighturl = bool.Parse(FileUtility.GetXmlInnerText(node, "URL"));
            showhorzruler = bool.Parse(FileUtility.GetXmlInnerText(node, "HorzRuler"));
            linenumber = bool.Parse(FileUtility.GetXmlInnerText(node, "LineNum"));
            highlightline = bool.Parse(FileUtility.GetXmlInnerText(node, "HighlightLine"));
            lineseparator = bool.Parse(FileUtility.GetXmlInnerText(node, "Separator"));
            // WordWrap comes last and keeps the default of true only if the element itself says
            // so, since the value is always parsed.
            wordwrap = bool.Parse(FileUtility.GetXmlInnerText(node, "WordWrap"));
        }
        #endregion

    }  // class CodeEditorParts
}  // namespace EvreMex.PartsState
