namespace TeldaRia.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;

    public partial class CpCycleRowChange
    {
        /// <summary>
        /// Initializes a new instance of the CpCycleRowChange class.
        /// </summary>
        public CpCycleRowChange() { }

        /// <summary>
        /// Initializes a new instance of the CpCycleRowChange class.
        /// </summary>
        public CpCycleRowChange(bool? isExcluded = default(bool?), long? id = default(long?))
        {
            // Both values may be null; nothing here checks that Id is set before sending.
            IsExcluded = isExcluded;
            Id = id;
        }

        [JsonProperty(PropertyName = "isExcluded")]
        public bool? IsExcluded { get; set; }

        /// <summary>
        /// The JSON name is "id", matching the Id of DelayCycleRowChange, but the value here is a
        /// long.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public long? Id { get; set; }

    }
}
