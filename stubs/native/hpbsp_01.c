/* Stand-in for the workstation's broadcast server hpbsp_01.dll (a host component, not rebuilt):
 * the functions BspInterop calls that can run on these machines. It keeps subjects in a descriptor
 * of its own (a tag, the subject type, the CP handle and the subject text), answers the subject type,
 * the overlap of two subjects, their common parent and the generalised subject, keeps the windows'
 * connections, and BspUserMsg sends the notification with the subject to each connected window whose
 * subject overlaps it, synchronously, through the callback the WinSDKLib stand-in registers.
 * BspGetExtSubDescPartsDOTNET is not here: its caller cannot run in a 64-bit process (see README).
 * HPBSP_TRACE names a file ("-" for standard output) that gets a line per connect, disconnect and
 * notification; HPBSP_SERVER=off makes the server's window vanish, as when the server is not running. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum { XSTAT_NONE = 0, ERR_SDC_ACCESS_DENIED = 5, ERR_SDC_INVALID_VALUE = 6, ERR_SDC_FUNC_NOT_SUPPORTED = 7,
       ERR_SUB_INVALID_SUBJECT = 99 };
enum { NO_OVERLAP = 0, EQUAL = 1, FIRST_OVERLAPS = 2, SECOND_OVERLAPS = 3, SOME_OVERLAP = 4 };
#define T_ALL 0u
#define T_REG 0x40000000u
#define T_CPVAR 0x80000000u
#define MAGIC 0x42535031u
#define SERVER_WINDOW ((intptr_t)0x42535000)
#define TEXT_MAX 900

typedef struct { uint32_t magic; uint32_t type; intptr_t hcp; char text[TEXT_MAX]; } desc_t;

/* A subject as levels: register name, object range, then one child with its selection. */
enum { L_CP, L_REG, L_OBJ, L_ANN, L_DAT, L_NDR, L_TAB, L_HDR, L_SEL };
typedef struct { int kind; char name[128]; int lo, hi, lo2, hi2; } level_t;
typedef struct { int n; level_t l[4]; } subj_t;

typedef intptr_t (*send_fn)(intptr_t hwnd, int msg, intptr_t wparam, intptr_t lparam);
extern send_fn StandInSendCallback(void);

intptr_t BspStandInServerWindow(void)
{
    const char *server = getenv("HPBSP_SERVER");
    return server && strcmp(server, "off") == 0 ? 0 : SERVER_WINDOW;
}

static void trace(const char *what, const desc_t *d)
{
    const char *file = getenv("HPBSP_TRACE");
    if (!file || !*file) return;
    FILE *f = strcmp(file, "-") == 0 ? stdout : fopen(file, "a");
    if (!f) return;
    fprintf(f, "hpbsp_01: %s %s\n", what, d->text);
    if (f == stdout) fflush(f); else fclose(f);
}

static uint32_t type_of(const subj_t *s)
{
    if (s->n == 0) return T_ALL;
    if (s->l[0].kind == L_CP) return T_CPVAR;
    if (s->n == 1) return T_REG;
    if (s->n == 2) return 0x40008000u;
    switch (s->l[2].kind) {
    case L_ANN: return 0x4000C000u;
    case L_DAT: return 0x4000A000u;
    case L_NDR: return 0x40009000u;
    }
    if (s->n == 3) return 0x40008800u;
    const level_t *e = &s->l[3];
    return e->kind == L_HDR ? 0x40008C00u : e->lo < 0 ? 0x40008900u : *e->name ? 0x40008B00u : 0x40008A00u;
}

static const char *range(const char *p, int *lo, int *hi)
{
    char *end;
    *lo = *hi = (int)strtol(p, &end, 10);
    if (end == p) return NULL;
    if (*end == ':') { p = end + 1; *hi = (int)strtol(p, &end, 10); if (end == p) return NULL; }
    return end;
}

static const char *name(const char *p, char *out, const char *stops)
{
    size_t n = strcspn(p, stops);
    if (n == 0 || n >= 128) return NULL;
    memcpy(out, p, n); out[n] = 0;
    return p + n;
}

