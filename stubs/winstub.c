/*
 * Stand-in for the parts of Windows' user32.dll and kernel32.dll that Switch Window calls.
 * Windows is the host these machines lack: Mono loads this library for those names through
 * the dllmap entries in SwitchWindow.exe.config and CommandPlugin.dll.config.
 *
 * kernel32: the private profile (ini file) functions, read and written for real, and
 * GetSystemInfo. user32: a window handle is an X window id; top-level windows are the
 * clients of the running EWMH window manager, and showing, moving, closing and activating
 * them are requests to it. Keys go through the X keyboard (XTest). Redrawing does nothing.
 */
#include <ctype.h>
#include <poll.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <X11/Xatom.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <X11/keysym.h>
#include <X11/extensions/XTest.h>

typedef unsigned long HWND;

/* ---------------------------------------------------------------- kernel32: ini files */

typedef struct { char **lines; int count; } IniText;

static void ini_read(const char *path, IniText *ini)
{
	ini->lines = NULL;
	ini->count = 0;
	FILE *f = fopen(path, "r");
	if (!f) return;
	char buf[4096];
	while (fgets(buf, sizeof buf, f)) {
		buf[strcspn(buf, "\r\n")] = 0;
		ini->lines = realloc(ini->lines, sizeof(char *) * (ini->count + 1));
		ini->lines[ini->count++] = strdup(buf);
	}
	fclose(f);
}

static void ini_free(IniText *ini)
{
	for (int i = 0; i < ini->count; i++) free(ini->lines[i]);
	free(ini->lines);
}

/* Copies s without surrounding blanks into out (of size n). */
static void trim_copy(const char *s, size_t len, char *out, size_t n)
{
	while (len > 0 && isspace((unsigned char)*s)) { s++; len--; }
	while (len > 0 && isspace((unsigned char)s[len - 1])) len--;
	if (len >= n) len = n - 1;
	memcpy(out, s, len);
	out[len] = 0;
}

/* The section name of a "[name]" line in out, or 0 when the line is not a section header. */
static int section_of(const char *line, char *out, size_t n)
{
	const char *s = line;
	while (isspace((unsigned char)*s)) s++;
	if (*s != '[') return 0;
	const char *e = strchr(s, ']');
	if (!e) return 0;
	trim_copy(s + 1, e - s - 1, out, n);
	return 1;
}

/* The key and value of a "key = value" line, or 0 when the line has none. */
static int entry_of(const char *line, char *key, char *value, size_t n)
{
	const char *eq = strchr(line, '=');
	const char *s = line;
	while (isspace((unsigned char)*s)) s++;
	if (!eq || *s == ';' || *s == '[') return 0;
	trim_copy(line, eq - line, key, n);
	trim_copy(eq + 1, strlen(eq + 1), value, n);
	size_t len = strlen(value);
	if (len >= 2 && (value[0] == '"' || value[0] == '\'') && value[len - 1] == value[0]) {
		memmove(value, value + 1, len - 2);
		value[len - 2] = 0;
	}
	return 1;
}

/* Appends name and its '\0' to a list buffer; returns 0 once the buffer is full. */
static int list_add(char *buf, unsigned size, unsigned *used, const char *name)
{
	size_t len = strlen(name);
	if (*used + len + 2 > size) {
		/* Windows fills what fits and ends the list there. */
		size_t room = size - *used >= 2 ? size - *used - 2 : 0;
		memcpy(buf + *used, name, room);
		*used += room;
		buf[(*used)++] = 0;
		return 0;
	}
	memcpy(buf + *used, name, len + 1);
	*used += len + 1;
	return 1;
}

