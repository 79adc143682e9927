////////////////////////////////////////////////////////////////////////////////////////////////
// The file dialog class offers some functions that are not available in the .NET Framework.  
// These are
//  - separate initial file and directory names
//  - management of user-customized filters
//  - adding user customizable controls inside the dialog
//  - modifying the control texts such as "OK" and "Cancel" (not implemented here)

using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace EvreMex.Tool
{
	///////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// The file dialog class offers some functions that are not available in the .NET Framework
	/// such as customized filters lists and additional controls inside the dialog
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class FileDialogEx
	{
		//variables for message handling
		IntPtr parent = IntPtr.Zero;
		/// <summary>
		/// Previous window procedure of the outer dialog window, saved when DlgProc is installed.
		/// DlgProc forwards every message to it and WM_DESTROY puts it back. It stays zero until
		/// WM_INITDIALOG has run.
		/// </summary>
		IntPtr TopProcAddress = IntPtr.Zero;

		/// <summary>
		/// Standard constructor. Specify if you would like an open- or a save dialog.
		/// </summary>
		public FileDialogEx(bool openfile)
		{
			// Decides whether ShowDialog opens the open dialog or the save dialog; nothing else is
			// set up until then.
			this.openfile = openfile;
		}

		/// <summary>
		/// Displays the dialog
		/// </summary>
		/// <returns>Dialog result (Ok/Cancel)</returns>
		public DialogResult ShowDialog()
		{
			return ShowDialog(Form.ActiveForm);
		}

		/// <summary>
		/// Displays the dialog
		/// </summary>
		/// <param name="parent">Specifies the parent window.</param>
		/// <returns>Dialog result (Ok/Cancel)</returns>
		public DialogResult ShowDialog(Form parent)
		{
			OPENFILENAME ofn = new OPENFILENAME();
			// The size lets the dialog recognise the structure layout. Below, each '|' in the
			// filter becomes a null and one more null is added, so "Text (*.txt)|*.txt" becomes
			// "Text (*.txt)\0*.txt\0\0" once the marshaler adds its terminator, which is the
			// double-null-ended list of pairs the dialog expects.
			ofn.lStructSize = Marshal.SizeOf(ofn);

			//required to create a standard filter
			ofn.lpstrFilter = filter.Replace('|', '\0') + '\0';

			//when using initfilename, don't forget to prepare the buffer
			//that receives the file name
			char[] buffer = new char[260]; // Maximum path length
			// The dialog reads the initial name from this 260-character buffer and writes the
			// chosen path back into it. A FileName longer than 260 characters makes CopyTo throw
			// before the dialog opens.
			filename.CopyTo(0, buffer, 0, filename.Length);
			ofn.lpstrFile = new string(buffer);
			ofn.nMaxFile = 260;
			ofn.lpstrFileTitle = null;
			ofn.nMaxFileTitle = 0;
			ofn.lpstrDefExt = defaultext;
			// A null parent, as when Form.ActiveForm finds no active form, leaves the dialog
			// ownerless, and HookProc then centers it on the screen instead of on a form.
			ofn.hwndOwner = parent != null ? parent.Handle : IntPtr.Zero;
			// The hook flag makes the dialog call HookProc. The Explorer style makes HookProc's
			// window a child of the visible dialog, which GetParent in WM_INITDIALOG relies on.
			ofn.Flags = OFN_ENABLEHOOK | OFN_EXPLORER | OFN_HIDEREADONLY | OFN_NOTESTFILECREATE;
			if(mustexist) ofn.Flags |= OFN_PATHMUSTEXIST;
			if(overwriteprompt) ofn.Flags |= OFN_OVERWRITEPROMPT;
			if(resizable) ofn.Flags |= OFN_ENABLESIZING;
			ofn.lpfnHook = new DialogProcDelegate(HookProc);
			ofn.lpstrTitle = title;
			ofn.lpstrInitialDir = initdir;
            // HookProc reads this during WM_INITDIALOG, inside the call below, to center the
            // dialog.
            this.parentform = parent;

			bool result;
			if(openfile)
				result = GetOpenFileName(ref ofn);
			else
				result = GetSaveFileName(ref ofn);

			// A false result with extended error 0 means the user cancelled or closed the dialog;
			// any other code is treated as a failure and thrown with its number.
			if(result==false)
			{
				//did we get an error?
				int error = CommDlgExtendedError();
				if(error != 0)
					throw new ApplicationException("Couldn't show file open dialog - " + error.ToString());
				return DialogResult.Cancel;
			}

			// FileName is overwritten only on OK, so after a cancel it keeps the value set before
			// the call.
			filename = ofn.lpstrFile;

			return DialogResult.OK;
		}

		#region Properties
		/// <summary>
		/// Define your own custom controls here to be placed inside
		/// the dialog subcontrol passed to the dialog (optional, query
		/// this on the dialog box object in the dialog event!)
		/// </summary>
		public Control SubControl
		{
			get { return subcontrol; }
			set { subcontrol = value; }
		}

		/// <summary>
		/// Returns the window handle of the dialog box.
		/// </summary>
		public IntPtr DialogHandle
		{
			// This is zero until the dialog's WM_INITDIALOG has run. After that it holds the outer
			// dialog window's handle, and it is not cleared when the dialog closes.
			get { return this.parent; }
		}

		string defaultext = string.Empty;
		string filter = string.Empty;
		string filename = string.Empty;
		string initdir = string.Empty;
		string title = string.Empty;
		/// <summary>
		/// All three options start enabled; ShowDialog adds the matching flag for each one that is
		/// true.
		/// </summary>
		bool mustexist = true;
		bool overwriteprompt = true;
		bool resizable = true;

		/// <summary>
		/// Filter for the file types to show.
		/// Two strings must be entered for each category to filter,
		/// where the first defines the string to be shown and the
		/// second specifies the filtered extensions that are to be shown.
		/// Example:
		/// txtFiles.Filter = "Text Files (*.txt)|*.txt|All Files (*.*)|*.*";
		/// </summary>
		public string Filter
		{
			get { return filter; }
			set { filter = value; }
		}

		/// <summary>
		/// Defines the default file extension to be appended
		/// on save file dialogs.
		/// </summary>
		public string DefaultExt
		{
			get { return defaultext; }
			set { defaultext = value; }
		}

		/// <summary>
		/// When working with a open file dialog, pass the<br> 
		/// initial directory and file name here if you want. <br> 
		/// If you finally submit pressing "OK" with <br> 
		/// the ShowDialog method, the chosen filename can be<br> 
		/// read from this variable.
		/// </summary>
		public string FileName
		{
			get { return filename; }
			set { filename = value; }
		}

		/// <summary>
		/// Initially selected directory.
		/// </summary>
		public string InitialDirectory
		{
			get { return initdir; }
			set { initdir = value; }
		}

		/// <summary>
		/// Title of the dialog box, displayed above all controls.
		/// If not specified, will use the default value ("Save As" or
		/// "Open").
		/// </summary>
		public string Title
		{
			get { return title; }
			set { title = value; }
		}

		/// <summary>
		/// Specifies if the path of the file must exist.
		/// </summary>
		public bool FileMustExist
		{
			get { return mustexist; }
			set { mustexist = value; }
		}

		/// <summary>
		/// Specifies if the dialog box shall check if a file already exists,
		/// and ask if overwriting is desired.
		/// </summary>
		public bool OverWritePrompt
		{
			get { return overwriteprompt; }
			set { overwriteprompt = value; }
		}

		/// <summary>
		/// Specifies if the dialog box can be resized by the user.
		/// </summary>
		public bool Resizable
		{
			get { return resizable; }
			set { resizable = value; }
		}
		#endregion

		///////////////////////////////////////////////////////////////////////////////
		// Internal stuff - ignore
		///////////////////////////////////////////////////////////////////////////////
		#region Internal Stuff

		#region DLL Prototypes

		[DllImport("Comdlg32",CharSet=CharSet.Auto, SetLastError=true)]
		static extern bool GetSaveFileName(ref OPENFILENAME lpofn);

		[DllImport("Comdlg32",CharSet=CharSet.Auto, SetLastError=true)]
		static extern bool GetOpenFileName(ref OPENFILENAME lpofn);

		[DllImport("Comdlg32")]
		static extern int CommDlgExtendedError();

		[DllImport("user32.dll", EntryPoint="SetWindowLong")]
		static extern int SetWindowLong32(IntPtr hWnd,int nIndex,int dwNewLong);

		[DllImport("user32.dll", EntryPoint="SetWindowLongPtr")]
		static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex,IntPtr dwNewLong);

		[DllImport("user32")]
		static extern IntPtr CallWindowProc(IntPtr lpPrevWndFunc,IntPtr hWnd,int Msg,IntPtr wParam,IntPtr lParam);

		[DllImport("user32")]
		static extern bool GetWindowRect(IntPtr hWnd, ref RECT lpRect);

		[DllImport("user32")]
		static extern bool GetClientRect(IntPtr hWnd, ref RECT lpRect);

		[DllImport("user32")]
		static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

		[DllImport("user32")]
		static extern IntPtr GetParent(IntPtr hWnd);

		[DllImport("user32")]
		static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

		[DllImport("User32.dll")]
		static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// SetWindowLongPtr is exported only by 64-bit user32, so a 32-bit process calls
		/// SetWindowLong instead and the pointer is narrowed to 32 bits.
		/// </summary>
		static IntPtr SetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
		{
			if(IntPtr.Size==8)
				return SetWindowLongPtr64(hWnd, nIndex, dwNewLong);
			else
				return new IntPtr(SetWindowLong32(hWnd, nIndex, dwNewLong.ToInt32()));
		}


		#endregion

		#region Dialog box messages

		/// <summary>
		/// Win32 common dialog flag and window message values; the OFN_ ones are combined with |
		/// into OPENFILENAME.Flags.
		/// </summary>
		const int OFN_ENABLEHOOK = 32;
		const int OFN_EXPLORER = 524288;
		const int OFN_FILEMUSTEXIST = 4096;
		const int OFN_HIDEREADONLY = 4;
		const int OFN_CREATEPROMPT = 8192;
		const int OFN_NOTESTFILECREATE = 65536;
		const int OFN_OVERWRITEPROMPT = 2;
		const int OFN_PATHMUSTEXIST = 2048;
		const int OFN_ENABLESIZING = 8388608;
		const int WM_INITDIALOG = 272;
		const int WM_DESTROY = 2;
		const int WM_NOTIFY = 78;
		const int WM_SIZE = 5;
		/// <summary>
		/// Offset of the dialog procedure slot in the window's extra bytes; it follows the
		/// pointer-sized message result slot, so it is 4 in a 32-bit process and 8 in a 64-bit one.
		/// </summary>
		static readonly int DWL_DLGPROC = IntPtr.Size;
		const int CDN_FILEOK = -606;
		const int CDN_HELP = -605;
		const int CDN_TYPECHANGE = -607;
		const uint CB_GETCURSEL = 0x00000147;

		/// <summary>
		/// Mirrors the native OPENFILENAME field by field and in order, because the dialog reads it
		/// by offset. CharSet.Auto with LPTStr strings matches the Auto imports above.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		struct OPENFILENAME
		{
			public int lStructSize; 
			public IntPtr hwndOwner; 
			public IntPtr hInstance; 
			[MarshalAs(UnmanagedType.LPTStr)] public string lpstrFilter; 
			[MarshalAs(UnmanagedType.LPTStr)] public string lpstrCustomFilter; 
			public int nMaxCustFilter; 
			public int nFilterIndex; 
			[MarshalAs(UnmanagedType.LPTStr)] public string lpstrFile; 
			public int nMaxFile; 
			[MarshalAs(UnmanagedType.LPTStr)] public string lpstrFileTitle; 
			public int nMaxFileTitle; 
			[MarshalAs(UnmanagedType.LPTStr)] public string lpstrInitialDir; 
			[MarshalAs(UnmanagedType.LPTStr)] public string lpstrTitle; 
			public int Flags; 
			public short nFileOffset; 
			public short nFileExtension; 
			[MarshalAs(UnmanagedType.LPTStr)] public string lpstrDefExt; 
			public int lCustData; 
			public DialogProcDelegate lpfnHook; 
			[MarshalAs(UnmanagedType.LPTStr)] public string lpTemplateName; 
			public int pvReserved; 
			public int dwReserved;
			public int FlagsEx;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct NMHDR
		{
			public IntPtr HwndFrom;
			public UIntPtr IdFrom;
			public int Code;
		}

		/// <summary>
		/// Extended header the file dialog sends with its notifications; lpOFN points to the
		/// dialog's OPENFILENAME, which CDN_TYPECHANGE reads.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct OFNOTIFY
		{
			public NMHDR hdr;
			public IntPtr lpOFN;
			public IntPtr pszFile;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}
		
		/// <summary>
		/// Signature shared by the hook passed in lpfnHook and by the subclass procedure: a window
		/// handle, the message and its two parameters, returning an int.
		/// </summary>
		delegate int DialogProcDelegate(IntPtr hdlg,int msg,IntPtr wParam,IntPtr lParam);

		/// <summary>
		/// This method will intercept the messages posted for the dialog box.
		/// </summary>
		int DlgProc(IntPtr hdlg,int msg,IntPtr wParam,IntPtr lParam)
		{
			//let the original MS-Proc handle the messages
			switch(msg)
			{
				// WM_SIZE arrives here because WM_INITDIALOG installed this procedure on the outer
				// dialog window, so hdlg and parent are the same window. The subcontrol is
				// stretched to the new client width.
				case WM_SIZE:
				{
					//Resize sub control to full width
					if(subcontrol!=null)
					{
						RECT rc = new RECT();
						GetClientRect(parent, ref rc);
						subcontrol.Left = 0;
						subcontrol.Width = rc.right-rc.left;
					}
					break;
				}
			}

			// Every message, WM_SIZE included, still goes to the saved previous procedure. Without
			// this the dialog would stop laying out and handling its own controls.
			return (int)(CallWindowProc(TopProcAddress, hdlg, msg, wParam, lParam));

		}

		/// <summary>
		/// This method will intercept the messages posted for the
		/// dialog's parent. It is required to process the notifications
		/// for filter changes.
		/// </summary>
		int HookProc(IntPtr hdlg,int msg,IntPtr wParam,IntPtr lParam)
		{
			switch(msg)
			{			
				//------------------------------------------------
				// WM_DESTROY : Clean up                   
				//------------------------------------------------
				case WM_DESTROY:
				{
					// Puts the saved procedure back on the outer window so the subclass does not
					// outlive the dialog. This is skipped if WM_INITDIALOG never subclassed the
					// window.
					if (TopProcAddress != IntPtr.Zero)               
					{
						// subclass the dialog's parent proc back to original value
						SetWindowLongPtr(parent, DWL_DLGPROC, TopProcAddress);
					}
					break;
				}
				
				//------------------------------------------------
				// WM_NOTIFY : Intercept Win32 notification messages
				//------------------------------------------------
				case WM_NOTIFY:
				{					
					OFNOTIFY ofnotify = (OFNOTIFY)Marshal.PtrToStructure(lParam, typeof(OFNOTIFY));
					
					switch (ofnotify.hdr.Code)
					{
						case CDN_FILEOK:
						{
							//notify the parent dialog box
							if(FileOk!=null)
							{
								CancelEventArgs e = new CancelEventArgs(false);
								FileOk(this,e);

								if(e.Cancel==true)
								{
									// Bypass the normal processing for this notification and 
									// notify the system to block the dialog from closing					
									SetWindowLongPtr(hdlg, 0, new IntPtr(1));
									// Index 0 of the dialog's window data is the message result
									// slot. Writing 1 there and returning 1 makes the dialog
									// refuse the OK and stay open, which is how a FileOk handler
									// that sets Cancel keeps the dialog on screen.
									return 1;
								}
							}
							break;
						}
						case CDN_TYPECHANGE:
						{
							//notify the calling project that the filter has changed
							if(OnFilterIndexChanged!=null)
							{							
								// The dialog's current OPENFILENAME is read through lpOFN to get
								// nFilterIndex, which counts from 1. With "Text|*.txt|All|*.*",
								// choosing All gives 2.
								OPENFILENAME ofn = (OPENFILENAME)Marshal.PtrToStructure(ofnotify.lpOFN, typeof(OPENFILENAME));
								OnFilterIndexChanged(ofn.nFilterIndex);
							}
							break;
						}
						case CDN_HELP:
						{
							if(HelpRequest!=null) 
								HelpRequest(this, new EventArgs());
							break;
						}
					}
					break;
				}
				
				//------------------------------------------------
				// WM_INITDIALOG : Intercept dialog's initialization event
				//------------------------------------------------
				case WM_INITDIALOG:
				{
					RECT windowrc = new RECT();
					RECT clientrc = new RECT();
					// hdlg is the inner child dialog created by the Explorer style; its parent is
					// the outer window that holds the standard controls, and that is the window
					// resized and moved here.
					this.parent = GetParent(hdlg);

					//Get size of window and client rectangles
					GetWindowRect(this.parent, ref windowrc);
					GetClientRect(this.parent, ref clientrc);

					//Resize the dialog and position subcontrol
					if(subcontrol!=null)
					{
						// The subcontrol is placed just below the current client area, and the
						// window rectangle grows by the subcontrol's height, so after MoveWindow
						// it fills the added strip. SetParent makes it a child of the dialog.
						subcontrol.Top = clientrc.bottom - clientrc.top;
						windowrc.bottom += subcontrol.Height;
						SetParent(subcontrol.Handle, this.parent);
						subcontrol.Show();
					}

					//Move to the center of the current screen
					Rectangle parentrc = this.parentform != null ? this.parentform.Bounds : Screen.FromHandle(this.parent).WorkingArea;
					// With a parent form spanning Left 100 to Right 900 and a dialog 600 pixels
					// wide, left is (900 + 100 - 600) / 2 = 200, which leaves 200 pixels on each
					// side. top uses the grown height in the same way.
					int left = (parentrc.Right + parentrc.Left - (windowrc.right-windowrc.left))/2;
					int top = (parentrc.Bottom + parentrc.Top - (windowrc.bottom - windowrc.top))/2;
					MoveWindow(this.parent, left, top, windowrc.right - windowrc.left, windowrc.bottom - windowrc.top, true);
					
					//Adjust sub control width
					if(subcontrol!=null)
					{
						GetClientRect(this.parent, ref clientrc);
						subcontrol.Left = 0;
						subcontrol.Width = clientrc.right-clientrc.left;
					}

					//Subclass the dialog's parent so that we can intercept resize events
					//to resize the subcontrol.
					//This is impossible to do with the public ResizeEventHandler :-((
					dlgproc = new DialogProcDelegate(DlgProc);
					// Replaces the outer window's dialog procedure with DlgProc. The previous
					// procedure that comes back is kept so DlgProc can forward to it and
					// WM_DESTROY can restore it.
					TopProcAddress = SetWindowLongPtr(this.parent, DWL_DLGPROC, Marshal.GetFunctionPointerForDelegate(dlgproc));
					
					break;
				}			
			}
	
			// Ignore what would be the default processing for the message
			return 0;
		}

		#endregion

		#region FilterIndexChanged Event

		/// <summary>
		/// Event handler for events fired when the user modifies the currently selected
		/// filter in the file dialog box 
		/// </summary>
		/// <param name="index">The index of the new filter</param>
		public delegate void FilterIndexChangedHandler(int index);

		/// <summary>
		/// This event will be called when the user modifies the current
		/// filter in the file or directory dialog box.
		/// </summary>
		public event FilterIndexChangedHandler OnFilterIndexChanged;

		#endregion

		#region FileOk Event

		/// <summary>
		/// This event is fired when the user closes a standard file dialog box
		/// using the OK button.
		/// You are given the opportunity to cancel closing the dialog box (and continue editing)
		/// through setting e.Cancel to true.
		/// </summary>
		public event CancelEventHandler FileOk;

		#endregion

		#region HelpRequest Event

		/// <summary>
		/// Event triggered when the user pressed the help button
		/// in the dialog box.
		/// </summary>
		public event EventHandler HelpRequest;

		#endregion

		bool openfile;
		/// <summary>
		/// Optional control placed at the bottom of the dialog; when it is null the dialog keeps
		/// its standard size.
		/// </summary>
		Control subcontrol;
		/// <summary>
		/// Keeps the DlgProc delegate reachable for as long as native code holds the function
		/// pointer made from it; if the delegate were collected, the next message would call freed
		/// code.
		/// </summary>
		DialogProcDelegate dlgproc;
        /// <summary>
        /// Set by ShowDialog and used only for centering; null means the dialog centers on the
        /// screen.
        /// </summary>
        private Form parentform;

		#endregion //internal stuff
	}
}
