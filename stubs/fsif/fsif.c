/*
 * fsif.c - stand-in (replacement) for the native FSIF container library
 * (fsif32_3.dll / fsif32_5.dll), which can't be had. Built twice from this one
 * source: libfsif3.so writes the magic "FS03", libfsif5.so "FS05" (FSIF_MAGIC).
 * It exports the functions that Calromex/V3/FSIF/CoreFSIF.cs and
 * Calromex/V5/FsifDll.cs import and the wrappers reach.
 *
 * A container <base> is kept in these files:
 *   <base>.iio   magic, file count, end of used data, then per file:
 *                name length, name, offset, capacity, size
 *   <base>.data  the contents; each file holds one extent, a file that outgrows
 *                its extent moves to the end, deleted files leave holes. The file
 *                grows in blocks of 65536 bytes and keeps at least 1024 free.
 *   <base>.stat  a short text: files, bytes used, end of data
 *   <base>.lock  while a session is open; a present lock makes start refuse.
 * Names in the container: Windows hands the DLL its names in the ANSI code page
 * (1252), Mono hands them in UTF-8; they are converted at the boundary, so the
 * container holds the bytes that the Windows program writes.
 * Errors: -1 (NULL for start), the message from fsif_serror.
 */
#include <errno.h>
#include <fcntl.h>
#include <fnmatch.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#ifndef FSIF_MAGIC
#define FSIF_MAGIC "FS05"
#endif

/* flags as CoreFSIF/FsifDll give them (Windows CRT values) */
#define FS_WRITE 0x02
#define FS_REMOVE_ON_CLOSE 0x04
#define FS_AUTH (0x08 | 0x10 | 0x20)
#define F_WRONLY 0x01
#define F_RDWR 0x02
#define F_APPEND 0x08
#define F_CREAT 0x0100
#define F_TRUNC 0x0200
#define F_EXCL 0x0400
#define G_NOSORT (1 << 2)
#define G_NOCHECK (1 << 4)
#define G_NOESCAPE (1 << 6)
#define G_PERIOD (1 << 7)
#define G_NOSPACE 1
#define G_NOMATCH 3
#define BLOCK 65536

#pragma pack(push, 1)
typedef struct { int gl_pathc; char **gl_pathv; int gl_offs; } fsif_glob_t;
#pragma pack(pop)

typedef struct { char *name; int64_t off, cap, size; } entry_t;
typedef struct { int entry; int64_t pos; int oflag; } ofile_t;

typedef struct {
    char *base;
    int flags, data, dirty;
    entry_t *e; int ne;          /* deleted entries have name NULL */
    ofile_t *f; int nf;          /* closed descriptors have entry -1 */
    int64_t end;
    char err[512];
} fsif_t;

static char g_err[512];

static int fail(fsif_t *fs, const char *fmt, ...)
{
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(fs ? fs->err : g_err, sizeof g_err, fmt, ap);
    va_end(ap);
    return -1;
}

/* the library is a Windows one, which takes both separators: '\\' is read as '/' */
static char *path_of(const char *base, const char *ext)
{
    char *p = malloc(strlen(base) + strlen(ext) + 1), *q = strcat(strcpy(p, base), ext);
    while ((q = strchr(q, '\\')) != NULL)
        *q = '/';
    return p;
}

/* code points of the bytes 0x80..0x9f in code page 1252 (0: the byte itself) */
static const unsigned short cp1252[32] = {
    0x20ac, 0, 0x201a, 0x0192, 0x201e, 0x2026, 0x2020, 0x2021, 0x02c6, 0x2030, 0x0160, 0x2039, 0x0152, 0, 0x017d, 0,
    0, 0x2018, 0x2019, 0x201c, 0x201d, 0x2022, 0x2013, 0x2014, 0x02dc, 0x2122, 0x0161, 0x203a, 0x0153, 0, 0x017e, 0x0178 };

