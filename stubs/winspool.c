/* Stand-in for the Windows print spooler (winspool.drv). It keeps the printers, the ports and the
   printer drivers in plain files in the folder that STANDIN_DIR names, a line an entry:
     printers  name<TAB>port<TAB>driver<TAB>share name
     ports     port name
     drivers   driver name
   A call sets errno, which Mono reads as the last Win32 error: 0 when it succeeds. */
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include "winspool.h"

#define ERROR_INVALID_HANDLE 6
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_INVALID_LEVEL 124
#define ERROR_UNKNOWN_PORT 1796
#define ERROR_INVALID_PRINTER_NAME 1801
#define ERROR_PRINTER_ALREADY_EXISTS 1802

typedef struct { char *pPortName, *pMonitorName, *pDescription; uint32_t fPortType, Reserved; } PORT_INFO_2;
typedef struct { char *pName; } DRIVER_INFO_1;

#define MAX_LINES 128
#define MAX_LINE 512
typedef struct { int n; char line[MAX_LINES][MAX_LINE]; } table;

static const char *path(const char *file)
{
    static char buf[4096];
    const char *dir = getenv("STANDIN_DIR");
    snprintf(buf, sizeof buf, "%s/%s", dir ? dir : ".", file);
    return buf;
}

/* A missing file is an empty one. */
static void load(const char *file, table *t)
{
    FILE *f = fopen(path(file), "r");
    t->n = 0;
    if (!f) return;
    while (t->n < MAX_LINES && fgets(t->line[t->n], MAX_LINE, f)) {
        t->line[t->n][strcspn(t->line[t->n], "\r\n")] = 0;
        if (t->line[t->n][0]) t->n++;
    }
    fclose(f);
}

static void save(const char *file, const table *t)
{
    FILE *f = fopen(path(file), "w");
    for (int i = 0; i < t->n; i++) fprintf(f, "%s\n", t->line[i]);
    fclose(f);
}

/* The entry whose first field is name, as Windows compares names: ignoring case. */
static int find(const table *t, const char *name)
{
    size_t len = strlen(name);
    for (int i = 0; i < t->n; i++)
        if (strncasecmp(t->line[i], name, len) == 0 && (t->line[i][len] == 0 || t->line[i][len] == '\t'))
            return i;
    return -1;
}

/* Lays the entries of a file out as the spooler does: the structures first, then their strings.
   A buffer too small fails with ERROR_INSUFFICIENT_BUFFER and the size needed. */
static int enumerate(const char *file, size_t size, void (*fill)(void *entry, char **fields),
                     uint8_t *buf, uint32_t cbBuf, uint32_t *pcbNeeded, uint32_t *pcReturned)
{
    table t;
    load(file, &t);
    size_t needed = t.n * size;
    for (int i = 0; i < t.n; i++) needed += strlen(t.line[i]) + 1;
    *pcbNeeded = needed;
    *pcReturned = 0;
    if (cbBuf < needed) { errno = ERROR_INSUFFICIENT_BUFFER; return 0; }
    char *strings = (char *)buf + t.n * size;
    for (int i = 0; i < t.n; i++) {
        char *fields[4] = { strings };
        strcpy(strings, t.line[i]);
        for (int k = 1; k < 4 && (fields[k] = strchr(fields[k - 1], '\t')); k++) *fields[k]++ = 0;
        memset(buf + i * size, 0, size);
        fill(buf + i * size, fields);
        strings += strlen(t.line[i]) + 1;
    }
    *pcReturned = t.n;
    errno = 0;
    return 1;
}

static void fill_printer(void *entry, char **f)
{
    PRINTER_INFO_2 *p = entry;
    p->pPrinterName = f[0]; p->pPortName = f[1]; p->pDriverName = f[2]; p->pShareName = f[3];
}

static void fill_port(void *entry, char **f) { ((PORT_INFO_2 *)entry)->pPortName = f[0]; }

