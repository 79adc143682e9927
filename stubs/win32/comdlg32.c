/*
 * comdlg32.dll のファイルダイアログ GetOpenFileName / GetSaveFileName / CommDlgExtendedError の
 * 代替です (Mono には comdlg32 がありません)。FileDialogEx (001 Tool/FileDialogEx.cs) の呼び出しの
 * ままで動くように、Windows のエクスプローラ形式のダイアログと同じ手順を踏みます:
 *   1. ダイアログ (クラス "#32770") を Mono のフォーム (System.Windows.Forms.Form、Mono の埋め込み
 *      API で作る) とし、その Handle の窓の子にフック用の窓 hdlg を作る。Mono のフォームなので、
 *      フックがダイアログの Handle を持ち主にして出す MessageBox (Control.FromHandle がこの
 *      フォームを返す) はダイアログの上に出る。
 *   2. フック (OFN_ENABLEHOOK) に WM_INITDIALOG を送る。FileDialogEx はここで GetParent /
 *      GetWindowRect / SetParent / MoveWindow (user32.c) を使い、オプションのコントロール
 *      (ExOptControl など) をダイアログの下部に埋め込み、ダイアログを親フォームの中央へ動かす。
 *      その後フォームを hwndOwner のフォームを持ち主にして表示する。
 *   3. ファイルの選択は zenity (GTK のファイル選択) に任せ、その窓をダイアログの上部に
 *      はめ込む。待つ間は Mono のメッセージを処理する (Application.DoEvents) ので、埋め込んだ
 *      オプションのコントロールはそのまま操作できる。ダイアログが閉じられたら取り消し。
 *   4. ファイルが決まったら WM_NOTIFY (CDN_FILEOK) をフックへ送る。フックが取り消した
 *      (戻り値 1 または DWL_MSGRESULT) ときは選択に戻る。
 *   5. WM_DESTROY をフックへ送り、埋め込んだコントロールを元の親へ戻してフォームを破棄する。
 * 選んだパスは lpstrFile に返し、選んだ拡張子に合うフィルタを nFilterIndex に入れます。
 * 文字列は Mono の既定 (CharSet.Auto = UTF-8) で受け取ります。Mono は文字列の中の \0 で切るので、
 * フィルタ ("名前\0パターン\0...") は最初の名前しか届きません: そのかっこ内のパターンと
 * 「すべてのファイル」を選択肢にします (ほかの形式も拡張子を打てば選べます)。
 */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/mman.h>
#include <sys/wait.h>
#include <unistd.h>
#include <X11/Xatom.h>
extern char **environ;
#include <X11/Xlib.h>
#include "win32stub.h"

typedef int (*LPOFNHOOKPROC)(HWND, int, intptr_t, intptr_t);

typedef struct {
	int lStructSize;
	HWND hwndOwner;
	void *hInstance;
	const char *lpstrFilter;
	char *lpstrCustomFilter;
	int nMaxCustFilter;
	int nFilterIndex;
	char *lpstrFile;
	int nMaxFile;
	char *lpstrFileTitle;
	int nMaxFileTitle;
	const char *lpstrInitialDir;
	const char *lpstrTitle;
	int Flags;
	short nFileOffset;
	short nFileExtension;
	const char *lpstrDefExt;
	int lCustData;
	LPOFNHOOKPROC lpfnHook;
	const char *lpTemplateName;
	int pvReserved;
	int dwReserved;
	int FlagsEx;
} OPENFILENAME;

typedef struct { HWND hwndFrom; uintptr_t idFrom; int code; } NMHDR;
typedef struct { NMHDR hdr; OPENFILENAME *lpOFN; char *pszFile; } OFNOTIFY;

#define OFN_OVERWRITEPROMPT 0x2
#define OFN_ENABLEHOOK      0x20
#define OFN_FILEMUSTEXIST   0x1000
#define CDN_FILEOK          (-606)
#define CDERR_GENERALCODES  0xFFFF
#define FNERR_BUFFERTOOSMALL 0x3003

