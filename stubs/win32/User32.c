/*
 * Stand-in for User32.dll on Linux (bin/libUser32.so). ExitWindowsEx never logs off, restarts or
 * shuts down this machine: it reports that it was asked, with its flags, as a line
 * "ExitWindowsEx <flags>" appended to the file named by SWK_POWER_LOG (stderr when that is unset),
 * and succeeds. CallWindowProc has no window procedure to call here and returns 0.
 *
 * ShowWindow and SetWindowPos, with which the protection popup shows itself in front without taking
 * the focus, work under Mono's X11 driver: a Control's Handle under Mono is its X11 client window, and
 * the top-level window that holds it (Mono's "whole window") is found through XQueryTree. Each call
 * maps, raises, moves or sizes that window through Xlib on a display connection of its own and never
 * sets the input focus; X errors during a call are ignored. Mono keeps its own record of what shows
 * and paints only that, so its form must still be made visible by the caller.
 *
 * FindWindow, GetDesktopWindow, GetWindow, GetWindowTextLength, GetWindowText, GetClassName and
 * PostMessage, with which the uninstall looks for the product's windows by their Windows Forms class
 * to close them, find no window: Mono's windows carry no Windows window class, so no window is found
 * and no message is posted.
 */
#include <stdio.h>
#include <stdlib.h>
#include <X11/Xlib.h>

int ExitWindowsEx(int flags, int reserved)
{
	(void)reserved;
	const char *name = getenv("SWK_POWER_LOG");
	FILE *f = name != NULL ? fopen(name, "a") : NULL;
	fprintf(f != NULL ? f : stderr, "ExitWindowsEx %d\n", flags);
	if (f != NULL)
		fclose(f);
	return 1;
}

int CallWindowProc(int proc, int hwnd, int msg, int wParam, int lParam)
{
	(void)proc; (void)hwnd; (void)msg; (void)wParam; (void)lParam;
	return 0;
}

#define SW_HIDE 0
#define HWND_TOPMOST (-1)
#define SWP_NOSIZE 0x0001
#define SWP_NOMOVE 0x0002
#define SWP_NOZORDER 0x0004

static Display *display;
static int (*previous_handler)(Display *, XErrorEvent *);

static int ignore_error(Display *d, XErrorEvent *e)
{
	(void)d; (void)e;
	return 0;
}

/* Opens the connection once and sets the error handler for one call; end_call puts Mono's back. */
static Display *begin_call(void)
{
	if (display == NULL)
		display = XOpenDisplay(NULL);
	if (display != NULL)
		previous_handler = XSetErrorHandler(ignore_error);
	return display;
}

static void end_call(void)
{
	XSync(display, False);
	XSetErrorHandler(previous_handler);
}

/* The window right under the root that holds the given one. */
static Window top_level(Window window)
{
	Window root, parent, *children;
	unsigned int count;
	while (XQueryTree(display, window, &root, &parent, &children, &count)) {
		if (children != NULL)
			XFree(children);
		if (parent == root || parent == None)
			break;
		window = parent;
	}
	return window;
}

/* Returns whether the window was visible before, as ShowWindow does. */
int ShowWindow(void *hwnd, int command)
{
	if (hwnd == NULL || begin_call() == NULL)
		return 0;
	Window client = (Window)hwnd, top = top_level(client);
	XWindowAttributes attributes;
	int was_visible = XGetWindowAttributes(display, top, &attributes) && attributes.map_state != IsUnmapped;
	if (command == SW_HIDE) {
		XUnmapWindow(display, top);
	} else {
		XMapRaised(display, top);
	}
	end_call();
	return was_visible;
}

/* X has no windows of zero width or height: such a size is left as it is. */
int SetWindowPos(void *hwnd, int insert_after, int x, int y, int cx, int cy, unsigned int flags)
{
	if (hwnd == NULL || begin_call() == NULL)
		return 0;
	Window top = top_level((Window)hwnd);
	if (!(flags & SWP_NOMOVE))
		XMoveWindow(display, top, x, y);
	if (!(flags & SWP_NOSIZE) && cx > 0 && cy > 0)
		XResizeWindow(display, top, (unsigned int)cx, (unsigned int)cy);
	if (!(flags & SWP_NOZORDER) && insert_after == HWND_TOPMOST)
		XRaiseWindow(display, top);
	end_call();
	return 1;
}

void *FindWindow(const char *class_name, const char *window_text)
{
	(void)class_name; (void)window_text;
	return NULL;
}

void *GetDesktopWindow(void)
{
	return NULL;
}

void *GetWindow(void *hwnd, int command)
{
	(void)hwnd; (void)command;
	return NULL;
}

int GetWindowTextLength(void *hwnd)
{
	(void)hwnd;
	return 0;
}

void GetWindowText(int hwnd, char *buffer, int size)
{
	(void)hwnd;
	if (buffer != NULL && size > 0)
		buffer[0] = '\0';
}

int GetClassName(void *hwnd, char *buffer, int size)
{
	(void)hwnd;
	if (buffer != NULL && size > 0)
		buffer[0] = '\0';
	return 0;
}

int PostMessage(void *hwnd, int message, int w_param, int l_param)
{
	(void)hwnd; (void)message; (void)w_param; (void)l_param;
	return 0;
}
