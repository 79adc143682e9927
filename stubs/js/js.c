/*
 * js.c -- stand-in for the maker's native script engine js.dll, built over duktape.
 *
 * メーカー製ネイティブ・スクリプトエンジン js.dll の代替 (stand-in)。
 *
 * Debian の duktape (libduktape207 / duktape-dev) の上に、C# 側
 * (Script/ScriptEngine.cs) が P/Invoke する 26 関数だけを実装した小さな C ライブラリ。
 * Mono では DllImport("js.dll") を <dllmap dll="js.dll" target=".../libjs.so"/> で
 * このライブラリへ向ける。
 *
 * 要点:
 *  - 値はすべて intptr_t の「ハンドル」で受け渡す。0 = null、3 = undefined、
 *    下位 4bit が 1 = int32 即値、2 = bool 即値、それ以外は 16 バイト境界の「箱」
 *    (double / UTF-16 文字列 / オブジェクト)。オブジェクトはヒープの stash に保持して GC から守る。
 *  - 箱の寿命: CreateFunction / RegistFunction の結果は永続。コールバック中に作られた箱は
 *    そのコールバックが戻った時点で解放。最上位 (コールバック外) で作られた箱は、次の最外
 *    EvaluateScript / CallFunction / CallClassFunction の引数変換の直後に解放。
 *  - C# のコールバックは例外を投げる (エラー報告関数は設計上必ず投げる)。Mono では例外が
 *    ネイティブのフレームを飛び越えるので、
 *      * スクリプトは毎回 main スレッド上に作った新しい子スレッドで実行し、
 *      * C# を呼ぶ間は duk_suspend / duk_resume でヒープを「実行中でない」状態にし、
 *      * 生きている呼び出しの記録 (スタック上のカナリア付き) で、放棄された呼び出しを検出して
 *        後始末する。
 *  - エラー報告関数は、後始末をすべて終えた後、export の最後の動作としてだけ呼ぶ。
 *  - 単一 OS スレッド (UI スレッド) 専用。別スレッドからの呼び出しは何もせず 0 を返す。
 */
#include <duktape.h>
#include <math.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))

/* ---- C# 側と共有する型 ------------------------------------------------ */

typedef int32_t (*fn_handler)(void *cx, intptr_t obj, uint32_t argc, intptr_t *argv, intptr_t *rval);
typedef int32_t (*prop_handler)(void *cx, intptr_t obj, intptr_t id, intptr_t *vp);
typedef void (*err_reporter)(uint32_t line, uint32_t errnum, uint16_t **args);

typedef struct {            /* 24 バイト: 0,8,16,18,20 */
    const char *name;
    fn_handler call;
    uint16_t nargs, flags;
    uint32_t extra;
} JSFunctionSpec;

typedef struct {            /* 32 バイト: 0,8,9,16,24 */
    const char *name;
    int8_t tinyid;
    uint8_t flags;
    prop_handler getter, setter;
} JSPropertySpec;

/* ---- ハンドル ----------------------------------------------------------- */

#define H_NULL  ((intptr_t)0)
#define H_UNDEF ((intptr_t)3)
#define H_INT(n)  ((intptr_t)(((uint64_t)(uint32_t)(int32_t)(n) << 32) | 1u))
#define H_BOOL(b) ((intptr_t)(((uint64_t)((b) ? 1u : 0u) << 32) | 2u))
#define H_TAG(h)  ((uint64_t)(h) & 15u)
#define H_PAYLOAD(h) ((uint32_t)((uint64_t)(h) >> 32))

enum { K_DOUBLE = 1, K_STRING, K_OBJECT, K_ARRAY, K_DATE, K_FUNCTION };

#define BOX_MAGIC 0x784f426au
#define CTX_MAGIC 0x7843534au
#define RT_MAGIC  0x7452534au
#define CHUNK     1024

typedef struct jsctx jsctx;

typedef struct box {
    uint32_t magic;
    uint8_t kind;
    uint8_t persistent;
    int32_t id;             /* stash 上のスロット番号 (箱ごとに固定) */
    jsctx *owner;
    double num;
    uint16_t *str;
    struct box *next;       /* 空きリスト */
} __attribute__((aligned(16))) box;

/* 生きている export / トランポリンの記録。canary はその C フレーム上の変数。 */
typedef struct {
    volatile uint64_t *canary;
    uint64_t cookie;
    duk_idx_t main_top;     /* この記録が生きている間、main の値スタックで守る高さ */
    int tramp;              /* 1 = C# を呼んでいるトランポリン、0 = export */
} rec;

typedef struct jsrt {
    uint32_t magic;
    jsctx *list;
} jsrt;

struct jsctx {
    uint32_t magic;
    int dead;
    jsrt *rt;
    jsctx *next;
    duk_context *main;      /* ヒープ初期スレッド。スクリプトは実行しない */
    err_reporter report;
    pthread_t owner;
    void *slots, *classes, *date_ctor, *date_proto, *obj_tostring;  /* stash から参照 */
    box **tmp;              /* 一時ハンドル (作成順) */
    size_t ntmp, ctmp;
    rec *recs;
    size_t nrec, crec;
    uint64_t serial;
    uint16_t **rep;         /* 直前のエラー報告の引数 */
};

/* 隠しシンボル ("\xFF" で始まるキーはスクリプトから見えない) */
#define HID_FP    "\xFF" "fp"
#define HID_KEY   "\xFF" "key"
#define HID_ID    "\xFF" "id"
#define HID_PRIV  "\xFF" "priv"
#define HID_ABORT "\xFF" "abort"
#define SLOT_PFX  "\xFF" "v:"

/* ---- 箱のプール (全コンテキスト共通、メモリは libc に返さない) ------------ */

static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
static box **g_chunks;
static size_t g_nchunks;
static box *g_free;

typedef struct clsdesc {    /* DefineClass の戻り値。名前ごとにプロセスで一つ */
    struct clsdesc *next;
    char name[];
} clsdesc;
static clsdesc *g_classes;

static box *as_box(intptr_t h)
{
    box *p = (box *)h, *r = NULL;
    size_t i;
    if (h == 0 || H_TAG(h) != 0)
        return NULL;
    pthread_mutex_lock(&g_lock);
    for (i = 0; i < g_nchunks; i++) {
        box *b = g_chunks[i];
        if (p >= b && p < b + CHUNK) {
            if (p->magic == BOX_MAGIC)
                r = p;
            break;
        }
    }
    pthread_mutex_unlock(&g_lock);
    return r;
}

static int tmp_push(jsctx *c, box *b)
{
    if (c->ntmp == c->ctmp) {
        size_t n = c->ctmp ? c->ctmp * 2 : 256;
        box **t = realloc(c->tmp, n * sizeof *t);
        if (!t)
            return 0;
        c->tmp = t;
        c->ctmp = n;
    }
    c->tmp[c->ntmp++] = b;
    return 1;
}

static box *box_new(jsctx *c, int kind, int persistent)
{
    box *b;
    pthread_mutex_lock(&g_lock);
    if (!g_free) {
        box **nc = realloc(g_chunks, (g_nchunks + 1) * sizeof *nc);
        box *chunk = nc ? aligned_alloc(16, CHUNK * sizeof(box)) : NULL;
        size_t i;
        if (nc)
            g_chunks = nc;
        if (!chunk) {
            pthread_mutex_unlock(&g_lock);
            return NULL;
        }
        memset(chunk, 0, CHUNK * sizeof(box));
        for (i = CHUNK; i-- > 0;) {
            chunk[i].id = (int32_t)(g_nchunks * CHUNK + i);
            chunk[i].next = g_free;
            g_free = &chunk[i];
        }
        g_chunks[g_nchunks++] = chunk;
    }
    b = g_free;
    g_free = b->next;
    pthread_mutex_unlock(&g_lock);

    b->magic = BOX_MAGIC;
    b->kind = (uint8_t)kind;
    b->persistent = (uint8_t)persistent;
    b->owner = c;
    b->num = 0;
    b->str = NULL;
    b->next = NULL;
    if (!persistent && !tmp_push(c, b)) {
        b->magic = 0;
        pthread_mutex_lock(&g_lock);
        b->next = g_free;
        g_free = b;
        pthread_mutex_unlock(&g_lock);
        return NULL;
    }
    return b;
}

