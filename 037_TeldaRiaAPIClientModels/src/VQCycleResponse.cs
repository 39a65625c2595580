namespace TeldaRia.API.Client.Models
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    /// <summary>
    /// Defines the <see cref="VQCycleResponse" />
    /// </summary>
    public class VQCycleResponse
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="VQCycleResponse"/> class.
        /// </summary>
        public VQCycleResponse()
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="VQCycleResponse"/> class.
        /// </summary>
        public VQCycleResponse(IList<VQCycleData> vqCycles = default(IList<VQCycleData>))
        {
            // The list is stored by reference and not copied, so later changes the caller makes to
            // it are visible through VqCycles. When the constructor is given no list, VqCycles is
            // null rather than empty, and callers must check for that before iterating.
            this.VqCycles = vqCycles;
        }

        /// <summary>
        /// Gets or sets the VqCycles.
        /// </summary>
        [JsonProperty(PropertyName = "vqCycles")]
        public IList<VQCycleData> VqCycles { get; set; }
    }
}