/* UTF-8 name (from Mono) to code page 1252; what 1252 lacks becomes '?' */
static char *to_ansi(const char *utf8)
{
    const unsigned char *p = (const unsigned char *)utf8;
    char *ret = malloc(strlen(utf8) + 1), *q = ret;
    while (*p) {
        unsigned c = *p++;
        int more = c >= 0xf0 ? 3 : c >= 0xe0 ? 2 : c >= 0xc0 ? 1 : 0;
        if (c >= 0x80)
            c = more ? c & (0x3f >> more) : 0xfffd;
        for (; more > 0 && (*p & 0xc0) == 0x80; more--)
            c = c << 6 | (*p++ & 0x3f);
        if (more)
            c = 0xfffd;
        if (c >= 0x80 && c <= 0x9f && cp1252[c - 0x80])
            c = '?';
        else if (c > 0xff) {
            int i = 0;
            while (i < 32 && cp1252[i] != c)
                i++;
            c = i < 32 ? 0x80 + i : '?';
        }
        *q++ = c;
    }
    *q = 0;
    return ret;
}

/* code page 1252 name to UTF-8 (for Mono) */
static char *to_utf8(const char *ansi)
{
    const unsigned char *p = (const unsigned char *)ansi;
    char *ret = malloc(3 * strlen(ansi) + 1), *q = ret;
    for (; *p; p++) {
        unsigned c = *p >= 0x80 && *p <= 0x9f && cp1252[*p - 0x80] ? cp1252[*p - 0x80] : *p;
        if (c < 0x80)
            *q++ = c;
        else if (c < 0x800) {
            *q++ = 0xc0 | c >> 6;
            *q++ = 0x80 | (c & 0x3f);
        } else {
            *q++ = 0xe0 | c >> 12;
            *q++ = 0x80 | (c >> 6 & 0x3f);
            *q++ = 0x80 | (c & 0x3f);
        }
    }
    *q = 0;
    return ret;
}

/* name as Mono gives it */
static int find(fsif_t *fs, const char *name)
{
    char *ansi = to_ansi(name);
    int ret = -1;
    for (int i = 0; i < fs->ne && ret < 0; i++)
        if (fs->e[i].name && strcmp(fs->e[i].name, ansi) == 0)
            ret = i;
    free(ansi);
    return ret;
}

static ofile_t *ofile(fsif_t *fs, int fd)
{
    if (fs == NULL || fd < 0 || fd >= fs->nf || fs->f[fd].entry < 0) {
        fail(fs, "bad file descriptor %d", fd);
        return NULL;
    }
    return &fs->f[fd];
}

/* length of .data for the used end: whole blocks, at least 1024 bytes free */
static int64_t data_length(int64_t end)
{
    int64_t len = (end + BLOCK - 1) / BLOCK * BLOCK;
    return len - 1024 < end ? len + BLOCK : len;
}

static int read_index(fsif_t *fs, FILE *in)
{
    char magic[4];
    uint32_t n, len;
    if (fread(magic, 1, 4, in) != 4 || memcmp(magic, FSIF_MAGIC, 4) != 0)
        return fail(NULL, "%s.iio is no " FSIF_MAGIC " container", fs->base);
    if (fread(&n, 4, 1, in) != 1 || fread(&fs->end, 8, 1, in) != 1)
        return fail(NULL, "%s.iio is damaged", fs->base);
    fs->e = calloc(n ? n : 1, sizeof(entry_t));
    while (fs->ne < (int)n) {
        entry_t *e = &fs->e[fs->ne++];
        if (fread(&len, 4, 1, in) != 1 || (e->name = calloc(len + 1, 1)) == NULL
            || fread(e->name, 1, len, in) != len || fread(&e->off, 8, 3, in) != 3)
            return fail(NULL, "%s.iio is damaged", fs->base);
    }
    return 0;
}

