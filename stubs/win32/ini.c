/*
 * Stand-in for the Windows INI-file (private profile) functions and the system-time functions of
 * kernel32. The W forms take and give UTF-16, the A forms UTF-8; files are read as UTF-8 (or as
 * UTF-16LE when they start with its byte order mark, and then written back that way).
 */
#include <errno.h>
#include <locale.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <wctype.h>

extern char *unix_path(const char *path);

typedef struct { char *s; size_t n, cap; } buf_t;   /* growing text, always NUL-terminated */

static void put(buf_t *b, const void *p, size_t n)
{
    if (b->n + n + 1 > b->cap)
        b->s = realloc(b->s, b->cap = (b->n + n + 1) * 2);
    memcpy(b->s + b->n, p, n);
    b->s[b->n += n] = 0;
}

/* One code point from UTF-8; a byte that does not start valid UTF-8 is taken as Latin-1. */
static uint32_t dec8(const unsigned char **p)
{
    const unsigned char *s = *p;
    int n = *s >= 0xF0 ? 3 : *s >= 0xE0 ? 2 : *s >= 0xC0 ? 1 : 0;
    uint32_t c = n ? *s & (0x3F >> n) : *s;
    for (int i = 1; i <= n; i++) {
        if ((s[i] & 0xC0) != 0x80) { *p = s + 1; return *s; }
        c = c << 6 | (s[i] & 0x3F);
    }
    *p = s + n + 1;
    return c;
}

static uint16_t *to16(const char *s, size_t n, size_t *len)
{
    uint16_t *w = malloc((n + 1) * 2), *o = w;
    for (const unsigned char *p = (const unsigned char *)s, *e = p + n; p < e;) {
        uint32_t c = dec8(&p);
        if (c >= 0x10000) *o++ = 0xD800 + ((c - 0x10000) >> 10), c = 0xDC00 + (c & 0x3FF);
        *o++ = c;
    }
    *len = o - w;
    return w;
}

/* UTF-16 as UTF-8 (the other stand-ins use it too); n == (size_t)-1: up to the NUL. */
char *from16(const uint16_t *w, size_t n)
{
    if (!w) return NULL;
    if (n == (size_t)-1) for (n = 0; w[n]; n++);
    buf_t b = {0};
    put(&b, "", 0);
    for (size_t i = 0; i < n; i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
        unsigned char t[4];
        int k = c < 0x80 ? 1 : c < 0x800 ? 2 : c < 0x10000 ? 3 : 4;
        t[0] = k == 1 ? c : (0xF00 >> k & 0xFF) | c >> (6 * (k - 1));
        for (int j = 1; j < k; j++) t[j] = 0x80 | (c >> (6 * (k - 1 - j)) & 0x3F);
        put(&b, t, k);
    }
    return b.s;
}
#define U8(w) from16((w), (size_t)-1)

/* Case-insensitive comparison of a name in the file with a name from the caller (Unicode-aware). */
static int same(const char *a, size_t an, const char *b)
{
    static locale_t loc;
    if (!loc) loc = newlocale(LC_CTYPE_MASK, "C.UTF-8", (locale_t)0);
    const unsigned char *p = (const unsigned char *)a, *e = p + an, *q = (const unsigned char *)b;
    while (p < e && *q) {
        wint_t x = dec8(&p), y = dec8(&q);
        if (x != y && (loc ? towlower_l(x, loc) != towlower_l(y, loc) : towlower(x) != towlower(y)))
            return 0;
    }
    return p == e && !*q;
}

/* The whole file as UTF-8 text, or NULL when it cannot be read; *utf16 1: it was UTF-16LE,
   2: UTF-8 with a byte order mark, 0: plain. */
static char *load(const char *file, int *utf16)
{
    char *path = unix_path(file);
    FILE *f = fopen(path, "rb");
    free(path);
    *utf16 = 0;
    if (!f) return NULL;
    buf_t b = {0};
    char tmp[65536];
    size_t k;
    put(&b, "", 0);
    while ((k = fread(tmp, 1, sizeof tmp, f)) > 0) put(&b, tmp, k);
    fclose(f);
    unsigned char *s = (unsigned char *)b.s;
    if (b.n >= 2 && s[0] == 0xFF && s[1] == 0xFE) {
        size_t n = (b.n - 2) / 2;
        uint16_t *w = malloc((n + 1) * 2);
        for (size_t i = 0; i < n; i++) w[i] = s[2 + 2 * i] | s[3 + 2 * i] << 8;
        char *text = from16(w, n);
        free(w); free(b.s);
        *utf16 = 1;
        return text;
    }
    if (b.n >= 3 && !memcmp(s, "\xEF\xBB\xBF", 3)) memmove(s, s + 3, b.n - 2), *utf16 = 2;
    return b.s;
}

