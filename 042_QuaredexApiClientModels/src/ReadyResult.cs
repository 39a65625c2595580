/*
 * Holds a record that names a project, test and scenario, together with a labels string and a
 * completion time given in three forms, as a JSON-mapped object. Every field is nullable and
 * optional, and the constructor copies each argument as given. No Validate method is defined, so
 * any subset of fields deserializes.
 */
namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;

    public class ReadyResult
    {
        /// <summary>
        /// Initializes a new instance of the ReadyResult class.
        /// </summary>
        public ReadyResult()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ReadyResult class.
        /// </summary>
        public ReadyResult(int? projectId = default(int?), string projectName = default(string), int? testId = default(int?), string testName = default(string), int? scenarioId = default(int?), string labels = default(string), System.DateTime? completedDate = default(System.DateTime?), int? completedDateInSeconds = default(int?), string completedDateString = default(string))
        {
            // The project and the test each appear as an id and name pair that are set
            // independently, and nothing checks that a name matches its id.
            ProjectId = projectId;
            ProjectName = projectName;
            TestId = testId;
            TestName = testName;
            ScenarioId = scenarioId;
            // Labels is a single string, unlike the dictionary used by ScenarioAddRequest, and its
            // contents are not parsed here.
            Labels = labels;
            // CompletedDate, CompletedDateInSeconds and CompletedDateString are three separate
            // fields, and none is computed from the others. They may therefore differ, or only
            // some of them may be set. CompletedDateInSeconds is an int?, so it is limited to the
            // Int32 range.
            CompletedDate = completedDate;
            CompletedDateInSeconds = completedDateInSeconds;
            CompletedDateString = completedDateString;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "projectId")]
        public int? ProjectId { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "projectName")]
        public string ProjectName { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "testId")]
        public int? TestId { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "testName")]
        public string TestName { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "scenarioId")]
        public int? ScenarioId { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "labels")]
        public string Labels { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "completedDate")]
        public System.DateTime? CompletedDate { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "completedDateInSeconds")]
        public int? CompletedDateInSeconds { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "completedDateString")]
        public string CompletedDateString { get; set; }
    }
}
