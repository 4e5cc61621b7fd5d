// Part of the kernel32 stand-in: maps a PE file as data so its exports and resources can be
// read (no code of it runs), for GaugeModule, GaugeHeader, CabReader and Program's probe.
// Not part of the program; kernel32.c includes it.
// LoadLibrary reads a PE32/PE32+ file into a calloc'd block of SizeOfImage bytes with the
// headers and each section at its VirtualAddress (no relocation, imports or entry point), so
// base + RVA works; the base is the HMODULE, shared per real path with a reference count.
// '\' in paths counts as '/'; a name without a directory part is looked up in the current
// directory only. Mapped images always hold their headers up to the section table (user32.c
// relies on that when it reads them).
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <limits.h>
#include <pthread.h>
#include <sys/stat.h>

#ifndef EXPORT
#define EXPORT __attribute__((visibility("default")))
#endif

typedef struct PeImg { struct PeImg *next; char *path; uint8_t *base; uint32_t size; int refs; } PeImg;
static PeImg *pe_list;
static pthread_mutex_t pe_mx = PTHREAD_MUTEX_INITIALIZER;

static uint32_t pe_16(const uint8_t *p) { uint16_t v; memcpy(&v, p, 2); return v; }
static uint32_t pe_32(const uint8_t *p) { uint32_t v; memcpy(&v, p, 4); return v; }
/* rva .. rva+len lies inside n bytes */
static int pe_in(uint32_t n, uint32_t rva, uint64_t len) { return rva <= n && len <= n - rva; }

/* Offset of the optional header in n bytes of a PE32/PE32+ file or image, 0 if it is not one. */
static uint32_t pe_opt(const uint8_t *b, uint32_t n)
{
    if (n < 64 || b[0] != 'M' || b[1] != 'Z') return 0;
    uint32_t nt = pe_32(b + 60);
    if (!pe_in(n, nt, 26) || memcmp(b + nt, "PE\0\0", 4)) return 0;
    uint32_t o = nt + 24, m = pe_16(b + o), osz = pe_16(b + nt + 20);
    if ((m != 0x10b && m != 0x20b) || osz < (m == 0x10b ? 96 : 112) || !pe_in(n, o, osz)) return 0;
    return o;
}

/* RVA (and size) of data directory i (0 exports, 2 resources) of an image, 0 if absent. */
static uint32_t pe_dir(const uint8_t *b, uint32_t n, uint32_t i, uint32_t *sz)
{
    uint32_t o = pe_opt(b, n), p64 = o && pe_16(b + o) == 0x20b, d = o + (p64 ? 112 : 96) + 8 * i;
    *sz = 0;
    if (!o || i >= pe_32(b + o + (p64 ? 108 : 92)) || d + 8 > o + pe_16(b + o - 4)) return 0;
    *sz = pe_32(b + d + 4);
    return pe_32(b + d);
}

/* Read the file and lay it out as an image; NULL if it is missing or not a PE. */
static uint8_t *pe_map(const char *path, uint32_t *size)
{
    struct stat st;
    uint8_t *f, *img = NULL;
    FILE *fp;
    if (stat(path, &st) || !S_ISREG(st.st_mode) || st.st_size < 64 || st.st_size > (1 << 30)) return NULL;
    if (!(fp = fopen(path, "rb"))) return NULL;
    uint32_t n = (uint32_t)st.st_size, o;
    if ((f = malloc(n)) && fread(f, 1, n, fp) == n && (o = pe_opt(f, n))) {
        uint32_t si = pe_32(f + o + 56), sh = pe_32(f + o + 60), ns = pe_16(f + o - 18);
        uint32_t sec = o + pe_16(f + o - 4);
        if (sec <= sh && sh <= si && si <= (1u << 30) && pe_in(n, sec, 40ull * ns) && (img = calloc(1, si))) {
            for (uint32_t i = 0; i < ns; i++) {
                const uint8_t *s = f + sec + 40 * i;
                uint32_t vs = pe_32(s + 8), va = pe_32(s + 12), c = pe_32(s + 16), rp = pe_32(s + 20);
                if (vs && vs < c) c = vs;
                if (rp > n) c = 0; else if (c > n - rp) c = n - rp;
                if (va > si) c = 0; else if (c > si - va) c = si - va;
                if (c) memcpy(img + va, f + rp, c);
            }
            memcpy(img, f, sh < n ? sh : n);   /* last, so no section overwrites the headers */
            *size = si;
        }
    }
    free(f);
    fclose(fp);
    return img;
}

