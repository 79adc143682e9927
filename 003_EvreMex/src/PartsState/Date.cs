/*
 * Defines the part types that a form designer places on a form. Each is a PartsOnForm subclass
 * that stamps its PartsType in the constructor, exposes settings to a property grid through
 * localized attributes, and reloads those settings from an XML node after the base ImportXml has
 * run. DateFormatConverter feeds a dropdown of date patterns to CalendarParts.Format. TabParts is
 * a container: it keeps one child list per page and stores child rectangles relative to its grid
 * area. It routes hit-tests to the active page's children before its own grid and tab strip, and
 * paints itself through an off-screen bitmap. Its ImportXml rebuilds the child lists by creating
 * and importing each nested part.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using System.Xml;

namespace EvreMex.PartsState {
    /// <summary>
    /// GetStandardValuesSupported returns true, so a property grid shows the collected patterns as
    /// a dropdown. GetStandardValuesExclusive is not overridden and keeps TypeConverter's false, so
    /// a pattern that is not in the list can still be typed.
    /// </summary>
    internal class DateFormatConverter : StringConverter {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
            return true;
        }

        /// <summary>
        /// A linear Contains check is enough for at most twenty entries. It keeps a pattern that
        /// the current culture shares with the invariant one from being listed twice, as the
        /// sortable patterns always are.
        /// </summary>
        private void AddDateFormat(List<string> dataformats, string format) {
            if (!dataformats.Contains(format))
                dataformats.Add(format);
        }

        /// <summary>
        /// Ten patterns come from each of two sources. The current culture comes first, so its
        /// entries lead the list, followed by new DateTimeFormatInfo(), which is the
        /// culture-independent format. Duplicates are dropped, so the list holds at most 20
        /// entries.
        /// </summary>
        public override TypeConverter.StandardValuesCollection
            GetStandardValues(ITypeDescriptorContext context) {
            List<string> dateFormats = new List<string>();
            DateTimeFormatInfo[] formatinfos =
                new DateTimeFormatInfo[] {
                    CultureInfo.CurrentCulture.DateTimeFormat,
                    new DateTimeFormatInfo()
                };
            for (int i = 0; i < formatinfos.Length; i++) {
                AddDateFormat(dateFormats,
                    formatinfos[i].FullDateTimePattern);
                AddDateFormat(dateFormats,
                    formatinfos[i].LongDatePattern);
                AddDateFormat(dateFormats,
                    formatinfos[i].SortableDateTimePattern);
                AddDateFormat(dateFormats,
                    formatinfos[i].UniversalSortableDateTimePattern);
                AddDateFormat(dateFormats,
                    formatinfos[i].RFC1123Pattern);
                AddDateFormat(dateFormats,
                    formatinfos[i].YearMonthPattern);
                AddDateFormat(dateFormats,
                    formatinfos[i].MonthDayPattern);
                AddDateFormat(dateFormats,
                    formatinfos[i].ShortDatePattern);
                AddDateFormat(dateFormats,
                    formatinfos[i].LongTimePattern);
                AddDateFormat(dateFormats,
                    formatinfos[i].ShortTimePattern);
            }
            return new TypeConverter.StandardValuesCollection(dateFormats);
        }
    }
    public class CalendarParts : PartsOnForm {
        /// <summary>
        /// The default is captured from the culture in effect when the part is constructed, so
        /// parts created under different cultures start with different patterns.
        /// </summary>
        private string format =
            CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;

        public CalendarParts()
            : base() {
            type = EvreMex.DBForm.PartsType.Calendar;
        }

        [TypeConverter(typeof(DateFormatConverter))]
        [LocalizeDescription("Desc_DateFormat"),
        LocalizeCategory("Category_Edit"),
        LocalizeDisplayName("Disp_DateFormat")]
        public string Format {
            set {
                format = value;
            }
            get {
                return format;
            }
        }
        public override void ImportXml(XmlNode node) {
            base.ImportXml(node);
            // The Format element's text replaces whatever default the constructor chose.
            format = Tool.FileUtility.GetXmlInnerText(node, "Format");
        }
    }
    /// <summary>
    /// Adds no settings of its own; only the PartsType differs from the base class.
    /// </summary>
    public class ComboBoxParts : PartsOnForm {
        public ComboBoxParts()
            : base() {
            type = EvreMex.DBForm.PartsType.ComboBox;
        }
    }
    /// <summary>
    /// A check box part holding its caption and a flag for placing the box on the left.
    /// </summary>
    public class CheckBoxParts : PartsOnForm {
        string text = string.Empty;
        bool leftcheck = false;

        public CheckBoxParts()
            : base() {
            type = EvreMex.DBForm.PartsType.CheckBox;
        }

        [LocalizeCategory("Category_Display"),
        LocalizeDescription("Desc_Text"),
        LocalizeDisplayName("Disp_Text")]
        public string Text {
            set {
                text = value;
            }
            get {
                return text;
            }
        }
        [LocalizeCategory("Category_Display"),
        LocalizeDescription("Desc_LeftCheck"),
        LocalizeDisplayName("Disp_LeftCheck")]
        [DefaultValueAttribute(false)]
        public bool LeftCheck {
            set {
                leftcheck = value;
            }
            get {
                return leftcheck;
            }
        }

        public override void ImportXml(XmlNode node) {
            base.ImportXml(node);
            text = Tool.FileUtility.GetXmlInnerText(node, "Text");
            // The XML element is named "Left". bool.Parse accepts only "True" or "False", ignoring
            // case and surrounding whitespace, and throws FormatException on any other text.
            leftcheck = bool.Parse(Tool.FileUtility.GetXmlInnerText(node, "Left"));
        }

    }
    public class RadioListParts : PartsOnForm {
        bool verticalorder = false;
        /// <summary>
        /// The default list holds one empty entry rather than none, so a new radio list starts with
        /// a single blank choice.
        /// </summary>
        string[] listdata = new string[] { "" };
        bool asinteger = true;

        public RadioListParts()
            : base() {
            type = EvreMex.DBForm.PartsType.RadioList;
        }

        [LocalizeCategory("Category_Display"),
        LocalizeDescription("Desc_List"),
        LocalizeDisplayName("Disp_List")]
        public string[] ListData {
            set {
                // Both accessors copy the array, so a caller's later edits to its own array never
                // reach the stored list, and edits to a returned array are never seen by the part.
                // Assigning null throws when Clone is called.
                listdata = (string[])value.Clone();
            }
            get {
                return (string[])listdata.Clone();
            }
        }
        [LocalizeCategory("Category_Display"),
        LocalizeDescription("Desc_VerticalOrder"),
        LocalizeDisplayName("Disp_VerticalOrder")]
        [DefaultValueAttribute(false)]
        public bool VerticalOrder {
            set {
                verticalorder = value;
            }
            get {
                return verticalorder;
            }
        }
        [LocalizeCategory("Category_Edit"),
        LocalizeDescription("Desc_AsInteger"),
        LocalizeDisplayName("Disp_AsInteger")]
        [DefaultValueAttribute(true)]
        public bool AsInteger {
            set {
                asinteger = value;
            }
            get {
                return asinteger;
            }
        }
        public override void ImportXml(XmlNode node) {
            base.ImportXml(node);
            verticalorder = bool.Parse(Tool.FileUtility.GetXmlInnerText(node,
                "Vertical"));
            asinteger = bool.Parse(Tool.FileUtility.GetXmlInnerText(
                node, "AsInteger"));
            // Each Value element under List becomes one entry, in document order, and the new
            // array replaces the old one. With no Value elements the list ends up empty, unlike
            // the one-blank default. A missing List element leaves node null, and the next line
            // then throws.
            node = node.SelectSingleNode("List");
            XmlNodeList values = node.SelectNodes("Value");
            listdata = new string[values.Count];
            int i = 0;
            foreach (XmlNode z in values) {
                listdata[i] = z.InnerText;
                i++;
            }
        }
    }
    public class ButtonParts : PartsOnForm {
        string text = string.Empty;
        string image = string.Empty;
        TextImageRelation relation = TextImageRelation.Overlay;

        public ButtonParts()
            : base() {
            type = EvreMex.DBForm.PartsType.Button;
        }
        [LocalizeCategory("Category_Display"),
        LocalizeDescription("Desc_Text"),
        LocalizeDisplayName("Disp_Text")]
        public string Text {
            set {
                text = value;
            }
            get {
                return text;
            }
        }
        [LocalizeCategory("Category_Display"),
        LocalizeDescription("Desc_Image"),
        LocalizeDisplayName("Disp_Image")]
        [Editor(typeof(FilteredFileNameEditor), typeof(UITypeEditor))]
        public string Image {
            set {
                image = value;
            }
            get {
                return image;
            }
        }
        [LocalizeCategory("Category_Display"),
        LocalizeDescription("Desc_ImageRelation"),
        LocalizeDisplayName("Disp_ImageRelation")]
        public TextImageRelation Relation {
            set {
                relation = value;
            }
            get {
                return relation;
            }
        }
        public override void ImportXml(XmlNode node) {
            base.ImportXml(node);
            text = Tool.FileUtility.GetXmlInnerText(node, "Text");
            image = Tool.FileUtility.GetXmlInnerText(node, "Image");
            // Enum.Parse takes a member name or a numeric string, is case-sensitive, and throws
            // ArgumentException for an unknown name.
            relation = (TextImageRelation)Enum.Parse(typeof(TextImageRelation),
                Tool.FileUtility.GetXmlInnerText(node, "Relation"));
        }
    }
    public class TabParts : PartsOnForm {
        //for design
        public const int TABHEIGHT = 20;
        public const int TABMARGIN = 2;
        /// <summary>
        /// Static default page names. DefaultTabName hands out a clone, so no instance can alter
        /// this shared array.
        /// </summary>
        readonly static string[] deftab = new string[] { "Tab1", "Tab2" };
        TabAlignment tabalign = TabAlignment.Top;
        string[] tabpages = DefaultTabName;
        /// <summary>
        /// Parallel to tabpages: children[i] holds the parts on page i. UpdatePartsList and
        /// ImportXml keep the two arrays the same length.
        /// </summary>
        List<PartsBase>[] children;

        public TabParts()
            : base() {
            type = EvreMex.DBForm.PartsType.Tab;
            // Sizes children to the two default pages, so AppendChild can index
            // children[activepage] on a new part.
            UpdatePartsList();
        }
        public static string[] DefaultTabName {
            get {
                return (string[])deftab.Clone();
            }
        }
        /// <summary>
        /// Resizes children to match tabpages while keeping existing lists by index. Example: with
        /// 3 lists and 2 page names, lists 0 and 1 are kept and list 2 is dropped with its parts;
        /// with 2 lists and 4 names, two empty lists are added. Call it after replacing
        /// TabPageNames, because that setter leaves children alone.
        /// </summary>
        public void UpdatePartsList() {
            List<PartsBase>[] newarray = new List<PartsBase>[tabpages.Length];
            int o = (children == null) ? 0 : children.Length;
            for (int i = 0; i < newarray.Length; i++) {
                if (i >= o) {
                    newarray[i] = new List<PartsBase>();
                }
                else {
                    newarray[i] = children[i];
                }
            }
            children = newarray;
        }
        [LocalizeDisplayName("Disp_TabAlign"),
        LocalizeDescription("Desc_TabAlign"),
        LocalizeCategory("Category_Display"),
        DefaultValueAttribute(TabAlignment.Top)]
        public TabAlignment TabAlign {
            set {
                tabalign = value;
            }
            get {
                return tabalign;
            }
        }
        [LocalizeCategory("Category_Display"),
        LocalizeDescription("Desc_TabTexts"),
        LocalizeDisplayName("Disp_TabTexts")]
        public string[] TabPageNames {
            // Stores the caller's array itself, without copying, and does not resize children.
            // UpdatePartsList must follow, or page indices and child lists can disagree.
            set {
                tabpages = value;
            }
            get {
                return tabpages;
            }
        }
        [Browsable(false)]
        public List<PartsBase>[] Children {
            get {
                return children;
            }
        }
        /// <summary>
        /// Passes the grid's size with its origin moved to (0,0) because child rectangles are
        /// stored relative to the grid. The adjusted rectangle is written back into the child.
        /// </summary>
        public void AdjustGrid(PartsOnForm p) {
            Rectangle z = GridArea;
            z.X = z.Y = 0;
            p.partsrect = AdjustRectangle(p.partsrect, z);
        }

        /// <summary>
        /// A part without a parent still has form coordinates, so the grid's origin is subtracted.
        /// Example: grid at (50,80) and part at (60,100) gives (10,20). A part that already has a
        /// parent is taken as grid-relative. The part is then clamped, added to the active page and
        /// attached.
        /// </summary>
        public void AppendChild(PartsOnForm p) {
            if (p.Parent == null) {
                Rectangle z = GridArea;
                //減算するので大きくなる
                p.partsrect.Offset(-z.X, -z.Y);
            }
            AdjustGrid(p);
            children[activepage].Add(p);
            Attach(p);
        }
        /// <summary>
        /// TabIndex is reused to record which page the child sits on. RemoveChild relies on it to
        /// find the right list.
        /// </summary>
        public void Attach(PartsBase p) {
            p.Parent = this;
            p.TabIndex = activepage; //タブインデックスとしてアクセスできる
        }
        /// <summary>
        /// Sets TabIndex to -1 so the part no longer points at any page.
        /// </summary>
        public void Detach(PartsBase p) {
            p.Parent = null;
            p.TabIndex = -1;
        }
        /// <summary>
        /// Looks up the page list through p.TabIndex and throws InvalidOperationException if the
        /// part is not in that list. Detach runs only after a successful removal, so a failed call
        /// leaves the part attached.
        /// </summary>
        public void RemoveChild(PartsOnForm p) {
            if (!children[p.TabIndex].Remove(p)) {
                throw new InvalidOperationException();
            }
            Detach(p);
        }
        /// <summary>
        /// The setter has no range check. The value indexes children in AppendChild, GetPartsState
        /// and DrawChildParts, so it must stay below the page count.
        /// </summary>
        int activepage = 0;
        [Browsable(false)]
        public int ActivePage { get { return activepage; } set { activepage = value; } }
        public override void AdjustRectangle(Rectangle limitrect) {
            // The tab part is fitted to its limit first, so the GridArea read next reflects the
            // new size the children are clamped to.
            base.AdjustRectangle(limitrect);
            Rectangle trect = GridArea;
            trect.X = trect.Y = 0;
            // Every page is adjusted, not only the visible one, so hidden pages stay inside the
            // grid area too.
            foreach (List<PartsBase> z in children) {
                foreach (PartsOnForm p in z) {
                    p.AdjustRectangle(trect);
                }
            }
        }
        public int GetTabIndex(Point pt) {
            // Receives the fractional page length along the strip. Points within the first 16
            // pixels of the edge lie outside the strip, because GetTabArea skips them, so they
            // return -1.
            float other;
            Rectangle rect = GetTabArea(out other);
            if (!rect.Contains(pt)) {
                return -1;
            }
            if (tabalign == TabAlignment.Top ||
                tabalign == TabAlignment.Bottom) {
                // Division by the fractional page width, capped at the last page. Example: strip
                // 216 wide with 3 pages gives 72, so X offset 150 maps to page 2.
                return Math.Min((int)((pt.X - rect.Left) / other), TabPageNames.Length - 1);
            }
            else {
                // Same mapping along Y for tabs on the left or right edge.
                return Math.Min((int)((pt.Y - rect.Top) / other), TabPageNames.Length - 1);
            }
        }
        /// <summary>
        /// Precedence runs as follows. Inside the grid, the first child on the active page, in list
        /// order, whose state is not None wins; otherwise the grid itself is reported as TabGrid
        /// with the active page as index. Outside the grid, a hit on a tab header is reported as
        /// TabPage with that page's index. Anything else falls back to the base part's handling.
        /// </summary>
        public override FormEditor.PartsStatus GetPartsState(Point pt) {
            if (GridArea.Contains(pt)) {
                foreach (PartsOnForm p in children[activepage]) {
                    FormEditor.PartsStatus ps = p.GetPartsState(pt);
                    if (ps.type.Equals(FormEditor.PartsStateType.None)) {
                        continue;
                    }
                    return ps;
                }
                FormEditor.PartsStatus s = new FormEditor.PartsStatus();
                s.parts = this;
                s.type = FormEditor.PartsStateType.TabGrid;
                s.index = activepage;
                return s; //タブのグリッドを
            }
            int tab = GetTabIndex(pt);
            if (tab != -1) {
                FormEditor.PartsStatus s = new FormEditor.PartsStatus();
                s.type = FormEditor.PartsStateType.TabPage;
                s.index = tab;
                s.parts = this;
                return s;
            }
            return base.GetPartsState(pt);
        }

        [Browsable(false)]
        public Rectangle GridArea {
            get {
                // Subtracts the TABHEIGHT-thick strip on the aligned side, then shrinks 3 pixels
                // on every side. Example for Top: (0,0,200,100) becomes (0,20,200,80), then
                // (3,23,194,74). For Right and Bottom only the size shrinks, because the strip
                // lies past the grid.
                Rectangle z = AbsoluteRectangle;
                switch (tabalign) {
                    case TabAlignment.Bottom:
                        z.Height -= TABHEIGHT; break;
                    case TabAlignment.Left:
                        z.X += TABHEIGHT;
                        z.Width -= TABHEIGHT;
                        break;
                    case TabAlignment.Right:
                        z.Width -= TABHEIGHT;
                        break;
                    default:
                        z.Y += TABHEIGHT;
                        z.Height -= TABHEIGHT;
                        break;
                }
                z.Inflate(-3, -3);
                return z;
            }
        }
        /// <summary>
        /// Convenience overload for callers that need only the strip rectangle and not the page
        /// length.
        /// </summary>
        public Rectangle GetTabArea() {
            float tw;
            return GetTabArea(out tw);
        }
        /// <summary>
        /// Returns the strip, TABHEIGHT thick, along the aligned edge, with its first 16 pixels
        /// skipped where DrawTabArea puts the icon. pwidth is the strip length divided by the page
        /// count as a float. Example: a width of 232 with 3 pages gives a strip of 216 and 72 per
        /// page. With no pages the float division gives infinity instead of throwing.
        /// </summary>
        public Rectangle GetTabArea(out float pwidth) {
            int pagecount = TabPageNames.Length;
            Rectangle rect = AbsoluteRectangle;
            switch (tabalign) {
                case TabAlignment.Bottom:
                    rect.X += 16;
                    rect.Width -= 16;
                    pwidth = (float)rect.Width / (float)pagecount;
                    rect.Y = rect.Bottom - TABHEIGHT;
                    rect.Height = TABHEIGHT;
                    break;
                case TabAlignment.Left:
                    rect.Y += 16;
                    rect.Height -= 16;
                    pwidth = (float)rect.Height / (float)pagecount;
                    rect.Width = TABHEIGHT;
                    break;
                case TabAlignment.Right:
                    rect.Y += 16;
                    rect.Height -= 16;
                    pwidth = (float)rect.Height / (float)pagecount;
                    rect.X = rect.Right - TABHEIGHT;
                    rect.Width = TABHEIGHT;
                    break;
                default:
                    rect.X += 16;
                    rect.Width -= 16;
                    pwidth = (float)rect.Width / (float)pagecount;
                    rect.Height = TABHEIGHT; //高さは決まっている
                    break;
            }
            return rect;
        }

        private void DrawTabArea(Graphics g) {
            // The translation maps absolute coordinates to the bitmap's origin, because DrawArea
            // hands in a Graphics drawn on a bitmap the size of the part. It is set before the
            // early return, so DrawChildParts still gets it when there are no pages.
            Rectangle arect = AbsoluteRectangle;
            g.TranslateTransform(-arect.X, -arect.Y, MatrixOrder.Append);
            if ((TabPageNames == null) || (TabPageNames.Length == 0)) {
                return;
            }
            Point pos1, pos2;
            int pagecount = TabPageNames.Length;
            float position, tw;
            Rectangle rect = GetTabArea(out tw);
            // twi is the rounded size of one tab rectangle. Tab starts are rounded from the
            // running float position, so rounding error does not accumulate. Example: tw 72.4
            // gives starts at 16, 88 and 161.
            int twi = (int)(tw + 0.5f);
            // True when tabs run along the top or bottom edge, with their text horizontal.
            bool horizontal = (tabalign == TabAlignment.Top ||
                tabalign == TabAlignment.Bottom);
            Pen basepen = new Pen(SystemColors.WindowFrame);
            SolidBrush bg = new SolidBrush(SystemColors.Window);
            g.FillRectangle(bg, arect);
            g.DrawRectangle(basepen, arect);
            //格子前描画
            Rectangle rect2 = GridArea;
            switch (tabalign) {
                case TabAlignment.Top: rect2.X = 0; rect2.Y = TABHEIGHT; break;
                case TabAlignment.Left: rect2.X = TABHEIGHT; rect2.Y = 0; break;
                default: rect2.X = rect2.Y = 0; break;
            }
            // Clears the -arect translation, because rect2 is already local to the part. The
            // translation is restored after the grid is drawn.
            g.ResetTransform();
            g.TranslateTransform(3, 3);
            ControlPaint.DrawGrid(g, rect2, new Size(10, 10), SystemColors.Control);
            g.ResetTransform();
            g.TranslateTransform(-arect.X, -arect.Y);
            // rect2 is reused as the current tab header. It starts at the strip's start, one
            // rounded page long along the strip.
            rect2 = rect;
            if (horizontal) {
                position = rect2.Left;
                rect2.Width = twi;
            }
            else {
                position = rect2.Top;
                rect2.Height = twi;
            }
            // Separator between the tab strip and the grid, across the whole part on the aligned
            // side.
            switch (tabalign) {
                case TabAlignment.Bottom:
                    pos1 = new Point(arect.Left, arect.Bottom - TABHEIGHT);
                    pos2 = new Point(arect.Right, pos1.Y);
                    break;
                case TabAlignment.Left:
                    pos1 = new Point(arect.Left + TABHEIGHT, arect.Top);
                    pos2 = new Point(pos1.X, arect.Bottom);
                    break;
                case TabAlignment.Right:
                    pos1 = new Point(arect.Right - TABHEIGHT, arect.Top);
                    pos2 = new Point(pos1.X, arect.Bottom);
                    break;
                default:
                    pos1 = new Point(arect.Left, arect.Top + TABHEIGHT);
                    pos2 = new Point(arect.Right, pos1.Y);
                    break;
            }
            g.DrawLine(basepen, pos1, pos2);
            SolidBrush fg = new SolidBrush(SystemColors.WindowText);
            // For each page: draw the tab's leading divider, erase the border under the active
            // tab, then clip to the tab and draw its name. Clipping cuts long names off at the
            // tab's edge.
            for (int j = 0; j < pagecount; j++) {
                g.ResetClip();
                if (horizontal) {
                    g.DrawLine(basepen, rect2.X, rect2.Y, rect2.X, rect2.Y + TABHEIGHT);
                }
                else {
                    g.DrawLine(basepen, rect2.X, rect2.Y, rect2.X + TABHEIGHT, rect2.Y);
                }
                // Redraws the border segment next to the active tab in the window color, so that
                // tab appears open onto the grid. The segment is shortened by one pixel at each
                // end to leave the dividers intact.
                if (j == activepage) {
                    //背景色で突貫
                    switch (tabalign) {
                        case TabAlignment.Bottom:
                            pos1 = new Point(rect2.Left + 1, rect2.Top);
                            pos2 = new Point(rect2.Left + twi - 1, rect2.Top);
                            break;
                        case TabAlignment.Left:
                            pos1 = new Point(rect2.Right, rect2.Top + 1);
                            pos2 = new Point(rect2.Right, rect2.Top + twi - 1);
                            break;
                        case TabAlignment.Right:
                            pos1 = new Point(rect2.Left, rect2.Top + 1);
                            pos2 = new Point(rect2.Left, rect2.Top + twi - 1);
                            break;
                        default:
                            pos1 = new Point(rect2.Left + 1, rect2.Bottom);
                            pos2 = new Point(rect2.Left + twi - 1, rect2.Bottom);
                            break;
                    }
                    Pen bgpen = new Pen(SystemColors.Window);
                    g.DrawLine(bgpen, pos1, pos2);
                    bgpen.Dispose();
                }
                g.SetClip(rect2);
                if (horizontal) {
                    StringFormat sf = StringFormat.GenericDefault;
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    sf.FormatFlags |= StringFormatFlags.LineLimit;
                    g.DrawString(TabPageNames[j], SystemFonts.DialogFont,
                        fg, rect2, sf);
                }
                else {
                    // Vertical tabs draw rotated text. The Translate and Rotate calls with Append
                    // place it: rotated -90 for Left, so it reads upward, or 90 for Right, then
                    // moved to the tab. The last Translate uses the default Prepend order, so it
                    // shifts in the text's unrotated frame and centers it along and across the
                    // tab.
                    SizeF rs = g.MeasureString(TabPageNames[j], SystemFonts.DialogFont);
                    //右回転(左タブ)
                    Matrix m = new Matrix();
                    if (tabalign == TabAlignment.Left) {
                        m.Translate(-rs.Width, 0);
                        m.Rotate(-90, MatrixOrder.Append);
                        m.Translate(rect2.Location.X, rect2.Location.Y,
                            MatrixOrder.Append);
                        //右斜めに移動
                        m.Translate((rs.Width - twi) / 2, (TABHEIGHT - rs.Height) / 2);
                    }
                    else {
                        m.Rotate(90, MatrixOrder.Append);
                        m.Translate(rect2.Location.X, rect2.Location.Y,
                            MatrixOrder.Append);
                        //右斜めに移動
                        m.Translate((twi - rs.Width) / 2, -(TABHEIGHT + rs.Height) / 2);
                    }
                    // The text matrix is combined with the -arect translation. The translation
                    // alone is restored afterwards, so the next tab starts from the same state.
                    g.MultiplyTransform(m);
                    StringFormat sf = StringFormat.GenericDefault;
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Near;
                    sf.FormatFlags |= StringFormatFlags.LineLimit;
                    g.DrawString(TabPageNames[j], SystemFonts.DialogFont,
                        fg, new PointF(0, 0), sf);
                    g.ResetTransform();
                    g.TranslateTransform(-arect.X, -arect.Y, MatrixOrder.Append);
                }
                // Advances the float position by the exact page length and rounds only when
                // placing the next rectangle.
                position += tw;
                if (horizontal) {
                    rect2.X = (int)(position + 0.5f);
                }
                else {
                    rect2.Y = (int)(position + 0.5f);
                }
            }
            //追加アイコン描画
            Point iloc = arect.Location;
            // Places the 16-pixel icon 2 pixels in from the corner, inside the strip area that
            // GetTabArea skips. It is clipped to a TABHEIGHT square.
            switch (tabalign) {
                case TabAlignment.Bottom: iloc.Y = arect.Bottom - 16 - 2; break;
                case TabAlignment.Left: iloc.X += 2; break;
                case TabAlignment.Right: iloc.X = arect.Right - 16 - 2; break;
                default: iloc.Y += 2; break;
            }
            g.SetClip(new Rectangle(iloc, new Size(TABHEIGHT, TABHEIGHT)));
            g.DrawImage(PartsBase.GetPartsIcon(DBForm.PartsType.Tab), iloc);
            bg.Dispose();
            fg.Dispose();
            basepen.Dispose();
            g.ResetClip();
        }
        /// <summary>
        /// Relies on the -arect translation that DrawTabArea leaves on the Graphics. Children draw
        /// in absolute coordinates and the GridArea clip is in the same coordinates, so both land
        /// in the bitmap. Only the active page's children are drawn.
        /// </summary>
        private void DrawChildParts(Graphics g) {
            g.SetClip(GridArea);
            foreach (PartsOnForm p in children[activepage]) {
                p.DrawArea(g);
            }
        }
        public override void DrawArea(Graphics g) {
            Rectangle arect = AbsoluteRectangle;
            // One extra pixel on each side makes room for the right and bottom border lines that
            // DrawRectangle puts at Right and Bottom.
            Bitmap res = new Bitmap(arect.Width + 1, arect.Height + 1);
            Graphics temp = Graphics.FromImage(res);
            DrawTabArea(temp);
            DrawChildParts(temp);
            // The tab strip and the children are painted into the bitmap first and then copied at
            // the part's location. The selection frame is drawn on g afterwards, so the copy
            // cannot cover it.
            g.DrawImage(res, arect.Location);
            temp.Dispose();
            res.Dispose();
            if (Selected) {
                DrawSelectedRect(g);
            }
        }

        /// <summary>
        /// Each child element of TabPages is one page, in order, named by XmlConvert.DecodeName of
        /// its element name, so encoded sequences such as _x0020_ turn back into characters. Each
        /// Parts element under a page is created from its Type text and then imported, which
        /// recurses for nested tab parts. Parent and TabIndex are set directly instead of through
        /// Attach, because Attach would use activepage rather than page i. Child rectangles are
        /// taken as stored, without adjustment.
        /// </summary>
        public override void ImportXml(XmlNode node) {
            base.ImportXml(node);
            tabalign = (TabAlignment)Enum.Parse(typeof(TabAlignment),
                Tool.FileUtility.GetXmlInnerText(node, "Align"));
            node = node.SelectSingleNode("TabPages");
            XmlNodeList pages = node.ChildNodes;
            int pagecount = pages.Count;
            tabpages = new string[pagecount];
            children = new List<PartsBase>[pagecount];
            for (int i = 0; i < pagecount; i++) {
                XmlNode page = pages[i];
                tabpages[i] = XmlConvert.DecodeName(page.Name);
                children[i] = new List<PartsBase>();
                XmlNodeList l = page.SelectNodes("Parts");
                foreach (XmlNode h in l) {
                    DBForm.PartsType t = (DBForm.PartsType)Enum.Parse(
                        typeof(DBForm.PartsType),
                        Tool.FileUtility.GetXmlInnerText(h, "Type"));
                    PartsOnForm p = (PartsOnForm)PartsBase.CreateParts(t);
                    p.ImportXml(h);
                    p.Parent = this;
                    p.TabIndex = i;
                    children[i].Add(p);
                }
            }
        }
    }
    public class SimpleTextParts : PartsOnForm {
        private Int16 maxlen = 250;
        private HorizontalAlignment align = HorizontalAlignment.Left;
        private bool no_write = false;
        bool disableime = false;
        private DBForm.SimpleTextType inputtype = DBForm.SimpleTextType.String;
        private string defaulttext = string.Empty;

        public SimpleTextParts()
            : base() {
            type = EvreMex.DBForm.PartsType.SimpleText;
        }

        [LocalizeCategory("Category_Edit"),
        LocalizeDescription("Desc_MaxLength"),
        LocalizeDisplayName("Disp_MaxLength")]
        [DefaultValueAttribute(250)]
        public Int16 MaxLength {
            // Clamps into 1..10000. Example: 0 becomes 1 and 20000 becomes 10000. ImportXml writes
            // maxlen directly and bypasses this clamp.
            set {
                maxlen = value;
                if (maxlen < 1) {
                    maxlen = 1;
                }
                else if (maxlen > 10000) {
                    maxlen = 10000;
                }
            }
            get {
                return maxlen;
            }
        }
        [LocalizeCategory("Category_Edit"),
        LocalizeDescription("Desc_Position"),
        LocalizeDisplayName("Disp_Position")]
        [DefaultValueAttribute(HorizontalAlignment.Left)]
        public HorizontalAlignment Align {
            set {
                align = value;
            }
            get {
                return align;
            }
        }
        [LocalizeCategory("Category_Edit"),
        LocalizeDescription("Desc_NoWrite"),
        LocalizeDisplayName("Disp_NoWrite")]
        [DefaultValueAttribute(false)]
        public bool NoWrite {
            set {
                no_write = value;
            }
            get {
                return no_write;
            }
        }
        //テキスト初期値
        [LocalizeCategory("Category_Edit"),
        LocalizeDescription("Desc_Default"),
        LocalizeDisplayName("Disp_Default")]
        public string DefaultText {
            set {
                defaulttext = value;
            }
            get {
                return defaulttext;
            }
        }
        //テキストが変更されたときにIMEをオフにする
        [LocalizeCategory("Category_Edit"),
        LocalizeDescription("Desc_DisableIME"),
        LocalizeDisplayName("Disp_DisableIME"),
        DefaultValue(false)]
        public bool DisableIME {
            set {
                disableime = value;
            }
            get {
                return disableime;
            }
        }
        //フィールドの種類(Decimal,String,Date)
        [LocalizeCategory("Category_Edit"),
        LocalizeDescription("Desc_InputType"),
        LocalizeDisplayName("Disp_InputType"),
        DefaultValue(DBForm.SimpleTextType.String)]
        public DBForm.SimpleTextType InputType {
            get {
                return inputtype;
            }
            set {
                inputtype = value;
            }
        }
        public override void ImportXml(XmlNode node) {
            base.ImportXml(node);
            // Int16.Parse throws OverflowException above 32767 and FormatException on non-numeric
            // text. The parsed value is stored without the MaxLength clamp.
            maxlen = Int16.Parse(Tool.FileUtility.GetXmlInnerText(node, "MaxLen"));
            align = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment),
                Tool.FileUtility.GetXmlInnerText(node, "Align"));
            no_write = bool.Parse(Tool.FileUtility.GetXmlInnerText(node, "NoWrite"));
            defaulttext = Tool.FileUtility.GetXmlInnerText(node, "Default");
            disableime = bool.Parse(Tool.FileUtility.GetXmlInnerText(node, "NoIME"));
            // The DataType element's text must name a SimpleTextType member exactly, because
            // Enum.Parse is case-sensitive.
            inputtype = (DBForm.SimpleTextType)Enum.Parse(typeof(DBForm.SimpleTextType), Tool.FileUtility.GetXmlInnerText(node, "DataType"));
        }
    }
    /// <summary>
    /// A text part whose input is shaped by a mask string, with the same alignment, default text
    /// and IME settings as SimpleTextParts but no length limit or input type.
    /// </summary>
    public class MaskedTextParts : PartsOnForm {
        private HorizontalAlignment align = HorizontalAlignment.Left;
        bool disableime = false;
        private string defaulttext = string.Empty;
        string mask = string.Empty;

        public MaskedTextParts()
            : base() {
            type = EvreMex.DBForm.PartsType.MaskedText;
        }
        [LocalizeCategory("Category_Edit"),
        LocalizeDescription("Desc_Position"),
        LocalizeDisplayName("Disp_Position")]
        [DefaultValueAttribute(HorizontalAlignment.Left)]
        public HorizontalAlignment Align {
            set {
                align = value;
            }
            get {
                return align;
            }
        }
        //テキスト初期値
        [LocalizeCategory("Category_Edit"),
        LocalizeDescription("Desc_Default"),
        LocalizeDisplayName("Disp_Default")]
        public string DefaultText {
            set {
                defaulttext = value;
            }
            get {
                return defaulttext;
            }
        }
        [LocalizeCategory("Category_Edit"),
        LocalizeDescription("Desc_DisableIME"),
        LocalizeDisplayName("Disp_DisableIME"),
        DefaultValue(false)]
        public bool DisableIME {
            set {
                disableime = value;
            }
            get {
                return disableime;
            }
        }
        [LocalizeCategory("Category_Edit"),
        LocalizeDescription("Desc_Mask"),
        LocalizeDisplayName("Disp_Mask")]
        public string Mask {
            set {
                mask = value;
            }
            get {
                return mask;
            }
        }
        public override void ImportXml(XmlNode node) {
            base.ImportXml(node);
            align = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment),
                Tool.FileUtility.GetXmlInnerText(node, "Align"));
            defaulttext = Tool.FileUtility.GetXmlInnerText(node, "Default");
            disableime = bool.Parse(Tool.FileUtility.GetXmlInnerText(node, "NoIME"));
            // The mask text is stored as read, with no check against any mask syntax.
            mask = Tool.FileUtility.GetXmlInnerText(node, "Mask");
        }
    }

    /// <summary>
    /// Holds the path of a CSS file chosen through a filtered file-name editor in the property
    /// grid.
    /// </summary>
    public class HTMLEditorParts : PartsOnForm {
        string cssfile = string.Empty;
        public HTMLEditorParts()
            : base() {
            type = EvreMex.DBForm.PartsType.HTMLEditor;
        }

        [LocalizeCategory("Category_Edit"),
        LocalizeDescription("Desc_CSS"),
        LocalizeDisplayName("Disp_CSS"),
        Editor(typeof(FilteredFileNameEditor), typeof(UITypeEditor))]
        public string CSSFile {
            set {
                cssfile = value;
            }
            get {
                return cssfile;
            }
        }

        public override void ImportXml(XmlNode node) {
            base.ImportXml(node);
            cssfile = Tool.FileUtility.GetXmlInnerText(node, "CSS");
        }
    }
    /// <summary>
    /// Adds no settings; only the PartsType differs from the base class.
    /// </summary>
    public class InternalListParts : PartsOnForm {
        public InternalListParts()
            : base() {
            type = EvreMex.DBForm.PartsType.InternalList;
        }
    }
}
