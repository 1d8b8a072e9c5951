/*
 * Stand-in for Powrprof.dll on Linux (bin/libPowrprof.so). SetSuspendState never suspends or
 * hibernates this machine: it reports that it was asked, as a line
 * "SetSuspendState <hibernate> <force>" appended to the file named by SWK_POWER_LOG (stderr when
 * that is unset), and succeeds.
 */
#include <stdio.h>
#include <stdlib.h>

int SetSuspendState(int hibernate, int force, int disableWakeEvent)
{
	(void)disableWakeEvent;
	const char *name = getenv("SWK_POWER_LOG");
	FILE *f = name != NULL ? fopen(name, "a") : NULL;
	fprintf(f != NULL ? f : stderr, "SetSuspendState %d %d\n", hibernate, force);
	if (f != NULL)
		fclose(f);
	return 1;
}