/* Parses the text forms that the library's subject classes print. Returns 0 when it fits. */
static int parse(const char *t, subj_t *s)
{
    memset(s, 0, sizeof *s);
    if (strncmp(t, "ALL", 3) == 0) return 0;
    if (strncmp(t, "CP:", 3) == 0) {
        s->n = 1; s->l[0].kind = L_CP;
        return name(t + 3, s->l[0].name, "") ? 0 : -1;
    }
    if (strncmp(t, "REG:", 4) != 0) return -1;
    const char *p = name(t + 4, s->l[0].name, "[");
    if (!p) return -1;
    s->n = 1; s->l[0].kind = L_REG;
    if (!*p) return 0;
    level_t *o = &s->l[s->n++];
    o->kind = L_OBJ;
    if (!(p = range(p + 1, &o->lo, &o->hi)) || *p++ != ']') return -1;
    if (!*p) return 0;
    if (*p++ != '.') return -1;
    level_t *c = &s->l[s->n++];
    if (strncmp(p, "_ANN[", 5) == 0) {
        c->kind = L_ANN;
        if (!(p = range(p + 5, &c->lo, &c->hi)) || *p++ != ']') return -1;
    } else if (strncmp(p, "_DAT[", 5) == 0) {
        c->kind = L_DAT;
        if (!(p = range(p + 5, &c->lo, &c->hi)) || *p++ != ',') return -1;
        if (!(p = range(p, &c->lo2, &c->hi2)) || *p++ != ']') return -1;
    } else if (strncmp(p, "_TAB.", 5) == 0) {
        c->kind = L_TAB;
        if (!(p = name(p + 5, c->name, ".["))) return -1;
        if (!*p) return 0;
        level_t *e = &s->l[s->n++];
        if (*p == '.') {
            e->kind = L_HDR;
            p = name(p + 1, e->name, "");
            return p && !*p ? 0 : -1;
        }
        e->kind = L_SEL; p++;
        e->lo = e->hi = -1;
        if (*p == ',') p = name(p + 1, e->name, "]");
        else {
            if (!(p = range(p, &e->lo, &e->hi))) return -1;
            if (*p == ',') p = name(p + 1, e->name, "]");
        }
        if (!p || *p++ != ']') return -1;
    } else {
        c->kind = L_NDR;
        if (!(p = name(p, c->name, ""))) return -1;
    }
    return *p ? -1 : 0;
}

static void print(const subj_t *s, char *out)
{
    if (s->n == 0) { strcpy(out, "ALL"); return; }
    if (s->l[0].kind == L_CP) { sprintf(out, "CP:%s", s->l[0].name); return; }
    out += sprintf(out, "REG:%s", s->l[0].name);
    for (int i = 1; i < s->n; i++) {
        const level_t *l = &s->l[i];
        char r[32], r2[32];
        if (l->lo == l->hi) sprintf(r, "%d", l->lo); else sprintf(r, "%d:%d", l->lo, l->hi);
        if (l->lo2 == l->hi2) sprintf(r2, "%d", l->lo2); else sprintf(r2, "%d:%d", l->lo2, l->hi2);
        switch (l->kind) {
        case L_OBJ: out += sprintf(out, "[%s]", r); break;
        case L_ANN: out += sprintf(out, "._ANN[%s]", r); break;
        case L_DAT: out += sprintf(out, "._DAT[%s,%s]", r, r2); break;
        case L_NDR: out += sprintf(out, ".%s", l->name); break;
        case L_TAB: out += sprintf(out, "._TAB.%s", l->name); break;
        case L_HDR: out += sprintf(out, ".%s", l->name); break;
        case L_SEL:
            if (l->lo < 0) out += sprintf(out, "[,%s]", l->name);
            else if (!*l->name) out += sprintf(out, "[%s]", r);
            else out += sprintf(out, "[%s,%s]", r, l->name);
            break;
        }
    }
}

/* Relations of two parts: the same, first holds second, second holds first, some shared, none. */
enum { R_NONE, R_EQ, R_A, R_B, R_SOME };

static int combine(int x, int y)
{
    if (x == R_NONE || y == R_NONE) return R_NONE;
    if (x == R_EQ) return y;
    if (y == R_EQ || x == y) return x;
    return R_SOME;
}

static int cmp_range(int alo, int ahi, int blo, int bhi)
{
    if (alo == blo && ahi == bhi) return R_EQ;
    if (alo <= blo && ahi >= bhi) return R_A;
    if (blo <= alo && bhi >= ahi) return R_B;
    return alo <= bhi && blo <= ahi ? R_SOME : R_NONE;
}

