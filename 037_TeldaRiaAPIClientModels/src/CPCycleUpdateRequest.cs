/*
 * Carries a project id, a list of per-row changes and a flag to the service as one JSON body. Each
 * property is written under the camelCase name its attribute gives.
 */
namespace TeldaRia.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public partial class CPCycleUpdateRequest
    {
        /// <summary>
        /// Initializes a new instance of the CPCycleUpdateRequest class.
        /// </summary>
        public CPCycleUpdateRequest() { }

        /// <summary>
        /// Initializes a new instance of the CPCycleUpdateRequest class.
        /// </summary>
        public CPCycleUpdateRequest(int? projectId = default(int?), IList<CpCycleRowChange> rowChanges = default(IList<CpCycleRowChange>), bool? applyAcrossChannels = default(bool?))
        {
            ProjectId = projectId;
            RowChanges = rowChanges;
            // Nullable, so leaving it unset is different from sending false. The constructor
            // passes null through when the argument is omitted.
            ApplyAcrossChannels = applyAcrossChannels;
        }

        [JsonProperty(PropertyName = "projectId")]
        public int? ProjectId { get; set; }

        [JsonProperty(PropertyName = "rowChanges")]
        public IList<CpCycleRowChange> RowChanges { get; set; }

        [JsonProperty(PropertyName = "applyAcrossChannels")]
        public bool? ApplyAcrossChannels { get; set; }

    }
}
