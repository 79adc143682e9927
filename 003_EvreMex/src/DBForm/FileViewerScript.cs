/*
 * Publishes a file-viewer part to the script engine as a class named after the part, with
 * read-only path, fullpath, thumbnail and image properties and a static setFile function. Each
 * getter has two modes: with a live control it reads the part itself (Value, Fullpath, its picture
 * box); with a null control it reads the current grid-view cell, which holds a file path or
 * embedded bytes depending on Embed. setFile turns http and https sources into local files through
 * JSNetwork.Download before storing the path in Value. Both image properties share GetImageClass,
 * which hands the script a cloned JSImage.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EvreMex.Database;
using EvreMex.Script;
using EvreMex.Tool;

namespace EvreMex.DBForm
{
    public class FileViewerScript : PartsOnFormScript
	{
		/// <summary>
		/// Both constructors register the script class straight away, so the engine passed in must
		/// accept DefineClass at construction time.
		/// </summary>
		public FileViewerScript(DBParts parts, EvreMex.Script.ScriptEngine se)
			: base(parts)
		{
			this.SetScriptDefines(se);
		}

		public FileViewerScript(DataGridView v, DBParts parts, EvreMex.Script.ScriptEngine se)
			: base(v, parts)
		{
			this.SetScriptDefines(se);
		}

		#region ScriptConst

		public static readonly string prop_path = "path";
        public static readonly string prop_fullpath = "fullpath";
        public static readonly string prop_thumbnail = "thumbnail";
        public static readonly string prop_image = "image";

		public static readonly string prop_setfile = "setFile";

		#endregion

		protected override void SetScriptDefines(EvreMex.Script.ScriptEngine script)
		{
			List<EvreMex.Script.JSFunctionSpec> funcs, static_funcs;
			List<EvreMex.Script.JSPropertySpec> static_props, props;

			// ベースのスクリプト定義を取得
			this.GetScriptBaseDefines(out funcs, out static_props, out static_funcs, out props);

			// プロパティを定義
			props.Add(new EvreMex.Script.JSPropertySpec(prop_path, this.Script_Prop_GetPath, null));
			props.Add(new EvreMex.Script.JSPropertySpec(prop_fullpath, this.Script_Prop_GetFullPath, null));
			props.Add(new EvreMex.Script.JSPropertySpec(prop_thumbnail, this.Script_Prop_GetThumbnail, null));
			props.Add(new EvreMex.Script.JSPropertySpec(prop_image, this.Script_Prop_GetImage, null));

			// 関数を定義
			static_funcs.Add(new EvreMex.Script.JSFunctionSpec(prop_setfile, Script_Func_SetFile));

			// プロパティ、関数を指定してクラス定義
			script.DefineClass(parts.Name, null, funcs.ToArray(), static_props.ToArray(), static_funcs.ToArray(), props.ToArray());
		}

        /// <summary>
        /// The cast runs on every access, so a part of any other type throws InvalidCastException
        /// on first use.
        /// </summary>
        DBFileViewerParts FView { get { return (DBFileViewerParts)this.parts; } }

		/// <summary>
		/// Argument 0 is the path or URL; argument 1, if it is a string, names a subfolder used
		/// only for non-embedded downloads. Any exception, from a missing argument to a failed
		/// download, is swallowed, Value keeps its old content and 1 is still returned.
		/// </summary>
		int Script_Func_SetFile(IntPtr cxp, IntPtr i, uint argc, IntPtr argv, ref IntPtr rval)
		{
			try
			{
				VVScript vs = (VVScript)ScriptEngine.FindEngineClass(cxp);
				object[] param = vs.ConvertArgs(argc, argv);
				string path = (string)param[0];

                // Only these two prefixes trigger a download, matched case-sensitively; every
                // other path, including a relative one, goes straight to Value.
                if ((path.StartsWith("http://") == true) || (path.StartsWith("https://") == true))
                {
                    string localpath;

                    if (FView.Embed == true)
                    {
                        // Embedded files land in the user temp folder under the URL's last
                        // segment; a later download with the same name replaces the earlier file.
                        localpath = System.IO.Path.GetTempPath() + System.IO.Path.GetFileName(path);

                        // The query is cut at the first '?', e.g. a local path ending in a.png?v=2
                        // becomes one ending in a.png.
                        int i2 = localpath.IndexOf('?');
                        if (i2 != -1)
                        {
                            localpath = localpath.Substring(0, i2);
                        }
                    }
                    else
                    {
                        string addpath = string.Empty;

                        if (param.Length > 1)
                        {
                            if (param[1] is string)
                            {
                                addpath = (string)param[1] + System.IO.Path.DirectorySeparatorChar;
                            }
                        }

                        // The table's edit path anchors the download folder, e.g. EditPath
                        // C:\db\table.fdb with subfolder img and a URL ending in /a.png gives
                        // C:\db\img\a.png.
                        string basedir = System.IO.Path.GetDirectoryName(vs.Table.EditPath);
                        localpath = basedir;
                        // A separator is added only when missing, so a root directory such as C:\
                        // does not get a doubled one.
                        if (localpath[localpath.Length - 1] != System.IO.Path.DirectorySeparatorChar)
                        {
                            localpath += System.IO.Path.DirectorySeparatorChar;
                        }
                        localpath += addpath + System.IO.Path.GetFileName(path);

                        int i2 = localpath.IndexOf('?');
                        if (i2 != -1)
                        {
                            localpath = localpath.Substring(0, i2);
                        }

                        // The subfolder argument may contain '..'; the resolved target must still
                        // lie under the table folder, otherwise the exception is caught below and
                        // Value is left untouched.
                        if (IsInsideFolder(localpath, basedir) == false)
                        {
                            throw new UnauthorizedAccessException();
                        }

                        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(localpath));
                    }

                    // Download returns null on any network failure and writing a null array
                    // throws, so a failed fetch never reaches the Value assignment; an existing
                    // file at localpath is overwritten.
                    File.WriteAllBytes(localpath, (byte[])JSNetwork.Download(path, null, false));

                    path = localpath;
                }

				// For URLs, Value receives the local file path, not the URL.
				FView.Value = path;
			}
			catch (Exception)
			{
			}
			return 1;
		}

		/// <summary>
		/// GetFullPath on both sides collapses '..' segments and relative parts before comparing.
		/// </summary>
		private static bool IsInsideFolder(string path, string folder)
		{
			string full = Path.GetFullPath(path);
			string root = Path.GetFullPath(folder);
			// The trailing separator keeps a sibling such as C:\db2 from counting as inside C:\db.
			if (root[root.Length - 1] != Path.DirectorySeparatorChar)
			{
				root += Path.DirectorySeparatorChar;
			}
			// E.g. C:\DB\img\a.png is inside c:\db because case is ignored, while C:\db\..\a.png
			// resolves to C:\a.png and is not.
			return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// With no control the value comes from the grid view's current cell, with null turned into
		/// an empty string; with a control, the part's Value is returned as it is.
		/// </summary>
		int Script_Prop_GetPath(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval)
		{
			if (this.control == null)
			{
				VVScript vs = (VVScript)ScriptEngine.FindEngineClass(cxp);

				string s = vs.GetValueFromGridView(this, true) as string;

				if (s == null)
				{
					s = string.Empty;
				}

				rval = vs.ConvertValue(s);
			}
			else
			{
				rval = ScriptEngine.ConvertValue(cxp, FView.Value);
			}

			return 1;
		}

		/// <summary>
		/// Grid mode has no resolved full path, so it always reports an empty string.
		/// </summary>
		int Script_Prop_GetFullPath(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval)
		{
			if (this.control == null)
			{
				rval = ScriptEngine.ConvertValue(cxp, string.Empty);
			}
			else
			{
				rval = ScriptEngine.ConvertValue(cxp, FView.Fullpath);
			}

			return 1;
		}

		/// <summary>
		/// Returns a JSImage class or JSNull. Live mode uses the picture box image; grid mode with
		/// Embed reads column bytes; grid mode without Embed loads the file named by the cell.
		/// Every load failure just leaves img null.
		/// </summary>
		IntPtr GetImageClass(VVScript vs, bool thumbnail)
		{
			Image img = null;
            if (this.control == null)
			{
				if (FView.Embed == true)
				{
                    // thumbnail selects the stored thumbnail column, otherwise the full binary
                    // column; a null cell yields JSNull.
                    byte[] data = vs.GetValueFromGridView(this, thumbnail ? FirebirdTable.str_thumb : FirebirdTable.str_binary) as byte[];

					if (data != null)
					{
						// Image.FromStream needs its stream while the image lives, so msin stays open.
						MemoryStream msin = new MemoryStream(data);
						img = Image.FromStream(msin);
					}
				}
				else
				{
					string path = vs.GetValueFromGridView(this, true) as string;

					if (path != null)
					{
						// Relative cell paths are resolved against the table's edit path.
						if (Path.IsPathRooted(path) == false)
						{
							path = FileUtility.ToAbsolutePath(vs.Table.EditPath, path);
						}

                        // Thumbnails are requested at 256 by 256; if CreateThumbnail throws,
                        // ExtractImage is tried with the same size, and if that also throws there
                        // is no image.
                        if (thumbnail == true)
                        {
                            try
                            {
                                img = GraphicUtility.CreateThumbnail(path, new Size(256, 256));
                            }
                            catch (Exception)
                            {
                                try
                                {
                                    img = GraphicUtility.ExtractImage(path, new Size(256, 256));
                                }
                                catch (Exception)
                                {

                                }
                            }
                        }
                        else
                        {
                            try
                            {
                                img = Image.FromFile(path);
                            }
                            catch (Exception)
                            {
                            }
                        }
					}
				}
			}
			else
			{
				img = FView.PictureBox.Image;
			}

			IntPtr ret = ScriptEngine.JSNull;
			if (img != null)
			{
				// The script always gets a clone, never the picture box's own image; in grid mode
				// the original is disposed because nothing else holds it.
				JSImage jsimg = new JSImage((Image)img.Clone());
				if (this.control == null)
				{
					// Images loaded here in grid mode are owned by this method.
					img.Dispose();
				}
				ret = vs.CreateClass(jsimg);
			}
			return ret;
		}

		public int Script_Prop_GetImage(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval)
		{
			VVScript vs = (VVScript)ScriptEngine.FindEngineClass(cxp);

			rval = GetImageClass(vs, false);

			return 1;
		}

		public int Script_Prop_GetThumbnail(IntPtr cxp, IntPtr i, IntPtr argv, ref IntPtr rval)
		{
			VVScript vs = (VVScript)ScriptEngine.FindEngineClass(cxp);

			rval = GetImageClass(vs, true);

			return 1;
		}
	}
}
