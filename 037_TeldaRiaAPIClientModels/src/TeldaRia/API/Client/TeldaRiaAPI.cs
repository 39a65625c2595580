/*
 * Holds the connection settings and the single send routine that the three operation groups share.
 * The constructor wires in the groups, builds two JSON setting sets, and lets the credentials
 * attach to the client last. A call flows from a group method through Path, which escapes route
 * values, into SendAsync. SendAsync builds, signs and sends the request, then either throws with
 * the captured request and response or returns a typed body. BaseUri is read on every send, so
 * changing it affects only later calls.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rest;
using Microsoft.Rest.Serialization;
using Newtonsoft.Json;

namespace TeldaRia.API.Client
{
    /// <summary>
    /// Client of the TeldaRia API. The caller gives the address and the credentials that sign each
    /// request; the operation groups send their requests through SendAsync.
    /// </summary>
    public partial class TeldaRiaAPI : ServiceClient<TeldaRiaAPI>
    {
        public System.Uri BaseUri { get; set; }

        public JsonSerializerSettings SerializationSettings { get; private set; }

        public JsonSerializerSettings DeserializationSettings { get; private set; }

        public ServiceClientCredentials Credentials { get; private set; }

        public virtual IProject Project { get; private set; }

        public virtual IQuaredexTest QuaredexTest { get; private set; }

        public virtual IQuaredexIntegration QuaredexIntegration { get; private set; }

        /// <summary>
        /// The handlers go to ServiceClient, which builds the HttpClient pipeline that SendAsync
        /// uses.
        /// </summary>
        public TeldaRiaAPI(System.Uri baseUri, ServiceClientCredentials credentials, params DelegatingHandler[] handlers) : base(handlers)
        {
            BaseUri = baseUri;
            Credentials = credentials;
            // The groups only keep this reference, so building them before the settings is
            // harmless; no request can run until the constructor returns.
            Project = new Project(this);
            QuaredexTest = new QuaredexTest(this);
            QuaredexIntegration = new QuaredexIntegration(this);
            // On output, null properties are left out, dates are written as ISO text in UTC,
            // TimeSpan values become ISO 8601 durations, and the contract resolver skips read-only
            // properties.
            SerializationSettings = new JsonSerializerSettings
            {
                Formatting = Formatting.Indented,
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                NullValueHandling = NullValueHandling.Ignore,
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                ContractResolver = new ReadOnlyJsonContractResolver(),
                Converters = new List<JsonConverter> { new Iso8601TimeSpanConverter() }
            };
            // Reading uses the same date, null and converter rules; indentation does not matter
            // when parsing.
            DeserializationSettings = new JsonSerializerSettings
            {
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                NullValueHandling = NullValueHandling.Ignore,
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                ContractResolver = new ReadOnlyJsonContractResolver(),
                Converters = new List<JsonConverter> { new Iso8601TimeSpanConverter() }
            };
            // Credentials are set up only after the settings and groups exist, so they see a fully
            // built client.
            if (Credentials != null)
            {
                Credentials.InitializeServiceClient(this);
            }
        }

        /// <summary>
        /// Escapes one value for a route segment.
        /// </summary>
        internal string Path(object value)
        {
            // The value goes through the same JSON rules as request bodies, with quotes trimmed
            // before escaping: an int 42 stays 42, while a string comes out without its quotes and
            // with reserved characters percent-encoded.
            return System.Uri.EscapeDataString(SafeJsonConvert.SerializeObject(value, SerializationSettings).Trim('"'));
        }

        /// <summary>
        /// Sends one request to BaseUri + path with the body as JSON, signed by the credentials. A 2xx
        /// body is read as bodyType (T when null); any other status throws HttpOperationException.
        /// </summary>
        internal async Task<HttpOperationResponse<T>> SendAsync<T>(string method, string path, object body, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken, System.Type bodyType = null)
        {
            var _baseUrl = BaseUri.AbsoluteUri;
            // A separator is added only when the base lacks one, so paths such as api/project/7
            // never produce a double or missing slash.
            var _url = _baseUrl + (_baseUrl.EndsWith("/") ? "" : "/") + path;
            var _httpRequest = new HttpRequestMessage(new HttpMethod(method), _url);
            if (customHeaders != null)
            {
                foreach (var _header in customHeaders)
                {
                    // Removing the name first makes a caller's header replace any existing value
                    // instead of adding to it.
                    _httpRequest.Headers.Remove(_header.Key);
                    _httpRequest.Headers.TryAddWithoutValidation(_header.Key, _header.Value);
                }
            }
            string _requestContent = null;
            if (body != null)
            {
                _requestContent = SafeJsonConvert.SerializeObject(body, SerializationSettings);
                // StringContent defaults to text/plain, so the content type is set to JSON
                // explicitly.
                _httpRequest.Content = new StringContent(_requestContent, Encoding.UTF8);
                _httpRequest.Content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/json; charset=utf-8");
            }
            if (Credentials != null)
            {
                // Cancellation is checked before signing and again before sending, so a cancelled
                // token stops the call before any network work.
                cancellationToken.ThrowIfCancellationRequested();
                await Credentials.ProcessHttpRequestAsync(_httpRequest, cancellationToken).ConfigureAwait(false);
            }
            cancellationToken.ThrowIfCancellationRequested();
            var _httpResponse = await HttpClient.SendAsync(_httpRequest, cancellationToken).ConfigureAwait(false);
            var _statusCode = (int)_httpResponse.StatusCode;
            // The body text is read before the status check so that a failing call's exception
            // still carries it.
            var _responseContent = _httpResponse.Content == null ? null : await _httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
            // Only 200 to 299 counts as success; for a 404, for example, HttpOperationException is
            // thrown with the status in its message.
            if (_statusCode < 200 || _statusCode > 299)
            {
                var ex = new HttpOperationException(string.Format(CultureInfo.InvariantCulture, "Operation returned an invalid status code '{0}'", _httpResponse.StatusCode));
                ex.Request = new HttpRequestMessageWrapper(_httpRequest, _requestContent);
                ex.Response = new HttpResponseMessageWrapper(_httpResponse, _responseContent);
                // Both messages are disposed before the throw; the wrappers keep the request and
                // response text captured earlier.
                _httpRequest.Dispose();
                _httpResponse.Dispose();
                throw ex;
            }
            // On success the request and response stay open inside the returned object, which the
            // caller owns.
            var _result = new HttpOperationResponse<T> { Request = _httpRequest, Response = _httpResponse };
            if (!string.IsNullOrEmpty(_responseContent))
            {
                try
                {
                    // bodyType overrides T, so a call with T of object and a bodyType of
                    // StatusSummary gets a StatusSummary instance, boxed as object.
                    _result.Body = (T)JsonConvert.DeserializeObject(_responseContent, bodyType ?? typeof(T), DeserializationSettings);
                }
                catch (JsonException ex)
                {
                    _httpRequest.Dispose();
                    _httpResponse.Dispose();
                    // A parse failure also disposes both messages, and the raw reply text travels
                    // with the exception.
                    throw new SerializationException("Unable to deserialize the response.", _responseContent, ex);
                }
            }
            return _result;
        }
    }
}
