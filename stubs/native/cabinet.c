// Stand-in for the Windows Cabinet.dll FDI functions (FDICreate/FDICopy/FDIDestroy) used by
// Utils.CabReader, for running under Mono on Linux; the decompression is done by Debian's
// libmspack. Not part of the program.
//
// Build: gcc -shared -fPIC -O2 -o libcabinetstub.so cabinet.c -lmspack
//
// The FDI contract as CabReader uses it: the cabinet pszCabPath + pszCabinet (joined as is, FDI
// adds no separator) is opened and read through the caller's open/read/seek/close callbacks, and
// libmspack's memory comes from the caller's alloc/free. The notify callback gets
// fdintCABINET_INFO, then for each file fdintCOPY_FILE; a handle returned from it (not 0, not -1)
// receives the file's bytes through the caller's write callback, then fdintCLOSE_FILE_INFO.
// 0 from COPY_FILE skips the file; -1 from any notification (or FALSE from CLOSE_FILE_INFO)
// aborts with FDIERROR_USER_ABORT. Errors fill the ERF given to FDICreate and FDICopy returns
// FALSE. Not done: continuation across cabinets (fdintPARTIAL_FILE, fdintNEXT_CABINET),
// fdintENUMERATE, and the decrypt callback.
//
// Types follow CabReader's declarations, not the Windows headers: FDINOTIFICATION is packed to
// 4 bytes with 32-bit cb/fdie (Windows long) and 64-bit pointers, and the notify, read, write,
// close and seek callbacks return a 32-bit int.
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <limits.h>
#include <sys/types.h>
#include <mspack.h>

#define EXPORT __attribute__((visibility("default")))

typedef struct { int32_t erfOper, erfType, fError; } ERF;

enum {   /* FDIERROR */
    FDIERROR_NONE, FDIERROR_CABINET_NOT_FOUND, FDIERROR_NOT_A_CABINET, FDIERROR_UNKNOWN_CABINET_VERSION,
    FDIERROR_CORRUPT_CABINET, FDIERROR_ALLOC_FAIL, FDIERROR_BAD_COMPR_TYPE, FDIERROR_MDI_FAIL,
    FDIERROR_TARGET_FILE, FDIERROR_RESERVE_MISMATCH, FDIERROR_WRONG_CABINET, FDIERROR_USER_ABORT,
    FDIERROR_EOF
};

enum {   /* FDINOTIFICATIONTYPE */
    fdintCABINET_INFO, fdintPARTIAL_FILE, fdintCOPY_FILE, fdintCLOSE_FILE_INFO, fdintNEXT_CABINET,
    fdintENUMERATE
};

#pragma pack(push, 4)
typedef struct {
    int32_t  cb;
    char    *psz1, *psz2, *psz3;
    void    *pv;
    intptr_t hf;
    uint16_t date, time, attribs, setID, iCabinet, iFolder;
    int32_t  fdie;
} FDINOTIFICATION;
#pragma pack(pop)
_Static_assert(sizeof(FDINOTIFICATION) == 60, "CabReader's FDINOTIFICATION is 60 bytes (Pack=4)");

typedef void    *(*FNALLOC)(int32_t cb);
typedef void     (*FNFREE)(void *pv);
typedef intptr_t (*FNOPEN)(const char *file, int32_t oflag, int32_t pmode);
typedef int32_t  (*FNREAD)(intptr_t hf, void *pv, int32_t cb);
typedef int32_t  (*FNWRITE)(intptr_t hf, void *pv, int32_t cb);
typedef int32_t  (*FNCLOSE)(intptr_t hf);
typedef int32_t  (*FNSEEK)(intptr_t hf, int32_t dist, int32_t seektype);
typedef int32_t  (*FNNOTIFY)(int32_t fdint, FDINOTIFICATION *pfdin);

#define O_RDONLY_BINARY 0x8000          /* _O_RDONLY | _O_BINARY, as FDI opens a cabinet */
#define S_IREAD_IWRITE  0x0180          /* _S_IREAD | _S_IWRITE */
#define WRITE_CHUNK     0x8000          /* FDI writes at most one 32K block at a time */

typedef struct Ctx Ctx;

/* An mspack_file: a cabinet handle from the caller's open, or the memory sink that
   receives an extracted file. Open ones are chained in the context. */
typedef struct File {
    Ctx *ctx;
    intptr_t hf;
    int sink;
    struct File *next;
} File;

/* libmspack hands copies of the mspack_system to its decompressors, so open and alloc cannot
   find the context from their self argument: it is set per thread before each libmspack call.
   (Files carry their own context.) */
