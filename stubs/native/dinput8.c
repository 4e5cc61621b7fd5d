// Stand-in for the Windows dinput8.dll (DirectInput 8) used by DInputUnmanaged.DInputWrapper,
// for running under Mono on Linux: keyboard and mouse state from the X server, joysticks from a
// settings file. Not part of the program.
//
// Build: gcc -shared -fPIC -O2 -Wno-incompatible-pointer-types -o libdinput8stub.so dinput8.c
// libX11.so.6 is loaded with dlopen at first use; without it (or without DISPLAY) the keyboard
// and mouse report nothing held.
//
// Joysticks: file $DINPUT8_STUB_CFG, else $HOME/dinput8.cfg, re-read on every EnumDevices,
// GetCapabilities and GetDeviceState. One joystick per line, ';' starts a comment line:
//   {GUID};name;button count;held buttons (0-based, comma-separated, may be empty)
// The name is UTF-8 and may not contain ';'.
//
// COM objects: the vtables follow the C# [ComImport] declaration order after the 3 IUnknown slots.
#define _POSIX_C_SOURCE 200809L   /* getline */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>
#include <dlfcn.h>
#include <pthread.h>

#define EXPORT __attribute__((visibility("default")))

#define S_OK                 0
#define E_NOTIMPL            ((int32_t)0x80004001)
#define E_NOINTERFACE        ((int32_t)0x80004002)
#define E_POINTER            ((int32_t)0x80004003)
#define DIERR_INVALIDPARAM   ((int32_t)0x80070057)
#define DIERR_DEVICENOTREG   ((int32_t)0x80040154)
#define DIERR_INPUTLOST      ((int32_t)0x8007001E)
#define DIERR_UNPLUGGED      ((int32_t)0x80040209)

#define JOY_DEVTYPE 0x00010114u   /* DI8DEVTYPE_JOYSTICK | DIDEVTYPE_HID */
#define MAX_JOYS    32
#define MAX_BUTTONS 128

typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;

static const GUID IID_IUnknown   = {0x00000000,0x0000,0x0000,{0xC0,0,0,0,0,0,0,0x46}};
static const GUID IID_DI8W       = {0xBF798031,0x483A,0x4DA2,{0xAA,0x99,0x5D,0x64,0xED,0x36,0x97,0x00}};
static const GUID IID_DID8W      = {0x54D41081,0xDC15,0x4833,{0xA4,0x1B,0x74,0x8F,0x73,0xA3,0x81,0x79}};
static const GUID GUID_SysMouse  = {0x6F1D2B60,0xD5A0,0x11CF,{0xBF,0xC7,0x44,0x45,0x53,0x54,0x00,0x00}};
static const GUID GUID_SysKbd    = {0x6F1D2B61,0xD5A0,0x11CF,{0xBF,0xC7,0x44,0x45,0x53,0x54,0x00,0x00}};

typedef struct {
    uint32_t dwSize; GUID guidInstance, guidProduct; uint32_t dwDevType;
    uint16_t tszInstanceName[260], tszProductName[260];
    GUID guidFFDriver; uint16_t wUsagePage, wUsage;
} DIDEVICEINSTANCEW;                                   /* 1100 bytes, as Marshal.SizeOf */

typedef struct {
    uint32_t dwSize, dwFlags, dwDevType, dwAxes, dwButtons, dwPOVs, dwFFSamplePeriod,
             dwFFMinTimeResolution, dwFirmwareRevision, dwHardwareRevision, dwFFDriverVersion;
} DIDEVCAPS;                                           /* 44 bytes */

typedef int32_t (*EnumCb)(const DIDEVICEINSTANCEW *, int32_t pvRef);

static int guid_eq(const GUID *a, const GUID *b) { return memcmp(a, b, sizeof(GUID)) == 0; }

/* ---------------------------------------------------------------- joystick settings file */

typedef struct {
    GUID guid; char name[260]; int buttons;
    uint8_t held[MAX_BUTTONS];                         /* held[i] != 0: button i is down */
} Joy;

static int hexval(int c)
{
    if (c >= '0' && c <= '9') return c - '0';
    c = tolower(c);
    return (c >= 'a' && c <= 'f') ? c - 'a' + 10 : -1;
}

