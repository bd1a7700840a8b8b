/*
 * Stand-in for supportedinlets.dll, the instrument software's native inlet library, which can't be
 * had here. It reads the inlet configuration from the key=value text file named by the environment
 * variable SUPPORTEDINLETS_CONFIG (keys Pump, Autosampler, Detector1, Detector2, GC and Filter), on
 * first use and again on ReInitialise only. InletClassLibrary.dll.config maps the entry points to it.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum { PUMP, AUTOSAMPLER, DETECTOR1, DETECTOR2, GC, FILTER, KEYS };

static const char *keys[KEYS] = { "Pump", "Autosampler", "Detector1", "Detector2", "GC", "Filter" };
static char values[KEYS][256];
static int loaded = 0;

/* Read the configuration again; without a readable file every value is blank */
void ReInitialise(void)
{
	const char *path = getenv("SUPPORTEDINLETS_CONFIG");
	FILE *file = path ? fopen(path, "r") : NULL;
	char line[512];
	int i;

	memset(values, 0, sizeof values);
	loaded = 1;
	if (!file)
		return;

	while (fgets(line, sizeof line, file))
	{
		char *value = strchr(line, '=');

		if (!value)
			continue;
		*value++ = '\0';
		value[strcspn(value, "\r\n")] = '\0';
		for (i = 0; i < KEYS; ++i)
			if (strcmp(line, keys[i]) == 0)
				snprintf(values[i], sizeof values[i], "%s", value);
	}
	fclose(file);
}

static const char *Value(int key)
{
	if (!loaded)
		ReInitialise();
	return values[key];
}

const char *GetPumpName(void) { return Value(PUMP); }
const char *GetAutosamplerName(void) { return Value(AUTOSAMPLER); }
const char *GetDetector1Name(void) { return Value(DETECTOR1); }
const char *GetDetector2Name(void) { return Value(DETECTOR2); }
int IsPumpGC(void) { return strcmp(Value(GC), "1") == 0; }
const char *GetFilenameFilter(void) { return Value(FILTER); }

/* The run length in minutes written in a method file as <RunLength>12.5</RunLength>, else 0 */
float GetRunLength(const char *filename)
{
	static const char tag[] = "<RunLength>";
	FILE *file = fopen(filename, "rb");
	char *text, *found;
	long size;
	float minutes = 0;

	if (!file)
		return 0;
	fseek(file, 0, SEEK_END);
	size = ftell(file);
	rewind(file);
	text = calloc(size + 1, 1);
	if (fread(text, 1, size, file) == (size_t)size && (found = strstr(text, tag)))
		minutes = strtof(found + strlen(tag), NULL);
	free(text);
	fclose(file);
	return minutes;
}
