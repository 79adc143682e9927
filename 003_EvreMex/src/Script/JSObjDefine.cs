/*
 * Declares the records handed to the native js.dll to describe a script class's methods and
 * properties. ScriptEngine.DefineClass copies arrays of them, keeps their delegates alive, and
 * ends each array with an entry whose fields are all null or zero.
 */
using System;
using System.Runtime.InteropServices;

namespace EvreMex.Script
{
    public struct JSFunctionSpec
    {
        /// <summary>
        /// Marshalled as a narrow (LPStr) C string, not UTF-16.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public string name;
        public JSFunctionExecHandler call;
        public UInt16 nargs;
        public UInt16 flags;
        public UInt32 extra;

        /// <summary>
        /// Only the name and handler are set; nargs, flags and extra start at zero, so the function
        /// declares no argument count.
        /// </summary>
        public JSFunctionSpec(string name, JSFunctionExecHandler call)
        {
            this.name = name;
            this.call = call;
            this.nargs = 0;
            this.flags = 0;
            this.extra = 0;
        }
    };

    public struct JSPropertySpec
    {
        /// <summary>
        /// Also marshalled as a narrow C string.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public string name;
        public SByte tinyid;
        public Byte flags;
        public JSPropertyExecHandler getter;
        public JSPropertyExecHandler setter;

        /// <summary>
        /// tinyid and flags start at zero; either accessor may be null, and AppendEmptyStruct then
        /// skips it when keeping handlers alive.
        /// </summary>
        public JSPropertySpec(string name, JSPropertyExecHandler getter, JSPropertyExecHandler setter)
        {
            this.name = name;
            this.getter = getter;
            this.setter = setter;
            this.tinyid = 0;
            this.flags = 0;
        }
    };
}
