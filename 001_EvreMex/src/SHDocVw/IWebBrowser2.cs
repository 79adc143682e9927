using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace SHDocVw
{
	/// <summary>
	/// The GUID and ComImport make this the COM interface type, matched to the real one by identity.
	/// It is the one copy: EvreMex.exe uses it too (a TypeIdentifier copy could not be used there).
	/// </summary>
	[Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E"), ComImport, DefaultMember("Name")]
	public interface IWebBrowser2 : IWebBrowserApp, IWebBrowser
	{
		/// <summary>
		/// The dispatch ID and the ref object parameters must match the COM definition, or
		/// late-bound calls reach the wrong member.
		/// </summary>
		[DispId(0x1f4)]
		void Navigate2([In, MarshalAs(UnmanagedType.Struct)] ref object URL, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object Flags, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object TargetFrameName, [In, Optional, MarshalAs(UnmanagedType.Struct)] ref object PostData, [Optional, In, MarshalAs(UnmanagedType.Struct)] ref object Headers);
	}
}