/* The image with base p, or (inside) the one holding the 16 bytes at p. */
static PeImg *pe_get(const uint8_t *p, int inside)
{
    PeImg *m = pe_list;
    while (m && !(inside ? p >= m->base && pe_in(m->size, (uint32_t)(p - m->base), 16) : p == m->base)) m = m->next;
    return m;
}

/* dwFlags is ignored: the file is only ever mapped as data. */
EXPORT void *LoadLibraryExA(const char *name, void *hfile, uint32_t flags)
{
    (void)hfile; (void)flags;
    size_t len = name ? strlen(name) : 0;
    char *p = len ? malloc(len + 5) : NULL, *rp;
    uint8_t *base = NULL;
    struct stat st;
    if (!p) return NULL;
    for (size_t i = 0; i <= len; i++) p[i] = name[i] == '\\' ? '/' : name[i];
    const char *last = strrchr(p, '/');
    if (stat(p, &st) && !strchr(last ? last : p, '.')) strcat(p, ".dll");   /* as Windows does */
    if ((rp = realpath(p, NULL))) {
        pthread_mutex_lock(&pe_mx);
        PeImg *m = pe_list;
        while (m && strcmp(m->path, rp)) m = m->next;
        if (m) { m->refs++; base = m->base; }
        else if ((m = calloc(1, sizeof *m)) && (m->base = pe_map(rp, &m->size))) {
            m->path = rp; rp = NULL; m->refs = 1; m->next = pe_list; pe_list = m; base = m->base;
        } else
            free(m);
        pthread_mutex_unlock(&pe_mx);
        free(rp);
    }
    free(p);
    return base;
}

EXPORT void *LoadLibraryA(const char *name) { return LoadLibraryExA(name, NULL, 0); }

EXPORT int32_t FreeLibrary(void *h)
{
    pthread_mutex_lock(&pe_mx);
    PeImg **pp = &pe_list, *m;
    while (*pp && (*pp)->base != h) pp = &(*pp)->next;
    if ((m = *pp) && --m->refs == 0) { *pp = m->next; free(m->base); free(m->path); free(m); }
    pthread_mutex_unlock(&pe_mx);
    return m != NULL;
}

/* name is an export name or an ordinal given as a pointer value below 0x10000. Forwarded
   exports give NULL (nothing is resolved in other modules). */
EXPORT void *GetProcAddress(void *h, const char *name)
{
    void *r = NULL;
    uint32_t dsz, e;
    pthread_mutex_lock(&pe_mx);
    PeImg *m = pe_get(h, 0);
    if (m && name && (e = pe_dir(m->base, m->size, 0, &dsz)) && pe_in(m->size, e, 40)) {
        const uint8_t *b = m->base;
        uint32_t n = m->size, nf = pe_32(b + e + 20), nn = pe_32(b + e + 24);
        uint32_t af = pe_32(b + e + 28), an = pe_32(b + e + 32), ao = pe_32(b + e + 36), idx = UINT32_MAX;
        if ((uintptr_t)name < 0x10000) idx = (uint32_t)(uintptr_t)name - pe_32(b + e + 16);
        else if (pe_in(n, an, 4ull * nn) && pe_in(n, ao, 2ull * nn)) {
            size_t len = strlen(name);
            for (uint32_t i = 0; i < nn; i++) {
                uint32_t s = pe_32(b + an + 4 * i);
                if (pe_in(n, s, len + 1ull) && !memcmp(b + s, name, len + 1)) { idx = pe_16(b + ao + 2 * i); break; }
            }
        }
        if (idx < nf && pe_in(n, af, 4ull * nf)) {
            uint32_t f = pe_32(b + af + 4 * idx);
            if (f && f < n && !(f >= e && f - e < dsz)) r = m->base + f;
        }
    }
    pthread_mutex_unlock(&pe_mx);
    return r;
}

static uint32_t pe_up(uint32_t c) { return c >= 'a' && c <= 'z' ? c - 32 : c; }

