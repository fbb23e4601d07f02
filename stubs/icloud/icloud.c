/* Stand-in for the game's iOS iCloud plug-in (the five functions ICloudManager imports from "__Internal").
 * Values are kept in $UNITY_PERSISTENT_DATA_PATH/icloud.txt (else ./icloud.txt), one "key<TAB>value"
 * record per line, with backslash, tab, CR and LF escaped. The save lives under the key "save".
 * Answers go through the engine stand-in's UnitySendMessage, handed over by UnityStandIn_SetSendMessage. */
#define _POSIX_C_SOURCE 200809L
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef void (*send_fn)(const char *obj, const char *method, const char *arg);
static send_fn send_message;

void UnityStandIn_SetSendMessage(send_fn fn) { send_message = fn; }

static void send(const char *method, const char *arg) {
    if (send_message) send_message("ICloudManager", method, arg ? arg : "");
}

static char *file_path(void) {
    const char *dir = getenv("UNITY_PERSISTENT_DATA_PATH");
    if (!dir || !*dir) dir = ".";
    char *p = malloc(strlen(dir) + 12);
    sprintf(p, "%s/icloud.txt", dir);
    return p;
}

static void escape_to(FILE *f, const char *s) {
    for (; *s; s++) {
        switch (*s) {
        case '\\': fputs("\\\\", f); break;
        case '\t': fputs("\\t", f); break;
        case '\n': fputs("\\n", f); break;
        case '\r': fputs("\\r", f); break;
        default: fputc(*s, f);
        }
    }
}

static void unescape(char *s) {
    char *o = s;
    for (; *s; s++) {
        if (*s == '\\' && s[1]) {
            s++;
            *o++ = *s == 't' ? '\t' : *s == 'n' ? '\n' : *s == 'r' ? '\r' : *s;
        } else *o++ = *s;
    }
    *o = 0;
}

/* Returns the stored value of key (malloc'd, caller frees) or NULL. */
static char *lookup(const char *key) {
    char *path = file_path(), *line = NULL, *found = NULL;
    size_t cap = 0;
    FILE *f = fopen(path, "r");
    free(path);
    if (!f) return NULL;
    while (!found && getline(&line, &cap, f) != -1) {
        line[strcspn(line, "\n")] = 0;
        char *tab = strchr(line, '\t');
        if (!tab) continue;
        *tab = 0;
        unescape(line);
        if (strcmp(line, key) == 0) { unescape(tab + 1); found = strdup(tab + 1); }
    }
    free(line);
    fclose(f);
    return found;
}

/* Rewrites the file with key set to value, other records kept as they were. */
static void store(const char *key, const char *value) {
    char *path = file_path(), *tmp = malloc(strlen(path) + 5), *line = NULL;
    size_t cap = 0;
    sprintf(tmp, "%s.tmp", path);
    FILE *in = fopen(path, "r"), *out = fopen(tmp, "w");
    if (!out) { if (in) fclose(in); free(path); free(tmp); return; }
    while (in && getline(&line, &cap, in) != -1) {
        char *tab = strchr(line, '\t');
        if (!tab) continue;
        *tab = 0;
        char *k = strdup(line);
        unescape(k);
        int same = strcmp(k, key) == 0;
        free(k);
        *tab = '\t';
        if (!same) fputs(line, out);
    }
    escape_to(out, key);
    fputc('\t', out);
    escape_to(out, value ? value : "");
    fputc('\n', out);
    if (in) fclose(in);
    fclose(out);
    rename(tmp, path);
    free(line); free(path); free(tmp);
}

void iCloudInit(void) {}

void iCloudSaveData(const char *data) { store("save", data); }

void iCloudLadData(void) {
    char *v = lookup("save");
    send("SetLog", v);
    free(v);
}

void setString(const char *key, const char *msg) { if (key) store(key, msg); }

void getString(const char *key) {
    char *v = key ? lookup(key) : NULL;
    send("GetStringIOS", v);
    free(v);
}
