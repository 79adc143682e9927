/*
 * Static file helpers: extension constants, shared maps of save and load background workers keyed
 * by string, a password-keyed encrypting or decrypting stream, conversion between absolute and
 * relative paths, XML text lookup, and template header reading. The static constructor fixes the
 * configuration folder once, and the path properties build on it.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Windows.Forms;



using System.ComponentModel;

using System.Security.Cryptography;
using System.Collections.Generic;

namespace EvreMex.Tool
{
	public class FileUtility
	{
		public static readonly string EXT_VVCARD = ".vvcrd";
		public static readonly string EXT_VVTMP = ".vvtmp";
		public static readonly string EXT_VVFRM = ".vvfrm";
		public static readonly string EXT_VV = ".vv";
		public static readonly string EXT_VVSCM = ".vvscm";
		public static readonly string EXT_JS = ".js";
		public static readonly string EXT_VVPRT = ".vvprt";
		public static readonly string EXT_VVSKN = ".vvskn";

		// workerの管理はこのクラスで行う
		private static Dictionary<string, BackgroundWorker> savehash = new Dictionary<string, BackgroundWorker>();
		public static Dictionary<string, BackgroundWorker> SaveHash
		{
			get{return savehash;}
		}
		private static Dictionary<string, BackgroundWorker> loadhash = new Dictionary<string, BackgroundWorker>();
		public static Dictionary<string, BackgroundWorker> LoadHash
		{
			get{return loadhash;}
		}

		// 複合ストリームを作成する
		public static CryptoStream CreateCryptoStream(Stream basestream, bool encrypto, string password)
		{
			if (password == null || password == string.Empty)
			{
				return null;	// passwordがなければnull
			}
			// ASCII encoding turns any non-ASCII character into '?', and MD5 always yields 16
			// bytes, so any password becomes a 128-bit key.
			byte[] k = Encoding.ASCII.GetBytes(password);
			MD5 md5 = MD5.Create();
			// md5でハッシュ取ってkeyに使う
			// 16byte, 128Bit長の鍵になる (AES-128)
			k = md5.ComputeHash(k);

			Rijndael rijndael = Rijndael.Create();
			// Zero padding fills the last 24-byte block with zero bytes, and decryption does not
			// remove them, so decrypted data can end with up to 23 extra zeros.
			rijndael.Padding = PaddingMode.Zeros;
			rijndael.BlockSize = 192;
			rijndael.Key = k;
			rijndael.IV = new byte[24];	// blocksizeが192Bitなら24byte

			// The encrypting stream writes through to basestream and emits its last block only
			// when it is disposed or FlushFinalBlock is called. The decrypting stream reads from
			// basestream.
			if(encrypto)	// 暗号化
			{
				return new CryptoStream(basestream, rijndael.CreateEncryptor(), CryptoStreamMode.Write);
			}
			else	// 複合化
			{
				return new CryptoStream(basestream, rijndael.CreateDecryptor(), CryptoStreamMode.Read);
			}
		}

		// 絶対パスから相対パスを作成
		public static string ToRelativePath(string basefolder, string targetpath)
		{
			try
			{
				// For example, base C:\a\b\ and target C:\a\c\d.txt give ..\c\d.txt. Without the
				// trailing separator, b counts as a file name and the result is c\d.txt. Input
				// that Uri rejects returns the target unchanged.
				Uri baseUri = new Uri(basefolder);
				Uri targetUri = new Uri(targetpath);

				// 相対URIを得る
				string relative = baseUri.MakeRelativeUri(targetUri).ToString();
				//デコードしつつスラッシュを通常に直す
				return Uri.UnescapeDataString(relative).Replace('/', Path.DirectorySeparatorChar);
			}
			catch(Exception)
			{	// 何かの理由で失敗したら普通に返してみる…
				return targetpath;
			}
		}

		//相対パスをから絶対パスを作成
		public static string ToAbsolutePath(string basepath, string targetpath)
		{
			try
			{
				if(Path.IsPathRooted(targetpath))	// 相対パスでなければそのまま返そう
				{
					return targetpath;
				}
				// basepath is taken as a file, so C:\a\doc.vv with ..\x.js gives C:\x.js. A bare
				// name yields an empty directory, which fails the index below, so targetpath comes
				// back unchanged.
				string basedir = Path.GetDirectoryName(basepath);
				if(basedir == null)
				{	// 見つからなかったらとりあえずそのままファイルであると思い込む…
					basedir = basepath;
				}
				if(basedir[basedir.Length - 1] != Path.DirectorySeparatorChar)
				{	// 基準パスの終端にディレクトリ区切り文字がなかったら追加しておく
					basedir += Path.DirectorySeparatorChar;
				}
				Uri baseDir = new Uri(basedir);
				Uri target = new Uri(baseDir, targetpath);

				return target.LocalPath;
			}
			catch(Exception)
			{
				return targetpath;
			}
		}

		public static string GetXmlInnerText(XmlNode node, string name)
		{
			// Gives the text of the first node matching the XPath relative to node, or an empty
			// string when none matches.
			node = node.SelectSingleNode(name);
			if (node != null)
			{
				return node.InnerText;
			}
			else
			{
				return string.Empty;
			}
		}

		public static UInt16 GetVVTempleteVersion(BinaryReader r)
		{	// streamから直接取るので秘匿連番などには対応しない
			byte[] header = Encoding.ASCII.GetBytes("VVTPL");
			byte[] t = new byte[header.Length];
			// A short stream leaves zeros in t and so fails the check. The reader advances 7 bytes
			// in all, and the version is read little-endian.
			r.Read(t, 0, t.Length);
			for(int i = 0; i < t.Length ; i++)
			{	// ヘッダー判定
				if(t[i] != header[i])
				{
					throw new NotSupportedException();	// VVTPL以外だったら例外
				}
			}
			return r.ReadUInt16();
		}

		private static readonly string confpath = "configure.xml";

		private static string configdir;
		public static string ConfigDir
		{
			get
			{ // configがあるディレクトリ
				return configdir;
			}
		}
		public static string SchemeDir
		{	// 添付スキーマのディレクトリ
			get
			{
				return Path.GetDirectoryName(Application.ExecutablePath) + Path.DirectorySeparatorChar + "Scheme" + Path.DirectorySeparatorChar;
			}
		}
		public static string ShortcutDefinePath
		{
			get
			{
				return ConfigDir + "shortcut.xml";
			}
		}
		public static string ConfigurePath
		{	// configureファイル(パスのみ)
			get
			{
				return ConfigDir + confpath;
			}
		}
		static FileUtility()
		{
			// A configure.xml beside the executable makes that folder the configuration folder;
			// otherwise EvreMex under the user's application data folder is created if needed.
			// Either way configdir ends with a separator, which the path properties rely on.
			if (string.IsNullOrEmpty(configdir))
			{
				string exedir = Path.GetDirectoryName(Application.ExecutablePath);
				if (!exedir.EndsWith(Path.DirectorySeparatorChar.ToString()))
				{
					exedir += Path.DirectorySeparatorChar;
				}
				if (File.Exists(exedir + confpath))
				{
					configdir = exedir;
					return;
				}

				// EXEのディレクトリになければ環境に移行する
				string c = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				if (!c.EndsWith(Path.DirectorySeparatorChar.ToString()))
				{
					c += Path.DirectorySeparatorChar;
				}
				c += "EvreMex" + Path.DirectorySeparatorChar;
				if (!Directory.Exists(c))
				{
					Directory.CreateDirectory(c);
				}
				configdir = c;
			}
		}
	}
}
