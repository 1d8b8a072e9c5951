/*
 * Stand-in for Advapi32.dll on Linux (bin/libAdvapi32.so): the shutdown privilege calls. Linux has
 * no access tokens, so OpenProcessToken hands back the process handle as the token,
 * LookupPrivilegeValue knows SeShutdownPrivilege (LUID 19, as on Windows) and AdjustTokenPrivileges
 * succeeds without changing anything.
 */
#include <stdint.h>
#include <string.h>

typedef struct { int32_t low, high; } LUID;

int OpenProcessToken(int process, int access, intptr_t *token)
{
	(void)access;
	if (process == 0 || token == NULL)
		return 0;
	*token = process;
	return 1;
}

int LookupPrivilegeValue(const char *systemName, const char *name, LUID *luid)
{
	(void)systemName;
	if (name == NULL || luid == NULL || strcmp(name, "SeShutdownPrivilege") != 0)
		return 0;
	luid->low = 19;
	luid->high = 0;
	return 1;
}

int AdjustTokenPrivileges(intptr_t token, int disableAll, void *newState, int length, void *previousState, int *returnLength)
{
	(void)disableAll; (void)newState; (void)length; (void)previousState; (void)returnLength;
	return token != 0;
}
