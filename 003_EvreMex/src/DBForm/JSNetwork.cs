/*
 * Provides the script-side Network class with static downloadAsText and downloadAsXml, both built
 * on one public Download routine that the file viewer also calls for raw bytes. Download applies a
 * 5 second timeout, takes its proxy from the current user's Internet Settings in the registry,
 * sends an optional UTF-8 POST body and returns a string, a byte array or null. Each layer turns
 * exceptions into null or JSNull, so scripts see failure only as a null result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;

namespace EvreMex.DBForm
{
	using EvreMex.Script;
    using System.Text;

    public class JSNetwork
	{
		public static readonly string ClassName = "Network";

		/// <summary>
		/// Network gets only static functions; no constructor, instance functions or properties are
		/// given.
		/// </summary>
		static public void DefineClass(EvreMex.Script.ScriptEngine se)
		{
			List<EvreMex.Script.JSFunctionSpec> sfuncs = new List<EvreMex.Script.JSFunctionSpec>();

            sfuncs.Add(new EvreMex.Script.JSFunctionSpec("downloadAsText", DownloadAsText));
			sfuncs.Add(new EvreMex.Script.JSFunctionSpec("downloadAsXml", DownloadAsXml));

            se.DefineClass(ClassName, null, null, null, sfuncs.ToArray(), null);
		}

		public static object Download(string url, string postdata, bool text)
		{
			object data = null;
			Stream sin = null;
			WebResponse response = null;

			try
			{
				WebRequest req = WebRequest.Create(url);
				req.Timeout = 5000;

				// A missing key or ProxyEnable value throws here, and the whole download then
				// returns null.
				Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings");

				int proxyEnable = (int)regKey.GetValue("ProxyEnable");
				string proxy = null;

				if (proxyEnable == 1)
				{
					string ProxyServer = (string)regKey.GetValue("ProxyServer");

					// A per-protocol list is searched for its http= entry, e.g.
					// http=H:8080;https=H:8443 gives H:8080, and a list without http= means no
					// proxy; a plain value is used as the proxy as it is.
					if (ProxyServer.IndexOf("=") != -1)
					{
						int num = ProxyServer.IndexOf("http=");
						if (num != -1)
						{
							num += 5;
							int num2 = ProxyServer.IndexOf(";", num);
							if (num2 == -1)
							{
								proxy = ProxyServer.Substring(num);
							}
							else
							{
								proxy = ProxyServer.Substring(num, num2 - num);
							}
						}
					}
					else
					{
						proxy = ProxyServer;
					}
				}

				if (proxy != null)
				{
					req.Proxy = new WebProxy(proxy);
				}
				else
				{
					// A null proxy skips any default proxy and connects directly.
					req.Proxy = null;
				}

				// A non-null postdata switches the request to POST and is written as UTF-8 before
				// the response is requested.
				if (postdata != null)
				{
					req.Method = "POST";

					sin = req.GetRequestStream();
					StreamWriter sw = new StreamWriter(sin, Encoding.UTF8);

					sw.Write(postdata);
					sw.Flush();
					sin.Close();
					sin = null;
				}

				response = req.GetResponse();
				sin = response.GetResponseStream();

				if (text == true)
				{
					StreamReader sr = new StreamReader(sin, Encoding.UTF8);
					data = sr.ReadToEnd();
				}
				else
				{
					// With a known ContentLength, exactly ContentLength bytes are read. If the stream
					// ends early, the rest of the array stays zero. Otherwise the whole stream is read.
					byte[] b;
					int offset = 0;
					if (response.ContentLength < 0)
					{
						MemoryStream ms = new MemoryStream();
						byte[] buf = new byte[4096];
						int n;
						while ((n = sin.Read(buf, 0, buf.Length)) > 0)
						{
							ms.Write(buf, 0, n);
						}
						b = ms.ToArray();
						// An offset equal to the full length makes the fill loop below do nothing.
						offset = b.Length;
					}
					else
					{
						b = new byte[response.ContentLength];
					}
					while (offset < b.Length)
					{
						int read = sin.Read(b, offset, b.Length - offset);
						if (read <= 0)
						{
							break;
						}
						offset += read;
					}
					data = b;
				}
			}
			catch (Exception)
			{
				data = null;
			}
			finally
			{
				if (sin != null)
				{
					sin.Close();
				}
				if (response != null)
				{
					response.Close();
				}
			}

			return data;
		}

		/// <summary>
		/// Argument 0 is the URL; a second argument, if present, must be a string and becomes the
		/// POST body, otherwise the cast throws and null is returned.
		/// </summary>
		private static object Download(ScriptEngine se, uint argc, IntPtr argv, bool text)
		{
			try
			{
				object[] param = se.ConvertArgs(argc, argv);
				string url = (string)param[0];
				string postdata = null;

				if ((param.Length - 1) >= 1)
				{
					postdata = (string)param[1];
				}

				return Download(url, postdata, text);
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static int DownloadAsText(IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval)
		{
			ScriptEngine vs = ScriptEngine.FindEngineClass(cx);

			rval = vs.ConvertValue(Download(vs, argc, argv, true));

			return 1;
		}

		public static int DownloadAsXml(IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval)
		{
			ScriptEngine vs = ScriptEngine.FindEngineClass(cx);

			try
			{
				string xmlstr = (string)Download(vs, argc, argv, true);

				XmlDocument xdoc = new XmlDocument();
				// A null resolver keeps LoadXml from fetching external DTDs or entities.
				xdoc.XmlResolver = null;
				xdoc.LoadXml(xmlstr);

				JSXmlNode xnode = new JSXmlNode();

				// The document's last child is the node handed to the script; with only a leading
				// declaration, that is the root element.
				xnode.node = xdoc.LastChild;

				rval = vs.CreateClass(xnode);
			}
			catch (Exception)
			{
				rval = ScriptEngine.JSNull;
			}
			return 1;
		}
	}
}
