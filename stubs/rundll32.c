/* Stand-in for rundll32.exe running printui.dll,PrintUIEntry: with /if it installs the driver given
   with /m and the printer queue /b on the port /r, through the spooler stand-in (winspool.drv).
   Exit code 0 on success; 1, with the spooler's error on stderr, where the spooler refuses. */
#include <errno.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include "winspool.h"

int main(int argc, char **argv)
{
    char *name = NULL, *inf = NULL, *port = NULL, *model = NULL;
    int install = 0;
    for (int i = 2; i < argc; i++) {
        if (strcmp(argv[i], "/if") == 0) install = 1;
        else if (i + 1 < argc && strcmp(argv[i], "/b") == 0) name = argv[++i];
        else if (i + 1 < argc && strcmp(argv[i], "/f") == 0) inf = argv[++i];
        else if (i + 1 < argc && strcmp(argv[i], "/r") == 0) port = argv[++i];
        else if (i + 1 < argc && strcmp(argv[i], "/m") == 0) model = argv[++i];
    }
    if (argc < 2 || strcasecmp(argv[1], "printui.dll,PrintUIEntry") != 0 || !install || !name || !inf || !port || !model) {
        fprintf(stderr, "usage: rundll32.exe printui.dll,PrintUIEntry /if /b NAME /f INF /r PORT /m DRIVER [/Z]\n");
        return 1;
    }
    DRIVER_INFO_2 driver = { 3, model };
    PRINTER_INFO_2 printer = { 0 };
    printer.pPrinterName = name;
    printer.pPortName = port;
    printer.pDriverName = model;
    printer.pPrintProcessor = "WinPrint";
    void *handle;
    if (!AddPrinterDriverA(NULL, 2, &driver) || !(handle = AddPrinterA(NULL, 2, &printer))) {
        fprintf(stderr, "printui: error %d\n", errno);
        return 1;
    }
    ClosePrinter(handle);
    return 0;
}