/* "{XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX}" (case-insensitive) -> binary GUID; 0 if malformed. */
static int parse_guid(const char *s, size_t n, GUID *g)
{
    static const int dash[] = {9, 14, 19, 24};
    uint8_t b[16]; int k = 0;
    if (n != 38 || s[0] != '{' || s[37] != '}') return 0;
    for (int i = 0; i < 4; i++) if (s[dash[i]] != '-') return 0;
    for (size_t i = 1; i < 37; ) {
        if (s[i] == '-') { i++; continue; }
        int h = hexval((unsigned char)s[i]), l = hexval((unsigned char)s[i + 1]);
        if (h < 0 || l < 0) return 0;
        b[k++] = (uint8_t)(h << 4 | l); i += 2;
    }
    if (k != 16) return 0;
    g->d1 = (uint32_t)b[0] << 24 | (uint32_t)b[1] << 16 | (uint32_t)b[2] << 8 | b[3];
    g->d2 = (uint16_t)(b[4] << 8 | b[5]);
    g->d3 = (uint16_t)(b[6] << 8 | b[7]);
    memcpy(g->d4, b + 8, 8);
    return 1;
}

/* Trim spaces/tabs in place; returns the start, sets *n to the trimmed length. */
static char *trim(char *s, size_t *n)
{
    size_t len = strlen(s);
    while (len && isspace((unsigned char)s[len - 1])) s[--len] = 0;
    while (*s && isspace((unsigned char)*s)) { s++; len--; }
    if (n) *n = len;
    return s;
}

/* Reads the settings file into j[]; returns the number of joysticks (0 if the file is missing). */
static int read_joys(Joy *j)
{
    const char *path = getenv("DINPUT8_STUB_CFG");
    char buf[4096];
    if (!path || !*path) {
        const char *home = getenv("HOME");
        if (!home) return 0;
        snprintf(buf, sizeof buf, "%s/dinput8.cfg", home);
        path = buf;
    }
    FILE *f = fopen(path, "r");
    if (!f) return 0;
    char *line = NULL; size_t cap = 0; int cnt = 0, first = 1;
    while (cnt < MAX_JOYS && getline(&line, &cap, f) >= 0) {
        char *p = line;
        if (first && !memcmp(p, "\xEF\xBB\xBF", 3)) p += 3;   /* UTF-8 BOM */
        first = 0;
        p = trim(p, NULL);
        if (!*p || *p == ';') continue;
        char *fld[4] = {p, NULL, NULL, NULL};
        for (int i = 1; i < 4; i++) {
            char *sc = strchr(fld[i - 1], ';');
            if (!sc) break;
            *sc = 0; fld[i] = sc + 1;
        }
        Joy *J = &j[cnt];
        memset(J, 0, sizeof *J);
        size_t n; char *g = trim(fld[0], &n);
        if (!parse_guid(g, n, &J->guid)) continue;          /* not a joystick line */
        if (fld[1]) snprintf(J->name, sizeof J->name, "%s", trim(fld[1], NULL));
        if (fld[2]) { long b = strtol(trim(fld[2], NULL), NULL, 10); J->buttons = b < 0 ? 0 : b > MAX_BUTTONS ? MAX_BUTTONS : (int)b; }
        for (char *h = fld[3]; h && *h; ) {
            char *end; long b = strtol(h, &end, 10);
            if (end == h) { h++; continue; }                /* skip ',' and stray characters */
            if (b >= 0 && b < MAX_BUTTONS) J->held[b] = 1;
            h = end;
        }
        cnt++;
    }
    free(line);
    fclose(f);
    return cnt;
}

/* Finds the joystick with GUID g in the settings file; returns 1 and fills *out if listed. */
static int find_joy(const GUID *g, Joy *out)
{
    Joy *j = malloc(sizeof(Joy) * MAX_JOYS);
    if (!j) return 0;
    int n = read_joys(j), found = 0;
    for (int i = 0; i < n && !found; i++)
        if (guid_eq(&j[i].guid, g)) { *out = j[i]; found = 1; }
    free(j);
    return found;
}

