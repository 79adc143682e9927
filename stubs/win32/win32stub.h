/*
 * stubs/win32 の代替ライブラリ (libwin32stub.so) の中で共有する宣言です。
 * ウィンドウは X11 のウィンドウ (Mono の Control.Handle は X のウィンドウ ID) として扱います。
 */
#ifndef WIN32STUB_H
#define WIN32STUB_H
#include <stdint.h>
#include <X11/Xlib.h>

typedef intptr_t HWND;
typedef intptr_t (*WNDPROC)(HWND, int, intptr_t, intptr_t);

/* user32.c */
Display *stub_display(void);              /* 代替ライブラリ自身の X 接続 (なければ NULL) */
void     stub_sync_mono(void);             /* Mono の X 接続の送信待ちを X サーバへ送る */
void     stub_pump_mono(void);             /* Mono のメッセージを 1 回処理 (Application.DoEvents) */
intptr_t stub_get_long(HWND h, int index);
intptr_t stub_set_long(HWND h, int index, intptr_t value);
void     stub_set_class(HWND h, const char *name);
void     stub_set_parent(HWND child, HWND parent);   /* 代替ダイアログの親子関係 */
void     stub_forget(HWND h);              /* 破棄するウィンドウの記録を消し、預かった子を元の親へ返す */
void    *stub_call(const char *cls, const char *name, void *obj, void **args, int nargs);
                                           /* System.Windows.Forms の cls (か基底) のメソッドを Mono で呼ぶ */
void    *stub_unbox(void *boxed);
void    *stub_new(const char *cls, unsigned int *gc);   /* Mono のオブジェクトを作り、GC から押さえる */
void     stub_release(unsigned int gc);
void    *stub_string(const char *utf8);     /* Mono の文字列 */
void    *stub_control(HWND h);             /* Control.FromHandle(h) (Mono のコントロールでなければ NULL) */

#define GWL_STYLE   (-16)
#define DWL_MSGRESULT 0
#define DWL_DLGPROC   ((int)sizeof(intptr_t))   /* DWLP_DLGPROC (64 ビットでは 8)。呼び出し側 (FileDialogEx) は IntPtr.Size を渡す */
#define WM_DESTROY    2
#define WM_SIZE       5
#define WM_NOTIFY     78
#define WM_INITDIALOG 272

#endif
