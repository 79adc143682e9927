/*
 * kernel32.dll の LCMapString (Unicode 版) の代替です。
 * Mono (Linux) には kernel32 がないため、EvreMex.Lib.dll.config の dllmap で
 * kernel32 をこのライブラリ (libwin32stub.so) に向けます。
 * AmbigiousSearch (あいまい検索) が渡すフラグの変換を UTF-16 の上で行います:
 *   LCMAP_HIRAGANA / LCMAP_KATAKANA   ひらがな <-> カタカナ
 *   LCMAP_HALFWIDTH / LCMAP_FULLWIDTH 半角 <-> 全角 (英数記号・空白・カタカナ、ｶﾞ -> ガ)
 *   LCMAP_LOWERCASE / LCMAP_UPPERCASE 小文字 <-> 大文字 (ラテン・ギリシャ・キリル・全角英字)
 *   NORM_IGNORENONSPACE               濁点・アクセント等の非スペーシング文字を除く (が -> か, é -> e)
 *   NORM_IGNORESYMBOLS                記号・句読点・空白を除く
 * LCMAP_SIMPLIFIED_CHINESE (繁体字 -> 簡体字) の対応表は持たず、文字はそのまま返します。
 * ロケール (Locale) は見ません。
 */
#include <stdint.h>
#include <stddef.h>
#include <stdlib.h>

#include "nonspace.h"
#include "halfkana.h"

typedef uint16_t WCHAR;

#define NORM_IGNORENONSPACE 0x00000002
#define NORM_IGNORESYMBOLS  0x00000004
#define LCMAP_LOWERCASE     0x00000100
#define LCMAP_UPPERCASE     0x00000200
#define LCMAP_HIRAGANA      0x00100000
#define LCMAP_KATAKANA      0x00200000
#define LCMAP_HALFWIDTH     0x00400000
#define LCMAP_FULLWIDTH     0x00800000

#define NTABLE (sizeof(nonspace_table) / sizeof(nonspace_table[0]))

/* 分解すると c になる文字 (基底 base, 差 diff) があるか */
static int composed_of(WCHAR base, int diff)
{
	size_t i;
	for (i = 0; i < NTABLE; i++)
		if (nonspace_table[i][0] == base + diff && nonspace_table[i][1] == base)
			return 1;
	return 0;
}

static WCHAR strip_nonspace(WCHAR c)
{
	size_t i;
	for (i = 0; i < NTABLE; i++)
		if (nonspace_table[i][0] == c)
			return nonspace_table[i][1];
	return c;
}

static int is_nonspace(WCHAR c)
{
	return (c >= 0x0300 && c <= 0x036F) || (c >= 0x0483 && c <= 0x0489) ||
	       (c >= 0x1AB0 && c <= 0x1AFF) || (c >= 0x1DC0 && c <= 0x1DFF) ||
	       (c >= 0x20D0 && c <= 0x20FF) || c == 0x3099 || c == 0x309A ||
	       (c >= 0xFE20 && c <= 0xFE2F);
}

