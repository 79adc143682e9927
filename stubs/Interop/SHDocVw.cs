// Stand-in: declarations of Windows' SHDocVw COM interfaces that the project's code names but no
// file of the project holds. Under Mono there is no IE engine behind them (see README).
using System.Runtime.InteropServices;

namespace SHDocVw
{
    [ComImport, Guid("0002DF05-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWebBrowserApp
    {
    }

    [ComImport, Guid("EAB22AC1-30C1-11CF-A7EB-0000C05BAE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWebBrowser
    {
    }
}
