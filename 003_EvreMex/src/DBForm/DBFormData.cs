using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Text;
using EvreMex.Database;
using EvreMex.Plugin;
using EvreMex.Tool;

namespace EvreMex.DBForm
{
	#region DBFormData (カード型フォームの生成データを作成します)

	/// <summary>
	/// カード型フォームの生成データ
	/// </summary>
	public class DBFormData
	{
		/// <summary>カード型フォームのスクリプト コード</summary>
		private string scriptcode;

		/// <summary>カード型フォーム自身</summary>
		public DBFormParts form;
		/// <summary>フォーム上に存在する部品郡</summary>
		private List<DBPartsOnForm> parts;
		/// <summary>カード型フォーム上の属性リスト</summary>
		private Dictionary<DBAttrType, string> attributes;

		#region パブリック プロパティ
		/// <summary>カード型フォームのスクリプト コード</summary>
		public string ScriptCode { get { return scriptcode; } }

		/// <summary>フォーム上に存在する第１階層部品郡</summary>
		public List<DBPartsOnForm> Parts
		{
			get { return parts; }
		}

		/// <summary>カード型フォーム上の属性リスト</summary>
		public Dictionary<DBAttrType, string> Attributes
		{
			get { return attributes; }
		}
		#endregion

		/// <summary>
		/// データ ストリームからカード型フォーム用のデータを作成します
		/// </summary>
		/// <param name="stream">フォーム定義が書かれているstream</param>
		public DBFormData(Stream stream)
		{
			byte[] define;
			SplitFormDefine(stream, out define, out scriptcode, out attributes);
			// A null table means the form is being designed, so no columns are created.
			CreateDefine(define, null);
		}

		/// <summary>
		/// データベースから取得したデータで、カード型フォーム用のデータを作成します
		/// </summary>
		/// <param name="table">フォーム定義が格納されたデータベース テーブル</param>
		public DBFormData(FirebirdTable table)
		{
			byte[] define;
			table.ReadFormDefine(out define, out attributes, out scriptcode);
			CreateDefine(define, table);
		}

		#region エントリ属性を抽出する
		/// <summary>すべての部品を列挙します</summary>
		public List<DBPartsOnForm> EnumAllParts()
		{
			List<DBPartsOnForm> list = new List<DBPartsOnForm>();
			EnumParts(list,parts);
			return list;
		}

		/// <summary>すべての部品を列挙します</summary>
		private void EnumParts(List<DBPartsOnForm> list, List<DBPartsOnForm> parts)
		{
			// Descends into tab pages so that nested parts come right after their tab,
			// depth-first.
			foreach (DBPartsOnForm p in parts)
			{
				list.Add(p);
				if (p is DBTabParts)
				{
					DBTabParts tab = (DBTabParts)p;
					foreach (TabPageData page in tab.Pages)
						EnumParts(list, page.parts);
				}
			}
		}
		#endregion

		/// <summary>
		/// データベースからカード型フォーム用のデータを作成します
		/// </summary>
		/// <param name="buffer">フォーム定義のバイナリ データ</param>
		private void CreateDefine(byte[] buffer, FirebirdTable table)
		{
			MemoryStream memory = null;
			try
			{
				memory = new MemoryStream(buffer);
				CreateDefine(memory, table);
			}
			finally
			{
				if (memory != null) memory.Close();
			}
		}

		/// <summary>
		/// フォーム定義データからカード型フォーム用のデータを作成します
		/// </summary>
		/// <param name="stream">フォーム定義データ</param>
		private void CreateDefine(Stream stream,FirebirdTable table)
		{
			BinaryReader r = new BinaryReader(stream);
			parts = new List<DBPartsOnForm>();
			DBPartsOnForm p;
			byte code;
			while (true)
			{
				code = r.ReadByte();
				if (code == 255) break; // 終了
				// The block length is read before parsing and is used only to skip unknown part
				// types.
				uint blocklength = r.ReadUInt32();

				if (code == 0) // フォーム自身
					form = new DBFormParts(r,table);
				else // 部品
				{
					// Part constructors read up to their own 255 terminator; they do not use
					// blocklength.
					p = CreateParts(code, r);
					if (p != null)
						parts.Add(p);
					else // 解析できなかったら飛ばす
						r.BaseStream.Seek(blocklength, SeekOrigin.Current);
				}
			}
			// 終わったら個別のテーブルを作る
			if (table != null) // データベースから接続するときは常にテーブルがある
			{
				List<DBPartsOnForm> allparts = EnumAllParts();
				List<SQLTypeDefine> defines = new List<SQLTypeDefine>(); // テーブル タイプ
				// One column per part in all tab levels; sub-tables are created before the main
				// table.
				foreach (DBPartsOnForm part in allparts)
				{
					defines.Add(part.SQLTypeDefine);
					part.CreateSubTable(table);
				}
				table.Create(defines);
			}
		}

