/*
 * Declares the managed side of the MSHTML and SHDocVw COM types the program calls. It also
 * declares the shared enums, structs, delegates and small interfaces used by the form editor,
 * database forms, list search, scripting, import and menu code. Each MSHTML interface pairs a Guid
 * with ComImport and TypeIdentifier, so the runtime binds it to the COM interface with that GUID
 * and treats it as equivalent to a same-GUID type embedded elsewhere. Every string member is
 * marshaled as a BSTR. The other types hold no logic; they only fix the names, numeric values and
 * field layouts that other code shares.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Collections;
namespace mshtml
{

  // Applied to: Interface 
  [Guid("3050F1DA-98B5-11CF-BB82-00AA00BDCE0B")]
  [ComImport]
  [TypeIdentifier]
  [DefaultMember("href")]
  public interface IHTMLAnchorElement
  {
    /// <summary>
    /// DefaultMember names href, so late-bound reflection calls with an empty member name reach
    /// this property, and DispId 0 is the COM default-value id.
    /// </summary>
    [DispId(0)]
    string href { [DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
  }

  // Applied to: Interface 
  [Guid("3050F4B3-98B5-11CF-BB82-00AA00BDCE0B")]
  [ComImport]
  [TypeIdentifier]
  public interface IHTMLDataTransfer
  {
    [DispId(1004)]
    string dropEffect { [DispId(1004)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1004)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
  }

  // Applied to: Interface 
  [Guid("332C4425-26CB-11D0-B483-00C04FD90119")]
  [ComImport]
  [TypeIdentifier]
  public interface IHTMLDocument2 : IHTMLDocument
  {
    [DispId(1004)]
    IHTMLElement body { [DispId(1004)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    [DispId(1011)]
    IHTMLElementCollection images { [DispId(1011)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    [DispId(1014)]
    string designMode { [DispId(1014)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1014)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    [DispId(1017)]
    IHTMLSelectionObject selection { [DispId(1017)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    /// <summary>
    /// A params object[] is marshaled as a SAFEARRAY of VARIANTs, so one call can pass any number
    /// of strings or objects.
    /// </summary>
    [DispId(1054)]
    void write([In] params object[] psarray);
    [DispId(1057)]void close();
    [DispId(1060)]
    bool queryCommandEnabled([In, MarshalAs(UnmanagedType.BStr)] string cmdID);
  }

  // Applied to: Interface 
  [Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B")]
  [ComImport]
  [TypeIdentifier]
  public interface IHTMLElement
  {
    [DispId(-2147417111)]
    string className { [DispId(-2147417111)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(-2147417111)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    [DispId(-2147418038)]
    IHTMLStyle style { [DispId(-2147418038)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    /// <summary>
    /// The document comes back as a plain IDispatch object, so callers cast it to a document
    /// interface, which queries the COM object for that GUID.
    /// </summary>
    [DispId(-2147417094)]
    object document { [DispId(-2147417094)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    [DispId(-2147417086)]
    string innerHTML { [DispId(-2147417086)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(-2147417086)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    [DispId(-2147417085)]
    string innerText { [DispId(-2147417085)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(-2147417085)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
  }

  // Applied to: Interface 
  [Guid("3050F21F-98B5-11CF-BB82-00AA00BDCE0B")]
  [ComImport]
  [TypeIdentifier]
  [DefaultMember("item")]
  public interface IHTMLElementCollection : IEnumerable
  {
    /// <summary>
    /// DispId -4 is the COM enumerator id; the custom marshaler wraps the returned IEnumVARIANT as
    /// an IEnumerator so foreach can walk the collection, and new hides IEnumerable.GetEnumerator
    /// so this COM-bound version is the one called.
    /// </summary>
    [DispId(-4)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    new IEnumerator GetEnumerator();
  }

  // Applied to: Interface 
  [Guid("3050F32D-98B5-11CF-BB82-00AA00BDCE0B")]
  [ComImport]
  [TypeIdentifier]
  public interface IHTMLEventObj
  {
    /// <summary>
    /// UnmanagedType.Struct passes the object as a VARIANT in both directions, so a bool or other
    /// simple value assigned here crosses as a VARIANT.
    /// </summary>
    [DispId(1007)]
    object returnValue { [DispId(1007)] [return: MarshalAs(UnmanagedType.Struct)] get; [DispId(1007)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }
    [DispId(1013)]
    string type { [DispId(1013)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    [DispId(1020)]
    Int32 clientX { [DispId(1020)]get; }
    [DispId(1021)]
    Int32 clientY { [DispId(1021)]get; }

  }

  // Applied to: Interface 
  [Guid("3050F48B-98B5-11CF-BB82-00AA00BDCE0B")]
  [ComImport]
  [TypeIdentifier]
  public interface IHTMLEventObj2
  {
    /// <summary>
    /// dataTransfer is on a separate interface, so reaching it from an IHTMLEventObj takes a cast,
    /// which queries the same COM object for this GUID.
    /// </summary>
    [DispId(1037)]
    IHTMLDataTransfer dataTransfer { [DispId(1037)] [return: MarshalAs(UnmanagedType.Interface)] get; }
  }

  // Applied to: Interface 
  [Guid("3050F240-98B5-11CF-BB82-00AA00BDCE0B")]
  [ComImport]
  [TypeIdentifier]
  public interface IHTMLImgElement
  {
    [DispId(1003)]
    string src { [DispId(1003)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1003)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
  }

  // Applied to: Interface 
  [Guid("3050F25A-98B5-11CF-BB82-00AA00BDCE0B")]
  [ComImport]
  [TypeIdentifier]
  public interface IHTMLSelectionObject
  {
    [DispId(1001)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    object createRange();
  }

  // Applied to: Interface 
  [Guid("3050F25E-98B5-11CF-BB82-00AA00BDCE0B")]
  [ComImport]
  [TypeIdentifier]
  public interface IHTMLStyle
  {
    [DispId(-2147413041)]
    string display { [DispId(-2147413041)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(-2147413041)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
  }

  // Applied to: Interface 
  [Guid("3050F220-98B5-11CF-BB82-00AA00BDCE0B")]
  [ComImport]
  [TypeIdentifier]
  public interface IHTMLTxtRange
  {
    [DispId(1003)]
    string htmlText { [DispId(1003)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    [DispId(1004)]
    string text { [DispId(1004)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1004)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    [DispId(1012)]
        void scrollIntoView([In] bool fStart = true);
    /// <summary>
    /// When Count is omitted it defaults to 1, so moveStart(unit) moves by a single unit; moveEnd
    /// below follows the same rule.
    /// </summary>
    [DispId(1016)]
    Int32 moveStart([In, MarshalAs(UnmanagedType.BStr)] string Unit, [In] Int32 Count = 1);
    [DispId(1017)]
        Int32 moveEnd([In, MarshalAs(UnmanagedType.BStr)] string Unit, [In] Int32 Count = 1);
    [DispId(1024)]
    void select();
    [DispId(1026)]
    void pasteHTML([In, MarshalAs(UnmanagedType.BStr)] string html);
    /// <summary>
    /// C# fills omitted optional arguments in at each call site, so editing the Count or Flags
    /// defaults here only changes callers compiled afterwards.
    /// </summary>
    [DispId(1019)]
    bool findText([In, MarshalAs(UnmanagedType.BStr)] string String, [In] Int32 Count = 1073741823, [In] Int32 Flags = 0);
    [DispId(1020)]
    void moveToPoint([In] Int32 x, [In] int y);
  }

  // Applied to: Interface 
  [Guid("332C4427-26CB-11D0-B483-00C04FD90119")]
  [ComImport]
  [TypeIdentifier]
  [DefaultMember("item")]
  public interface IHTMLWindow2 : IHTMLFramesCollection2
  {
    /// <summary>
    /// The @ prefix lets the C# keyword event serve as the property name while it still binds to
    /// DispId 1152.
    /// </summary>
    [DispId(1152)]
    IHTMLEventObj @event { [DispId(1152)] [return: MarshalAs(UnmanagedType.Interface)] get; }
  }
}





namespace SHDocVw
{
  /// <summary>
  /// The scope GUID and name make this enum equivalent to the same-named enum in other assemblies;
  /// its members take 0 to 3 in this order, so reordering them changes the values sent.
  /// </summary>
  [TypeIdentifier("eab22ac0-30c1-11cf-a7eb-0000c05bae0b", "SHDocVw.OLECMDEXECOPT")]
  public enum OLECMDEXECOPT
  {
    OLECMDEXECOPT_DODEFAULT,
    OLECMDEXECOPT_PROMPTUSER,
    OLECMDEXECOPT_DONTPROMPTUSER,
    OLECMDEXECOPT_SHOWHELP
  }
}

namespace EvreMex.FormEditor
{
  /// <summary>
  /// Copying this struct copies the parts reference, not the object, so every copy edits the same
  /// instance; a default value has type None, parts null and index 0.
  /// </summary>
  public struct PartsStatus
  {
    public PartsStateType type;
    public global::EvreMex.PartsState.PartsBase parts;  //編集してるクラスのインスタンスのポインタ
    public int index;
  }
  public enum PartsStateType
  {
    None,
    Parts,
    PartsSize,
    TabGrid,
    TabPage
  }
  [Flags]
  public enum SizeArrange
  {
    Width = 1 << 0,
    Height = 1 << 1,
    /// <summary>
    /// Both is 3, so Both.HasFlag(Width) and Both.HasFlag(Height) are each true.
    /// </summary>
    Both = Width | Height
  }
  public enum ArrangeAlignment
  {
    Top,
    Right,
    Bottom,
    Left,
    HCenter,
    VCenter
  }
  public enum ImageRepeat
  {
    NoRepeat,
    Repeat,
    RepeatX,
    RepeatY
  }
  [Flags]
  public enum NaviPosition
  {
    None = 0,
    Top = 0x1,
    Left = 0x2,
    Right = 0x4,
    Bottom = 0x8,
    /// <summary>
    /// All is its own bit, 16, rather than the union of the four sides, which would be 15, so code
    /// must test for All directly; for example, Top | Left is 3 and does not include All.
    /// </summary>
    All = 0x10
  }
  public enum HistoryState
  {
    Modify,
    Delete,
    Append
  }
  public enum PaperUnit
  {
    cm,
    inch
  }
}

namespace EvreMex.DBForm
{
  public delegate bool CardEventHandler(int id);
  public delegate void UpdateTableHandler(Plugin.UpdateType type, Database.FirebirdTable uptable, int index);
  public enum PartsType
  {
    /// <summary>
    /// Members from Form to Calculation take implicit values 0 to 15, so inserting one between them
    /// renumbers every later implicit member; the explicit 99, 100 and 254 stay fixed.
    /// </summary>
    Form,
    Label,
    SimpleText,
    MaskedText,
    CodeEditor,
    HTMLEditor,
    ComboBox,
    Button,
    CheckBox,
    RadioList,
    FileViewer,
    WebBrowser,
    Calendar,
    Tab,
    InternalList,
    Calculation,
    Plugin = 99,
    Pointer = 100,
    Script = 254,
  }
  public enum SimpleTextType
  {
    String,
    Integer,
    Currency,
    Double
  }
  /// <summary>
  /// Copies of this struct share one parts list, and a default value holds a null list that must be
  /// created before use.
  /// </summary>
  public struct TabPageData
  {
    public string name;
    public List<DBForm.DBPartsOnForm> parts;
  }
  public enum ChangeFormResult
  {
    Yes,
    No,
    All,
    Cancel
  }

  /// <summary>
  /// Stored in a byte, with values 0 to 2 in declaration order.
  /// </summary>
  public enum AddEventState : byte
  {
    None,
    Need,
    Added
  }
}
namespace EvreMex.PartsState
{
  /// <summary>
  /// As with the DBForm version, copies share the children list and a default value has it null.
  /// </summary>
  public struct TabPageData
  {
    public string name;
    public List<PartsBase> children;
  }
}

namespace EvreMex.DBForm.HTMLEditorDialog
{
  /// <summary>
  /// A default FindState has null strings and every flag false.
  /// </summary>
  public struct FindState
  {
    public string findtext;
    public string reptext;
    public bool b_down;
    public bool b_word;
    public bool b_case;
  }
}

namespace EvreMex.DBForm.List
{
  public enum SearchType
  {
    New,
    Narrow,
    Append,
    Exclude
  }
  public enum ReplaceType
  {
    Keyword,
    Regex,
    Ambiguous
  }
  public enum WordScene
  {
    Entirety,
    Contain,
    Head,
    Tail
  }

  public interface ISQLSearch
  {
    /// <summary>
    /// Writes into the StringBuilder the caller owns and returns nothing, so several
    /// implementations can append in turn to one SQL command.
    /// </summary>
    void AppendSQLValue(StringBuilder sqlcmd);
    string FieldName { get; set; }
    string TableName { get; set; }
    string TypeName { get; }
    string[] ExportValues { get; }
  }
}

namespace EvreMex.Script
{
  public interface ICreateClass
  {
    IntPtr ClassPtr { get; }
  }

  /// <summary>
  /// Cdecl makes the delegate callable from native code as a function pointer; the managed delegate
  /// must stay referenced for as long as native code may call it, or the garbage collector can
  /// reclaim it.
  /// </summary>
  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  public delegate Int32 JSFunctionExecHandler(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr argv, ref IntPtr rval);
  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  public delegate Int32 JSPropertyExecHandler(IntPtr cx, IntPtr obj, IntPtr argv, ref IntPtr rval);
}

namespace EvreMex
{
  public enum CreateType
  {
    FormDesigner,
    CardFile,
    LocalDB,
    NetworkDB,
    Template,
    Script,
    Syntax
  }
  public enum AlterType
  {
    NONE,
    DROP,
    CHANGE,
    MODIFY,
    ADD
  }
  /// <summary>
  /// A default value has type NONE and both references null.
  /// </summary>
  public struct AlterTableData
  {
    public AlterType type;
    public string before_name;
    public DBForm.DBPartsOnForm after_parts;
  }
}

namespace EvreMex.ImportExport
{
  public interface IImportData
  {
    void Open(string path);
    void Close();

    string[] FiledNames { get; }

    Dictionary<string ,string> ReadFields();
  }
}

namespace EvreMex.Menu
{
  /// <summary>
  /// Values run 0 to 6 in declaration order.
  /// </summary>
  public enum VVButtonType
  {
    Independent,
    ConnectRight,
    ConnectLeft,
    ConnectSide,
    ConnectBottom,
    ConnectTop,
    ConnectUpDown
  }
}
