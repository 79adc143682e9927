/*
 * Exercises ScriptEngine directly: values passed into and out of script functions, host functions
 * and classes used from script, errors turned into ScriptException, exceptions thrown by host
 * callbacks, and VVScript reading downloaded XML. Each test gets its engine from Engine, which
 * evaluates the code and asserts success. Init has set up the engine once before that.
 */
using System;
using System.IO;
using EvreMex.DBForm;
using EvreMex.Script;
using Microsoft.Win32;
using Xunit;

namespace EvreMex.Tests
{
    public class ScriptEngineTests
    {
        static void Init()
        {
            // Init runs only when no engine class is registered and this class has not run it, so
            // the process never initialises twice.
            if (ScriptEngine.FindEngineClass(IntPtr.Zero) == null && !initialized)
            {
                ScriptEngine.Init();
                initialized = true;
            }
        }
        static ScriptEngine Engine(string code)
        {
            Init();
            ScriptEngine se = new ScriptEngine(code);
            Assert.True(se.EvaluateScript());
            return se;
        }
        static bool initialized;

        [Fact]
        public void ScriptFunctionsTakeAndReturnEachValueType()
        {
            ScriptEngine se = Engine(
                "function same(v) { return v; }\n" +
                "function add(a, b) { return a + b; }\n" +
                "function pair(a, b) { return [a, [b]]; }\n" +
                "function nextDay(d) { return new Date(d.getFullYear(), d.getMonth(), d.getDate() + 1, d.getHours(), d.getMinutes(), d.getSeconds()); }");
            Assert.Equal(true, se.CallFunction("same", new object[] { true }));
            // Integer sums return int and fractional sums return double: 2 + 3 gives 5, and 2.5 +
            // 0.25 gives 2.75.
            Assert.Equal(5, se.CallFunction("add", new object[] { 2, 3 }));
            Assert.Equal(2.75, se.CallFunction("add", new object[] { 2.5, 0.25 }));
            Assert.Equal("猫です", se.CallFunction("add", new object[] { "猫", "です" }));
            // Nested script arrays come back as nested object arrays.
            Assert.Equal(new object[] { 1, new object[] { "x" } }, (object[])se.CallFunction("pair", new object[] { 1, "x" }));
            // One day past the end of February rolls into March in the Date constructor, and the
            // time of day is kept.
            Assert.Equal(new DateTime(2024, 3, 1, 10, 20, 30), se.CallFunction("nextDay", new object[] { new DateTime(2024, 2, 29, 10, 20, 30) }));
        }

        [Fact]
        public void HostFunctionAndClassAreUsedFromScript()
        {
            ScriptEngine se = Engine("function run() { var c = new Counter(); c.add(2); c.add(3); return twice(c.total); }");
            // Defined after evaluation, since run looks up twice only when it is called.
            se.DefineFunction("twice", 1, (IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval) =>
            {
                // The argument is converted to a managed value, doubled, and converted back into
                // rval.
                rval = ScriptEngine.ConvertValue(cx, (int)se.ConvertArgs(argc, argv)[0] * 2);
                return 1;
            });
            int total = 0;
            // add adds into the captured total and the total getter reads it, so run gives (2 + 3)
            // * 2 = 10.
            se.DefineClass("Counter", (IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval) => 1,
                new[] { new JSFunctionSpec("add", (IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval) =>
                {
                    total += (int)se.ConvertArgs(argc, argv)[0];
                    return 1;
                }) },
                new[] { new JSPropertySpec("total", (IntPtr cx, IntPtr obj, IntPtr argv, ref IntPtr rval) =>
                {
                    rval = ScriptEngine.ConvertValue(cx, total);
                    return 1;
                }, null) },
                null, null);
            Assert.Equal(10, se.CallFunction("run"));
        }

        [Fact]
        public void ScriptErrorsBecomeScriptExceptionsWithTheirNumber()
        {
            ScriptEngine se = Engine("function ok() { return 1; }");
            // A syntax error in later code raises ScriptException with a nonzero number and a
            // message, without the function-not-found flag.
            ScriptException syntax = Assert.Throws<ScriptException>(() => se.EvaluateScript("function broken( {\n}"));
            Assert.False(syntax.FunctionNotFoundErr);
            Assert.NotEqual(0u, syntax.ErrNo);
            Assert.False(string.IsNullOrEmpty(syntax.Message));

            ScriptException missing = Assert.Throws<ScriptException>(() => se.CallFunction("nothing"));
            // Calling an undefined function sets FunctionNotFoundErr, and the engine keeps working
            // after both errors.
            Assert.True(missing.FunctionNotFoundErr);
            Assert.Equal(1, se.CallFunction("ok"));
        }

        [Fact]
        public void EngineKeepsWorkingAfterACallbackThrows()
        {
            ScriptEngine se = Engine("function call() { return fail(); } function ok(v) { return v + 1; }");
            se.DefineFunction("fail", 0, (IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval) =>
            {
                throw new InvalidOperationException("from host");
            });
            // In each round the host exception reaches the caller as itself, and ok(i) still
            // returns i + 1.
            for (int i = 0; i < 3; i++)
            {
                Assert.Throws<InvalidOperationException>(() => se.CallFunction("call"));
                Assert.Equal(i + 1, se.CallFunction("ok", new object[] { i }));
            }
        }

        [Fact]
        public void ScriptReadsTheAttributeOfADownloadedXmlElement()
        {
            // Network.downloadAsXml の要素で getAttribute が属性の文字列を返す (プロキシの設定はレジストリから読まれる)
            const string settings = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";
            // The key is created only if it is absent and removed in finally only in that case, so
            // an existing user key is left as it was.
            bool had = Registry.CurrentUser.OpenSubKey(settings) != null;
            string path = Path.GetTempFileName();
            try
            {
                if (!had)
                    using (RegistryKey key = Registry.CurrentUser.CreateSubKey(settings)) key.SetValue("ProxyEnable", 0);
                File.WriteAllText(path, "<book title=\"吾輩は猫である\"><author>漱石</author></book>");
                Init();
                VVScript script = new VVScript(null, null, "function title(url) { return Network.downloadAsXml(url).getAttribute('title'); }");
                Assert.True(script.EvaluateScript());
                // The temp file is passed as a file URI, and the attribute comes back with its
                // non-ASCII text intact.
                Assert.Equal("吾輩は猫である", script.CallFunction("title", new object[] { new Uri(path).AbsoluteUri }));
            }
            finally
            {
                File.Delete(path);
                if (!had) Registry.CurrentUser.DeleteSubKey(settings);
            }
        }
    }
}
