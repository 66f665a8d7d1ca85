/*
 * Stand-in for the Windows device installer (setupapi.dll, including the CM_ functions it exports),
 * for WattPilot under mono on Linux. Exports the plain entry names mono looks up for the
 * CharSet.Auto imports in WattPilot/src/UsbConnectivityChecker/SetupAPI.cs; strings are UTF-8.
 *
 * Lists the device folder (the current working directory): one Ports-class device per
 * COM<n>.usbid file (one line, the device instance ID, e.g. USB\VID_10C4&PID_EA60\5ATT0001)
 * whose COM<n> symlink resolves (DIGCF_PRESENT; without it, every .usbid file counts).
 * Friendly name "<description> (COM<n>)". Each such device hangs below one USB root hub node,
 * which has no parent. Error codes go to errno as the Windows codes (GetLastWin32Error).
 *
 * Built by WattPilot/WattPilot.csproj off Windows (gcc -shared -fPIC -O2) and copied beside WattPilot.exe.
 */
#include <ctype.h>
#include <dirent.h>
#include <errno.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

typedef int BOOL;
typedef uint32_t DWORD;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;

typedef struct {
    DWORD cbSize;
    GUID ClassGuid;
    DWORD DevInst;
    uintptr_t Reserved;
} SP_DEVINFO_DATA;

#define DIGCF_PRESENT 0x2
#define SPDRP_FRIENDLYNAME 0xC
#define REG_SZ 1

#define ERROR_INVALID_DATA 13
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_USER_BUFFER 1784

#define CR_SUCCESS 0x00
#define CR_INVALID_POINTER 0x03
#define CR_INVALID_DEVNODE 0x05
#define CR_NO_SUCH_DEVNODE 0x0D
#define CR_BUFFER_SMALL 0x1A

/* GUID_DEVCLASS_PORTS {4D36E978-E325-11CE-BFC1-08002BE10318} */
static const GUID ports_class = { 0x4D36E978, 0xE325, 0x11CE, { 0xBF, 0xC1, 0x08, 0x00, 0x2B, 0xE1, 0x03, 0x18 } };

#define ROOT_HUB_ID "USB\\ROOT_HUB\\0"
#define CP210X_PREFIX "USB\\VID_10C4&PID_EA60\\"

/* Device nodes live for the whole process (DevInst = index + 1), so a DevInst stays valid
 * after its info set is destroyed, as on Windows. Node 1 is the root hub. */
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static char **nodes;
static DWORD node_count;

typedef struct { DWORD devinst; int port; char friendly[320]; } DEVICE;
typedef struct { DWORD magic; DWORD count; DEVICE dev[]; } DEVINFO_SET;
#define SET_MAGIC 0x53455450u

static DWORD node_for(const char *id)
{
    DWORD i;
    for (i = 0; i < node_count; i++)
        if (strcmp(nodes[i], id) == 0)
            return i + 1;
    char **grown = realloc(nodes, (node_count + 1) * sizeof(char *));
    if (!grown)
        return 0;
    nodes = grown;
    nodes[node_count] = strdup(id);
    if (!nodes[node_count])
        return 0;
    return ++node_count;
}

/* "COM<n>.usbid" -> n, else -1 */
static int port_of(const char *name)
{
    const char *p;
    if (strncmp(name, "COM", 3) != 0 || !isdigit((unsigned char)name[3]))
        return -1;
    for (p = name + 3; isdigit((unsigned char)*p); p++)
        ;
    if (strcmp(p, ".usbid") != 0 || p - name > 12)
        return -1;
    return atoi(name + 3);
}

static int by_port(const void *a, const void *b)
{
    return ((const DEVICE *)a)->port - ((const DEVICE *)b)->port;
}

static DEVINFO_SET *set_of(void *h)
{
    DEVINFO_SET *set = h;
    if (!set || set == (void *)-1 || set->magic != SET_MAGIC)
        return NULL;
    return set;
}

