/*
 * Stand-in for User32.dll on Linux (bin/libUser32.so). ExitWindowsEx never logs off, restarts or
 * shuts down this machine: it reports that it was asked, with its flags, as a line
 * "ExitWindowsEx <flags>" appended to the file named by SWK_POWER_LOG (stderr when that is unset),
 * and succeeds. CallWindowProc has no window procedure to call here and returns 0.
 */
#include <stdio.h>
#include <stdlib.h>

int ExitWindowsEx(int flags, int reserved)
{
	(void)reserved;
	const char *name = getenv("SWK_POWER_LOG");
	FILE *f = name != NULL ? fopen(name, "a") : NULL;
	fprintf(f != NULL ? f : stderr, "ExitWindowsEx %d\n", flags);
	if (f != NULL)
		fclose(f);
	return 1;
}

int CallWindowProc(int proc, int hwnd, int msg, int wParam, int lParam)
{
	(void)proc; (void)hwnd; (void)msg; (void)wParam; (void)lParam;
	return 0;
}
