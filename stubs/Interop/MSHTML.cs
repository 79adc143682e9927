// Stand-in: declarations of Windows' MSHTML COM types that the project's code names but no file of
// the project holds (the other mshtml interfaces are in 003_EvreMex/src/mshtml/EvreMex.cs). Only the
// members that the code calls are declared. Under Mono there is no MSHTML engine behind them (see README).
using System.Collections;
using System.Runtime.InteropServices;

namespace mshtml
{
    /// <summary>IHTMLDocument2 の基底インターフェイス (メンバーは呼ばれません)</summary>
    [ComImport, Guid("626FC520-A41E-11CF-A731-00A0C9082637"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLDocument
    {
    }

    /// <summary>IHTMLWindow2 の基底インターフェイス (メンバーは呼ばれません)</summary>
    [ComImport, Guid("332C4426-26CB-11D0-B483-00C04FD90119"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLFramesCollection2
    {
    }

    /// <summary>body 要素 (null かどうかだけが調べられます)</summary>
    [ComImport, Guid("3050F1D8-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLBodyElement
    {
    }

    /// <summary>
    /// HTML 文書 (coclass)。new で HTMLDocumentClass が作られます。
    /// images と links は要素のコレクション (IHTMLElementCollection) で、foreach で読まれます。
    /// </summary>
    [ComImport, Guid("3050F55F-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), CoClass(typeof(HTMLDocumentClass))]
    public interface HTMLDocument
    {
        [DispId(1011)]
        IEnumerable images { [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(1009)]
        IEnumerable links { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>HTMLDocument の実体 (CLSID 25336920-03F9-11CF-8FD0-00AA00686F13)</summary>
    [ComImport, Guid("25336920-03F9-11CF-8FD0-00AA00686F13"), ClassInterface(ClassInterfaceType.None)]
    public class HTMLDocumentClass
    {
    }
}
