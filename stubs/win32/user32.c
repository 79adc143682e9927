/*
 * user32.dll のウィンドウ関数の代替です。
 * Mono は user32 を libMonoSupportW.so に向けますが、そこには GetWindowLongA・SendMessageA など
 * 少数しかなく、GetWindowLongPtr・GetWindow・GetClassName・GetParent・SetParent・
 * GetWindowRect などは EntryPointNotFoundException になります。EvreMex.Lib.dll.config と
 * EvreMex.exe.config の dllmap で user32 をこのライブラリに向けます。
 *
 * Mono (X11) の Control.Handle は X のウィンドウ ID なので、親子・矩形・表示・移動は X の
 * ウィンドウに対して行います (自分の X 接続で)。Mono のコントロールの Handle は X の
 * 「クライアント窓」で、その外側に枠の窓があるため、SetParent では枠ごと付け替えます。
 * ウィンドウスタイルなど GetWindowLong/SetWindowLong の値は X にないので、ハンドルごとに
 * ここで覚えて返します。Mono の TabControl の窓では、タブの位置と段のスタイル (TCS_VERTICAL,
 * TCS_BOTTOM, TCS_MULTILINE) をその Alignment・Multiline と読み書きします (Windows の
 * タブコントロールがスタイルで配置を変えるのと同じ働き)。
 * SendMessage は、この代替が作ったダイアログ (comdlg32.c) にはそのダイアログ関数を呼び、
 * それ以外は 0 を返します。Mono のコントロールの窓の GetWindowRect / GetClientRect の大きさと
 * MoveWindow は、Mono の Location と ClientSize で扱います。
 * Mono 本体の関数 (Application.DoEvents, XplatUIX11 の X 接続、コントロールのメソッド) は
 * Mono の埋め込み API で呼びます (Mono の実行ファイルが公開しています)。
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdlib.h>
#include <string.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include "win32stub.h"

typedef int BOOL;
typedef struct { int left, top, right, bottom; } RECT;

/* ---- ハンドルごとの記録 ---- */
typedef struct {
	HWND h;
	int index;
	intptr_t value;
} LongEntry;

typedef struct {
	HWND h;
	char cls[32];
	HWND parent;        /* 代替ダイアログの論理上の親 (0 なら X の親) */
	Window oldparent;   /* SetParent で預かった窓の元の X の親 */
	Window moved;       /* 実際に付け替えた X の窓 (枠) */
	int oldx, oldy;
} WinEntry;

static LongEntry *longs;
static int nlongs, caplongs;
static WinEntry *wins;
static int nwins, capwins;

static WinEntry *find_win(HWND h, int create)
{
	int i;
	for (i = 0; i < nwins; i++)
		if (wins[i].h == h)
			return &wins[i];
	if (!create)
		return NULL;
	if (nwins == capwins) {
		capwins = capwins ? capwins * 2 : 16;
		wins = realloc(wins, sizeof(WinEntry) * capwins);
	}
	memset(&wins[nwins], 0, sizeof(WinEntry));
	wins[nwins].h = h;
	return &wins[nwins++];
}

intptr_t stub_get_long(HWND h, int index)
{
	int i;
	for (i = 0; i < nlongs; i++)
		if (longs[i].h == h && longs[i].index == index)
			return longs[i].value;
	return 0;
}

intptr_t stub_set_long(HWND h, int index, intptr_t value)
{
	int i;
	intptr_t old;
	for (i = 0; i < nlongs; i++)
		if (longs[i].h == h && longs[i].index == index) {
			old = longs[i].value;
			longs[i].value = value;
			return old;
		}
	if (nlongs == caplongs) {
		caplongs = caplongs ? caplongs * 2 : 32;
		longs = realloc(longs, sizeof(LongEntry) * caplongs);
	}
	longs[nlongs].h = h;
	longs[nlongs].index = index;
	longs[nlongs].value = value;
	nlongs++;
	return 0;
}

void stub_set_class(HWND h, const char *name)
{
	WinEntry *w = find_win(h, 1);
	strncpy(w->cls, name, sizeof(w->cls) - 1);
}