static void fill_driver(void *entry, char **f) { ((DRIVER_INFO_1 *)entry)->pName = f[0]; }

int EnumPrintersA(uint32_t Flags, const char *Name, uint32_t Level, uint8_t *pPrinterEnum, uint32_t cbBuf,
                  uint32_t *pcbNeeded, uint32_t *pcReturned)
{
    if (Level != 2) { errno = ERROR_INVALID_LEVEL; return 0; }
    return enumerate("printers", sizeof(PRINTER_INFO_2), fill_printer, pPrinterEnum, cbBuf, pcbNeeded, pcReturned);
}

int EnumPortsA(const char *pName, uint32_t Level, uint8_t *pPorts, uint32_t cbBuf, uint32_t *pcbNeeded,
               uint32_t *pcReturned)
{
    if (Level != 2) { errno = ERROR_INVALID_LEVEL; return 0; }
    return enumerate("ports", sizeof(PORT_INFO_2), fill_port, pPorts, cbBuf, pcbNeeded, pcReturned);
}

int EnumPrinterDriversA(const char *pName, const char *pEnvironment, uint32_t Level, uint8_t *pDriverInfo,
                        uint32_t cbBuf, uint32_t *pcbNeeded, uint32_t *pcReturned)
{
    if (Level != 1) { errno = ERROR_INVALID_LEVEL; return 0; }
    return enumerate("drivers", sizeof(DRIVER_INFO_1), fill_driver, pDriverInfo, cbBuf, pcbNeeded, pcReturned);
}

/* The handle of a printer is a copy of its name. */
int OpenPrinterA(const char *pPrinterName, void **phPrinter, void *pDefault)
{
    table t;
    load("printers", &t);
    *phPrinter = NULL;
    if (!pPrinterName || find(&t, pPrinterName) < 0) { errno = ERROR_INVALID_PRINTER_NAME; return 0; }
    *phPrinter = strdup(pPrinterName);
    errno = 0;
    return 1;
}

int ClosePrinter(void *hPrinter)
{
    if (!hPrinter) { errno = ERROR_INVALID_HANDLE; return 0; }
    free(hPrinter);
    errno = 0;
    return 1;
}

int DeletePrinter(void *hPrinter)
{
    table t;
    load("printers", &t);
    int i = hPrinter ? find(&t, hPrinter) : -1;
    if (i < 0) { errno = ERROR_INVALID_PRINTER_NAME; return 0; }
    memmove(t.line[i], t.line[i + 1], (size_t)(t.n - i - 1) * MAX_LINE);
    t.n--;
    save("printers", &t);
    errno = 0;
    return 1;
}

void *AddPrinterA(const char *pName, uint32_t Level, PRINTER_INFO_2 *p)
{
    table printers, ports;
    if (Level != 2) { errno = ERROR_INVALID_LEVEL; return NULL; }
    load("printers", &printers);
    load("ports", &ports);
    if (find(&printers, p->pPrinterName) >= 0) { errno = ERROR_PRINTER_ALREADY_EXISTS; return NULL; }
    if (!p->pPortName || find(&ports, p->pPortName) < 0) { errno = ERROR_UNKNOWN_PORT; return NULL; }
    snprintf(printers.line[printers.n++], MAX_LINE, "%s\t%s\t%s\t%s", p->pPrinterName, p->pPortName,
             p->pDriverName ? p->pDriverName : "", p->pShareName ? p->pShareName : "");
    save("printers", &printers);
    errno = 0;
    return strdup(p->pPrinterName);
}

/* Installs a driver by its name; one already installed stays as it is. */
int AddPrinterDriverA(const char *pName, uint32_t Level, DRIVER_INFO_2 *d)
{
    table t;
    if (Level != 2) { errno = ERROR_INVALID_LEVEL; return 0; }
    load("drivers", &t);
    if (find(&t, d->pName) < 0) {
        snprintf(t.line[t.n++], MAX_LINE, "%s", d->pName);
        save("drivers", &t);
    }
    errno = 0;
    return 1;
}
