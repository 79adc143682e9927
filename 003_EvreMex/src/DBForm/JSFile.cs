/*
 * Exposes a static File class to scripts, registered by DefineClass, whose functions run, read and
 * write files and split paths. Every native entry point goes through Call, which finds the engine
 * for the context, converts the arguments, runs a lambda and turns any exception into a script
 * null. Relative paths are resolved against the table's EditPath when the engine is a VVScript
 * with a table. Otherwise they are resolved against the process's current folder, which can change
 * while the program runs. Arguments reach the lambdas as strings made with ToString, and a missing
 * argument becomes null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace EvreMex.DBForm
{
	using EvreMex.Script;
	using EvreMex.Tool;

	/// <summary>
	/// スクリプトの静的クラス "File":
	/// exec(path[, args]), readAllText(path), writeAllText(path, text), getDrive(path),
	/// getDirectoryName(path), getFileName(path), getExtension(path), toAbsolutePath(path), toRelativePath(path)。
	/// 相対パスはデータベースの編集フォルダ (テーブルの EditPath) を基準にします。
	/// </summary>
	public static class JSFile
	{
		public static readonly string ClassName = "File";

		public static void DefineClass(ScriptEngine se)
		{
			List<JSFunctionSpec> sfuncs = new List<JSFunctionSpec>();
			sfuncs.Add(new JSFunctionSpec("exec", Exec));
			sfuncs.Add(new JSFunctionSpec("readAllText", ReadAllText));
			sfuncs.Add(new JSFunctionSpec("writeAllText", WriteAllText));
			sfuncs.Add(new JSFunctionSpec("getDrive", GetDrive));
			sfuncs.Add(new JSFunctionSpec("getDirectoryName", GetDirectoryName));
			sfuncs.Add(new JSFunctionSpec("getFileName", GetFileName));
			sfuncs.Add(new JSFunctionSpec("getExtension", GetExtension));
			sfuncs.Add(new JSFunctionSpec("toAbsolutePath", ToAbsolutePath));
			sfuncs.Add(new JSFunctionSpec("toRelativePath", ToRelativePath));
			se.DefineClass(ClassName, null, null, null, sfuncs.ToArray(), null);
		}

		/// <summary>基準フォルダ (スクリプトのテーブルの編集フォルダ、無ければ現在のフォルダ)</summary>
		private static string BaseDirectory(ScriptEngine se)
		{
			VVScript vs = se as VVScript;
			// An empty EditPath also falls back to the current folder.
			if (vs != null && vs.Table != null && !string.IsNullOrEmpty(vs.Table.EditPath))
				return vs.Table.EditPath;
			return Directory.GetCurrentDirectory();
		}

		/// <summary>引数を文字列で取り出します (足りなければ null)</summary>
		private static string Arg(object[] param, int index)
		{
			// Example: with two arguments, index 2 returns null, and so does an argument whose
			// converted value is null.
			if (param == null || param.Length <= index || param[index] == null)
				return null;
			return param[index].ToString();
		}

		/// <summary>
		/// 1 引数の関数の共通処理。失敗したときは null を返します。
		/// </summary>
		private static int Call(IntPtr cx, uint argc, IntPtr argv, ref IntPtr rval, Func<ScriptEngine, object[], object> func)
		{
			ScriptEngine se = ScriptEngine.FindEngineClass(cx);
			object ret;
			try
			{
				ret = func(se, se.ConvertArgs(argc, argv));
			}
			catch (Exception)
			{
				ret = null;
			}
			// A lambda that returns null also yields script null, for example GetDirectoryName on
			// a root such as C:\. So null does not always mean failure.
			rval = (ret == null) ? ScriptEngine.JSNull : se.ConvertValue(ret);
			// This always reports success to the engine, so the script sees no error even when
			// func threw.
			return JS.TRUE;
		}

		/// <summary>ファイルを関連付けられたアプリケーションで開きます (成功したら true)</summary>
		public static int Exec(IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval)
		{
			return Call(cx, argc, argv, ref rval, (se, p) =>
			{
				// A missing first argument reaches FileUtility.ToAbsolutePath as null. Any
				// exception from there or from Process.Start becomes script null rather than
				// false.
				string path = FileUtility.ToAbsolutePath(BaseDirectory(se), Arg(p, 0));
				string args = Arg(p, 1);
				// UseShellExecute opens the path with its associated program. The function returns
				// true once Process.Start returns, without waiting for that program.
				Process.Start(new ProcessStartInfo(path, args ?? string.Empty) { UseShellExecute = true });
				return true;
			});
		}

		/// <summary>テキスト ファイルを読みます (文字コードは BOM から判定、既定は UTF-8)</summary>
		public static int ReadAllText(IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval)
		{
			// Encoding.UTF8 is only the fallback, because File.ReadAllText still honours a UTF-16
			// or UTF-32 byte order mark.
			return Call(cx, argc, argv, ref rval, (se, p) =>
				File.ReadAllText(FileUtility.ToAbsolutePath(BaseDirectory(se), Arg(p, 0)), Encoding.UTF8));
		}

		/// <summary>テキスト ファイルを UTF-8 で書きます (成功したら true)</summary>
		public static int WriteAllText(IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval)
		{
			return Call(cx, argc, argv, ref rval, (se, p) =>
			{
				// A missing text argument writes an empty file, and an existing file is
				// overwritten.
				File.WriteAllText(FileUtility.ToAbsolutePath(BaseDirectory(se), Arg(p, 0)), Arg(p, 1) ?? string.Empty, Encoding.UTF8);
				return true;
			});
		}

		public static int GetDrive(IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval)
		{
			// The path helpers ignore the base folder. For example, C:\a\b.txt gives C:\, and a
			// relative name such as a\b.txt gives an empty string.
			return Call(cx, argc, argv, ref rval, (se, p) => Path.GetPathRoot(Arg(p, 0)));
		}

		public static int GetDirectoryName(IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval)
		{
			return Call(cx, argc, argv, ref rval, (se, p) => Path.GetDirectoryName(Arg(p, 0)));
		}

		public static int GetFileName(IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval)
		{
			return Call(cx, argc, argv, ref rval, (se, p) => Path.GetFileName(Arg(p, 0)));
		}

		public static int GetExtension(IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval)
		{
			return Call(cx, argc, argv, ref rval, (se, p) => Path.GetExtension(Arg(p, 0)));
		}

		public static int ToAbsolutePath(IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval)
		{
			return Call(cx, argc, argv, ref rval, (se, p) => FileUtility.ToAbsolutePath(BaseDirectory(se), Arg(p, 0)));
		}

		public static int ToRelativePath(IntPtr cx, IntPtr obj, uint argc, IntPtr argv, ref IntPtr rval)
		{
			return Call(cx, argc, argv, ref rval, (se, p) => FileUtility.ToRelativePath(BaseDirectory(se), Arg(p, 0)));
		}
	}
}
