namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Search criteria for device models; the service sorts by name ascending and returns at most 500 when the
    /// members are left null.
    /// </summary>
    public class DeviceModelFindRequest
    {
        /// <summary>
        /// Initializes a new instance of the DeviceModelFindRequest class.
        /// </summary>
        public DeviceModelFindRequest()
        {
        }

        /// <summary>
        /// Initializes a new instance of the DeviceModelFindRequest class.
        /// </summary>
        public DeviceModelFindRequest(string searchText = default(string), string orderBy = default(string), string orderDirection = default(string), int? startIndex = default(int?), int? limit = default(int?))
        {
            SearchText = searchText;
            OrderBy = orderBy;
            OrderDirection = orderDirection;
            StartIndex = startIndex;
            Limit = limit;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "searchText")]
        public string SearchText { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "orderBy")]
        public string OrderBy { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "orderDirection")]
        public string OrderDirection { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "startIndex")]
        public int? StartIndex { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "limit")]
        public int? Limit { get; set; }
    }
}