static int cmp_level(const level_t *a, const level_t *b)
{
    if (a->kind != b->kind) return R_NONE;
    switch (a->kind) {
    case L_OBJ: case L_ANN: return cmp_range(a->lo, a->hi, b->lo, b->hi);
    case L_DAT: return combine(cmp_range(a->lo, a->hi, b->lo, b->hi), cmp_range(a->lo2, a->hi2, b->lo2, b->hi2));
    case L_SEL: {
        int rows = a->lo < 0 && b->lo < 0 ? R_EQ : a->lo < 0 ? R_A : b->lo < 0 ? R_B : cmp_range(a->lo, a->hi, b->lo, b->hi);
        int cols = strcmp(a->name, b->name) == 0 ? R_EQ : !*a->name ? R_A : !*b->name ? R_B : R_NONE;
        return combine(rows, cols);
    }
    default: return strcmp(a->name, b->name) == 0 ? R_EQ : R_NONE;
    }
}

static int overlap(const desc_t *da, const desc_t *db)
{
    subj_t a, b;
    if (parse(da->text, &a) || parse(db->text, &b)) return NO_OVERLAP;
    if (a.n == 0) return b.n == 0 ? EQUAL : FIRST_OVERLAPS;
    if (b.n == 0) return SECOND_OVERLAPS;
    if (a.l[0].kind == L_CP && da->hcp != db->hcp) return NO_OVERLAP;
    int r = R_EQ;
    for (int i = 0; i < a.n && i < b.n && r != R_NONE; i++)
        r = combine(r, cmp_level(&a.l[i], &b.l[i]));
    if (r != R_NONE && a.n != b.n) r = combine(r, a.n < b.n ? R_A : R_B);
    switch (r) {
    case R_EQ: return EQUAL;
    case R_A: return FIRST_OVERLAPS;
    case R_B: return SECOND_OVERLAPS;
    case R_SOME: return SOME_OVERLAP;
    default: return NO_OVERLAP;
    }
}

static int valid(const void *p) { return p && ((const desc_t *)p)->magic == MAGIC; }

static void store(desc_t *d, const subj_t *s)
{
    d->type = type_of(s);
    print(s, d->text);
}

/* dwDescType names the prefix that the caller cut off: REG, CP variable or ALL. */
short BspStringToExtSubDesc(uint32_t type, const uint16_t *text, intptr_t hcp, desc_t *out, short *len)
{
    if (!text || !out || !len || *len < (short)sizeof(desc_t)) return ERR_SDC_INVALID_VALUE;
    const char *prefix = type == T_REG ? "REG:" : type == T_CPVAR ? "CP:" : type == T_ALL ? "ALL" : NULL;
    if (!prefix) return ERR_SDC_FUNC_NOT_SUPPORTED;
    char t[TEXT_MAX];
    size_t n = strlen(prefix), i;
    memcpy(t, prefix, n);
    for (i = 0; text[i] && n < TEXT_MAX - 1; i++) t[n++] = text[i] < 128 ? (char)text[i] : '?';
    t[n] = 0;
    subj_t s;
    if (parse(t, &s)) return ERR_SUB_INVALID_SUBJECT;
    out->magic = MAGIC;
    out->hcp = type == T_CPVAR ? hcp : 0;
    store(out, &s);
    *len = (short)sizeof(desc_t);
    return XSTAT_NONE;
}

uint32_t BspGetExtSubDescType(const desc_t *d) { return valid(d) ? d->type : 0xFFFFFFFFu; }

int BspDetermineOverlap(const desc_t *a, const desc_t *b) { return valid(a) && valid(b) ? overlap(a, b) : NO_OVERLAP; }

