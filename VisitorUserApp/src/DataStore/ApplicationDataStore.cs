/*
 * Keeps a list of setting strings in the inherited cache under one fixed key. GetSettings returns
 * an empty list if the cache read throws, while SaveSettings lets any failure reach its caller.
 */
using System;
using System.Collections.Generic;
using VisitorUserApp.Abstractions.Application;

namespace VisitorUserApp.DataStore
{
    public class ApplicationDataStore : BaseDataStore, IApplicationDataStore
    {
        /// <summary>
        /// Both methods must use this same key, or saved settings would not be read back.
        /// </summary>
        private string _settingKey = "_settingKey";

        public async System.Threading.Tasks.Task<List<string>> GetSettings()
        {
            try
            {
                var result = await GetCacheValueAsync<List<string>>(_settingKey);
                return result;
            }
            catch (Exception ex)
            {
                return new List<string>();
            }
        }

        public async System.Threading.Tasks.Task SaveSettings(List<string> settings)
        {
            await SetCacheValueAsync(_settingKey, settings);
        }
    }
}
