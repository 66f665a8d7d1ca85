/* Stand-in for the serial-port modem lines, for running the programs against a simulated
 * controller on a pseudo-terminal (LD_PRELOAD). mono's SerialPort.Open sets DTR/RTS through
 * TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC, which a pty refuses (ENOTTY/EINVAL). When the real
 * ioctl fails that way for one of these requests, it is answered here from one kept
 * modem-bits word and 0 is returned. Every other call goes to the real ioctl unchanged.
 * tcflush(TCOFLUSH) on a pty slave (mono's DiscardOutBuffer) returns 0 without flushing: a
 * pty holds written bytes until the peer reads them, so a flush right after a write would drop
 * bytes that a real port has already sent (FIRMWARE/FirmwareUpgrader.cs writes, then discards).
 * Build: gcc -shared -fPIC -O2 -o stubs/ptyfix.so stubs/ptyfix.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <string.h>
#include <sys/ioctl.h>
#include <termios.h>
#include <unistd.h>

static int modem_bits = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CAR;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int r = real_ioctl(fd, request, arg);
    if (r == -1 && (errno == ENOTTY || errno == EINVAL) && arg != 0) {
        int *bits = (int *)arg;
        switch (request) {
        case TIOCMGET: *bits = modem_bits; return 0;
        case TIOCMSET: modem_bits = *bits; return 0;
        case TIOCMBIS: modem_bits |= *bits; return 0;
        case TIOCMBIC: modem_bits &= ~*bits; return 0;
        }
    }
    return r;
}

int tcflush(int fd, int queue_selector)
{
    static int (*real_tcflush)(int, int);
    const char *name = ttyname(fd);
    if (queue_selector == TCOFLUSH && name && strncmp(name, "/dev/pts/", 9) == 0)
        return 0;
    if (!real_tcflush)
        real_tcflush = (int (*)(int, int))dlsym(RTLD_NEXT, "tcflush");
    return real_tcflush(fd, queue_selector);
}
