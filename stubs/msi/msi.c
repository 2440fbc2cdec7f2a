/*
 * Stand-in for Windows Installer (msi.dll): the entry points that the Setup's install, repair,
 * flush and uninstall jobs call. Mono loads it as libmsi.so for DllImport("msi.dll");
 * CharSet.Auto strings arrive as UTF-8 (plain names), CharSet.Unicode ones as UTF-16 (W names).
 *
 * A stand-in package is a text file of KEY=VALUE lines ('#' starts a comment line):
 *     ProductCode={11111111-2222-3333-4444-555555555555}   (required)
 *     ProductVersion=1.0.0
 *     ProductName=Example
 *     Error=1310      (optional: the file copy fails with this installer error; the error
 *                      message is sent again while the UI handler answers IDRETRY)
 *     Fatal=1603      (optional: the file copy ends the install with a fatal-exit message
 *                      carrying this error, and the install fails with 1603)
 * Installed products live in the folder named by MSI_STUB_STATE (default ./msi-state), one file
 * <ProductCode>.product of KEY=VALUE lines: the MsiGetProductInfoEx properties (State,
 * VersionString, InstalledProductName, InstallLocation, InstallSource, LocalPackage) and one
 * Source= line per source list entry. INSTALLDIR=... on the command line is the install
 * location; REMOVE=ALL removes the product; REINSTALL=... needs it installed.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <unistd.h>
#include <sys/stat.h>

#define ERROR_SUCCESS 0
#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_PARAMETER 87
#define ERROR_MORE_DATA 234
#define ERROR_INSTALL_USEREXIT 1602
#define ERROR_INSTALL_FAILURE 1603
#define ERROR_UNKNOWN_PRODUCT 1605
#define ERROR_UNKNOWN_PROPERTY 1608
#define ERROR_INSTALL_PACKAGE_OPEN_FAILED 1619
#define ERROR_INSTALL_PACKAGE_INVALID 1620

/* INSTALLMESSAGE types (the high byte of the message type) */
enum { M_FATALEXIT = 0, M_ERROR = 1, M_INFO = 4, M_ACTIONSTART = 8, M_ACTIONDATA = 9,
       M_PROGRESS = 10, M_COMMONDATA = 11, M_INITIALIZE = 12, M_TERMINATE = 13 };
#define IDCANCEL 2
#define IDABORT 3
#define IDRETRY 4

typedef int (*record_handler)(void *ctx, unsigned int type, uintptr_t hRecord);

/* ---- records: handles 1..MAXREC, field 0 is the template ---- */
#define MAXREC 64
#define MAXFIELD 8
static struct { int used, count; char *f[MAXFIELD + 1]; } recs[MAXREC];

static unsigned int rec_new(int count, const char **fields)
{
    for (int h = 0; h < MAXREC; h++) {
        if (recs[h].used) continue;
        recs[h].used = 1;
        recs[h].count = count;
        for (int i = 0; i <= count; i++) recs[h].f[i] = strdup(fields[i] ? fields[i] : "");
        return h + 1;
    }
    return 0;
}

static int rec_ok(unsigned int h) { return h >= 1 && h <= MAXREC && recs[h - 1].used; }

unsigned int MsiCloseHandle(unsigned int h)
{
    if (!rec_ok(h)) return ERROR_INVALID_HANDLE;
    for (int i = 0; i <= recs[h - 1].count; i++) free(recs[h - 1].f[i]);
    recs[h - 1].used = 0;
    return ERROR_SUCCESS;
}

unsigned int MsiRecordGetFieldCount(unsigned int h)
{
    return rec_ok(h) ? (unsigned int)recs[h - 1].count : (unsigned int)-1;
}

/* The buffer rule: *pcch is the capacity with the NUL; too small (or no buffer) gives
   ERROR_MORE_DATA with *pcch = the length without the NUL. */
static unsigned int copy_out(const char *s, char *buf, unsigned int *pcch)
{
    unsigned int n = (unsigned int)strlen(s);
    if (!pcch) return buf ? ERROR_INVALID_PARAMETER : ERROR_SUCCESS;
    if (!buf || *pcch <= n) {
        if (buf && *pcch > 0) { memcpy(buf, s, *pcch - 1); buf[*pcch - 1] = 0; }
        *pcch = n;
        return ERROR_MORE_DATA;
    }
    memcpy(buf, s, n + 1);
    *pcch = n;
    return ERROR_SUCCESS;
}

