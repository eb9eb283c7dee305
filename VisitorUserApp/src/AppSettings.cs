/*
 * Keeps one app-wide settings object whose public properties are saved as a single JSON string
 * under a fixed SecureStorage key. Load merges the stored JSON into the instance, and Save writes
 * the whole instance back.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace VisitorUserApp
{
    public class AppSettings
    {
        private const string SECURE_KEY = "AppSettings";

        public static AppSettings Instance { get; }

        static AppSettings() { Instance = new AppSettings(); }
        private AppSettings() { }

        public bool IsLogin { get; set; }
        public DateTime? LastHealthPromptDateTime { get; set; }

        public async Task Load()
        {
            var json = await SecureStorage.GetAsync(SECURE_KEY);

            // When nothing has been saved yet, the current property values are kept.
            if (string.IsNullOrWhiteSpace(json))
            {
                return;
            }

            // PopulateObject sets only the properties found in the JSON and leaves the rest
            // unchanged.
            JsonConvert.PopulateObject(json, this);
        }

        public void ClearAll()
        {
            // Removes every SecureStorage entry, not only this key. The values held in memory stay
            // as they are.
            SecureStorage.RemoveAll();
        }

        public async Task Save()
        {
            await SecureStorage.SetAsync(SECURE_KEY, JsonConvert.SerializeObject(this));
        }
    }
}
