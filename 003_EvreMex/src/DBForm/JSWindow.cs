/*
 * Registers five script classes (Window, Dialog, Image, Database and Field) with a ScriptEngine
 * and implements their native callbacks. Scripts can use them to test modifier keys, show Windows
 * Forms dialogs, load and save images, run SQL and read one result row. Each DefineClass must run
 * on the engine before scripts use that class; Image and Field keep the pointer it returns and
 * report it through ClassPtr. Every callback takes the same path: find the engine from the context
 * with FindEngineClass, unpack arguments with ConvertArgs, write the result into rval through
 * ConvertValue or CreateClass, then return a JSBool. Database.execCommand hands its first row to a
 * Field, and the Image loaders query the database of the table that VVScript exposes as Table.
 */
using System;
using System.Drawing;
using EvreMex.Plugin;
using EvreMex.Script;
using EvreMex.Component;
using EvreMex.Database;
using System.Collections;
using System.Windows.Forms;

using JSContext = System.IntPtr;
using JSObject = System.IntPtr;
using JSPropertyOp = System.IntPtr;
using JSClass = System.IntPtr;
using JSEnumerateOp = System.IntPtr;
using JSResolveOp = System.IntPtr;
using JSConvertOp = System.IntPtr;
using JSFinalizeOp = System.IntPtr;
using JSNative = System.IntPtr;
using EvreMex.Tool;
using Keys = System.Windows.Forms.Keys;
using Control = System.Windows.Forms.Control;
using Bitmap = System.Drawing.Bitmap;

namespace EvreMex.DBForm
{
	/// <summary>
	/// Status code each native callback returns as int to report to the engine whether the call
	/// succeeded.
	/// </summary>
	enum JSBool
	{
		False = 0,
		/// <summary>
		/// Every callback in this file returns True except Database's constructor handler when it
		/// gets an unsupported argument count.
		/// </summary>
		True = 1,
	}

	//ウィンドウ情報
	public class JSWindow
	{
		public readonly static string ClassName = "Window";

        //クラス定義
        public static	void DefineClass(ScriptEngine	se)
		{
			// Passed in the fifth argument slot, so isPressModifierKey is called on Window itself,
			// as in Window.isPressModifierKey(Window.SHIFT), with no instance.
			JSFunctionSpec[]	fls = new JSFunctionSpec[] {
				new JSFunctionSpec("isPressModifierKey", IsPressModifierKey),
			};
			// Slots after the name are the constructor handler, instance functions, instance
			// properties, static functions and static properties; Window has no constructor, so it
			// acts only as a namespace.
			se.DefineClass(ClassName, null, null, null, fls, new JSPropertySpec[] {
				new JSPropertySpec("SHIFT", cShift, null),
				new JSPropertySpec("CTRL", cCtrl, null),
				new JSPropertySpec("ALT", cAlt, null),
			}) ;
		}

		/// <summary>
		/// Property getter for Window.SHIFT. Its value 1 is the same bit that IsPressModifierKey
		/// sets for Shift, and this holds for CTRL (2) and ALT (4) too.
		/// </summary>
		public static int cShift(JSContext cx, JSObject obj, JSObject argv, ref JSObject rval) {
			rval = ScriptEngine.ConvertValue(cx, 1);
			return (int)JSBool.True;
		}

		public static int cCtrl(JSContext cx, JSObject obj, JSObject argv, ref JSObject rval) {
			rval = ScriptEngine.ConvertValue(cx, 2);
			return (int)JSBool.True;
		}

		public static int cAlt(JSContext cx, JSObject obj, JSObject argv, ref JSObject rval) {
			rval = ScriptEngine.ConvertValue(cx, 4);
			return (int)JSBool.True;
		}

