// Stand-in for the Windows kernel32.dll profile functions
// (GetPrivateProfile*/WritePrivateProfile*) used by IniFiles.IniFile, and GetModuleHandle,
// for running under Mono on Linux. Not part of the program.
//
// Build: gcc -shared -fPIC -O2 -o libkernel32stub.so kernel32.c
// The file is parsed on every call; writes rewrite the whole file with CRLF. As in Windows, the
// calls are safe from several threads: each holds one lock from reading the file to writing it,
// and a write replaces the file at once, so no reader sees it half written.
#include <limits.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>

#define EXPORT __attribute__((visibility("default")))

/* One line of the file, without its line ending. */
typedef struct {
    const char *t; size_t n;    /* raw text */
    int hdr, blank;             /* section header / blank line */
    const char *nm; size_t nn;  /* section name (hdr) or key name */
    const char *v;  size_t vn;  /* value, v == NULL if the line has no '=' */
} Line;

typedef struct { char *data; Line *ln; size_t cnt; int bom; } Ini;
typedef struct { char *p; size_t n, cap; } Buf;

static void put(Buf *b, const char *s, size_t n)
{
    if (b->n + n + 1 > b->cap) {
        size_t c = b->cap ? b->cap : 256;
        while (c < b->n + n + 1) c *= 2;
        char *p = realloc(b->p, c);
        if (!p) return;             /* out of memory: drop the text */
        b->p = p; b->cap = c;
    }
    if (n) memcpy(b->p + b->n, s, n);
    b->n += n;
}
static void putz(Buf *b, const char *s, size_t n) { put(b, s, n); put(b, "", 1); }
static void putl(Buf *b, const char *s, size_t n) { put(b, s, n); put(b, "\r\n", 2); }

static int isbl(char c) { return c == ' ' || c == '\t'; }

static void trim(const char **s, size_t *n)
{
    while (*n && isbl(**s)) { (*s)++; (*n)--; }
    while (*n && isbl((*s)[*n - 1])) (*n)--;
}

/* Case-insensitive (ASCII) compare of a slice with a C string. */
static int eqi(const char *a, size_t an, const char *b)
{
    size_t bn = strlen(b);
    if (an != bn) return 0;
    for (size_t i = 0; i < an; i++)
        if (tolower((unsigned char)a[i]) != tolower((unsigned char)b[i])) return 0;
    return 1;
}
static int eqi2(const char *a, size_t an, const char *b, size_t bn)
{
    if (an != bn) return 0;
    for (size_t i = 0; i < an; i++)
        if (tolower((unsigned char)a[i]) != tolower((unsigned char)b[i])) return 0;
    return 1;
}

/* Read and split the file; a missing or unreadable file gives an empty Ini. */
static pthread_mutex_t profile_lock = PTHREAD_MUTEX_INITIALIZER;

static void load(Ini *ini, const char *file)
{
    pthread_mutex_lock(&profile_lock);
    memset(ini, 0, sizeof *ini);
    Buf b = {0};
    FILE *f = file ? fopen(file, "rb") : NULL;
    if (f) {
        char tmp[8192]; size_t r;
        while ((r = fread(tmp, 1, sizeof tmp, f)) > 0) put(&b, tmp, r);
        fclose(f);
    }
    ini->data = b.p;
    const char *s = b.p, *end = b.p + b.n;
    if (b.n >= 3 && memcmp(s, "\xEF\xBB\xBF", 3) == 0) { s += 3; ini->bom = 1; }
    size_t cap = 0;
    while (s < end) {
        const char *e = memchr(s, '\n', (size_t)(end - s));
        const char *next = e ? e + 1 : end;
        if (!e) e = end;
        if (e > s && e[-1] == '\r') e--;
        if (ini->cnt == cap) {
            cap = cap ? cap * 2 : 64;
            Line *p = realloc(ini->ln, cap * sizeof *p);
            if (!p) break;
            ini->ln = p;
        }
        Line *L = &ini->ln[ini->cnt++];
        memset(L, 0, sizeof *L);
        L->t = s; L->n = (size_t)(e - s);
        const char *q = s; size_t qn = L->n;
        trim(&q, &qn);
        L->blank = (qn == 0);
        const char *rb = qn && *q == '[' ? memchr(q, ']', qn) : NULL;
        if (rb) {                           /* [section] */
            L->hdr = 1; L->nm = q + 1; L->nn = (size_t)(rb - q - 1);
            trim(&L->nm, &L->nn);
        } else if (qn) {                    /* key=value or bare entry */
            const char *eq = memchr(q, '=', qn);
            L->nm = q; L->nn = eq ? (size_t)(eq - q) : qn;
            trim(&L->nm, &L->nn);
            if (eq) {
                L->v = eq + 1; L->vn = (size_t)(q + qn - L->v);
                trim(&L->v, &L->vn);
                if (L->vn >= 2 && (*L->v == '"' || *L->v == '\'') && L->v[L->vn - 1] == *L->v) {
                    L->v++; L->vn -= 2;
                }
            }
        }
        s = next;
    }
}