/* Rewrites the first subject with the nearest subject that holds both. */
short BspGetCommonSubjDesc(desc_t *d1, const desc_t *d2, short *size)
{
    subj_t a, b, c;
    if (!valid(d1) || !valid(d2) || parse(d1->text, &a) || parse(d2->text, &b)) return ERR_SDC_INVALID_VALUE;
    memset(&c, 0, sizeof c);
    if (a.n > 0 && b.n > 0 && a.l[0].kind == b.l[0].kind && strcmp(a.l[0].name, b.l[0].name) == 0
        && (a.l[0].kind != L_CP || d1->hcp == d2->hcp)) {
        c = a;
        int i;
        for (i = 1; i < a.n && i < b.n; i++) {
            level_t *l = &c.l[i];
            const level_t *x = &b.l[i];
            if (cmp_level(l, x) == R_EQ) continue;
            if (l->kind != x->kind) break;
            if (l->kind == L_OBJ || l->kind == L_ANN || l->kind == L_DAT || l->kind == L_SEL) {
                if (l->kind == L_SEL && strcmp(l->name, x->name) != 0) l->name[0] = 0;
                if (l->lo < 0 || x->lo < 0) l->lo = l->hi = -1;
                else { if (x->lo < l->lo) l->lo = x->lo; if (x->hi > l->hi) l->hi = x->hi; }
                if (x->lo2 < l->lo2) l->lo2 = x->lo2;
                if (x->hi2 > l->hi2) l->hi2 = x->hi2;
                if (l->kind == L_SEL && l->lo < 0 && !*l->name) break;
                i++;
            }
            break;
        }
        c.n = i;
    }
    store(d1, &c);
    if (size) *size = (short)sizeof(desc_t);
    return XSTAT_NONE;
}

/* One level up: the last part is dropped; a register or CP variable alone becomes ALL. */
int BspGeneralizeExtSubjDesc(desc_t *d)
{
    subj_t s;
    if (!valid(d) || parse(d->text, &s) || s.n == 0) return 0;
    s.n--;
    store(d, &s);
    return 1;
}

intptr_t BspGetWindowHandle(void) { return SERVER_WINDOW; }

typedef struct { intptr_t hwnd; desc_t subject; } connection_t;
static connection_t *connections;
static int connection_count;
static desc_t user_msg_info;
static int has_user_msg_info;

short BspConnect(intptr_t server, intptr_t hwnd, const desc_t *subject)
{
    if (server != BspStandInServerWindow() || server == 0) return ERR_SDC_ACCESS_DENIED;
    if (!valid(subject)) return ERR_SUB_INVALID_SUBJECT;
    connections = realloc(connections, sizeof(connection_t) * (connection_count + 1));
    connections[connection_count].hwnd = hwnd;
    connections[connection_count++].subject = *subject;
    trace("connect", subject);
    return XSTAT_NONE;
}

short BspDisconnect(intptr_t server, intptr_t hwnd, const desc_t *subject)
{
    if (server != BspStandInServerWindow() || server == 0) return ERR_SDC_ACCESS_DENIED;
    if (!valid(subject)) return ERR_SUB_INVALID_SUBJECT;
    for (int i = 0; i < connection_count; i++)
        if (connections[i].hwnd == hwnd && overlap(&connections[i].subject, subject) == EQUAL) {
            connections[i] = connections[--connection_count];
            trace("disconnect", subject);
            return XSTAT_NONE;
        }
    return ERR_SDC_INVALID_VALUE;
}

/* Sends the message once to each window holding a connection whose subject overlaps. */
short BspUserMsg(intptr_t server, intptr_t caller, uint32_t msg, const desc_t *subject, const desc_t *info)
{
    if (server != BspStandInServerWindow() || server == 0) return ERR_SDC_ACCESS_DENIED;
    if (!valid(subject)) return ERR_SUB_INVALID_SUBJECT;
    has_user_msg_info = valid(info);
    if (has_user_msg_info) user_msg_info = *info;
    trace("notify", subject);
    int count = connection_count;
    intptr_t *sent = malloc(sizeof(intptr_t) * (count + 1));
    int nsent = 0;
    for (int i = 0; i < count && i < connection_count; i++) {
        intptr_t hwnd = connections[i].hwnd;
        int j;
        for (j = 0; j < nsent && sent[j] != hwnd; j++) {}
        if (j < nsent || overlap(&connections[i].subject, subject) == NO_OVERLAP) continue;
        sent[nsent++] = hwnd;
        send_fn send = StandInSendCallback();
        if (send) send(hwnd, (int)msg, 0, (intptr_t)subject);
    }
    free(sent);
    return XSTAT_NONE;
}

intptr_t BspGetUserMsgInfo(intptr_t server) { return has_user_msg_info ? (intptr_t)&user_msg_info : 0; }
