// Part of the kernel32 stand-in: the file functions CabReader's FDI callbacks use.
// Included by kernel32.c. Not part of the program.
//
// A handle is the file descriptor + 1, so INVALID_HANDLE_VALUE (-1) and NULL are never handles.
// Backslashes in names are taken as path separators. Failures leave errno set, which is what
// Mono's Marshal.GetLastWin32Error reports; no Windows error codes are kept.
// CabReader passes the C runtime's read/write bits as dwDesiredAccess (1, 2, 3, which are
// FILE_READ_DATA and FILE_WRITE_DATA), so those count as well as the GENERIC_ rights.
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <errno.h>
#include <fcntl.h>
#include <unistd.h>
#include <sys/stat.h>

#ifndef EXPORT
#define EXPORT __attribute__((visibility("default")))
#endif

#define GENERIC_READ        0x80000000u
#define GENERIC_WRITE       0x40000000u
#define GENERIC_ALL         0x10000000u
#define FILE_READ_DATA      0x0001u
#define FILE_WRITE_DATA     0x0002u
#define FILE_APPEND_DATA    0x0004u
#define CREATE_NEW          1
#define CREATE_ALWAYS       2
#define OPEN_EXISTING       3
#define OPEN_ALWAYS         4
#define TRUNCATE_EXISTING   5
#define FILE_ATTRIBUTE_READONLY     0x00000001u
#define FILE_FLAG_BACKUP_SEMANTICS  0x02000000u
#define INVALID_HANDLE_VALUE ((void *)(intptr_t)-1)

static int h2fd(void *h)
{
    intptr_t v = (intptr_t)h;
    if (v < 1 || v - 1 > INT32_MAX) { errno = EBADF; return -1; }
    return (int)(v - 1);
}

EXPORT void *CreateFileA(const char *name, uint32_t access, uint32_t share, void *security,
                         uint32_t disposition, uint32_t flags, void *tmpl)
{
    (void)share; (void)security; (void)tmpl;
    if (!name || !*name) { errno = ENOENT; return INVALID_HANDLE_VALUE; }
    int rd = (access & (GENERIC_READ | GENERIC_ALL | FILE_READ_DATA)) != 0;
    int wr = (access & (GENERIC_WRITE | GENERIC_ALL | FILE_WRITE_DATA)) != 0;
    int ap = !wr && (access & FILE_APPEND_DATA);
    int of = O_CLOEXEC | ((wr || ap) ? (rd ? O_RDWR : O_WRONLY) : O_RDONLY) | (ap ? O_APPEND : 0);
    switch (disposition) {
    case CREATE_NEW:        of |= O_CREAT | O_EXCL; break;
    case CREATE_ALWAYS:     of |= O_CREAT | O_TRUNC; break;
    case OPEN_EXISTING:     break;
    case OPEN_ALWAYS:       of |= O_CREAT; break;
    case TRUNCATE_EXISTING: of |= O_TRUNC; break;
    default:                errno = EINVAL; return INVALID_HANDLE_VALUE;
    }
    char *path = strdup(name);
    if (!path) { errno = ENOMEM; return INVALID_HANDLE_VALUE; }
    for (char *p = path; *p; p++) if (*p == '\\') *p = '/';
    int fd = open(path, of, (flags & FILE_ATTRIBUTE_READONLY) ? 0444 : 0666);
    free(path);
    if (fd < 0) return INVALID_HANDLE_VALUE;
    struct stat st;
    if (fstat(fd, &st) == 0 && S_ISDIR(st.st_mode) && !(flags & FILE_FLAG_BACKUP_SEMANTICS)) {
        close(fd); errno = EISDIR; return INVALID_HANDLE_VALUE;   /* Windows: access denied */
    }
    if (fd == 0) {                        /* keep handle 1 free: CabReader uses it for memory */
        int d = fcntl(fd, F_DUPFD_CLOEXEC, 3);
        close(fd);
        if (d < 0) return INVALID_HANDLE_VALUE;
        fd = d;
    }
    return (void *)(intptr_t)(fd + 1);
}

EXPORT int32_t CloseHandle(void *h)
{
    int fd = h2fd(h);
    return fd >= 0 && close(fd) == 0;
}

EXPORT int32_t ReadFile(void *h, void *buf, uint32_t n, int32_t *done, void *overlapped)
{
    (void)overlapped;
    if (done) *done = 0;
    int fd = h2fd(h);
    if (fd < 0 || (n && !buf)) return 0;
    size_t got = 0;
    while (got < n) {
        ssize_t r = read(fd, (char *)buf + got, n - got);
        if (r < 0 && errno == EINTR) continue;
        if (r < 0) { if (done) *done = (int32_t)got; return 0; }
        if (r == 0) break;                                  /* end of file */
        got += (size_t)r;
    }
    if (done) *done = (int32_t)got;
    return 1;
}

EXPORT int32_t WriteFile(void *h, const void *buf, uint32_t n, int32_t *done, void *overlapped)
{
    (void)overlapped;
    if (done) *done = 0;
    int fd = h2fd(h);
    if (fd < 0 || (n && !buf)) return 0;
    size_t put = 0;
    while (put < n) {
        ssize_t r = write(fd, (const char *)buf + put, n - put);
        if (r < 0 && errno == EINTR) continue;
        if (r <= 0) { if (done) *done = (int32_t)put; return 0; }
        put += (size_t)r;
    }
    if (done) *done = (int32_t)put;
    return 1;
}

/* Returns the low 32 bits of the new position (high part through *high if given), or
   INVALID_SET_FILE_POINTER (0xFFFFFFFF). Without *high the distance is a signed 32-bit value
   and a result past 4 GiB fails. */
EXPORT uint32_t SetFilePointer(void *h, int32_t low, int32_t *high, uint32_t method)
{
    int fd = h2fd(h);
    if (fd < 0) return 0xFFFFFFFFu;
    int64_t dist = high ? (int64_t)(((uint64_t)(uint32_t)*high << 32) | (uint32_t)low) : (int64_t)low;
    int64_t base;
    struct stat st;
    switch (method) {
    case 0: base = 0; break;                                                    /* FILE_BEGIN */
    case 1: if ((base = lseek(fd, 0, SEEK_CUR)) < 0) return 0xFFFFFFFFu; break; /* FILE_CURRENT */
    case 2: if (fstat(fd, &st) != 0) return 0xFFFFFFFFu; base = st.st_size; break; /* FILE_END */
    default: errno = EINVAL; return 0xFFFFFFFFu;
    }
    int64_t pos = base + dist;
    if (pos < 0 || (!high && pos > 0xFFFFFFFFLL)) { errno = EINVAL; return 0xFFFFFFFFu; }
    if (lseek(fd, (off_t)pos, SEEK_SET) < 0) return 0xFFFFFFFFu;
    if (high) *high = (int32_t)(pos >> 32);
    errno = 0;                           /* lets a caller tell 0xFFFFFFFF as a position from failure */
    return (uint32_t)pos;
}
