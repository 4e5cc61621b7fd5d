// Stand-in for the Windows user32.dll string and bitmap loaders used by GaugeModule/GaugeHeader,
// for running under Mono on Linux. Not part of the program.
//
// Build: gcc -shared -fPIC -O2 -o libuser32stub.so user32.c
// An HINSTANCE is the base of a PE image that the kernel32 stand-in (kernel32_pe.c) mapped as
// data, laid out at its RVAs (base + RVA works); the resource directory is parsed here from the
// image's own headers. A NULL handle or one that is not such an image finds no strings.
#include <stdint.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))

static uint32_t rd16(const uint8_t *p) { uint16_t v; memcpy(&v, p, 2); return v; }
static uint32_t rd32(const uint8_t *p) { uint32_t v; memcpy(&v, p, 4); return v; }
static int in(uint32_t n, uint32_t rva, uint64_t len) { return rva <= n && len <= n - rva; }

/* OffsetToData of the entry of resource directory dir (offsets from the section start rs)
   with integer id, or of the first entry when id is 0; 0 if none. */
static uint32_t ent(const uint8_t *b, uint32_t n, uint32_t rs, uint32_t dir, uint32_t id)
{
    uint32_t d = rs + dir, cnt;
    if (!in(n, d, 16) || !in(n, d + 16, 8ull * (cnt = rd16(b + d + 12) + rd16(b + d + 14)))) return 0;
    for (uint32_t i = 0; i < cnt; i++) {
        uint32_t nm = rd32(b + d + 16 + 8 * i);
        if (!id || (!(nm >> 31) && (nm & 0xFFFF) == id)) return rd32(b + d + 20 + 8 * i);
    }
    return 0;
}

/* String id of the image at b: its UTF-16 chars and length, or NULL. Strings come in blocks of
   16 (RT_STRING resource id/16+1, first language), each a uint16 length then the chars. */
static const uint8_t *find_string(const uint8_t *b, uint32_t id, uint32_t *len)
{
    if (!b || id > 0xFFFF || b[0] != 'M' || b[1] != 'Z') return NULL;
    uint32_t nt = rd32(b + 60);
    if (nt > 4096 || memcmp(b + nt, "PE\0\0", 4)) return NULL;
    uint32_t o = nt + 24, m = rd16(b + o), osz = rd16(b + nt + 20), p64 = m == 0x20b;
    if ((m != 0x10b && !p64) || osz < (p64 ? 136 : 120) || rd32(b + o + (p64 ? 108 : 92)) < 3) return NULL;
    uint32_t n = rd32(b + o + 56), rs = rd32(b + o + (p64 ? 128 : 112)), e;
    if (!in(n, o, osz) || !rs || rs >= n) return NULL;
    if (!((e = ent(b, n, rs, 0, 6)) >> 31) || !((e = ent(b, n, rs, e & 0x7FFFFFFF, id / 16 + 1)) >> 31)
        || !(e = ent(b, n, rs, e & 0x7FFFFFFF, 0)) || e >> 31 || !in(n, rs + e, 16)) return NULL;
    uint32_t p = rd32(b + rs + e), end = p + rd32(b + rs + e + 4);
    if (!in(n, p, end - p)) return NULL;
    for (uint32_t i = 0; ; i++) {
        if (p + 2 > end) return NULL;
        uint32_t l = rd16(b + p);
        if (p + 2 + 2ull * l > end) return NULL;
        if (i == id % 16) { *len = l; return l ? b + p + 2 : NULL; }
        p += 2 + 2 * l;
    }
}

/* Copies at most max-1 chars and a NUL; returns the number of chars copied, 0 if missing. */
EXPORT int LoadStringW(void *h, uint32_t id, uint16_t *buf, int max)
{
    uint32_t len = 0;
    const uint8_t *s = find_string(h, id, &len);
    if (!buf || max <= 0) return 0;
    if (!s) len = 0;
    if (len > (uint32_t)max - 1) len = (uint32_t)max - 1;
    if (len) memcpy(buf, s, 2 * len);
    buf[len] = 0;
    return (int)len;
}

/* The same as UTF-8: at most max-1 bytes (whole characters) and a NUL; returns the bytes copied. */
EXPORT int LoadStringA(void *h, uint32_t id, char *buf, int max)
{
    uint32_t len = 0, k = 0;
    const uint8_t *s = find_string(h, id, &len);
    if (!buf || max <= 0) return 0;
    for (uint32_t i = 0; s && i < len; i++) {
        uint32_t c = rd16(s + 2 * i), c2;
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < len && (c2 = rd16(s + 2 * i + 2)) >= 0xDC00 && c2 < 0xE000) {
            c = 0x10000 + ((c - 0xD800) << 10) + (c2 - 0xDC00); i++;
        }
        char u[4];
        int nu = c < 0x80 ? 1 : c < 0x800 ? 2 : c < 0x10000 ? 3 : 4;
        if (nu == 1) u[0] = (char)c;
        else {
            for (int j = nu - 1; j > 0; j--) { u[j] = (char)(0x80 | (c & 0x3F)); c >>= 6; }
            u[0] = (char)((0xF00 >> nu) | c);
        }
        if (k + nu > (uint32_t)max - 1) break;
        memcpy(buf + k, u, nu); k += nu;
    }
    buf[k] = 0;
    return (int)k;
}

/* There are no GDI bitmaps here: GaugeHeader then shows no background image. */
EXPORT void *LoadBitmapA(void *h, const char *name) { (void)h; (void)name; return NULL; }
EXPORT void *LoadBitmapW(void *h, const uint16_t *name) { (void)h; (void)name; return NULL; }
