namespace TeldaRia.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;

    public partial class DelayCycleRowChange
    {
        /// <summary>
        /// Initializes a new instance of the DelayCycleRowChange class.
        /// </summary>
        public DelayCycleRowChange() { }

        /// <summary>
        /// Initializes a new instance of the DelayCycleRowChange class.
        /// </summary>
        public DelayCycleRowChange(bool? isExcluded = default(bool?), long? id = default(long?))
        {
            // Same shape as CpCycleRowChange but a separate type, so each update request stays
            // typed to its own rows.
            IsExcluded = isExcluded;
            Id = id;
        }

        [JsonProperty(PropertyName = "isExcluded")]
        public bool? IsExcluded { get; set; }

        [JsonProperty(PropertyName = "id")]
        public long? Id { get; set; }

    }
}
