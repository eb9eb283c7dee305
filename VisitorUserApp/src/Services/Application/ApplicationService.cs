/*
 * Reads application settings from a local store, and fetches a download link and module codes from
 * a remote API with a bearer-token HTTP client. Each remote method first checks HTTPS
 * reachability. On no connection, a non-success status or an exception, it falls back to a fixed
 * link or an empty list. Fetched module codes are handed to the same store that GetAppSettings
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using VisitorUserApp.Abstractions.Application;
using VisitorUserApp.Abstractions.Core;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;

namespace VisitorUserApp.Services.Application
{
    public class ApplicationService : IApplicationService
    {
        private readonly IConnectivityCheckService _connectivityCheckService;
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly IApplicationDataStore _applicationDataStore;

        public ApplicationService(IConnectivityCheckService connectivityCheckService, IHttpClientFactory httpClientFactory, IApplicationDataStore applicationDataStore)
        {
            this._connectivityCheckService = connectivityCheckService;
            this._httpClientFactory = httpClientFactory;
            this._applicationDataStore = applicationDataStore;
        }

        /// <summary>
        /// Reads only the local store and makes no network call.
        /// </summary>
        public async Task<List<string>> GetAppSettings()
        {
            return await _applicationDataStore.GetSettings();
        }

        public async Task<string> GetOSDownloadLink()
        {
            try
            {
                if (!await this._connectivityCheckService.IsHttpsRemoteReachableAsync())
                { 
                    return  "https://downloads.example/app/";
                }
                var httpClient = this._httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                int companyId =Utils.GetCompanyId();
                var response = await httpClient.GetAsync($"api/v1/application/download?c={companyId}");
                // The body is read before the status check; on a non-success status it is
                // discarded and the fallback link after the try block is returned.
                var content = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    // The raw response body is used as the link as is, without JSON parsing.
                    return content;
                }
            }
            catch (Exception ex)
            {
                // The error is shown to the user and reported, and then the fallback link is
                // returned instead of the exception being thrown.
                await App.Current.MainPage.DisplayAlert("Alert", ex?.Message, "Ok");
                Crashes.TrackError(ex);
            }
             
            return "https://downloads.example/app/";
        }

        public async Task<List<string>> LoadRemoteAppSettings()
        {
            try
            {
                if (!await this._connectivityCheckService.IsHttpsRemoteReachableAsync())
                {
                    return new List<string>();
                }
                var httpClient = this._httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                var response = await httpClient.GetAsync($"api/v1/application/GetApplicationModule?companyId={Constants.CompanyId}");
                if (response.IsSuccessStatusCode)
                {
                    var moduleCodes = JsonConvert.DeserializeObject<List<string>>(await response.Content.ReadAsStringAsync());
                    // Saving happens before returning, so if saving throws, the catch path returns
                    // an empty list even though the fetch succeeded.
                    await _applicationDataStore.SaveSettings(moduleCodes);
                    return moduleCodes;
                }
            }
            catch (Exception ex)
            {
                await App.Current.MainPage.DisplayAlert("Alert", ex?.Message, "Ok");
                Crashes.TrackError(ex);
            }
            // Reached on a non-success status or after a caught error.
            return new List<string>();
        }
    }
}