void stub_set_parent(HWND child, HWND parent)
{
	find_win(child, 1)->parent = parent;
}

/* ---- X 接続 ---- */
static Display *dpy;
static int dpy_tried;
static int (*prev_handler)(Display *, XErrorEvent *);

/* 自分の接続で起きた X のエラー (消えた窓など) は無視し、それ以外は元のハンドラへ */
static int on_xerror(Display *d, XErrorEvent *e)
{
	if (d == dpy)
		return 0;
	return prev_handler ? prev_handler(d, e) : 0;
}

Display *stub_display(void)
{
	if (!dpy_tried) {
		dpy_tried = 1;
		dpy = XOpenDisplay(NULL);
		if (dpy)
			prev_handler = XSetErrorHandler(on_xerror);
	}
	return dpy;
}

/* ---- Mono の埋め込み API ---- */
typedef void *(*fn_ptr)(void);
static void *mono_sym(const char *name)
{
	return dlsym(RTLD_DEFAULT, name);
}

static void *swf_class(const char *ns, const char *name)
{
	void *(*image_loaded)(const char *) = mono_sym("mono_image_loaded");
	void *(*class_from_name)(void *, const char *, const char *) = mono_sym("mono_class_from_name");
	void *img;
	if (!image_loaded || !class_from_name)
		return NULL;
	img = image_loaded("System.Windows.Forms");
	return img ? class_from_name(img, ns, name) : NULL;
}

void stub_sync_mono(void)
{
	static int done;
	static Display *mono_dpy;
	if (!done) {
		void *(*get_field)(void *, const char *) = mono_sym("mono_class_get_field_from_name");
		void *(*vtable)(void *, void *) = mono_sym("mono_class_vtable");
		void *(*domain)(void) = mono_sym("mono_domain_get");
		void (*static_get)(void *, void *, void *) = mono_sym("mono_field_static_get_value");
		void *k = swf_class("System.Windows.Forms", "XplatUIX11");
		done = 1;
		if (k && get_field && vtable && domain && static_get) {
			void *f = get_field(k, "DisplayHandle");
			void *vt = vtable(domain(), k);
			if (f && vt)
				static_get(vt, f, &mono_dpy);
		}
	}
	if (mono_dpy)
		XSync(mono_dpy, False);
}

void stub_pump_mono(void)
{
	static int done;
	static void *doevents;
	static void *(*invoke)(void *, void *, void **, void **);
	void *exc = NULL;
	if (!done) {
		void *(*get_method)(void *, const char *, int) = mono_sym("mono_class_get_method_from_name");
		void *k = swf_class("System.Windows.Forms", "Application");
		done = 1;
		invoke = mono_sym("mono_runtime_invoke");
		if (k && get_method)
			doevents = get_method(k, "DoEvents", 0);
	}
	if (doevents && invoke)
		invoke(doevents, NULL, NULL, &exc);
}

/* ---- Mono のコントロール ---- */
static void *(*m_invoke)(void *, void *, void **, void **);
static void *(*m_method)(void *, const char *, int);
static void *(*m_isinst)(void *, void *);
static void *(*m_unbox)(void *);
static void *(*m_parent)(void *);
static void *(*m_virtual)(void *, void *);

/* klass か基底クラスのメソッドを呼ぶ (obj があれば仮想メソッドはその型の実装)。例外なら NULL */
static void *call(void *klass, const char *name, void *obj, void **args, int nargs)
{
	void *m = NULL, *exc = NULL, *r;
	if (!m_invoke) {
		m_invoke = mono_sym("mono_runtime_invoke");
		m_method = mono_sym("mono_class_get_method_from_name");
		m_isinst = mono_sym("mono_object_isinst");
		m_unbox = mono_sym("mono_object_unbox");
		m_parent = mono_sym("mono_class_get_parent");
		m_virtual = mono_sym("mono_object_get_virtual_method");
	}
	if (!m_invoke || !m_method || !m_parent || !m_virtual)
		return NULL;
	for (; klass && !(m = m_method(klass, name, nargs)); klass = m_parent(klass))
		;
	if (!m)
		return NULL;
	if (obj)
		m = m_virtual(obj, m);
	r = m_invoke(m, obj, args, &exc);
	return exc ? NULL : r;
}

