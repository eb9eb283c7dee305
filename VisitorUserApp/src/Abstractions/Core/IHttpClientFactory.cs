/*
 * Contract with two getters supplying HttpClient instances, one named for bearer-token
 * authorization.
 */
using System.Net.Http;

namespace VisitorUserApp.Abstractions.Core
{
    public interface IHttpClientFactory
    {
        HttpClient GetHttpClient();

        HttpClient GetHttpClientWithAuthorizationBearerTokenAsync();
    }
}
