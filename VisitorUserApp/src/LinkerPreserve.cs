/*
 * Names the two Akavache SQLite cache types so the code references them, and discards the results.
 */
using Akavache.Sqlite3;

namespace VisitorUserApp
{
    public static class LinkerPreserve
    {
        static LinkerPreserve()
        {
            _ = typeof(SQLitePersistentBlobCache).FullName;
            _ = typeof(SQLiteEncryptedBlobCache).FullName;
        }
    }
}