/* The resource name at p (uint16 length, UTF-16 chars) equals the UTF-8 key, ASCII case ignored. */
static int pe_rname(const uint8_t *b, uint32_t n, uint32_t p, const unsigned char *k)
{
    if (!pe_in(n, p, 2)) return 0;
    uint32_t len = pe_16(b + p), i = 0;
    if (!pe_in(n, p + 2, 2ull * len)) return 0;
    while (*k) {
        uint32_t c = *k++, more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0, u[2], nu = 1;
        if (more) c &= 0x3F >> more;
        while (more-- && (*k & 0xC0) == 0x80) c = c << 6 | (*k++ & 0x3F);
        if (c >= 0x10000) { c -= 0x10000; u[0] = 0xD800 | c >> 10; u[1] = 0xDC00 | (c & 0x3FF); nu = 2; }
        else u[0] = c;
        for (uint32_t j = 0; j < nu; j++, i++)
            if (i >= len || pe_up(pe_16(b + p + 2 + 2 * i)) != pe_up(u[j])) return 0;
    }
    return i == len;
}

/* OffsetToData of the entry of resource directory dir (offsets from the section start rs)
   matching key: an integer id (< 0x10000), a string, or NULL for the first entry. 0 if none. */
static uint32_t pe_rent(const uint8_t *b, uint32_t n, uint32_t rs, uint32_t dir, const char *key)
{
    uint32_t d = rs + dir, cnt;
    if (!pe_in(n, d, 16) || !pe_in(n, d + 16, 8ull * (cnt = pe_16(b + d + 12) + pe_16(b + d + 14)))) return 0;
    for (uint32_t i = 0; i < cnt; i++) {
        const uint8_t *e = b + d + 16 + 8 * i;
        uint32_t nm = pe_32(e);
        if (!key || ((uintptr_t)key < 0x10000 ? !(nm >> 31) && (nm & 0xFFFF) == (uintptr_t)key
                     : nm >> 31 && pe_rname(b, n, rs + (nm & 0x7FFFFFFF), (const unsigned char *)key)))
            return pe_32(e + 4);
    }
    return 0;
}

/* "#123" means the integer id 123, as in Windows. */
static const char *pe_key(const char *s)
{
    if ((uintptr_t)s >= 0x10000 && s[0] == '#') {
        unsigned long v = strtoul(s + 1, NULL, 10);
        if (v && v < 0x10000) return (const char *)(uintptr_t)v;
    }
    return s;
}

/* type -> name -> first language; the HRSRC is the IMAGE_RESOURCE_DATA_ENTRY. */
EXPORT void *FindResourceA(void *h, const char *name, const char *type)
{
    void *r = NULL;
    uint32_t sz, rs, o;
    if (!name || !type) return NULL;
    name = pe_key(name); type = pe_key(type);
    pthread_mutex_lock(&pe_mx);
    PeImg *m = pe_get(h, 0);
    if (m && (rs = pe_dir(m->base, m->size, 2, &sz)) && rs < m->size) {
        const uint8_t *b = m->base;
        uint32_t n = m->size;
        if ((o = pe_rent(b, n, rs, 0, type)) >> 31 && (o = pe_rent(b, n, rs, o & 0x7FFFFFFF, name)) >> 31
            && (o = pe_rent(b, n, rs, o & 0x7FFFFFFF, NULL)) && !(o >> 31) && pe_in(n, rs + o, 16))
            r = m->base + rs + o;
    }
    pthread_mutex_unlock(&pe_mx);
    return r;
}

/* The image is found from the entry itself, so h is not needed. */
EXPORT void *LoadResource(void *h, void *res)
{
    (void)h;
    pthread_mutex_lock(&pe_mx);
    PeImg *m = res ? pe_get(res, 1) : NULL;
    void *p = m && pe_in(m->size, pe_32(res), pe_32((uint8_t *)res + 4)) ? m->base + pe_32(res) : NULL;
    pthread_mutex_unlock(&pe_mx);
    return p;
}

EXPORT void *LockResource(void *data) { return data; }

EXPORT uint32_t SizeofResource(void *h, void *res)
{
    (void)h;
    pthread_mutex_lock(&pe_mx);
    uint32_t s = res && pe_get(res, 1) ? pe_32((uint8_t *)res + 4) : 0;
    pthread_mutex_unlock(&pe_mx);
    return s;
}