void *SetupDiGetClassDevs(const GUID *class_guid, const char *enumerator, void *hwnd, DWORD flags)
{
    DEVINFO_SET *set = calloc(1, sizeof(DEVINFO_SET));
    DIR *dir;
    struct dirent *e;
    (void)enumerator;
    (void)hwnd;

    if (!set)
        return (void *)-1;
    set->magic = SET_MAGIC;
    if (!class_guid || memcmp(class_guid, &ports_class, sizeof(GUID)) != 0)
        return set;
    dir = opendir(".");
    if (!dir)
        return set;

    pthread_mutex_lock(&lock);
    node_for(ROOT_HUB_ID);
    while ((e = readdir(dir)) != NULL) {
        int port = port_of(e->d_name);
        char link[16], id[256];
        struct stat st;
        FILE *f;
        DEVINFO_SET *grown;
        DEVICE *d;

        if (port < 0)
            continue;
        snprintf(link, sizeof link, "%.*s", (int)(strlen(e->d_name) - 6), e->d_name);
        if ((flags & DIGCF_PRESENT) && stat(link, &st) != 0)
            continue;
        f = fopen(e->d_name, "r");
        if (!f)
            continue;
        if (!fgets(id, sizeof id, f))
            id[0] = 0;
        fclose(f);
        id[strcspn(id, "\r\n")] = 0;
        if (!id[0])
            continue;

        grown = realloc(set, sizeof(DEVINFO_SET) + (set->count + 1) * sizeof(DEVICE));
        if (!grown)
            break;
        set = grown;
        d = &set->dev[set->count];
        d->devinst = node_for(id);
        if (!d->devinst)
            break;
        d->port = port;
        snprintf(d->friendly, sizeof d->friendly, "%s (%s)",
                 strncmp(id, CP210X_PREFIX, strlen(CP210X_PREFIX)) == 0
                     ? "Silicon Labs CP210x USB to UART Bridge" : "USB Serial Device",
                 link);
        set->count++;
    }
    pthread_mutex_unlock(&lock);
    closedir(dir);
    qsort(set->dev, set->count, sizeof(DEVICE), by_port);
    return set;
}

BOOL SetupDiEnumDeviceInfo(void *h, DWORD index, SP_DEVINFO_DATA *data)
{
    DEVINFO_SET *set = set_of(h);
    if (!set) {
        errno = ERROR_INVALID_HANDLE;
        return 0;
    }
    if (!data || data->cbSize != sizeof(SP_DEVINFO_DATA)) {
        errno = ERROR_INVALID_USER_BUFFER;
        return 0;
    }
    if (index >= set->count) {
        errno = ERROR_NO_MORE_ITEMS;
        return 0;
    }
    data->ClassGuid = ports_class;
    data->DevInst = set->dev[index].devinst;
    data->Reserved = 0;
    return 1;
}

BOOL SetupDiGetDeviceRegistryProperty(void *h, SP_DEVINFO_DATA *data, DWORD property, DWORD *reg_type,
                                      unsigned char *buffer, DWORD buffer_size, DWORD *required_size)
{
    DEVINFO_SET *set = set_of(h);
    const char *value = NULL;
    DWORD i, len;

    if (!set) {
        errno = ERROR_INVALID_HANDLE;
        return 0;
    }
    if (!data || data->cbSize != sizeof(SP_DEVINFO_DATA)) {
        errno = ERROR_INVALID_USER_BUFFER;
        return 0;
    }
    for (i = 0; i < set->count; i++)
        if (set->dev[i].devinst == data->DevInst && property == SPDRP_FRIENDLYNAME)
            value = set->dev[i].friendly;
    if (!value) {
        errno = ERROR_INVALID_DATA;
        return 0;
    }
    len = strlen(value) + 1;
    if (reg_type)
        *reg_type = REG_SZ;
    if (required_size)
        *required_size = len;
    if (!buffer || buffer_size < len) {
        errno = ERROR_INSUFFICIENT_BUFFER;
        return 0;
    }
    memcpy(buffer, value, len);
    return 1;
}

BOOL SetupDiDestroyDeviceInfoList(void *h)
{
    DEVINFO_SET *set = set_of(h);
    if (!set) {
        errno = ERROR_INVALID_HANDLE;
        return 0;
    }
    set->magic = 0;
    free(set);
    return 1;
}

int CM_Get_Device_ID(DWORD devinst, char *buffer, int buffer_len, int flags)
{
    int result = CR_SUCCESS;
    (void)flags;

    if (!buffer)
        return CR_INVALID_POINTER;
    pthread_mutex_lock(&lock);
    if (devinst == 0 || devinst > node_count)
        result = CR_INVALID_DEVNODE;
    else if (buffer_len <= 0 || strlen(nodes[devinst - 1]) >= (size_t)buffer_len)
        result = CR_BUFFER_SMALL;
    else
        strcpy(buffer, nodes[devinst - 1]);
    pthread_mutex_unlock(&lock);
    return result;
}

int CM_Get_Parent(DWORD *parent, DWORD devinst, int flags)
{
    int result = CR_SUCCESS;
    (void)flags;

    if (!parent)
        return CR_INVALID_POINTER;
    *parent = 0;
    pthread_mutex_lock(&lock);
    if (devinst == 0 || devinst > node_count)
        result = CR_INVALID_DEVNODE;
    else if (devinst == 1)
        result = CR_NO_SUCH_DEVNODE;
    else
        *parent = 1;
    pthread_mutex_unlock(&lock);
    return result;
}
