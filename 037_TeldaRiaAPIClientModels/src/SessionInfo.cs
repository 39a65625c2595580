/*
 * Describes one recorded session as a JSON object: its id and name, start and end times, a
 * NomadSerial string, upload details, a duration, scenario labels and id, a review flag, and a
 * Quaredex test id and name. The deserializer uses the empty constructor and fills each property
 * by attribute name. The thirteen-argument constructor sets them all and stores the label
 * dictionary by reference.
 */
namespace TeldaRia.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;

    public partial class SessionInfo
    {
        /// <summary>
        /// Initializes a new instance of the SessionInfo class.
        /// </summary>
        public SessionInfo() { }

        /// <summary>
        /// Initializes a new instance of the SessionInfo class.
        /// </summary>
        public SessionInfo(long? sessionId = default(long?), string sessionName = default(string), System.DateTime? startTimeUTC = default(System.DateTime?), 
        System.DateTime? endTimeUTC = default(System.DateTime?), string nomadSerial = default(string), string uploadedBy = default(string), string uploadedDate = default(string), 
        string duration = default(string), IDictionary<string, string> scenarioLabels = default(IDictionary<string, string>), int? scenarioId = default(int?), bool? isReviewed = default(bool?), 
        int? quaredexTestId = default(int?), string quaredexTestName = default(string))
        {
            SessionId = sessionId;
            SessionName = sessionName;
            StartTimeUTC = startTimeUTC;
            EndTimeUTC = endTimeUTC;
            NomadSerial = nomadSerial;
            UploadedBy = uploadedBy;
            UploadedDate = uploadedDate;
            Duration = duration;
            ScenarioLabels = scenarioLabels;
            ScenarioId = scenarioId;
            IsReviewed = isReviewed;
            QuaredexTestId = quaredexTestId;
            QuaredexTestName = quaredexTestName;
        }

        [JsonProperty(PropertyName = "sessionId")]
        public long? SessionId { get; set; }

        [JsonProperty(PropertyName = "sessionName")]
        public string SessionName { get; set; }

        /// <summary>
        /// Parsed into a DateTime from the JSON, and nothing here enforces the UTC kind or checks
        /// that it comes before EndTimeUTC.
        /// </summary>
        [JsonProperty(PropertyName = "startTimeUTC")]
        public System.DateTime? StartTimeUTC { get; set; }

        [JsonProperty(PropertyName = "endTimeUTC")]
        public System.DateTime? EndTimeUTC { get; set; }

        [JsonProperty(PropertyName = "nomadSerial")]
        public string NomadSerial { get; set; }

        [JsonProperty(PropertyName = "uploadedBy")]
        public string UploadedBy { get; set; }

        /// <summary>
        /// Kept as a raw string, unlike the DateTime start and end times, so no date parsing or
        /// validation happens on this field.
        /// </summary>
        [JsonProperty(PropertyName = "uploadedDate")]
        public string UploadedDate { get; set; }

        /// <summary>
        /// Also a string, so it is not derived from StartTimeUTC and EndTimeUTC here and may
        /// disagree with them.
        /// </summary>
        [JsonProperty(PropertyName = "duration")]
        public string Duration { get; set; }

        [JsonProperty(PropertyName = "scenarioLabels")]
        public IDictionary<string, string> ScenarioLabels { get; set; }

        [JsonProperty(PropertyName = "scenarioId")]
        public int? ScenarioId { get; set; }

        /// <summary>
        /// Nullable, so a session whose JSON lacks isReviewed reads as null, not as an unreviewed
        /// false.
        /// </summary>
        [JsonProperty(PropertyName = "isReviewed")]
        public bool? IsReviewed { get; set; }

        [JsonProperty(PropertyName = "quaredexTestId")]
        public int? QuaredexTestId { get; set; }

        [JsonProperty(PropertyName = "quaredexTestName")]
        public string QuaredexTestName { get; set; }

    }
}