unsigned GetPrivateProfileString(const char *app, const char *key, const char *def,
                                 char *ret, unsigned size, const char *path)
{
	if (size == 0) return 0;
	IniText ini;
	ini_read(path, &ini);
	char sect[1024], k[1024], v[1024];
	unsigned used = 0;
	int in_section = 0, found = 0;

	if (app == NULL || key == NULL) {
		int full = 0;
		for (int i = 0; i < ini.count && !full; i++) {
			if (section_of(ini.lines[i], sect, sizeof sect)) {
				in_section = app && strcasecmp(sect, app) == 0;
				if (app == NULL) full = !list_add(ret, size, &used, sect);
			}
			else if (app && in_section && entry_of(ini.lines[i], k, v, sizeof k)) {
				full = !list_add(ret, size, &used, k);
			}
		}
		ini_free(&ini);
		if (used == 0) { ret[0] = 0; if (size > 1) ret[1] = 0; return 0; }
		if (full) { ret[size - 1] = 0; return size - 2; }
		ret[used] = 0;
		return used;
	}

	for (int i = 0; i < ini.count && !found; i++) {
		if (section_of(ini.lines[i], sect, sizeof sect))
			in_section = strcasecmp(sect, app) == 0;
		else if (in_section && entry_of(ini.lines[i], k, v, sizeof k) && strcasecmp(k, key) == 0)
			found = 1;
	}
	ini_free(&ini);
	if (!found) trim_copy(def ? def : "", def ? strlen(def) : 0, v, sizeof v);
	strncpy(ret, v, size - 1);
	ret[size - 1] = 0;
	return strlen(ret);
}

unsigned GetPrivateProfileStringA(const char *app, const char *key, const char *def,
                                  char *ret, unsigned size, const char *path)
{
	return GetPrivateProfileString(app, key, def, ret, size, path);
}

unsigned GetPrivateProfileInt(const char *app, const char *key, int def, const char *path)
{
	char buf[64];
	if (GetPrivateProfileString(app, key, "", buf, sizeof buf, path) == 0
	    || !(isdigit((unsigned char)buf[0]) || (buf[0] == '-' && isdigit((unsigned char)buf[1]))))
		return (unsigned)def;
	return (unsigned)strtol(buf, NULL, 10);
}

/* A NULL key deletes the section, a NULL value deletes the key. */
int WritePrivateProfileString(const char *app, const char *key, const char *value, const char *path)
{
	IniText ini;
	ini_read(path, &ini);
	FILE *f = fopen(path, "w");
	if (!f) { ini_free(&ini); return 0; }
	char sect[1024], k[1024], v[1024];
	int in_section = 0, section_seen = 0, written = 0;

	for (int i = 0; i < ini.count; i++) {
		const char *line = ini.lines[i];
		if (section_of(line, sect, sizeof sect)) {
			if (in_section && !written && key && value) {
				fprintf(f, "%s=%s\n", key, value);
				written = 1;
			}
			in_section = strcasecmp(sect, app) == 0;
			section_seen |= in_section;
			if (in_section && key == NULL) continue;
		}
		else if (in_section) {
			if (key == NULL) continue;
			if (entry_of(line, k, v, sizeof k) && strcasecmp(k, key) == 0) {
				if (value && !written) fprintf(f, "%s=%s\n", key, value);
				written = 1;
				continue;
			}
		}
		fprintf(f, "%s\n", line);
	}
	if (key && value && !written) {
		if (!section_seen) fprintf(f, "[%s]\n", app);
		fprintf(f, "%s=%s\n", key, value);
	}
	fclose(f);
	ini_free(&ini);
	return 1;
}

/* ---------------------------------------------------------------- kernel32: system */

typedef struct {
	uint16_t wProcessorArchitecture;
	uint16_t wReserved;
	uint32_t dwPageSize;
	void *lpMinimumApplicationAddress;
	void *lpMaximumApplicationAddress;
	uintptr_t dwActiveProcessorMask;
	uint32_t dwNumberOfProcessors;
	uint32_t dwProcessorType;
	uint32_t dwAllocationGranularity;
	uint16_t wProcessorLevel;
	uint16_t wProcessorRevision;
} SYSTEM_INFO;

/* What a Windows x64 process sees: AMD64 in a 64-bit process, INTEL in a 32-bit one. */
void GetSystemInfo(SYSTEM_INFO *info)
{
	memset(info, 0, sizeof *info);
	info->wProcessorArchitecture = sizeof(void *) == 8 ? 9 : 0;
	info->dwPageSize = 4096;
	info->dwNumberOfProcessors = 1;
	info->dwAllocationGranularity = 65536;
}

/* ---------------------------------------------------------------- user32: windows */

static Display *dpy;

static Display *display(void)
{
	if (!dpy) dpy = XOpenDisplay(NULL);
	return dpy;
}

