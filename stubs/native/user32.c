/* Stand-in for the Windows user32.dll, which Mono on Linux lacks: the functions the project calls.
 * There is no Win32 window manager here, so SendMessage and ShowWindow change nothing and answer 0;
 * IsWindow asks the callback that the WinSDKLib stand-in registers (0 before it does). Built as
 * libuser32.so and libUser32.so, the names Mono looks for beside the assemblies. */
#include <stdint.h>

typedef int (*is_window_fn)(intptr_t hwnd);
static is_window_fn is_window_callback;

void StandInRegisterIsWindow(is_window_fn callback) { is_window_callback = callback; }

intptr_t SendMessage(intptr_t hwnd, int msg, intptr_t wparam, intptr_t lparam) { return 0; }

int ShowWindow(intptr_t hwnd, unsigned int command) { return 0; }

int IsWindow(intptr_t hwnd) { return hwnd != 0 && is_window_callback != 0 && is_window_callback(hwnd); }