static int sp(char c) { return c == ' ' || c == '\t' || c == '\r' || c == '\n' || c == '\v' || c == '\f'; }

/* One line: kind 0 blank or comment, 1 [section], 2 key (val NULL when the line has no '='). */
typedef struct { int kind; const char *name, *val, *next; size_t nlen, vlen; } line_t;

static void parse(const char *p, line_t *l)
{
    const char *e = p + strcspn(p, "\n"), *a = p, *z = e;
    l->next = *e ? e + 1 : e;
    l->kind = 0;
    l->val = NULL;
    while (a < z && sp(*a)) a++;
    while (z > a && sp(z[-1])) z--;
    if (a == z || *a == ';') return;
    if (*a == '[') {
        const char *c = z;
        while (c > a && c[-1] != ']') c--;
        if (c > a + 1) z = c - 1;
        for (a++; a < z && sp(*a); a++);
        while (z > a && sp(z[-1])) z--;
        l->kind = 1;
    } else {
        const char *eq = memchr(a, '=', z - a);
        if (eq) {
            const char *v = eq + 1;
            while (v < z && sp(*v)) v++;
            l->val = v, l->vlen = z - v;
            for (z = eq; z > a && sp(z[-1]); z--);
        }
        l->kind = 2;
    }
    l->name = a, l->nlen = z - a;
}

/* mode 0: value of key; 1: section names; 2: key names of section; 3: key=value lines of section.
   Lists are put as NUL-terminated items. Returns 1 when mode 0 found a value. */
static int lookup(const char *text, int mode, const char *sec, const char *key, buf_t *out)
{
    line_t l;
    int in = 0;
    for (const char *p = text; *p; p = l.next) {
        parse(p, &l);
        if (l.kind == 1) {
            in = sec && same(l.name, l.nlen, sec);
            if (mode == 1) put(out, l.name, l.nlen + 1), out->s[out->n - 1] = 0;
        } else if (l.kind == 2 && in) {
            if (mode == 0 && same(l.name, l.nlen, key)) {
                if (!l.val) return 0;
                size_t q = l.vlen >= 2 && (*l.val == '"' || *l.val == '\'') && l.val[l.vlen - 1] == *l.val;
                put(out, l.val + q, l.vlen - 2 * q);
                return 1;
            }
            if (mode == 2 || mode == 3) put(out, l.name, l.nlen);
            if (mode == 3 && l.val) put(out, "=", 1), put(out, l.val, l.vlen);
            if (mode == 2 || mode == 3) put(out, "", 1);
        }
    }
    return 0;
}

/* Copies a result to the caller's buffer, in bytes (w 0) or UTF-16 units (w 1), truncating as
   Windows does; returns the count copied, without the final NUL. */
static uint32_t give(buf_t *r, int list, void *dst, uint32_t size, int w)
{
    size_t n = r->n, c, z;
    uint16_t *u = w ? to16(r->s, r->n, &n) : NULL;
    if (!dst || !size) c = z = 0;
    else if (!list) c = n < size - 1 ? n : size - 1, z = 1;
    else if (n < size) c = n, z = n == 0 && size > 1 ? 2 : 1;
    else c = size > 2 ? size - 2 : 0, z = size > 1 ? 2 : 1;
    if (dst) {
        memcpy(dst, w ? (void *)u : r->s, c << w);
        memset((char *)dst + (c << w), 0, z << w);
    }
    free(u);
    return c;
}

static uint32_t query(int mode, const char *sec, const char *key, const char *def, void *dst,
                      uint32_t size, const char *file, int w)
{
    buf_t r = {0};
    int u16;
    char *text = file ? load(file, &u16) : NULL;
    put(&r, "", 0);
    if (!lookup(text ? text : "", mode, sec, key, &r) && mode == 0 && def) {
        size_t n = strlen(def);
        while (n && def[n - 1] == ' ') n--;
        put(&r, def, n);
    }
    free(text);
    uint32_t c = give(&r, mode != 0, dst, size, w);
    free(r.s);
    return c;
}