static Atom atom(const char *name)
{
	return XInternAtom(display(), name, False);
}

/* A window property of 32-bit items; the caller frees the result. */
static unsigned long *property(HWND w, const char *name, Atom type, unsigned long *count)
{
	Atom actual;
	int format;
	unsigned long after;
	unsigned char *data = NULL;
	*count = 0;
	if (XGetWindowProperty(display(), w, atom(name), 0, 1024, False, type, &actual, &format,
	                       count, &after, &data) != Success || data == NULL || format != 32) {
		if (data) XFree(data);
		*count = 0;
		return NULL;
	}
	return (unsigned long *)data;
}

static int has_state(HWND w, const char *state)
{
	unsigned long n;
	unsigned long *states = property(w, "_NET_WM_STATE", XA_ATOM, &n);
	Atom a = atom(state);
	int found = 0;
	for (unsigned long i = 0; i < n; i++) found |= states[i] == a;
	if (states) XFree(states);
	return found;
}

static int is_client(HWND w)
{
	unsigned long n;
	unsigned long *list = property(DefaultRootWindow(display()), "_NET_CLIENT_LIST", XA_WINDOW, &n);
	int found = 0;
	for (unsigned long i = 0; i < n; i++) found |= list[i] == w;
	if (list) XFree(list);
	return found;
}

/* The window manager's client that holds w (a Mono form's handle is a child of it). */
static HWND client_of(HWND w)
{
	HWND cur = w, root, parent, *children;
	unsigned int n;
	while (cur && !is_client(cur)) {
		if (!XQueryTree(display(), cur, &root, &parent, &children, &n)) return w;
		if (children) XFree(children);
		if (parent == root) return w;
		cur = parent;
	}
	return cur ? cur : w;
}

static void send_wm(HWND w, const char *type, long d0, long d1, long d2, long d3, long d4)
{
	XEvent ev;
	memset(&ev, 0, sizeof ev);
	ev.xclient.type = ClientMessage;
	ev.xclient.window = w;
	ev.xclient.message_type = atom(type);
	ev.xclient.format = 32;
	ev.xclient.data.l[0] = d0;
	ev.xclient.data.l[1] = d1;
	ev.xclient.data.l[2] = d2;
	ev.xclient.data.l[3] = d3;
	ev.xclient.data.l[4] = d4;
	XSendEvent(display(), DefaultRootWindow(display()), False,
	           SubstructureRedirectMask | SubstructureNotifyMask, &ev);
	XFlush(display());
}

typedef int (*EnumWindowsProc)(HWND, int);

/* Top-level windows from the top of the stacking order down. */
int EnumWindows(EnumWindowsProc proc, int lparam)
{
	unsigned long n;
	unsigned long *list = property(DefaultRootWindow(display()), "_NET_CLIENT_LIST_STACKING", XA_WINDOW, &n);
	for (long i = (long)n - 1; i >= 0; i--)
		if (!proc(list[i], lparam)) break;
	if (list) XFree(list);
	return 1;
}

unsigned GetWindowThreadProcessId(HWND w, unsigned *pid)
{
	unsigned long n;
	unsigned long *p = property(client_of(w), "_NET_WM_PID", XA_CARDINAL, &n);
	unsigned id = n ? (unsigned)p[0] : 0;
	if (p) XFree(p);
	if (pid) *pid = id;
	return id;
}

int GetWindowText(HWND w, char *buf, int size)
{
	Atom actual;
	int format;
	unsigned long count, after;
	unsigned char *data = NULL;
	if (size <= 0) return 0;
	buf[0] = 0;
	if (XGetWindowProperty(display(), w, atom("_NET_WM_NAME"), 0, 1024, False, atom("UTF8_STRING"),
	                       &actual, &format, &count, &after, &data) == Success && data && count) {
		snprintf(buf, size, "%s", (char *)data);
	}
	else {
		char *name = NULL;
		if (XFetchName(display(), w, &name) && name) snprintf(buf, size, "%s", name);
		if (name) XFree(name);
	}
	if (data) XFree(data);
	return strlen(buf);
}

HWND GetParent(HWND w)
{
	Window owner = 0;
	if (!XGetTransientForHint(display(), w, &owner)) return 0;
	return owner == DefaultRootWindow(display()) ? 0 : owner;
}

