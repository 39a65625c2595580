namespace TeldaRia.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public partial class CPCycleResponse
    {
        /// <summary>
        /// Initializes a new instance of the CPCycleResponse class.
        /// </summary>
        public CPCycleResponse() { }

        /// <summary>
        /// Initializes a new instance of the CPCycleResponse class.
        /// </summary>
        public CPCycleResponse(IList<CPCycle> cpCycles = default(IList<CPCycle>), IList<object> statusCode = default(IList<object>))
        {
            // The constructor stores both lists as given, without copying, so later changes to the
            // caller's list show through here.
            CpCycles = cpCycles;
            StatusCode = statusCode;
        }

        [JsonProperty(PropertyName = "cpCycles")]
        public IList<CPCycle> CpCycles { get; set; }

        /// <summary>
        /// Elements are typed as object, so Json.NET fills them with JSON tokens rather than a
        /// fixed type.
        /// </summary>
        [JsonProperty(PropertyName = "statusCode")]
        public IList<object> StatusCode { get; set; }

    }
}
