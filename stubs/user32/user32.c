/* Stands in for user32.dll under Mono (no user32 on Linux): the entry points VisualAnalog calls.
   Windows, focus and messages are Mono's own (System.Windows.Forms.XplatUI), reached through the
   Mono runtime that loaded this library; the screen DC is a token that gdi32's stand-in draws on, a
   window's DC names the window for gdi32's BitBlt (struct dc there). */
#include <dlfcn.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef void *(*ptr_fn)();
#define WM_TIMER 0x0113
#define SCREEN_DC ((void *)0x5C4EE7)
#define WINDOW_DC 0x57444344
struct dc { unsigned kind; void *window; };

static void *mono(const char *name) { return dlsym(RTLD_DEFAULT, name); }

/* Static method `name` (nargs parameters) of System.Windows.Forms.XplatUI; returns the boxed result. */
static void *xplatui(const char *name, int nargs, void **args)
{
	void *image = ((ptr_fn)mono("mono_image_loaded"))("System.Windows.Forms");
	void *klass = image ? ((ptr_fn)mono("mono_class_from_name"))(image, "System.Windows.Forms", "XplatUI") : NULL;
	void *method = klass ? ((ptr_fn)mono("mono_class_get_method_from_name"))(klass, name, nargs) : NULL;
	void *exc = NULL;
	return method ? ((ptr_fn)mono("mono_runtime_invoke"))(method, NULL, args, &exc) : NULL;
}

static intptr_t message(const char *name, void *hwnd, int msg, intptr_t wparam, intptr_t lparam)
{
	void *args[] = { &hwnd, &msg, &wparam, &lparam };
	void *res = xplatui(name, 4, args);
	return res ? *(intptr_t *)((ptr_fn)mono("mono_object_unbox"))(res) : 0;
}

void *GetDC(void *hwnd)
{
	struct dc *dc;
	if (!hwnd)
		return SCREEN_DC;
	dc = malloc(sizeof *dc);
	dc->kind = WINDOW_DC;
	dc->window = hwnd;
	return dc;
}

void *ReleaseDC(void *hwnd, void *hdc)
{
	if (hdc != SCREEN_DC)
		free(hdc);
	return (void *)1;
}

void *GetFocus(void)
{
	void *res = xplatui("GetFocus", 0, NULL);
	return res ? *(void **)((ptr_fn)mono("mono_object_unbox"))(res) : NULL;
}

int64_t SendMessageA(void *hwnd, int msg, intptr_t wparam, intptr_t lparam) { return message("SendMessage", hwnd, msg, wparam, lparam); }
int64_t SendMessage(void *hwnd, int msg, intptr_t wparam, intptr_t lparam) { return message("SendMessage", hwnd, msg, wparam, lparam); }

/* A timer posts WM_TIMER (wParam = id) to its window every `elapse` ms until KillTimer. */
struct timer { void *hwnd; int id; int elapse; volatile int alive; struct timer *next; };
static struct timer *timers;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static void *timer_thread(void *arg)
{
	struct timer *t = arg;
	void *thread = ((ptr_fn)mono("mono_thread_attach"))(((ptr_fn)mono("mono_get_root_domain"))());
	for (;;) {
		usleep(t->elapse * 1000);
		if (!t->alive)
			break;
		message("PostMessage", t->hwnd, WM_TIMER, t->id, 0);
	}
	((ptr_fn)mono("mono_thread_detach"))(thread);
	free(t);
	return NULL;
}

int KillTimer(void *hwnd, int id)
{
	struct timer **p, *t;
	pthread_mutex_lock(&lock);
	for (p = &timers; (t = *p) != NULL; p = &t->next)
		if (t->hwnd == hwnd && t->id == id) {
			*p = t->next;
			t->alive = 0;
			break;
		}
	pthread_mutex_unlock(&lock);
	return t != NULL;
}

int SetTimer(void *hwnd, int id, int elapse, void *func)
{
	pthread_t thread;
	struct timer *t = calloc(1, sizeof *t);
	KillTimer(hwnd, id);
	t->hwnd = hwnd;
	t->id = id;
	t->elapse = elapse > 0 ? elapse : 1;
	t->alive = 1;
	pthread_mutex_lock(&lock);
	t->next = timers;
	timers = t;
	pthread_mutex_unlock(&lock);
	pthread_create(&thread, NULL, timer_thread, t);
	pthread_detach(thread);
	return id;
}
