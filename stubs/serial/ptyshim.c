/* Stand-in for a serial port's modem-control lines (DTR, RTS, CTS, ...) on a pty.
 * Mono's SerialPort sets DTR/RTS with TIOCMBIS/TIOCMBIC (and reads them with TIOCMGET) when it
 * opens a port; a pty rejects those ioctls, so a socat pty pair could not stand in for a cable.
 * Preloaded (LD_PRELOAD), this lets the four modem-line ioctls succeed on a pty, keeping the
 * lines set in a per-process word; every other ioctl, and these on a real tty, go through.
 * Build: gcc -shared -fPIC -o libptyshim.so ptyshim.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int lines;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int rc = real_ioctl(fd, request, arg);
    if (rc == -1 && (errno == ENOTTY || errno == EINVAL)) {
        switch (request) {
        case TIOCMGET: *(int *)arg = lines; return 0;
        case TIOCMSET: lines = *(int *)arg; return 0;
        case TIOCMBIS: lines |= *(int *)arg; return 0;
        case TIOCMBIC: lines &= ~*(int *)arg; return 0;
        }
    }
    return rc;
}
