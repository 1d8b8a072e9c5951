/*
 * Stand-in for Kernel32.dll on Linux (bin/libKernel32.so): FindFirstFile, FindNextFile and FindClose list
 * a real folder with a Windows wildcard ("*.*" is everything, letters match in any case), "." and ".."
 * included as on Windows. WIN32_FIND_DATA is laid out as Mono marshals the C# struct with CharSet.Auto:
 * UTF-8 char arrays of MAX_PATH and 14 bytes. Handles are small ints, as the C# declares them.
 * GetPrivateProfileString and WritePrivateProfileString read and write a real INI file.
 * GetCurrentProcessId, OpenProcess (the handle is the process id), CloseHandle and FormatMessage serve
 * ShutDownHelper; LoadLibrary of a Windows DLL fails here (0), so GetProcAddress and FreeLibrary have nothing to do.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <dirent.h>
#include <errno.h>
#include <fnmatch.h>
#include <signal.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <unistd.h>

#define MAX_PATH 260
#define MAX_SEARCHES 256
#define FILE_ATTRIBUTE_DIRECTORY 16
#define FILE_ATTRIBUTE_NORMAL 128

typedef struct { uint32_t low, high; } FILETIME;

typedef struct {
	uint32_t dwFileAttributes;
	FILETIME ftCreationTime, ftLastAccessTime, ftLastWriteTime;
	uint32_t nFileSizeHigh, nFileSizeLow, dwReserved0, dwReserved1;
	char cFileName[MAX_PATH];
	char cAlternateFileName[14];
} WIN32_FIND_DATA;

typedef struct {
	DIR *dir;
	char folder[4096];
	char pattern[MAX_PATH];
} Search;

static Search *searches[MAX_SEARCHES];

static FILETIME ToFileTime(time_t t)
{
	uint64_t ticks = ((uint64_t)t + 11644473600ULL) * 10000000ULL;
	FILETIME ft = { (uint32_t)ticks, (uint32_t)(ticks >> 32) };
	return ft;
}

/* Fills data with the next entry that matches the pattern; 0 when there is none. */
static int Next(Search *s, WIN32_FIND_DATA *data)
{
	struct dirent *entry;
	while ((entry = readdir(s->dir)) != NULL) {
		if (fnmatch(s->pattern, entry->d_name, FNM_CASEFOLD) != 0)
			continue;
		char path[8192];
		struct stat st;
		snprintf(path, sizeof path, "%s/%s", s->folder, entry->d_name);
		if (stat(path, &st) != 0)
			continue;
		memset(data, 0, sizeof *data);
		data->dwFileAttributes = S_ISDIR(st.st_mode) ? FILE_ATTRIBUTE_DIRECTORY : FILE_ATTRIBUTE_NORMAL;
		data->ftCreationTime = ToFileTime(st.st_ctime);
		data->ftLastAccessTime = ToFileTime(st.st_atime);
		data->ftLastWriteTime = ToFileTime(st.st_mtime);
		data->nFileSizeHigh = (uint32_t)((uint64_t)st.st_size >> 32);
		data->nFileSizeLow = (uint32_t)st.st_size;
		strncpy(data->cFileName, entry->d_name, MAX_PATH - 1);
		return 1;
	}
	return 0;
}

int FindFirstFile(const char *fileName, WIN32_FIND_DATA *data)
{
	if (fileName == NULL)
		return -1;
	Search *s = calloc(1, sizeof *s);
	strncpy(s->folder, fileName, sizeof s->folder - 1);
	for (char *c = s->folder; *c; c++)
		if (*c == '\\')
			*c = '/';
	char *slash = strrchr(s->folder, '/');
	const char *pattern = slash ? slash + 1 : s->folder;
	strncpy(s->pattern, strcmp(pattern, "*.*") == 0 ? "*" : pattern, MAX_PATH - 1);
	if (slash == s->folder)
		s->folder[1] = '\0';
	else if (slash)
		*slash = '\0';
	else
		strcpy(s->folder, ".");
	s->dir = opendir(s->folder);
	if (s->dir == NULL || !Next(s, data)) {
		if (s->dir)
			closedir(s->dir);
		free(s);
		return -1;
	}
	/* Scans may run on several threads: a slot is taken atomically. */
	for (int h = 0; h < MAX_SEARCHES; h++)
		if (__sync_bool_compare_and_swap(&searches[h], NULL, s))
			return h;
	closedir(s->dir);
	free(s);
	return -1;
}

int FindNextFile(int h, WIN32_FIND_DATA *data)
{
	if (h < 0 || h >= MAX_SEARCHES || searches[h] == NULL)
		return 0;
	return Next(searches[h], data);
}

int FindClose(int h)
{
	if (h < 0 || h >= MAX_SEARCHES || searches[h] == NULL)
		return 0;
	closedir(searches[h]->dir);
	free(searches[h]);
	searches[h] = NULL;
	return 1;
}

/* ---- INI files (GetPrivateProfileString, WritePrivateProfileString) ---- */