		/// <summary>
		/// Returns true only when the held modifiers match the argument exactly, not when they
		/// merely include it. With Shift and Alt held, b is 0x01|0x04 = 5, so passing SHIFT (1)
		/// gives false and passing SHIFT|ALT (5) gives true.
		/// </summary>
		public static int IsPressModifierKey(JSContext cx, JSObject obj, uint argc, JSObject argv, ref JSObject rval) {
			VVScript	se = (VVScript)ScriptEngine.FindEngineClass(cx);
			// The first argument is unboxed straight to int, so a call with no arguments or a
			// non-integer argument throws here rather than returning false.
			int	val = (int)se.ConvertArgs(argc, argv)[0];
			int	b = 0;
			// Control.ModifierKeys reads the keyboard state at call time, not a state saved with
			// any earlier event.
			Keys	k = Control.ModifierKeys;
			if((k & Keys.Shift) != 0) {
				b |= 0x01;
			}
			if((k & Keys.Control) != 0) {
				b |= 0x02;
			}
			if((k & Keys.Alt) != 0) {
				b |= 0x04;
			}
			// Passing 0 yields true only while no modifier key is held.
			rval = se.ConvertValue(b == val);
			return	(int)JSBool.True;
		}

    }

    //ダイアログ定義
    public class JSDialog
    {
        public readonly static string ClassName = "Dialog";

        //クラス定義
        public static void DefineClass(ScriptEngine se)
        {
            JSFunctionSpec[] fls = new JSFunctionSpec[]
            {
				new JSFunctionSpec("message",	MessageDlg),
				new JSFunctionSpec("input",	InputDlg),
                new JSFunctionSpec("select", SelectDlg),
				new JSFunctionSpec("color",	ColorDlg),
				new JSFunctionSpec("open",	OpenDlg),
				new JSFunctionSpec("save",	SaveDlg),
            };
            // Constants are static properties, so scripts pass values such as Dialog.WARNING and
            // Dialog.YESNO to Dialog.message and compare its result with Dialog.RESYES and the
            // other RES constants.
            se.DefineClass(ClassName, null, null, null, fls, new JSPropertySpec[] {
                new JSPropertySpec("MESSAGE", cMessage, null),
                new JSPropertySpec("INFORMATION", cInformation, null),
                new JSPropertySpec("QUESTION",	cQuestion, null),
                new JSPropertySpec("WARNING", cWarning, null),
                new JSPropertySpec("ERROR",	cError, null),
				new JSPropertySpec("OK",	cOK, null),
				new JSPropertySpec("OKCANCEL",	cOKCancel, null),
				new JSPropertySpec("YESNO",	cYesNo, null),
				new JSPropertySpec("YESNOCANCEL",	cYesNoCancel, null),
				new JSPropertySpec("RETRYCANCEL",	cRetryCancel, null),
				new JSPropertySpec("ABORTRETRYIGNORE",	cAbortRetryIgnore, null),
				new JSPropertySpec("RESOK",	cResOK, null),
				new JSPropertySpec("RESCANCEL",	cResCancel, null),
				new JSPropertySpec("RESABORT",	cResAbort, null),
				new JSPropertySpec("RESRETRY",	cResRetry, null),
				new JSPropertySpec("RESIGNORE",	cResIgnore, null),
				new JSPropertySpec("RESYES",	cResYes, null),
                new JSPropertySpec("RESNO",     cResNo, null),
                });
        }

        /// <summary>
        /// Codes 0 to 4 for MESSAGE through ERROR are exactly the cases MessageDlg switches on; 0
        /// falls through that switch, leaving no icon and the Information title.
        /// </summary>
        public static int cMessage(JSContext cx, JSObject obj, JSObject argv, ref JSObject rval)
        {
            rval = ScriptEngine.ConvertValue(cx, 0);
            return (int)JSBool.True;
        }

        public static int cInformation(JSContext cx, JSObject obj, JSObject argv, ref JSObject rval)
        {
            rval = ScriptEngine.ConvertValue(cx, 1);
            return (int)JSBool.True;
        }

        public static int cQuestion(JSContext cx, JSObject obj, JSObject argv, ref JSObject rval)
        {
            rval = ScriptEngine.ConvertValue(cx, 2);
            return (int)JSBool.True;
        }

