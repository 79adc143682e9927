/*
 * imm32.dll (入力メソッド IME の関数) の代替です (Mono には imm32 がありません)。
 * CodeEditor.Reconvert (再変換) と スクリプトの StrConv.yomigana (読みがなの逆変換) が呼びます。
 * この環境の X には Windows の IME にあたる入力コンテキストがないため、Windows で IME のない
 * 窓に対して呼んだときと同じ結果を返します: ImmGetContext は NULL、入力コンテキストへの操作は
 * 失敗 (FALSE)、変換候補は 0 件 (yomigana は渡した文字列をそのまま返す)。
 */
#include <stdint.h>

typedef intptr_t HWND;
typedef intptr_t HIMC;

HIMC ImmGetContext(HWND h) { (void)h; return 0; }
int ImmReleaseContext(HWND h, HIMC imc) { (void)h; (void)imc; return 1; }
int ImmSetOpenStatus(HIMC imc, int open) { (void)imc; (void)open; return 0; }
int ImmSetCompositionString(HIMC imc, int index, const void *comp, int complen, const void *read, unsigned readlen)
{
	(void)imc; (void)index; (void)comp; (void)complen; (void)read; (void)readlen;
	return 0;
}
int ImmSetCompositionStringW(HIMC imc, int index, const void *comp, int complen, const void *read, unsigned readlen)
{
	return ImmSetCompositionString(imc, index, comp, complen, read, readlen);
}
int ImmNotifyIME(HIMC imc, unsigned action, unsigned index, unsigned value)
{
	(void)imc; (void)action; (void)index; (void)value;
	return 0;
}
int ImmGetConversionList(intptr_t hkl, HIMC imc, const char *src, unsigned char *dst, int len, int flag)
{
	(void)hkl; (void)imc; (void)src; (void)dst; (void)len; (void)flag;
	return 0;
}
