/* Stand-in for WinINet.dll on Linux: InternetGetConnectedState reports a LAN connection when the
   machine has a network interface that is up. Loopback counts, since the product service stand-in
   listens on 127.0.0.1. */
#include <ifaddrs.h>
#include <net/if.h>
#include <stddef.h>

#define INTERNET_CONNECTION_LAN 0x2

int InternetGetConnectedState(int *flags, int reserved)
{
	struct ifaddrs *list, *item;
	int connected = 0;
	(void)reserved;
	if (getifaddrs(&list) == 0) {
		for (item = list; item != NULL && !connected; item = item->ifa_next)
			connected = (item->ifa_flags & IFF_UP) != 0;
		freeifaddrs(list);
	}
	if (flags != NULL)
		*flags = connected ? INTERNET_CONNECTION_LAN : 0;
	return connected;
}