unsigned int MsiRecordGetString(unsigned int h, unsigned int field, char *buf, unsigned int *pcch)
{
    if (!rec_ok(h)) return ERROR_INVALID_HANDLE;
    return copy_out((int)field <= recs[h - 1].count ? recs[h - 1].f[field] : "", buf, pcch);
}

/* Renders field 0 with [n] replaced by field n, or "1: f1 2: f2 ..." without a template. */
static void format_record(unsigned int h, char *out, size_t size)
{
    const char *t = recs[h - 1].f[0];
    size_t o = 0;
    out[0] = 0;
    if (!*t) {
        for (int i = 1; i <= recs[h - 1].count && o < size; i++)
            o += snprintf(out + o, size - o, "%s%d: %s", i > 1 ? " " : "", i, recs[h - 1].f[i]);
        return;
    }
    while (*t && o + 1 < size) {
        int n;
        char *end;
        if (*t == '[' && (n = (int)strtol(t + 1, &end, 10)) > 0 && *end == ']') {
            if (n <= recs[h - 1].count) o += snprintf(out + o, size - o, "%s", recs[h - 1].f[n]);
            t = end + 1;
        } else {
            out[o++] = *t++;
            out[o] = 0;
        }
    }
}

unsigned int MsiFormatRecord(unsigned int hInstall, unsigned int h, char *buf, unsigned int *pcch)
{
    char text[2048];
    if (!rec_ok(h)) return ERROR_INVALID_HANDLE;
    format_record(h, text, sizeof text);
    return copy_out(text, buf, pcch);
}

/* ---- UI and log settings ---- */
static int ui_level = 1; /* INSTALLUILEVEL_DEFAULT */
static void *ui_window;
static record_handler handler;
static unsigned int handler_filter;
static void *handler_ctx;
static char *log_path;
static unsigned int log_mode, log_attrs;
static FILE *log_file;

/* A Windows path as this system opens it: '\\' separators become '/'. */
static char *unix_path(const char *path)
{
    char *copy = strdup(path);
    for (char *c = copy; *c; c++) if (*c == '\\') *c = '/';
    return copy;
}

int MsiSetInternalUI(int level, void **phwnd)
{
    int previous = ui_level;
    ui_level = level;
    if (phwnd) { void *w = ui_window; ui_window = *phwnd; *phwnd = w; }
    return previous;
}

unsigned int MsiSetExternalUIRecord(record_handler h, unsigned int filter, void *ctx, record_handler *prev)
{
    if (prev) *prev = handler;
    handler = h;
    handler_filter = h ? filter : 0;
    handler_ctx = ctx;
    return ERROR_SUCCESS;
}

unsigned int MsiEnableLog(unsigned int mode, const char *file, unsigned int attrs)
{
    free(log_path);
    log_path = file && *file && mode ? unix_path(file) : NULL;
    log_mode = mode;
    log_attrs = attrs;
    return ERROR_SUCCESS;
}

/* Sends one message: to the log, then to the handler when the filter asks for its type. */
static int send_message(int type, unsigned int style, int count, const char **fields)
{
    unsigned int h = rec_new(count, fields);
    int answer = 0;
    if (log_file) {
        char text[2048];
        format_record(h, text, sizeof text);
        fprintf(log_file, "MSI (s) message %d: %s\n", type, text);
        if (log_attrs & 2) fflush(log_file);
    }
    if (handler && (handler_filter & (1u << type)))
        answer = handler(handler_ctx, ((unsigned int)type << 24) | style, h);
    MsiCloseHandle(h);
    return answer;
}

static int progress(const char *a, const char *b, const char *c, const char *d)
{
    const char *f[] = { "", a, b, c, d };
    return send_message(M_PROGRESS, 0, 4, f);
}

/* ---- the state folder ---- */
#define MAXKEYS 32
typedef struct { int n; char *k[MAXKEYS], *v[MAXKEYS]; } props;

static void props_free(props *p)
{
    for (int i = 0; i < p->n; i++) { free(p->k[i]); free(p->v[i]); }
    p->n = 0;
}

static const char *props_get(props *p, const char *key)
{
    for (int i = 0; i < p->n; i++) if (!strcmp(p->k[i], key)) return p->v[i];
    return NULL;
}

static void props_add(props *p, const char *key, const char *value)
{
    if (p->n == MAXKEYS) return;
    p->k[p->n] = strdup(key);
    p->v[p->n++] = strdup(value ? value : "");
}