void *stub_call(const char *cls, const char *name, void *obj, void **args, int nargs)
{
	return call(swf_class("System.Windows.Forms", cls), name, obj, args, nargs);
}

void *stub_unbox(void *boxed)
{
	return boxed && m_unbox ? m_unbox(boxed) : NULL;
}

/* System.Windows.Forms の cls を既定のコンストラクタで作る。*gc は GC に動かされない
 * ように押さえるハンドルで、使い終わったら stub_release で放す */
void *stub_new(const char *cls, unsigned int *gc)
{
	void *(*domain)(void) = mono_sym("mono_domain_get");
	void *(*object_new)(void *, void *) = mono_sym("mono_object_new");
	void (*init)(void *) = mono_sym("mono_runtime_object_init");
	unsigned int (*pin)(void *, int) = mono_sym("mono_gchandle_new");
	void *k = swf_class("System.Windows.Forms", cls), *obj;
	if (!k || !domain || !object_new || !init || !pin || !(obj = object_new(domain(), k)))
		return NULL;
	*gc = pin(obj, 1);
	init(obj);
	return obj;
}

void stub_release(unsigned int gc)
{
	void (*unpin)(unsigned int) = mono_sym("mono_gchandle_free");
	if (unpin) unpin(gc);
}

void *stub_string(const char *utf8)
{
	void *(*domain)(void) = mono_sym("mono_domain_get");
	void *(*string_new)(void *, const char *) = mono_sym("mono_string_new");
	return domain && string_new ? string_new(domain(), utf8) : NULL;
}

/* h が Mono のコントロールの Handle ならそのオブジェクト */
void *stub_control(HWND h)
{
	void *args[1] = { &h };
	return stub_call("Control", "FromHandle", NULL, args, 1);
}

/* h が Mono の TabControl の Handle ならそのオブジェクト */
static void *tab_control(HWND h)
{
	void *k = swf_class("System.Windows.Forms", "TabControl");
	void *obj = stub_control(h);
	return (obj && k && m_isinst && m_isinst(obj, k)) ? obj : NULL;
}

#define WS_CHILD        0x40000000
#define WS_VISIBLE      0x10000000
#define WS_CLIPSIBLINGS 0x04000000
#define TCS_BOTTOM      0x0002
#define TCS_VERTICAL    0x0080
#define TCS_MULTILINE   0x0200

/* Windows のタブコントロールはスタイルのビットでタブの位置と段を決める。
 * Mono の TabControl はそれを Alignment と Multiline で持つので、相互に写す。 */
static int tab_style(void *tab)
{
	void *k = swf_class("System.Windows.Forms", "TabControl");
	void *a = call(k, "get_Alignment", tab, NULL, 0), *ml = call(k, "get_Multiline", tab, NULL, 0);
	int style = WS_CHILD | WS_VISIBLE | WS_CLIPSIBLINGS, align = a ? *(int *)m_unbox(a) : 0;
	if (align == 1 || align == 3) style |= TCS_BOTTOM;    /* Bottom, Right */
	if (align == 2 || align == 3) style |= TCS_VERTICAL;  /* Left, Right */
	if (ml && *(unsigned char *)m_unbox(ml)) style |= TCS_MULTILINE;
	return style;
}

static void set_tab_style(void *tab, intptr_t style)
{
	void *k = swf_class("System.Windows.Forms", "TabControl");
	int align = (style & TCS_VERTICAL) ? ((style & TCS_BOTTOM) ? 3 : 2) : ((style & TCS_BOTTOM) ? 1 : 0);
	unsigned char ml = (style & TCS_MULTILINE) != 0;
	void *a1[1] = { &align }, *a2[1] = { &ml };
	/* Mono は左右のタブを複数段でしか置かない (Multiline を先に、Alignment を後に) */
	call(k, "set_Multiline", tab, a2, 1);
	call(k, "set_Alignment", tab, a1, 1);
}