        public static int cWarning(JSContext cx, JSObject obj, JSObject argv, ref JSObject rval)
        {
            rval = ScriptEngine.ConvertValue(cx, 3);
            return (int)JSBool.True;
        }

        public static int cError(JSContext cx, JSObject obj, JSObject argv, ref JSObject rval)
        {
            rval = ScriptEngine.ConvertValue(cx, 4);
            return (int)JSBool.True;
        }

        public static int cOK(JSContext cx, JSObject obj, JSObject argv, ref JSObject rval)
        {
            // Button and result constants expose the Windows Forms enum values unchanged, so
            // MessageDlg can cast them back directly and return MessageBox.Show's result as is.
            rval = ScriptEngine.ConvertValue(cx, (int)MessageBoxButtons.OK);
            return (int)JSBool.True;
        }

        public static int cOKCancel(JSContext cx, JSObject obj, JSObject argv, ref JSObject rval)
        {
            rval = ScriptEngine.ConvertValue(cx, (int)MessageBoxButtons.OKCancel);
            return (int)JSBool.True;
        }

        public static int cYesNo(JSContext cx, JSObject obj, JSObject argv, ref JSObject rval)
        {
            rval = ScriptEngine.ConvertValue(cx, (int)MessageBoxButtons.YesNo);
            return (int)JSBool.True;
        }

        public static int cYesNoCancel(JSContext cx, JSObject obj, JSObject argv, ref JSObject rval)
        {
            rval = ScriptEngine.ConvertValue(cx, (int)MessageBoxButtons.YesNoCancel);
            return (int)JSBool.True;
        }

        public static int cRetryCancel(JSContext cx, JSObject obj, JSObject argv, ref JSObject rval)
        {
            rval = ScriptEngine.ConvertValue(cx, (int)MessageBoxButtons.RetryCancel);
            return (int)JSBool.True;
        }

        public static int cAbortRetryIgnore(JSContext cx, JSObject obj, JSObject argv, ref JSObject rval)
        {
            rval = ScriptEngine.ConvertValue(cx, (int)MessageBoxButtons.AbortRetryIgnore);
            return (int)JSBool.True;
        }

		public static int cResOK(JSContext cx, JSObject obj, JSObject argv, ref JSObject rval)
		{
			rval = ScriptEngine.ConvertValue(cx, (int)DialogResult.OK);
			return (int)JSBool.True;
		}

		public static int cResCancel(JSContext cx, JSObject obj, JSObject argv, ref JSObject rval)
		{
			rval = ScriptEngine.ConvertValue(cx, (int)DialogResult.Cancel);
			return (int)JSBool.True;
		}

		public static int cResAbort(JSContext cx, JSObject obj, JSObject argv, ref JSObject rval)
		{
			rval = ScriptEngine.ConvertValue(cx, (int)DialogResult.Abort);
			return (int)JSBool.True;
		}

		public static int cResRetry(JSContext cx, JSObject obj, JSObject argv, ref JSObject rval)
		{
			rval = ScriptEngine.ConvertValue(cx, (int)DialogResult.Retry);
			return (int)JSBool.True;
		}

		public static int cResIgnore(JSContext cx, JSObject obj, JSObject argv, ref JSObject rval)
		{
			rval = ScriptEngine.ConvertValue(cx, (int)DialogResult.Ignore);
			return (int)JSBool.True;
		}

		public static int cResYes(JSContext cx, JSObject obj, JSObject argv, ref JSObject rval)
		{
			rval = ScriptEngine.ConvertValue(cx, (int)DialogResult.Yes);
			return (int)JSBool.True;
		}

        public static int cResNo(JSContext cx, JSObject obj, JSObject argv, ref JSObject rval)
        {
            rval = ScriptEngine.ConvertValue(cx, (int)DialogResult.No);
            return (int)JSBool.True;
        }