/* thr は実行中 (保護された呼び出しの中) のスレッド */
static void box_free(duk_context *thr, box *b)
{
    if (b->magic != BOX_MAGIC)
        return;
    if (b->kind >= K_OBJECT && b->owner && !b->owner->dead && thr) {
        duk_push_heapptr(thr, b->owner->slots);
        duk_del_prop_index(thr, -1, (duk_uarridx_t)b->id);
        duk_pop(thr);
    }
    free(b->str);
    b->str = NULL;
    b->magic = 0;
    pthread_mutex_lock(&g_lock);
    b->next = g_free;
    g_free = b;
    pthread_mutex_unlock(&g_lock);
}

/* 一時ハンドルを mark の位置まで解放する */
static void release_tmp(jsctx *c, duk_context *thr, size_t mark)
{
    while (c->ntmp > mark)
        box_free(thr, c->tmp[--c->ntmp]);
}

/* ---- 文字コード変換 ----------------------------------------------------- */

/* UTF-16 -> CESU-8 (サロゲートも 1 単位ずつ 3 バイトに。duktape の内部表現と一致し、
 * String.length が UTF-16 単位数になる) */
static void push_utf16(duk_context *thr, const uint16_t *s)
{
    size_t n = 0, k = 0, i;
    uint8_t *buf;
    while (s[n])
        n++;
    buf = duk_push_fixed_buffer(thr, n * 3 + 1);
    for (i = 0; i < n; i++) {
        uint16_t u = s[i];
        if (u < 0x80) {
            buf[k++] = (uint8_t)u;
        } else if (u < 0x800) {
            buf[k++] = (uint8_t)(0xC0 | (u >> 6));
            buf[k++] = (uint8_t)(0x80 | (u & 0x3F));
        } else {
            buf[k++] = (uint8_t)(0xE0 | (u >> 12));
            buf[k++] = (uint8_t)(0x80 | ((u >> 6) & 0x3F));
            buf[k++] = (uint8_t)(0x80 | (u & 0x3F));
        }
    }
    duk_push_lstring(thr, (const char *)buf, k);
    duk_remove(thr, -2);
}

/* UTF-8 (LPStr) -> CESU-8。BMP 外の文字だけサロゲート対に直す */
static void push_name(duk_context *thr, const char *s)
{
    const uint8_t *p = (const uint8_t *)s;
    size_t n = strlen(s), i, k = 0;
    uint8_t *buf;
    for (i = 0; i < n && p[i] < 0xF0; i++)
        ;
    if (i == n) {
        duk_push_lstring(thr, s, n);
        return;
    }
    buf = duk_push_fixed_buffer(thr, n * 2 + 1);
    for (i = 0; i < n;) {
        if (p[i] >= 0xF0 && p[i] < 0xF8 && i + 3 < n &&
            (p[i + 1] & 0xC0) == 0x80 && (p[i + 2] & 0xC0) == 0x80 && (p[i + 3] & 0xC0) == 0x80) {
            uint32_t cp = ((uint32_t)(p[i] & 7) << 18) | ((uint32_t)(p[i + 1] & 0x3F) << 12) |
                          ((uint32_t)(p[i + 2] & 0x3F) << 6) | (p[i + 3] & 0x3F);
            uint16_t su[2];
            int j;
            cp -= 0x10000;
            su[0] = (uint16_t)(0xD800 + (cp >> 10));
            su[1] = (uint16_t)(0xDC00 + (cp & 0x3FF));
            for (j = 0; j < 2; j++) {
                buf[k++] = (uint8_t)(0xE0 | (su[j] >> 12));
                buf[k++] = (uint8_t)(0x80 | ((su[j] >> 6) & 0x3F));
                buf[k++] = (uint8_t)(0x80 | (su[j] & 0x3F));
            }
            i += 4;
        } else {
            buf[k++] = p[i++];
        }
    }
    duk_push_lstring(thr, (const char *)buf, k);
    duk_remove(thr, -2);
}

typedef struct {
    uint16_t *p;
    size_t n;
} u16buf;

static void dec_cb(void *ud, duk_codepoint_t cp)
{
    u16buf *b = ud;
    if (cp >= 0x10000 && cp <= 0x10FFFF) {
        cp -= 0x10000;
        b->p[b->n++] = (uint16_t)(0xD800 + (cp >> 10));
        b->p[b->n++] = (uint16_t)(0xDC00 + (cp & 0x3FF));
    } else {
        b->p[b->n++] = (cp < 0 || cp > 0xFFFF) ? 0xFFFD : (uint16_t)cp;
    }
}

/* idx の文字列を NUL 終端の UTF-16 (malloc) にする */
static uint16_t *to_utf16(duk_context *thr, duk_idx_t idx)
{
    u16buf b;
    size_t len = duk_get_length(thr, idx);
    b.p = malloc((len * 2 + 1) * sizeof(uint16_t));
    b.n = 0;
    if (!b.p)
        return NULL;
    duk_decode_string(thr, idx, dec_cb, &b);
    b.p[b.n] = 0;
    return b.p;
}

static uint16_t *u16dup(const uint16_t *s)
{
    size_t n = 0;
    uint16_t *r;
    while (s[n])
        n++;
    r = malloc((n + 1) * sizeof *r);
    if (r)
        memcpy(r, s, (n + 1) * sizeof *r);
    return r;
}

/* ---- JS 値 <-> ハンドル ------------------------------------------------- */

static jsctx *ctx_of(duk_context *thr)
{
    duk_memory_functions mf;
    duk_get_memory_functions(thr, &mf);
    return mf.udata;
}

static intptr_t num_handle(jsctx *c, double d)
{
    box *b;
    if (d >= -2147483648.0 && d <= 2147483647.0 && d == floor(d) && !(d == 0 && signbit(d)))
        return H_INT((int32_t)d);
    b = box_new(c, K_DOUBLE, 0);
    if (!b)
        return H_UNDEF;
    b->num = d;
    return (intptr_t)b;
}

static int is_date(jsctx *c, duk_context *thr, duk_idx_t idx)
{
    int r;
    duk_push_heapptr(thr, c->obj_tostring);
    duk_dup(thr, idx);
    duk_call_method(thr, 0);
    r = strcmp(duk_get_string(thr, -1) ? duk_get_string(thr, -1) : "", "[object Date]") == 0;
    duk_pop(thr);
    return r;
}

/* idx の値をオブジェクト箱にする (種類は呼び出し側が決める) */
static intptr_t obj_handle(jsctx *c, duk_context *thr, duk_idx_t idx, int kind, int persistent)
{
    box *b = box_new(c, kind, persistent);
    if (!b)
        return H_UNDEF;
    idx = duk_normalize_index(thr, idx);
    duk_push_heapptr(thr, c->slots);
    duk_dup(thr, idx);
    duk_put_prop_index(thr, -2, (duk_uarridx_t)b->id);
    duk_pop(thr);
    return (intptr_t)b;
}

static intptr_t to_handle(jsctx *c, duk_context *thr, duk_idx_t idx, int persistent)
{
    idx = duk_normalize_index(thr, idx);
    switch (duk_get_type(thr, idx)) {
    case DUK_TYPE_NONE:
    case DUK_TYPE_UNDEFINED:
        return H_UNDEF;
    case DUK_TYPE_NULL:
        return H_NULL;
    case DUK_TYPE_BOOLEAN:
        return H_BOOL(duk_get_boolean(thr, idx));
    case DUK_TYPE_NUMBER:
        return num_handle(c, duk_get_number(thr, idx));
    case DUK_TYPE_STRING: {
        box *b = box_new(c, K_STRING, persistent);
        if (!b)
            return H_UNDEF;
        b->str = to_utf16(thr, idx);
        return (intptr_t)b;
    }
    default:
        if (duk_is_array(thr, idx))
            return obj_handle(c, thr, idx, K_ARRAY, persistent);
        if (duk_is_function(thr, idx))
            return obj_handle(c, thr, idx, K_FUNCTION, persistent);
        if (duk_is_object(thr, idx) && is_date(c, thr, idx))
            return obj_handle(c, thr, idx, K_DATE, persistent);
        return obj_handle(c, thr, idx, K_OBJECT, persistent);
    }
}

