/* Stand-in for the Windows user32.dll, which Mono on Linux lacks: the functions the project calls.
 * It has no window manager of its own: SendMessage goes to the callback that the WinSDKLib
 * stand-in registers for its message windows (0 for any other window, and before it registers),
 * and IsWindow knows the broadcast server's window and, through the
 * callback, the message windows. Built together with the hpbsp_01 stand-in into one library, which
 * the build links as libuser32.so, libUser32.so and libhpbsp_01.so, the names Mono looks for. */
#include <stdint.h>

typedef intptr_t (*send_fn)(intptr_t hwnd, int msg, intptr_t wparam, intptr_t lparam);
typedef int (*is_window_fn)(intptr_t hwnd);
static send_fn send_callback;
static is_window_fn is_window_callback;
extern intptr_t BspStandInServerWindow(void);

void StandInRegisterWindowCallbacks(send_fn send, is_window_fn is_window)
{
    send_callback = send;
    is_window_callback = is_window;
}

send_fn StandInSendCallback(void) { return send_callback; }

intptr_t SendMessage(intptr_t hwnd, int msg, intptr_t wparam, intptr_t lparam)
{
    return send_callback ? send_callback(hwnd, msg, wparam, lparam) : 0;
}

int IsWindow(intptr_t hwnd)
{
    if (hwnd == 0) return 0;
    if (hwnd == BspStandInServerWindow()) return 1;
    return is_window_callback ? is_window_callback(hwnd) : 0;
}