        /// <summary>
        /// Arguments are message, then optional icon code, button set and title, read by position
        /// according to argc. For example, message("Delete?", Dialog.QUESTION, Dialog.YESNO) shows
        /// a question icon with the Confirm title and returns the value of DialogResult.Yes or No.
        /// </summary>
        public static int MessageDlg(JSContext cx, JSObject obj, uint argc, JSObject argv, ref JSObject rval)
        {
            VVScript se = (VVScript)ScriptEngine.FindEngineClass(cx);
            object[] args = se.ConvertArgs(argc, argv);
            string message = string.Empty;
            MessageBoxIcon icon = MessageBoxIcon.None;
            MessageBoxButtons buttons = MessageBoxButtons.OK;
            // The default title is the Information string even when no icon code is given.
            string title = EvreMex.Plugin.Properties.Resources.str_Information;
            try
            {
                message = args[0].ToString();
                if (argc >= 2)
                {
                    // An icon code outside 1 to 4 leaves both the icon and the title at their
                    // defaults.
                    switch ((int)args[1])
                    {
                        case 1:
                            icon = MessageBoxIcon.Information;
                            title = EvreMex.Plugin.Properties.Resources.str_Information;
                            break;
                        case 2:
                            icon = MessageBoxIcon.Question;
                            title = EvreMex.Plugin.Properties.Resources.str_Confirm;
                            break;
                        case 3:
                            icon = MessageBoxIcon.Warning;
                            title = EvreMex.Plugin.Properties.Resources.str_Warning;
                            break;
                        case 4:
                            icon = MessageBoxIcon.Error;
                            title = EvreMex.Plugin.Properties.Resources.str_Error;
                            break;
                    }
                }
                if (argc >= 3)
                {
                    // The integer is cast to MessageBoxButtons without a range check.
                    buttons = (MessageBoxButtons)(int)args[2];
                }
                if (argc >= 4)
                {
                    // A fourth argument replaces any title chosen from the icon code.
                    title = (string)args[3];
                }
                // The dialog is owned by the script's parent window, and the numeric DialogResult
                // is returned to the script.
                rval = se.ConvertValue((int)MessageBox.Show(se.Parent, message, title, buttons, icon));
            }
            catch (Exception ex)
            {
            }

            // Reports success even when an argument was missing or of the wrong type and the catch
            // block ran; rval is then not assigned here.
            return (int)JSBool.True;
        }

        //入力ダイアログ表示
        public static int InputDlg(JSContext cx, JSObject obj, uint argc, JSObject argv, ref JSObject rval)
        {
            try
            {
                VVScript se = (VVScript)ScriptEngine.FindEngineClass(cx);
                object[] args = se.ConvertArgs(argc, argv);
                // The first argument must already be a string; a failed cast falls to the catch,
                // which returns null.
                string message = (string)args[0];
                string title = string.Empty;
                if (args.Length > 1)
        	        title = (string)args[1];
		        // InputBox takes the title before the message, the reverse of the script's
		        // argument order (message, title).
		        string input = InputBox.ShowInputBox(se.Parent, title, message);
		        rval = se.ConvertValue(input);
            }
            catch
            {
                rval = ScriptEngine.JSNull;
            }
            return (int)JSBool.True;
        }

        //選択ダイアログ表示
        public static int SelectDlg(JSContext cx, JSObject obj, uint argc, JSObject argv, ref JSObject rval)
        {
            try
            {
                VVScript se = (VVScript)ScriptEngine.FindEngineClass(cx);
                object[] args = se.ConvertArgs(argc, argv);
                string message = (string)args[0];
                // The item list must arrive from ConvertArgs as an object[]; any other type throws
                // and gives -1.
                object[] items = (object[])args[1];
                string title = null;
                if (args.Length > 2)
                    title = (string)args[2];
                // The int that SelectBox returns is passed to the script as is; -1 is also what
                // any exception in this method produces.
                int r = SelectBox.ShowSelectBox(se.Parent, message, items, title);
                rval = se.ConvertValue(r);
            }
            catch
            {
                rval = ScriptEngine.ConvertValue(cx, -1);
            }
            return (int)JSBool.True;
        }