#define DLG_W 640
#define DLG_H 440

static int last_error;

int CommDlgExtendedError(void) { return last_error; }

static intptr_t default_dlgproc(HWND h, int msg, intptr_t w, intptr_t l)
{
	(void)h; (void)msg; (void)w; (void)l;
	return 0;
}

/* Windows の "*.csv;*.tsv" を zenity の "名前 | *.csv *.tsv" にする */
static char *filter_arg(const char *name, const char *pat)
{
	size_t n = strlen(name) + strlen(pat) + 32;
	char *s = malloc(n), *p;
	snprintf(s, n, "--file-filter=%s | %s", name, pat);
	for (p = s + strlen("--file-filter=") + strlen(name); *p; p++)
		if (*p == ';') *p = ' ';
	return s;
}

/* "CSV (*.csv)" -> "*.csv"。かっこがなければ "*" */
static void first_pattern(const char *name, char *pat, size_t len)
{
	const char *a = strrchr(name, '('), *b = a ? strchr(a, ')') : NULL;
	if (a && b && b > a + 1 && (size_t)(b - a - 1) < len) {
		memcpy(pat, a + 1, b - a - 1);
		pat[b - a - 1] = 0;
	} else
		snprintf(pat, len, "*");
}

static int ext_matches(const char *pat, const char *ext)
{
	/* pat の "*.xxx" のどれかが ext (".xxx") と一致するか。"*.*" と "*" は何にでも合う */
	char buf[256], *tok, *save = NULL;
	strncpy(buf, pat, sizeof(buf) - 1);
	buf[sizeof(buf) - 1] = 0;
	for (tok = strtok_r(buf, "; ", &save); tok; tok = strtok_r(NULL, "; ", &save)) {
		if (!strcmp(tok, "*.*") || !strcmp(tok, "*"))
			return 1;
		if (tok[0] == '*' && ext && !strcasecmp(tok + 1, ext))
			return 1;
	}
	return 0;
}

/* w の子 (depth が 1 ならその子まで) から pid の表示中の窓でいちばん大きいものを *best に */
static void find_pid_window(Display *d, Window w, Atom pidatom, pid_t pid, int depth, Window *best, long *bestarea)
{
	Window r, p, *ch = NULL;
	unsigned int n = 0, i;
	if (!XQueryTree(d, w, &r, &p, &ch, &n))
		return;
	for (i = 0; i < n; i++) {
		Atom type; int fmt; unsigned long cnt, after; unsigned char *data = NULL;
		XWindowAttributes a;
		if (XGetWindowProperty(d, ch[i], pidatom, 0, 1, False, XA_CARDINAL, &type, &fmt, &cnt, &after, &data) == Success && data) {
			long wpid = cnt ? *(long *)data : 0;
			XFree(data);
			if (wpid == pid && XGetWindowAttributes(d, ch[i], &a) && a.map_state == IsViewable &&
			    (long)a.width * a.height > *bestarea) {
				*best = ch[i];
				*bestarea = (long)a.width * a.height;
			}
		} else if (depth > 0)
			find_pid_window(d, ch[i], pidatom, pid, depth - 1, best, bestarea);
	}
	if (ch) XFree(ch);
}

/* zenity の窓 (*chooser、まだなければ探す) を親 dlg にはめ込む。ウィンドウマネージャがあると
 * zenity の窓はその枠の窓 (ルートの子) の中にあるので、その子まで探す。はめ込んだ後もウィンドウ
 * マネージャは手放す窓を隠し、元の大きさに戻すので、dlg の中に表示されていなければやり直す */