static int save_index(fsif_t *fs)
{
    char *iio = path_of(fs->base, ".iio"), *stat = path_of(fs->base, ".stat");
    FILE *out = fopen(iio, "wb"), *st = fopen(stat, "w");
    uint32_t n = 0, len;
    int64_t used = 0;
    int ret = 0;
    for (int i = 0; i < fs->ne; i++)
        if (fs->e[i].name) {
            n++;
            used += fs->e[i].size;
        }
    if (out == NULL || st == NULL) {
        ret = fail(fs, "can't write %s: %s", out ? stat : iio, strerror(errno));
    } else {
        fwrite(FSIF_MAGIC, 1, 4, out);
        fwrite(&n, 4, 1, out);
        fwrite(&fs->end, 8, 1, out);
        for (int i = 0; i < fs->ne; i++)
            if (fs->e[i].name) {
                len = strlen(fs->e[i].name);
                fwrite(&len, 4, 1, out);
                fwrite(fs->e[i].name, 1, len, out);
                fwrite(&fs->e[i].off, 8, 3, out);
            }
        fprintf(st, "files=%u\nused=%lld\nend=%lld\n", n, (long long)used, (long long)fs->end);
        if (ftruncate(fs->data, data_length(fs->end)) != 0)
            ret = fail(fs, "can't size %s.data: %s", fs->base, strerror(errno));
        fs->dirty = 0;
    }
    if (out)
        fclose(out);
    if (st)
        fclose(st);
    free(iio);
    free(stat);
    return ret;
}

/* makes room for need bytes in the file's extent; a file that isn't the last
 * one moves its contents to the end of the data, with room to grow */
static int reserve(fsif_t *fs, entry_t *e, int64_t need)
{
    char buf[8192];
    if (need <= e->cap)
        return 0;
    if (e->off + e->cap != fs->end) {
        for (int64_t done = 0; done < e->size;) {
            ssize_t n = e->size - done < (int64_t)sizeof buf ? e->size - done : (int64_t)sizeof buf;
            if (pread(fs->data, buf, n, e->off + done) != n || pwrite(fs->data, buf, n, fs->end + done) != n)
                return fail(fs, "can't move %s: %s", e->name, strerror(errno));
            done += n;
        }
        e->off = fs->end;
        need *= 2;
    }
    e->cap = need;
    fs->end = e->off + need;
    fs->dirty = 1;
    return 0;
}

/* fills the file with zeros from its size up to size */
static int zero_fill(fsif_t *fs, entry_t *e, int64_t size)
{
    static const char zeros[8192];
    if (reserve(fs, e, size) != 0)
        return -1;
    while (e->size < size) {
        ssize_t n = size - e->size < (int64_t)sizeof zeros ? size - e->size : (int64_t)sizeof zeros;
        if (pwrite(fs->data, zeros, n, e->off + e->size) != n)
            return fail(fs, "can't write %s: %s", e->name, strerror(errno));
        e->size += n;
    }
    return 0;
}

static int is_open(fsif_t *fs, int entry)
{
    for (int i = 0; i < fs->nf; i++)
        if (fs->f[i].entry == entry)
            return 1;
    return 0;
}

void *fsif_start(const char *filename, int flags)
{
    char *iio = path_of(filename, ".iio"), *data = path_of(filename, ".data");
    char *lock = path_of(filename, ".lock");
    fsif_t *fs = calloc(1, sizeof(fsif_t));
    FILE *in = NULL;
    int ok = 0, lockfd = -1;
    fs->base = strdup(filename);
    fs->flags = flags;
    fs->data = -1;
    if (flags & FS_AUTH)
        fail(NULL, "%s: protected or encrypted containers are not supported", filename);
    else if ((lockfd = open(lock, O_WRONLY | O_CREAT | O_EXCL, 0644)) < 0)
        fail(NULL, errno == EEXIST ? "%s is locked" : "can't lock %s: %s", filename, strerror(errno));
    else if ((in = fopen(iio, "rb")) != NULL)
        ok = read_index(fs, in) == 0;
    else if (errno != ENOENT || !(flags & FS_WRITE))
        fail(NULL, "can't open %s: %s", iio, strerror(errno));
    else {
        fs->e = calloc(1, sizeof(entry_t));
        ok = fs->dirty = 1;
    }
    if (ok && (fs->data = open(data, (flags & FS_WRITE) ? O_RDWR | O_CREAT : O_RDONLY, 0644)) < 0) {
        fail(NULL, "can't open %s: %s", data, strerror(errno));
        ok = 0;
    }
    if (ok && fs->dirty && save_index(fs) != 0) {
        fail(NULL, "%s", fs->err);
        ok = 0;
    }
    if (in)
        fclose(in);
    if (lockfd >= 0) {
        close(lockfd);
        if (!ok)
            unlink(lock);
    }
    free(iio);
    free(data);
    free(lock);
    if (!ok) {
        if (fs->data >= 0)
            close(fs->data);
        for (int i = 0; i < fs->ne; i++)
            free(fs->e[i].name);
        free(fs->e);
        free(fs->base);
        free(fs);
        return NULL;
    }
    return fs;
}