static __thread Ctx *cur;

struct Ctx {
    FNALLOC alloc; FNFREE free; FNOPEN open; FNREAD read; FNWRITE write; FNCLOSE close; FNSEEK seek;
    ERF *erf;
    struct mspack_system sys;
    /* State of the FDICopy in progress. A managed callback that throws unwinds through
       FDICopy, so whatever is left here is released by the next FDICopy or FDIDestroy. */
    int busy;
    struct mscab_decompressor *cabd;
    struct mscabd_cabinet *cab;
    char *path;
    File *files;
    unsigned char *out; size_t outlen, outcap;
};

/* ---- memory: the caller's alloc/free, with the free function kept before the block
   (libmspack's free has no context argument) ---- */

#define HDR 16
static void *ctx_alloc(Ctx *c, size_t n)
{
    if (n > (size_t)INT32_MAX - HDR) return NULL;
    unsigned char *p = c->alloc ? c->alloc((int32_t)(n + HDR)) : malloc(n + HDR);
    if (!p) return NULL;
    *(FNFREE *)p = c->alloc ? c->free : NULL;
    return p + HDR;
}
static void ctx_free(void *q)
{
    if (!q) return;
    unsigned char *p = (unsigned char *)q - HDR;
    FNFREE f = *(FNFREE *)p;
    if (f) f(p); else free(p);
}

/* ---- mspack_system over the caller's callbacks ---- */

static struct mspack_file *sys_open(struct mspack_system *self, const char *name, int mode)
{
    Ctx *c = cur;
    (void)self;
    File *f = ctx_alloc(c, sizeof *f);
    if (!f) return NULL;
    f->ctx = c; f->hf = 0; f->sink = 0;
    if (mode == MSPACK_SYS_OPEN_WRITE) {
        f->sink = 1;                        /* extraction goes to c->out */
        c->outlen = 0;
    } else if (mode == MSPACK_SYS_OPEN_READ) {
        f->hf = c->open(name, O_RDONLY_BINARY, S_IREAD_IWRITE);
        if (f->hf == -1 || f->hf == 0) { ctx_free(f); return NULL; }
    } else { ctx_free(f); return NULL; }
    f->next = c->files; c->files = f;
    return (struct mspack_file *)f;
}

static void sys_close(struct mspack_file *mf)
{
    File *f = (File *)mf;
    if (!f) return;
    Ctx *c = f->ctx;
    for (File **pp = &c->files; *pp; pp = &(*pp)->next)
        if (*pp == f) { *pp = f->next; break; }
    if (!f->sink) c->close(f->hf);
    ctx_free(f);
}

static int sys_read(struct mspack_file *mf, void *buf, int n)
{
    File *f = (File *)mf;
    if (f->sink || n < 0) return -1;
    int32_t r = f->ctx->read(f->hf, buf, n);
    return r < 0 || r > n ? -1 : r;
}

static int sys_write(struct mspack_file *mf, void *buf, int n)
{
    File *f = (File *)mf;
    Ctx *c = f->ctx;
    if (!f->sink || n < 0) return -1;
    if (c->outlen + (size_t)n > c->outcap) {
        size_t cap = c->outcap ? c->outcap : 4096;
        while (cap < c->outlen + (size_t)n) cap *= 2;
        unsigned char *p = realloc(c->out, cap);
        if (!p) return -1;
        c->out = p; c->outcap = cap;
    }
    memcpy(c->out + c->outlen, buf, (size_t)n);
    c->outlen += (size_t)n;
    return n;
}

static int sys_seek(struct mspack_file *mf, off_t off, int mode)
{
    File *f = (File *)mf;
    if (f->sink || off < INT32_MIN || off > INT32_MAX || mode < 0 || mode > 2) return -1;
    return f->ctx->seek(f->hf, (int32_t)off, mode) == -1 ? -1 : 0;
}

static off_t sys_tell(struct mspack_file *mf)
{
    File *f = (File *)mf;
    if (f->sink) return (off_t)f->ctx->outlen;
    int32_t r = f->ctx->seek(f->hf, 0, 1);
    return r == -1 ? -1 : (off_t)(uint32_t)r;
}

static void sys_message(struct mspack_file *f, const char *fmt, ...) { (void)f; (void)fmt; }
static void *sys_alloc(struct mspack_system *self, size_t n) { (void)self; return ctx_alloc(cur, n); }
static void sys_copy(void *src, void *dst, size_t n) { memmove(dst, src, n); }

