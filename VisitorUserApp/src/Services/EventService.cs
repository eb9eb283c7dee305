/*
 * Wraps the event endpoints: listing a company's events, listing the current user's events,
 * reading one event's details, and registering for or cancelling an event. Each method takes an
 * authorized HttpClient from the factory, sends either a query string or a JSON body, and
 * deserializes the response with Newtonsoft.Json only on a success status. GetMyEvents,
 * RegisterEvent and CancelEvent identify the user by the sub read from the token store. Register
 * and cancel also tell other screens to reload their home data through MessagingCenter, but only
 * after the server confirms.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Core;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.DTO;
using VisitorUserApp.DTO.Booking;
using Xamarin.Forms;
using Microsoft.AppCenter.Crashes;

namespace VisitorUserApp.Services
{
    /// <summary>
    /// Client for the event endpoints. Failures are shown in an alert and reported to App Center,
    /// then the method returns null for queries or false for register and cancel.
    /// </summary>
    public class EventService : IEventService
    {
        private readonly IConnectivityCheckService _connectivityCheckService;
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly ISecurityTokenDataStore _securityTokenDataStore;

        public EventService(IConnectivityCheckService connectivityCheckService, IHttpClientFactory httpClientFactory, ISecurityTokenDataStore securityTokenDataStore)
        {
            _securityTokenDataStore = securityTokenDataStore;
            _connectivityCheckService = connectivityCheckService;
            _httpClientFactory = httpClientFactory;
        }

        /// <summary>
        /// Serializes the item to a UTF-8 application/json body. A null item yields null content,
        /// so the POST goes out without a body.
        /// </summary>
        private StringContent BuildContent(object item)
        {
            var jsonContent = item != null ? JsonConvert.SerializeObject(item) : string.Empty;
            return item != null ? new StringContent(jsonContent, Encoding.UTF8, "application/json") : default;
        }

        /// <summary>
        /// There is no connectivity check. A non-success status returns null with no alert, the
        /// same as an exception.
        /// </summary>
        public async Task<List<EventDTO>> GetEvents(int CompanyProfileId)
        {
            try
            {
                // The path is relative, so it works only if the factory's client has a base
                // address. Without one, GetAsync throws, and the catch below turns that into an
                // alert.
                HttpClient httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                // The int is interpolated as it is. For example, CompanyProfileId 7 gives
                // "api/v1/event/GetEvents?CompanyProfileId=7", which needs no encoding.
                var response = await httpClient.GetAsync($"api/v1/event/GetEvents?CompanyProfileId={CompanyProfileId}");
                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    // A body of "null" deserializes to null, which the caller cannot tell apart
                    // from the error result.
                    var resultList = JsonConvert.DeserializeObject<List<EventDTO>>(responseString);
                    return resultList;
                }
            }
            catch (Exception ex)
            {
                // The alert runs inside the catch, so if Application.Current or its MainPage is
                // null, this line throws and the exception leaves the method.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", ex.Message, "Ok");
                // The error is reported only after the user dismisses the alert, because
                // DisplayAlert is awaited first.
                Crashes.TrackError(ex);
            }
            return null;
        }


        public async Task<List<EventDTO>> GetMyEvents()
        {
            try
            {
                // The sub is read before the client is built. A failure while reading it goes to
                // the same catch as a failed request.
                string userSub = await _securityTokenDataStore.GetUserSubAsync();
                // The sub is appended without URL encoding, so characters such as '+' or '&' in it
                // would change the query.
                string url = "api/v1/event/GetMyEvents?UserSub=" + userSub;
                HttpClient httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                var response = await httpClient.GetAsync(url);
               
                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    var resultList = JsonConvert.DeserializeObject<List<EventDTO>>(responseString);
                    return resultList;
                }
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", ex.Message, "Ok");
                Crashes.TrackError(ex);
            }
            return null;
        }

        public async Task<EventDTO> GetEventDetails(int EventId)
        {
            try
            {
                HttpClient httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                // EventId 12, for example, gives "api/v1/event/GetEventDetails?EventId=12".
                var response = await httpClient.GetAsync($"api/v1/event/GetEventDetails?EventId={EventId}");
                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    // A "null" body returns null here, the same result as a non-success status or
                    // an exception.
                    var result = JsonConvert.DeserializeObject<EventDTO>(responseString);
                    return result;
                }
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", ex.Message, "Ok");
                Crashes.TrackError(ex);
            }
            return null;
        }

        /// <summary>
        /// Sends RefreshHomeData through MessagingCenter with this service as the sender, only when
        /// the server confirms, so subscribers must register for EventService as the sender type.
        /// </summary>
        public async Task<bool> RegisterEvent(RegisterEventDTO dto)
        {
            try
            {
                // Overwrites the caller's DTO in place with the current user's sub.
                dto.UserSub = await _securityTokenDataStore.GetUserSubAsync();
                HttpClient httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                var content = BuildContent(dto);
                var response = await httpClient.PostAsync("api/v1/event/RegisterEvent", content);
                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    var result = JsonConvert.DeserializeObject<bool>(responseString);
                    // When the server answers false, the method returns false and sends no refresh
                    // message.
                    if (result)
                    {
                        MessagingCenter.Send(this, "RefreshHomeData");
                    }
                    return result;
                }
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", ex.Message, "Ok");
                Crashes.TrackError(ex);
            }
            return false;
        }

        /// <summary>
        /// Mirrors RegisterEvent. The home refresh is sent only on a true result.
        /// </summary>
        public async Task<bool> CancelEvent(RegisterEventDTO dto)
        {
            try
            {
                // As in RegisterEvent, any sub the caller set on the DTO is replaced by the stored
                // one.
                dto.UserSub = await _securityTokenDataStore.GetUserSubAsync();
                HttpClient httpClient = _httpClientFactory.GetHttpClientWithAuthorizationBearerTokenAsync();
                var content = BuildContent(dto);
                // Cancel uses the same RegisterEventDTO as register, and only the endpoint
                // differs.
                var response = await httpClient.PostAsync("api/v1/event/CancelEvent", content);
                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    var result = JsonConvert.DeserializeObject<bool>(responseString);
                    if (result)
                    {
                        MessagingCenter.Send(this, "RefreshHomeData");
                    }
                    return result;
                }
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", ex.Message, "Ok");
                Crashes.TrackError(ex);
            }
            // A false result covers a non-success status, an exception and a server refusal alike,
            // so callers learn only that the cancel did not succeed.
            return false;
        }
    }
}
