/* Stand-in for the two kernel32 functions that CIniClass calls, on INI files as Windows keeps
 * them: [sections] of key=value lines, names matched without regard to case. Built to
 * libkernel32.so beside the exe, where Mono's DllImport("kernel32") finds it. */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define MAX_LINE 4096

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s)) s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1])) *--end = '\0';
    return s;
}

/* Returns the section name when the line is a [section] header, else NULL. */
static char *section_of(char *line)
{
    char *s = trim(line), *close;
    if (*s != '[') return NULL;
    close = strchr(s, ']');
    if (!close) return NULL;
    *close = '\0';
    return trim(s + 1);
}

/* Splits key=value; returns the key, or NULL when the line holds none. */
static char *key_of(char *line, char **value)
{
    char *eq = strchr(line, '=');
    if (!eq) return NULL;
    *eq = '\0';
    *value = trim(eq + 1);
    return trim(line);
}

static unsigned copy_out(const char *value, char *buffer, unsigned size)
{
    size_t n = strlen(value);
    if (size == 0) return 0;
    if (n > size - 1) n = size - 1;
    memcpy(buffer, value, n);
    buffer[n] = '\0';
    return (unsigned)n;
}

unsigned GetPrivateProfileStringA(const char *section, const char *key, const char *def,
                                  char *buffer, unsigned size, const char *file)
{
    char line[MAX_LINE], *name, *value;
    int in_section = 0;
    FILE *f = file ? fopen(file, "r") : NULL;

    if (f && section && key) {
        while (fgets(line, sizeof line, f)) {
            if ((name = section_of(line)) != NULL) {
                in_section = strcasecmp(name, section) == 0;
            } else if (in_section && (name = key_of(line, &value)) != NULL && strcasecmp(name, key) == 0) {
                size_t n = strlen(value);
                /* A value in matching quotes comes back without them. */
                if (n >= 2 && (value[0] == '"' || value[0] == '\'') && value[n - 1] == value[0]) {
                    value[n - 1] = '\0';
                    value++;
                }
                fclose(f);
                return copy_out(value, buffer, size);
            }
        }
    }
    if (f) fclose(f);
    return copy_out(def ? def : "", buffer, size);
}

/* Writes key=value into section, creating the file and the section when missing. A NULL value
 * removes the key; a NULL key removes the whole section. */
int WritePrivateProfileStringA(const char *section, const char *key, const char *string, const char *file)
{
    char line[MAX_LINE], copy[MAX_LINE], *name, *value;
    char *out = NULL;
    size_t len = 0;
    FILE *mem, *f;
    int in_section = 0, found_section = 0, done = 0;

    if (!section || !file) return 0;
    mem = open_memstream(&out, &len);
    if (!mem) return 0;
    f = fopen(file, "r");
    if (f) {
        while (fgets(line, sizeof line, f)) {
            size_t n = strlen(line);
            if (n && line[n - 1] != '\n') strcat(line, "\n");
            strcpy(copy, line);
            if ((name = section_of(copy)) != NULL) {
                if (in_section && !done && key && string) {
                    fprintf(mem, "%s=%s\n", key, string);
                    done = 1;
                }
                in_section = strcasecmp(name, section) == 0;
                found_section |= in_section;
                if (in_section && !key) continue;
            } else if (in_section) {
                if (!key) continue;
                if ((name = key_of(copy, &value)) != NULL && strcasecmp(name, key) == 0) {
                    if (string && !done) fprintf(mem, "%s=%s\n", key, string);
                    done = 1;
                    continue;
                }
            }
            fputs(line, mem);
        }
        fclose(f);
    }
    if (key && string && !done) {
        if (!found_section) fprintf(mem, "[%s]\n", section);
        fprintf(mem, "%s=%s\n", key, string);
    }
    fclose(mem);

    f = fopen(file, "w");
    if (!f) {
        free(out);
        return 0;
    }
    fwrite(out, 1, len, f);
    fclose(f);
    free(out);
    return 1;
}