#define INI_LINE 1024

/* Copies s without surrounding blanks into out (at most n bytes with the terminator). */
static void trim_copy(const char *s, size_t len, char *out, size_t n)
{
	while (len > 0 && isspace((unsigned char)*s)) { s++; len--; }
	while (len > 0 && isspace((unsigned char)s[len - 1])) len--;
	if (len >= n) len = n - 1;
	memcpy(out, s, len);
	out[len] = '\0';
}

/* Reads "[name]" into name; returns 1 when the line is a section header. */
static int ini_section(const char *line, char *name, size_t n)
{
	const char *open = strchr(line, '['), *close = open ? strchr(open, ']') : NULL;
	if (open == NULL || close == NULL)
		return 0;
	trim_copy(open + 1, (size_t)(close - open - 1), name, n);
	return 1;
}

/* Splits "key=value"; returns 1 when the line holds a key. */
static int ini_entry(const char *line, char *key, char *value, size_t n)
{
	const char *eq = strchr(line, '=');
	if (eq == NULL)
		return 0;
	trim_copy(line, (size_t)(eq - line), key, n);
	trim_copy(eq + 1, strlen(eq + 1), value, n);
	return 1;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
	char *buffer, int size, const char *file)
{
	char line[INI_LINE], name[INI_LINE], k[INI_LINE], v[INI_LINE];
	const char *result = def ? def : "";
	int in_section = 0;
	FILE *f = file ? fopen(file, "r") : NULL;
	if (f != NULL) {
		while (fgets(line, sizeof line, f) != NULL) {
			if (ini_section(line, name, sizeof name))
				in_section = strcasecmp(name, section) == 0;
			else if (in_section && ini_entry(line, k, v, sizeof k) && strcasecmp(k, key) == 0) {
				result = v;
				break;
			}
		}
		fclose(f);
	}
	if (buffer == NULL || size <= 0)
		return 0;
	snprintf(buffer, (size_t)size, "%s", result);
	return (int)strlen(buffer);
}

int WritePrivateProfileString(const char *section, const char *key, const char *value,
	const char *file)
{
	char line[INI_LINE], name[INI_LINE], k[INI_LINE], v[INI_LINE];
	char *text = NULL;
	size_t length = 0;
	int in_section = 0, section_found = 0, written = 0;
	FILE *out = open_memstream(&text, &length);
	FILE *f = fopen(file, "r");
	if (out == NULL)
		return 0;
	if (f != NULL) {
		while (fgets(line, sizeof line, f) != NULL) {
			if (ini_section(line, name, sizeof name)) {
				/* Leaving the section without having met the key: add it at its end. */
				if (in_section && !written && value != NULL) {
					fprintf(out, "%s=%s\n", key, value);
					written = 1;
				}
				in_section = strcasecmp(name, section) == 0;
				section_found |= in_section;
			} else if (in_section && ini_entry(line, k, v, sizeof k) && strcasecmp(k, key) == 0) {
				if (value != NULL && !written)
					fprintf(out, "%s=%s\n", key, value);
				written = 1;
				continue;
			}
			fputs(line, out);
			if (line[strlen(line) - 1] != '\n')
				fputc('\n', out);
		}
		fclose(f);
	}
	if (!written && value != NULL) {
		if (!section_found)
			fprintf(out, "[%s]\n", section);
		fprintf(out, "%s=%s\n", key, value);
	}
	fclose(out);
	f = fopen(file, "w");
	if (f != NULL) {
		fwrite(text, 1, length, f);
		fclose(f);
	}
	free(text);
	return f != NULL;
}

/* ---- Processes, handles and messages (ShutDownHelper), libraries (COMHelper) ---- */

int GetCurrentProcessId(void)
{
	return (int)getpid();
}

/* The handle of a process is its id; 0 when no such process exists. */
int OpenProcess(int access, int inherit, int pid)
{
	(void)access; (void)inherit;
	return pid > 0 && (kill(pid, 0) == 0 || errno == EPERM) ? pid : 0;
}

int CloseHandle(int handle)
{
	return handle != 0;
}

/* Linux has no Win32 message table: the message names the error's number. */
int FormatMessage(int flags, void *source, int messageId, int languageId, char *buffer, int size, void *arguments)
{
	(void)flags; (void)source; (void)languageId; (void)arguments;
	if (buffer == NULL || size <= 0)
		return 0;
	snprintf(buffer, (size_t)size, "Win32 error %d", messageId);
	return (int)strlen(buffer);
}

static int error_mode;

int SetErrorMode(int mode)
{
	int previous = error_mode;
	error_mode = mode;
	return previous;
}

/* A Windows DLL cannot be loaded here: LoadLibrary fails, so there is nothing to look up or free. */
int LoadLibrary(const char *fileName)
{
	(void)fileName;
	return 0;
}

int GetProcAddress(int module, const char *procName)
{
	(void)module; (void)procName;
	return 0;
}

int FreeLibrary(int module)
{
	(void)module;
	return 0;
}