/* GWL_STYLE: WS_CAPTION unless the window asks for no decorations; GWL_EXSTYLE:
 * WS_EX_TOOLWINDOW for a window that keeps off the taskbar. */
unsigned GetWindowLong(HWND w, int index)
{
	if (index == -16) {
		unsigned long n;
		unsigned long *hints = property(w, "_MOTIF_WM_HINTS", AnyPropertyType, &n);
		int bare = n >= 3 && (hints[0] & 2) && hints[2] == 0;
		if (hints) XFree(hints);
		return bare ? 0 : 0x00C00000;
	}
	if (index == -20) return has_state(w, "_NET_WM_STATE_SKIP_TASKBAR") ? 0x80 : 0;
	return 0;
}

HWND GetForegroundWindow(void)
{
	unsigned long n;
	unsigned long *active = property(DefaultRootWindow(display()), "_NET_ACTIVE_WINDOW", XA_WINDOW, &n);
	HWND w = n ? active[0] : 0;
	if (active) XFree(active);
	return w;
}

int SetForegroundWindow(HWND w)
{
	w = client_of(w);
	send_wm(w, "_NET_ACTIVE_WINDOW", 2, CurrentTime, 0, 0, 0);
	XRaiseWindow(display(), w);
	XFlush(display());
	return 1;
}

int IsIconic(HWND w)
{
	unsigned long n;
	unsigned long *state = property(client_of(w), "WM_STATE", atom("WM_STATE"), &n);
	int iconic = n && state[0] == IconicState;
	if (state) XFree(state);
	return iconic || has_state(client_of(w), "_NET_WM_STATE_HIDDEN");
}

int IsZoomed(HWND w)
{
	w = client_of(w);
	return has_state(w, "_NET_WM_STATE_MAXIMIZED_VERT") && has_state(w, "_NET_WM_STATE_MAXIMIZED_HORZ");
}

/* Mapped or minimised, as on Windows. */
int IsWindowVisible(HWND w)
{
	XWindowAttributes attr;
	if (!XGetWindowAttributes(display(), w, &attr)) return 0;
	return attr.map_state != IsUnmapped || IsIconic(w);
}

static void set_maximized(HWND w, int on)
{
	send_wm(w, "_NET_WM_STATE", on ? 1 : 0, atom("_NET_WM_STATE_MAXIMIZED_VERT"),
	        atom("_NET_WM_STATE_MAXIMIZED_HORZ"), 2, 0);
}

int ShowWindowAsync(HWND w, int cmd)
{
	w = client_of(w);
	switch (cmd) {
	case 0:  /* SW_HIDE */
		XUnmapWindow(display(), w);
		break;
	case 2: case 6: case 7: case 11:  /* minimise */
		XIconifyWindow(display(), w, DefaultScreen(display()));
		break;
	case 3:  /* SW_MAXIMIZE */
		set_maximized(w, 1);
		break;
	case 1: case 9:  /* SW_SHOWNORMAL, SW_RESTORE */
		if (IsIconic(w)) send_wm(w, "_NET_ACTIVE_WINDOW", 2, CurrentTime, 0, 0, 0);
		else set_maximized(w, 0);
		break;
	default:
		XMapWindow(display(), w);
		break;
	}
	XFlush(display());
	return 1;
}

/* The widths of the window manager's frame around w, or 0 without one. */
static void frame_extents(HWND w, long *l, long *r, long *t, long *b)
{
	unsigned long n;
	unsigned long *ext = property(w, "_NET_FRAME_EXTENTS", XA_CARDINAL, &n);
	*l = *r = *t = *b = 0;
	if (n == 4) { *l = ext[0]; *r = ext[1]; *t = ext[2]; *b = ext[3]; }
	if (ext) XFree(ext);
}

/* The outer edges, frame included, in screen coordinates. */
int GetWindowRect(HWND w, int rect[4])
{
	Window root, child;
	int x, y;
	unsigned int width, height, border, depth;
	memset(rect, 0, sizeof(int) * 4);
	if (!XGetGeometry(display(), w, &root, &x, &y, &width, &height, &border, &depth)) return 0;
	XTranslateCoordinates(display(), w, root, 0, 0, &x, &y, &child);
	long l, r, t, b;
	frame_extents(w, &l, &r, &t, &b);
	rect[0] = x - l;
	rect[1] = y - t;
	rect[2] = x + width + r;
	rect[3] = y + height + b;
	return 1;
}