static int has_long(HWND h, int index)
{
	int i;
	for (i = 0; i < nlongs; i++)
		if (longs[i].h == h && longs[i].index == index)
			return 1;
	return 0;
}

static intptr_t get_long(HWND h, int index)
{
	void *tab;
	if (index == GWL_STYLE && !has_long(h, index) && (tab = tab_control(h)))
		return tab_style(tab);
	return stub_get_long(h, index);
}

static intptr_t set_long(HWND h, int index, intptr_t v)
{
	void *tab;
	intptr_t old = get_long(h, index);
	stub_set_long(h, index, v);
	if (index == GWL_STYLE && (tab = tab_control(h)))
		set_tab_style(tab, v);
	return old;
}

/* ---- X の窓の親子 ---- */
static Window x_parent(Window w, int *nchildren_of_parent)
{
	Window root, parent = 0, *ch = NULL;
	unsigned int n = 0;
	Display *d = stub_display();
	if (!d || !XQueryTree(d, w, &root, &parent, &ch, &n))
		return 0;
	if (ch) XFree(ch);
	if (nchildren_of_parent) {
		*nchildren_of_parent = 0;
		if (parent && XQueryTree(d, parent, &root, &root, &ch, &n)) {
			*nchildren_of_parent = (int)n;
			if (ch) XFree(ch);
		}
	}
	return parent == root ? 0 : parent;
}

/* Mono のコントロールなら外側の枠の窓、そうでなければ窓そのもの */
static Window frame_of(Window w)
{
	int n = 0;
	Window p = x_parent(w, &n);
	(void)p;
	if (p) {
		Window root, parent, *ch = NULL;
		unsigned int k = 0;
		if (XQueryTree(stub_display(), p, &root, &parent, &ch, &k)) {
			if (ch) XFree(ch);
			/* 枠の窓は子をクライアント窓ひとつだけ持つ */
			if (k == 1 && parent != root && parent != 0) {
				WinEntry *e = find_win((HWND)p, 0);
				if (!e || !e->cls[0])
					return p;
			}
		}
	}
	return w;
}

void stub_forget(HWND h)
{
	int i;
	Display *d = stub_display();
	for (i = 0; i < nwins; i++) {
		WinEntry *w = &wins[i];
		if (w->parent == h)
			w->parent = 0;
		if (d && w->moved && w->oldparent) {
			Window p = x_parent(w->moved, NULL);
			if (p == (Window)h) {   /* h の中に預かっている窓を元の親へ返す */
				XUnmapWindow(d, w->moved);
				XReparentWindow(d, w->moved, w->oldparent, w->oldx, w->oldy);
				w->moved = 0;
			}
		}
	}
	for (i = 0; i < nlongs; i++)
		if (longs[i].h == h)
			longs[i--] = longs[--nlongs];
	for (i = 0; i < nwins; i++)
		if (wins[i].h == h)
			wins[i--] = wins[--nwins];
	if (d) XSync(d, False);
}

/* ---- user32 の関数 ---- */

intptr_t GetWindowLongPtr(HWND h, int index) { return get_long(h, index); }
intptr_t GetWindowLongPtrA(HWND h, int index) { return get_long(h, index); }
intptr_t GetWindowLongPtrW(HWND h, int index) { return get_long(h, index); }
int GetWindowLong(HWND h, int index) { return (int)get_long(h, index); }
int GetWindowLongA(HWND h, int index) { return (int)get_long(h, index); }
int GetWindowLongW(HWND h, int index) { return (int)get_long(h, index); }
intptr_t SetWindowLongPtr(HWND h, int index, intptr_t v) { return set_long(h, index, v); }
intptr_t SetWindowLongPtrA(HWND h, int index, intptr_t v) { return set_long(h, index, v); }
intptr_t SetWindowLongPtrW(HWND h, int index, intptr_t v) { return set_long(h, index, v); }
int SetWindowLong(HWND h, int index, int v) { return (int)set_long(h, index, v); }
int SetWindowLongA(HWND h, int index, int v) { return (int)set_long(h, index, v); }
int SetWindowLongW(HWND h, int index, int v) { return (int)set_long(h, index, v); }

