/*
 * A table bound to a file path, taken from the database's EditPath at construction, that tracks
 * whether it was edited and holds options for the file. Merge and Delete call the base and then
 * set the modified flag, which only ResetModify clears. The password is held in a read-only
 * SecureString and turned back into a plain string on each read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;

namespace EvreMex.Database
{
    public class FirebirdTableFile : FirebirdTable
    {
        private bool modified;
        private string filepath;
        private SecureString password;

        public bool Modified { get { return modified; } }

        bool compress = true;

        public FirebirdTableFile(Firebird database, string tablename)
            : base(database, tablename)
        {
            this.filepath = database.EditPath;
            this.modified = false;
        }

        public void ResetModify()
        {
            this.modified = false;
        }

        public override bool Merge(int number, List<DictionaryEntry> entries)
        {
            bool res = base.Merge(number, entries);
            // The flag is set even when the base merge returns false.
            this.modified = true;
            return res;
        }

        public override void Delete(int id)
        {
            base.Delete(id);
            this.modified = true;
        }

        public override string EditPath
        {
            get
            {
                return filepath;
            }
        }

        public string FilePath
        {
            get { return filepath; }
            set { filepath = value; }
        }

        public bool Compress
        {
            get { return compress; }
            set { compress = value; }
        }

        public string Password
        {
            get
            {
                if (password == null) return string.Empty;

                // Copies the secret into an unmanaged BSTR, builds a managed string from it, and
                // then zeroes and frees the BSTR; the returned string stays in managed memory.
                IntPtr ptrbstr = Marshal.SecureStringToBSTR(password);
                string mystring = Marshal.PtrToStringBSTR(ptrbstr);
                Marshal.ZeroFreeBSTR(ptrbstr);

                return mystring;
            }
            set
            {
                // Null or empty clears the password, and the getter then returns an empty string.
                if (string.IsNullOrEmpty(value))
                {
                    password = null;
                    return;
                }

                password = new SecureString();
                foreach (char c in value)
                {
                    password.AppendChar(c);
                }
                password.MakeReadOnly();
            }
        }
    }
}
