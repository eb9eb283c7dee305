/*
 * Builds HttpClient instances for API calls from the configured base URL. GetHttpClient caches one
 * client on the Android native handler. The other two methods create a new client with a default
 * handler on every call.
 */
using System;
using System.Net;
using System.Net.Http;
using VisitorUserApp.Abstractions.Core;
using Xamarin.Android.Net;

namespace VisitorUserApp.Droid.Services
{
	public class HttpClientFactory : IHttpClientFactory
	{
		HttpClient _httpClient;
		readonly IAppConfig _appConfig;

		public HttpClientFactory(IAppConfig appConfig)
		{
			_appConfig = appConfig;
		}

		HttpMessageHandler CreateHandler()
		{
			// Read and connect timeouts match the client's 5-minute Timeout, and gzip and deflate
			// responses are decompressed automatically.
			var handler = new AndroidClientHandler
			{
				ReadTimeout = TimeSpan.FromMinutes(5),
				ConnectTimeout = TimeSpan.FromMinutes(5),
				AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip
			};

			return handler;
		}

		public HttpClient GetHttpClient()
		{
			// Lazy creation means the first call fixes the base address, so later ApiBaseUrl
			// changes do not reach the cached client.
			if (_httpClient == null)
			{
				var handler = CreateHandler();

				_httpClient = new HttpClient(handler)
				{
					Timeout = TimeSpan.FromMinutes(5),
					BaseAddress = new Uri(_appConfig.ApiBaseUrl),
				};
			}
			return _httpClient;
		}

		const string scheme = "Bearer";
		public HttpClient GetHttpClientWithAuthorizationBearerTokenAsync()
		{
			var handler = new HttpClientHandler();

			// The base address is ApiBaseUrl, a colon and ApiPort. If ApiBaseUrl has a path or
			// trailing slash, the port lands after it rather than after the host.
			var client = new HttpClient(handler)
			{
				BaseAddress = new Uri(string.Format("{0}:{1}", _appConfig.ApiBaseUrl, _appConfig.ApiPort))
			};

			return client;
		}

		public HttpClient GetHttpClientAsync()
		{
			var handler = new HttpClientHandler();

			var client = new
			HttpClient(handler)
			{
				BaseAddress = new Uri(string.Format("{0}:{1}", _appConfig.ApiBaseUrl, _appConfig.ApiPort))
			};

			return client;
		}
	}
}
