/*
 * Stand-in for the shell32, version.dll and kernel32 functions that the startup manager
 * (cStartupManager) calls. Windows has them and Linux does not: the all-users Startup folder is
 * the XDG autostart folder, there is no WOW64 file-system redirection, and no version resources.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define CSIDL_COMMON_STARTUP 0x0018
#define MAX_PATH 260

/* The all-users Startup folder is the XDG system autostart folder: the first folder named in
   $XDG_CONFIG_DIRS (else /etc/xdg), then "autostart". Other folders are not known: FALSE. */
int32_t SHGetSpecialFolderPath(void *owner, char *path, int32_t folder, int32_t create)
{
    if (folder != CSIDL_COMMON_STARTUP || !path)
        return 0;
    const char *dirs = getenv("XDG_CONFIG_DIRS");
    if (!dirs || !*dirs || *dirs == ':')
        dirs = "/etc/xdg";
    snprintf(path, MAX_PATH, "%.*s/autostart", (int)strcspn(dirs, ":"), dirs);
    return 1;
}

/* There is no WOW64 here, so there is no redirection to turn off: FALSE, as on 32-bit Windows. */
int32_t Wow64DisableWow64FsRedirection(void **old_value)
{
    return 0;
}

/* No file carries a Windows version resource here: size 0. */
uint32_t GetFileVersionInfoSize(const char *file_name, uint32_t *handle)
{
    if (handle)
        *handle = 0;
    return 0;
}