        //カラーダイアログ
        public static int ColorDlg(JSContext cx, JSObject obj, uint argc, JSObject argv, ref JSObject rval)
        {
	        // Unlike the other dialogs, there is no try here, so a string that ColorTranslator
	        // cannot parse throws out of the callback.
	        VVScript se = (VVScript)ScriptEngine.FindEngineClass(cx);
	        ColorDialog	dlg = new ColorDialog();
			Color	col = Color.Black;
        	if(argc >= 1){
				object[] args = se.ConvertArgs(argc, argv);
				// The optional argument is an HTML color string such as "#FF0000", which
				// preselects that color in the dialog.
				col = ColorTranslator.FromHtml((string)args[0]);
	        	dlg.Color = col;
	        }
	        
	        // When the dialog closes with any result other than OK, rval is not assigned.
	        if(dlg.ShowDialog(se.Parent) == DialogResult.OK){
	        	// The chosen color is returned in HTML form, so it can be passed back as the next
	        	// call's argument.
	        	rval = se.ConvertValue(ColorTranslator.ToHtml(dlg.Color));
	        }
			return (int)JSBool.True;
        }

        //ファイルを開くダイアログ
        public static int OpenDlg(JSContext cx, JSObject obj, uint argc, JSObject argv, ref JSObject rval)
        {
	        VVScript se = (VVScript)ScriptEngine.FindEngineClass(cx);
	        OpenFileDialog dlg = new OpenFileDialog();
	        // The filter comes from a resource string shared with SaveDlg.
	        dlg.Filter = EvreMex.Plugin.Properties.Resources.str_AllFilesFilter;
	        // An optional first argument sets the file name the dialog starts with.
	        if(argc > 0){
	        	dlg.FileName = (string)se.ConvertArgs(argc, argv)[0];
	        }
	        // Only Cancel maps to an empty string; every other result returns the dialog's
	        // FileName.
	        if(dlg.ShowDialog(se.Parent) == DialogResult.Cancel){
	        	rval = se.ConvertValue(string.Empty);
	        }
	        else{
				rval = se.ConvertValue(dlg.FileName);
	        }

	        return (int)JSBool.True;
        }

        //ファイルを保存ダイアログ
        public static int SaveDlg(JSContext cx, JSObject obj, uint argc, JSObject argv, ref JSObject rval)
        {
	        // Same flow as OpenDlg, with a SaveFileDialog: the filter comes from resources, the
	        // first argument is the initial name, and Cancel yields an empty string.
	        VVScript se = (VVScript)ScriptEngine.FindEngineClass(cx);
	        SaveFileDialog dlg = new SaveFileDialog();
	        dlg.Filter = EvreMex.Plugin.Properties.Resources.str_AllFilesFilter;
	        if(argc > 0){
	        	dlg.FileName = (string)se.ConvertArgs(argc, argv)[0];
	        }
	        if(dlg.ShowDialog(se.Parent) == DialogResult.Cancel){
	        	rval = se.ConvertValue(string.Empty);
	        }
	        else{
				rval = se.ConvertValue(dlg.FileName);
	        }

	        return (int)JSBool.True;
        }
    }

    //イメージ情報
    public class JSImage : ICreateClass
    {
	    /// <summary>
	    /// Set once by DefineClass and shared by all instances; ClassPtr returns it, and it stays
	    /// zero until DefineClass runs.
	    /// </summary>
	    private static JSClass class_ptr = IntPtr.Zero;
        public JSClass ClassPtr { get { return class_ptr; } }

        /// <summary>
        /// The wrapped image; LoadFromDB can leave it null when its arguments do not match.
        /// </summary>
        public Image	image;

        //クラス定義
        public static void DefineClass(ScriptEngine	se)
        {
			JSFunctionSpec[]	fls = new JSFunctionSpec[] {
				new JSFunctionSpec("save", SaveToFile),
			};
            // save goes in the instance-function slot, so it is called on an image object; the
            // three loaders go in the static slot and are called as Image.loadFromFile(...) and so
            // on, each returning a new wrapped image.
            class_ptr = se.DefineClass("Image", null, fls, null,
            new JSFunctionSpec[] {
				new JSFunctionSpec("loadFromFile", LoadFromFile),
				new JSFunctionSpec("loadFromDB", LoadFromDB),
				new JSFunctionSpec("loadThumbnail", LoadThumbnail),
			}, null) ;
        }