static void props_set(props *p, const char *key, const char *value)
{
    for (int i = 0; i < p->n; i++)
        if (!strcmp(p->k[i], key)) { free(p->v[i]); p->v[i] = strdup(value ? value : ""); return; }
    props_add(p, key, value);
}

static int props_read(const char *path, props *p)
{
    char line[2048];
    FILE *f = path ? fopen(path, "r") : NULL;
    p->n = 0;
    if (!f) return 0;
    while (fgets(line, sizeof line, f)) {
        char *eq = strchr(line, '=');
        line[strcspn(line, "\r\n")] = 0;
        if (line[0] == '#' || !eq) continue;
        *eq = 0;
        props_add(p, line, eq + 1);
    }
    fclose(f);
    return 1;
}

static void state_path(const char *product, char *out, size_t size)
{
    const char *dir = getenv("MSI_STUB_STATE");
    if (!dir || !*dir) dir = "msi-state";
    mkdir(dir, 0777);
    snprintf(out, size, "%s/%s.product", dir, product);
}

static int product_read(const char *product, props *p)
{
    char path[4096];
    if (!product || !*product) return 0;
    state_path(product, path, sizeof path);
    return props_read(path, p);
}

static void product_write(const char *product, props *p)
{
    char path[4096];
    FILE *f;
    state_path(product, path, sizeof path);
    if (!(f = fopen(path, "w"))) return;
    for (int i = 0; i < p->n; i++) fprintf(f, "%s=%s\n", p->k[i], p->v[i]);
    fclose(f);
}

/* ---- the install engine ---- */

/* Command-line properties: NAME=value or NAME="value with spaces". */
static int cmdline_get(const char *cmd, const char *name, char *out, size_t size)
{
    size_t len = strlen(name);
    for (const char *s = cmd; s && *s; ) {
        while (*s == ' ') s++;
        const char *start = s;
        int quoted = 0;
        while (*s && (quoted || *s != ' ')) { if (*s == '"') quoted = !quoted; s++; }
        if ((size_t)(s - start) > len && !strncasecmp(start, name, len) && start[len] == '=') {
            size_t o = 0;
            for (const char *c = start + len + 1; c < s && o + 1 < size; c++) if (*c != '"') out[o++] = *c;
            out[o] = 0;
            return 1;
        }
    }
    return 0;
}

static int cancelled(int answer) { return answer == IDCANCEL || answer == IDABORT; }

/* Runs one install, repair or removal with its messages, and records the result. */
static unsigned int run(const char *product, props *package, const char *package_path,
                        const char *cmdline, int remove)
{
    props state;
    char value[2048], code[16];
    const char *name = props_get(package, "ProductName");
    const char *error = props_get(package, "Error"), *fatal = props_get(package, "Fatal");
    const char *init[] = { "" }, *common[] = { "", "2", "1" };
    unsigned int result = ERROR_SUCCESS;
    int installed = product_read(product, &state);

    if (log_path) log_file = fopen(log_path, (log_attrs & 1) ? "a" : "w");
    send_message(M_INITIALIZE, 0, 0, init);
    send_message(M_COMMONDATA, 0, 2, common);
    if (cancelled(progress("0", "100000", "0", "0"))) { result = ERROR_INSTALL_USEREXIT; goto done; }
    {
        const char *start[] = { "", remove ? "RemoveFiles" : "InstallFiles",
                                remove ? "Removing files" : "Copying new files", "File: [1]" };
        if (cancelled(send_message(M_ACTIONSTART, 0, 3, start))) { result = ERROR_INSTALL_USEREXIT; goto done; }
    }
    progress("1", "20000", "1", "0");
    for (int tick = 0; tick < 5; tick++) {
        const char *data[] = { "", name ? name : product };
        if (tick == 2 && fatal && !remove) {
            const char *err[] = { "Error [1]. The installation of [2] failed.", fatal, name ? name : product };
            send_message(M_FATALEXIT, 0, 2, err);
            result = ERROR_INSTALL_FAILURE;
            goto done;
        }
        if (tick == 2 && error && !remove) {
            const char *err[] = { "Error [1]. The installation of [2] failed.", error, name ? name : product };
            int answer;
            while ((answer = send_message(M_ERROR, 0x15 /* MB_RETRYCANCEL|MB_ICONERROR */, 2, err)) == IDRETRY)
                ;
            result = cancelled(answer) ? ERROR_INSTALL_USEREXIT : ERROR_INSTALL_FAILURE;
            goto done;
        }
        if (cancelled(send_message(M_ACTIONDATA, 0, 1, data))) { result = ERROR_INSTALL_USEREXIT; goto done; }
    }

    if (remove) {
        char path[4096];
        state_path(product, path, sizeof path);
        unlink(path);
    } else {
        if (!installed) state.n = 0;
        props_set(&state, "ProductCode", product);
        props_set(&state, "State", "5");
        props_set(&state, "VersionString", props_get(package, "ProductVersion"));
        props_set(&state, "InstalledProductName", name);
        props_set(&state, "LocalPackage", package_path);
        if (cmdline_get(cmdline, "INSTALLDIR", value, sizeof value)) props_set(&state, "InstallLocation", value);
        else if (!installed) props_set(&state, "InstallLocation", "");
        strncpy(value, package_path, sizeof value - 1);
        value[sizeof value - 1] = 0;
        if (strrchr(value, '/')) *strrchr(value, '/') = 0;
        props_set(&state, "InstallSource", value);
        if (!installed) props_add(&state, "Source", value);
        product_write(product, &state);
    }

done:
    snprintf(code, sizeof code, "%u", result);
    {
        const char *final[] = { "Product: [1] -- [2] completed with status [3].", name ? name : product,
                                remove ? "Removal" : "Installation", code };
        send_message(M_INFO, 0, 3, final);
        send_message(M_TERMINATE, 0, 0, init);
    }
    if (log_file) { fclose(log_file); log_file = NULL; }
    props_free(&state);
    return result;
}