static void unload(Ini *ini) { free(ini->data); free(ini->ln); pthread_mutex_unlock(&profile_lock); }

/* Index of the first header named sec, or -1. */
static long find_sec(const Ini *ini, const char *sec)
{
    for (size_t i = 0; i < ini->cnt; i++)
        if (ini->ln[i].hdr && eqi(ini->ln[i].nm, ini->ln[i].nn, sec)) return (long)i;
    return -1;
}

/* Index just past the section whose header is at h. */
static size_t sec_end(const Ini *ini, long h)
{
    size_t i = (size_t)h + 1;
    while (i < ini->cnt && !ini->ln[i].hdr) i++;
    return i;
}

/* Index of the first key line in section h, or -1. */
static long find_key(const Ini *ini, long h, const char *key)
{
    if (h < 0) return -1;
    size_t e = sec_end(ini, h);
    for (size_t i = (size_t)h + 1; i < e; i++)
        if (!ini->ln[i].blank && eqi(ini->ln[i].nm, ini->ln[i].nn, key)) return (long)i;
    return -1;
}

/* Last non-blank line of section h (h itself if the section is empty). */
static size_t sec_last(const Ini *ini, long h)
{
    size_t last = (size_t)h, e = sec_end(ini, h);
    for (size_t i = (size_t)h + 1; i < e; i++)
        if (!ini->ln[i].blank) last = i;
    return last;
}

/* Add a name to a NUL-separated list unless already there (case-insensitive). */
static void add_name(Buf *b, const char *s, size_t n)
{
    if (!n) return;
    for (size_t i = 0; i < b->n; ) {
        size_t l = strlen(b->p + i);
        if (eqi2(b->p + i, l, s, n)) return;
        i += l + 1;
    }
    putz(b, s, n);
}

/* Copy a double-NUL list (b holds the items, each NUL-terminated) with Win32 truncation. */
static uint32_t out_list(Buf *b, char *buf, uint32_t size)
{
    uint32_t r = 0;
    if (!buf || !size) r = 0;
    else if (b->n == 0) { buf[0] = 0; if (size > 1) buf[1] = 0; }
    else if (b->n < size) { memcpy(buf, b->p, b->n); buf[b->n] = 0; r = (uint32_t)b->n; }
    else if (size < 2) buf[0] = 0;
    else { memcpy(buf, b->p, size - 2); buf[size - 2] = buf[size - 1] = 0; r = size - 2; }
    free(b->p);
    return r;
}

/* Copy a single string: at most size-1 chars, then NUL. */
static uint32_t out_str(const char *s, size_t n, char *buf, uint32_t size)
{
    if (!buf || !size) return 0;
    if (n > size - 1) n = size - 1;
    memcpy(buf, s, n); buf[n] = 0;
    return (uint32_t)n;
}

static void sec_names(const Ini *ini, Buf *b)
{
    for (size_t i = 0; i < ini->cnt; i++)
        if (ini->ln[i].hdr) add_name(b, ini->ln[i].nm, ini->ln[i].nn);
}