/* password and key come as BSTR; this replacement keeps no protected containers */
void *fsif_start_auth(const char *filename, int flags, void *password, void *key)
{
    if (password || key) {
        fail(NULL, "%s: protected or encrypted containers are not supported", filename);
        return NULL;
    }
    return fsif_start(filename, flags);
}

void fsif_end(fsif_t *fs, int remove_fs)
{
    static const char *ext[] = { ".iio", ".data", ".stat", ".lock" };
    if (fs == NULL)
        return;
    if (fs->dirty)
        save_index(fs);
    close(fs->data);
    for (int i = 0; i < 4; i++)
        if (i == 3 || remove_fs || (fs->flags & FS_REMOVE_ON_CLOSE)) {
            char *p = path_of(fs->base, ext[i]);
            unlink(p);
            free(p);
        }
    for (int i = 0; i < fs->ne; i++)
        free(fs->e[i].name);
    free(fs->e);
    free(fs->f);
    free(fs->base);
    free(fs);
}

/* one session at a time: a present lock locks every kind of access */
int fsif_is_locked(const char *filename, int permissions)
{
    char *lock = path_of(filename, ".lock");
    int ret = access(lock, F_OK) == 0;
    free(lock);
    return ret;
}

/* this build keeps no large (64 bit) containers: 0 for a container of ours */
int fsif_is_large(const char *filename)
{
    char *iio = path_of(filename, ".iio"), magic[4];
    FILE *in = fopen(iio, "rb");
    int ret = in && fread(magic, 1, 4, in) == 4 && memcmp(magic, FSIF_MAGIC, 4) == 0 ? 0
        : fail(NULL, "%s is no " FSIF_MAGIC " container", filename);
    if (in)
        fclose(in);
    free(iio);
    return ret;
}

char *fsif_serror(fsif_t *fs)
{
    return strdup(fs ? fs->err : g_err);
}

int fsif_file_exists(fsif_t *fs, const char *path)
{
    return fs ? find(fs, path) >= 0 : fail(NULL, "no container");
}

int fsif_file_open(fsif_t *fs, const char *path, int oflag, int pmode)
{
    int i, fd;
    if (fs == NULL)
        return fail(NULL, "no container");
    if ((oflag & (F_WRONLY | F_RDWR | F_CREAT | F_TRUNC | F_APPEND)) && !(fs->flags & FS_WRITE))
        return fail(fs, "%s: container is open for reading", path);
    i = find(fs, path);
    if (i >= 0 && (oflag & F_CREAT) && (oflag & F_EXCL))
        return fail(fs, "%s exists", path);
    if (i < 0) {
        if (!(oflag & F_CREAT))
            return fail(fs, "%s: no such file", path);
        for (i = 0; i < fs->ne && fs->e[i].name; i++)
            ;
        if (i == fs->ne)
            fs->e = realloc(fs->e, ++fs->ne * sizeof(entry_t));
        fs->e[i] = (entry_t){ to_ansi(path), fs->end, 0, 0 };
        fs->dirty = 1;
    }
    if (oflag & F_TRUNC) {
        fs->e[i].size = 0;
        fs->dirty = 1;
    }
    for (fd = 0; fd < fs->nf && fs->f[fd].entry >= 0; fd++)
        ;
    if (fd == fs->nf)
        fs->f = realloc(fs->f, ++fs->nf * sizeof(ofile_t));
    fs->f[fd] = (ofile_t){ i, 0, oflag };
    return fd;
}

intptr_t fsif_file_create(fsif_t *fs, const char *path, int pmode)
{
    return fsif_file_open(fs, path, F_WRONLY | F_CREAT | F_TRUNC, pmode);
}

