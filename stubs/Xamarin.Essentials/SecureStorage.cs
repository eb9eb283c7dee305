// Stands in for Xamarin.Essentials' SecureStorage: values kept by key in a JSON file in a folder on this machine,
// %ESSENTIALS_PATH% when set, else LocalApplicationData/<AppInfo.Name>/Essentials. Read and written at each call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Values are kept as plain, unencrypted JSON, whereas Essentials' SecureStorage encrypts them
    /// with the platform's key store.
    /// </summary>
    public static class SecureStorage
    {
        static readonly object Gate = new object();

        static string FilePath
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("ESSENTIALS_PATH");
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), AppInfo.Name, "Essentials");
                }
                return Path.Combine(folder, "securestorage.json");
            }
        }

        static Dictionary<string, string> Load()
        {
            var path = FilePath;
            if (!File.Exists(path))
            {
                return new Dictionary<string, string>();
            }
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
        }

        static void Save(Dictionary<string, string> values)
        {
            var path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var temp = path + ".tmp";
            File.WriteAllText(temp, JsonConvert.SerializeObject(values, Formatting.Indented));
            File.Move(temp, path, true);
        }

        public static Task<string> GetAsync(string key)
        {
            lock (Gate)
            {
                string value;
                Load().TryGetValue(key, out value);
                return Task.FromResult(value);
            }
        }

        /// <summary>
        /// A null value is stored here, whereas Essentials throws ArgumentNullException for it.
        /// </summary>
        public static Task SetAsync(string key, string value)
        {
            lock (Gate)
            {
                var values = Load();
                values[key] = value;
                Save(values);
                return Task.CompletedTask;
            }
        }

        public static void RemoveAll()
        {
            lock (Gate)
            {
                Save(new Dictionary<string, string>());
            }
        }
    }
}