EXPORT uint32_t GetPrivateProfileStringA(const char *section, const char *key, const char *def,
                                         char *buf, uint32_t size, const char *file)
{
    Ini ini; Buf b = {0}; uint32_t r;
    if (!buf || !size) return 0;
    load(&ini, file);
    long h = section ? find_sec(&ini, section) : -1;
    if (!section) {                                   /* all section names */
        sec_names(&ini, &b);
        r = out_list(&b, buf, size);
    } else if (!key) {                                /* all key names of the section */
        if (h >= 0)
            for (size_t i = (size_t)h + 1, e = sec_end(&ini, h); i < e; i++)
                if (!ini.ln[i].blank) add_name(&b, ini.ln[i].nm, ini.ln[i].nn);
        r = out_list(&b, buf, size);
    } else {
        long k = find_key(&ini, h, key);
        if (k >= 0) {
            r = out_str(ini.ln[k].v ? ini.ln[k].v : "", ini.ln[k].vn, buf, size);
        } else {                                      /* default, trailing blanks removed */
            const char *d = def ? def : "";
            size_t n = strlen(d);
            while (n && isbl(d[n - 1])) n--;
            r = out_str(d, n, buf, size);
        }
    }
    unload(&ini);
    return r;
}

EXPORT int32_t GetPrivateProfileIntA(const char *section, const char *key, int32_t def, const char *file)
{
    Ini ini;
    if (!section || !key) return def;
    load(&ini, file);
    long k = find_key(&ini, find_sec(&ini, section), key);
    int32_t r = def;
    if (k >= 0 && ini.ln[k].vn > 0) {   /* an empty value gives the default, as on Windows */
        const char *p = ini.ln[k].v, *e = p + ini.ln[k].vn;
        uint32_t v = 0; int neg = 0;
        while (p < e && isspace((unsigned char)*p)) p++;
        if (p < e && (*p == '+' || *p == '-')) neg = (*p++ == '-');
        if (e - p > 2 && p[0] == '0' && (p[1] == 'x' || p[1] == 'X') && isxdigit((unsigned char)p[2])) {
            for (p += 2; p < e && isxdigit((unsigned char)*p); p++)
                v = v * 16 + (uint32_t)(isdigit((unsigned char)*p) ? *p - '0' : (tolower((unsigned char)*p) - 'a' + 10));
        } else {
            for (; p < e && isdigit((unsigned char)*p); p++) v = v * 10 + (uint32_t)(*p - '0');
        }
        r = (int32_t)(neg ? 0u - v : v);
    }
    unload(&ini);
    return r;
}

EXPORT uint32_t GetPrivateProfileSectionNamesA(char *buf, uint32_t size, const char *file)
{
    Ini ini; Buf b = {0};
    if (!buf || !size) return 0;
    load(&ini, file);
    sec_names(&ini, &b);
    unload(&ini);
    return out_list(&b, buf, size);
}

EXPORT uint32_t GetPrivateProfileSectionA(const char *section, char *buf, uint32_t size, const char *file)
{
    Ini ini; Buf b = {0};
    if (!buf || !size) return 0;
    load(&ini, file);
    long h = section ? find_sec(&ini, section) : -1;
    if (h >= 0)
        for (size_t i = (size_t)h + 1, e = sec_end(&ini, h); i < e; i++) {
            const char *s = ini.ln[i].t; size_t n = ini.ln[i].n;
            trim(&s, &n);
            if (n) putz(&b, s, n);
        }
    unload(&ini);
    return out_list(&b, buf, size);
}

/* Write the new content (keeping a BOM if there was one). Returns 1 on success. */
static int32_t save(const Ini *ini, Buf *out, const char *file)
{
    char *real = realpath(file, NULL);     /* a link keeps pointing at the file it names */
    if (real) file = real;
    Buf tmp = {0};
    put(&tmp, file, strlen(file));
    putz(&tmp, ".tmp", 4);
    FILE *f = fopen(tmp.p, "wb");
    int ok = f != NULL;
    if (f) {
        if (ini->bom && fwrite("\xEF\xBB\xBF", 1, 3, f) != 3) ok = 0;
        if (out->n && fwrite(out->p, 1, out->n, f) != out->n) ok = 0;
        if (fclose(f) != 0) ok = 0;
        if (ok && rename(tmp.p, file) != 0) ok = 0;
        if (!ok) remove(tmp.p);
    }
    free(tmp.p);
    free(real);
    free(out->p);
    return ok;
}

/* Emit lines [a, b) unchanged. */
static void emit(const Ini *ini, Buf *o, size_t a, size_t b)
{
    for (size_t i = a; i < b; i++) putl(o, ini->ln[i].t, ini->ln[i].n);
}

