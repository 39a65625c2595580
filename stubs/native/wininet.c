/* Stands in for wininet.dll (Windows Internet API): only InternetGetConnectedState, which
 * InternetConnection.IsConnectedToInternet calls. This machine counts as connected when the
 * kernel routing table (/proc/net/route) holds a default route on an interface that is up;
 * the flags then say LAN, otherwise offline. */
#include <stdio.h>

#define INTERNET_CONNECTION_LAN 0x02
#define INTERNET_CONNECTION_OFFLINE 0x20
#define RTF_UP 0x0001

int InternetGetConnectedState(int *description, int reserved)
{
    char line[256], iface[64];
    unsigned long destination, gateway;
    unsigned int flags;
    int connected = 0;
    FILE *routes = fopen("/proc/net/route", "r");

    (void)reserved;
    if (routes != NULL) {
        fgets(line, sizeof line, routes); /* column titles */
        while (!connected && fgets(line, sizeof line, routes) != NULL) {
            if (sscanf(line, "%63s %lx %lx %x", iface, &destination, &gateway, &flags) == 4
                && destination == 0 && (flags & RTF_UP)) {
                connected = 1;
            }
        }
        fclose(routes);
    }
    if (description != NULL) {
        *description = connected ? INTERNET_CONNECTION_LAN : INTERNET_CONNECTION_OFFLINE;
    }
    return connected;
}
