/*
 * Builds and parses one RTTM data request. The constructor fixes a start date plus exactly one of
 * an end date or a time span. RequestUri combines these with the static base address, and
 * ProcessHttpResponseMessage turns the XML reply into an observable sequence of RttmMessage. The
 * static properties are shared by every instance, so DatumBaseAddress must be set before any URI
 * is built. Non-OK replies and unparsable bodies both give an empty sequence instead of an
 * exception.
 */
using log4net;
using System;
using System.Linq;
using System.Net.Http;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Welsaro.Nomad.Data.RTTM
{
    public class RttmDataRequestEntity : RequestEntityBase<RttmMessage>
    {
        private static string _datumBaseAddress;

        public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public TimeSpan? RttmTimeSpan { get; set; }

        public static string DatumBaseAddress
        {
            get { return _datumBaseAddress; }
            set
            {
                // Stripping TrailingLeadingSlash from both ends lets RequestUri add its own
                // separators without doubling them.
                _datumBaseAddress = value.TrimStart(TrailingLeadingSlash).TrimEnd(TrailingLeadingSlash);
            }
        }

        public static string ActivationCode { get; set; }

        public static string SecureActivationCode { get; set; }

        public static string ClientId { get; set; }

        public RttmDataRequestEntity(HttpMethod method, string serviceAddress, string deviceCode, DateTime startDate, DateTime? endDate = null, TimeSpan? rttmTimeSpan = null)
            : base(method, serviceAddress, deviceCode)
        {
            StartDate = startDate;
            EndDate = endDate;
            RttmTimeSpan = rttmTimeSpan;

            // The properties are assigned before validation, so the exceptions are thrown after
            // assignment but the half-built object is never returned.
            if (!endDate.HasValue && !rttmTimeSpan.HasValue)
            {
                throw new ArgumentNullException(nameof(endDate), "Must set either EndDate or RttmTimeSpan");
            }

            if (endDate.HasValue && rttmTimeSpan.HasValue)
            {
                throw new ArgumentException("Cannot set both EndDate and RttmTimeSpan");
            }
        }

        /// <summary>
        /// Dates are formatted as "yyyy-MM-dd HH:mm:ss". A 90-minute span in the invariant "c"
        /// format becomes RttmTimeSpan=01:30:00. The last fallback repeats StartDate only if both
        /// values are cleared after construction through the public setters.
        /// </summary>
        public override string RequestUri => string.Format("{0}/{1}/{2}/rttm?startDate={3}&{4}={5}",
            DatumBaseAddress,
            ServiceAddress,
            DeviceCode,
            StartDate.ToString("yyyy-MM-dd HH:mm:ss"),
            EndDate.HasValue ? "endDate" : "RttmTimeSpan",
            EndDate.HasValue ? EndDate.Value.ToString("yyyy-MM-dd HH:mm:ss") : RttmTimeSpan.HasValue ? RttmTimeSpan.Value.ToString("c") : StartDate.ToString("yyyy-MM-dd HH:mm:ss"));

        public override RttmClient<RttmMessage>.RttmClientResponse ProcessHttpResponseMessage(HttpResponseMessage responseMessage)
        {
            RttmClient<RttmMessage>.RttmClientResponse responseObject = new RttmClient<RttmMessage>.RttmClientResponse();

            // RawResponse is left unset on this path.
            if (!responseMessage.StatusCode.Equals(System.Net.HttpStatusCode.OK))
            {
                responseObject.ProcessedResponse = Observable.Empty<RttmMessage>();
                return responseObject;
            }

            try
            {
                var rawResponse = XDocument.Load(responseMessage.Content.ReadAsStreamAsync().Result);

                // The root element's text content is itself XML, which LoadAll parses separately.
                var innerXml = rawResponse.Elements().First().Value;

                responseObject.RawResponse = rawResponse;
                responseObject.ProcessedResponse = RttmMessage.LoadAll(innerXml, (IScheduler)null);
                return responseObject;
            }
            catch (Exception)
            {
                // Swallowing the exception also covers failures inside LoadAll, so RawResponse may
                // already be set here.
                responseObject.ProcessedResponse = Observable.Empty<RttmMessage>();
            }

            return responseObject;
        }
    }
}
