namespace TeldaRia.API.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Defines the <see cref="VqCycleRowChange" />
    /// </summary>
    public class VqCycleRowChange
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="VqCycleRowChange"/> class.
        /// </summary>
        public VqCycleRowChange()
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="VqCycleRowChange"/> class.
        /// </summary>
        public VqCycleRowChange(bool? isExcluded = default(bool?), long? id = default(long?))
        {
            // This class holds only the two fields needed to flip one row, matching the id and
            // isExcluded of VQCycleData. A null IsExcluded is still serialized unless the
            // serializer settings ignore nulls, and this class does not say how the service treats
            // it.
            this.IsExcluded = isExcluded;
            // Id is a nullable long, the same type as VQCycleData.Id. Keeping the two types the
            // same lets a change be built directly from a row that was read earlier.
            this.Id = id;
        }

        /// <summary>
        /// Gets or sets the IsExcluded.
        /// </summary>
        [JsonProperty(PropertyName = "isExcluded")]
        public bool? IsExcluded { get; set; }

        /// <summary>
        /// Gets or sets the Id.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public long? Id { get; set; }
    }
}
