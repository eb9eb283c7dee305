// Stands in for Akavache.Sqlite3's cache types (package Akavache.Sqlite3), which LinkerPreserve names with typeof only;
// the caches in use here are the file-kept ones behind BlobCache.
namespace Akavache.Sqlite3
{
    public class SQLitePersistentBlobCache
    {
    }

    public class SQLiteEncryptedBlobCache
    {
    }
}
