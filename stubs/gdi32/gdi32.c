/* Stands in for gdi32.dll under Mono: the pattern-brush XOR drawing (PatBlt with PATINVERT) that
   CustomDrawing's outlines do on the screen DC of user32's stand-in. It draws on the X root window
   through libX11 (over the children, like the desktop DC), where a 1 bit of the 8x8 brush inverts.
   And the window capture of the graph's plot form: a memory DC, a compatible bitmap selected into it
   and BitBlt (SRCCOPY) from a window's DC, which copies what the screen shows there. The bitmap is a
   libgdiplus GpBitmap, as Mono's Image.FromHbitmap (GdipCreateBitmapFromHBITMAP) clones its handle. */
#include <dlfcn.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define SCREEN_DC ((void *)0x5C4EE7)
#define PATINVERT 0x005A0049
#define SRCCOPY 0x00CC0020
typedef void *(*ptr_fn)();
typedef struct { int x, y; } POINT;

/* A bitmap or brush: 8 rows of 8 pixels, bit 7 leftmost as in a Windows 1-bit bitmap. A GpBitmap
   from CreateCompatibleBitmap starts with its image type (1), never OBJECT. */
#define OBJECT 0x4F424A38
struct object { unsigned kind; unsigned char rows[8]; };
/* A DC other than the screen's: user32's GetDC(hwnd) gives a window's (the X window of Mono's
   handle), CreateCompatibleDC a memory DC holding the selected bitmap. */
#define WINDOW_DC 0x57444344
#define MEMORY_DC 0x4D444344
struct dc { unsigned kind; void *object; };
static struct object *brush;
static int org_x, org_y;
static void *x11, *display, *gdiplus;

static void *X(const char *name)
{
	if (!x11 && (x11 = dlopen("libX11.so.6", RTLD_LAZY)) != NULL)
		display = ((ptr_fn)dlsym(x11, "XOpenDisplay"))(NULL);
	return display ? dlsym(x11, name) : NULL;
}

/* libgdiplus as Mono's System.Drawing loaded it. */
static void *G(const char *name)
{
	if (!gdiplus)
		gdiplus = dlopen("libgdiplus.so.0", RTLD_LAZY);
	return gdiplus ? dlsym(gdiplus, name) : NULL;
}

void *CreateBitmap(int width, int height, int planes, int bits, const unsigned char *data)
{
	struct object *o = calloc(1, sizeof *o);
	o->kind = OBJECT;
	int stride = ((width * bits + 15) / 16) * 2, i;
	for (i = 0; i < 8 && i < height && data; i++)
		o->rows[i] = data[i * stride];
	return o;
}

void *CreatePatternBrush(struct object *bitmap)
{
	struct object *o = malloc(sizeof *o);
	memcpy(o, bitmap, sizeof *o);
	return o;
}

int DeleteObject(void *object)
{
	if (object && ((struct object *)object)->kind != OBJECT)
		return G("GdipDisposeImage") && !((ptr_fn)G("GdipDisposeImage"))(object);
	free(object);
	return 1;
}

void *SelectObject(void *hdc, struct object *object)
{
	struct object *old = brush;
	struct dc *dc = hdc;
	if (hdc != SCREEN_DC && dc && dc->kind == MEMORY_DC) {
		old = dc->object;
		dc->object = object;
		return old;
	}
	brush = object;
	return old;
}

void *CreateCompatibleDC(void *hdc)
{
	struct dc *dc = calloc(1, sizeof *dc);
	dc->kind = MEMORY_DC;
	return dc;
}

int DeleteDC(struct dc *dc)
{
	free(dc);
	return 1;
}

/* A 32-bit RGB bitmap, as the screen's. */
void *CreateCompatibleBitmap(void *hdc, int width, int height)
{
	void *bitmap = NULL;
	if (!G("GdipCreateBitmapFromScan0") || ((ptr_fn)G("GdipCreateBitmapFromScan0"))(width, height, 0, 0x00022009, NULL, &bitmap))
		return NULL;
	return bitmap;
}

/* Copies from a window's or the screen's DC into a memory DC's bitmap: what the screen shows there,
   taken from the X root window (over its children) in the client coordinates of the window. Pixels
   off the screen are left black. The screen is 24-bit TrueColor (pixel 0xRRGGBB), as Xvfb's. */
