/*
 * Wraps an XmlNode so scripts can walk the XML returned by Network.downloadAsXml. DefineClass
 * registers the XmlNode class and keeps its pointer in a static field that every instance reports
 * through ClassPtr. Each callback recovers the wrapper from the script object, does one lookup on
 * its node and wraps resulting child nodes in new JSXmlNode instances. Failures, including missing
 * nodes or attributes, come back as JSNull.
 */
using System;
using System.Xml;
using EvreMex.Script;

namespace EvreMex.DBForm
{
	using System.Collections.Generic;

	public class JSXmlNode : ICreateClass
	{
        /// <summary>
        /// Stays IntPtr.Zero until DefineClass has run, and is replaced if DefineClass runs again.
        /// </summary>
        static IntPtr class_ptr;

        public IntPtr ClassPtr { get { return class_ptr; } }
        /// <summary>
        /// Set by the creator right after construction; a null node sends every callback into its
        /// catch, returning JSNull.
        /// </summary>
        public XmlNode node;
        public JSXmlNode()
        {

        }
        static public void DefineClass(ScriptEngine se)
        {
            List<JSFunctionSpec> funcs = new List<JSFunctionSpec>();

            JSPropertySpec[] props = new JSPropertySpec[1];

            props[0] = new JSPropertySpec("value", GetValue, null);

            funcs.Add(new JSFunctionSpec("getNodes", GetNodes));
            funcs.Add(new JSFunctionSpec("getSingleNode", GetSingleNode));
            funcs.Add(new JSFunctionSpec("getAttribute", GetAttribute));

            class_ptr = se.DefineClass("XmlNode", null, funcs.ToArray(), props, null, null);
        }

        /// <summary>
        /// InnerText joins the text of the node and all its descendants, so an element with
        /// children returns their text run together.
        /// </summary>
        public static int GetValue(IntPtr cx, IntPtr obj, IntPtr argv, ref IntPtr rval)
        {
            try
            {
                ScriptEngine vs = ScriptEngine.FindEngineClass(cx);

                JSXmlNode jxn = vs.ConvertValue(obj) as JSXmlNode;
                rval = vs.ConvertValue(jxn.node.InnerText);
            }
            catch (Exception)
            {
                rval = ScriptEngine.JSNull;
            }
            return 1;
        }

        public static int GetAttribute(IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval)
        {
            try
            {
                ScriptEngine vs = ScriptEngine.FindEngineClass(cx);
                JSXmlNode jxn = vs.ConvertValue(obj) as JSXmlNode;
                object[] param = vs.ConvertArgs(argc, argv);

                // For a missing attribute the indexer gives null and reading Value throws, so the
                // result is JSNull.
                rval = vs.ConvertValue(jxn.node.Attributes[(string)param[0]].Value);
            }
            catch (Exception)
            {
                rval = ScriptEngine.JSNull;
            }
            return 1;
        }

        public static int GetSingleNode(IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval)
        {
            try
            {
                ScriptEngine vs = ScriptEngine.FindEngineClass(cx);

                JSXmlNode jxn = vs.ConvertValue(obj) as JSXmlNode;
                object[] param = vs.ConvertArgs(argc, argv);

                string name = (string)param[0];

                JSXmlNode newjxn = new JSXmlNode();

                // The indexer returns the first direct child element with exactly that name, or
                // null, which maps to JSNull.
                newjxn.node = jxn.node[name];

                if (newjxn.node == null)
                {
                    rval = ScriptEngine.JSNull;
                }
                else
                {
                    rval = vs.CreateClass(newjxn);
                }
            }
            catch (Exception)
            {
                rval = ScriptEngine.JSNull;
            }
            return 1;
        }

        public static int GetNodes(IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval)
        {
            try
            {
                ScriptEngine vs = ScriptEngine.FindEngineClass(cx);

                JSXmlNode jxn = vs.ConvertValue(obj) as JSXmlNode;
                object[] param = vs.ConvertArgs(argc, argv);

                string name = (string)param[0];

                // Only direct children are scanned and names compare case-sensitively, e.g. for
                // <a><b/><c/><b/></a>, getNodes("b") yields an array of two wrappers.
                XmlNodeList nodelist = jxn.node.ChildNodes;

                List<IntPtr> list = new List<IntPtr>();

                foreach (XmlNode node in nodelist)
                {
                    if (node.Name == name)
                    {
                        JSXmlNode newjxn = new JSXmlNode();
                        newjxn.node = node;

                        IntPtr jo = vs.CreateClass(newjxn);
                        list.Add(jo);
                    }
                }

                // No match gives JSNull rather than an empty array, so scripts must test for null
                // before using the result.
                if (list.Count == 0)
                {
                    rval = ScriptEngine.JSNull;
                }
                else
                {
                    rval = vs.CreateArray(list.ToArray());
                }
            }
            catch (Exception)
            {
                rval = ScriptEngine.JSNull;
            }
            return 1;
        }
    }
}
