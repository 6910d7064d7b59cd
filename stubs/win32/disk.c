/*
 * Stand-in for the free-space query of kernel32 and the connection-state query of wininet, which
 * the updater's disk-space and Internet checks call. Linux has no such libraries; the free space
 * is the real one (statvfs), and the connection state is read from the machine's network
 * interfaces.
 */
#include <errno.h>
#include <ifaddrs.h>
#include <net/if.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/statvfs.h>

extern char *unix_path(const char *path);

#define INTERNET_CONNECTION_LAN 0x02

extern char *from16(const uint16_t *w, size_t n);
#define utf8(w) from16((w), (size_t)-1)

/* Free space of the file system holding dir (NULL: the current directory's), in bytes: free to
   this user, total size, and free in all. Any of the three results may be NULL. On failure it
   returns 0 with errno set, which the caller reads as its last error. */
int32_t GetDiskFreeSpaceExW(const uint16_t *dir, uint64_t *avail, uint64_t *total, uint64_t *free_all)
{
    char *name = utf8(dir);
    char *path = unix_path(name ? name : ".");
    free(name);
    struct statvfs st;
    int rc = *path ? statvfs(path, &st) : (errno = ENOENT, -1);
    free(path);
    if (rc != 0) return 0;
    if (avail) *avail = (uint64_t)st.f_bavail * st.f_frsize;
    if (total) *total = (uint64_t)st.f_blocks * st.f_frsize;
    if (free_all) *free_all = (uint64_t)st.f_bfree * st.f_frsize;
    return 1;
}

/* Connected when some interface other than loopback is up and running with an IPv4 or IPv6
   address; that counts as a LAN connection. Otherwise not connected, with no flags. */
int32_t InternetGetConnectedState(uint32_t *flags, uint32_t reserved)
{
    (void)reserved;
    struct ifaddrs *list, *a;
    int up = 0;
    if (getifaddrs(&list) == 0) {
        for (a = list; a && !up; a = a->ifa_next)
            up = a->ifa_addr && (a->ifa_addr->sa_family == AF_INET || a->ifa_addr->sa_family == AF_INET6)
                 && (a->ifa_flags & IFF_UP) && (a->ifa_flags & IFF_RUNNING) && !(a->ifa_flags & IFF_LOOPBACK);
        freeifaddrs(list);
    }
    if (flags) *flags = up ? INTERNET_CONNECTION_LAN : 0;
    return up;
}
