/*
 * imm32.dll (入力メソッド IME の関数) の代替です (Mono には imm32 がありません)。
 * CodeEditor.Reconvert (再変換) と スクリプトの StrConv.yomigana (読みがなの逆変換) が呼びます。
 * この環境の X には Windows の IME にあたる入力コンテキストがないため、入力コンテキストの関数は
 * Windows で IME のない窓に対して呼んだときと同じ結果を返します: ImmGetContext は NULL、
 * 入力コンテキストへの操作 (開く・変換文字列・通知) は失敗 (FALSE) で、再変換は何もしません。
 * ImmGetConversionList の逆変換 (GCL_REVERSECONVERSION: 漢字かな交じり文 -> 読み) は辞書を持つ
 * kakasi (-JH: 漢字をひらがなに) で行い、読みを 1 件の候補として CANDIDATELIST に入れて返します。
 * 文字列は Mono の既定 (UTF-8) でやりとりします。
 */
#define _GNU_SOURCE
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/wait.h>
#include <unistd.h>

typedef intptr_t HWND;
typedef intptr_t HIMC;

#define GCL_REVERSECONVERSION 2
#define IME_CAND_READ 1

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

/* kakasi で src の読み (ひらがな) を得る。失敗したら NULL */
static char *reading(const char *src)
{
	int in[2], out[2], status;
	size_t got = 0, cap = strlen(src) * 4 + 64;
	char *buf;
	ssize_t r;
	pid_t pid;

	if (pipe(in) != 0)
		return NULL;
	if (pipe(out) != 0) {
		close(in[0]); close(in[1]);
		return NULL;
	}
	pid = fork();
	if (pid == 0) {
		dup2(in[0], 0);
		dup2(out[1], 1);
		close(in[0]); close(in[1]); close(out[0]); close(out[1]);
		execlp("kakasi", "kakasi", "-JH", "-i", "utf8", "-o", "utf8", (char *)NULL);
		_exit(127);
	}
	close(in[0]);
	close(out[1]);
	if (pid > 0 && write(in[1], src, strlen(src)) < 0) { /* 読めなければ空の結果になる */ }
	close(in[1]);
	buf = malloc(cap);
	while (buf && got + 1 < cap && (r = read(out[0], buf + got, cap - 1 - got)) > 0)
		got += (size_t)r;
	close(out[0]);
	if (pid > 0)
		waitpid(pid, &status, 0);
	if (pid <= 0 || !buf || !WIFEXITED(status) || WEXITSTATUS(status) != 0 || got == 0) {
		free(buf);
		return NULL;
	}
	buf[got] = 0;
	while (got > 0 && (buf[got - 1] == '\n' || buf[got - 1] == '\r'))
		buf[--got] = 0;
	return buf;
}

int ImmGetConversionList(intptr_t hkl, HIMC imc, const char *src, unsigned char *dst, int len, int flag)
{
	uint32_t head[7];
	char *read_;
	int size;

	(void)hkl; (void)imc;
	if (flag != GCL_REVERSECONVERSION || !src || !*src || !(read_ = reading(src)))
		return 0;
	/* CANDIDATELIST: dwSize, dwStyle, dwCount, dwSelection, dwPageStart, dwPageSize, dwOffset[1], 文字列 */
	size = (int)(sizeof(head) + strlen(read_) + 1);
	if (dst && len > 0) {
		if (len < size) {
			free(read_);
			return 0;
		}
		head[0] = (uint32_t)size;
		head[1] = IME_CAND_READ;
		head[2] = 1;
		head[3] = 0;
		head[4] = 0;
		head[5] = 1;
		head[6] = sizeof(head);
		memcpy(dst, head, sizeof(head));
		memcpy(dst + sizeof(head), read_, strlen(read_) + 1);
	}
	free(read_);
	return size;
}
