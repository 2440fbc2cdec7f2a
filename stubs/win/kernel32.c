/*
 * Stand-in for the Windows kernel32.dll entry points that the Setup program reaches, built as
 * libkernel32.so. Mono's own config maps every kernel32.dll import to itself, so the program's
 * config (src/App.config) maps kernel32.dll to this library. Strings are UTF-8, as Mono passes
 * them for CharSet.Auto and Ansi declarations.
 */
#include <errno.h>
#include <stdlib.h>
#include <string.h>

#define ERROR_MR_MID_NOT_FOUND 317

/*
 * Copies lpSrc, replacing each %NAME% whose NAME is set in the environment by its value; other
 * text, and a %NAME% that is not set, stay as they are. Returns the size of the result in chars,
 * its terminating NUL included. The result is written only when it fits in nSize chars.
 */
unsigned int ExpandEnvironmentStrings(const char *lpSrc, char *lpDst, unsigned int nSize)
{
    size_t len = 0, cap = 64;
    char *out;
    const char *p = lpSrc;

    if (lpSrc == NULL)
        return 0;
    out = malloc(cap);
    while (*p)
    {
        const char *piece = p, *end = NULL, *value = NULL;
        size_t n = 1;

        if (*p == '%' && (end = strchr(p + 1, '%')) != NULL && end > p + 1)
        {
            char *name = strndup(p + 1, (size_t)(end - p - 1));
            value = getenv(name);
            free(name);
        }
        if (value != NULL)
        {
            piece = value;
            n = strlen(value);
            p = end + 1;
        }
        else if (end != NULL)
        {
            n = (size_t)(end - p) + 1;
            p = end + 1;
        }
        else
            p++;
        if (len + n + 1 > cap)
        {
            while (len + n + 1 > cap)
                cap *= 2;
            out = realloc(out, cap);
        }
        memcpy(out + len, piece, n);
        len += n;
    }
    out[len] = '\0';
    if (lpDst != NULL && len + 1 <= nSize)
        memcpy(lpDst, out, len + 1);
    else if (lpDst != NULL && nSize > 0)
        lpDst[0] = '\0';
    free(out);
    return (unsigned int)(len + 1);
}

unsigned int ExpandEnvironmentStringsA(const char *lpSrc, char *lpDst, unsigned int nSize)
{
    return ExpandEnvironmentStrings(lpSrc, lpDst, nSize);
}

/* The process has no console window here. */
void *GetConsoleWindow(void)
{
    return NULL;
}

/* There is no system message table here, so every lookup fails as it does on Windows for an id
   the table does not hold; callers then use their own texts. */
unsigned int FormatMessage(unsigned int dwFlags, const void *lpSource, unsigned int dwMessageId,
                           unsigned int dwLanguageId, char **lpBuffer, unsigned int nSize, void *Arguments)
{
    (void)dwFlags; (void)lpSource; (void)dwMessageId; (void)dwLanguageId; (void)nSize; (void)Arguments;
    if (lpBuffer != NULL)
        *lpBuffer = NULL;
    errno = ERROR_MR_MID_NOT_FOUND;
    return 0;
}