/* ハンドルの値を thr に積む。不正なハンドル・他ヒープのオブジェクトは undefined */
static void push_handle(jsctx *c, duk_context *thr, intptr_t h)
{
    box *b;
    if (h == H_NULL) {
        duk_push_null(thr);
        return;
    }
    if (h == H_UNDEF) {
        duk_push_undefined(thr);
        return;
    }
    if (H_TAG(h) == 1) {
        duk_push_int(thr, (int32_t)H_PAYLOAD(h));
        return;
    }
    if (H_TAG(h) == 2) {
        duk_push_boolean(thr, H_PAYLOAD(h) != 0);
        return;
    }
    b = as_box(h);
    if (!b) {
        duk_push_undefined(thr);
    } else if (b->kind == K_DOUBLE) {
        duk_push_number(thr, b->num);
    } else if (b->kind == K_STRING) {
        if (b->str)
            push_utf16(thr, b->str);
        else
            duk_push_string(thr, "");
    } else if (b->owner != c) {
        duk_push_undefined(thr);
    } else {
        duk_push_heapptr(thr, c->slots);
        duk_get_prop_index(thr, -1, (duk_uarridx_t)b->id);
        duk_remove(thr, -2);
    }
}

/* ---- 生きている呼び出しの記録 ------------------------------------------- */

static uint64_t next_cookie(jsctx *c)
{
    c->serial++;
    return (c->serial * 0x9E3779B97F4A7C15ull) ^ (uint64_t)(uintptr_t)c ^ 0x5A5AC3C3A5A53C3Cull;
}

static size_t rec_push(jsctx *c, volatile uint64_t *canary, uint64_t cookie, duk_idx_t main_top,
                       int tramp)
{
    if (c->nrec == c->crec) {
        size_t n = c->crec ? c->crec * 2 : 16;
        rec *r = realloc(c->recs, n * sizeof *r);
        if (!r)
            abort();
        c->recs = r;
        c->crec = n;
    }
    c->recs[c->nrec].canary = canary;
    c->recs[c->nrec].cookie = cookie;
    c->recs[c->nrec].main_top = main_top;
    c->recs[c->nrec].tramp = tramp;
    return c->nrec++;
}

/*
 * export の入口で、放棄された (C# 例外で飛び越された) 記録を上から捨てる。
 * C# はトランポリンの中か最上位でしか動かないので、ここで一番内側に残ってよいのは
 * 生きているトランポリンの記録だけ (export の記録が一番上なら、それは放棄されたもの)。
 * 生きているフレームは必ず現在のフレームより上 (高いアドレス) にあり、カナリアが壊れていない。
 */
static void prune(jsctx *c, const void *here)
{
    while (c->nrec) {
        rec *r = &c->recs[c->nrec - 1];
        if (r->tramp && (uintptr_t)r->canary > (uintptr_t)here && *r->canary == r->cookie)
            break;
        c->nrec--;
    }
}

/* 生きている記録が守る高さより上の main の値スタック (放棄されたスレッド) を捨てる。
 * ヒープが実行中でない時だけ呼ぶ。 */
static void trim_main(jsctx *c)
{
    duk_idx_t keep = c->nrec ? c->recs[c->nrec - 1].main_top : 0;
    if (duk_get_top(c->main) > keep)
        duk_set_top(c->main, keep);
}

/* ---- 保護された実行 ----------------------------------------------------- */

typedef struct {
    jsctx *c;
    int outermost;
} runhdr;

static duk_ret_t push_thread_cb(duk_context *ctx, void *ud)
{
    (void)ud;
    duk_push_thread(ctx);
    return 1;
}

/*
 * fn を新しい子スレッド上で duk_safe_call で実行する。fn の第 2 引数は先頭が runhdr の構造体。
 * 戻り値: DUK_EXEC_SUCCESS / DUK_EXEC_ERROR。
 */
static int run(jsctx *c, duk_safe_call_function fn, void *ud)
{
    volatile uint64_t canary = 0;
    uint64_t cookie;
    duk_context *thr;
    duk_idx_t top;
    size_t me;
    int rc;

    prune(c, (const void *)&canary);
    trim_main(c);
    ((runhdr *)ud)->c = c;
    ((runhdr *)ud)->outermost = (c->nrec == 0);
    if (duk_safe_call(c->main, push_thread_cb, NULL, 0, 1) != DUK_EXEC_SUCCESS) {
        duk_pop(c->main);
        return DUK_EXEC_ERROR;
    }
    top = duk_get_top(c->main);
    thr = duk_get_context(c->main, -1);
    cookie = next_cookie(c);
    canary = cookie;
    me = rec_push(c, &canary, cookie, top, 0);
    rc = duk_safe_call(thr, fn, ud, 0, 1);
    c->nrec = me;
    duk_set_top(c->main, top - 1);
    canary = 0;
    return rc;
}

static jsctx *enter(void *cx)
{
    jsctx *c = cx;
    if (!c || c->magic != CTX_MAGIC || c->dead || !pthread_equal(c->owner, pthread_self()))
        return NULL;
    return c;
}

/* ---- C# コールバックのトランポリン -------------------------------------- */

static void throw_abort(duk_context *thr)
{
    /* ハンドラが 0 (JS_FALSE) を返した: スクリプトを黙って止める (報告しない) */
    duk_push_error_object(thr, DUK_ERR_ERROR, "script aborted by host");
    duk_push_true(thr);
    duk_put_prop_string(thr, -2, HID_ABORT);
    (void)duk_throw(thr);
}

/* C# を呼ぶ。呼び出し中はヒープを suspend し、戻ったら放棄された入れ子を片付ける。
 * C# が例外を投げた場合はここへは戻らない。 */
static int32_t invoke(jsctx *c, duk_context *thr, int is_prop, void *fp, intptr_t obj,
                      uint32_t argc, intptr_t *argv, intptr_t id, intptr_t *rv)
{
    volatile uint64_t canary = 0;
    uint64_t cookie = next_cookie(c);
    duk_idx_t top = duk_get_top(c->main);
    duk_thread_state st;
    size_t me;
    int32_t r;

    canary = cookie;
    me = rec_push(c, &canary, cookie, top, 1);
    duk_suspend(thr, &st);
    if (is_prop)
        r = ((prop_handler)fp)(c, obj, id, rv);
    else
        r = ((fn_handler)fp)(c, obj, argc, argv, rv);
    if (c->nrec > me)
        c->nrec = me;
    if (!c->dead && duk_get_top(c->main) > top)
        duk_set_top(c->main, top);
    canary = 0;
    duk_resume(thr, &st);
    return r;
}

static void *cur_fn_ptr(duk_context *thr, const char *key)
{
    void *p;
    duk_push_current_function(thr);
    duk_get_prop_string(thr, -1, key);
    p = duk_get_pointer(thr, -1);
    duk_pop_2(thr);
    return p;
}

/* 関数・静的関数・コンストラクタ共通 */
static duk_ret_t tramp_fn(duk_context *thr)
{
    jsctx *c = ctx_of(thr);
    duk_idx_t argc = duk_get_top(thr), i;
    int is_ctor = duk_is_constructor_call(thr);
    fn_handler fp = (fn_handler)cur_fn_ptr(thr, HID_FP);
    size_t mark = c->ntmp;
    intptr_t obj, rval = H_UNDEF, *argv;
    int32_t r;

    if (!fp)
        return 0;
    duk_push_this(thr);
    if (duk_is_undefined(thr, -1) || duk_is_null(thr, -1)) {
        duk_pop(thr);
        duk_push_global_object(thr);  /* 素の関数呼び出しの this はグローバル */
    }
    obj = to_handle(c, thr, -1, 0);
    duk_pop(thr);
    argv = duk_push_fixed_buffer(thr, (argc ? argc : 1) * sizeof(intptr_t));
    for (i = 0; i < argc; i++)
        argv[i] = to_handle(c, thr, i, 0);

    r = invoke(c, thr, 0, (void *)fp, obj, (uint32_t)argc, argv, 0, &rval);
    if (!r) {
        release_tmp(c, thr, mark);
        throw_abort(thr);
    }
    push_handle(c, thr, rval);
    release_tmp(c, thr, mark);
    if (is_ctor && !duk_is_object(thr, -1))
        return 0;   /* 既定のインスタンスを返す */
    return 1;
}