/* UTF-8 -> UTF-16 (invalid bytes become U+FFFD), at most cap-1 units, zero-terminated. */
static void utf8_to_utf16(const char *s, uint16_t *d, size_t cap)
{
    const unsigned char *p = (const unsigned char *)s; size_t k = 0;
    while (*p && k + 1 < cap) {
        uint32_t c = *p++; int more = 0;
        if (c >= 0xF0 && c < 0xF5) { c &= 7; more = 3; }
        else if (c >= 0xE0) { c &= 15; more = 2; }
        else if (c >= 0xC2 && c < 0xE0) { c &= 31; more = 1; }
        else if (c >= 0x80) c = 0xFFFD;
        for (; more; more--, p++) {
            if ((*p & 0xC0) != 0x80) { c = 0xFFFD; break; }
            c = c << 6 | (*p & 0x3F);
        }
        if ((c >= 0xD800 && c < 0xE000) || c > 0x10FFFF) c = 0xFFFD;
        if (c >= 0x10000) {
            if (k + 2 >= cap) break;
            c -= 0x10000;
            d[k++] = (uint16_t)(0xD800 | c >> 10); d[k++] = (uint16_t)(0xDC00 | (c & 0x3FF));
        } else d[k++] = (uint16_t)c;
    }
    d[k] = 0;
}

/* ---------------------------------------------------------------- X server (dlopen'ed libX11) */

typedef void Display;
typedef unsigned long Window;
static struct {
    int tried;
    Display *dpy;
    Display *(*OpenDisplay)(const char *);
    int (*QueryKeymap)(Display *, char[32]);
    Window (*DefaultRootWindow)(Display *);
    int (*QueryPointer)(Display *, Window, Window *, Window *, int *, int *, int *, int *, unsigned *);
} X;
static pthread_mutex_t x_lock = PTHREAD_MUTEX_INITIALIZER;   /* serialises use of X.dpy */

/* Call with x_lock held. Returns the shared Display, or NULL if there is no X server. */
static Display *x_display(void)
{
    if (!X.tried) {
        X.tried = 1;
        void *lib = dlopen("libX11.so.6", RTLD_NOW | RTLD_LOCAL);
        if (lib) {
            X.OpenDisplay = dlsym(lib, "XOpenDisplay");
            X.QueryKeymap = dlsym(lib, "XQueryKeymap");
            X.DefaultRootWindow = dlsym(lib, "XDefaultRootWindow");
            X.QueryPointer = dlsym(lib, "XQueryPointer");
            if (!X.OpenDisplay || !X.QueryKeymap || !X.DefaultRootWindow || !X.QueryPointer)
                X.OpenDisplay = NULL;
        }
    }
    if (!X.dpy && X.OpenDisplay && getenv("DISPLAY"))   /* retried until a server answers */
        X.dpy = X.OpenDisplay(NULL);
    return X.dpy;
}

/* evdev codes above 88 -> DIK codes (1..88 are the same in both). */
static const struct { uint8_t ev, dik; } ev2dik[] = {
    {96, 0x9C}, {97, 0x9D}, {98, 0xB5}, {99, 0xB7}, {100, 0xB8}, {102, 0xC7}, {103, 0xC8},
    {104, 0xC9}, {105, 0xCB}, {106, 0xCD}, {107, 0xCF}, {108, 0xD0}, {109, 0xD1}, {110, 0xD2},
    {111, 0xD3}, {119, 0xC5}, {125, 0xDB}, {126, 0xDC}, {127, 0xDD},
};

static void keyboard_state(uint8_t *out, size_t n)
{
    char km[32];
    pthread_mutex_lock(&x_lock);
    Display *d = x_display();
    int ok = d && X.QueryKeymap(d, km);
    pthread_mutex_unlock(&x_lock);
    if (!ok) return;
    for (int kc = 8; kc < 256; kc++) {
        if (!(km[kc >> 3] & (1 << (kc & 7)))) continue;
        int ev = kc - 8, dik = 0;
        if (ev >= 1 && ev <= 88) dik = ev;
        else for (size_t i = 0; i < sizeof ev2dik / sizeof *ev2dik; i++)
            if (ev2dik[i].ev == ev) { dik = ev2dik[i].dik; break; }
        if (dik && (size_t)dik < n) out[dik] = 0x80;
    }
}

/* Fills rgbButtons (left, right, middle) of a DIMOUSESTATE from the pointer's button mask. */
static void mouse_buttons(uint8_t *btn, size_t n)
{
    Window root, child; int rx, ry, wx, wy; unsigned mask = 0;
    pthread_mutex_lock(&x_lock);
    Display *d = x_display();
    int ok = d && X.QueryPointer(d, X.DefaultRootWindow(d), &root, &child, &rx, &ry, &wx, &wy, &mask);
    pthread_mutex_unlock(&x_lock);
    if (!ok) return;
    static const unsigned bit[3] = {1u << 8, 1u << 10, 1u << 9};   /* Button1, Button3, Button2 */
    for (size_t i = 0; i < 3 && i < n; i++) if (mask & bit[i]) btn[i] = 0x80;
}

