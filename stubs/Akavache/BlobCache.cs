// Stands in for Akavache's BlobCache (package Akavache): the application's caches, each kept in a JSON file in a folder
// on this machine: %AKAVACHE_PATH% when set, else LocalApplicationData/<ApplicationName>.
using System;
using System.IO;

namespace Akavache
{
    public static class BlobCache
    {
        static IBlobCache _userAccount;
        static ISecureBlobCache _secure;

        public static string ApplicationName { get; set; } = "Akavache";

        public static IBlobCache UserAccount
        {
            get { return _userAccount ??= new FileBlobCache("userblobs"); }
        }

        public static ISecureBlobCache Secure
        {
            get { return _secure ??= new FileBlobCache("secret"); }
        }

        // Read at each use, so a test that sets AKAVACHE_PATH gets its own folder.
        internal static string CacheFolder
        {
            get
            {
                var root = Environment.GetEnvironmentVariable("AKAVACHE_PATH");
                if (string.IsNullOrEmpty(root))
                {
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), ApplicationName);
                }
                return root;
            }
        }
    }
}
