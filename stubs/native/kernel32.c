/* Stand-in for the profile functions of the Windows kernel32.dll under Mono, where they don't
   exist: GetPrivateProfileString and WritePrivateProfileString on an INI file of
   "[section]" and "key=value" lines. Section and key names match without regard to case. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

static char *read_all(const char *path)
{
    FILE *f = fopen(path, "rb");
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    long n = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *buf = malloc(n + 1);
    n = (long)fread(buf, 1, n, f);
    buf[n] = 0;
    fclose(f);
    return buf;
}

static const char *skip_blank(const char *s)
{
    while (*s == ' ' || *s == '\t') s++;
    return s;
}

/* Length of the name before the delimiter, blanks at its end left out. */
static size_t name_len(const char *s, const char *end)
{
    while (end > s && (end[-1] == ' ' || end[-1] == '\t')) end--;
    return (size_t)(end - s);
}

static int same(const char *s, size_t n, const char *name)
{
    return strlen(name) == n && strncasecmp(s, name, n) == 0;
}

/* If the line is "[name]", returns 1 and sets *s and *n to the name. */
static int section_line(const char *line, const char *eol, const char **s, size_t *n)
{
    line = skip_blank(line);
    const char *close = memchr(line, ']', (size_t)(eol - line));
    if (*line != '[' || !close) return 0;
    *s = skip_blank(line + 1);
    *n = name_len(*s, close);
    return 1;
}

/* If the line is "key=value", returns 1 and sets the key and where its value starts. */
static int key_line(const char *line, const char *eol, const char **k, size_t *n, const char **val)
{
    line = skip_blank(line);
    const char *eq = memchr(line, '=', (size_t)(eol - line));
    if (!eq || *line == ';' || *line == '[') return 0;
    *k = line;
    *n = name_len(line, eq);
    *val = skip_blank(eq + 1);
    return 1;
}

static const char *line_end(const char *p)
{
    const char *e = strchr(p, '\n');
    return e ? e : p + strlen(p);
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *ret, int size, const char *path)
{
    const char *value = def ? def : "";
    size_t len = strlen(value);
    char *buf = path ? read_all(path) : NULL;
    if (buf && section && key) {
        int in = 0;
        for (const char *p = buf; *p; ) {
            const char *eol = line_end(p), *s, *v;
            size_t n;
            if (section_line(p, eol, &s, &n)) in = same(s, n, section);
            else if (in && key_line(p, eol, &s, &n, &v) && same(s, n, key)) {
                value = v;
                len = name_len(v, (eol > v && eol[-1] == '\r') ? eol - 1 : eol);
                break;
            }
            p = *eol ? eol + 1 : eol;
        }
    }
    if (size <= 0) { free(buf); return 0; }
    if (len > (size_t)size - 1) len = (size_t)size - 1;
    memcpy(ret, value, len);
    ret[len] = 0;
    free(buf);
    return (int)len;
}

/* A null value deletes the key, a null key deletes the whole section. */
long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *path)
{
    if (!section || !path) return 0;
    char *buf = read_all(path);
    if (!buf) buf = calloc(1, 1);
    size_t cap = strlen(buf) + strlen(section) + (key ? strlen(key) : 0) + (val ? strlen(val) : 0) + 16;
    char *out = malloc(cap);
    size_t o = 0;
    int in = 0, found_section = 0, done = 0;
    for (const char *p = buf; *p; ) {
        const char *eol = line_end(p), *s, *v;
        const char *next = *eol ? eol + 1 : eol;
        size_t n;
        int keep = 1;
        if (section_line(p, eol, &s, &n)) {
            if (in && !done && key && val) {            /* key not in the section: append it */
                o += sprintf(out + o, "%s=%s\n", key, val);
                done = 1;
            }
            in = same(s, n, section);
            found_section |= in;
            if (in && !key) keep = 0;
        } else if (in && !key) keep = 0;
        else if (in && key_line(p, eol, &s, &n, &v) && same(s, n, key)) {
            keep = 0;
            if (val && !done) o += sprintf(out + o, "%s=%s\n", key, val);
            done = 1;
        }
        if (keep) {
            memcpy(out + o, p, (size_t)(next - p));
            o += (size_t)(next - p);
            if (next == eol && o > 0 && out[o - 1] != '\n') out[o++] = '\n';
        }
        p = next;
    }
    if (key && val && !done) {
        if (!found_section) o += sprintf(out + o, "[%s]\n", section);
        o += sprintf(out + o, "%s=%s\n", key, val);
    }
    free(buf);
    FILE *f = fopen(path, "wb");
    if (!f) { free(out); return 0; }
    fwrite(out, 1, o, f);
    fclose(f);
    free(out);
    return 1;
}
