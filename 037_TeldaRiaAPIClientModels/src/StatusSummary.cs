/*
 * Reports four counts, active and deleted, for Cp data and for voice data. Each is a nullable int
 * read from or written to its camelCase JSON field.
 */
namespace TeldaRia.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;

    public partial class StatusSummary
    {
        /// <summary>
        /// Initializes a new instance of the StatusSummary class.
        /// </summary>
        public StatusSummary() { }

        /// <summary>
        /// Initializes a new instance of the StatusSummary class.
        /// </summary>
        public StatusSummary(int? activeCpDataCount = default(int?), int? deletedCpDataCount = default(int?), int? activeVoiceDataCount = default(int?), int? deletedVoiceDataCount = default(int?))
        {
            ActiveCpDataCount = activeCpDataCount;
            DeletedCpDataCount = deletedCpDataCount;
            ActiveVoiceDataCount = activeVoiceDataCount;
            DeletedVoiceDataCount = deletedVoiceDataCount;
        }

        /// <summary>
        /// No total is stored, so a caller who wants all Cp rows adds active and deleted, for
        /// example 40 + 5 = 45. Check both for null first, because null plus a number gives null in
        /// C#.
        /// </summary>
        [JsonProperty(PropertyName = "activeCpDataCount")]
        public int? ActiveCpDataCount { get; set; }

        [JsonProperty(PropertyName = "deletedCpDataCount")]
        public int? DeletedCpDataCount { get; set; }

        [JsonProperty(PropertyName = "activeVoiceDataCount")]
        public int? ActiveVoiceDataCount { get; set; }

        [JsonProperty(PropertyName = "deletedVoiceDataCount")]
        public int? DeletedVoiceDataCount { get; set; }

    }
}