/* ---- FDI ---- */

static void set_error(Ctx *c, int oper)
{
    if (c->erf) { c->erf->erfOper = oper; c->erf->erfType = 0; c->erf->fError = 1; }
}

/* Release what an FDICopy left behind (its end, or one that a callback's exception cut short). */
static void cleanup(Ctx *c)
{
    cur = c;
    if (c->cab) c->cabd->close(c->cabd, c->cab);
    if (c->cabd) mspack_destroy_cab_decompressor(c->cabd);
    while (c->files) sys_close((struct mspack_file *)c->files);
    ctx_free(c->path);
    free(c->out);
    c->cab = NULL; c->cabd = NULL; c->path = NULL;
    c->out = NULL; c->outlen = c->outcap = 0;
    c->busy = 0;
}

static int map_error(int e)
{
    switch (e) {
    case MSPACK_ERR_OPEN:      return FDIERROR_CABINET_NOT_FOUND;
    case MSPACK_ERR_SIGNATURE: return FDIERROR_NOT_A_CABINET;
    case MSPACK_ERR_NOMEMORY:  return FDIERROR_ALLOC_FAIL;
    case MSPACK_ERR_WRITE:     return FDIERROR_ALLOC_FAIL;     /* only the memory sink writes */
    default:                   return FDIERROR_CORRUPT_CABINET;   /* READ, SEEK, DATAFORMAT, ... */
    }
}

static uint16_t dos_date(const struct mscabd_file *f)
{
    return (uint16_t)(((f->date_y - 1980) << 9) | (f->date_m << 5) | f->date_d);
}
static uint16_t dos_time(const struct mscabd_file *f)
{
    return (uint16_t)((f->time_h << 11) | (f->time_m << 5) | (f->time_s >> 1));
}

EXPORT void *FDICreate(FNALLOC pfnalloc, FNFREE pfnfree, FNOPEN pfnopen, FNREAD pfnread,
                       FNWRITE pfnwrite, FNCLOSE pfnclose, FNSEEK pfnseek, int32_t cpuType, ERF *perf)
{
    (void)cpuType;
    Ctx tmp = { .alloc = pfnalloc, .free = pfnfree };
    Ctx *c = (pfnalloc && !pfnfree) ? NULL : ctx_alloc(&tmp, sizeof *c);
    if (!c || !pfnopen || !pfnread || !pfnwrite || !pfnclose || !pfnseek) {
        if (c) ctx_free(c);
        if (perf) { perf->erfOper = FDIERROR_ALLOC_FAIL; perf->erfType = 0; perf->fError = 1; }
        return NULL;
    }
    memset(c, 0, sizeof *c);
    c->alloc = pfnalloc; c->free = pfnfree; c->open = pfnopen; c->read = pfnread;
    c->write = pfnwrite; c->close = pfnclose; c->seek = pfnseek; c->erf = perf;
    c->sys.open = sys_open;   c->sys.close = sys_close;
    c->sys.read = sys_read;   c->sys.write = sys_write;
    c->sys.seek = sys_seek;   c->sys.tell = sys_tell;
    c->sys.message = sys_message;
    c->sys.alloc = sys_alloc; c->sys.free = ctx_free;
    c->sys.copy = sys_copy;   c->sys.null_ptr = NULL;
    return c;
}

EXPORT int32_t FDIDestroy(void *hfdi)
{
    Ctx *c = hfdi;
    if (!c) return 0;
    cleanup(c);
    ctx_free(c);
    return 1;
}

/* Reads the cabinet header through the callbacks: FDIERROR_NONE, or why it is not a cabinet. */
static int check_header(Ctx *c, const char *path)
{
    unsigned char h[36];
    intptr_t hf = c->open(path, O_RDONLY_BINARY, S_IREAD_IWRITE);
    if (hf == -1 || hf == 0) return FDIERROR_CABINET_NOT_FOUND;
    int32_t n = 0, r;
    while (n < (int32_t)sizeof h && (r = c->read(hf, h + n, (int32_t)sizeof h - n)) > 0) n += r;
    c->close(hf);
    if (n < (int32_t)sizeof h || memcmp(h, "MSCF", 4) != 0) return FDIERROR_NOT_A_CABINET;
    if (h[25] != 1) return FDIERROR_UNKNOWN_CABINET_VERSION;   /* versionMajor, as FDI checks */
    return FDIERROR_NONE;
}