        public JSImage()
        {
        	image = null;
        }
        public JSImage(Image img)
        {
        	image = img;
        }

        /// <summary>
        /// Recovers the JSImage wrapped by obj and writes its image to the path in the first
        /// argument; nothing is placed in rval.
        /// </summary>
        public static int SaveToFile(JSContext cx, JSObject obj, uint argc, JSObject argv, ref JSObject rval)
        {
	        ScriptEngine se = ScriptEngine.FindEngineClass(cx);
	        object[] args = se.ConvertArgs(argc, argv);
            JSImage jsimage = se.ConvertValue(obj) as JSImage;
			jsimage.image.Save((string)args[0]);
	        return (int)JSBool.True;
        }

        //イメージファイルから開く
        public static int LoadFromFile(JSContext cx, JSObject obj, uint argc, JSObject argv, ref JSObject rval)
        {
        	ScriptEngine se = ScriptEngine.FindEngineClass(cx);
        	JSImage jsimage = new JSImage();
        	// Image.FromFile keeps the file locked while the image is alive; with no catch here, a
        	// missing or unreadable file throws out of the callback.
        	jsimage.image = Image.FromFile((string)se.ConvertArgs(argc, argv)[0]);
        	rval = se.CreateClass(jsimage);
        	return (int)JSBool.True;
        }

        //サムネイル
        public static int LoadThumbnail(JSContext cx, JSObject obj, uint argc, JSObject argv, ref JSObject rval)
        {
        	// Arguments are a record id and a field name. A side table named table + "$" + field,
        	// for example Books$Cover for table Books and field Cover, is preferred; otherwise the
        	// field is read as a file path.
        	VVScript se = (VVScript)ScriptEngine.FindEngineClass(cx);
        	try{
	        	JSImage jsimage = new JSImage();
                object[] args = se.ConvertArgs(argc, argv);
                FirebirdTable table = se.Table;
                int id = (int)args[0];
                string fldname = (string)args[1];
                string thumbtable = table.TableName + "$" + fldname;
                // Placeholders are the column, the table, the id column and the id value; the id
                // is written into the SQL text as a number.
                string sql = "SELECT {0} FROM {1} WHERE {2}={3};";
                if(table.Database.ExistTable(thumbtable)){
                	//バイナリから
                	byte[]	buffer = (byte[])table.Database.ExecScalar(string.Format(sql, FirebirdTable.str_thumb, thumbtable, FirebirdTable.str_id, id));
                	System.IO.MemoryStream	st = new System.IO.MemoryStream(buffer);
                	// Image.FromStream needs its stream while the image lives, so st stays open.
                	jsimage.image = Image.FromStream(st);
                }
                else{
                	//ファイルから
                	string	filepath = (string)table.Database.ExecScalar(string.Format(sql, fldname, table.TableName, FirebirdTable.str_id, id));
                	// A stored path is resolved against the table's EditPath before loading, so
                	// relative paths in the record work.
                	filepath = FileUtility.ToAbsolutePath(table.EditPath, filepath);
		        	// Builds a thumbnail bounded by 256 by 256 from the source file.
		        	jsimage.image = GraphicUtility.CreateThumbnail(filepath, new Size(256, 256), true, false);
                }
		        rval = se.CreateClass(jsimage);
        	}
       		catch(Exception ex){
		        // Any failure, such as an unknown id or a missing file, returns null instead of an
		        // image object.
		        rval = ScriptEngine.JSNull;
        	}
	        return (int)JSBool.True;
        }