static void embed_chooser(Display *d, Window dlg, pid_t pid, Window *chooser)
{
	Atom pidatom = XInternAtom(d, "_NET_WM_PID", False);
	Window r, p = 0, *ch = NULL;
	unsigned int n = 0;
	long bestarea = 0;
	XWindowAttributes a;
	if (!*chooser)
		find_pid_window(d, DefaultRootWindow(d), pidatom, pid, 1, chooser, &bestarea);
	if (!*chooser || !XQueryTree(d, *chooser, &r, &p, &ch, &n) || !XGetWindowAttributes(d, *chooser, &a))
		return;
	if (ch) XFree(ch);
	if (p == dlg && a.map_state != IsUnmapped && a.width == DLG_W && a.height == DLG_H)
		return;
	XReparentWindow(d, *chooser, dlg, 0, 0);
	XMoveResizeWindow(d, *chooser, 0, 0, DLG_W, DLG_H);
	XMapWindow(d, *chooser);
	XSync(d, False);
}

/* zenity でファイルを選ぶ。Mono のメッセージを処理しながら待つ。選んだら 1、取り消しは 0、起動できなければ -1 */
static int choose_file(OPENFILENAME *ofn, int save, Display *d, Window dlg, char *out, size_t outlen)
{
	const char *argv[64];
	char *owned[64];
	int argc = 0, nowned = 0, fds[2], status = 0, closed = 0, i, nenv;
	Window chooser = 0;
	XWindowAttributes wa;
	char **env;
	size_t got = 0;
	pid_t pid;
	char start[4096];

	argv[argc++] = "zenity";
	argv[argc++] = "--file-selection";
	if (save) {
		argv[argc++] = "--save";
		if (ofn->Flags & OFN_OVERWRITEPROMPT)
			argv[argc++] = "--confirm-overwrite";
	}
	if (ofn->lpstrTitle && *ofn->lpstrTitle) {
		owned[nowned] = malloc(strlen(ofn->lpstrTitle) + 16);
		sprintf(owned[nowned], "--title=%s", ofn->lpstrTitle);
		argv[argc++] = owned[nowned++];
	}
	/* 初期ファイル名 (lpstrFile) と初期フォルダ (lpstrInitialDir) */
	start[0] = 0;
	if (ofn->lpstrFile && ofn->lpstrFile[0] == '/')
		snprintf(start, sizeof(start), "%s", ofn->lpstrFile);
	else if (ofn->lpstrInitialDir && *ofn->lpstrInitialDir)
		snprintf(start, sizeof(start), "%s/%s", ofn->lpstrInitialDir, ofn->lpstrFile ? ofn->lpstrFile : "");
	else if (ofn->lpstrFile && *ofn->lpstrFile) {
		char cwd[2048];
		if (getcwd(cwd, sizeof(cwd)))
			snprintf(start, sizeof(start), "%s/%s", cwd, ofn->lpstrFile);
	}
	if (start[0]) {
		owned[nowned] = malloc(strlen(start) + 16);
		sprintf(owned[nowned], "--filename=%s", start);
		argv[argc++] = owned[nowned++];
	}
	/* フィルタ: Mono は文字列を最初の \0 までしか渡さないので、届くのは最初のフィルタの名前だけ。
	 * そのかっこ内のパターン ("CSV (*.csv)" の *.csv) で絞り、すべてのファイルも選べるようにする */
	if (ofn->lpstrFilter && *ofn->lpstrFilter) {
		char pat[256];
		first_pattern(ofn->lpstrFilter, pat, sizeof(pat));
		owned[nowned] = filter_arg(ofn->lpstrFilter, pat);
		argv[argc++] = owned[nowned++];
		argv[argc++] = "--file-filter=* | *";
	}
	argv[argc++] = "--width=" "640";
	argv[argc++] = "--height=" "440";
	argv[argc] = NULL;

	/* dbus のない環境で GTK が設定の保存に失敗して警告を出し続けないように。
	 * fork の後は exec まで何も確保しないよう、環境は先に作る */
	for (nenv = 0; environ[nenv]; nenv++)
		;
	env = malloc(sizeof(char *) * (nenv + 2));
	memcpy(env, environ, sizeof(char *) * nenv);
	if (!getenv("DBUS_SESSION_BUS_ADDRESS") && !getenv("GSETTINGS_BACKEND"))
		env[nenv++] = "GSETTINGS_BACKEND=memory";
	env[nenv] = NULL;
	if (pipe(fds) != 0) {
		free(env);
		return -1;
	}
	pid = fork();
	if (pid == 0) {
		dup2(fds[1], 1);
		close(fds[0]);
		close(fds[1]);
		execvpe("zenity", (char *const *)argv, env);
		_exit(127);
	}
	free(env);
	for (i = 0; i < nowned; i++)
		free(owned[i]);
	close(fds[1]);
	if (pid < 0) {
		close(fds[0]);
		return -1;
	}
	fcntl(fds[0], F_SETFL, O_NONBLOCK);

	for (;;) {
		ssize_t r;
		pid_t w;
		if (got + 1 < outlen) {
			r = read(fds[0], out + got, outlen - 1 - got);
			if (r > 0) got += (size_t)r;
		}
		w = waitpid(pid, &status, WNOHANG);
		if (w == pid)
			break;
		if (d)
			embed_chooser(d, dlg, pid, &chooser);
		if (d && !closed && !XGetWindowAttributes(d, dlg, &wa)) {
			closed = 1;   /* 利用者がダイアログ (フォーム) を閉じた: 取り消しとして zenity を終える */
			kill(pid, SIGTERM);
		}
		stub_pump_mono();
		usleep(10000);
	}
	for (;;) {
		ssize_t r;
		if (got + 1 >= outlen) break;
		r = read(fds[0], out + got, outlen - 1 - got);
		if (r <= 0) break;
		got += (size_t)r;
	}
	close(fds[0]);
	out[got] = 0;
	while (got > 0 && (out[got - 1] == '\n' || out[got - 1] == '\r'))
		out[--got] = 0;
	if (closed)
		return 0;
	if (!WIFEXITED(status) || WEXITSTATUS(status) == 127)
		return -1;
	return WEXITSTATUS(status) == 0 && got > 0;
}