int fsif_file_close(fsif_t *fs, int filedes)
{
    ofile_t *f = ofile(fs, filedes);
    if (f == NULL)
        return -1;
    f->entry = -1;
    return fs->dirty ? save_index(fs) : 0;
}

int fsif_file_lseek(fsif_t *fs, int filedes, int offset, int whence)
{
    ofile_t *f = ofile(fs, filedes);
    int64_t pos;
    if (f == NULL)
        return -1;
    pos = offset + (whence == 1 ? f->pos : whence == 2 ? fs->e[f->entry].size : 0);
    if (pos < 0 || pos > INT32_MAX)
        return fail(fs, "seek out of range");
    return f->pos = pos;
}

int fsif_file_tell(fsif_t *fs, int filedes)
{
    ofile_t *f = ofile(fs, filedes);
    return f ? f->pos : -1;
}

int fsif_file_size(fsif_t *fs, int filedes)
{
    ofile_t *f = ofile(fs, filedes);
    return f ? fs->e[f->entry].size : -1;
}

int fsif_file_size_unopened(fsif_t *fs, const char *path)
{
    int i = fs ? find(fs, path) : -1;
    return i >= 0 ? fs->e[i].size : fail(fs, "%s: no such file", path);
}

int fsif_file_read(fsif_t *fs, int filedes, void *buf, int nbyte)
{
    ofile_t *f = ofile(fs, filedes);
    entry_t *e;
    ssize_t n;
    if (f == NULL)
        return -1;
    if ((f->oflag & 3) == F_WRONLY)
        return fail(fs, "file is open for writing");
    e = &fs->e[f->entry];
    n = f->pos >= e->size ? 0 : e->size - f->pos < nbyte ? e->size - f->pos : nbyte;
    if (n > 0 && pread(fs->data, buf, n, e->off + f->pos) != n)
        return fail(fs, "can't read %s: %s", e->name, strerror(errno));
    f->pos += n;
    return n;
}

int fsif_file_write(fsif_t *fs, int filedes, const void *buf, int nbyte)
{
    ofile_t *f = ofile(fs, filedes);
    entry_t *e;
    if (f == NULL)
        return -1;
    if (!(f->oflag & (F_WRONLY | F_RDWR)))
        return fail(fs, "file is open for reading");
    e = &fs->e[f->entry];
    if (f->oflag & F_APPEND)
        f->pos = e->size;
    if (zero_fill(fs, e, f->pos) != 0 || reserve(fs, e, f->pos + nbyte) != 0)
        return -1;
    if (pwrite(fs->data, buf, nbyte, e->off + f->pos) != nbyte)
        return fail(fs, "can't write %s: %s", e->name, strerror(errno));
    f->pos += nbyte;
    if (f->pos > e->size)
        e->size = f->pos;
    fs->dirty = 1;
    return nbyte;
}

int fsif_file_truncate(fsif_t *fs, int filedes, unsigned int size)
{
    ofile_t *f = ofile(fs, filedes);
    if (f == NULL)
        return -1;
    if (!(f->oflag & (F_WRONLY | F_RDWR)))
        return fail(fs, "file is open for reading");
    if (size < fs->e[f->entry].size)
        fs->e[f->entry].size = size;
    fs->dirty = 1;
    return zero_fill(fs, &fs->e[f->entry], size);
}

/* writes the index, so the file's size so far is in the container */
int fsif_file_flush(fsif_t *fs, int filedes)
{
    if (ofile(fs, filedes) == NULL)
        return -1;
    return fs->dirty ? save_index(fs) : 0;
}

int fsif_file_unlink(fsif_t *fs, const char *path)
{
    int i = fs ? find(fs, path) : -1;
    if (i < 0)
        return fail(fs, "%s: no such file", path);
    if (!(fs->flags & FS_WRITE))
        return fail(fs, "%s: container is open for reading", path);
    if (is_open(fs, i))
        return fail(fs, "%s is open", path);
    free(fs->e[i].name);
    fs->e[i].name = NULL;
    return save_index(fs);
}

static int by_name(const void *a, const void *b)
{
    return strcmp(*(char *const *)a, *(char *const *)b);
}

