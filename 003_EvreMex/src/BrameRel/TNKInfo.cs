/*
 * Starts tnkinfo.exe beside the running program only when its MD5 digest matches a built-in
 * 16-byte value, passing the current process id as its argument; on a mismatch the whole process
 * exits instead.
 */
using System;
using System.IO;

using System.Security.Cryptography;

namespace BrameRel
{
    public class TNKInfo
    {
        public static void Launch()
        {
            // GetDirectoryName drops BaseDirectory's trailing separator, so one is added back.
            string fullPath = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + Path.DirectorySeparatorChar + "tnkinfo.exe";
            byte[] md5code = new byte[] { 0x3b, 0xe3, 0x88, 0x48, 0xff, 0xd1, 0xba, 0x7f, 0xd3, 0x60, 0xd1, 0xf6, 0x3b, 0x07, 0x3f, 0xe9 };

            // A missing file throws here before any hash check.
            FileStream fs = new FileStream(fullPath, FileMode.Open, FileAccess.Read);
            MD5 md5 = MD5.Create();
            byte[] code = md5.ComputeHash(fs);
            fs.Close();
            for (int i = 0; i < 16; ++i)
            {
                if (code[i] != md5code[i])
                {
                    // Exit ends the process with code 0, so the return below is never reached.
                    Environment.Exit(0);
                    return;
                }
            }
            System.Diagnostics.Process.Start(fullPath, System.Diagnostics.Process.GetCurrentProcess().Id.ToString());
        }
    }
}