#define GW_HWNDFIRST 0
#define GW_HWNDLAST  1
#define GW_HWNDNEXT  2
#define GW_HWNDPREV  3
#define GW_OWNER     4
#define GW_CHILD     5

/* X の子の並びは下から上、Windows の Z 順は上から下 */
HWND GetWindow(HWND h, int cmd)
{
	Display *d = stub_display();
	Window root, parent, *ch = NULL, q;
	unsigned int n = 0, i;
	HWND r = 0;
	if (!d)
		return 0;
	stub_sync_mono();
	if (cmd == GW_CHILD)
		q = (Window)h;
	else if (cmd == GW_OWNER)
		return 0;
	else {
		if (!XQueryTree(d, (Window)h, &root, &q, &ch, &n))
			return 0;
		if (ch) XFree(ch);
		ch = NULL;
	}
	if (!XQueryTree(d, q, &root, &parent, &ch, &n))
		return 0;
	if (n > 0) {
		switch (cmd) {
		case GW_CHILD: case GW_HWNDFIRST: r = ch[n - 1]; break;
		case GW_HWNDLAST: r = ch[0]; break;
		case GW_HWNDNEXT: case GW_HWNDPREV:
			for (i = 0; i < n; i++)
				if (ch[i] == (Window)h) {
					if (cmd == GW_HWNDNEXT && i > 0) r = ch[i - 1];
					if (cmd == GW_HWNDPREV && i + 1 < n) r = ch[i + 1];
				}
			break;
		}
	}
	if (ch) XFree(ch);
	return r;
}

/* クラス名: この代替が作った窓はその名前、ほかは X の WM_CLASS、なければ空 */
int GetClassName(HWND h, char *buf, int max)
{
	WinEntry *w = find_win(h, 0);
	const char *name = "";
	XClassHint hint = { NULL, NULL };
	Display *d = stub_display();
	int n;
	if (w && w->cls[0])
		name = w->cls;
	else if (d && XGetClassHint(d, (Window)h, &hint) && hint.res_class)
		name = hint.res_class;
	n = (int)strlen(name);
	if (max <= 0) n = 0;
	else if (n > max - 1) n = max - 1;
	if (buf && max > 0) {
		memcpy(buf, name, n);
		buf[n] = 0;
	}
	if (hint.res_name) XFree(hint.res_name);
	if (hint.res_class) XFree(hint.res_class);
	return n;
}
int GetClassNameA(HWND h, char *buf, int max) { return GetClassName(h, buf, max); }

HWND GetParent(HWND h)
{
	WinEntry *w = find_win(h, 0);
	if (w && w->parent)
		return w->parent;
	stub_sync_mono();
	return (HWND)x_parent((Window)h, NULL);
}

/* 子の窓 (Mono のコントロールなら枠ごと) を新しい親の X の窓へ付け替え、元の親を覚えておく */
HWND SetParent(HWND child, HWND parent)
{
	Display *d = stub_display();
	Window moved, old, root;
	int x = 0, y = 0;
	unsigned int ww, hh, bw, depth;
	WinEntry *w;
	if (!d || !child)
		return 0;
	stub_sync_mono();
	moved = frame_of((Window)child);
	old = x_parent(moved, NULL);
	if (!old) old = DefaultRootWindow(d);
	XGetGeometry(d, moved, &root, &x, &y, &ww, &hh, &bw, &depth);
	w = find_win(child, 1);
	if (!w->moved) {
		w->oldparent = old;
		w->oldx = x;
		w->oldy = y;
	}
	w->moved = moved;
	XReparentWindow(d, moved, parent ? (Window)parent : DefaultRootWindow(d), x, y);
	XSync(d, False);
	return (HWND)old;
}

/* Mono のフォームの Handle の窓は Size の大きさだが、見えるのは外側の窓 (ClientSize の大きさ) の
 * 中だけなので、Mono のコントロールの大きさは ClientSize で答える (MoveWindow もそれで動かす) */