/* ---------------------------------------------------------------- COM objects */

enum { DEV_KEYBOARD, DEV_MOUSE, DEV_JOYSTICK };
typedef struct { const void *const *vtbl; } DI;
typedef struct { const void *const *vtbl; int kind; GUID guid; } Dev;

static DI g_di;

static int32_t QueryInterface(void *self, const GUID *riid, void **ppv)
{
    if (!ppv) return E_POINTER;
    const GUID *own = self == (void *)&g_di ? &IID_DI8W : &IID_DID8W;
    if (riid && (guid_eq(riid, &IID_IUnknown) || guid_eq(riid, own))) { *ppv = self; return S_OK; }
    *ppv = NULL;
    return E_NOINTERFACE;
}
static uint32_t AddRef(void *self) { (void)self; return 1; }
static uint32_t Release(void *self) { (void)self; return 1; }   /* objects are never freed */
static int32_t NotImpl(void *self) { (void)self; return E_NOTIMPL; }
static int32_t Ok(void *self) { (void)self; return S_OK; }

/* ---- IDirectInputDevice8W */

static int32_t Dev_GetCapabilities(Dev *s, DIDEVCAPS *caps)
{
    if (!caps || caps->dwSize < 24) return DIERR_INVALIDPARAM;
    DIDEVCAPS c; memset(&c, 0, sizeof c);
    c.dwFlags = 1;                                       /* DIDC_ATTACHED */
    if (s->kind == DEV_KEYBOARD) { c.dwDevType = 0x413; c.dwButtons = 128; }
    else if (s->kind == DEV_MOUSE) { c.dwDevType = 0x212; c.dwAxes = 3; c.dwButtons = 3; }
    else {
        Joy j;
        if (!find_joy(&s->guid, &j)) return DIERR_UNPLUGGED;
        c.dwDevType = JOY_DEVTYPE; c.dwAxes = 3; c.dwButtons = (uint32_t)j.buttons; c.dwPOVs = 1;
    }
    size_t n = caps->dwSize < sizeof c ? caps->dwSize : sizeof c;
    c.dwSize = caps->dwSize;
    memcpy(caps, &c, n);
    return S_OK;
}

static int32_t Dev_Acquire(Dev *s)
{
    Joy j;
    if (s->kind == DEV_JOYSTICK && !find_joy(&s->guid, &j)) return DIERR_UNPLUGGED;
    return S_OK;
}

static int32_t Dev_Poll(Dev *s)
{
    Joy j;
    if (s->kind == DEV_JOYSTICK && !find_joy(&s->guid, &j)) return DIERR_INPUTLOST;
    return S_OK;
}

/* Keyboard: 256 bytes indexed by DIK code. Mouse: DIMOUSESTATE (lX, lY, lZ, 4 buttons at 12).
   Joystick: DIJOYSTATE (6 axes, 2 sliders, 4 POVs at 32, 32 buttons at 48). */
static int32_t Dev_GetDeviceState(Dev *s, int32_t cb, void *data)
{
    if (!data || cb <= 0) return DIERR_INVALIDPARAM;
    uint8_t *p = data; size_t n = (size_t)cb;
    memset(p, 0, n);
    if (s->kind == DEV_KEYBOARD) keyboard_state(p, n);
    else if (s->kind == DEV_MOUSE) { if (n > 12) mouse_buttons(p + 12, n - 12); }
    else {
        Joy j;
        if (!find_joy(&s->guid, &j)) return DIERR_INPUTLOST;
        if (n >= 48) memset(p + 32, 0xFF, 16);           /* 4 POVs centred (0xFFFFFFFF) */
        for (size_t i = 0; i < MAX_BUTTONS && 48 + i < n; i++) if (j.held[i]) p[48 + i] = 0x80;
    }
    return S_OK;
}