static void put_header(Buf *o, const char *section)
{
    put(o, "[", 1); put(o, section, strlen(section)); putl(o, "]", 1);
}

/* Delete every occurrence of a section (header and its lines). */
static int32_t delete_section(const char *section, const char *file)
{
    Ini ini; Buf o = {0}; int32_t r = 1;
    load(&ini, file);
    if (find_sec(&ini, section) >= 0) {
        int skip = 0;
        for (size_t i = 0; i < ini.cnt; i++) {
            if (ini.ln[i].hdr) skip = eqi(ini.ln[i].nm, ini.ln[i].nn, section);
            if (!skip) emit(&ini, &o, i, i + 1);
        }
        r = save(&ini, &o, file);
    }
    unload(&ini);
    return r;
}

EXPORT int32_t WritePrivateProfileStringA(const char *section, const char *key, const char *value, const char *file)
{
    if (!section && !key && !value) return 1;         /* flush request */
    if (!section || !file) return 0;
    if (!key) return delete_section(section, file);

    Ini ini; Buf o = {0}; int32_t r = 1;
    load(&ini, file);
    long h = find_sec(&ini, section), k = find_key(&ini, h, key);
    if (!value) {                                     /* delete key */
        if (k >= 0) {
            emit(&ini, &o, 0, (size_t)k);
            emit(&ini, &o, (size_t)k + 1, ini.cnt);
            r = save(&ini, &o, file);
        } else free(o.p);
        unload(&ini);
        return r;
    }
    Buf kv = {0};                                     /* the "key=value" line */
    if (k >= 0) put(&kv, ini.ln[k].nm, ini.ln[k].nn); else put(&kv, key, strlen(key));
    put(&kv, "=", 1); put(&kv, value, strlen(value));
    if (k >= 0) {                                     /* replace in place */
        emit(&ini, &o, 0, (size_t)k);
        putl(&o, kv.p, kv.n);
        emit(&ini, &o, (size_t)k + 1, ini.cnt);
    } else if (h >= 0) {                              /* append to the section */
        size_t last = sec_last(&ini, h);
        emit(&ini, &o, 0, last + 1);
        putl(&o, kv.p, kv.n);
        emit(&ini, &o, last + 1, ini.cnt);
    } else {                                          /* new section at the end */
        emit(&ini, &o, 0, ini.cnt);
        put_header(&o, section);
        putl(&o, kv.p, kv.n);
    }
    free(kv.p);
    r = save(&ini, &o, file);
    unload(&ini);
    return r;
}

EXPORT int32_t WritePrivateProfileSectionA(const char *section, const char *data, const char *file)
{
    if (!section || !file) return 0;
    if (!data) return delete_section(section, file);

    Ini ini; Buf o = {0}, d = {0};
    /* data lines: split on '\n', drop '\r', skip blank lines */
    for (const char *s = data; *s; ) {
        const char *e = strchr(s, '\n');
        size_t n = e ? (size_t)(e - s) : strlen(s);
        if (n && s[n - 1] == '\r') n--;
        const char *t = s; size_t tn = n;
        trim(&t, &tn);
        if (tn) putl(&d, s, n);
        s += e ? (size_t)(e - s) + 1 : strlen(s);
    }
    load(&ini, file);
    long h = find_sec(&ini, section);
    if (h >= 0) {                 /* replace the body, keep trailing blank lines */
        size_t last = sec_last(&ini, h);
        emit(&ini, &o, 0, (size_t)h + 1);
        put(&o, d.p, d.n);
        emit(&ini, &o, last + 1, ini.cnt);
    } else {
        emit(&ini, &o, 0, ini.cnt);
        put_header(&o, section);
        put(&o, d.p, d.n);
    }
    free(d.p);
    int32_t r = save(&ini, &o, file);
    unload(&ini);
    return r;
}

/* GetModuleHandle: the program's own module (name NULL) is the only one asked for, by
   DInputWrapper, which hands it to DirectInput8Create; any non-null handle does. */
EXPORT void *GetModuleHandleW(const uint16_t *name)
{
    return name ? NULL : (void *)0x400000;
}
#include "kernel32_pe.c"
#include "kernel32_file.c"
