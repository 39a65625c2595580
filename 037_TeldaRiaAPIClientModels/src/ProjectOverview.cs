/*
 * Carries one project's identifiers, test name, two string-to-string label maps and three progress
 * counts as a JSON object. The deserializer builds it through the empty constructor and sets each
 * property by its attribute name. The full constructor stores the given dictionaries by reference,
 * so later changes to a caller's map show through here.
 */
namespace TeldaRia.API.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public partial class ProjectOverview
    {
        /// <summary>
        /// Initializes a new instance of the ProjectOverview class.
        /// </summary>
        public ProjectOverview() { }

        /// <summary>
        /// Initializes a new instance of the ProjectOverview class.
        /// </summary>
        public ProjectOverview(int? projectId = default(int?), int? scenarioId = default(int?), string testName = default(string), IDictionary<string, string> quaredexScenarioLabels = default(IDictionary<string, string>), 
        IDictionary<string, string> quaredexDeviceLabels = default(IDictionary<string, string>), int? reviewedCount = default(int?), int? samplesCompleted = default(int?), long? requiredSamples = default(long?))
        {
            ProjectId = projectId;
            ScenarioId = scenarioId;
            TestName = testName;
            QuaredexScenarioLabels = quaredexScenarioLabels;
            QuaredexDeviceLabels = quaredexDeviceLabels;
            ReviewedCount = reviewedCount;
            SamplesCompleted = samplesCompleted;
            RequiredSamples = requiredSamples;
        }

        [JsonProperty(PropertyName = "projectId")]
        public int? ProjectId { get; set; }

        [JsonProperty(PropertyName = "scenarioId")]
        public int? ScenarioId { get; set; }

        [JsonProperty(PropertyName = "testName")]
        public string TestName { get; set; }

        /// <summary>
        /// Keys and values are both plain strings, and nothing here validates or normalises them.
        /// An absent field leaves the map null rather than empty.
        /// </summary>
        [JsonProperty(PropertyName = "quaredexScenarioLabels")]
        public IDictionary<string, string> QuaredexScenarioLabels { get; set; }

        [JsonProperty(PropertyName = "quaredexDeviceLabels")]
        public IDictionary<string, string> QuaredexDeviceLabels { get; set; }

        [JsonProperty(PropertyName = "reviewedCount")]
        public int? ReviewedCount { get; set; }

        [JsonProperty(PropertyName = "samplesCompleted")]
        public int? SamplesCompleted { get; set; }

        /// <summary>
        /// Typed long, unlike the int counts beside it, so it can hold values above 2147483647 that
        /// those cannot.
        /// </summary>
        [JsonProperty(PropertyName = "requiredSamples")]
        public long? RequiredSamples { get; set; }

    }
}
