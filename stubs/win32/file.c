/*
 * Stand-in for the file-moving function of kernel32 that the quarantine and delete code call
 * (MoveFileEx) for files in use. Linux has no kernel32. A move now is a plain rename; a move or
 * delete "until reboot" is recorded as Windows records it in the registry value
 * PendingFileRenameOperations (HKLM\SYSTEM\CurrentControlSet\Control\Session Manager): two
 * strings per operation, the source as "\??\path" and the target as "\??\path" ("!\??\path"
 * when it may replace a file), or an empty string for a delete. Here the strings are lines of a
 * plain text file, $PENDING_FILE_RENAME_OPERATIONS, else ~/.config/PendingFileRenameOperations.
 * Nothing here carries the operations out at a restart.
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

extern char *unix_path(const char *path);

#define MOVEFILE_REPLACE_EXISTING 0x1
#define MOVEFILE_DELAY_UNTIL_REBOOT 0x4

extern char *from16(const uint16_t *w, size_t n);
#define from_utf16(w) from16((w), (size_t)-1)

/* Appends one operation to the pending list. Returns 1 when it was written. */
static int record_pending(const char *from, const char *to, uint32_t flags)
{
    char store[4096];
    const char *env = getenv("PENDING_FILE_RENAME_OPERATIONS"), *home = getenv("HOME");
    if (env && *env)
        snprintf(store, sizeof store, "%s", env);
    else {
        snprintf(store, sizeof store, "%s/.config", home ? home : ".");
        mkdir(store, 0700);
        snprintf(store, sizeof store, "%s/.config/PendingFileRenameOperations", home ? home : ".");
    }
    FILE *f = fopen(store, "a");
    if (!f) return 0;
    char *source = unix_path(from);
    int ok = fprintf(f, "\\??\\%s\n", source) > 0;
    free(source);
    if (ok && to) {
        char *target = unix_path(to);
        ok = fprintf(f, "%s\\??\\%s\n", (flags & MOVEFILE_REPLACE_EXISTING) ? "!" : "", target) > 0;
        free(target);
    } else if (ok)
        ok = fputc('\n', f) != EOF;
    if (fclose(f)) ok = 0;
    return ok;
}

/* Moves or renames a file now, or records the move (a delete when to is NULL) for the next
   start. On failure it returns 0 with errno set, which the caller reads as its last error. */
static int32_t move_file(const char *from, const char *to, uint32_t flags)
{
    if (!from || !*from) { errno = ENOENT; return 0; }
    if (flags & MOVEFILE_DELAY_UNTIL_REBOOT)
        return record_pending(from, to, flags);
    if (!to) { errno = EINVAL; return 0; }
    char *source = unix_path(from), *target = unix_path(to);
    struct stat st;
    int rc = !(flags & MOVEFILE_REPLACE_EXISTING) && lstat(target, &st) == 0 ? (errno = EEXIST, -1)
           : rename(source, target);
    free(source), free(target);
    return rc == 0;
}

int32_t MoveFileExW(const uint16_t *existing, const uint16_t *new_name, uint32_t flags)
{
    char *from = from_utf16(existing), *to = from_utf16(new_name);
    int32_t ok = move_file(from, to, flags);
    int saved = errno;
    free(from), free(to);
    errno = saved;
    return ok;
}