/* errfunc (V3) and reserved (V5) are not called: the index is in memory */
int fsif_glob(fsif_t *fs, const char *pattern, int flags, void *errfunc, fsif_glob_t *pglob)
{
    int fnflags = ((flags & G_NOESCAPE) ? FNM_NOESCAPE : 0) | ((flags & G_PERIOD) ? 0 : FNM_PERIOD);
    char *ansi, *plain;
    if (fs == NULL)
        return fail(NULL, "no container");
    pglob->gl_pathc = 0;
    pglob->gl_offs = 0;
    if ((pglob->gl_pathv = calloc(fs->ne + 2, sizeof(char *))) == NULL)
        return G_NOSPACE;
    /* the FSIF wildcards are '*' and '?' only: '[' goes to fnmatch as "[[]", a plain '[' */
    plain = to_ansi(pattern);
    ansi = calloc(3 * strlen(plain) + 1, 1);
    for (char *p = plain; *p; p++)
        strcat(ansi, *p == '[' ? "[[]" : (char[]){ *p, 0 });
    free(plain);
    for (int i = 0; i < fs->ne; i++)
        if (fs->e[i].name && fnmatch(ansi, fs->e[i].name, fnflags) == 0)
            pglob->gl_pathv[pglob->gl_pathc++] = to_utf8(fs->e[i].name);
    free(ansi);
    if (pglob->gl_pathc == 0 && (flags & G_NOCHECK))
        pglob->gl_pathv[pglob->gl_pathc++] = strdup(pattern);
    if (!(flags & G_NOSORT))
        qsort(pglob->gl_pathv, pglob->gl_pathc, sizeof(char *), by_name);
    return pglob->gl_pathc ? 0 : G_NOMATCH;
}

void fsif_glob_free(fsif_t *fs, fsif_glob_t *pglob)
{
    for (int i = 0; pglob->gl_pathv && i < pglob->gl_pathc; i++)
        free(pglob->gl_pathv[i]);
    free(pglob->gl_pathv);
    pglob->gl_pathv = NULL;
    pglob->gl_pathc = 0;
}

int fsif_copy_from_host(fsif_t *fs, const char *host_path, const char *target_path, int overwrite)
{
    char buf[65536];
    FILE *in;
    size_t n;
    int fd, ret = 0;
    if (fs && !overwrite && find(fs, target_path) >= 0)
        return fail(fs, "%s exists", target_path);
    if ((in = fopen(host_path, "rb")) == NULL)
        return fail(fs, "can't open %s: %s", host_path, strerror(errno));
    if ((fd = fsif_file_open(fs, target_path, F_WRONLY | F_CREAT | F_TRUNC, 0)) < 0)
        ret = -1;
    while (ret == 0 && (n = fread(buf, 1, sizeof buf, in)) > 0)
        ret = fsif_file_write(fs, fd, buf, n) < 0 ? -1 : 0;
    if (ret == 0 && ferror(in))
        ret = fail(fs, "can't read %s", host_path);
    fclose(in);
    if (fd >= 0 && fsif_file_close(fs, fd) != 0)
        ret = -1;
    return ret;
}

int fsif_copy_to_host(fsif_t *fs, const char *source_path, const char *host_path, int overwrite)
{
    char buf[65536];
    FILE *out;
    int fd, n, ret = 0;
    if (!overwrite && access(host_path, F_OK) == 0)
        return fail(fs, "%s exists", host_path);
    if ((fd = fsif_file_open(fs, source_path, 0, 0)) < 0)
        return -1;
    if ((out = fopen(host_path, "wb")) == NULL)
        ret = fail(fs, "can't write %s: %s", host_path, strerror(errno));
    while (ret == 0 && (n = fsif_file_read(fs, fd, buf, sizeof buf)) != 0)
        ret = n < 0 || fwrite(buf, 1, n, out) != (size_t)n ? fail(fs, "can't copy %s", source_path) : 0;
    if (out && fclose(out) != 0 && ret == 0)
        ret = fail(fs, "can't write %s: %s", host_path, strerror(errno));
    fsif_file_close(fs, fd);
    return ret;
}
