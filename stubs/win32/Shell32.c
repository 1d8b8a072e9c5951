/* Stand-in for Shell32.dll on Linux: ShellExecute starts the named file for real.
   A managed .exe runs under mono, any other file opens with xdg-open. */
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>
#include <sys/wait.h>

static int ends_with_exe(const char *path)
{
	size_t n = strlen(path);
	return n > 4 && strcasecmp(path + n - 4, ".exe") == 0;
}

/* Runs argv detached (double fork), so the caller neither waits for it nor leaves a zombie. */
static int spawn(const char *dir, char *const argv[])
{
	pid_t pid = fork();
	if (pid < 0)
		return 0;
	if (pid == 0) {
		if (fork() == 0) {
			setsid();
			if (dir != NULL && *dir != '\0' && chdir(dir) != 0)
				_exit(127);
			execvp(argv[0], argv);
			_exit(127);
		}
		_exit(0);
	}
	waitpid(pid, NULL, 0);
	return 1;
}

int ShellExecute(void *hwnd, const char *operation, const char *file,
	const char *parameters, const char *directory, int show)
{
	(void)hwnd; (void)operation; (void)show;
	if (file == NULL || *file == '\0')
		return 2; /* ERROR_FILE_NOT_FOUND */
	char *argv[5];
	int argc = 0;
	if (ends_with_exe(file)) {
		argv[argc++] = "mono";
		argv[argc++] = (char *)file;
	} else {
		argv[argc++] = "xdg-open";
		argv[argc++] = (char *)file;
	}
	if (parameters != NULL && *parameters != '\0')
		argv[argc++] = (char *)parameters;
	argv[argc] = NULL;
	/* Like ShellExecute, a value above 32 is success. */
	return spawn(directory, argv) ? 42 : 31;
}
