using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace JallaTra.Core.Networking.Interfaces
{
    /// <summary>
    /// What the data layer asks of a client: a request on a path relative to the client's base
    /// address (or absolute).
    /// </summary>
    public interface IHttpClient
    {
        Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken);
    }
}

namespace JallaTra.Core.Networking
{
    /// <summary>
    /// A System.Net.Http client with an optional base address; the apps use it both as the data
    /// layer's client and as a plain HttpClient.
    /// </summary>
    public class HttpClient : System.Net.Http.HttpClient, Interfaces.IHttpClient
    {
        public HttpClient() : this(null, null)
        {
        }

        public HttpClient(string baseAddress) : this(baseAddress, null)
        {
        }

        /// <summary>
        /// A base address that is not an absolute URI (e.g. "://" from a configuration without its
        /// keys) is left unset, so only absolute paths can be fetched.
        /// </summary>
        public HttpClient(string baseAddress, HttpMessageHandler handler) : base(handler ?? new HttpClientHandler())
        {
            if (Uri.TryCreate(baseAddress, UriKind.Absolute, out var uri) && !string.IsNullOrEmpty(uri.Host))
                BaseAddress = uri;
        }
    }
}
