/*
 * Stand-in for the user32 and shell32 functions that the scheduled-scan reminder calls to find
 * the task bar and to show itself (FindWindow, SHAppBarMessage, AnimateWindow). Linux has no
 * Windows task bar; these answer as a task bar along the bottom of the screen would, the screen's
 * size read from the X display (DISPLAY), else 1024x768.
 */
#include <dlfcn.h>
#include <stdint.h>
#include <stdlib.h>

#define ABM_GETSTATE 4
#define ABM_GETTASKBARPOS 5
#define ABE_BOTTOM 3
#define TASKBAR_HEIGHT 40
#define TASKBAR_HANDLE ((intptr_t)0x10010)

typedef struct { int32_t left, top, right, bottom; } rect_t;

/* APPBARDATA as the C# side declares it (its lParam is an int). */
typedef struct {
    uint32_t cbSize;
    intptr_t hWnd;
    uint32_t uCallbackMessage;
    uint32_t uEdge;
    rect_t rc;
    int32_t lParam;
} appbardata_t;

/* The class name asked for is a hidden string in the caller, so it cannot be matched: every
   query finds the one task bar. */
intptr_t FindWindow(const uint16_t *class_name, const uint16_t *window_name)
{
    return TASKBAR_HANDLE;
}

/* Width and height of the default screen of $DISPLAY, through libX11 loaded at run time. */
static void screen_size(int *width, int *height)
{
    *width = 1024;
    *height = 768;
    void *x11 = dlopen("libX11.so.6", RTLD_LAZY);
    if (!x11)
        return;
    void *(*open_display)(const char *) = (void *(*)(const char *))dlsym(x11, "XOpenDisplay");
    int (*default_screen)(void *) = (int (*)(void *))dlsym(x11, "XDefaultScreen");
    int (*display_width)(void *, int) = (int (*)(void *, int))dlsym(x11, "XDisplayWidth");
    int (*display_height)(void *, int) = (int (*)(void *, int))dlsym(x11, "XDisplayHeight");
    int (*close_display)(void *) = (int (*)(void *))dlsym(x11, "XCloseDisplay");
    void *display = open_display && default_screen && display_width && display_height && close_display
                        ? open_display(NULL) : NULL;
    if (display) {
        int screen = default_screen(display);
        *width = display_width(display, screen);
        *height = display_height(display, screen);
        close_display(display);
    }
    dlclose(x11);
}

/* ABM_GETTASKBARPOS: the bottom 40 pixels of the screen; ABM_GETSTATE: neither auto-hide nor
   always-on-top. Other messages are not answered. */
intptr_t SHAppBarMessage(uint32_t message, appbardata_t *data)
{
    if (message == ABM_GETTASKBARPOS && data) {
        int width, height;
        screen_size(&width, &height);
        data->hWnd = TASKBAR_HANDLE;
        data->uEdge = ABE_BOTTOM;
        data->rc.left = 0;
        data->rc.top = height - TASKBAR_HEIGHT;
        data->rc.right = width;
        data->rc.bottom = height;
        return 1;
    }
    return 0;
}

/* The window is shown by Windows Forms itself; no animation is played. */
int32_t AnimateWindow(intptr_t window, int32_t time, uint32_t flags)
{
    return 1;
}
