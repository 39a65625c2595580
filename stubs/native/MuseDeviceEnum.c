/* Stands in for MuseDeviceEnum.dll, the Muse driver's device enumeration that 024's MuseDelayAPI
   P/Invokes (FindMuseDevices). It lists the Muse delay boxes named in MUSE_STANDIN_DEVICES (comma
   separated: Classic, Mini, TI, BT, ME, Nomad; default "Classic"), each under the device path
   "\\?\muse#<name>#<n>", which dmuHelper's stand-in (stubs/native/dmuHelper.c) opens. Paths are
   UTF-16 (CharSet.Unicode), one per pathLength-character slot. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* 024's MuseDeviceType */
static const char *TYPE_NAMES[] = { "None", "Classic", "Mini", "TI", "BT", "ME", "Nomad" };

int FindMuseDevices(uint16_t *devPath, int pathLength, int *devType, int maxDev)
{
    const char *env = getenv("MUSE_STANDIN_DEVICES");
    char list[256];
    snprintf(list, sizeof list, "%s", env ? env : "Classic");
    int found = 0;
    for (char *save = NULL, *name = strtok_r(list, ",", &save); name && found < maxDev; name = strtok_r(NULL, ",", &save)) {
        for (int type = 1; type <= 6; type++) {
            if (strcmp(name, TYPE_NAMES[type]) != 0) continue;
            char path[64];
            snprintf(path, sizeof path, "\\\\?\\muse#%s#%d", name, found);
            uint16_t *slot = devPath + (size_t)found * pathLength;
            int i = 0;
            for (; path[i] && i < pathLength - 1; i++) slot[i] = (uint16_t)path[i];
            slot[i] = 0;
            devType[found++] = type;
        }
    }
    return found;
}