        //DBイメージ情報から開く
		public static int LoadFromDB(JSContext cx, JSObject obj, uint argc, JSObject argv, ref JSObject rval)
		{
	        // Arguments are a record id and a name used two ways: as the suffix of a side table
	        // that holds full images in str_binary, and as a path column in the main table.
	        // LoadFromDB(5, "Photo") on table Books first runs SELECT binary FROM Books$Photo
	        // WHERE id=5, and on any failure runs SELECT Photo FROM Books WHERE id=5.
	        VVScript se = (VVScript)ScriptEngine.FindEngineClass(cx);
	    	JSImage	jsimage = new JSImage();
                FirebirdTable table = se.Table;
	    	object[]	args = se.ConvertArgs(argc, argv);
	        // If the arguments are missing or of the wrong types, no query runs, and the script
	        // still gets an Image object whose image is null.
	        if(args.Length >= 2 && args[0] is int && args[1] is string){
	        	int id = (int)args[0];
	        	string	tablename = table.TableName;
                string thumbtable = (string)args[1];
                try
                {
	        		byte[]	buffer = (byte[])table.Database.ExecScalar(string.Format("SELECT {0} FROM {1}${2} WHERE {3}={4};", FirebirdTable.str_binary, tablename, thumbtable, FirebirdTable.str_id, id));
	        		System.IO.MemoryStream	st = new System.IO.MemoryStream(buffer);
	        		// Image.FromStream needs its stream while the image lives, so st stays open.
	        		jsimage.image = Image.FromStream(st);
                }
                catch(Exception ex)
                {
                	// Reached for any failure of the binary read, including a missing side table
                	// or a null column; exceptions from this fallback are not caught.
                	string	filepath = (string)table.Database.ExecScalar(string.Format("SELECT {0} FROM {1} WHERE {2}={3};", thumbtable, table.TableName, FirebirdTable.str_id, id));
                	filepath = FileUtility.ToAbsolutePath(table.EditPath, filepath);
			        jsimage.image = Image.FromFile(filepath);
		        }
	        }
	        rval = se.CreateClass(jsimage);
	        return (int)JSBool.True;
		}

    }

    //データベースフォーム
    public class JSDatabase
    {
        /// <summary>
        /// Set by the script constructor; GetDatabase falls back to the form table's database when
        /// it is absent.
        /// </summary>
        public Firebird database;
        public readonly static string ClassName = "Database";
	    private static JSClass class_ptr = IntPtr.Zero;

        public JSDatabase(Firebird database)
        {
            this.database = database;
        }

        //クラス定義
        //new Database(...) のオブジェクトでも、静的な Database.execXXX でも使える
        public static void DefineClass(ScriptEngine se)
        {
        	JSFunctionSpec[] functions = new JSFunctionSpec[] {
				new JSFunctionSpec("execNonQuery", execNonQuery),
				new JSFunctionSpec("execScalar", execScalar),
				new JSFunctionSpec("execCommand", execCommand),
			};
        	// The same function list goes into both the instance and the static slots, and Init is
        	// the constructor handler that opens a database for new Database(...).
        	class_ptr = se.DefineClass(ClassName, new JSFunctionExecHandler(Init), functions, null, functions, null);
        }

        //new Database(...) で開いたデータベース、静的に呼ばれたらフォームのテーブルのデータベース
        private static Firebird GetDatabase(VVScript se, JSObject obj)
        {
        	// A static call has no JSDatabase attached to obj, so the as-cast yields null and the
        	// form table's database is used.
        	JSDatabase db = se.ConvertValue(obj) as JSDatabase;
        	return db != null ? db.database : se.Table.Database;
        }

        /// <summary>
        /// With one argument, it is a connection string; with three, the first two are a name and a
        /// password, and the third is not read. Any other count returns False and attaches nothing.
        /// </summary>
        public static int Init(JSContext cx, JSObject obj, uint argc, JSObject argv, ref JSObject rval)
        {
	        ScriptEngine se = ScriptEngine.FindEngineClass(cx);
	        Firebird	db;
	        if(argc == 1){
	        	//引数は接続文字列
                string cs = se.ConvertArgs(argc, argv)[0].ToString();
        		db = new Firebird(cs);
	        }
	        else if(argc == 3){
	        	//引数はガイド識別名、パスワードからデータベースを開く
                object[] args = se.ConvertArgs(argc, argv);
                string name = args[0].ToString();
                string password = args[1].ToString();
        		db = new Firebird(name, true, password, false);
        	}
        	else{
        		//それ以外
        		return (int)JSBool.False;
        	}
	        // Attaching the wrapper is what lets GetDatabase find this connection in later
	        // instance calls.
	        se.SetPrivate(obj, new JSDatabase(db));
	        return (int)JSBool.True;
        }

