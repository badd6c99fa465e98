/* Stand-in for the Windows desktop (user32.dll, gdi32.dll, kernel32.dll), which is not here: one native library,
 * reached through the dllmap in DesktopWindowCapture.dll.config, so that windows, device contexts and bitmaps share
 * one set of handles. It holds in-memory windows (a rectangle, shown/hidden, minimised, and their pixels), window DCs,
 * memory DCs and 32-bit bitmaps, and does the calls 004_DesktopWindowCapture makes on them: copying a window's pixels
 * into a bitmap (BitBlt SRCCOPY) and reading a bitmap as a 32-bit BI_RGB DIB (GetDIBits). Nothing is drawn on a screen.
 * DesktopCreateWindow is the stand-in's own: a test or example makes a shown window with the pixels it gives
 * (top row first, 0xAARRGGBB); ShowWindow hides, minimises or restores it. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

typedef int BOOL;
typedef void *HANDLE;
typedef struct { int32_t left, top, right, bottom; } RECT;
typedef struct
{
    uint32_t biSize;
    int32_t biWidth, biHeight;
    uint16_t biPlanes, biBitCount;
    uint32_t biCompression, biSizeImage;
    int32_t biXPelsPerMeter, biYPelsPerMeter;
    uint32_t biClrUsed, biClrImportant;
} BITMAPINFOHEADER;

enum { FREE, WINDOW, WINDOW_DC, MEMORY_DC, BITMAP };
enum { SW_HIDE = 0, SW_SHOWNORMAL = 1, SW_SHOWMINIMIZED = 2, SW_MINIMIZE = 6, SW_SHOWMINNOACTIVE = 7, SW_RESTORE = 9 };
#define SRCCOPY 0x00CC0020u
#define MAX_OBJECTS 4096

typedef struct
{
    int kind;
    int left, top, width, height;   /* window: its rectangle; bitmap: its size */
    int visible, iconic, stock;
    uint32_t *pixels;               /* window, bitmap: width * height, top row first */
    HANDLE target;                  /* window DC: its window; memory DC: the bitmap selected into it */
} Object;

static Object objects[MAX_OBJECTS];
static HANDLE stockBitmap;

static Object *get(HANDLE h, int kind)
{
    intptr_t i = (intptr_t)h - 1;
    return (i >= 0 && i < MAX_OBJECTS && objects[i].kind == kind) ? &objects[i] : NULL;
}

static HANDLE add(int kind)
{
    for (int i = 0; i < MAX_OBJECTS; i++)
        if (objects[i].kind == FREE)
        {
            memset(&objects[i], 0, sizeof(Object));
            objects[i].kind = kind;
            return (HANDLE)(intptr_t)(i + 1);
        }
    return NULL;
}

static HANDLE newBitmap(int width, int height)
{
    uint32_t *pixels = calloc((size_t)width * height, 4);
    HANDLE h = pixels ? add(BITMAP) : NULL;
    if (!h)
    {
        free(pixels);
        return NULL;
    }
    Object *b = get(h, BITMAP);
    b->width = width;
    b->height = height;
    b->pixels = pixels;
    return h;
}

/* what a DC draws on: a window DC its window, a memory DC its selected bitmap */
static Object *surface(HANDLE hdc)
{
    Object *dc = get(hdc, WINDOW_DC);
    if (dc)
        return get(dc->target, WINDOW);
    dc = get(hdc, MEMORY_DC);
    return dc ? get(dc->target, BITMAP) : NULL;
}

HANDLE DesktopCreateWindow(int left, int top, int width, int height, const uint32_t *pixels)
{
    HANDLE h = width > 0 && height > 0 ? newBitmap(width, height) : NULL;
    if (!h)
        return NULL;
    Object *w = get(h, BITMAP);
    w->kind = WINDOW;
    w->left = left;
    w->top = top;
    w->visible = 1;
    memcpy(w->pixels, pixels, (size_t)width * height * 4);
    return h;
}

/* user32 */
BOOL ShowWindow(HANDLE hWnd, int nCmdShow)
{
    Object *w = get(hWnd, WINDOW);
    if (!w)
        return 0;
    BOOL bWasVisible = w->visible;
    w->visible = nCmdShow != SW_HIDE;
    if (nCmdShow == SW_SHOWMINIMIZED || nCmdShow == SW_MINIMIZE || nCmdShow == SW_SHOWMINNOACTIVE)
        w->iconic = 1;
    else if (nCmdShow == SW_SHOWNORMAL || nCmdShow == SW_RESTORE)
        w->iconic = 0;
    return bWasVisible;
}

