using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace TeldaRia.API.Client.Models
{
    /// <summary>
    /// Records a test session.
    /// </summary>
    public partial class UxSession
    {
        /// <summary>
        /// Initializes a new instance of the UxSession class.
        /// </summary>
        public UxSession()
        {
        }

        /// <summary>
        /// Initializes a new instance of the UxSession class.
        /// </summary>
        public UxSession(int? quaredexProjectID = default(int?), string quaredexProjectName = default(string), int? quaredexTestID = default(int?), string quaredexTestName = default(string), string name = default(string), string comment = default(string), string clientSessionID = default(string), System.DateTime? startTimeUTC = default(System.DateTime?), System.DateTime? endTimeUTC = default(System.DateTime?), int? quaredexScenarioID = default(int?), IDictionary<string, string> quaredexScenarioLabels = default(IDictionary<string, string>), int? uploadedById = default(int?), string uploadedByName = default(string))
        {
            // Every parameter defaults to null, so callers may name only the values they have. Any
            // argument left out stays null here, the same as with the parameterless constructor.
            QuaredexProjectID = quaredexProjectID;
            QuaredexProjectName = quaredexProjectName;
            QuaredexTestID = quaredexTestID;
            QuaredexTestName = quaredexTestName;
            Name = name;
            Comment = comment;
            ClientSessionID = clientSessionID;
            // Nothing here checks that the values are UTC or that the end comes after the start.
            // Both are copied as given, and the Kind of each DateTime is whatever the caller
            // supplied.
            StartTimeUTC = startTimeUTC;
            EndTimeUTC = endTimeUTC;
            QuaredexScenarioID = quaredexScenarioID;
            // The dictionary reference is stored as given, not copied. Later changes through the
            // caller's reference show up in this session.
            QuaredexScenarioLabels = quaredexScenarioLabels;
            UploadedById = uploadedById;
            UploadedByName = uploadedByName;
        }

        /// <summary>
        /// Gets or sets quaredexProjectID
        /// </summary>
        [JsonProperty(PropertyName = "quaredexProjectID")]
        public int? QuaredexProjectID { get; set; }

        /// <summary>
        /// Gets or sets quaredexProjectName
        /// </summary>
        [JsonProperty(PropertyName = "quaredexProjectName")]
        public string QuaredexProjectName { get; set; }

        /// <summary>
        /// Gets or sets quaredexTestID
        /// </summary>
        [JsonProperty(PropertyName = "quaredexTestID")]
        public int? QuaredexTestID { get; set; }

        /// <summary>
        /// Gets or sets quaredexTestName
        /// </summary>
        [JsonProperty(PropertyName = "quaredexTestName")]
        public string QuaredexTestName { get; set; }

        /// <summary>
        /// Gets or sets name
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets comment
        /// </summary>
        [JsonProperty(PropertyName = "comment")]
        public string Comment { get; set; }

        /// <summary>
        /// Gets or sets clientSessionID
        /// </summary>
        [JsonProperty(PropertyName = "clientSessionID")]
        public string ClientSessionID { get; set; }

        /// <summary>
        /// Gets or sets startTimeUTC
        /// </summary>
        [JsonProperty(PropertyName = "startTimeUTC")]
        public System.DateTime? StartTimeUTC { get; set; }

        /// <summary>
        /// Gets or sets endTimeUTC
        /// </summary>
        [JsonProperty(PropertyName = "endTimeUTC")]
        public System.DateTime? EndTimeUTC { get; set; }

        /// <summary>
        /// Gets or sets quaredexScenarioID
        /// </summary>
        [JsonProperty(PropertyName = "quaredexScenarioID")]
        public int? QuaredexScenarioID { get; set; }

        /// <summary>
        /// Gets or sets quaredexScenarioLabels
        /// </summary>
        [JsonProperty(PropertyName = "quaredexScenarioLabels")]
        public IDictionary<string, string> QuaredexScenarioLabels { get; set; }

        /// <summary>
        /// Gets or sets uploadedById
        /// </summary>
        [JsonProperty(PropertyName = "uploadedById")]
        public int? UploadedById { get; set; }

        /// <summary>
        /// Gets or sets uploadedByName
        /// </summary>
        [JsonProperty(PropertyName = "uploadedByName")]
        public string UploadedByName { get; set; }

    }
}
