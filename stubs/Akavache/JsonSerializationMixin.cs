// Stands in for Akavache's object methods on IBlobCache (package Akavache): objects kept by key as JSON (Newtonsoft.Json).
// A key that is not there gives KeyNotFoundException, as the real cache does.
using System;
using System.Reactive;
using System.Reactive.Linq;
using Newtonsoft.Json;

namespace Akavache
{
    public static class JsonSerializationMixin
    {
        public static IObservable<Unit> InsertObject<T>(this IBlobCache blobCache, string key, T value)
        {
            return ((FileBlobCache)blobCache).InsertText(key, JsonConvert.SerializeObject(value));
        }

        public static IObservable<T> GetObject<T>(this IBlobCache blobCache, string key)
        {
            return ((FileBlobCache)blobCache).GetText(key).Select(JsonConvert.DeserializeObject<T>);
        }

        public static IObservable<Unit> InvalidateObject<T>(this IBlobCache blobCache, string key)
        {
            return blobCache.Invalidate(key);
        }
    }
}
