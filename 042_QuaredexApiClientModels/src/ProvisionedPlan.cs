namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Provisioning state of one service. All three members are free-form strings and may be null.
    /// </summary>
    public class ProvisionedPlan
    {
        /// <summary>
        /// Initializes a new instance of the ProvisionedPlan class.
        /// </summary>
        public ProvisionedPlan()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProvisionedPlan class.
        /// </summary>
        public ProvisionedPlan(string capabilityStatus = default(string), string provisioningStatus = default(string), string service = default(string))
        {
            // The members are stored as given, and no allowed values are checked here.
            CapabilityStatus = capabilityStatus;
            ProvisioningStatus = provisioningStatus;
            Service = service;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "capabilityStatus")]
        public string CapabilityStatus { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "provisioningStatus")]
        public string ProvisioningStatus { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "service")]
        public string Service { get; set; }
    }
}