static int write_ini(const char *sec, const char *key, const char *val, const char *file)
{
    if (!file) return 0;
    if (!sec) return !key && !val;   /* all NULL only flushes the cache on Windows */
    int u16;
    char *text = load(file, &u16);
    if (!text && (!key || !val)) return 1;   /* nothing to delete */
    const char *t = text ? text : "", *nl = strstr(t, "\r\n") || !strchr(t, '\n') ? "\r\n" : "\n";
    buf_t o = {0};
    line_t l;
    int in = 0, seen = 0, done = 0;
    size_t ins = 0, nn = strlen(nl);
    put(&o, "", 0);
    for (const char *p = t; *p; p = l.next) {
        parse(p, &l);
        if (l.kind == 1) seen |= in = same(l.name, l.nlen, sec);
        if (in && !key) continue;   /* deleting the section */
        if (in && l.kind == 2 && !done && same(l.name, l.nlen, key)) {
            done = 1;
            if (!val) continue;
            put(&o, l.name, l.nlen), put(&o, "=", 1), put(&o, val, strlen(val)), put(&o, nl, nn);
        } else {
            put(&o, p, l.next - p);
            if (l.next[-1] != '\n') put(&o, nl, nn);
        }
        if (in && l.kind) ins = o.n;
    }
    if (key && val && !done) {   /* a new key: after the section's last entry, or in a new section */
        buf_t e = {0};
        put(&e, "", 0);
        if (!seen) {
            if (o.n && (o.n < 2 * nn || memcmp(o.s + o.n - 2 * nn, nl, nn) || memcmp(o.s + o.n - nn, nl, nn)))
                put(&e, nl, nn);   /* a blank line before the new section */
            put(&e, "[", 1), put(&e, sec, strlen(sec)), put(&e, "]", 1), put(&e, nl, nn);
            ins = o.n;
        }
        put(&e, key, strlen(key)), put(&e, "=", 1), put(&e, val, strlen(val)), put(&e, nl, nn);
        put(&o, e.s, e.n);   /* then move it to position ins */
        memmove(o.s + ins + e.n, o.s + ins, o.n - e.n - ins);
        memcpy(o.s + ins, e.s, e.n);
        free(e.s);
    }
    free(text);
    char *path = unix_path(file);
    FILE *f = fopen(path, "wb");
    free(path);
    int ok = f != NULL;
    if (f && u16 == 2) ok = fwrite("\xEF\xBB\xBF", 1, 3, f) == 3;
    if (f && u16 == 1) {
        size_t n;
        uint16_t *w = to16(o.s, o.n, &n);
        ok = fputc(0xFF, f) != EOF && fputc(0xFE, f) != EOF;
        for (size_t i = 0; ok && i < n; i++) ok = fputc(w[i] & 0xFF, f) != EOF && fputc(w[i] >> 8, f) != EOF;
        free(w);
    } else if (f && ok)
        ok = fwrite(o.s, 1, o.n, f) == o.n;
    if (f && fclose(f)) ok = 0;
    free(o.s);
    return ok;
}

uint32_t GetPrivateProfileStringA(const char *sec, const char *key, const char *def, char *buf, uint32_t size, const char *file)
{
    return query(!sec ? 1 : !key ? 2 : 0, sec, key, def, buf, size, file, 0);
}

uint32_t GetPrivateProfileStringW(const uint16_t *sec, const uint16_t *key, const uint16_t *def, uint16_t *buf, uint32_t size, const uint16_t *file)
{
    char *s = U8(sec), *k = U8(key), *d = U8(def), *f = U8(file);
    uint32_t c = query(!s ? 1 : !k ? 2 : 0, s, k, d, buf, size, f, 1);
    free(s), free(k), free(d), free(f);
    return c;
}

uint32_t GetPrivateProfileSectionW(const uint16_t *sec, uint16_t *buf, uint32_t size, const uint16_t *file)
{
    char *s = U8(sec), *f = U8(file);
    uint32_t c = query(3, s, NULL, NULL, buf, size, f, 1);
    free(s), free(f);
    return c;
}

uint32_t GetPrivateProfileSectionNamesW(uint16_t *buf, uint32_t size, const uint16_t *file)
{
    char *f = U8(file);
    uint32_t c = query(1, NULL, NULL, NULL, buf, size, f, 1);
    free(f);
    return c;
}

int32_t WritePrivateProfileStringA(const char *sec, const char *key, const char *val, const char *file)
{
    return write_ini(sec, key, val, file);
}

/* Returns 64 bits because the callers declare the result as C# long. */
int64_t WritePrivateProfileStringW(const uint16_t *sec, const uint16_t *key, const uint16_t *val, const uint16_t *file)
{
    char *s = U8(sec), *k = U8(key), *v = U8(val), *f = U8(file);
    int ok = write_ini(s, k, v, f);
    free(s), free(k), free(v), free(f);
    return ok;
}

typedef struct { uint16_t wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds; } SYSTEMTIME;

void GetSystemTime(SYSTEMTIME *st)
{
    struct timespec ts;
    struct tm tm;
    clock_gettime(CLOCK_REALTIME, &ts);
    gmtime_r(&ts.tv_sec, &tm);
    *st = (SYSTEMTIME){ tm.tm_year + 1900, tm.tm_mon + 1, tm.tm_wday, tm.tm_mday, tm.tm_hour,
                        tm.tm_min, tm.tm_sec, ts.tv_nsec / 1000000 };
}

/* Never changes this machine's clock: fails as an unprivileged Windows call would. */
int32_t SetSystemTime(const SYSTEMTIME *st)
{
    (void)st;
    errno = EPERM;
    return 0;
}
