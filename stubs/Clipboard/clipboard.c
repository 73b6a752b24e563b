/* Stand-in for the Windows clipboard, global memory and GDI calls (user32, kernel32, gdi32), which
   Mono on Linux lacks: what SetClipboardData receives is written as one file per format into the
   folder $BELSATRA_CLIPBOARD_DIR (default: belsatra-clipboard in the temp folder). */
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

typedef struct { size_t size; char data[]; } block;
typedef struct { int width, height; } bitmap;

static char dir[4096], names[16][64];
static int count;

int OpenClipboard(void *owner)
{
    const char *env = getenv("BELSATRA_CLIPBOARD_DIR"), *tmp = getenv("TMPDIR");
    if (env && *env)
        snprintf(dir, sizeof dir, "%s", env);
    else
        snprintf(dir, sizeof dir, "%s/belsatra-clipboard", tmp && *tmp ? tmp : "/tmp");
    mkdir(dir, 0777);
    return 1;
}

int EmptyClipboard(void)
{
    char path[4400];
    struct dirent *e;
    DIR *d = opendir(dir);
    while (d && (e = readdir(d)))
    {
        snprintf(path, sizeof path, "%s/%s", dir, e->d_name);
        if (e->d_name[0] != '.')
            remove(path);
    }
    if (d)
        closedir(d);
    return 1;
}

int CloseClipboard(void)
{
    return 1;
}

unsigned RegisterClipboardFormatA(const char *name)
{
    int i = 0;
    while (i < count && strcmp(names[i], name))
        i++;
    if (i == count && count < 16)
        snprintf(names[count++], sizeof names[0], "%s", name);
    return 0xC000 + i;
}

void *SetClipboardData(unsigned format, void *handle)
{
    char path[4400];
    FILE *f;
    if (format >= 0xC000 && format < 0xC000 + count)
        snprintf(path, sizeof path, "%s/%s", dir, names[format - 0xC000]);
    else if (format == 13 || format == 2)
        snprintf(path, sizeof path, "%s/%s", dir, format == 13 ? "CF_UNICODETEXT" : "CF_BITMAP");
    else
        snprintf(path, sizeof path, "%s/CF_%u", dir, format);
    if (!handle || !(f = fopen(path, "wb")))
        return NULL;
    if (format == 2)
        fprintf(f, "bitmap %dx%d\n", ((bitmap *)handle)->width, ((bitmap *)handle)->height);
    else
        fwrite(((block *)handle)->data, 1, ((block *)handle)->size, f);
    fclose(f);
    return handle;
}

void *SendMessage(void *window, int message, int wparam, int lparam)
{
    return NULL;
}

void *GlobalAlloc(unsigned flags, unsigned size)
{
    block *b = calloc(1, sizeof(block) + size);
    if (b)
        b->size = size;
    return b;
}

void *GlobalLock(void *handle)
{
    return handle ? ((block *)handle)->data : NULL;
}

int GlobalUnlock(void *handle)
{
    return 0;
}

void *CreateCompatibleDC(void *dc)
{
    static int memory;
    return &memory;
}

void *CreateCompatibleBitmap(void *dc, int width, int height)
{
    bitmap *b = malloc(sizeof(bitmap));
    if (b)
    {
        b->width = width;
        b->height = height;
    }
    return b;
}

void *SelectObject(void *dc, void *object)
{
    return NULL;
}

int BitBlt(void *dc, int x, int y, int width, int height, void *source, int sx, int sy, unsigned rop)
{
    return 1;
}

int DeleteObject(void *object)
{
    return 1;
}

int DeleteDC(void *dc)
{
    return 1;
}
