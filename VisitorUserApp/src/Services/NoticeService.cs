/*
 * Fetches notices from the backend and shapes them for display, and downloads notice images. Every
 * fetch goes through the bearer-token client from the injected factory. The company-wide and
 * detail lookups check reachability first and show the network error when it fails. Most methods
 * catch exceptions, report them through Crashes and return an empty list or null, so list callers
 * never get null. Nearby results are post-processed for display before they are returned: distance
 * text, date text, absolute image URLs and, on Android, extra paragraph spacing.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Core;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.DTO.Promotion;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Notice;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace VisitorUserApp.Services
{
    public class NoticeService : INoticeService
    {
        private readonly IConnectivityCheckService _connectivityCheckService;
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly ISecurityTokenDataStore _securityTokenDataStore;
        public NoticeService(IConnectivityCheckService connectivityCheckService, IHttpClientFactory httpClientFactory, ISecurityTokenDataStore securityTokenDataStore)
        {
            this._connectivityCheckService = connectivityCheckService;
            this._httpClientFactory = httpClientFactory;
            this._securityTokenDataStore = securityTokenDataStore;
        }

        /// <summary>
        /// Returns null for a null item, which sends a request with no body; otherwise the item is
        /// serialized to JSON and sent as UTF-8 with the application/json media type.
        /// </summary>
        private StringContent BuildContent(object item)
        {
            var json = item == null ? string.Empty : JsonConvert.SerializeObject(item);

            return item == null ? null : new StringContent(json, Encoding.UTF8, System.Net.Mime.MediaTypeNames.Application.Json);
        }
        /// <summary>
        /// Returns an empty list when the host is unreachable, on any non-success status and on any
        /// exception; only a 401 also shows an alert to the user.
        /// </summary>
        public async Task<List<NoticeViewModel>> GetNoticeByCompanyId()
        {
            try
            {
                var isHttpsRemoteReachable = await _connectivityCheckService.IsHttpsRemoteReachableAsync();

                if (!isHttpsRemoteReachable)
                {
                    Utils.ShowNetworkError();
                    return new List<NoticeViewModel>();
                }

                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                // The body is an anonymous object, so the JSON carries only the CompanyId property
                // taken from Constants.
                var content = BuildContent(new { CompanyId = Constants.CompanyId });
                var response = await httpClient.PostAsync("api/v1/announcement/GetAnnouncementByCompanyId", content);
                if (response.IsSuccessStatusCode)
                {
                    var body = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<List<NoticeViewModel>>(body);
                }

                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", "Unauthorized status code", AppResources.OK);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            return new List<NoticeViewModel>();
        }

        /// <summary>
        /// Returns null on every failure path. An exception is both shown to the user as an alert
        /// with its message and reported to Crashes.
        /// </summary>
        public async Task<NoticeViewModel> GetNoticeDetail(int noticeId)
        {
            try
            {
                var isHttpsRemoteReachable = await _connectivityCheckService.IsHttpsRemoteReachableAsync();

                if (!isHttpsRemoteReachable)
                {
                    Utils.ShowNetworkError();
                    return null;
                }

                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                
                // The notice id goes in the query string of a GET rather than in a JSON body.
                var response = await httpClient.GetAsync($"api/v1/announcement/GetAnnouncementDetailById?id={noticeId}");
                if (response.IsSuccessStatusCode)
                {
                    var body = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<NoticeViewModel>(body);
                }

                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", "Unauthorized status code", AppResources.OK);
                }
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", ex.Message, AppResources.OK);
                Crashes.TrackError(ex);
            }
            return null;
        }

        /// <summary>
        /// Unlike the company-wide lookup, this one does no reachability check. Any exception
        /// during the request or the per-item shaping, for example a null ImageMedia on an item or
        /// a JSON body of null, is caught and turns the whole call into an empty list.
        /// </summary>
        public async Task<List<NoticeViewModel>> GetNearbyPromotionNotice(double lat, double lng)
        {
            try
            {
                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                // The user sub is read from the token store before the request, so the request
                // waits on that lookup.
                var dto = new CurrentLocationDTO
                {
                    AppSub = await _securityTokenDataStore.GetUserSubAsync(),
                    CompanyId = Constants.CompanyId,
                    Latitude = lat,
                    Longitude = lng,
                };
                var content = BuildContent(dto);
                var response = await httpClient.PostAsync("api/v1/promotion/GetNearbyAnnouncement", content);
                // The body is read before the status is checked; on a non-success status it is
                // discarded and the empty list at the end is returned.
                var body = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    var result = JsonConvert.DeserializeObject<List<NoticeViewModel>>(body);

                    foreach (var item in result)
                    {
                        // Distance is rounded to two places and treated as kilometres: 3.14159
                        // becomes "3.14 KM", while 0.5 becomes "500 m". Exactly 1 is not greater
                        // than 1 and shows as "1000 m".
                        var convertedDistance = Math.Round(item.Distance, 2);
                        var distanceDisplay = convertedDistance > 1 ? $"{convertedDistance} KM" : $"{(convertedDistance * 1000)} m";
                        item.DistanceDisplay = distanceDisplay;
                        item.DateMessage = item.CreatedTime.ToString("dd MMM yyyy") ?? "";
                        foreach (var item2 in item.ImageMedia)
                        {
                            // Each stored relative URL is turned into an absolute one by prefixing
                            // the photo domain. This has to happen before ImageUrl is taken from
                            // the first entry.
                            item2.Url = Utils.GetPhotoDomain() + item2.Url;
                        }
                        // ImageUrl is null when the item has no images.
                        item.ImageUrl = item.ImageMedia.FirstOrDefault()?.Url;

                        // On Android, an empty paragraph is added after each closing paragraph tag
                        // so the rendered HTML gets visible spacing between paragraphs.
                        if (Device.RuntimePlatform == Device.Android && item.FullMessage != null)
                        {
                            item.FullMessage = item.FullMessage.Replace("</p>", "</p><p>&nbsp;</p>");
                        }
                        if (Device.RuntimePlatform == Device.Android && item.FullMessage != null)
                        {
                            item.FullMessage = item.FullMessage.Replace("</p>", "</p><p>&nbsp;</p>");
                        }
                    }

                    return result;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            return new List<NoticeViewModel>();
        }

        /// <summary>
        /// There is no reachability check and no 401 alert here. Any failure or exception gives an
        /// empty list.
        /// </summary>
        public async Task<List<NoticeViewModel>> GetNoticeByCompanyBranch(int branchId)
        {
            try
            {
                var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                var content = BuildContent(new { BranchId = branchId });
                var response = await httpClient.PostAsync("api/v1/announcement/GetAnnouncementByBranchId", content);
                var body = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<List<NoticeViewModel>>(body);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            return new List<NoticeViewModel>();
        }

        /// <summary>
        /// Nothing is caught here, so the HTTPS check and any request failure throw to the caller.
        /// A null imageUrl throws when it is trimmed.
        /// </summary>
        public async Task<byte[]> DownloadImage(string imageUrl)
        {
            var httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();

            // Leading whitespace is trimmed and the "https" prefix is matched without regard to
            // case before the request is sent.
            if (!imageUrl.Trim().StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                throw new Exception("iOS and Android Require Https");
            }
            byte[] res = await httpClient.GetByteArrayAsync(imageUrl);
            return res;
        }
    }
}
