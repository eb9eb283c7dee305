// Stands in for the persistent caches behind Akavache's BlobCache (package Akavache.Sqlite3): every entry is kept by key
// in one JSON file per cache, read and written at each call. The work is done when called (as the real caches start
// theirs at once); the answer comes back as an observable that the callers await.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using Newtonsoft.Json;

namespace Akavache
{
    internal class FileBlobCache : ISecureBlobCache
    {
        static readonly object Gate = new object();
        readonly string _name;

        public FileBlobCache(string name)
        {
            _name = name;
        }

        string FilePath
        {
            get { return Path.Combine(BlobCache.CacheFolder, _name + ".json"); }
        }

        Dictionary<string, string> Load()
        {
            var path = FilePath;
            if (!File.Exists(path))
            {
                return new Dictionary<string, string>();
            }
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
        }

        void Save(Dictionary<string, string> entries)
        {
            var path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var temp = path + ".tmp";
            File.WriteAllText(temp, JsonConvert.SerializeObject(entries, Formatting.Indented));
            File.Move(temp, path, true);
        }

        internal IObservable<string> GetText(string key)
        {
            lock (Gate)
            {
                string text;
                if (!Load().TryGetValue(key, out text))
                {
                    return Observable.Throw<string>(new KeyNotFoundException($"The given key '{key}' was not present in the cache."));
                }
                return Observable.Return(text);
            }
        }

        internal IObservable<Unit> InsertText(string key, string text)
        {
            lock (Gate)
            {
                var entries = Load();
                entries[key] = text;
                Save(entries);
                return Observable.Return(Unit.Default);
            }
        }

        public IObservable<Unit> Invalidate(string key)
        {
            lock (Gate)
            {
                var entries = Load();
                if (entries.Remove(key))
                {
                    Save(entries);
                }
                return Observable.Return(Unit.Default);
            }
        }
    }
}
