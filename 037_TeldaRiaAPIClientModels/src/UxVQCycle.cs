using Newtonsoft.Json;
using System;

namespace TeldaRia.API.Client.Models
{
    /// <summary>
    /// Captures the test cycle events.
    /// </summary>
    public partial class UxVQCycle
    {
        /// <summary>
        /// Initializes a new instance of the UxVQCycle class.
        /// </summary>
        public UxVQCycle()
        {
        }

        /// <summary>
        /// Initializes a new instance of the UxVQCycle class.
        /// </summary>
        public UxVQCycle(string callID = default(string), int? channelNumber = default(int?), int? cycleNumber = default(int?), System.DateTime? timeStampUTC = default(System.DateTime?), double? latitude = default(double?), double? longitude = default(double?), string cycleEvent = default(string))
        {
            // All fields are optional. A cycle event with only some values still serializes, and
            // the missing ones come out as null unless the serializer settings omit them.
            CallID = callID;
            ChannelNumber = channelNumber;
            CycleNumber = cycleNumber;
            // The timestamp is copied as given. Its Kind is not forced to UTC here, even though
            // the property name says so.
            TimeStampUTC = timeStampUTC;
            // Latitude and longitude are unchecked doubles. Out-of-range values are not rejected
            // here, and null means no position was given.
            Latitude = latitude;
            Longitude = longitude;
            CycleEvent = cycleEvent;
        }

        /// <summary>
        /// Gets or sets callID
        /// </summary>
        [JsonProperty(PropertyName = "callID")]
        public string CallID { get; set; }

        /// <summary>
        /// Gets or sets channelNumber
        /// </summary>
        [JsonProperty(PropertyName = "channelNumber")]
        public int? ChannelNumber { get; set; }

        /// <summary>
        /// Gets or sets cycleNumber
        /// </summary>
        [JsonProperty(PropertyName = "cycleNumber")]
        public int? CycleNumber { get; set; }

        /// <summary>
        /// Gets or sets timeStampUTC
        /// </summary>
        [JsonProperty(PropertyName = "timeStampUTC")]
        public System.DateTime? TimeStampUTC { get; set; }

        /// <summary>
        /// Gets or sets latitude
        /// </summary>
        [JsonProperty(PropertyName = "latitude")]
        public double? Latitude { get; set; }

        /// <summary>
        /// Gets or sets longitude
        /// </summary>
        [JsonProperty(PropertyName = "longitude")]
        public double? Longitude { get; set; }

        /// <summary>
        /// Gets or sets cycleEvent
        /// </summary>
        [JsonProperty(PropertyName = "cycleEvent")]
        public string CycleEvent { get; set; }

    }
}
