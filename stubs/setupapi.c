/* Stand-in for Windows' device installer calls (setupapi.dll): the USB devices connected are the
   lines of the file "devices" in the folder that STANDIN_DIR names, each a device interface path as
   Windows writes it, e.g. \\?\usb#vid_08a6&pid_0051#<serial>#{a5dcbf10-6530-11d2-901f-00c04fb951ed}.
   A call sets errno, which Mono reads as the last Win32 error: 0 when it succeeds. */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_NO_MORE_ITEMS 259
#define MAX_DEVICES 64
#define MAX_PATH 512

typedef struct { uint32_t Data1; uint16_t Data2, Data3; uint8_t Data4[8]; } GUID;
/* Pack 1, as Win32.cs lays them out. */
typedef struct __attribute__((packed)) { int32_t Size; GUID InterfaceClassGuid; int32_t Flags; uintptr_t Reserved; } SP_DEVICE_INTERFACE_DATA;
typedef struct __attribute__((packed)) { int32_t Size; char DevicePath[1]; } SP_DEVICE_INTERFACE_DETAIL_DATA;

/* The device information set: the paths of the devices that expose the interface class asked for. */
typedef struct { int n; char path[MAX_DEVICES][MAX_PATH]; } device_set;

void *SetupDiGetClassDevsA(const GUID *g, const char *Enumerator, void *hwndParent, uint32_t Flags)
{
    char file[4096], guid[40];
    const char *dir = getenv("STANDIN_DIR");
    device_set *set = calloc(1, sizeof *set);
    snprintf(guid, sizeof guid, "#{%08x-%04x-%04x-%02x%02x-%02x%02x%02x%02x%02x%02x}", g->Data1, g->Data2, g->Data3,
             g->Data4[0], g->Data4[1], g->Data4[2], g->Data4[3], g->Data4[4], g->Data4[5], g->Data4[6], g->Data4[7]);
    snprintf(file, sizeof file, "%s/devices", dir ? dir : ".");
    FILE *f = fopen(file, "r");
    while (f && set->n < MAX_DEVICES && fgets(set->path[set->n], MAX_PATH, f)) {
        char *path = set->path[set->n];
        size_t len = strcspn(path, "\r\n");
        path[len] = 0;
        if (len > strlen(guid) && strcasecmp(path + len - strlen(guid), guid) == 0) set->n++;
    }
    if (f) fclose(f);
    errno = 0;
    return set;
}

int SetupDiEnumDeviceInterfaces(device_set *set, uint32_t DeviceInfoData, const GUID *g, uint32_t MemberIndex,
                                SP_DEVICE_INTERFACE_DATA *data)
{
    if (MemberIndex >= (uint32_t)set->n) { errno = ERROR_NO_MORE_ITEMS; return 0; }
    data->InterfaceClassGuid = *g;
    data->Flags = 1; /* SPINT_ACTIVE */
    data->Reserved = MemberIndex + 1;
    errno = 0;
    return 1;
}

int SetupDiGetDeviceInterfaceDetailA(device_set *set, SP_DEVICE_INTERFACE_DATA *data,
                                     SP_DEVICE_INTERFACE_DETAIL_DATA *detail, int32_t size, int32_t *required,
                                     void *DeviceInfoData)
{
    const char *path = set->path[data->Reserved - 1];
    int32_t needed = sizeof detail->Size + strlen(path) + 1;
    if (required) *required = needed;
    if (size < needed) { errno = ERROR_INSUFFICIENT_BUFFER; return 0; }
    strcpy(detail->DevicePath, path);
    errno = 0;
    return 1;
}

int SetupDiDestroyDeviceInfoList(device_set *set)
{
    free(set);
    errno = 0;
    return 1;
}