/* Moves the frame to x, y and sizes it to width by height, frame included. */
int MoveWindow(HWND w, int x, int y, int width, int height, int repaint)
{
	w = client_of(w);
	long l, r, t, b;
	frame_extents(w, &l, &r, &t, &b);
	/* NorthWest gravity, x, y, width and height given, from a pager. */
	send_wm(w, "_NET_MOVERESIZE_WINDOW", 1 | (0xF << 8) | (2 << 12), x, y,
	        width - l - r > 1 ? width - l - r : 1, height - t - b > 1 ? height - t - b : 1);
	(void)repaint;
	return 1;
}

/* WM_CLOSE asks the window manager to close the window. */
int PostMessage(HWND w, int msg, void *wparam, void *lparam)
{
	(void)wparam; (void)lparam;
	if (msg == 0x0010) send_wm(client_of(w), "_NET_CLOSE_WINDOW", CurrentTime, 2, 0, 0, 0);
	return 1;
}

/* Painting is the X server's and Mono's own business here. */
int InvalidateRect(HWND w, void *rect, int erase) { (void)w; (void)rect; (void)erase; return 1; }
int UpdateWindow(HWND w) { (void)w; return 1; }
int RedrawWindow(HWND w, void *rect, void *rgn, int flags) { (void)w; (void)rect; (void)rgn; (void)flags; return 1; }
int LockWindowUpdate(HWND w) { (void)w; return 1; }

/* ---------------------------------------------------------------- user32: keys */

static KeySym keysym_of(int vk)
{
	if (vk >= 'A' && vk <= 'Z') return XK_a + (vk - 'A');
	if (vk >= '0' && vk <= '9') return XK_0 + (vk - '0');
	if (vk >= 0x60 && vk <= 0x69) return XK_KP_0 + (vk - 0x60);
	if (vk >= 0x70 && vk <= 0x7B) return XK_F1 + (vk - 0x70);
	switch (vk) {
	case 0x08: return XK_BackSpace;
	case 0x09: return XK_Tab;
	case 0x0D: return XK_Return;
	case 0x10: case 0xA0: return XK_Shift_L;
	case 0x11: case 0xA2: return XK_Control_L;
	case 0x12: case 0xA4: return XK_Alt_L;
	case 0xA1: return XK_Shift_R;
	case 0xA3: return XK_Control_R;
	case 0xA5: return XK_Alt_R;
	case 0x1B: return XK_Escape;
	case 0x20: return XK_space;
	case 0x25: return XK_Left;
	case 0x26: return XK_Up;
	case 0x27: return XK_Right;
	case 0x28: return XK_Down;
	case 0x2E: return XK_Delete;
	case 0x5B: return XK_Super_L;
	case 0xBA: return XK_semicolon;
	}
	return NoSymbol;
}

static int key_down(char keys[32], KeySym sym)
{
	KeyCode code = sym == NoSymbol ? 0 : XKeysymToKeycode(display(), sym);
	return code && (keys[code / 8] & (1 << (code % 8)));
}

/* The high bit (a negative short) while the key is down; Shift, Control and Alt count either
 * side. */
short GetKeyState(int vk)
{
	char keys[32];
	XQueryKeymap(display(), keys);
	int down = key_down(keys, keysym_of(vk));
	if (vk == 0x10) down |= key_down(keys, XK_Shift_R);
	if (vk == 0x11) down |= key_down(keys, XK_Control_R);
	if (vk == 0x12) down |= key_down(keys, XK_Alt_R) || key_down(keys, XK_Meta_L);
	return down ? (short)0x8000 : 0;
}

unsigned keybd_event(unsigned char vk, unsigned char scan, unsigned flags, uintptr_t extra)
{
	(void)scan; (void)extra;
	KeyCode code = XKeysymToKeycode(display(), keysym_of(vk));
	if (code) XTestFakeKeyEvent(display(), code, (flags & 2) ? False : True, CurrentTime);
	XFlush(display());
	return 0;
}

/* ---------------------------------------------------------------- user32: hotkeys */

