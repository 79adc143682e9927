/*
 * Exposes string conversions to scripts as a class named "StrConv": each handler converts the
 * script arguments, runs one conversion and hands the result back through rval. Five handlers pass
 * the first argument to the Visual Basic StrConv function with a single conversion flag. trim
 * strips a given set of characters from both ends. yomigana asks the input method editor of the
 * form's focused control for a reverse conversion of the text and returns the first candidate in
 * wide form.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using EvreMex.Script;

namespace EvreMex.DBForm {
  public class JSStringConverter {
    public static readonly string ClassName = "StrConv";
    public const  int GCL_REVERSECONVERSION = 2;
    [DllImport( "Imm32", SetLastError = true )]
    public static extern IntPtr ImmGetContext( IntPtr hWnd );
    [DllImport( "user32" )]
    static extern IntPtr GetKeyboardLayout( uint idThread );
    [DllImport( "Imm32", SetLastError = true )]
    public static extern int ImmGetConversionList(
      IntPtr hKL,
      IntPtr hIMC,
      string lpSrc,
      byte[] lpDst,
      int dwBufLen,
      int uFlag
      );

    [DllImport( "Imm32" )]
    public static extern bool ImmReleaseContext( IntPtr hWnd, IntPtr hIMC );

    /// <summary>
    /// Header of the buffer that ImmGetConversionList fills. Only the first offset entry is
    /// marshaled, and offsets count bytes from the start of the buffer.
    /// </summary>
    struct CANDIDATELIST {
      public uint dwSize;
      public uint dwStyle;
      public uint dwCount;
      public uint dwSelection;
      public uint dwPageStart;
      public uint dwPageSize;
      [MarshalAs( UnmanagedType.ByValArray, SizeConst = 1 )]
      public uint[] dwOffset;
    }

    /// <summary>
    /// Must run on an engine before scripts can call StrConv.hiragana and the other six functions.
    /// </summary>
    public static void DefineClass( ScriptEngine se ) {
      se.DefineClass( ClassName, null, null, null,
        new JSFunctionSpec[] {
          new JSFunctionSpec("hiragana", new JSFunctionExecHandler(Hiragana)), 
          new JSFunctionSpec("katakana", new JSFunctionExecHandler(Katakana)), 
          new JSFunctionSpec("wide", new JSFunctionExecHandler(Wide)), 
          new JSFunctionSpec("narrow", new JSFunctionExecHandler(Narrow)), 
          new JSFunctionSpec("proper", new JSFunctionExecHandler(Proper)), 
          new JSFunctionSpec("trim", new JSFunctionExecHandler(Trim)), 
          new JSFunctionSpec("yomigana", new JSFunctionExecHandler(Yomigana)) }, null );
    }
    /// <summary>
    /// The first argument must be a string, because the cast throws for other types. The trailing 0
    /// passes locale ID zero to StrConv, which selects the default locale; the other StrConv
    /// wrappers follow the same pattern.
    /// </summary>
    public static int Hiragana( IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval ) {
      ScriptEngine se = ScriptEngine.FindEngineClass( cx );
      object[] args   = se.ConvertArgs( argc, argv );
      string   text   = ( string )args[ 0 ];
      rval            = se.ConvertValue( Strings.StrConv( text, VbStrConv.Hiragana, 0 ) );
      return JS.TRUE;
    }
    public static int Katakana( IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval ) {
      ScriptEngine se = ScriptEngine.FindEngineClass( cx );
      object[] args   = se.ConvertArgs( argc, argv );
      string   text   = ( string )args[ 0 ];
      rval            = se.ConvertValue( Strings.StrConv( text, VbStrConv.Katakana, 0 ) );
      return JS.TRUE;
    }
    public static int Wide( IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval ) {
      ScriptEngine se = ScriptEngine.FindEngineClass( cx );
      object[] args   = se.ConvertArgs( argc, argv );
      string   text   = ( string )args[ 0 ];
      rval            = se.ConvertValue( Strings.StrConv( text, VbStrConv.Wide, 0 ) );
      return JS.TRUE;
    }
    public static int Narrow( IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval ) {
      ScriptEngine se = ScriptEngine.FindEngineClass( cx );
      object[] args = se.ConvertArgs( argc, argv );
      string text = ( string )args[ 0 ];
      rval = se.ConvertValue( Strings.StrConv( text, VbStrConv.Narrow, 0 ) );
      return JS.TRUE;
    }
    public static int Proper( IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval ) {
      ScriptEngine se = ScriptEngine.FindEngineClass( cx );
      object[] args = se.ConvertArgs( argc, argv );
      string text = ( string )args[ 0 ];
      rval = se.ConvertValue( Strings.StrConv( text, VbStrConv.ProperCase, 0 ) );
      return JS.TRUE;
    }
    /// <summary>
    /// trim takes the text and then the characters to strip.
    /// </summary>
    public static int Trim( IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval ) {
      ScriptEngine se = ScriptEngine.FindEngineClass( cx );
      object[] args   = se.ConvertArgs( argc, argv );
      string   text   = ( string )args[ 0 ];
      string   s      = ( string )args[ 1 ];
      rval            = se.ConvertValue( text.Trim( s.ToCharArray() ) );
      return JS.TRUE;
    }
    
    /// <summary>
    /// The engine must be a VVScript whose Parent is a Form with an active control, because the
    /// input context comes from that control's window handle.
    /// </summary>
    public static int Yomigana( IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval ) {
      VVScript se = ( VVScript )ScriptEngine.FindEngineClass( cx );
      object[] args = se.ConvertArgs( argc, argv );
      string text = ( string )args[ 0 ];
      IntPtr parentHandle = ( ( Form )se.Parent ).ActiveControl.Handle;      
      // The context taken here is released at the end with the same window handle, on both the
      // candidate and no-candidate paths.
      IntPtr imcHandle = JSStringConverter.ImmGetContext( parentHandle );
      // Thread id 0 selects the keyboard layout of the calling thread.
      IntPtr hklInput = GetKeyboardLayout( 0 );
      // A null buffer with length 0 asks only for the byte size needed. A size of zero or less
      // means there is no candidate, and the text is returned unchanged.
      int size = JSStringConverter.ImmGetConversionList(
        hklInput, imcHandle, text, null, 0, GCL_REVERSECONVERSION );
      if( size > 0 ) {
        byte[] bytes = new byte[ size ];
        size = JSStringConverter.ImmGetConversionList(
          hklInput, imcHandle, text, bytes, size, GCL_REVERSECONVERSION );
        // The pin keeps the array's address fixed while PtrToStructure copies the header out of
        // it, so the handle can be freed at once.
        GCHandle h = GCHandle.Alloc( bytes, GCHandleType.Pinned );
        CANDIDATELIST list = ( CANDIDATELIST )Marshal.PtrToStructure( h.AddrOfPinnedObject(), typeof( CANDIDATELIST ) );
        h.Free();
        // Reads the first candidate, which starts at dwOffset[0] and runs up to its terminating
        // zero byte. For a first offset of 28 and a zero byte at 34, bytes 28 to 33 are decoded.
        uint start = list.dwOffset[ 0 ], end = start;
        while( bytes[ end ] != 0 )
          end++;
        // DllImport without a CharSet marshals strings as ANSI, so the candidate bytes are decoded
        // with the system default code page.
        text = Encoding.Default.GetString( bytes, ( int )start, ( int )( end - start ) );
        text = Strings.StrConv( text, VbStrConv.Wide, 0 );
      }
      JSStringConverter.ImmReleaseContext( parentHandle, imcHandle );
      rval = se.ConvertValue( text );
      return JS.TRUE;
    }
  }
}
