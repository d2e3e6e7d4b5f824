/*
 * Stand-in for the CAD host's native Brx16.DLL to Brx20.DLL, which can't be had here. It exports
 * only acedSetEnv and acedGetEnv as DLLWrapper imports them (UTF-16 strings, cdecl, int result)
 * and keeps the environment variables in memory for the life of the process. The build copies
 * this one library to the output folder under all five names.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define RTNORM 5100
#define RTERROR -5001

typedef uint16_t wchar16;

struct env_entry {
    wchar16 *name;
    wchar16 *value;
    struct env_entry *next;
};

static struct env_entry *entries;

static size_t wlen(const wchar16 *s)
{
    size_t n = 0;
    while (s[n])
        n++;
    return n;
}

static int wequal(const wchar16 *a, const wchar16 *b)
{
    while (*a && *a == *b) {
        a++;
        b++;
    }
    return *a == *b;
}

static wchar16 *wdup(const wchar16 *s)
{
    size_t bytes = (wlen(s) + 1) * sizeof(wchar16);
    wchar16 *copy = malloc(bytes);
    if (copy)
        memcpy(copy, s, bytes);
    return copy;
}

static struct env_entry *find(const wchar16 *name)
{
    struct env_entry *e;
    for (e = entries; e; e = e->next)
        if (wequal(e->name, name))
            return e;
    return NULL;
}

int acedSetEnv(const wchar16 *var, const wchar16 *val)
{
    struct env_entry *e;
    wchar16 *copy;
    if (!var || !val)
        return RTERROR;
    copy = wdup(val);
    if (!copy)
        return RTERROR;
    e = find(var);
    if (!e) {
        e = calloc(1, sizeof *e);
        if (!e || !(e->name = wdup(var))) {
            free(e);
            free(copy);
            return RTERROR;
        }
        e->next = entries;
        entries = e;
    }
    free(e->value);
    e->value = copy;
    return RTNORM;
}

int acedGetEnv(const wchar16 *sym, wchar16 *var)
{
    struct env_entry *e;
    size_t n;
    if (!sym || !var)
        return RTERROR;
    var[0] = 0;
    e = find(sym);
    if (!e)
        return RTERROR;
    /* The export takes no length: the caller's buffer must hold the whole value. */
    n = wlen(e->value);
    memcpy(var, e->value, n * sizeof(wchar16));
    var[n] = 0;
    return RTNORM;
}
