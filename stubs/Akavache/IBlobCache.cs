// Stands in for Akavache's IBlobCache and ISecureBlobCache (package Akavache): a cache of entries kept by key.
using System;
using System.Reactive;

namespace Akavache
{
    public interface IBlobCache
    {
        IObservable<Unit> Invalidate(string key);
    }

    public interface ISecureBlobCache : IBlobCache
    {
    }
}
