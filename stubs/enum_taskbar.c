/*
 * Stand-in for the taskbar helper (enum_taskbar64.exe / enum_taskbar32.exe) that TaskbarStatus
 * runs. X has no Windows taskbar: this names the root window as taskbar and tray and lays one
 * button per window that the window manager lists for a taskbar, in a row along the top edge
 * of the screen. It prints the lines that TaskbarStatus.EnumTaskbarWindows parses, with
 * inclusive right and bottom edges relative to the taskbar.
 */
#include <stdio.h>
#include <string.h>
#include <X11/Xatom.h>
#include <X11/Xlib.h>

#define BUTTON_WIDTH 160
#define BUTTON_HEIGHT 24

static unsigned long *property(Display *dpy, Window w, const char *name, Atom type, unsigned long *count)
{
	Atom actual;
	int format;
	unsigned long after;
	unsigned char *data = NULL;
	if (XGetWindowProperty(dpy, w, XInternAtom(dpy, name, False), 0, 1024, False, type, &actual,
	                       &format, count, &after, &data) != Success || !data || format != 32) {
		*count = 0;
		return NULL;
	}
	return (unsigned long *)data;
}

static int skips_taskbar(Display *dpy, Window w)
{
	unsigned long n;
	unsigned long *states = property(dpy, w, "_NET_WM_STATE", XA_ATOM, &n);
	Atom skip = XInternAtom(dpy, "_NET_WM_STATE_SKIP_TASKBAR", False);
	int found = 0;
	for (unsigned long i = 0; i < n; i++) found |= states[i] == skip;
	if (states) XFree(states);
	return found;
}

int main(void)
{
	Display *dpy = XOpenDisplay(NULL);
	if (!dpy) {
		printf("ERROR: cannot open display\n");
		return 1;
	}
	Window root = DefaultRootWindow(dpy);
	printf("TaskbarHWND = %lu\n", root);
	printf("ShellTrayHWND = %lu\n", root);

	unsigned long n;
	unsigned long *clients = property(dpy, root, "_NET_CLIENT_LIST", XA_WINDOW, &n);
	int button = 0;
	for (unsigned long i = 0; i < n; i++) {
		if (skips_taskbar(dpy, clients[i])) continue;
		char *name = NULL;
		XFetchName(dpy, clients[i], &name);
		int left = button++ * BUTTON_WIDTH;
		printf("AppTitle = %s\n", name ? name : "");
		printf("HWND = %lu\n", clients[i]);
		printf("RECT = %d,%d,%d,%d\n", left, 0, left + BUTTON_WIDTH - 1, BUTTON_HEIGHT - 1);
		if (name) XFree(name);
	}
	if (clients) XFree(clients);
	XCloseDisplay(dpy);
	return 0;
}
