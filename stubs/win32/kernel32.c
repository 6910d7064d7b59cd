/*
 * Stand-in for the Windows system libraries that the product's P/Invokes name (kernel32 here).
 * Windows has them; Linux does not. Each function does the real work where Linux can, and only
 * the functions that a job's path calls are here. Mono maps the DLL names to this library
 * through <dllmap> entries in each assembly's .config file.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include "mono.h"

#define GENERIC_READ 0x80000000u
#define GENERIC_WRITE 0x40000000u
#define INVALID_HANDLE_VALUE ((intptr_t)-1)

/* Windows paths may use backslashes; the file system here wants slashes. */
char *unix_path(const char *path)
{
    char *copy = strdup(path ? path : "");
    for (char *p = copy; *p; p++)
        if (*p == '\\')
            *p = '/';
    return copy;
}

/* CreateFile opens a file as Mono's own file layer does, so that the handle it gives back is one
   that Mono's FileStream accepts. The Win32 dispositions (1 create new ... 5 truncate existing)
   and share bits have the same numbers as .NET's FileMode and FileShare. */
intptr_t CreateFile(const char *name, uint32_t access, uint32_t share, void *security,
                    uint32_t disposition, uint32_t attributes, void *template_file)
{
    static void *open_method;
    if (!open_method) {
        void *desc = mono_method_desc_new("System.IO.MonoIO:Open(string,System.IO.FileMode,System.IO.FileAccess,System.IO.FileShare,System.IO.FileOptions,System.IO.MonoIOError&)", 1);
        open_method = mono_method_desc_search_in_class(desc, mono_class_from_name(mono_get_corlib(), "System.IO", "MonoIO"));
        mono_method_desc_free(desc);
    }
    int32_t mode = (int32_t)disposition;
    int32_t file_access = ((access & GENERIC_READ) ? 1 : 0) | ((access & GENERIC_WRITE) ? 2 : 0);
    int32_t file_share = (int32_t)(share & 7), options = 0, error = 0;
    char *path = unix_path(name);
    void *args[] = { mono_string_new(mono_domain_get(), path), &mode, &file_access, &file_share, &options, &error };
    free(path);
    void *exception = NULL;
    void *result = mono_runtime_invoke(open_method, NULL, args, &exception);
    return exception || !result ? INVALID_HANDLE_VALUE : *(intptr_t *)mono_object_unbox(result);
}

/* Linux has no 8.3 names: the short form of a path is the path itself. Returns the length
   copied, or the size needed when the buffer is too small. */
uint32_t GetShortPathNameW(const uint16_t *long_path, uint16_t *short_path, uint32_t size)
{
    uint32_t length = 0;
    while (long_path && long_path[length])
        length++;
    if (!short_path || size <= length)
        return length + 1;
    for (uint32_t i = 0; i <= length; i++)
        short_path[i] = long_path[i];
    return length;
}

/* No file is under Windows File Protection here. */
int SfcIsFileProtected(void *rpc_handle, const uint16_t *file_name)
{
    return 0;
}