static void push_slot_key(duk_context *thr)
{
    duk_push_current_function(thr);
    duk_get_prop_string(thr, -1, HID_KEY);
    duk_remove(thr, -2);
}

/* プロパティの getter: vp = 保存スロットの値、結果は最終的な *vp */
static duk_ret_t tramp_get(duk_context *thr)
{
    jsctx *c = ctx_of(thr);
    prop_handler fp = (prop_handler)cur_fn_ptr(thr, HID_FP);
    size_t mark = c->ntmp;
    intptr_t obj, vp, id;
    duk_idx_t ti;

    duk_push_current_function(thr);
    duk_get_prop_string(thr, -1, HID_ID);
    id = H_INT(duk_get_int(thr, -1));
    duk_pop_2(thr);

    duk_push_this(thr);
    ti = duk_get_top_index(thr);
    if (duk_is_object(thr, ti)) {
        push_slot_key(thr);
        duk_get_prop(thr, ti);
    } else {
        duk_push_undefined(thr);
    }
    if (!fp)
        return 1;
    obj = to_handle(c, thr, ti, 0);
    vp = to_handle(c, thr, -1, 0);
    if (!invoke(c, thr, 1, (void *)fp, obj, 0, NULL, id, &vp)) {
        release_tmp(c, thr, mark);
        throw_abort(thr);
    }
    push_handle(c, thr, vp);
    release_tmp(c, thr, mark);
    return 1;
}

/* プロパティの setter: vp = 代入値、最終的な *vp を保存スロットへ。C# の setter が
 * 無くても代入は成功する (値はスロットに入るだけ) */
static duk_ret_t tramp_set(duk_context *thr)
{
    jsctx *c = ctx_of(thr);
    prop_handler fp = (prop_handler)cur_fn_ptr(thr, HID_FP);
    size_t mark = c->ntmp;
    intptr_t obj, vp, id;
    duk_idx_t ti;

    duk_set_top(thr, 1);    /* [value] */
    duk_push_current_function(thr);
    duk_get_prop_string(thr, -1, HID_ID);
    id = H_INT(duk_get_int(thr, -1));
    duk_pop_2(thr);
    duk_push_this(thr);
    ti = duk_get_top_index(thr);
    if (fp) {
        obj = to_handle(c, thr, ti, 0);
        vp = to_handle(c, thr, 0, 0);
        if (!invoke(c, thr, 1, (void *)fp, obj, 0, NULL, id, &vp)) {
            release_tmp(c, thr, mark);
            throw_abort(thr);
        }
        push_handle(c, thr, vp);
    } else {
        duk_dup(thr, 0);
    }
    if (duk_is_object(thr, ti)) {
        push_slot_key(thr);
        duk_swap_top(thr, -2);
        duk_put_prop(thr, ti);
    }
    release_tmp(c, thr, mark);
    return 0;
}

static void push_tramp(duk_context *thr, fn_handler fp, unsigned nargs)
{
    duk_push_c_function(thr, tramp_fn, DUK_VARARGS);
    duk_push_pointer(thr, (void *)fp);
    duk_put_prop_string(thr, -2, HID_FP);
    duk_push_string(thr, "length");
    duk_push_uint(thr, nargs);
    duk_def_prop(thr, -3, DUK_DEFPROP_HAVE_VALUE | DUK_DEFPROP_FORCE);
}

static void def_funcs(duk_context *thr, duk_idx_t obj, const JSFunctionSpec *fs)
{
    for (; fs && fs->name; fs++) {
        push_name(thr, fs->name);
        push_tramp(thr, fs->call, fs->nargs);
        duk_def_prop(thr, obj, DUK_DEFPROP_HAVE_VALUE | DUK_DEFPROP_SET_WRITABLE |
                                   DUK_DEFPROP_SET_CONFIGURABLE | DUK_DEFPROP_CLEAR_ENUMERABLE |
                                   DUK_DEFPROP_FORCE);
    }
}

static void push_accessor(duk_context *thr, duk_c_function f, int nargs, prop_handler fp,
                          int tinyid, duk_idx_t key)
{
    duk_push_c_function(thr, f, nargs);
    duk_push_pointer(thr, (void *)fp);
    duk_put_prop_string(thr, -2, HID_FP);
    duk_push_int(thr, tinyid);
    duk_put_prop_string(thr, -2, HID_ID);
    {
        /* 保存スロットのキー = 隠しシンボル "\xFF" "v:" + 名前 (シンボルは concat できないのでバイト列で作る) */
        size_t n, pl = strlen(SLOT_PFX);
        const char *k = duk_get_lstring(thr, key, &n);
        char *buf = duk_push_fixed_buffer(thr, pl + n);
        memcpy(buf, SLOT_PFX, pl);
        memcpy(buf + pl, k, n);
        duk_push_lstring(thr, buf, pl + n);
        duk_remove(thr, -2);
    }
    duk_put_prop_string(thr, -2, HID_KEY);
}

static void def_props(duk_context *thr, duk_idx_t obj, const JSPropertySpec *ps)
{
    for (; ps && ps->name; ps++) {
        duk_idx_t key;
        push_name(thr, ps->name);
        key = duk_get_top_index(thr);
        push_accessor(thr, tramp_get, 0, ps->getter, ps->tinyid, key);
        push_accessor(thr, tramp_set, 1, ps->setter, ps->tinyid, key);
        duk_def_prop(thr, obj, DUK_DEFPROP_HAVE_GETTER | DUK_DEFPROP_HAVE_SETTER |
                                   DUK_DEFPROP_SET_CONFIGURABLE | DUK_DEFPROP_CLEAR_ENUMERABLE |
                                   DUK_DEFPROP_FORCE);
    }
}

/* ---- エラーの解析と報告 ------------------------------------------------- */

#define MAXARGS 2

typedef struct {
    runhdr h;
    int failed;             /* 報告すべきエラーがある */
    int silent;             /* ハンドラの 0 による中断 (報告しない) */
    uint32_t line, errnum;
    int nargs;
    uint16_t *args[MAXARGS];
} errinfo;

static void err_set(errinfo *e, uint32_t num)
{
    e->failed = 1;
    e->errnum = num;
}

static void err_arg(errinfo *e, duk_context *thr, const char *s, size_t n)
{
    if (e->nargs >= MAXARGS)
        return;
    duk_push_lstring(thr, s, n);
    e->args[e->nargs] = to_utf16(thr, -1);
    if (e->args[e->nargs])
        e->nargs++;
    duk_pop(thr);
}

static void err_arg_top(errinfo *e, duk_context *thr)
{
    const char *s = duk_safe_to_string(thr, -1);
    err_arg(e, thr, s, strlen(s));
    duk_pop(thr);
}

/* "'x'" の引用符を外して引数にする */
static void err_arg_unquote(errinfo *e, duk_context *thr, const char *s, size_t n)
{
    if (n >= 2 && s[0] == '\'' && s[n - 1] == '\'') {
        s++;
        n -= 2;
    }
    err_arg(e, thr, s, n);
}

static int has(const char *s, const char *w)
{
    return strstr(s, w) != NULL;
}

