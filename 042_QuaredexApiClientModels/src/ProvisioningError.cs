namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Provisioning error record. All members are nullable and there is no validation.
    /// </summary>
    public class ProvisioningError
    {
        /// <summary>
        /// Initializes a new instance of the ProvisioningError class.
        /// </summary>
        public ProvisioningError()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProvisioningError class.
        /// </summary>
        public ProvisioningError(string errorDetail = default(string), bool? resolved = default(bool?), string service = default(string), System.DateTime? timestamp = default(System.DateTime?))
        {
            // Resolved is a nullable bool, so null is distinct from false.
            ErrorDetail = errorDetail;
            Resolved = resolved;
            Service = service;
            Timestamp = timestamp;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "errorDetail")]
        public string ErrorDetail { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "resolved")]
        public bool? Resolved { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "service")]
        public string Service { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "timestamp")]
        public System.DateTime? Timestamp { get; set; }
    }
}