static int is_symbol(WCHAR c)
{
	if (c <= 0x20) return 1;
	if (c < 0x7F) return !((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'));
	if (c >= 0x7F && c <= 0xBF) return c != 0xAA && c != 0xB5 && c != 0xBA && !(c >= 0xB2 && c <= 0xB3) && c != 0xB9 && !(c >= 0xBC);
	if (c == 0xD7 || c == 0xF7) return 1;
	if (c >= 0x2000 && c <= 0x206F) return 1;          /* 一般句読点 */
	if (c >= 0x20A0 && c <= 0x20CF) return 1;          /* 通貨記号 */
	if (c >= 0x2100 && c <= 0x214F) return 1;          /* 文字様記号 */
	if (c >= 0x2190 && c <= 0x2BFF) return 1;          /* 矢印・数学記号・罫線・図形 */
	if (c >= 0x3000 && c <= 0x303F) return !(c == 0x3005 || c == 0x3006 || c == 0x3007 || (c >= 0x3021 && c <= 0x3029) || (c >= 0x3031 && c <= 0x3035));
	if (c == 0x30FB || c == 0x309B || c == 0x309C) return 1;
	if (c >= 0xFF01 && c <= 0xFF0F) return 1;
	if (c >= 0xFF1A && c <= 0xFF20) return 1;
	if (c >= 0xFF3B && c <= 0xFF40) return 1;
	if (c >= 0xFF5B && c <= 0xFF65) return 1;
	if (c >= 0xFFE0 && c <= 0xFFEE) return 1;
	return 0;
}

static WCHAR to_upper(WCHAR c)
{
	if (c >= 'a' && c <= 'z') return c - 0x20;
	if (c >= 0xFF41 && c <= 0xFF5A) return c - 0x20;
	if (c >= 0xE0 && c <= 0xFE && c != 0xF7) return c - 0x20;
	if (c == 0xFF) return 0x178;
	if (c >= 0x100 && c <= 0x17F && c != 0x131 && c != 0x138 && c != 0x149) {
		/* Latin Extended-A: 大文字・小文字が隣り合う (0x139..0x148, 0x179..0x17E は奇数が大文字) */
		if ((c >= 0x139 && c <= 0x148) || (c >= 0x179 && c <= 0x17E))
			return (c & 1) ? c : c - 1;
		return (c & 1) ? c - 1 : c;
	}
	if (c >= 0x3B1 && c <= 0x3C9 && c != 0x3C2) return c - 0x20;
	if (c >= 0x430 && c <= 0x44F) return c - 0x20;
	if (c >= 0x450 && c <= 0x45F) return c - 0x50;
	return c;
}

static WCHAR to_lower(WCHAR c)
{
	if (c >= 'A' && c <= 'Z') return c + 0x20;
	if (c >= 0xFF21 && c <= 0xFF3A) return c + 0x20;
	if (c >= 0xC0 && c <= 0xDE && c != 0xD7) return c + 0x20;
	if (c == 0x178) return 0xFF;
	if (c >= 0x100 && c <= 0x17F && c != 0x130 && c != 0x138 && c != 0x149) {
		if ((c >= 0x139 && c <= 0x148) || (c >= 0x179 && c <= 0x17E))
			return (c & 1) ? c + 1 : c;
		return (c & 1) ? c : c + 1;
	}
	if (c >= 0x391 && c <= 0x3A9 && c != 0x3A2) return c + 0x20;
	if (c >= 0x410 && c <= 0x42F) return c + 0x20;
	if (c >= 0x400 && c <= 0x40F) return c + 0x50;
	return c;
}

/* 全角化。next が半角の濁点・半濁点で合成できるときは *used = 2 */
static WCHAR to_full(WCHAR c, WCHAR next, int *used)
{
	*used = 1;
	if (c == 0x20) return 0x3000;
	if (c >= 0x21 && c <= 0x7E) return c + 0xFEE0;
	if (c >= 0xFF61 && c <= 0xFF9F) {
		WCHAR f = halfkana_table[c - 0xFF61];
		if (next == 0xFF9E) {
			if (f == 0x30A6) { *used = 2; return 0x30F4; }       /* ｳﾞ -> ヴ */
			if (composed_of(f, 1)) { *used = 2; return f + 1; }
		} else if (next == 0xFF9F && f >= 0x30CF && f <= 0x30DB && composed_of(f, 2)) {
			*used = 2; return f + 2;
		}
		return f;
	}
	switch (c) {
	case 0xA2: return 0xFFE0; case 0xA3: return 0xFFE1; case 0xAC: return 0xFFE2;
	case 0xAF: return 0xFFE3; case 0xA6: return 0xFFE4; case 0xA5: return 0xFFE5;
	}
	return c;
}

/* 半角化。濁音は 2 文字 (ｶﾞ) になり、2 文字目を *second に返す */
static WCHAR to_half(WCHAR c, WCHAR *second)
{
	int i;
	*second = 0;
	if (c == 0x3000) return 0x20;
	if (c >= 0xFF01 && c <= 0xFF5E) return c - 0xFEE0;
	if (c == 0x30F4) { *second = 0xFF9E; c = 0x30A6; }
	else if (c >= 0x30A1 && c <= 0x30FE) {
		WCHAR b = strip_nonspace(c);
		if (b != c) { *second = (c - b == 2) ? 0xFF9F : 0xFF9E; c = b; }
	}
	for (i = 0; i <= 0xFF9F - 0xFF61; i++)
		if (halfkana_table[i] == c && (c >= 0x3000))
			return 0xFF61 + i;
	if (*second) { /* 半角の形がない */
		WCHAR s = *second; *second = 0;
		return c + (s == 0xFF9F ? 2 : 1);
	}
	return c;
}

static WCHAR kana(WCHAR c, int flags)
{
	if ((flags & LCMAP_KATAKANA) && ((c >= 0x3041 && c <= 0x3096) || c == 0x309D || c == 0x309E))
		return c + 0x60;
	if ((flags & LCMAP_HIRAGANA) && ((c >= 0x30A1 && c <= 0x30F6) || c == 0x30FD || c == 0x30FE))
		return c - 0x60;
	return c;
}

/* 変換結果を一時領域に作る。戻り値は文字数 */
static int map_string(int flags, const WCHAR *src, int n, WCHAR *out)
{
	int i, k = 0;
	for (i = 0; i < n; i++) {
		WCHAR c = src[i], second = 0;
		int used = 1;

		if ((flags & NORM_IGNORENONSPACE) && is_nonspace(c))
			continue;
		if ((flags & NORM_IGNORESYMBOLS) && is_symbol(c))
			continue;
		if (flags & NORM_IGNORENONSPACE)
			c = strip_nonspace(c);

		if (flags & LCMAP_FULLWIDTH) {
			c = to_full(c, (i + 1 < n) ? src[i + 1] : 0, &used);
			i += used - 1;
		}
		c = kana(c, flags);
		if (flags & LCMAP_HALFWIDTH)
			c = to_half(c, &second);
		if (flags & LCMAP_UPPERCASE) c = to_upper(c);
		if (flags & LCMAP_LOWERCASE) c = to_lower(c);

		out[k++] = c;
		if (second)
			out[k++] = second;
	}
	return k;
}

int LCMapString(int Locale, int dwMapFlags, const WCHAR *lpSrcStr, int cchSrc,
                WCHAR *lpDestStr, int cchDest)
{
	WCHAR *out;
	int n, k, total, withnul = 0;

	(void)Locale;
	if (lpSrcStr == NULL || cchDest < 0)
		return 0;
	if (cchSrc < 0) {
		/* 0 終端の文字列: 戻り値と出力に終端の 0 を含める */
		for (cchSrc = 0; lpSrcStr[cchSrc] != 0; cchSrc++)
			;
		withnul = 1;
	}
	out = malloc(sizeof(WCHAR) * (2 * cchSrc + 1));
	if (out == NULL)
		return 0;
	k = map_string(dwMapFlags, lpSrcStr, cchSrc, out);
	if (withnul)
		out[k++] = 0;
	total = k;
	if (cchDest != 0) {
		if (total > cchDest)
			total = 0;
		for (n = 0; n < total; n++)
			lpDestStr[n] = out[n];
	}
	free(out);
	return total;
}

int LCMapStringW(int Locale, int dwMapFlags, const WCHAR *lpSrcStr, int cchSrc,
                 WCHAR *lpDestStr, int cchDest)
{
	return LCMapString(Locale, dwMapFlags, lpSrcStr, cchSrc, lpDestStr, cchDest);
}