/* 値スタック最上段の投げられた値を JS エラー番号 (SpiderMonkey 1.7 の js.msg) に対応付ける */
static void analyze(errinfo *e, duk_context *thr)
{
    duk_idx_t v = duk_normalize_index(thr, -1);
    const char *name, *msg, *p;
    size_t n;

    e->failed = 1;
    if (duk_is_object(thr, v)) {
        int ab;
        duk_get_prop_string(thr, v, HID_ABORT);
        ab = duk_get_boolean(thr, -1);
        duk_pop(thr);
        if (ab) {
            e->failed = 0;
            e->silent = 1;
            return;
        }
    }
    if (!duk_is_error(thr, v)) {
        err_set(e, 147);    /* JSMSG_UNCAUGHT_EXCEPTION */
        duk_dup(thr, v);
        err_arg_top(e, thr);
        return;
    }
    duk_get_prop_string(thr, v, "lineNumber");
    if (duk_is_number(thr, -1) && duk_get_number(thr, -1) > 0)
        e->line = (uint32_t)duk_get_number(thr, -1);
    duk_pop(thr);
    duk_get_prop_string(thr, v, "name");
    name = duk_safe_to_string(thr, -1);
    duk_get_prop_string(thr, v, "message");
    msg = duk_safe_to_string(thr, -1);
    n = strlen(msg);
    if ((p = strstr(msg, " (line ")) != NULL && strcmp(name, "SyntaxError") == 0)
        n = (size_t)(p - msg);
    duk_push_lstring(thr, msg, n);
    msg = duk_get_string(thr, -1);

    if (has(msg, "alloc failed")) {
        err_set(e, 137);                                    /* OUT_OF_MEMORY */
    } else if (strcmp(name, "ReferenceError") == 0 && strncmp(msg, "identifier '", 12) == 0 &&
               (p = strstr(msg + 12, "' undefined")) != NULL) {
        err_set(e, 1);                                      /* NOT_DEFINED */
        err_arg(e, thr, msg + 12, (size_t)(p - (msg + 12)));
    } else if (has(msg, "invalid lvalue")) {
        err_set(e, 129);                                    /* BAD_LEFTSIDE_OF_ASS */
    } else if (strcmp(name, "TypeError") == 0 && (p = strstr(msg, " not callable")) != NULL) {
        const char *q = strstr(p, "(property ");
        const char *r = q ? strstr(q + 10, " of ") : NULL;
        err_set(e, 22);                                     /* NOT_FUNCTION */
        if (q && r)
            err_arg_unquote(e, thr, q + 10, (size_t)(r - (q + 10)));
        else
            err_arg_unquote(e, thr, msg, (size_t)(p - msg));
    } else if (strcmp(name, "TypeError") == 0 && (p = strstr(msg, " not constructable")) != NULL) {
        err_set(e, 23);                                     /* NOT_CONSTRUCTOR */
        err_arg_unquote(e, thr, msg, (size_t)(p - msg));
    } else if (strcmp(name, "TypeError") == 0 && strncmp(msg, "cannot ", 7) == 0 &&
               has(msg, " property ") &&
               ((n = strlen(msg)) > 13 && (strcmp(msg + n - 13, " of undefined") == 0 ||
                                           strcmp(msg + n - 8, " of null") == 0))) {
        err_set(e, 39);                                     /* NO_PROPERTIES */
        if (strcmp(msg + n - 8, " of null") == 0)
            err_arg(e, thr, "null", 4);
        else
            err_arg(e, thr, "undefined", 9);
    } else if (strcmp(name, "RangeError") == 0 &&
               (has(msg, "callstack limit") || has(msg, "C stack depth limit") ||
                has(msg, "valstack limit") || has(msg, "recursion limit"))) {
        err_set(e, 26);                                     /* OVER_RECURSED */
    } else if (strcmp(name, "RangeError") == 0 &&
               (has(msg, "invalid array length") || strcmp(msg, "invalid length") == 0)) {
        err_set(e, 152);                                    /* BAD_ARRAY_LENGTH */
    } else if (strcmp(name, "SyntaxError") == 0) {
        if (has(msg, "invalid return")) {
            err_set(e, 124);                                /* BAD_RETURN_OR_YIELD */
            err_arg(e, thr, "return", 6);
        } else if (has(msg, "unterminated string")) {
            err_set(e, 138);
        } else if (has(msg, "unterminated comment")) {
            err_set(e, 140);
        } else if (has(msg, "unterminated regexp")) {
            err_set(e, 141);
        } else if (has(msg, "invalid token")) {
            err_set(e, 144);
        } else {
            err_set(e, 133);                                /* SYNTAX_ERROR */
        }
    } else if (strcmp(name, "URIError") == 0) {
        err_set(e, 159);                                    /* BAD_URI */
    } else {
        err_set(e, 0);                                      /* NOT_AN_ERROR */
        duk_dup(thr, v);
        err_arg_top(e, thr);
    }
    duk_pop_3(thr);
    return;
}

static void err_clear(errinfo *e)
{
    int i;
    for (i = 0; i < e->nargs; i++)
        free(e->args[i]);
    e->nargs = 0;
}

/* export の最後の動作としてだけ呼ぶ。C# の報告関数は ScriptException を投げ、戻らない */
static void report(jsctx *c, errinfo *e)
{
    uint16_t **arr;
    int i;
    if (!e->failed || e->silent) {
        err_clear(e);
        return;
    }
    if (c->rep) {
        for (i = 0; c->rep[i]; i++)
            free(c->rep[i]);
        free(c->rep);
        c->rep = NULL;
    }
    arr = calloc((size_t)e->nargs + 1, sizeof *arr);
    if (!arr) {
        err_clear(e);
        return;
    }
    for (i = 0; i < e->nargs; i++)
        arr[i] = e->args[i];
    e->nargs = 0;
    c->rep = arr;
    if (c->report)
        c->report(e->line, e->errnum, arr);
}

/* ---- export: ランタイム / コンテキスト ---------------------------------- */

static void fatal_handler(void *udata, const char *msg)
{
    (void)udata;
    fprintf(stderr, "js: fatal error: %s\n", msg ? msg : "(no message)");
    fflush(stderr);
    abort();
}

EXPORT void *Initialize(void)
{
    jsrt *rt = calloc(1, sizeof *rt);
    if (rt)
        rt->magic = RT_MAGIC;
    return rt;
}

EXPORT void *Uninitialize(void *rtp)
{
    jsrt *rt = rtp;
    jsctx *c;
    if (!rt || rt->magic != RT_MAGIC)
        return NULL;
    for (c = rt->list; c; c = c->next) {
        if (!c->dead) {
            c->dead = 1;    /* jsctx 自体は解放しない (C# の表のキーのため) */
            duk_destroy_heap(c->main);
            c->main = NULL;
        }
    }
    return NULL;
}

static duk_ret_t init_body(duk_context *thr, void *ud)
{
    jsctx *c = ud;
    duk_push_heap_stash(thr);

    duk_push_bare_object(thr);
    c->slots = duk_get_heapptr(thr, -1);
    duk_put_prop_string(thr, -2, "slots");

    duk_push_bare_object(thr);
    c->classes = duk_get_heapptr(thr, -1);
    duk_put_prop_string(thr, -2, "classes");

    duk_get_global_string(thr, "Date");
    c->date_ctor = duk_get_heapptr(thr, -1);
    duk_get_prop_string(thr, -1, "prototype");
    c->date_proto = duk_get_heapptr(thr, -1);
    duk_put_prop_string(thr, -3, "dateproto");
    duk_put_prop_string(thr, -2, "date");

    duk_get_global_string(thr, "Object");
    duk_get_prop_string(thr, -1, "prototype");
    duk_get_prop_string(thr, -1, "toString");
    c->obj_tostring = duk_get_heapptr(thr, -1);
    duk_put_prop_string(thr, -4, "tostring");
    duk_pop_2(thr);
    return 0;
}

EXPORT void *InitializeScript(void *rtp, err_reporter rep)
{
    jsrt *rt = rtp;
    jsctx *c = calloc(1, sizeof *c);
    if (!c)
        return NULL;
    c->magic = CTX_MAGIC;
    c->report = rep;
    c->owner = pthread_self();
    c->main = duk_create_heap(NULL, NULL, NULL, c, fatal_handler);
    if (!c->main || duk_safe_call(c->main, init_body, c, 0, 1) != DUK_EXEC_SUCCESS) {
        if (c->main)
            duk_destroy_heap(c->main);
        c->main = NULL;
        c->dead = 1;
        return c;   /* 一意な非 NULL 値。以後の呼び出しはすべて失敗扱い */
    }
    duk_pop(c->main);
    if (rt && rt->magic == RT_MAGIC) {
        c->rt = rt;
        c->next = rt->list;
        rt->list = c;
    }
    return c;
}

