/*
 * Stand-in for the Windows user32.dll entry points that the Setup program reaches, built as
 * libuser32.so for Mono's DllImport("user32.dll") (and "User32.dll": see build.sh). There are no
 * Win32 windows here: the WinForms windows belong to Mono, so these calls answer as Windows does
 * for windows that take no part in the call.
 */
#include <errno.h>
#include <stddef.h>
#include <stdint.h>

#define ERROR_INVALID_WINDOW_HANDLE 1400

/* The desktop window always exists: one fixed, non-null handle stands for it. */
void *GetDesktopWindow(void)
{
    return (void *)(uintptr_t)0x10010;
}

int IsWindow(void *hWnd)
{
    return hWnd != NULL;
}

int SetForegroundWindow(void *hWnd)
{
    return hWnd != NULL;
}

/* No window is minimised as far as this stand-in knows. */
int IsIconic(void *hWnd)
{
    (void)hWnd;
    return 0;
}

/* Returns whether the window was visible before the call. */
int ShowWindowAsync(void *hWnd, int nCmdShow)
{
    (void)nCmdShow;
    return hWnd != NULL;
}

/* No window of any class (e.g. the shell's "Progman") is found here. */
void *FindWindow(const char *lpClassName, const char *lpWindowName)
{
    (void)lpClassName;
    (void)lpWindowName;
    errno = 0;
    return NULL;
}

/* The window's own procedure handles no private message, so the default answer 0 comes back at
   once; a null handle is refused as on Windows. */
intptr_t SendMessageTimeout(void *hWnd, unsigned int Msg, uintptr_t wParam, intptr_t lParam,
                            unsigned int fuFlags, unsigned int uTimeout, uintptr_t *lpdwResult)
{
    (void)Msg; (void)wParam; (void)lParam; (void)fuFlags; (void)uTimeout;
    if (hWnd == NULL)
    {
        errno = ERROR_INVALID_WINDOW_HANDLE;
        return 0;
    }
    if (lpdwResult != NULL)
        *lpdwResult = 0;
    return 1;
}
