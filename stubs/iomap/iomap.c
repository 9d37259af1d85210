/* Stands in for Mono's MONO_IOMAP (dropped from Mono 6): the program builds its paths with "\\", so this preloaded
 * library turns every '\' of a path into '/' before the C library sees it.
 * Build: gcc -shared -fPIC -O2 -o libiomap.so iomap.c -ldl ; use: LD_PRELOAD=/path/libiomap.so mono MailBackup.exe */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <fcntl.h>
#include <stdarg.h>
#include <stdlib.h>
#include <string.h>
#include <dirent.h>
#include <sys/stat.h>
#include <sys/types.h>
#include <utime.h>
#include <sys/time.h>

#define MAP(p, buf) const char *p##_m = map((p), buf)
static const char *map(const char *p, char *buf)
{
    if (p == NULL || strchr(p, '\\') == NULL || strlen(p) >= 4096) return p;
    char *o = buf;
    for (; *p; p++) *o++ = (*p == '\\') ? '/' : *p;
    *o = 0;
    return buf;
}
#define NEXT(ret, name, ...) static ret (*real)(__VA_ARGS__); if (!real) real = dlsym(RTLD_NEXT, #name)

int open(const char *p, int f, ...)
{
    NEXT(int, open, const char *, int, ...);
    mode_t m = 0;
    if (f & (O_CREAT | O_TMPFILE)) { va_list a; va_start(a, f); m = va_arg(a, int); va_end(a); }
    char b[4096]; MAP(p, b); return real(p_m, f, m);
}
int open64(const char *p, int f, ...)
{
    NEXT(int, open64, const char *, int, ...);
    mode_t m = 0;
    if (f & (O_CREAT | O_TMPFILE)) { va_list a; va_start(a, f); m = va_arg(a, int); va_end(a); }
    char b[4096]; MAP(p, b); return real(p_m, f, m);
}
#define ONE(ret, name, T2, a2) ret name(const char *p, T2 a2) { NEXT(ret, name, const char *, T2); char b[4096]; MAP(p, b); return real(p_m, a2); }
#define TWO(name) int name(const char *p, const char *q) { NEXT(int, name, const char *, const char *); char b[4096], c[4096]; MAP(p, b); MAP(q, c); return real(p_m, q_m); }
ONE(int, stat, struct stat *, s)
ONE(int, lstat, struct stat *, s)
ONE(int, stat64, struct stat64 *, s)
ONE(int, lstat64, struct stat64 *, s)
ONE(int, access, int, m)
ONE(int, chmod, mode_t, m)
ONE(char *, realpath, char *, r)
ONE(int, utime, const struct utimbuf *, t)
ONE(int, utimes, const struct timeval *, t)
TWO(rename)
TWO(link)
TWO(symlink)
/* Mono makes each level of a new directory apart, split on '/' only: make the levels a '\\' hid first. */
int mkdir(const char *p, mode_t m)
{
    NEXT(int, mkdir, const char *, mode_t);
    char b[4096]; MAP(p, b);
    if (p_m == b)
        for (char *s = b + 1; (s = strchr(s, '/')) != NULL; s++) { *s = 0; real(b, m); *s = '/'; }
    return real(p_m, m);
}
int unlink(const char *p) { NEXT(int, unlink, const char *); char b[4096]; MAP(p, b); return real(p_m); }
int rmdir(const char *p) { NEXT(int, rmdir, const char *); char b[4096]; MAP(p, b); return real(p_m); }
int chdir(const char *p) { NEXT(int, chdir, const char *); char b[4096]; MAP(p, b); return real(p_m); }
DIR *opendir(const char *p) { NEXT(DIR *, opendir, const char *); char b[4096]; MAP(p, b); return real(p_m); }
ssize_t readlink(const char *p, char *o, size_t n) { NEXT(ssize_t, readlink, const char *, char *, size_t); char b[4096]; MAP(p, b); return real(p_m, o, n); }
