/* Stand-in for the Windows API functions (user32.dll, Kernel32.dll) that Exe_Awake declares: one game window, no real windowing. */
#define _GNU_SOURCE
#include <stdint.h>
#include <string.h>
#include <unistd.h>
#include <sys/syscall.h>

typedef int (*EnumThreadWndProc)(void *hWnd, void *lParam);

/* The game's only window, owned by the process's main thread. */
static void *const game_window = (void *)1;
static char window_text[256] = "Game";
static int window_rect[4];
static void *foreground_window;

int GetCurrentThreadId(void)
{
    return (int)syscall(SYS_gettid);
}

int EnumThreadWindows(int dwThreadId, EnumThreadWndProc lpfn, void *lParam)
{
    if (dwThreadId != (int)getpid())
        return 0;
    lpfn(game_window, lParam);
    return 1;
}

int SetForegroundWindow(void *hWnd)
{
    if (hWnd != game_window)
        return 0;
    foreground_window = hWnd;
    return 1;
}

intptr_t SetWindowPos(void *hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, int wFlags)
{
    if (hWnd != game_window)
        return 0;
    if (!(wFlags & 0x2)) { window_rect[0] = x; window_rect[1] = y; }        /* SWP_NOMOVE */
    if (!(wFlags & 0x1)) { window_rect[2] = cx; window_rect[3] = cy; }      /* SWP_NOSIZE */
    return 1;
}

int SetWindowText(void *hwnd, const char *lpString)
{
    if (hwnd != game_window)
        return 0;
    strncpy(window_text, lpString ? lpString : "", sizeof window_text - 1);
    return 1;
}
