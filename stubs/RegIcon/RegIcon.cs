// Stand-in for RegIcon.exe, the file-association helper that ConfigForm (btnExt) starts from the
// exe's folder as "RegIcon.exe /regicon <exe>" or "/unregicon <exe>".
// It registers .vv under HKEY_CLASSES_ROOT (Mono's registry, which ConfigForm reads back) and, for
// the desktop, a MIME type and a .desktop entry through xdg-utils.
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace RegIcon
{
	static class Program
	{
		const string Ext = ".vv";
		const string ProgId = "EvreMex.vv";
		const string Mime = "application/x-evremex-vv";
		const string Desktop = "evremex.desktop";

		static int Main(string[] args)
		{
			if (args.Length < 2) return 1;
			string exe = args[1];
			string data = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			string mimefile = Path.Combine(data, "mime", "packages", "evremex-vv.xml");
			string deskfile = Path.Combine(data, "applications", Desktop);
			try
			{
				if (args[0] == "/regicon")
				{
					using (RegistryKey k = Registry.ClassesRoot.CreateSubKey(Ext)) k.SetValue("", ProgId);
					using (RegistryKey k = Registry.ClassesRoot.CreateSubKey(ProgId + @"\shell\open\command"))
						k.SetValue("", "mono \"" + exe + "\" \"%1\"");
					Directory.CreateDirectory(Path.GetDirectoryName(mimefile));
					File.WriteAllText(mimefile,
						"<?xml version=\"1.0\"?>\n<mime-info xmlns=\"http://www.freedesktop.org/standards/shared-mime-info\">\n" +
						"  <mime-type type=\"" + Mime + "\"><comment>EvreMex database</comment><glob pattern=\"*" + Ext + "\"/></mime-type>\n</mime-info>\n");
					Directory.CreateDirectory(Path.GetDirectoryName(deskfile));
					File.WriteAllText(deskfile,
						"[Desktop Entry]\nType=Application\nName=EvreMex\nExec=mono \"" + exe + "\" %f\nMimeType=" + Mime + ";\nNoDisplay=true\n");
					Run("update-mime-database", "\"" + Path.GetDirectoryName(Path.GetDirectoryName(mimefile)) + "\"");
					Run("xdg-mime", "default " + Desktop + " " + Mime);
				}
				else if (args[0] == "/unregicon")
				{
					if (Registry.ClassesRoot.OpenSubKey(Ext) != null) Registry.ClassesRoot.DeleteSubKeyTree(Ext);
					if (Registry.ClassesRoot.OpenSubKey(ProgId) != null) Registry.ClassesRoot.DeleteSubKeyTree(ProgId);
					if (File.Exists(mimefile)) File.Delete(mimefile);
					if (File.Exists(deskfile)) File.Delete(deskfile);
					Run("update-mime-database", "\"" + Path.GetDirectoryName(Path.GetDirectoryName(mimefile)) + "\"");
				}
				else return 1;
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(ex.Message);
				return 1;
			}
			return 0;
		}

		/// <summary>Runs a desktop tool if it is there; a missing tool leaves only the registry entry.</summary>
		static void Run(string file, string args)
		{
			try
			{
				using (Process p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false }))
					p.WaitForExit();
			}
			catch (Exception) { }
		}
	}
}