/* ---- export: スクリプトの実行 ------------------------------------------ */

typedef struct {
    errinfo e;
    const uint16_t *src;        /* EvaluateScript */
    const char *name;           /* CallFunction */
    intptr_t func;              /* CallClassFunction */
    uint32_t argc;
    const intptr_t *argv;
    intptr_t result;
} callreq;

static duk_ret_t eval_body(duk_context *thr, void *ud)
{
    callreq *q = ud;
    jsctx *c = q->e.h.c;
    push_utf16(thr, q->src);
    duk_push_string(thr, "script");
    if (duk_pcompile(thr, 0) != 0) {
        analyze(&q->e, thr);
        return 0;
    }
    if (q->e.h.outermost)
        release_tmp(c, thr, 0);
    if (duk_pcall(thr, 0) != DUK_EXEC_SUCCESS) {
        analyze(&q->e, thr);
        return 0;
    }
    q->result = 1;
    return 0;
}

static duk_ret_t call_body(duk_context *thr, void *ud)
{
    callreq *q = ud;
    jsctx *c = q->e.h.c;
    uint32_t i;

    if (q->name) {
        duk_push_global_object(thr);
        push_name(thr, q->name);
        duk_dup_top(thr);
        duk_get_prop(thr, -3);      /* [global name fn] */
    } else {
        push_handle(c, thr, q->func);
        duk_dup_top(thr);           /* [fn fn] */
    }
    if (!duk_is_callable(thr, -1)) {
        err_set(&q->e, 22);         /* JSMSG_NOT_FUNCTION、行 0 */
        duk_dup(thr, -2);
        err_arg_top(&q->e, thr);
        return 0;
    }
    duk_push_global_object(thr);    /* this = グローバル */
    for (i = 0; i < q->argc; i++)
        push_handle(c, thr, q->argv ? q->argv[i] : H_UNDEF);
    if (q->e.h.outermost)
        release_tmp(c, thr, 0);
    if (duk_pcall_method(thr, (duk_idx_t)q->argc) != DUK_EXEC_SUCCESS) {
        analyze(&q->e, thr);
        return 0;
    }
    q->result = to_handle(c, thr, -1, 0);
    return 0;
}

/* 実行系 export の共通部。失敗は報告 (最後の動作) してから失敗値を返す */
static intptr_t exec(jsctx *c, duk_safe_call_function fn, callreq *q)
{
    int rc;
    q->result = 0;
    rc = run(c, fn, q);
    if (rc != DUK_EXEC_SUCCESS && !q->e.failed && !q->e.silent) {
        err_clear(&q->e);   /* 解析そのものが失敗した: 番号 0、引数なし */
        err_set(&q->e, 0);
        q->result = 0;
    }
    if (q->e.failed || q->e.silent) {
        q->result = 0;
        report(c, &q->e);
        return 0;
    }
    return q->result;
}

EXPORT int32_t EvaluateScript(void *cx, const uint16_t *script)
{
    jsctx *c = enter(cx);
    callreq q;
    if (!c || !script)
        return 0;
    memset(&q, 0, sizeof q);
    q.src = script;
    return exec(c, eval_body, &q) ? 1 : 0;
}

EXPORT intptr_t CallFunction(void *cx, const char *name, uint32_t argc, const intptr_t *argv)
{
    jsctx *c = enter(cx);
    callreq q;
    if (!c || !name)
        return 0;
    memset(&q, 0, sizeof q);
    q.name = name;
    q.argc = argv ? argc : 0;
    q.argv = argv;
    return exec(c, call_body, &q);
}

EXPORT intptr_t CallClassFunction(void *cx, intptr_t func, uint32_t argc, const intptr_t *argv)
{
    jsctx *c = enter(cx);
    callreq q;
    if (!c)
        return 0;
    memset(&q, 0, sizeof q);
    q.func = func;
    q.argc = argv ? argc : 0;
    q.argv = argv;
    return exec(c, call_body, &q);
}

/* ---- export: 関数・クラスの定義 ----------------------------------------- */

typedef struct {
    runhdr h;
    const char *name;
    fn_handler fp;
    uint32_t nargs;
    const JSFunctionSpec *fs, *sfs;
    const JSPropertySpec *ps, *sps;
    intptr_t result;
} defreq;

static duk_ret_t regist_body(duk_context *thr, void *ud)
{
    defreq *q = ud;
    duk_push_global_object(thr);
    push_name(thr, q->name);
    push_tramp(thr, q->fp, q->nargs);
    q->result = to_handle(q->h.c, thr, -1, 1);
    duk_def_prop(thr, -3, DUK_DEFPROP_HAVE_VALUE | DUK_DEFPROP_SET_WRITABLE |
                              DUK_DEFPROP_SET_CONFIGURABLE | DUK_DEFPROP_CLEAR_ENUMERABLE);
    return 0;
}

EXPORT void *RegistFunction(void *cx, const char *name, fn_handler exec_fn, uint32_t nargs)
{
    jsctx *c = enter(cx);
    defreq q;
    if (!c || !name)
        return NULL;
    memset(&q, 0, sizeof q);
    q.name = name;
    q.fp = exec_fn;
    q.nargs = nargs;
    if (run(c, regist_body, &q) != DUK_EXEC_SUCCESS)
        return NULL;
    return (void *)q.result;
}

static clsdesc *find_desc(const char *name, int create)
{
    clsdesc *d;
    pthread_mutex_lock(&g_lock);
    for (d = g_classes; d; d = d->next)
        if (strcmp(d->name, name) == 0)
            break;
    if (!d && create) {
        d = malloc(sizeof *d + strlen(name) + 1);
        if (d) {
            strcpy(d->name, name);
            d->next = g_classes;
            g_classes = d;
        }
    }
    pthread_mutex_unlock(&g_lock);
    return d;
}

static int valid_desc(const void *p)
{
    clsdesc *d;
    int ok = 0;
    pthread_mutex_lock(&g_lock);
    for (d = g_classes; d; d = d->next)
        if ((const void *)d == p)
            ok = 1;
    pthread_mutex_unlock(&g_lock);
    return ok;
}

static duk_ret_t defclass_body(duk_context *thr, void *ud)
{
    defreq *q = ud;
    jsctx *c = q->h.c;
    duk_idx_t proto, bind;

    duk_push_object(thr);
    proto = duk_get_top_index(thr);
    def_funcs(thr, proto, q->fs);
    def_props(thr, proto, q->ps);
    if (!q->fp) {
        /* コンストラクタなし: 一つのクラスオブジェクトにインスタンス用と静的の両方を置く */
        bind = proto;
    } else {
        push_tramp(thr, q->fp, 0);
        bind = duk_get_top_index(thr);
        duk_push_string(thr, "prototype");
        duk_dup(thr, proto);
        duk_def_prop(thr, bind, DUK_DEFPROP_HAVE_VALUE | DUK_DEFPROP_SET_WRITABLE |
                                    DUK_DEFPROP_CLEAR_ENUMERABLE | DUK_DEFPROP_CLEAR_CONFIGURABLE |
                                    DUK_DEFPROP_FORCE);
        duk_push_string(thr, "constructor");
        duk_dup(thr, bind);
        duk_def_prop(thr, proto, DUK_DEFPROP_HAVE_VALUE | DUK_DEFPROP_SET_WRITABLE |
                                     DUK_DEFPROP_SET_CONFIGURABLE | DUK_DEFPROP_CLEAR_ENUMERABLE);
    }
    def_funcs(thr, bind, q->sfs);
    def_props(thr, bind, q->sps);

    duk_push_heapptr(thr, c->classes);
    push_name(thr, q->name);
    duk_dup(thr, proto);
    duk_put_prop(thr, -3);
    duk_pop(thr);

    duk_push_global_object(thr);
    push_name(thr, q->name);
    duk_dup(thr, bind);
    duk_put_prop(thr, -3);
    duk_pop(thr);
    return 0;
}

