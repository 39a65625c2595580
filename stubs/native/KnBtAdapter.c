/* Stands in for KnBtAdapter.dll, the Bluetooth PTT service adapter that 020's PTTProvider drives.
   Discovery finds the two handsets in range below; the session holds the devices added to it, and
   each command is answered through the session callback with the events of the devices concerned,
   the way the adapter reports its handsets. Every call returns 0 on success, -1 on failure, and
   logs a line through the logger set by BtSrvcSetLogger. */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

typedef struct
{
    int64_t Address;
    uint16_t Name[40];
    int32_t Role;
} BtSrvcDevice;

typedef struct
{
    BtSrvcDevice *FromDevice;
    int32_t error;
} BtSrvcCBArgs;

typedef void (*BtSrvcCallback)(int32_t eventId, BtSrvcCBArgs args);
typedef void (*BtSrvcLogCallback)(const char *text);

enum { BT_SESSION_STARTED, BT_SESSION_ENDED, BT_TARGET_SELECTED, BT_PTT_DOWN, BT_PTT_UP,
       BT_TALK_PERMITTED, BT_TARGET_FIRST_PKT_RCVD, BT_TALK_BURST_ENDED, BT_CALL_ENDED };

#define MAX_DEVICES 8

static const struct { int64_t address; const char *name; } inRange[] =
{
    { 0x001122334450LL, "PTT Handset 1" },
    { 0x001122334451LL, "PTT Handset 2" },
};

static BtSrvcDevice discovered[MAX_DEVICES];
static int discoveredCount;
static BtSrvcDevice session[MAX_DEVICES];
static int sessionCount;
static int active = -1;
static BtSrvcCallback callback;
static BtSrvcLogCallback logger;

static int Log(const char *what, const BtSrvcDevice *device, int result)
{
    char text[128];
    if (logger)
    {
        snprintf(text, sizeof text, "KnBtAdapter %s %llX: %d", what,
                 device ? (unsigned long long)device->Address : 0ULL, result);
        logger(text);
    }
    return result;
}

static void Raise(int eventId, BtSrvcDevice *from)
{
    BtSrvcCBArgs args = { from, 0 };
    if (callback)
        callback(eventId, args);
}

static int Find(const BtSrvcDevice *device)
{
    for (int i = 0; device && i < sessionCount; i++)
        if (session[i].Address == device->Address)
            return i;
    return -1;
}

int64_t DiscoverBtSrvcDevices(void)
{
    discoveredCount = 0;
    for (size_t i = 0; i < sizeof inRange / sizeof inRange[0]; i++)
    {
        BtSrvcDevice *d = &discovered[discoveredCount++];
        memset(d, 0, sizeof *d);
        d->Address = inRange[i].address;
        for (int c = 0; inRange[i].name[c] && c < 39; c++)
            d->Name[c] = (uint16_t)inRange[i].name[c];
        d->Role = 1; /* SOURCE */
    }
    return Log("discovered", NULL, discoveredCount);
}

int GetDiscoveredDevicesCount(void)
{
    return discoveredCount;
}

int GetDiscoveredDevice(BtSrvcDevice *device, int index)
{
    if (!device || index < 0 || index >= discoveredCount)
        return Log("get discovered device", NULL, -1);
    *device = discovered[index];
    return 0;
}

int AddBtSrvcDevice(const BtSrvcDevice *device)
{
    int i = Find(device);
    if (!device || (i < 0 && sessionCount == MAX_DEVICES))
        return Log("add device", device, -1);
    session[i < 0 ? sessionCount++ : i] = *device;
    return Log("add device", device, 0);
}

int RemoveBtSrvcDevice(const BtSrvcDevice *device)
{
    int i = Find(device);
    if (i < 0)
        return Log("remove device", device, -1);
    memmove(&session[i], &session[i + 1], (sessionCount - i - 1) * sizeof session[0]);
    sessionCount--;
    active = active == i ? -1 : active > i ? active - 1 : active;
    return Log("remove device", device, 0);
}

int BtSrvcStartSession(BtSrvcCallback sessionCallback)
{
    if (!sessionCallback || sessionCount == 0)
        return Log("start session", NULL, -1);
    callback = sessionCallback;
    for (int i = 0; i < sessionCount; i++)
        Raise(BT_SESSION_STARTED, &session[i]);
    return Log("start session", NULL, 0);
}

int BtSrvcEndSession(void)
{
    if (!callback)
        return Log("end session", NULL, -1);
    for (int i = 0; i < sessionCount; i++)
        Raise(BT_SESSION_ENDED, &session[i]);
    callback = NULL;
    active = -1;
    return Log("end session", NULL, 0);
}

int BtSrvcSetActiveDevice(const BtSrvcDevice *device)
{
    int i = Find(device);
    if (i < 0)
        return Log("set active device", device, -1);
    active = i;
    return Log("set active device", device, 0);
}

int BtSrvcSendSelectTarget(int targetType)
{
    if (!callback || active < 0 || targetType < 0 || targetType > 1)
        return Log("select target", NULL, -1);
    Raise(BT_TARGET_SELECTED, &session[active]);
    return Log("select target", &session[active], 0);
}

/* The active handset gets the floor; the other session devices receive its first packet. */
int BtSrvcSendPttDown(void)
{
    if (!callback || active < 0)
        return Log("PTT down", NULL, -1);
    Raise(BT_PTT_DOWN, &session[active]);
    Raise(BT_TALK_PERMITTED, &session[active]);
    for (int i = 0; i < sessionCount; i++)
        if (i != active)
            Raise(BT_TARGET_FIRST_PKT_RCVD, &session[i]);
    return Log("PTT down", &session[active], 0);
}

int BtSrvcSendPttUp(void)
{
    if (!callback || active < 0)
        return Log("PTT up", NULL, -1);
    Raise(BT_PTT_UP, &session[active]);
    Raise(BT_TALK_BURST_ENDED, &session[active]);
    return Log("PTT up", &session[active], 0);
}

int BtSrvcSendEndCall(void)
{
    if (!callback || active < 0)
        return Log("end call", NULL, -1);
    for (int i = 0; i < sessionCount; i++)
        Raise(BT_CALL_ENDED, &session[i]);
    return Log("end call", &session[active], 0);
}

int BtSrvcSetLogger(BtSrvcLogCallback logCallback)
{
    logger = logCallback;
    return 0;
}