/* 選んだパスを OPENFILENAME に書く。Mono が渡す lpstrFile のバッファは初期ファイル名の長さしか
 * ないので、新しいバッファ (malloc: Mono が戻りで文字列を読んだ後 free する) に置き換える */
static int store_result(OPENFILENAME *ofn, const char *path, char **mine)
{
	char buf[4096], pat[256];
	const char *base, *dot;
	size_t n;

	snprintf(buf, sizeof(buf), "%s", path);
	base = strrchr(buf, '/');
	base = base ? base + 1 : buf;
	dot = strrchr(base, '.');
	/* 拡張子がなければ既定の拡張子を付ける */
	if (!dot && ofn->lpstrDefExt && *ofn->lpstrDefExt) {
		strncat(buf, ".", sizeof(buf) - strlen(buf) - 1);
		strncat(buf, ofn->lpstrDefExt, sizeof(buf) - strlen(buf) - 1);
		base = strrchr(buf, '/');
		base = base ? base + 1 : buf;
		dot = strrchr(base, '.');
	}
	n = strlen(buf);
	if ((int)n + 1 > ofn->nMaxFile) {
		last_error = FNERR_BUFFERTOOSMALL;
		return 0;
	}
	free(*mine);
	*mine = malloc(n + 1);
	memcpy(*mine, buf, n + 1);
	ofn->lpstrFile = *mine;
	ofn->nFileOffset = (short)(base - buf);
	ofn->nFileExtension = dot ? (short)(dot - buf + 1) : 0;
	/* 選んだ拡張子が最初のフィルタに合えば 1、ほかは「すべてのファイル」の 2 */
	if (ofn->lpstrFilter && *ofn->lpstrFilter) {
		first_pattern(ofn->lpstrFilter, pat, sizeof(pat));
		ofn->nFilterIndex = ext_matches(pat, dot) ? 1 : 2;
	}
	return 1;
}