EXPORT void *DefineClass(void *cx, const char *name, fn_handler ctor,
                         const JSFunctionSpec *fs, const JSPropertySpec *ps,
                         const JSFunctionSpec *sfs, const JSPropertySpec *sps)
{
    jsctx *c = enter(cx);
    clsdesc *d;
    defreq q;
    if (!c || !name)
        return NULL;
    d = find_desc(name, 1);
    memset(&q, 0, sizeof q);
    q.name = name;
    q.fp = ctor;
    q.fs = fs;
    q.ps = ps;
    q.sfs = sfs;
    q.sps = sps;
    run(c, defclass_body, &q);
    return d;
}

/* ---- export: 値の生成・参照 -------------------------------------------- */

typedef struct {
    runhdr h;
    intptr_t v;
    int32_t n;
    const intptr_t *ary;
    const void *ptr;
    int32_t ymd[6];
    intptr_t result;
    double num;
    uint16_t *out;
    int32_t outlen;
} valreq;

static box *obj_box(jsctx *c, intptr_t h)
{
    box *b = as_box(h);
    if (!b || b->kind < K_OBJECT || b->owner != c)
        return NULL;
    return b;
}

/* オブジェクト箱の持ち主のコンテキスト (生きていて、同じ OS スレッドの時だけ) */
static jsctx *owner_of(intptr_t h)
{
    box *b = as_box(h);
    if (!b || b->kind < K_OBJECT)
        return NULL;
    return enter(b->owner);
}

static double date_time(jsctx *c, duk_context *thr, duk_idx_t obj)
{
    double t;
    duk_push_heapptr(thr, c->date_proto);
    duk_get_prop_string(thr, -1, "getTime");
    duk_dup(thr, obj);
    duk_call_method(thr, 0);
    t = duk_to_number(thr, -1);
    duk_pop_2(thr);
    return t;
}

static duk_ret_t type_body(duk_context *thr, void *ud)
{
    valreq *q = ud;
    jsctx *c = q->h.c;
    box *b = obj_box(c, q->v);
    duk_idx_t o;
    if (!b) {
        q->n = 8;
        return 0;
    }
    push_handle(c, thr, q->v);
    o = duk_get_top_index(thr);
    if (b->kind == K_DATE) {
        q->n = isnan(date_time(c, thr, o)) ? 11 : 6;
    } else {
        duk_get_prop_string(thr, o, HID_PRIV);
        q->n = duk_get_pointer(thr, -1) ? 7 : 9;
    }
    return 0;
}

EXPORT int32_t GetValueType(void *cx, intptr_t v)
{
    box *b;
    jsctx *c;
    valreq q;
    (void)cx;
    if (v == H_NULL)
        return 0;
    if (v == H_UNDEF)
        return 8;
    if (H_TAG(v) == 1)
        return 3;
    if (H_TAG(v) == 2)
        return 1;
    b = as_box(v);
    if (!b)
        return 8;
    switch (b->kind) {
    case K_DOUBLE:
        return 2;
    case K_STRING:
        return b->str ? 4 : 8;
    case K_ARRAY:
        return 5;
    case K_FUNCTION:
        return 10;
    }
    c = owner_of(v);
    if (!c)
        return b->kind == K_DATE ? 11 : 9;
    memset(&q, 0, sizeof q);
    q.v = v;
    q.n = 9;
    if (run(c, type_body, &q) != DUK_EXEC_SUCCESS)
        return b->kind == K_DATE ? 11 : 9;
    return q.n;
}

EXPORT int32_t GetValueBool(intptr_t v)
{
    return (H_TAG(v) == 2 && H_PAYLOAD(v)) ? 1 : 0;
}

EXPORT double GetValueDouble(intptr_t v)
{
    box *b;
    if (H_TAG(v) == 1)
        return (double)(int32_t)H_PAYLOAD(v);
    b = as_box(v);
    return (b && b->kind == K_DOUBLE) ? b->num : 0.0;
}

EXPORT int32_t GetValueInt(intptr_t v)
{
    box *b;
    if (H_TAG(v) == 1)
        return (int32_t)H_PAYLOAD(v);
    if (H_TAG(v) == 2)
        return (int32_t)H_PAYLOAD(v);
    b = as_box(v);
    if (b && b->kind == K_DOUBLE && b->num >= -2147483648.0 && b->num <= 2147483647.0)
        return (int32_t)b->num;
    return 0;
}

EXPORT const uint16_t *GetValueString(intptr_t v)
{
    box *b = as_box(v);
    return (b && b->kind == K_STRING) ? b->str : NULL;
}

static duk_ret_t count_body(duk_context *thr, void *ud)
{
    valreq *q = ud;
    double len;
    push_handle(q->h.c, thr, q->v);
    duk_get_prop_string(thr, -1, "length");
    len = duk_to_number(thr, -1);
    q->n = (len >= 2147483647.0) ? INT32_MAX : (len > 0 ? (int32_t)len : 0);
    return 0;
}

EXPORT int32_t GetArrayValueCount(void *cx, intptr_t v)
{
    box *b = as_box(v);
    jsctx *c = owner_of(v);
    valreq q;
    (void)cx;
    if (!b || b->kind != K_ARRAY || !c)
        return 0;
    memset(&q, 0, sizeof q);
    q.v = v;
    if (run(c, count_body, &q) != DUK_EXEC_SUCCESS)
        return 0;
    return q.n;
}

static duk_ret_t item_body(duk_context *thr, void *ud)
{
    valreq *q = ud;
    push_handle(q->h.c, thr, q->v);
    duk_get_prop_index(thr, -1, (duk_uarridx_t)q->n);
    q->result = to_handle(q->h.c, thr, -1, 0);
    return 0;
}

EXPORT intptr_t GetArrayValue(void *cx, intptr_t v, int32_t pos)
{
    jsctx *c = owner_of(v);
    valreq q;
    (void)cx;
    if (!c || pos < 0)
        return H_UNDEF;
    memset(&q, 0, sizeof q);
    q.v = v;
    q.n = pos;
    q.result = H_UNDEF;
    if (run(c, item_body, &q) != DUK_EXEC_SUCCESS)
        return H_UNDEF;
    return q.result;
}

static duk_ret_t date_get_body(duk_context *thr, void *ud)
{
    static const char *const getters[6] = {"getFullYear", "getMonth", "getDate",
                                           "getHours", "getMinutes", "getSeconds"};
    valreq *q = ud;
    jsctx *c = q->h.c;
    duk_idx_t o;
    int i;
    push_handle(c, thr, q->v);
    o = duk_get_top_index(thr);
    if (isnan(date_time(c, thr, o)))
        return 0;
    for (i = 0; i < 6; i++) {
        duk_push_heapptr(thr, c->date_proto);
        duk_get_prop_string(thr, -1, getters[i]);
        duk_dup(thr, o);
        duk_call_method(thr, 0);
        q->ymd[i] = duk_to_int32(thr, -1);
        duk_pop_2(thr);
    }
    q->ymd[1] += 1;     /* 月は 1..12 */
    return 0;
}

EXPORT void GetValueDate(void *cx, intptr_t v, int32_t *y, int32_t *m, int32_t *d,
                         int32_t *h, int32_t *mn, int32_t *s)
{
    box *b = as_box(v);
    jsctx *c = owner_of(v);
    valreq q;
    (void)cx;
    memset(&q, 0, sizeof q);
    if (b && b->kind == K_DATE && c) {
        q.v = v;
        if (run(c, date_get_body, &q) != DUK_EXEC_SUCCESS)
            memset(q.ymd, 0, sizeof q.ymd);
    }
    if (y) *y = q.ymd[0];
    if (m) *m = q.ymd[1];
    if (d) *d = q.ymd[2];
    if (h) *h = q.ymd[3];
    if (mn) *mn = q.ymd[4];
    if (s) *s = q.ymd[5];
}

