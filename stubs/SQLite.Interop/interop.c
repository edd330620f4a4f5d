/* Stand-in for the native SQLite.Interop library that System.Data.SQLite.dll calls (see README): the *_interop
   and interop_* functions hand on to libsqlite3, which serves the plain sqlite3_* ones itself. */
#include <sqlite3.h>
#include <string.h>

static void last_rows_affected(sqlite3_context *c, int n, sqlite3_value **v)
{
    sqlite3_result_int(c, sqlite3_changes(sqlite3_context_db_handle(c)));
}

/* 1-based character position of needle in haystack, 0 when absent */
static void charindex(sqlite3_context *c, int n, sqlite3_value **v)
{
    const char *needle = (const char *)sqlite3_value_text(v[0]), *hay = (const char *)sqlite3_value_text(v[1]), *at, *p;
    int pos = 1;
    if (!needle || !hay) { sqlite3_result_null(c); return; }
    if (!(at = strstr(hay, needle))) { sqlite3_result_int(c, 0); return; }
    for (p = hay; p < at; p++) if ((*p & 0xC0) != 0x80) pos++;
    sqlite3_result_int(c, pos);
}

int sqlite3_open_interop(const char *file, const char *vfs, int flags, int extFuncs, sqlite3 **db)
{
    int rc = sqlite3_open_v2(file, db, flags, vfs);
    if (rc == SQLITE_OK) {
        sqlite3_create_function(*db, "last_rows_affected", 0, SQLITE_UTF8, 0, last_rows_affected, 0, 0);
        sqlite3_create_function(*db, "CHARINDEX", 2, SQLITE_UTF8 | SQLITE_DETERMINISTIC, 0, charindex, 0, 0);
    }
    return rc;
}

int sqlite3_close_interop(sqlite3 *db) { return sqlite3_close_v2(db); }
int sqlite3_finalize_interop(sqlite3_stmt *s) { return sqlite3_finalize(s); }
int sqlite3_reset_interop(sqlite3_stmt *s) { return sqlite3_reset(s); }
int sqlite3_changes_interop(sqlite3 *db) { return sqlite3_changes(db); }
int sqlite3_malloc_size_interop(void *p) { return (int)sqlite3_msize(p); }

int sqlite3_prepare_interop(sqlite3 *db, const char *sql, int nBytes, sqlite3_stmt **stmt, const char **remain, int *nRemain)
{
    int rc = sqlite3_prepare_v2(db, sql, nBytes, stmt, remain);
    *nRemain = nBytes - (int)(*remain - sql);
    return rc;
}

static const char *with_len(const char *s, int *len)
{
    *len = s ? (int)strlen(s) : 0;
    return s;
}

const char *sqlite3_errmsg_interop(sqlite3 *db, int *len) { return with_len(sqlite3_errmsg(db), len); }
const char *sqlite3_column_name_interop(sqlite3_stmt *s, int i, int *len) { return with_len(sqlite3_column_name(s, i), len); }
const char *sqlite3_column_decltype_interop(sqlite3_stmt *s, int i, int *len) { return with_len(sqlite3_column_decltype(s, i), len); }
const char *sqlite3_bind_parameter_name_interop(sqlite3_stmt *s, int i, int *len) { return with_len(sqlite3_bind_parameter_name(s, i), len); }

const unsigned char *sqlite3_column_text_interop(sqlite3_stmt *s, int i, int *len)
{
    const unsigned char *t = sqlite3_column_text(s, i);
    *len = sqlite3_column_bytes(s, i);
    return t;
}

const unsigned char *sqlite3_value_text_interop(sqlite3_value *v, int *len)
{
    const unsigned char *t = sqlite3_value_text(v);
    *len = sqlite3_value_bytes(v);
    return t;
}

const char *interop_libversion(void) { return sqlite3_libversion(); }
const char *interop_sourceid(void) { return sqlite3_sourceid(); }
int interop_compileoption_used(const char *name) { return sqlite3_compileoption_used(name); }
const char *interop_compileoption_get(int n) { return sqlite3_compileoption_get(n); }
