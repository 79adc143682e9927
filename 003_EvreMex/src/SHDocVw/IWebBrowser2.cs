/*
 * COM interop declaration that adds Navigate2 and ExecWB, tagged with dispatch IDs 500 and 502, to
 * the inherited browser interfaces. Each argument after the command ID is passed by reference as a
 * VARIANT.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace SHDocVw {
	/// <summary>
	/// TypeIdentifier together with Guid lets the runtime treat this local declaration as the same
	/// COM interface identified by that GUID.
	/// </summary>
	[ComImport(), TypeIdentifier(), Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E"), DefaultMember("Name")]
	public interface IWebBrowser2 : IWebBrowserApp, IWebBrowser {
		// ホストアプリケーションでWebブラウザコントロールを操作するためのインターフェイスです
		// メソッド
		[DispId(500)]
		void Navigate2([In] [MarshalAs(UnmanagedType.Struct)] ref object URL, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] ref object Flags, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] ref object TargetFrameName, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] ref object PostData, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] ref object Headers);
		/// <summary>
		/// pvaOut is marked In and Out, so the call can write a result back into it.
		/// </summary>
		[DispId(502)]
		void ExecWB([In] OLECMDID cmdID, [In] OLECMDEXECOPT cmdexecopt, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] ref object pvaIn, [In] [Out] [Optional] [MarshalAs(UnmanagedType.Struct)] ref object pvaOut);
	}
}
