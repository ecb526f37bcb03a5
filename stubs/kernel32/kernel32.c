/*
 * A stand-in for kernel32's GetLongPathName for running IxleVik under Mono on Linux.
 *
 * IxleVik declares it as [DllImport("kernel32.dll", CharSet = CharSet.Auto)] with LPTStr
 * strings; Mono on Linux finds the plain name "GetLongPathName" and marshals LPTStr as
 * UTF-8, so the strings here are char*. IxleVik.exe.config maps kernel32.dll to this library.
 *
 * Linux has no short 8.3 names, so the long form of an existing path is the path itself.
 * As on Windows: the length copied (without the terminating 0) on success, the size needed
 * (with the terminating 0) when the buffer is too small, and 0 when the path does not exist.
 * A path with backslashes is also looked up with slashes, as MONO_IOMAP=all does for
 * IxleVik's own file calls; the path is returned as it was given.
 */
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

static int path_exists(const char *path)
{
    struct stat st;
    char *mapped;
    char *p;
    int found;

    if (stat(path, &st) == 0)
        return 1;
    if (strchr(path, '\\') == NULL)
        return 0;

    mapped = strdup(path);
    if (mapped == NULL)
        return 0;
    for (p = mapped; *p; p++)
        if (*p == '\\')
            *p = '/';
    found = stat(mapped, &st) == 0;
    free(mapped);
    return found;
}

int GetLongPathName(const char *shortPath, char *longPath, int longPathLength)
{
    size_t len;

    if (shortPath == NULL || *shortPath == '\0' || !path_exists(shortPath))
        return 0;

    len = strlen(shortPath);
    if (longPath == NULL || longPathLength <= 0 || len + 1 > (size_t)longPathLength)
        return (int)(len + 1);

    memcpy(longPath, shortPath, len + 1);
    return (int)len;
}