/* Sends one notification; the 32-bit result is widened as CabReader returns int. */
static intptr_t notify(FNNOTIFY fn, int type, FDINOTIFICATION *n) { return (intptr_t)fn(type, n); }

EXPORT int32_t FDICopy(void *hfdi, const char *pszCabinet, const char *pszCabPath, int32_t flags,
                       FNNOTIFY pfnfdin, void *pfnfdid, void *pvUser)
{
    Ctx *c = hfdi;
    (void)flags; (void)pfnfdid;
    if (!c) return 0;
    if (c->busy) cleanup(c);
    if (!pfnfdin) { set_error(c, FDIERROR_USER_ABORT); return 0; }
    c->busy = 1;

    int err = FDIERROR_NONE;
    size_t lp = pszCabPath ? strlen(pszCabPath) : 0, lc = pszCabinet ? strlen(pszCabinet) : 0;
    if (!(c->path = ctx_alloc(c, lp + lc + 1))) { err = FDIERROR_ALLOC_FAIL; goto done; }
    memcpy(c->path, pszCabPath ? pszCabPath : "", lp);
    memcpy(c->path + lp, pszCabinet ? pszCabinet : "", lc + 1);

    if ((err = check_header(c, c->path)) != FDIERROR_NONE) goto done;
    cur = c;
    if (!(c->cabd = mspack_create_cab_decompressor(&c->sys))) { err = FDIERROR_ALLOC_FAIL; goto done; }
    if (!(c->cab = c->cabd->open(c->cabd, c->path))) {
        err = map_error(c->cabd->last_error(c->cabd));
        goto done;
    }

    FDINOTIFICATION n;
    memset(&n, 0, sizeof n);
    n.psz1 = c->cab->nextname ? c->cab->nextname : "";
    n.psz2 = c->cab->nextinfo ? c->cab->nextinfo : "";
    n.psz3 = (char *)(pszCabPath ? pszCabPath : "");
    n.pv = pvUser;
    n.setID = c->cab->set_id;
    n.iCabinet = c->cab->set_index;
    if (notify(pfnfdin, fdintCABINET_INFO, &n) == -1) { err = FDIERROR_USER_ABORT; goto done; }

    for (struct mscabd_file *f = c->cab->files; f; f = f->next) {
        uint16_t iFolder = 0;
        for (struct mscabd_folder *fo = c->cab->folders; fo && fo != f->folder; fo = fo->next) iFolder++;
        memset(&n, 0, sizeof n);
        n.psz1 = f->filename;
        n.cb = (int32_t)f->length;
        n.pv = pvUser;
        n.date = dos_date(f); n.time = dos_time(f);
        n.attribs = (uint16_t)f->attribs;
        n.iFolder = iFolder;
        intptr_t hf = notify(pfnfdin, fdintCOPY_FILE, &n);
        if (hf == -1) { err = FDIERROR_USER_ABORT; goto done; }
        if (hf == 0) continue;                                  /* skip this file */

        if (c->outcap < f->length) {                            /* room for the whole file */
            unsigned char *p = realloc(c->out, f->length);
            if (!p) { err = FDIERROR_ALLOC_FAIL; goto done; }
            c->out = p; c->outcap = f->length;
        }
        cur = c;                                                /* notify may have run another FDICopy */
        int e = c->cabd->extract(c->cabd, f, "");
        if (e != MSPACK_ERR_OK) { err = map_error(e); goto done; }
        for (size_t off = 0; off < c->outlen; ) {
            int32_t chunk = (int32_t)(c->outlen - off < WRITE_CHUNK ? c->outlen - off : WRITE_CHUNK);
            if (c->write(hf, c->out + off, chunk) != chunk) { err = FDIERROR_TARGET_FILE; goto done; }
            off += (size_t)chunk;
        }

        memset(&n, 0, sizeof n);
        n.psz1 = f->filename;
        n.hf = hf;
        n.pv = pvUser;
        n.date = dos_date(f); n.time = dos_time(f);
        n.attribs = (uint16_t)(f->attribs & ~(MSCAB_ATTRIB_EXEC | MSCAB_ATTRIB_UTF_NAME));
        n.cb = (f->attribs & MSCAB_ATTRIB_EXEC) ? 1 : 0;     /* run after extracting */
        intptr_t r = notify(pfnfdin, fdintCLOSE_FILE_INFO, &n);
        if (r == -1 || r == 0) { err = FDIERROR_USER_ABORT; goto done; }
    }

done:
    cleanup(c);
    if (err != FDIERROR_NONE) { set_error(c, err); return 0; }
    return 1;
}
