using System;
using System.Net.Http;
using System.Xml.Linq;

namespace Welsaro.Nomad.Data.RTTM
{
    /// <summary>
    /// Sends requests to the Datum web services and hands each answer to its request to read.
    /// </summary>
    public class RttmClient<T>
    {
        /// <summary>
        /// An answer: the document as received and the items read from it.
        /// </summary>
        public class RttmClientResponse
        {
            public XDocument RawResponse { get; set; }

            public IObservable<T> ProcessedResponse { get; set; }
        }

        private readonly HttpClient _httpClient;

        public RttmClient(HttpClient httpClient = null)
        {
            _httpClient = httpClient ?? new HttpClient();
        }

        public RttmClientResponse Send(RequestEntityBase<T> request)
        {
            using (var requestMessage = new HttpRequestMessage(request.Method, request.RequestUri))
            using (var responseMessage = _httpClient.SendAsync(requestMessage).Result)
            {
                return request.ProcessHttpResponseMessage(responseMessage);
            }
        }
    }
}
