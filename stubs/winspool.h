/* Stand-in for the Windows print spooler's header: the structures and calls of winspool.drv that the
   stand-ins use, laid out as Win32.cs declares them (ANSI strings). */
#include <stdint.h>

typedef struct {
    char *pServerName, *pPrinterName, *pShareName, *pPortName, *pDriverName, *pComment, *pLocation;
    void *pDevMode;
    char *pSepFile, *pPrintProcessor, *pDatatype, *pParameters;
    void *pSecurityDescriptor;
    uint32_t Attributes, Priority, DefaultPriority, StartTime, UntilTime, Status, cJobs, AveragePPM;
} PRINTER_INFO_2;

typedef struct {
    uint32_t cVersion;
    char *pName, *pEnvironment, *pDriverPath, *pDataFile, *pConfigFile;
} DRIVER_INFO_2;

void *AddPrinterA(const char *pName, uint32_t Level, PRINTER_INFO_2 *pPrinter);
int AddPrinterDriverA(const char *pName, uint32_t Level, DRIVER_INFO_2 *pDriverInfo);
int ClosePrinter(void *hPrinter);
