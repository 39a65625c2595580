using System.Net.Http;

namespace Welsaro.Nomad.Data.RTTM
{
    /// <summary>
    /// One request to the Datum web services for a device: the method, the address it goes to
    /// and how its answer is read into items of T.
    /// </summary>
    public abstract class RequestEntityBase<T>
    {
        /// <summary>
        /// Trimmed from both ends of address parts that the request URI joins with '/'.
        /// </summary>
        protected static readonly char[] TrailingLeadingSlash = { '/' };

        protected RequestEntityBase(HttpMethod method, string serviceAddress, string deviceCode)
        {
            Method = method;
            ServiceAddress = serviceAddress.Trim(TrailingLeadingSlash);
            DeviceCode = deviceCode;
        }

        public HttpMethod Method { get; private set; }

        public string ServiceAddress { get; private set; }

        public string DeviceCode { get; private set; }

        public abstract string RequestUri { get; }

        public abstract RttmClient<T>.RttmClientResponse ProcessHttpResponseMessage(HttpResponseMessage responseMessage);
    }
}