/* The hotkeys are grabbed on the root window through a connection of their own, which a
 * thread of this library watches; a press is posted as WM_HOTKEY into Mono's queue, the way
 * Mono's own PostMessage does it. */
typedef struct { HWND hwnd; int id; unsigned mods; KeyCode code; } HotKey;
static HotKey hotkeys[32];
static int hotkey_count;
static Display *hk_dpy;
static pthread_mutex_t hk_lock = PTHREAD_MUTEX_INITIALIZER;

static void *hotkey_thread(void *arg)
{
	(void)arg;
	struct pollfd pfd = { ConnectionNumber(hk_dpy), POLLIN, 0 };
	for (;;) {
		pthread_mutex_lock(&hk_lock);
		while (XPending(hk_dpy)) {
			XEvent ev;
			XNextEvent(hk_dpy, &ev);
			if (ev.type != KeyPress) continue;
			unsigned mods = ev.xkey.state & (ShiftMask | ControlMask | Mod1Mask | Mod4Mask);
			for (int i = 0; i < hotkey_count; i++) {
				if (hotkeys[i].code != ev.xkey.keycode || hotkeys[i].mods != mods) continue;
				XEvent msg;
				memset(&msg, 0, sizeof msg);
				msg.xclient.type = ClientMessage;
				msg.xclient.window = hotkeys[i].hwnd;
				msg.xclient.message_type = XInternAtom(hk_dpy, "_SWF_PostMessageAtom", False);
				msg.xclient.format = 32;
				msg.xclient.data.l[0] = hotkeys[i].hwnd;
				msg.xclient.data.l[1] = 0x0312;
				msg.xclient.data.l[2] = hotkeys[i].id;
				XSendEvent(hk_dpy, hotkeys[i].hwnd, False, 0, &msg);
				XFlush(hk_dpy);
			}
		}
		pthread_mutex_unlock(&hk_lock);
		poll(&pfd, 1, 100);
	}
	return NULL;
}

static void grab(HotKey *k, int on)
{
	static const unsigned extra[] = { 0, LockMask, Mod2Mask, LockMask | Mod2Mask };
	for (int i = 0; i < 4; i++) {
		if (on) XGrabKey(hk_dpy, k->code, k->mods | extra[i], DefaultRootWindow(hk_dpy), False,
		                 GrabModeAsync, GrabModeAsync);
		else XUngrabKey(hk_dpy, k->code, k->mods | extra[i], DefaultRootWindow(hk_dpy));
	}
	XSync(hk_dpy, False);
}

/* MOD_ALT 1, MOD_CONTROL 2, MOD_SHIFT 4, MOD_WIN 8. */
int RegisterHotKey(HWND hwnd, int id, unsigned modifiers, unsigned vk)
{
	if (!hk_dpy) {
		hk_dpy = XOpenDisplay(NULL);
		if (!hk_dpy) return 0;
		pthread_t thread;
		pthread_create(&thread, NULL, hotkey_thread, NULL);
		pthread_detach(thread);
	}
	KeySym sym = keysym_of(vk);
	if (sym == NoSymbol || hotkey_count == 32) return 0;
	pthread_mutex_lock(&hk_lock);
	HotKey *k = &hotkeys[hotkey_count++];
	k->hwnd = hwnd;
	k->id = id;
	k->code = XKeysymToKeycode(hk_dpy, sym);
	k->mods = ((modifiers & 1) ? Mod1Mask : 0) | ((modifiers & 2) ? ControlMask : 0)
	        | ((modifiers & 4) ? ShiftMask : 0) | ((modifiers & 8) ? Mod4Mask : 0);
	grab(k, 1);
	pthread_mutex_unlock(&hk_lock);
	return 1;
}

int UnregisterHotKey(HWND hwnd, int id)
{
	int found = 0;
	if (!hk_dpy) return 0;
	pthread_mutex_lock(&hk_lock);
	for (int i = 0; i < hotkey_count; i++) {
		if (hotkeys[i].hwnd != hwnd || hotkeys[i].id != id) continue;
		grab(&hotkeys[i], 0);
		hotkeys[i--] = hotkeys[--hotkey_count];
		found = 1;
	}
	pthread_mutex_unlock(&hk_lock);
	return found;
}