int BitBlt(struct dc *dest, int x, int y, int width, int height, struct dc *src, int x_src, int y_src, int rop)
{
	ptr_fn get_pixel = (ptr_fn)X("XGetPixel"), set_pixel = (ptr_fn)G("GdipBitmapSetPixel");
	unsigned long root, child;
	int left = x_src, top = y_src, i, j;
	if (rop != SRCCOPY || !dest || dest == SCREEN_DC || dest->kind != MEMORY_DC || !dest->object || !src
	    || (src != SCREEN_DC && src->kind != WINDOW_DC) || !get_pixel || !set_pixel)
		return 0;
	root = (unsigned long)((ptr_fn)X("XDefaultRootWindow"))(display);
	if (src != SCREEN_DC)
		((ptr_fn)X("XTranslateCoordinates"))(display, (unsigned long)src->object, root, x_src, y_src, &left, &top, &child);
	int screen = (int)(intptr_t)((ptr_fn)X("XDefaultScreen"))(display);
	int x0 = left < 0 ? 0 : left, y0 = top < 0 ? 0 : top;
	int x1 = left + width, y1 = top + height;
	int screen_w = (int)(intptr_t)((ptr_fn)X("XDisplayWidth"))(display, screen);
	int screen_h = (int)(intptr_t)((ptr_fn)X("XDisplayHeight"))(display, screen);
	if (x1 > screen_w)
		x1 = screen_w;
	if (y1 > screen_h)
		y1 = screen_h;
	if (x1 <= x0 || y1 <= y0)
		return 1;
	void *image = ((ptr_fn)X("XGetImage"))(display, root, x0, y0, (unsigned)(x1 - x0), (unsigned)(y1 - y0), ~0UL, 2 /* ZPixmap */);
	if (!image)
		return 0;
	for (j = 0; j < y1 - y0; j++)
		for (i = 0; i < x1 - x0; i++) {
			unsigned long pixel = (unsigned long)get_pixel(image, i, j);
			set_pixel(dest->object, x + x0 - left + i, y + y0 - top + j, (unsigned)(0xFF000000 | pixel));
		}
	((ptr_fn)X("XDestroyImage"))(image);
	return 1;
}

int SetBrushOrgEx(void *hdc, int x, int y, POINT *old)
{
	if (old) {
		old->x = org_x;
		old->y = org_y;
	}
	org_x = x;
	org_y = y;
	return 1;
}

int PatBlt(void *hdc, int x, int y, int width, int height, int rop)
{
	unsigned char bits[8];
	int i, j;
	if (hdc != SCREEN_DC || rop != PATINVERT || !brush || width <= 0 || height <= 0 || !X("XCreateGC"))
		return 0;
	/* X bitmaps put the leftmost pixel in bit 0. */
	for (i = 0; i < 8; i++)
		for (bits[i] = 0, j = 0; j < 8; j++)
			if (brush->rows[i] & (0x80 >> j))
				bits[i] |= 1 << j;
	unsigned long root = (unsigned long)((ptr_fn)X("XDefaultRootWindow"))(display);
	void *gc = ((ptr_fn)X("XCreateGC"))(display, root, 0UL, NULL);
	unsigned long stipple = (unsigned long)((ptr_fn)X("XCreateBitmapFromData"))(display, root, (char *)bits, 8, 8);
	((ptr_fn)X("XSetFunction"))(display, gc, 10 /* GXinvert */);
	((ptr_fn)X("XSetSubwindowMode"))(display, gc, 1 /* IncludeInferiors */);
	((ptr_fn)X("XSetStipple"))(display, gc, stipple);
	((ptr_fn)X("XSetFillStyle"))(display, gc, 2 /* FillStippled */);
	((ptr_fn)X("XSetTSOrigin"))(display, gc, org_x, org_y);
	((ptr_fn)X("XFillRectangle"))(display, root, gc, x, y, (unsigned)width, (unsigned)height);
	((ptr_fn)X("XFreePixmap"))(display, stipple);
	((ptr_fn)X("XFreeGC"))(display, gc);
	((ptr_fn)X("XFlush"))(display);
	return 1;
}
