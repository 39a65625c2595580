namespace TeldaRia.API.Client.Models
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    /// <summary>
    /// Defines the <see cref="VQCycleUpdateRequest" />
    /// </summary>
    public class VQCycleUpdateRequest
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="VQCycleUpdateRequest"/> class.
        /// </summary>
        public VQCycleUpdateRequest()
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="VQCycleUpdateRequest"/> class.
        /// </summary>
        public VQCycleUpdateRequest(int? projectId = default(int?), IList<VqCycleRowChange> rowChanges = default(IList<VqCycleRowChange>), bool? applyAcrossChannels = default(bool?))
        {
            // All three values are optional and stored unchecked, and the list of changes is kept
            // by reference. A null or empty RowChanges still builds a valid object, and the same
            // Id may appear more than once. How the service resolves duplicate or empty changes is
            // not decided here.
            this.ProjectId = projectId;
            this.RowChanges = rowChanges;
            // ApplyAcrossChannels is a nullable bool, so leaving it out differs from sending false
            // whenever nulls are serialized. Set it explicitly when the behaviour across channels
            // matters.
            this.ApplyAcrossChannels = applyAcrossChannels;
        }

        /// <summary>
        /// Gets or sets the ProjectId.
        /// </summary>
        [JsonProperty(PropertyName = "projectId")]
        public int? ProjectId { get; set; }

        /// <summary>
        /// Gets or sets the RowChanges.
        /// </summary>
        [JsonProperty(PropertyName = "rowChanges")]
        public IList<VqCycleRowChange> RowChanges { get; set; }

        /// <summary>
        /// Gets or sets the ApplyAcrossChannels.
        /// </summary>
        [JsonProperty(PropertyName = "applyAcrossChannels")]
        public bool? ApplyAcrossChannels { get; set; }
    }
}
