/*
 * Wraps a page-setup dialog's window so that, when OK is clicked, it reads the chosen paper name,
 * the orientation checkbox and four margin fields straight from the dialog's controls and keeps
 * them as pixels at 96 per inch. The constructor seeds the paper size from the default printer
 * settings. WndProc overwrites the size and margins on OK, or sets the cancel flag on Cancel.
 * Callers read PaperSize, Margin and Canceled after the dialog closes.
 */
using System;
namespace EvreMex.DBForm {
using System.Drawing;
using System.Drawing.Printing;
using System.Text;
using System.Windows.Forms;
public class PageSettingWnd: NativeWindow
{
    const int LOCALE_SYSTEM_DEFAULT= 0x400;
    const int LOCALE_IMEASURE =13;

    const int WM_COMMAND= 0x111;
    const int BN_CLICKED= 0;
    const int IDOK     =1;
    const int IDCANCEL =2 ;

    const UInt32 CB_GETCURSEL = 0x0000014B;	// コンボボックス内で現在選択されている項目のインデックスを返す
    const UInt32 BM_GETCHECK = 0x00F0;	// チェック状態を返す

    bool canceled;
    /// <summary>
    /// Paper size in pixels at 96 per inch, already swapped when landscape is chosen.
    /// </summary>
    Size paper_size;
    /// <summary>
    /// Margins in the same 96-per-inch pixels; a side whose text box is empty keeps its earlier
    /// value, which starts at zero.
    /// </summary>
    Padding margin;
    [System.Runtime.InteropServices.DllImport("user32", EntryPoint="SendMessage")]
    static extern IntPtr SendMessage(IntPtr hWnd ,UInt32 Msg , IntPtr wParam , IntPtr lParam );
    [System.Runtime.InteropServices.DllImport("user32", EntryPoint="GetDlgItem")]
    static extern IntPtr GetDlgItem(IntPtr hWnd, Int32 nIDDlgItem);
    [System.Runtime.InteropServices.DllImport("user32", EntryPoint="GetDlgItemText")]
    static extern Int32 GetDlgItemText(IntPtr hWnd ,Int32 nIDDlgItem , StringBuilder lpString , Int32 nMaxCount );

    [System.Runtime.InteropServices.DllImport("kernel32" ,EntryPoint="GetLocaleInfo")]
    public static extern Int32 GetLocaleInfo(Int32 Locale, Int32 LCType, StringBuilder lpLCData, Int32 cchData);

    public UInt16 LOWORD(UInt32 l)	{ return (UInt16)(l & 0xFFFF); }
    public UInt16 HIWORD(UInt32 l)      { return (UInt16)(l >> 16); }
    public bool Canceled { get { return canceled;} }
    public Size PaperSize { get { return paper_size; } }
    public Padding Margin { get { return margin; } }
    public PageSettingWnd()
    {
        margin = new Padding(0);
        PrintDocument doc = new PrintDocument();
        System.Drawing.Printing.PageSettings pageset = doc.DefaultPageSettings;
        // PaperSize is given in hundredths of an inch, so multiplying by 96/100 gives pixels; 850
        // x 1100 becomes 816 x 1056.
        paper_size = new Size(96 * pageset.PaperSize.Width / 100, 96 * pageset.PaperSize.Height / 100);
        if (pageset.Landscape) {
            paper_size = new Size(paper_size.Height, paper_size.Width);
        }
    }
    protected override void WndProc( ref Message m )
    {
        if (m.Msg == WM_COMMAND) {
            // WM_COMMAND carries the control ID in the low word of wParam and the notification
            // code in the high word.
            if ( LOWORD((UInt32)m.WParam) == IDOK && HIWORD((UInt32)m.WParam) == BN_CLICKED ) {
                StringBuilder name = new StringBuilder(256);
                // The text of control 1137 is matched against the printer's paper names; if none
                // matches, the size held before is kept.
                GetDlgItemText(Handle, 1137, name, 256);
                string pname = name.ToString();
                PrintDocument doc = new PrintDocument();
                foreach(PaperSize ps in doc.PrinterSettings.PaperSizes) {
                    if(pname == ps.PaperName) {
                        paper_size =
                            new Size(96 * ps.Width / 100, 96 * ps.Height / 100);
                        break;
                    }
                }
                IntPtr chkLandscape = GetDlgItem(Handle,1057);
                // A nonzero BM_GETCHECK result means control 1057 is checked, and then width and
                // height are swapped.
                bool isLandscape = SendMessage(chkLandscape,BM_GETCHECK,IntPtr.Zero,IntPtr.Zero) != IntPtr.Zero;
                if (isLandscape == true) {
                    int tmp = paper_size.Height;
                    paper_size.Height = paper_size.Width;
                    paper_size.Width = tmp;
                }

                bool imperial = false;
                // GetLocaleInfo writes into the reused name buffer; LOCALE_IMEASURE gives "0" for
                // metric, and any other value makes the margin text read as inches.
                GetLocaleInfo(LOCALE_SYSTEM_DEFAULT, LOCALE_IMEASURE, name, 256);
                if (name.ToString() != "0") { imperial = true; }

                float v;
                int category;
                // Margin control IDs in Left, Right, Top, Bottom order, matching the switch cases
                // below.
                int[] dlgids = new int[4] { 1155, 1157, 1156, 1158 };
                for (int i = 0; i < 4; i++) {
                    // 余白テキストが入力されたら
                    if(GetDlgItemText(Handle, dlgids[i], name, 256) != 0)
                    {
                        // 余白を strからfloatへ変換
                        if (!float.TryParse(name.ToString(), out v)) { v = (float)0.75; }
                        // 単位を mmからインチに変更
                        else if (imperial == false) { v = v / 25.4F; }

                        // Text that fails to parse becomes 0.75 inch, with no mm conversion; 20 mm
                        // gives 20 / 25.4 = 0.787 in, times 96 = 75.6, truncated to 75 pixels.
                        category = (int)(v * 96);
                        switch(i) {
                        case 0:
                        margin.Left = category;
                        break;
                        case 1:
                        margin.Right = category;
                        break;
                        case 2:
                        margin.Top = category;
                        break;
                        case 3:
                        margin.Bottom = category;
                        break;
                        }
                    }
                }

            } else if ( LOWORD((UInt32)m.WParam) == IDCANCEL && HIWORD((UInt32)m.WParam) == BN_CLICKED ) {
                canceled = true;
            }
        }
        // The message is always passed on, so the dialog still handles OK and Cancel itself.
        base.WndProc( ref m );
    }
}
};