static duk_ret_t priv_get_body(duk_context *thr, void *ud)
{
    valreq *q = ud;
    push_handle(q->h.c, thr, q->v);
    if (duk_is_object(thr, -1)) {
        duk_get_prop_string(thr, -1, HID_PRIV);
        q->ptr = duk_get_pointer(thr, -1);
    }
    return 0;
}

EXPORT void *GetValueClass(void *cx, intptr_t v)
{
    jsctx *c = owner_of(v);
    valreq q;
    (void)cx;
    if (!c)
        return NULL;
    memset(&q, 0, sizeof q);
    q.v = v;
    if (run(c, priv_get_body, &q) != DUK_EXEC_SUCCESS)
        return NULL;
    return (void *)q.ptr;
}

static duk_ret_t priv_set_body(duk_context *thr, void *ud)
{
    valreq *q = ud;
    push_handle(q->h.c, thr, q->v);
    if (!duk_is_object(thr, -1))
        return 0;
    duk_push_pointer(thr, (void *)q->ptr);
    duk_put_prop_string(thr, -2, HID_PRIV);
    q->n = 1;
    return 0;
}

EXPORT int32_t JS_SetPrivate(void *cx, intptr_t obj, void *data)
{
    jsctx *c = owner_of(obj);
    valreq q;
    (void)cx;
    if (!c)
        return 0;
    memset(&q, 0, sizeof q);
    q.v = obj;
    q.ptr = data;
    if (run(c, priv_set_body, &q) != DUK_EXEC_SUCCESS)
        return 0;
    return q.n ? 1 : 0;
}

EXPORT int32_t JS_NewNumberValue(void *cx, double d, intptr_t *rval)
{
    jsctx *c = enter(cx);
    if (!rval)
        return 0;
    if (!c) {
        *rval = H_NULL;
        return 0;
    }
    *rval = num_handle(c, d);
    return 1;
}

EXPORT intptr_t IntToJSVal(int32_t n)
{
    return H_INT(n);
}

EXPORT intptr_t BoolToJSVal(int32_t b)
{
    return H_BOOL(b != 0);
}

static duk_ret_t date_new_body(duk_context *thr, void *ud)
{
    valreq *q = ud;
    jsctx *c = q->h.c;
    int i;
    duk_push_heapptr(thr, c->date_ctor);
    for (i = 0; i < 6; i++)
        duk_push_int(thr, i == 1 ? q->ymd[i] - 1 : q->ymd[i]);
    duk_new(thr, 6);
    if (q->ymd[0] >= 0 && q->ymd[0] <= 99) {
        /* new Date は 0..99 年を 1900 年代にするので、年をそのまま設定し直す */
        duk_push_heapptr(thr, c->date_proto);
        duk_get_prop_string(thr, -1, "setFullYear");
        duk_dup(thr, -3);
        duk_push_int(thr, q->ymd[0]);
        duk_call_method(thr, 1);
        duk_pop_2(thr);
    }
    q->result = obj_handle(c, thr, -1, K_DATE, 0);
    return 0;
}

EXPORT intptr_t DateToJSVal(void *cx, int32_t y, int32_t m, int32_t d, int32_t h, int32_t mn, int32_t s)
{
    jsctx *c = enter(cx);
    valreq q;
    if (!c)
        return H_NULL;
    memset(&q, 0, sizeof q);
    q.ymd[0] = y;
    q.ymd[1] = m;
    q.ymd[2] = d;
    q.ymd[3] = h;
    q.ymd[4] = mn;
    q.ymd[5] = s;
    if (run(c, date_new_body, &q) != DUK_EXEC_SUCCESS)
        return H_NULL;
    return q.result;
}

EXPORT intptr_t StringToJSVal(void *cx, const uint16_t *str)
{
    jsctx *c = enter(cx);
    box *b;
    if (!c || !str)
        return H_NULL;
    b = box_new(c, K_STRING, 0);
    if (!b)
        return H_NULL;
    b->str = u16dup(str);
    return (intptr_t)b;
}

static duk_ret_t array_body(duk_context *thr, void *ud)
{
    valreq *q = ud;
    int32_t i;
    duk_push_array(thr);
    for (i = 0; i < q->n; i++) {
        push_handle(q->h.c, thr, q->ary[i]);
        duk_put_prop_index(thr, -2, (duk_uarridx_t)i);
    }
    q->result = obj_handle(q->h.c, thr, -1, K_ARRAY, 0);
    return 0;
}

EXPORT intptr_t CreateArray(void *cx, const intptr_t *ary, int32_t len)
{
    jsctx *c = enter(cx);
    valreq q;
    if (!c)
        return H_NULL;
    memset(&q, 0, sizeof q);
    q.ary = ary;
    q.n = ary ? (len > 0 ? len : 0) : 0;
    if (run(c, array_body, &q) != DUK_EXEC_SUCCESS)
        return H_NULL;
    return q.result;
}

static duk_ret_t inst_body(duk_context *thr, void *ud)
{
    valreq *q = ud;
    jsctx *c = q->h.c;
    duk_push_object(thr);
    if (q->ptr) {
        duk_push_heapptr(thr, c->classes);
        push_name(thr, ((const clsdesc *)q->ptr)->name);
        duk_get_prop(thr, -2);
        if (duk_is_object(thr, -1)) {
            duk_dup_top(thr);
            duk_set_prototype(thr, -4);
        }
        duk_pop_2(thr);
    }
    q->result = obj_handle(c, thr, -1, K_OBJECT, 0);
    return 0;
}

EXPORT intptr_t CreateClass(void *cx, void *cls)
{
    jsctx *c = enter(cx);
    valreq q;
    if (!c)
        return H_NULL;
    memset(&q, 0, sizeof q);
    q.ptr = (cls && valid_desc(cls)) ? cls : NULL;
    if (run(c, inst_body, &q) != DUK_EXEC_SUCCESS)
        return H_NULL;
    return q.result;
}

static duk_ret_t cfunc_body(duk_context *thr, void *ud)
{
    valreq *q = ud;
    jsctx *c = q->h.c;
    uint16_t *name = NULL;
    box *b;

    if (q->n >= 1) {
        b = as_box(q->ary[0]);
        if (b && b->kind == K_STRING && b->str) {
            name = b->str;
        } else {
            push_handle(c, thr, q->ary[0]);
            duk_safe_to_string(thr, -1);
            name = to_utf16(thr, -1);
            q->out = name;  /* 解放用 */
        }
    }
    if (name && q->outlen > 0) {
        /* ここで書き込む先は C# の StringBuilder。slen-1 単位 + NUL まで */
        int32_t i;
        for (i = 0; i < q->outlen - 1 && name[i]; i++)
            ((uint16_t *)q->ptr)[i] = name[i];
        ((uint16_t *)q->ptr)[i] = 0;
    }
    if (q->n >= 2) {
        push_handle(c, thr, q->ary[1]);
        if (duk_is_string(thr, -1)) {
            /* 拡張: 文字列は関数本体としてコンパイルする */
            duk_push_string(thr, "function(){");
            duk_swap_top(thr, -2);
            duk_push_string(thr, "\n}");
            duk_concat(thr, 3);
            duk_push_string(thr, "event");
            duk_compile(thr, DUK_COMPILE_FUNCTION);
        }
        if (duk_is_callable(thr, -1))
            q->result = to_handle(c, thr, -1, 1);
    }
    return 0;
}

EXPORT intptr_t CreateFunction(void *cx, uint32_t argc, const intptr_t *argv, uint16_t *fname, int32_t slen)
{
    jsctx *c = enter(cx);
    valreq q;
    if (fname && slen > 0)
        fname[0] = 0;
    if (!c)
        return H_NULL;
    memset(&q, 0, sizeof q);
    q.n = argv ? (int32_t)argc : 0;
    q.ary = argv;
    q.ptr = fname;
    q.outlen = fname ? slen : 0;
    q.result = H_NULL;
    if (run(c, cfunc_body, &q) != DUK_EXEC_SUCCESS)
        q.result = H_NULL;
    free(q.out);
    return q.result;
}