unsigned int MsiInstallProduct(const char *windows_path, const char *cmdline)
{
    props package, state = { 0 };
    char value[256];
    unsigned int result;
    const char *product;
    int remove = cmdline_get(cmdline, "REMOVE", value, sizeof value) && !strcasecmp(value, "ALL");
    int reinstall = cmdline_get(cmdline, "REINSTALL", value, sizeof value);
    char *package_path = windows_path ? unix_path(windows_path) : NULL;

    if (!props_read(package_path, &package)) result = ERROR_INSTALL_PACKAGE_OPEN_FAILED;
    else if (!(product = props_get(&package, "ProductCode")) || !*product) result = ERROR_INSTALL_PACKAGE_INVALID;
    else if ((remove || reinstall) && !product_read(product, &state)) result = ERROR_UNKNOWN_PRODUCT;
    else result = run(product, &package, package_path, cmdline, remove);
    props_free(&state);
    props_free(&package);
    free(package_path);
    return result;
}

/* Installs the product again from its recorded package (state 5 = default) or removes it (2). */
static unsigned int configure(const char *product, int remove)
{
    props state, package;
    unsigned int result;
    if (!product_read(product, &state)) return ERROR_UNKNOWN_PRODUCT;
    if (!props_read(props_get(&state, "LocalPackage"), &package) && !remove) result = ERROR_INSTALL_PACKAGE_OPEN_FAILED;
    else result = run(product, &package, props_get(&state, "LocalPackage"), "", remove);
    props_free(&package);
    props_free(&state);
    return result;
}

unsigned int MsiConfigureProduct(const char *product, int level, int install_state)
{
    return configure(product, install_state == 2 /* INSTALLSTATE_ABSENT */);
}

unsigned int MsiReinstallProductW(const uint16_t *wproduct, unsigned int mode)
{
    char product[256];
    size_t i = 0;
    for (; wproduct && wproduct[i] && i + 1 < sizeof product; i++) product[i] = (char)wproduct[i];
    product[i] = 0;
    return configure(product, 0);
}

unsigned int MsiSourceListAddSource(const char *product, const char *user, unsigned int reserved, const char *source)
{
    props state;
    if (!source || !*source) return ERROR_INVALID_PARAMETER;
    if (!product_read(product, &state)) return ERROR_UNKNOWN_PRODUCT;
    props_add(&state, "Source", source);
    product_write(product, &state);
    props_free(&state);
    return ERROR_SUCCESS;
}

unsigned int MsiGetProductInfoEx(const char *product, const char *sid, int context, const char *property,
                                 char *buf, unsigned int *pcch)
{
    props state;
    const char *value;
    unsigned int result;
    if (!property) return ERROR_INVALID_PARAMETER;
    if (!product_read(product, &state)) return ERROR_UNKNOWN_PRODUCT;
    value = strcmp(property, "Source") ? props_get(&state, property) : NULL;
    result = value ? copy_out(value, buf, pcch) : ERROR_UNKNOWN_PROPERTY;
    props_free(&state);
    return result;
}
