// Stand-in: declarations of Windows' MSHTML COM types that the project's code names but no file of
// the project holds (the other mshtml interfaces are in 003_EvreMex/src/mshtml/EvreMex.cs; the HTML document
// coclass, which implements them, is stubs/mshtml/HTMLDocument.cs). Only the
// members that the code calls are declared. Under Mono there is no MSHTML engine behind them (see README).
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
}
