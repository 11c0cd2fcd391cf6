/* Stands in for gdi32.dll under Mono: the pattern-brush XOR drawing (PatBlt with PATINVERT) that
   CustomDrawing's outlines do on the screen DC of user32's stand-in. It draws on the X root window
   through libX11 (over the children, like the desktop DC), where a 1 bit of the 8x8 brush inverts. */
#include <dlfcn.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define SCREEN_DC ((void *)0x5C4EE7)
#define PATINVERT 0x005A0049
typedef void *(*ptr_fn)();
typedef struct { int x, y; } POINT;

/* A bitmap or brush: 8 rows of 8 pixels, bit 7 leftmost as in a Windows 1-bit bitmap. */
struct object { unsigned char rows[8]; };
static struct object *brush;
static int org_x, org_y;
static void *x11, *display;

static void *X(const char *name)
{
	if (!x11)
		x11 = dlopen("libX11.so.6", RTLD_LAZY);
	return x11 ? dlsym(x11, name) : NULL;
}

void *CreateBitmap(int width, int height, int planes, int bits, const unsigned char *data)
{
	struct object *o = calloc(1, sizeof *o);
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
	free(object);
	return 1;
}

void *SelectObject(void *hdc, struct object *object)
{
	struct object *old = brush;
	brush = object;
	return old;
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
	if (hdc != SCREEN_DC || rop != PATINVERT || !brush || width <= 0 || height <= 0 || !X("XOpenDisplay"))
		return 0;
	if (!display)
		display = ((ptr_fn)X("XOpenDisplay"))(NULL);
	if (!display)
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
