/*
 * Performs loose matching of Japanese text. Both the keyword and each searched string are
 * normalized character by character into a comparable form, and the normalized arrays are then
 * compared while MUSI cells are skipped. ChangeAmbi does the normalization through LCMapString and
 * the option flags, and it marks ignored characters with MUSI instead of removing them, so each
 * position in a normalized array still lines up with the same position in the original string.
 * SetSynonyms rewrites every synonym entry except the last one in sorted order into that last,
 * shortest one; it is applied to the keyword in the constructor and to the source in Search.
 * Replase runs Search with findall set so that it collects match ranges, then splices the
 * replacement into the original text at those positions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;


namespace EvreMex.Tool {
    public class AmbigiousSearch : IComparer<string> {
        /// <summary>
        /// Marks a cell to be skipped during comparison. Using a marker instead of deleting the
        /// cell keeps array length and indexes equal to those of the source string.
        /// </summary>
        private const char MUSI = '\uFFA0'; // 比較時に無視する文字の目印
        // 一致した箇所の情報を保存する構造体
        public struct CharRange {
            /// <summary>
            /// cpMin is the index of the first matched character and cpMax is the index just past
            /// the match, both in the original string, as Replase uses them with Substring.
            /// </summary>
            public int cpMin;	// 開始位置
            public int cpMax;	// 終了位置
        }


        // LCMapString のフラグ
        private const int NORM_IGNORENONSPACE = 0x00000002;
        private const int NORM_IGNORESYMBOLS = 0x00000004;

        private const int LCMAP_SIMPLIFIED_CHINESE = 0x02000000;
        private const int LCMAP_UPPERCASE = 0x00000200;
        private const int LCMAP_KATAKANA = 0x00200000;
        private const int LCMAP_FULLWIDTH = 0x00800000;

        [DllImport("kernel32", CharSet = CharSet.Unicode, EntryPoint = "LCMapString")]
        public static extern Int32 LCMapString(
          int Locale, int dwMapFlags, char[] lpSrcStr, int cchSrc,
          char[] lpDestStr, int cchDest);


        /// <summary>
        /// Each row is one vowel row, ordered by the column heads ア,カ,サ,タ,ナ,ハ,マ,ヤ,ラ,ワ. Column 0 is
        /// the bare vowel, column 2 the サ row, column 3 the タ row, column 5 the ハ row and column 7
        /// the ヤ row; the HuVu, SaTa, DouDan and IEAYa steps index these directly.
        /// </summary>
        private readonly string[] Dan = new string[] {
				"アカサタナハマヤラワ",
				"イキシチニヒミイリイ",
				"ウクスツヌフムユルウ",
				"エケセテネヘメエレエ",
				"オコソトノホモヨロヲ"
          };

        // キーワードと同義語の配列
        private char[] keyword_array;
        /// <summary>
        /// Length of the normalized keyword with trailing MUSI cells cut off; Search treats zero as
        /// no match.
        /// </summary>
        private int keyword_len;
        /// <summary>
        /// The keyword plus its synonyms, longest first, or null when no synonyms were passed.
        /// </summary>
        private string[] synonyms;

        // 文字列の比較に OS の言語コードを用いる
        private int lcid = Thread.CurrentThread.CurrentCulture.LCID;

        // LCMapString 用の作業バッファ
        private char[] tp1 = new char[2];
        /// <summary>
        /// Only index 0 of these buffers is ever written, so tp1[1] stays '\0' and the cchSrc of -1
        /// passed to LCMapString reads exactly one null-terminated character.
        /// </summary>
        private char[] tp2 = new char[2];

        // 拡張オプション
        private AmbigiousOption option;

        // 出現箇所の探索（Replace用）
        private bool findall = false;
        /// <summary>
        /// Not null only while Replase is running; Search adds ranges to it only when findall is
        /// set.
        /// </summary>
        private List<CharRange> findrange;

        public AmbigiousSearch(string keyword, string[] synonyms, AmbigiousOption option) {
            this.option = option;

            // 同義語をキーワードと結合し
            // キーワードの長さで降順にソートしておく
            if (synonyms != null && synonyms.Length > 0) {
                string[] sa = new string[synonyms.Length + 1];
                synonyms.CopyTo(sa, 1);
                sa[0] = keyword;
                // Sorting with this class's Compare puts the shortest spelling last. For example,
                // keyword "ab" with synonyms {"abcd"} gives sa = {"abcd","ab"}, so "abcd" will be
                // rewritten to "ab".
                Array.Sort(sa, this);
                this.synonyms = sa;
            }

            SetKeyword(keyword);
        }


        /// <summary>
        /// keyword_array keeps its full length; only keyword_len leaves out trailing MUSI cells.
        /// </summary>
        private void SetKeyword(string keyword) {
            keyword_array = keyword.ToCharArray();
            keyword_len = ChangeAmbi(ref keyword_array);
            SetSynonyms(ref keyword_array);
        }


        // 同義語を代入する
        private void SetSynonyms(ref char[] key) {
            if (synonyms == null || synonyms.Length == 0) {
                return;
            }

            int slen = synonyms.Length;
            // After the descending sort the last entry is the shortest, so its length is the
            // number of cells each replacement writes.
            int maxlen = synonyms[slen - 1].Length;	// 置換後の文字列長

            int i, j, m, n;
            char[][] ca = new char[slen][];

            for (i = 0; i < slen; i++) {
                ca[i] = synonyms[i].ToCharArray();
                ChangeAmbi(ref ca[i]);
            }

            int src_len = key.Length;

            for (i = 0; i < src_len; i++) {
                if (key[i] == MUSI)
                    continue;

                for (m = 0; m < slen - 1; m++) {
                    if (key[i] == ca[m][0]) {
                        int k, kmax = ca[m].Length;
                        for (k = i, j = 0; j < kmax; j++) {
                            while (k < src_len && key[k] == MUSI)	// スキップ
                                k++;
                            if (k >= src_len)
                                break;

                            if (ca[m][j] != MUSI) {
                                if (key[k] != ca[m][j])
                                    break;
                                k++;
                            }
                        }
                        // 見つかったら置換処理
                        if (j == kmax) {
                            // 置き換え後の文字列
                            for (n = 0; n < maxlen; n++)
                                key[i + n] = ca[slen - 1][n];
                            // 余分な長さは、MUSIで埋める
                            for (n = maxlen; n < kmax; n++)
                                key[i + n] = MUSI;
                            // Moves i to the end of the matched entry so that the rewritten cells
                            // are not matched again.
                            i += j - 1;	// 重複置換防止
                            break;
                        }
                    }
                }
            }
        }


        // 文字列長の降順に並べるための比較
        public int Compare(string x, string y) {
            return y.Length - x.Length;
        }


        /// <summary>
        /// Returns true at the first match unless findall is set; in that case it scans the whole
        /// string and records every non-overlapping match. The source goes through the same
        /// ChangeAmbi and SetSynonyms steps as the keyword, so both sides are compared in the same
        /// form.
        /// </summary>
        public bool Search(string source) {
            char[] key = keyword_array;
            char[] src = source.ToCharArray();
            int src_len = ChangeAmbi(ref src);

            SetSynonyms(ref src);

            if (keyword_len == 0)
                return false;
            // first is the first keyword cell that is not MUSI, and matching is only tried at
            // source positions equal to it.
            int first = 0;
            while (first < keyword_len - 1 && key[first] == MUSI)
                first++;

            for (int i = 0; i < src_len; i++) {
                if (src[i] == MUSI || src[i] != key[first])
                    continue;

                int j, k;
                // A MUSI cell in the key uses up one keyword step without using up a source
                // character. MUSI cells in the source are skipped before each comparison.
                for (k = i, j = 0; j < keyword_len; j++) {
                    while (k < src.Length && src[k] == MUSI)	// スキップ
                        k++;
                    if (k >= src.Length)
                        break;

                    if (key[j] != MUSI) {
                        if (src[k] != key[j])
                            break;
                        k++;
                    }
                }
                // 見つかった
                if (j == keyword_len) {
                    if (findall) {
                        // Extends the range over the MUSI cells that follow the match, so the
                        // replaced span also covers characters that normalization marked as
                        // ignorable.
                        while (k < src.Length && src[k] == MUSI)	// MUSIはkeyに含まれない
                            k++;

                        // 見つかった場所の取得
                        findrange.Add(new CharRange() { cpMin = i, cpMax = k });
                    }
                    else {
                        return true;
                    }
                }
                // After a match, skips past it so matches do not overlap.
                if (j == keyword_len && k > i)
                    i = k - 1;	// 重複置換防止
            }

            // In findall mode the result is whether any range was recorded.
            if (findall) {
                if (findrange.Count > 0) {
                    return true;
                }
            }

            return false;
        }


        // 内部で使われるメソッド

        // 文字列の正規化
        // 先にすべて同じ文字列に変更しておき、あとで比較する

        private readonly static string KanaKigo = "ーｰゝ々ゞヽヾ";
        /// <summary>
        /// Komozi and Omozi are parallel strings: the small kana at an index in Komozi maps to the
        /// full-size kana at the same index in Omozi, so ャ becomes ヤ.
        /// </summary>
        private readonly static string Komozi = "ァィゥェォヵヶッャュョヮヰヱ";
        private readonly static string Omozi = "アイウエオカケツヤユヨワイエ";
        /// <summary>
        /// For the first ten characters the index is the digit value; 壱, 弐 and 参 sit at indexes 10
        /// to 12 and are mapped to 1 to 3.
        /// </summary>
        private readonly static string Kansuzi = "〇一二三四五六七八九壱弐参";



        /// <summary>
        /// Converts one character to full-width uppercase katakana and then to a full-size kana,
        /// which is the same last step ChangeAmbi applies. This lets look-ahead characters be
        /// compared with Dan before the main loop reaches them.
        /// </summary>
        private char ChangeKana(char key) {
            tp1[0] = key;
            LCMapString(lcid, (LCMAP_KATAKANA | LCMAP_FULLWIDTH | LCMAP_UPPERCASE), tp1, -1, tp2, 2);

            int pos = Komozi.IndexOf(tp2[0]);
            if (pos != -1) {
                return Omozi[pos];
            }
            else {
                return tp2[0];
            }
        }



        // 文字の正規化
        // 先にすべて同じ文字列に変更しておき、あとで比較する
        private int ChangeAmbi(ref char[] key) {
            int i;
            int slen = key.Length;

            for (i = 0; i < slen; i++) {
                // Leaves cells that are already MUSI unchanged, including cells marked by a
                // look-ahead step for an earlier character.
                if (key[i] == '\r' || key[i] == MUSI) {	// (\r\n対策)
                    continue;
                }

                // 促音を無視する
                if ((option & AmbigiousOption.DblConsonant) != 0) {
                    if (key[i] == 'っ' || key[i] == 'ッ' || key[i] == 'ｯ') {
                        key[i] = MUSI;
                        continue;
                    }
                }


                // 濁点などの非スペーシング文字を無視する
                tp1[0] = key[i];
                LCMapString(lcid,
                            NORM_IGNORENONSPACE,
                            tp1, -1, tp2, 2);
                // Marks a character to be skipped when it maps to nothing once non-spacing marks
                // are ignored.
                if (tp2[0] == 0) {
                    key[i] = MUSI;
                    continue;
                }

                key[i] = tp2[0];

                // 拡張オプションの設定
                //

                // 簡体字に揃える
                if ((option & AmbigiousOption.Chinese) != 0) {
                    tp1[0] = key[i];
                    LCMapString(lcid, LCMAP_SIMPLIFIED_CHINESE,
                                tp1, -1, tp2, 2);
                    key[i] = tp2[0];
                }


                // 記号を無視する
                if ((option & AmbigiousOption.Symbol) != 0) {
                    tp1[0] = key[i];
                    LCMapString(lcid, NORM_IGNORESYMBOLS, tp1, -1, tp2, 2);
                    if (tp2[0] == 0) {
                        key[i] = MUSI;
                        continue;
                    }
                }


                // 長音記号、繰り返し記号を無視する
                if ((option & AmbigiousOption.KanaSymbol) != 0) {
                    // Tests tp2[0], the output of the most recent LCMapString call, against
                    // KanaKigo.
                    if (KanaKigo.IndexOf(tp2[0]) != -1) {
                        key[i] = MUSI;
                        continue;
                    }
                }

                // カタカナ・全角・大文字に揃え、小書きのかなは大書きにする
                tp1[0] = key[i];
                LCMapString(lcid,
                            (LCMAP_KATAKANA | LCMAP_FULLWIDTH | LCMAP_UPPERCASE),
                            tp1, -1, tp2, 2);
                key[i] = tp2[0];
                tp1[0] = key[i];
                int n = Komozi.IndexOf(tp1[0]);
                if (n != -1) {
                    key[i] = Omozi[n];
                }


                // 漢数字を全角数字に揃える
                if ((option & AmbigiousOption.KanSuzi) != 0) {
                    tp1[0] = key[i];
                    n = Kansuzi.IndexOf(tp1[0]);
                    if (n != -1) {
                        if (tp2[0] == '\uF96B') {
                            tp2[0] = '参';
                        }

                        // For example, 三 is at index 3 and gives 0xFF10 + 3, the full-width '３'; 弐
                        // is at index 11, is reduced by 9 to 2, and gives '２'.
                        tp2[0] = (char)n;
                        if (tp2[0] >= (char)10) {
                            tp2[0] -= (char)0x0009;
                        }
                        tp2[0] += (char)0xff10;
                        key[i] = tp2[0];
                    }
                }


                // ウ・フに母音が続く場合はハ行として扱う
                if ((option & AmbigiousOption.HuVu) != 0)
                {
                    // For example, in ファ the small ァ after フ becomes ア through ChangeKana, which
                    // equals Dan[0][0]. The ア is marked MUSI and フ is replaced by Dan[0][5], ハ. If
                    // a voiced or semi-voiced mark sits between them, the mark is marked MUSI and
                    // the character after it is checked instead.
                    if (key[i] == 'ウ' || key[i] == 'フ') // ウ フ
                    {
                        int k = i + 1;
                        if (k == slen) {
                            // Leaving the loop here also skips the later option steps for this
                            // last character.
                            break;
                        }

                        key[k] = ChangeKana(key[k]);
                        // 濁点・半濁点は無視する
                        if (key[k] == '゛' || key[k] == '゜') {
                            key[k] = MUSI;
                            k++;
                            if (k == slen) {
                                break;
                            }

                            key[k] = ChangeKana(key[k]);
                        }

                        for (n = 0; n < Dan.Length; n++) {
                            if (Dan[n][0] == key[k]) {
                                key[k] = MUSI;
                                key[i] = Dan[n][5];
                                break;
                            }
                        }
                    }

                    // Runs the same check again, with an offset from i, when the cell is still ウ
                    // or フ after the first block.
                    if (key[i] == 'ウ' || key[i] == 'フ') { // ウ フ
                        int k = 1;
                        if (i + k == slen) {
                            break;
                        }

                        key[i + k] = ChangeKana(key[i + k]);
                        if (key[i + k] == '゛' || key[i + k] == '゜') {
                            key[i + k] = MUSI;
                            k++;
                            if (i + k == slen) {
                                break;
                            }

                            key[i + k] = ChangeKana(key[i + k]);
                        }

                        for (n = 0; n < Dan.Length; n++) {
                            if (Dan[n][0] == key[i + k]) {
                                key[i + k] = MUSI;
                                key[i] = Dan[n][5];
                                break;
                            }
                        }
                    }
                }

                // さ行とた行を一致と判定する
                if ((option & AmbigiousOption.SaTa) != 0) {
                    // Maps the サ column (index 2) to the タ column (index 3) of the same row, so シ
                    // becomes チ and the サ and タ rows compare equal.
                    for (n = 0; n < Dan.Length; n++) {
                        if (Dan[n][2] == key[i]) {
                            key[i] = Dan[n][3];
                            break;
                        }
                    }
                }


                // 同じ段の母音が続く場合は母音を無視する
                if ((option & AmbigiousOption.DouDan) != 0) {
                    // When the character belongs to row n and the next non-MUSI cell is that row's
                    // bare vowel, the vowel is marked MUSI. In カア the ア is dropped, so カア matches
                    // カ.
                    for (n = 0; n < 5; n++) {
                        if (Dan[n].IndexOf(key[i]) != -1) {
                            while (i + 1 < slen && key[i + 1] == MUSI) {
                                i++;
                            }

                            if (i + 1 == slen) {
                                break;
                            }

                            key[i + 1] = ChangeKana(key[i + 1]);
                            if (key[i + 1] != Dan[n][0]) {
                                break;
                            }

                            key[i + 1] = MUSI;
                            i++;
                        }
                    }
                }

                // IEAYa
                if ((option & AmbigiousOption.IEAYa) != 0) {
                    // For a character in the イ row or the エ row, a following bare vowel is
                    // replaced by the ヤ-column character of that vowel's row. In キア the ア becomes
                    // Dan[0][7], ヤ, so キア matches キヤ.
                    tp1[0] = key[i];
                    n = Dan[1].IndexOf(key[i]);
                    if (n == -1) {
                        n = Dan[3].IndexOf(key[i]);
                    }

                    if (n != -1) {
                        int k = 1;
                        // Advances i itself over MUSI cells, so that i + k points at the next real
                        // character.
                        while (i + k < slen && key[i + k] == MUSI) {
                            i++;
                        }

                        if (i + k == slen) {
                            break;
                        }

                        key[i + k] = ChangeKana(key[i + k]);

                        // 濁点・半濁点は無視する
                        if (key[i + k] == '゛' || key[i + k] == '゜') {
                            key[i + k] = MUSI;
                            k++;
                            if (i + k == slen) {
                                break;
                            }

                            key[i + k] = ChangeKana(key[i + k]);
                        }

                        for (n = 0; n < Dan.Length; n++) {
                            if (key[i + k] == Dan[n][0]) {
                                key[i + k] = Dan[n][7];
                                i += k;
                                break;
                            }
                        }
                    }
                }


            }

            // 末尾Musi文字をカット
            slen = key.Length;
            // Trailing MUSI cells are left out of the returned length, but the array keeps its
            // full size.
            while (slen > 0 && key[slen - 1] == MUSI)
                slen--;

            return slen;
        }


        // 指定文字列の置換を行う
        public string Replase(string originstr, string newstr) {
            findall = true;
            findrange = new List<CharRange>();

            if (!Search(originstr)) {
                // Resetting findall and findrange on both paths puts Search back into first-match
                // mode for later callers.
                findall = false;
                findrange = null;
                return originstr;
            }

            int pos = 0;
            StringBuilder builder = new StringBuilder();
            foreach (CharRange crg in findrange) {
                if (pos != crg.cpMin) {
                    builder.Append(originstr.Substring(pos, crg.cpMin - pos));
                }
                builder.Append(newstr);
                pos = crg.cpMax;
            }
            // Copies whatever follows the last match; this is empty when the match ends the
            // string.
            builder.Append(originstr.Substring(pos, originstr.Length - pos));

            findall = false;
            findrange = null;

            return builder.ToString();
        }
    }
}
