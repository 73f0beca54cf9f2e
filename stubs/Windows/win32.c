/* Stand-in for Windows' user32.dll and kernel32.dll, not the real ones: a desktop with no windows. */
#define _GNU_SOURCE
#include <unistd.h>

void *FindWindow(const void *className, const void *windowName) { return 0; }
void *GetForegroundWindow(void) { return 0; }
unsigned GetWindowThreadProcessId(void *hwnd, unsigned *processId) { return 0; }
int SetForegroundWindow(void *hwnd) { return 0; }
int BringWindowToTop(void *hwnd) { return 0; }
int ShowWindow(void *hwnd, int command) { return 0; }
int PostMessage(void *hwnd, unsigned message, void *wParam, void *lParam) { return 0; }
int AttachThreadInput(unsigned attach, unsigned attachTo, int doAttach) { return 0; }
unsigned GetCurrentThreadId(void) { return gettid(); }