BOOL IsWindow(HANDLE hWnd) { return get(hWnd, WINDOW) != NULL; }
BOOL IsWindowVisible(HANDLE hWnd) { Object *w = get(hWnd, WINDOW); return w && w->visible; }
BOOL IsIconic(HANDLE hWnd) { Object *w = get(hWnd, WINDOW); return w && w->iconic; }

HANDLE GetWindowDC(HANDLE hWnd)
{
    HANDLE h = get(hWnd, WINDOW) ? add(WINDOW_DC) : NULL;
    if (h)
        get(h, WINDOW_DC)->target = hWnd;
    return h;
}

int ReleaseDC(HANDLE hWnd, HANDLE hDC)
{
    Object *dc = get(hDC, WINDOW_DC);
    if (!dc || dc->target != hWnd)
        return 0;
    dc->kind = FREE;
    return 1;
}

BOOL GetWindowRect(HANDLE hWnd, RECT *rect)
{
    Object *w = get(hWnd, WINDOW);
    if (!w || !rect)
        return 0;
    rect->left = w->left;
    rect->top = w->top;
    rect->right = w->left + w->width;
    rect->bottom = w->top + w->height;
    return 1;
}

/* gdi32 */
HANDLE CreateCompatibleDC(HANDLE hDC)
{
    if (!stockBitmap)
    {
        stockBitmap = newBitmap(1, 1);
        get(stockBitmap, BITMAP)->stock = 1;
    }
    HANDLE h = add(MEMORY_DC);
    if (h)
        get(h, MEMORY_DC)->target = stockBitmap;
    return h;
}

HANDLE CreateCompatibleBitmap(HANDLE hDC, int nWidth, int nHeight)
{
    return nWidth > 0 && nHeight > 0 ? newBitmap(nWidth, nHeight) : NULL;
}

HANDLE SelectObject(HANDLE hDC, HANDLE hObject)
{
    Object *dc = get(hDC, MEMORY_DC);
    if (!dc || !get(hObject, BITMAP))
        return NULL;
    HANDLE hPrevious = dc->target;
    dc->target = hObject;
    return hPrevious;
}

BOOL BitBlt(HANDLE hDest, int x, int y, int nWidth, int nHeight, HANDLE hSrc, int xSrc, int ySrc, uint32_t dwRop)
{
    Object *d = surface(hDest), *s = surface(hSrc);
    if (!d || !s || dwRop != SRCCOPY)
        return 0;
    for (int r = 0; r < nHeight; r++)
        for (int c = 0; c < nWidth; c++)
        {
            int dx = x + c, dy = y + r, sx = xSrc + c, sy = ySrc + r;
            if (dx >= 0 && dy >= 0 && dx < d->width && dy < d->height && sx >= 0 && sy >= 0 && sx < s->width && sy < s->height)
                d->pixels[dy * d->width + dx] = s->pixels[sy * s->width + sx];
        }
    return 1;
}

BOOL DeleteDC(HANDLE hDC)
{
    Object *dc = get(hDC, MEMORY_DC);
    if (!dc)
        return 0;
    dc->kind = FREE;
    return 1;
}

BOOL DeleteObject(HANDLE hObject)
{
    Object *b = get(hObject, BITMAP);
    if (!b || b->stock)
        return 0;
    for (int i = 0; i < MAX_OBJECTS; i++)
        if (objects[i].kind == MEMORY_DC && objects[i].target == hObject)
            return 0;   /* still selected into a DC */
    free(b->pixels);
    b->kind = FREE;
    return 1;
}

/* the bitmap's scan lines as a 32-bit BI_RGB DIB: bottom-up for a positive biHeight, top-down for a negative one */
int GetDIBits(HANDLE hDC, HANDLE hBitmap, unsigned uStartScan, unsigned cScanLines, void *lpvBits, BITMAPINFOHEADER *lpbi, unsigned uUsage)
{
    Object *b = get(hBitmap, BITMAP);
    if (!b || !lpvBits || !lpbi || lpbi->biBitCount != 32 || lpbi->biCompression != 0)
        return 0;
    int nLines = 0;
    for (unsigned i = 0; i < cScanLines && uStartScan + i < (unsigned)b->height; i++, nLines++)
    {
        int nRow = lpbi->biHeight > 0 ? b->height - 1 - (int)(uStartScan + i) : (int)(uStartScan + i);
        memcpy((uint8_t *)lpvBits + (size_t)i * b->width * 4, b->pixels + (size_t)nRow * b->width, (size_t)b->width * 4);
    }
    return nLines;
}

/* kernel32 */
BOOL QueryPerformanceFrequency(uint64_t *lpFrequency)
{
    *lpFrequency = 1000000000;
    return 1;
}

BOOL QueryPerformanceCounter(uint64_t *lpPerformanceCount)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    *lpPerformanceCount = (uint64_t)ts.tv_sec * 1000000000 + ts.tv_nsec;
    return 1;
}
