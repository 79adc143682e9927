/*
 * Exposes a web-browser part to scripts with an instance navigate function, a read-only url
 * property and a read-write html property bound to DocumentText. With a live control the
 * properties use the browser itself; without one, url comes from the grid cell only when the part
 * has an address bar, and html reads as empty. Event attachment maps navigated and
 * documentcompleted onto the browser's events and passes other names to the base handling. Writes
 * to html are moved onto the browser's UI thread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EvreMex.Script;

namespace EvreMex.DBForm
{
    public class WebBrowserScript : PartsOnFormScript
	{
		public WebBrowserScript(DBParts parts, EvreMex.Script.ScriptEngine se)
			: base(parts)
		{
			this.SetScriptDefines(se);
		}

		public WebBrowserScript(DataGridView v, DBParts parts, EvreMex.Script.ScriptEngine se)
			: base(v, parts)
		{
			this.SetScriptDefines(se);
		}

		#region ScriptConst

		public static readonly string func_navigate = "navigate";

		public static readonly string prop_url = "url";

        public static readonly string prop_html = "html";

		#endregion

		#region ScriptEvent
		static readonly string event_documentcompleted = "documentcompleted";
		public static readonly string event_navigated = "navigated";
        #endregion

		protected override void SetScriptDefines(EvreMex.Script.ScriptEngine se)
		{
			List<EvreMex.Script.JSFunctionSpec> funcs, static_funcs;
			List<EvreMex.Script.JSPropertySpec> static_props, props;

			// ベースのスクリプト定義を取得
			this.GetScriptBaseDefines(out funcs, out static_props, out static_funcs, out props);

			// 関数を定義
			funcs.Add(new EvreMex.Script.JSFunctionSpec(func_navigate, Script_Func_Navigate));

			// プロパティを定義
			props.Add(new EvreMex.Script.JSPropertySpec(prop_url, this.Script_Prop_GetURL, null));
            props.Add(new EvreMex.Script.JSPropertySpec(prop_html, this.Script_Prop_GetInnerHtml, this.Script_Prop_SetInnerHtml));

			// プロパティ、関数を指定してクラス定義
			se.DefineClass(parts.Name, null, funcs.ToArray(), static_props.ToArray(), static_funcs.ToArray(), props.ToArray());
		}

		DBWebBrowserParts wparts { get { return (DBWebBrowserParts)this.parts; } }
		/// <summary>
		/// Reads Browser from the part on every access, with the same cast as wparts.
		/// </summary>
		WebBrowser browser { get { return ((DBWebBrowserParts)this.parts).Browser; } }

		protected override int Script_Func_AttachEvent(IntPtr cxp, IntPtr i2, uint argc, IntPtr argv, ref IntPtr rval)
		{
			ScriptEngine vs = ScriptEngine.FindEngineClass(cxp);
			IntPtr ptr = vs.CreateFunctionPtr(argc, argv, out string ename);

			if (ename == event_navigated)
			{
				// Unlike the list events, these subscribe regardless of control; the lambda raises
				// the captured name through ExecEvent.
				browser.Navigated += (WebBrowserNavigatedEventHandler)((sender, e) =>
				{
					this.ExecEvent(ename);
				});
                eventtable.Add(ename, new ScriptEvent(cxp, ptr));
                return 1;
            }
			if (ename == event_documentcompleted)
			{
				browser.DocumentCompleted += (WebBrowserDocumentCompletedEventHandler)((sender, e) =>
				{
					this.ExecEvent(ename);
				});
                eventtable.Add(ename, new ScriptEvent(cxp, ptr));
                return 1;
            }

			AttachBaseEvent(ename, ptr, cxp);

			return 1;
		}

		/// <summary>
		/// 指定されたURLを表示
		/// </summary>
		int Script_Func_Navigate(IntPtr cxp, IntPtr i, uint argc, IntPtr argv, ref IntPtr rval)
		{
			try
			{
				ScriptEngine vs = ScriptEngine.FindEngineClass(cxp);
				object[] param = vs.ConvertArgs(argc, argv);
				string url = (string)param[0];

				// Any failure, such as a missing or non-string argument or an error from Navigate,
				// sends the browser to about:blank instead.
				browser.Navigate(url);
			}
			catch (Exception)
			{
				browser.Navigate("about:blank");
			}

			return 1;
		}

		int Script_Prop_GetURL(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval)
		{
			if (this.control == null)
			{
				string s = null;

				// Grid mode reads the cell only when the part shows an address bar; otherwise url
				// is an empty string.
				if (wparts.AddressBar == true)
				{
					VVScript vs = (VVScript)ScriptEngine.FindEngineClass(cxp);
					s = vs.GetValueFromGridView(this, true) as string;
				}

				if (s == null)
				{
					s = string.Empty;
				}

				rval = ScriptEngine.ConvertValue(cxp, s);
			}
			else
			{
				// browser.Url is a Uri, or null, handed to the engine without first turning it
				// into a string.
				rval = ScriptEngine.ConvertValue(cxp, browser.Url);
			}

			return 1;
		}

        int Script_Prop_GetInnerHtml(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval)
        {
            if (this.control != null)
            {
                rval = ScriptEngine.ConvertValue(cxp, browser.DocumentText);
            }
            else
            {
                rval = ScriptEngine.ConvertValue(cxp, string.Empty);
            }

            return 1;
        }

        private void SetInnerHtml(string s)
        {
            // Off the UI thread, a blocking Invoke reruns this method on the browser's thread,
            // where it takes the direct path.
            if (browser.InvokeRequired == true)
            {
                browser.Invoke((MethodInvoker)(() =>
                {
                    SetInnerHtml(s);
                }));
                return;
            }

            browser.DocumentText = s;
        }

        int Script_Prop_SetInnerHtml(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval)
        {
            if (this.control != null)
            {
                // A non-string value makes the cast throw; in grid mode writes are ignored.
                SetInnerHtml((string)ScriptEngine.ConvertValue(cxp, rval));
            }
            return 1;
        }
    }
}