static const void *const dev_vtbl[] = {
    QueryInterface, AddRef, Release,
    Dev_GetCapabilities,   /* GetCapabilities */
    NotImpl,               /* EnumObjects */
    NotImpl,               /* GetProperty */
    NotImpl,               /* SetProperty */
    Dev_Acquire,           /* Acquire */
    Ok,                    /* Unacquire */
    Dev_GetDeviceState,    /* GetDeviceState */
    NotImpl,               /* GetDeviceData */
    Ok,                    /* SetDataFormat */
    NotImpl,               /* SetEventNotification */
    Ok,                    /* SetCooperativeLevel */
    NotImpl,               /* GetObjectInfo */
    NotImpl,               /* GetDeviceInfo */
    NotImpl,               /* RunControlPanel */
    NotImpl,               /* Initialize */
    NotImpl,               /* CreateEffect */
    NotImpl,               /* EnumEffects */
    NotImpl,               /* GetEffectInfo */
    NotImpl,               /* GetForceFeedbackState */
    NotImpl,               /* SendForceFeedbackCommand */
    NotImpl,               /* EnumCreatedEffectObjects */
    NotImpl,               /* Escape */
    Dev_Poll,              /* Poll */
    NotImpl,               /* SendDeviceData */
    NotImpl,               /* EnumEffectsInFile */
    NotImpl,               /* WriteEffectToFile */
    NotImpl,               /* BuildActionMap */
    NotImpl,               /* SetActionMap */
    NotImpl,               /* GetImageInfo */
};

/* ---- IDirectInput8W */

static int32_t DI_CreateDevice(DI *s, const GUID *g, void **out, void *outer)
{
    (void)s; (void)outer;
    if (!out) return E_POINTER;
    *out = NULL;
    if (!g) return DIERR_INVALIDPARAM;
    int kind; Joy j;
    if (guid_eq(g, &GUID_SysKbd)) kind = DEV_KEYBOARD;
    else if (guid_eq(g, &GUID_SysMouse)) kind = DEV_MOUSE;
    else if (find_joy(g, &j)) kind = DEV_JOYSTICK;
    else return DIERR_DEVICENOTREG;
    Dev *d = calloc(1, sizeof *d);
    if (!d) return (int32_t)0x8007000E;                  /* E_OUTOFMEMORY */
    d->vtbl = dev_vtbl; d->kind = kind; d->guid = *g;
    *out = d;
    return S_OK;
}

/* dwDevType: DI8DEVCLASS_ALL 0 / GAMECTRL 4 or a game-controller DI8DEVTYPE (0x14..0x18) lists the
   joysticks of the settings file; the keyboard and pointer classes report nothing. */
static int32_t DI_EnumDevices(DI *s, int32_t type, EnumCb cb, int32_t pvRef, int32_t flags)
{
    (void)s;
    if (!cb) return DIERR_INVALIDPARAM;
    int t = type & 0xFF;
    if (!(t == 0 || t == 4 || (t >= 0x14 && t <= 0x18))) return S_OK;
    if (flags & 0x100) return S_OK;                      /* DIEDFL_FORCEFEEDBACK: none have it */
    Joy *j = malloc(sizeof(Joy) * MAX_JOYS);
    DIDEVICEINSTANCEW *d = malloc(sizeof *d);
    int32_t hr = (j && d) ? S_OK : (int32_t)0x8007000E;  /* E_OUTOFMEMORY */
    if (hr == S_OK) {
        int n = read_joys(j);
        for (int i = 0; i < n; i++) {
            memset(d, 0, sizeof *d);
            d->dwSize = sizeof *d;
            d->guidInstance = d->guidProduct = j[i].guid;
            d->dwDevType = JOY_DEVTYPE;
            utf8_to_utf16(j[i].name, d->tszInstanceName, 260);
            memcpy(d->tszProductName, d->tszInstanceName, sizeof d->tszProductName);
            d->wUsagePage = 0x01; d->wUsage = 0x04;      /* HID generic desktop / joystick */
            if (cb(d, pvRef) == 0) break;                /* DIENUM_STOP */
        }
    }
    free(j); free(d);
    return hr;
}

static const void *const di_vtbl[] = {
    QueryInterface, AddRef, Release,
    DI_CreateDevice,       /* CreateDevice */
    DI_EnumDevices,        /* EnumDevices */
    NotImpl,               /* GetDeviceStatus */
    NotImpl,               /* RunControlPanel */
    NotImpl,               /* Initialize */
    NotImpl,               /* FindDevice */
    NotImpl,               /* EnumDevicesBySemantics */
    NotImpl,               /* ConfigureDevices */
};

static DI g_di = { di_vtbl };

EXPORT int32_t DirectInput8Create(void *hinst, int32_t ver, const GUID *riid, void **out, void *outer)
{
    (void)hinst; (void)ver; (void)outer;
    if (!out) return E_POINTER;
    *out = NULL;
    if (!riid || !(guid_eq(riid, &IID_DI8W) || guid_eq(riid, &IID_IUnknown))) return E_NOINTERFACE;
    *out = &g_di;
    return S_OK;
}