static int file_dialog(OPENFILENAME *ofn, int save)
{
	Display *d = stub_display();
	static HWND fake = 0x7f000000;
	HWND dlg, hdlg;
	LPOFNHOOKPROC hook = (ofn->Flags & OFN_ENABLEHOOK) ? ofn->lpfnHook : NULL;
	OFNOTIFY *note;
	char path[4096], *mine = NULL;
	int ok = 0, r;
	void *form = NULL;
	unsigned int gc = 0;

	last_error = 0;
	if (d && (form = stub_new("Form", &gc))) {
		int manual = 0, size[2] = { DLG_W, DLG_H };
		void *a1[1] = { &manual }, *a2[1] = { size }, *a3[1];
		a3[0] = stub_string((ofn->lpstrTitle && *ofn->lpstrTitle) ? ofn->lpstrTitle : (save ? "Save As" : "Open"));
		stub_call("Form", "set_StartPosition", form, a1, 1);
		stub_call("Control", "set_ClientSize", form, a2, 1);
		stub_call("Control", "set_Text", form, a3, 1);
		dlg = *(HWND *)stub_unbox(stub_call("Control", "get_Handle", form, NULL, 0));
		stub_sync_mono();
		hdlg = (HWND)XCreateWindow(d, (Window)dlg, 0, 0, DLG_W, DLG_H, 0, CopyFromParent,
		                           InputOnly, CopyFromParent, 0, NULL);
		XSync(d, False);
	} else {
		dlg = fake++;
		hdlg = fake++;
	}
	stub_set_class(dlg, "#32770");
	stub_set_class(hdlg, "#32770");
	stub_set_parent(hdlg, dlg);
	stub_set_long(dlg, DWL_DLGPROC, (intptr_t)default_dlgproc);

	note = mmap(NULL, 4096, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS, -1, 0);
	if (note == MAP_FAILED) {
		last_error = CDERR_GENERALCODES;
		return 0;
	}

	if (hook)
		hook(hdlg, WM_INITDIALOG, 0, 0);
	if (form) {
		void *a[1] = { stub_control(ofn->hwndOwner) };
		stub_call("Form", "Show", form, a, 1);
		stub_sync_mono();
	}

	for (;;) {
		r = choose_file(ofn, save, d, (Window)dlg, path, sizeof(path));
		if (r < 0) {
			last_error = CDERR_GENERALCODES;
			break;
		}
		if (r == 0 || !store_result(ofn, path, &mine))
			break;
		if (hook) {
			memset(note, 0, sizeof(*note));
			note->hdr.hwndFrom = dlg;
			note->hdr.code = CDN_FILEOK;
			note->lpOFN = ofn;
			note->pszFile = ofn->lpstrFile;
			stub_set_long(hdlg, DWL_MSGRESULT, 0);
			if (hook(hdlg, WM_NOTIFY, 0, (intptr_t)note) != 0 || stub_get_long(hdlg, DWL_MSGRESULT) != 0)
				continue;   /* フックが閉じるのを止めた: 選び直し */
		}
		ok = 1;
		break;
	}

	if (hook)
		hook(hdlg, WM_DESTROY, 0, 0);
	stub_forget(hdlg);
	stub_forget(dlg);
	if (form) {
		XDestroyWindow(d, (Window)hdlg);
		XSync(d, False);
		stub_call("Control", "Dispose", form, NULL, 0);
		stub_release(gc);
	}
	munmap(note, 4096);
	return ok;
}

int GetSaveFileName(OPENFILENAME *ofn) { return file_dialog(ofn, 1); }
int GetSaveFileNameA(OPENFILENAME *ofn) { return file_dialog(ofn, 1); }
int GetOpenFileName(OPENFILENAME *ofn) { return file_dialog(ofn, 0); }
int GetOpenFileNameA(OPENFILENAME *ofn) { return file_dialog(ofn, 0); }
