/*
 * Wraps the native js.dll script runtime for .NET callers. Init creates one runtime shared by all
 * engines, and each ScriptEngine creates its own context inside it. Each context is recorded in a
 * static table, so native callbacks and ScriptEvent, which carry only the context pointer, can
 * find their engine again. Values cross the boundary as opaque pointers, converted by type code
 * into .NET objects and back. Every delegate or object given to native code is held by a GCHandle
 * in alloc_list, and those handles are freed only by the engine's finalizer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace EvreMex.Script
{
    /// <summary>
    /// Holds a context and a script function pointer, so the static CallFunction(ScriptEvent,
    /// Object[]) can find the owning engine and call that function.
    /// </summary>
    public struct ScriptEvent
    {
        public IntPtr cx, func;

        public ScriptEvent(IntPtr cxptr, IntPtr funcptr)
        {
            this.cx = cxptr;
            this.func = funcptr;
        }
    }

    public class ScriptEngine
    {
        /// <summary>
        /// Maps each context pointer to its engine. InitScript adds to it and the finalizer removes
        /// from it; Init creates it, so Init must run before any engine is built.
        /// </summary>
        private static Dictionary<IntPtr, ScriptEngine> cx_table; 
        /// <summary>
        /// One runtime, shared by all contexts.
        /// </summary>
        private static IntPtr rt;
        private IntPtr cx;
        private string script_code;
        /// <summary>
        /// GCHandles that keep callbacks and private objects reachable while native code may still
        /// use them.
        /// </summary>
        private List<GCHandle> alloc_list;

        [DllImport("js.dll", CallingConvention = CallingConvention.Cdecl)]
        private extern static IntPtr Initialize();
        [DllImport("js.dll", CallingConvention = CallingConvention.Cdecl)]
        private extern static IntPtr Uninitialize(IntPtr rt);

        /// <summary>
        /// args points to an array of UTF-16 string pointers ended by a zero pointer, as read by
        /// OnReportError.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void CSREPORTERROR(UInt32 line, UInt32 errno, IntPtr args);
        [DllImport("js.dll", CallingConvention = CallingConvention.Cdecl)]
        private extern static IntPtr InitializeScript(IntPtr rt, CSREPORTERROR csreport);

        [DllImport("js.dll", CallingConvention = CallingConvention.Cdecl)]
        private extern static bool EvaluateScript(IntPtr cx,
            [MarshalAs(UnmanagedType.LPWStr)]string script);

        [DllImport("js.dll", CallingConvention = CallingConvention.Cdecl)]
        private extern static IntPtr RegistFunction(IntPtr cx,
            [MarshalAs(UnmanagedType.LPStr)]string name,
            JSFunctionExecHandler exec,
            UInt32 nrgs);
       
        [DllImport("js.dll", CallingConvention = CallingConvention.Cdecl)]
        private extern static IntPtr CallFunction(IntPtr cx,
            [MarshalAs(UnmanagedType.LPStr)]string name,
            UInt32 nrgs,
            IntPtr[] jval);
        
        /// <summary>
        /// The native side writes the new function's name into fname, up to slen characters.
        /// </summary>
        [DllImport("js.dll", CallingConvention = CallingConvention.Cdecl)]
        private extern static IntPtr CreateFunction(
            IntPtr cx,
            UInt32 argc,
            IntPtr argv, 
            [MarshalAs(UnmanagedType.LPWStr)]StringBuilder fname,
            Int32 slen);

        /// <summary>
        /// Returns the type code that ConvertValue switches on: 1 bool, 2 double, 3 int, 4 string,
        /// 5 array, 6 date, 7 class.
        /// </summary>
        [DllImport("js.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 GetValueType(IntPtr cx, IntPtr val);

        [DllImport("js.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool GetValueBool(IntPtr val);

        [DllImport("js.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern double GetValueDouble(IntPtr val);

        [DllImport("js.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 GetValueInt(IntPtr val);

        [DllImport("js.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GetValueString(IntPtr val);

        [DllImport("js.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 GetArrayValueCount(IntPtr cx, IntPtr val);

        [DllImport("js.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GetArrayValue(IntPtr cx, IntPtr val, Int32 pos);

        [DllImport("js.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void GetValueDate(IntPtr cx, IntPtr val,
            out int y, out int m, out int d, out int h, out int mn, out int s);

        [DllImport("js.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GetValueClass(IntPtr cx, IntPtr val);

        /// <summary>
        /// Equals IntPtr.Zero, which is also what ConvertValue(IntPtr, Object) returns for types it
        /// does not handle.
        /// </summary>
        public static readonly IntPtr JSNull = IntPtr.Zero;

        [DllImport("js.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 JS_NewNumberValue(IntPtr cx, double d, out IntPtr rval);

        [DllImport("js.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr IntToJSVal(Int32 n);

        [DllImport("js.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr BoolToJSVal(bool b);

        [DllImport("js.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr DateToJSVal(IntPtr cx, 
            Int32 y, Int32 m, Int32 d,
            Int32 h, Int32 mn, Int32 s);

        [DllImport("js.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr StringToJSVal(IntPtr cx, 
            [MarshalAs(UnmanagedType.LPWStr)]string str);

        [DllImport("js.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CreateArray(IntPtr cx, 
            IntPtr[] ary, Int32 len);

        [DllImport("js.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr DefineClass(IntPtr cx,
            [MarshalAs(UnmanagedType.LPStr)]string classname,
            JSFunctionExecHandler constructor,
            JSFunctionSpec [] specs,
            JSPropertySpec[] pspecs,
            JSFunctionSpec[] s_specs,
            JSPropertySpec[] s_pspecs);
        
        [DllImport("js.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CallClassFunction(IntPtr cx,
            IntPtr func, UInt32 argc,
            IntPtr[] argv);

        [DllImport("js.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CreateClass(IntPtr cx, IntPtr ncls);
        
        [DllImport("js.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 JS_SetPrivate(IntPtr cx, IntPtr obj, IntPtr data);

        /// <summary>
        /// Must be called before any engine is built. Calling it again replaces both the table and
        /// the runtime pointer.
        /// </summary>
        public static void Init()
        {
            ScriptEngine.cx_table = new Dictionary<IntPtr, ScriptEngine>();
            ScriptEngine.rt = Initialize();
        }

        /// <summary>
        /// Releases only the runtime; cx_table keeps its entries.
        /// </summary>
        public static void Uninit()
        {
            Uninitialize(ScriptEngine.rt);
        }

        /// <summary>
        /// Reads pointer-sized entries until a zero one, turning each into a string. With two
        /// messages on a 64-bit process it reads offsets 0 and 8 and stops at 16. The error is then
        /// raised as a ScriptException.
        /// </summary>
        private void OnReportError(UInt32 line, UInt32 errno, IntPtr args)
        {
            List<string> prms = new List<string>();
            int offset = 0;
            IntPtr ps;
            while((ps = Marshal.ReadIntPtr(args, offset)) != IntPtr.Zero)
            {
                prms.Add(Marshal.PtrToStringUni(ps));
                offset += IntPtr.Size;
            }

            throw new ScriptException(line, errno, prms.ToArray());
        }

        private void InitScript(string script)
        {
            this.alloc_list = new List<GCHandle>();

            // The delegate must stay reachable for as long as native code may call it back; the
            // handle in alloc_list keeps it alive.
            CSREPORTERROR cs = new CSREPORTERROR(OnReportError);
            this.alloc_list.Add(GCHandle.Alloc(cs));

            this.cx = InitializeScript(ScriptEngine.rt, cs);
            // Dictionary.Add throws if the same context is already registered. cx_table is null
            // here if Init was never called.
            cx_table.Add(this.cx, this);

            // May be null from the parameterless constructor, in which case EvaluateScript()
            // throws.
            script_code = script;
        }

        public ScriptEngine()
        {
            InitScript(null);
        }

        public ScriptEngine(string source)
        {
            InitScript(source);
        }

        /// <summary>
        /// Runs only when the garbage collector finalizes the engine, so every handle stays alive
        /// until then.
        /// </summary>
        ~ScriptEngine()
        {
            ScriptEngine.cx_table.Remove(this.cx);

            foreach (GCHandle handle in alloc_list)
            {
                handle.Free();
            }
        }

        /// <summary>
        /// Any lookup failure, such as an unknown context, yields null instead of an exception.
        /// </summary>
        public static ScriptEngine FindEngineClass(IntPtr cx)
        {
            try
            {
                return cx_table[cx];
            }
            catch (Exception)
            {
                return null;
            }
        }

        public bool EvaluateScript()
        {
            return EvaluateScript(script_code);
        }

        public bool EvaluateScript(string script)
        {
            // A null script is rejected here rather than passed to native code.
            if (script == null)
                throw new NullReferenceException();

            return EvaluateScript(cx, script);
        }

        public Object ConvertValue(IntPtr val)
        {
            return ConvertValue(this.cx, val);
        }

        /// <summary>
        /// Unknown type codes fall through to null.
        /// </summary>
        public static Object ConvertValue(IntPtr cx, IntPtr val)
        {
            switch (GetValueType(cx, val))
            {
                case 1: //Bool
                    return GetValueBool(val);
                case 2: // Double
                    return GetValueDouble(val);
                case 3: //Int
                    return GetValueInt(val);
                case 4: // String
                    return Marshal.PtrToStringUni(GetValueString(val));
                // Arrays are converted element by element, so nested arrays become nested
                // Object[].
                case 5: //Array
                    Int32 len = GetArrayValueCount(cx, val);
                    Object[] ret = new Object[len];
                    for(Int32 i = 0; i < len; i++)
                    {
                        ret[i] = ConvertValue(cx, GetArrayValue(cx, val, i));
                    }
                    return ret;
                case 6: // Date
                    int y, m, d, h, mm, s;
                    GetValueDate(cx, val, out y, out m, out d, out h, out mm, out s);
                    // The DateTime constructor throws if the native fields are out of range, for
                    // example month 0.
                    return new DateTime(y, m, d, h, mm, s);
                case 7: // Class
                    // The pointer is treated as a GCHandle, like those SetPrivate attaches, so the
                    // original .NET object is returned.
                    IntPtr pclass = GetValueClass(cx, val);
                    GCHandle handle = GCHandle.FromIntPtr(pclass);
                    return handle.Target;
            }
            return null;
        }

        /// <summary>
        /// argv points to argc consecutive pointer-sized values; element i sits at offset
        /// i*IntPtr.Size.
        /// </summary>
        public Object[] ConvertArgs(UInt32 argc, IntPtr argv)
        {
            Object[] ret = new Object[argc];
            for(int i = 0; i < argc; i++)
            {
                IntPtr ptr = Marshal.ReadIntPtr(argv, i*IntPtr.Size);
                ret[i] = ConvertValue(ptr);
            }
            return ret;
        }

        /// <summary>
        /// Only Double, Decimal, Int32, bool, DateTime and string are converted. Anything else,
        /// null included, returns IntPtr.Zero; an Int64 of 5, for instance, yields zero.
        /// </summary>
        public static IntPtr ConvertValue(IntPtr cx, Object o)
        {
            IntPtr ret = IntPtr.Zero;
            if (o is Double)
            {
                JS_NewNumberValue(cx, (Double)o, out ret);
            }
            else if (o is Decimal)
            {
                // Decimal goes through double, so digits beyond double precision are lost.
                JS_NewNumberValue(cx, (Double)(Decimal)o, out ret);
            }
            else if (o is Int32)
            {
                ret = IntToJSVal((Int32)o);
            }
            else if (o is bool)
            {
                ret = BoolToJSVal((bool)o);
            }
            else if (o is DateTime)
            {
                DateTime dt = (DateTime)o;
                // Only whole seconds are passed, so milliseconds and DateTimeKind are dropped.
                ret = DateToJSVal(cx, dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
            }
            else if (o is string)
            {
                ret = StringToJSVal(cx, (string)o);
            }
            return ret;
        }

        public IntPtr ConvertValue(Object o)
        {
            return ConvertValue(this.cx, o);
        }

        /// <summary>
        /// Converts each element independently; a null objs throws when Length is read.
        /// </summary>
        public IntPtr[] ConvertValues(Object[] objs)
        {
            Int32 len = objs.Length;
            IntPtr[] rets = new IntPtr[len];
            for (Int32 i = 0; i < len; i++)
                rets[i] = ConvertValue(objs[i]);

            return rets;
        }

        public IntPtr CreateArray(IntPtr[] jsclasses)
        {
            return CreateArray(this.cx, jsclasses, jsclasses.Length);
        }
        
        /// <summary>
        /// The handle keeps exec alive after registration; RegistFunction's return value is
        /// discarded.
        /// </summary>
        public void DefineFunction(string name, int nargs, JSFunctionExecHandler exec)
        {
            this.alloc_list.Add(GCHandle.Alloc(exec));
            RegistFunction(this.cx, name, exec, (UInt32)nargs);
        }

        public Object CallFunction(string name)
        {
            return this.CallFunction(name, null);
        }

        /// <summary>
        /// With null args the native call gets zero arguments and a null array. The result is
        /// mapped back through the type-code conversion.
        /// </summary>
        public Object CallFunction(string name, Object[] args)
        {
            IntPtr result;
            if (args == null)
            {
                result = CallFunction(this.cx, name, 0, null);
            }
            else
            {
                IntPtr[] prms = this.ConvertValues(args);
                result = CallFunction(this.cx, name, (UInt32)(prms.Length), prms);
            }
            
            return this.ConvertValue(result);
        }

        public Object CallFunction(IntPtr func, Object[] prms)
        {
            UInt32 argc;
            IntPtr[] argv;
            // Unlike the name-based overload, a null argument list becomes an empty array rather
            // than null.
            if (prms == null)
            {
                argc = 0;
                argv = new IntPtr[0];
            }
            else
            {
                argc = (UInt32)prms.Length;
                argv = this.ConvertValues(prms);
            }
            IntPtr result = CallClassFunction(this.cx, func, argc, argv);
            return this.ConvertValue(result);
        }

        /// <summary>
        /// FindEngineClass returns null for an unregistered context, so this then throws
        /// NullReferenceException.
        /// </summary>
        public static Object CallFunction(ScriptEvent ev, Object[] args)
        {
            ScriptEngine engine = FindEngineClass(ev.cx);
            return engine.CallFunction(ev.func, args);
        }

        /// <summary>
        /// The buffer holds 100 characters, and fname receives whatever the native side wrote into
        /// it.
        /// </summary>
        public IntPtr CreateFunctionPtr(UInt32 argc, IntPtr argv, out string fname)
        {
            StringBuilder builder = new StringBuilder(100);
            IntPtr func = CreateFunction(this.cx, argc, argv, builder, builder.Capacity);
            alloc_list.Add(GCHandle.Alloc(func));
            fname = builder.ToString();

            return func;
        }

        /// <summary>
        /// The native side reads these arrays up to an all-null entry, so the input is copied into
        /// an array one longer. Two specs become three, the last with null name and handler. Each
        /// non-null handler gets a handle in alloc_list, and a null input stays null.
        /// </summary>
        private JSFunctionSpec[] AppendEmptyStruct(JSFunctionSpec[] fspec)
        {
            if (fspec != null)
            {
                Int32 numspec = fspec.Length;
                JSFunctionSpec[] specs = new JSFunctionSpec[numspec+1];
                for(Int32 i = 0; i < numspec; i++)
                {
                    specs[i] = fspec[i];
                    if (specs[i].call != null)
                    {
                        GCHandle handle = GCHandle.Alloc(specs[i].call);
                        this.alloc_list.Add(handle);
                    }
                }
                specs[numspec] = new JSFunctionSpec(null, null);
                return specs;
            }
            return null;
        }

        /// <summary>
        /// Same terminator scheme as the function version, with the getter and setter kept alive
        /// separately.
        /// </summary>
        private JSPropertySpec[] AppendEmptyStruct(JSPropertySpec[] pspec)
        {
            if (pspec != null)
            {
                Int32 numspec = pspec.Length;
                JSPropertySpec[] specs = new JSPropertySpec[numspec + 1];
                for (Int32 i = 0; i < numspec; i++)
                {
                    specs[i] = pspec[i];
                    if (specs[i].getter != null)
                    {
                        GCHandle handle = GCHandle.Alloc(specs[i].getter);
                        this.alloc_list.Add(handle);
                    }
                    if (specs[i].setter != null)
                    {
                        GCHandle handle = GCHandle.Alloc(specs[i].setter);
                        this.alloc_list.Add(handle);
                    }
                }
                specs[numspec] = new JSPropertySpec(null, null, null);
                return specs;
            }
            return null;
        }

        /// <summary>
        /// Keeps the constructor delegate alive, then passes all four lists, each terminated, to
        /// the native class definition.
        /// </summary>
        public IntPtr DefineClass(string name, JSFunctionExecHandler constructor, 
            JSFunctionSpec[] defs_function, JSPropertySpec[] defs_property,
            JSFunctionSpec[] defs_sfunction, JSPropertySpec[] defs_sproperty)
        {
            if (constructor != null)
            {
                this.alloc_list.Add(GCHandle.Alloc(constructor));
            }
            
            return DefineClass(this.cx, name, constructor,
                AppendEmptyStruct(defs_function) , AppendEmptyStruct(defs_property),
                AppendEmptyStruct(defs_sfunction), AppendEmptyStruct(defs_sproperty));
        }

        /// <summary>
        /// Creates an instance of the native class named by c.ClassPtr, then attaches c as private
        /// data so ConvertValue's class case can return it.
        /// </summary>
        public IntPtr CreateClass(ICreateClass c)
        {
            IntPtr ret = CreateClass(this.cx, c.ClassPtr);
            SetPrivate(ret, c);
            
            return ret;
        }

        /// <summary>
        /// Each call allocates a new handle that lives until the engine is finalized, so repeated
        /// calls for the same object add more entries.
        /// </summary>
        public void SetPrivate(IntPtr obj, object data)
        {
            GCHandle handle = GCHandle.Alloc(data);
            this.alloc_list.Add(handle);
            JS_SetPrivate(this.cx, obj, GCHandle.ToIntPtr(handle));
        }

    }
}