		/// <summary>
		/// カード型フォームの新規作成ファイルを分解します
		/// </summary>
		/// <param name="define">フォームの定義だけ出力したデータ</param>
		/// <param name="scode">スクリプト コード</param>
		/// <param name="attributes">カード型フォーム上の属性リスト</param>
		public static void SplitFormDefine(Stream input, out byte[] define, out string scode, out Dictionary<DBAttrType, string>attributes)
		{
			BinaryReader reader = new BinaryReader(input);
			// The template version header is consumed and its value discarded.
			FileUtility.GetVVTempleteVersion(reader);

			scode = null;
			attributes = new Dictionary<DBAttrType, string>();

			MemoryStream data = null;
			try
			{
				data = new MemoryStream();
				BinaryWriter writer = new BinaryWriter(data);
				while (true) // 要素ブロック
				{
					byte attriblockid = reader.ReadByte();
					writer.Write(attriblockid);
					if (attriblockid == 255) break; // 終了
					uint len = reader.ReadUInt32();
					writer.Write(len);
					// Block 0 is rewritten without attributes (3) and script (4); the copied len
					// then no longer matches its shortened contents.
					if (attriblockid == 0) // フォーム定義本体
					{
						while (true)
						{
							byte attriid = reader.ReadByte();
							if (attriid == 255)
							{
								writer.Write((byte)255);
								break; // 本文終了
							}
							uint attrilen = reader.ReadUInt32();
							if (attriid == 3) // 属性
							{
								while (true)
								{
									byte attribid = reader.ReadByte();
									if (attribid == 255)
										break;
									else // 属性
									{
										uint attriblen = reader.ReadUInt32();
										string attribvalue = Encoding.UTF8.GetString(reader.ReadBytes((int)attriblen));
										DBAttrType attrid;
										switch (attribid)
										{
											// The ids follow the form editor's attribute block (PartsListExport.WriteFormData).
											case 0: attrid = DBAttrType.Title; break;
											case 1: attrid = DBAttrType.Category; break;
											case 2: attrid = DBAttrType.Main; break;
											case 3: attrid = DBAttrType.ImagePath; break;
											case 4: attrid = DBAttrType.Date1; break;
											case 5: attrid = DBAttrType.Date2; break;
											// Unknown attribute ids are read and dropped, and a
											// later duplicate id overwrites an earlier one.
											default: continue;
										}
										attributes[attrid] = attribvalue;
									}
								}
								continue;
							}
							if (attriid == 4) // スクリプト コード
								scode = Encoding.UTF8.GetString(reader.ReadBytes((int)attrilen));
							else // 不明
							{
								writer.Write(attriid);
								writer.Write(attrilen);
								writer.Write(reader.ReadBytes((int)attrilen));
							}
						}
					}
					else
						writer.Write(reader.ReadBytes((int)len)); // 本文部
				}
				define = data.ToArray();
			}
			finally
			{
				// data is always set before any exception can occur, so Close is not reached on
				// null.
				data.Close();
			}
		}

		/// <summary>
		/// フォーム部品の生成パーサを呼び出します
		/// </summary>
		/// <param name="code">コード属性</param>
		/// <param name="r">バッファからの読み込み</param>
		/// <returns>生成された部品</returns>
		public static DBPartsOnForm CreateParts(byte code, BinaryReader r)
		{
			DBPartsOnForm p=null;
			// Any byte is cast; codes with no matching type return null so the caller can skip the
			// block.
			PartsType type = (PartsType)code;
			switch (type)
			{
				case PartsType.Label: p = new DBLabelParts(r); break;
				case PartsType.SimpleText: p = new DBTextParts(r); break;
				case PartsType.MaskedText: p = new DBMaskParts(r); break;
				case PartsType.Calendar: p = new DBCalendarParts(r); break;
				case PartsType.CheckBox: p = new DBCheckParts(r); break;
				case PartsType.ComboBox: p = new DBComboParts(r); break;
				case PartsType.RadioList: p = new DBRadioParts(r); break;
				case PartsType.FileViewer: p = new DBFileViewerParts(r); break;
				case PartsType.HTMLEditor: p = new DBHTMLEditorParts(r); break;
				case PartsType.WebBrowser: p = new DBWebBrowserParts(r); break;
				case PartsType.Button: p = new DBButtonParts(r); break;
				case PartsType.CodeEditor: p = new DBCodeEditorParts(r); break;
				case PartsType.Tab: p = new DBTabParts(r); break;
				case PartsType.InternalList: p = new DBInternalListParts(r); break;
				case PartsType.Calculation: p = new DBCalculateParts(r); break;
				default: break;
			}
			return p;
		}
	}
	#endregion
}
