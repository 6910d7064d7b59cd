/*
 * Stand-in for the user32 functions that the main window calls on its own window and on the task
 * bar (ShowWindow, SetForegroundWindow, ReleaseCapture, SendMessage, FindWindowEx). Windows Forms
 * under Mono shows, hides and activates the window itself, and Linux has no Windows task bar or
 * window messages, so these give the plain answers Windows gives when there is nothing to do.
 */
#include <stdint.h>

/* The window is shown or hidden by Windows Forms (Form.Show, Form.Hide), which the callers do
   before they call this: nothing more is done, and the window counts as visible before. */
int32_t ShowWindow(intptr_t window, int32_t command)
{
    return 1;
}

/* Windows Forms brings the window it has just shown to the front: done. */
int32_t SetForegroundWindow(intptr_t window)
{
    return 1;
}

/* Windows Forms releases the mouse itself when the button goes up: done. */
int32_t ReleaseCapture(void)
{
    return 1;
}

/* No window here handles Windows messages (moving the borderless window by a caption press,
   a mouse move over the task bar's icons): the answer of a message nobody handles, 0. */
intptr_t SendMessage(intptr_t window, uint32_t message, intptr_t wparam, intptr_t lparam)
{
    return 0;
}

/* No window has the child windows of the Windows task bar (its notification area and icon
   bars): none is found. */
intptr_t FindWindowEx(intptr_t parent, intptr_t child_after, const uint16_t *class_name, const uint16_t *window_name)
{
    return 0;
}