static void mono_size(HWND h, XWindowAttributes *a)
{
	void *ctl = stub_control(h), *sz = ctl ? stub_call("Control", "get_ClientSize", ctl, NULL, 0) : NULL;
	if (sz) {
		a->width = ((int *)stub_unbox(sz))[0];
		a->height = ((int *)stub_unbox(sz))[1];
	}
}

BOOL GetWindowRect(HWND h, RECT *rc)
{
	Display *d = stub_display();
	XWindowAttributes a;
	Window child;
	int x, y;
	if (!d || !rc)
		return 0;
	stub_sync_mono();
	if (!XGetWindowAttributes(d, (Window)h, &a))
		return 0;
	mono_size(h, &a);
	XTranslateCoordinates(d, (Window)h, a.root, 0, 0, &x, &y, &child);
	rc->left = x;
	rc->top = y;
	rc->right = x + a.width;
	rc->bottom = y + a.height;
	return 1;
}

BOOL GetClientRect(HWND h, RECT *rc)
{
	Display *d = stub_display();
	XWindowAttributes a;
	if (!d || !rc)
		return 0;
	stub_sync_mono();
	if (!XGetWindowAttributes(d, (Window)h, &a))
		return 0;
	mono_size(h, &a);
	rc->left = rc->top = 0;
	rc->right = a.width;
	rc->bottom = a.height;
	return 1;
}

/* Mono のコントロール (代替ダイアログのフォームなど) は Mono で位置 (Location) と ClientSize を
 * 変える (X でクライアント窓だけを動かすと外側の窓の中でずれる) */
BOOL MoveWindow(HWND h, int x, int y, int w, int hgt, BOOL repaint)
{
	Display *d = stub_display();
	void *ctl;
	(void)repaint;
	if (!d || w <= 0 || hgt <= 0)
		return 0;
	if ((ctl = stub_control(h))) {
		int pt[2] = { x, y }, sz[2] = { w, hgt };
		void *a1[1] = { pt }, *a2[1] = { sz };
		stub_call("Control", "set_Location", ctl, a1, 1);
		stub_call("Control", "set_ClientSize", ctl, a2, 1);
		stub_sync_mono();
		return 1;
	}
	XMoveResizeWindow(d, (Window)h, x, y, (unsigned)w, (unsigned)hgt);
	XSync(d, False);
	return 1;
}

BOOL IsWindowVisible(HWND h)
{
	Display *d = stub_display();
	XWindowAttributes a;
	if (!d || !XGetWindowAttributes(d, (Window)h, &a))
		return 0;
	return a.map_state == IsViewable;
}

BOOL UpdateWindow(HWND h)
{
	(void)h;
	if (stub_display())
		XFlush(stub_display());
	return 1;
}

intptr_t CallWindowProc(WNDPROC proc, HWND h, int msg, intptr_t w, intptr_t l)
{
	return proc ? proc(h, msg, w, l) : 0;
}
intptr_t CallWindowProcA(WNDPROC proc, HWND h, int msg, intptr_t w, intptr_t l) { return CallWindowProc(proc, h, msg, w, l); }
intptr_t CallWindowProcW(WNDPROC proc, HWND h, int msg, intptr_t w, intptr_t l) { return CallWindowProc(proc, h, msg, w, l); }

intptr_t SendMessage(HWND h, int msg, intptr_t w, intptr_t l)
{
	WNDPROC proc = (WNDPROC)stub_get_long(h, DWL_DLGPROC);
	WinEntry *e = find_win(h, 0);
	if (e && e->cls[0] && proc)
		return proc(h, msg, w, l);
	return 0;
}
intptr_t SendMessageA(HWND h, int msg, intptr_t w, intptr_t l) { return SendMessage(h, msg, w, l); }
intptr_t SendMessageW(HWND h, int msg, intptr_t w, intptr_t l) { return SendMessage(h, msg, w, l); }

/* キーボード配列: X にはスレッドごとの配列ハンドルがないので、入力言語を日本語として返す */
intptr_t GetKeyboardLayout(unsigned int thread)
{
	(void)thread;
	return 0x04110411;
}