        //非クエリ(INSERT, UPDATE, DELETE)をSQLコマンドで実行する
        public static int execNonQuery(JSContext cx, JSObject obj, uint argc, JSObject argv, ref JSObject rval)
        {
	        VVScript se = (VVScript)ScriptEngine.FindEngineClass(cx);
            string cmdtext = (string)se.ConvertArgs(argc, argv)[0];
            // Nothing is placed in rval, so the script gets no row count back.
            GetDatabase(se, obj).ExecNonQuery(cmdtext);
	        return (int)JSBool.True;
        }

        //SELECT結果の一要素をSQLコマンドで取得する
        public static int execScalar(JSContext cx, JSObject obj, uint argc, JSObject argv, ref JSObject rval)
        {
	        VVScript se = (VVScript)ScriptEngine.FindEngineClass(cx);
            string cmdtext = (string)se.ConvertArgs(argc, argv)[0];
            // Returns the first column of the first row, converted to a script value.
            object	scalar = GetDatabase(se, obj).ExecScalar(cmdtext);
            rval = se.ConvertValue(scalar);
	        return (int)JSBool.True;
        }
        
        //SQLコマンドでデータベースアクセスし、フィールドを取得する
        public static int execCommand(JSContext cx, JSObject obj, uint argc, JSObject argv, ref JSObject rval)
        {
	        // Only the first row of the result is kept. If there are no rows, or the row is not a
	        // Hashtable, the Field holds null and getValue returns null for every name.
	        VVScript se = (VVScript)ScriptEngine.FindEngineClass(cx);
            string cmdtext = (string)se.ConvertArgs(argc, argv)[0];
            IFbResult	result = null;
            JSField		field = new JSField();
            try{
	            result = GetDatabase(se, obj).ExecCommand(cmdtext);
	            if(result.MoveNext()){
            		field.field = result.Current as Hashtable;
	            }
	        }
	        finally{
	        	// The result is closed in finally even when MoveNext or the cast throws, so the
	        	// reader is not left open.
	        	if(result != null)
		        	result.Close();
	        }
            rval = se.CreateClass(field);
	        return (int)JSBool.True;
        }

    }

    /// <summary>
    /// Wraps one result row as a Hashtable of column name to value; scripts get instances only from
    /// Database.execCommand.
    /// </summary>
    public class JSField : ICreateClass
    {
        public static JSClass class_ptr = IntPtr.Zero;
        public Hashtable	field;
        public JSClass ClassPtr { get { return class_ptr; } }

        public static void DefineClass(ScriptEngine se)
        {
            // The constructor handler is null and getValue is an instance function, so a script
            // reads a row as row.getValue("NAME").
            class_ptr = se.DefineClass("Field", null, new JSFunctionSpec[] {
				new JSFunctionSpec("getValue", GetValue),
			}, null, null, null);
        }

        public static int GetValue(JSContext cx, JSObject obj, uint argc, JSObject argv, ref JSObject rval)
        {
	        ScriptEngine se = ScriptEngine.FindEngineClass(cx);
            string fieldname = (string)se.ConvertArgs(argc, argv)[0];
            JSField	field = (JSField)se.ConvertValue(obj);
            // Lookups use Hashtable's default key equality, so the name must match the stored key
            // exactly, including case.
            if(field.field != null && field.field.ContainsKey(fieldname)){
            	rval = se.ConvertValue(field.field[fieldname]);
            }
            else{
            	// A missing column name and an empty row both give null, so a stored null value
            	// cannot be told apart from an absent column.
            	rval = ScriptEngine.JSNull;
            }
	        return (int)JSBool.True;
        }

        public JSField()
        {
        }
    }
}
