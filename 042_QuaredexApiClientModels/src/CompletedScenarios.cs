/*
 * Carries the counts of one scenario between client code and the service as a JSON object whose
 * member names are set by Newtonsoft.Json attributes instead of the C# property names. Every
 * property is nullable or a reference, so a field left out of the JSON simply stays null. The
 * constructors only copy values and never check them.
 */
namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Sample and review counts of one scenario of a project.
    /// </summary>
    public class CompletedScenarios
    {
        /// <summary>
        /// Initializes a new instance of the CompletedScenarios class.
        /// </summary>
        public CompletedScenarios()
        {
        }

        /// <summary>
        /// Initializes a new instance of the CompletedScenarios class.
        /// </summary>
        public CompletedScenarios(int? projectId = default(int?), int? scenarioId = default(int?), string labelName = default(string), string labelValue = default(string), string quaredexDeviceLabels = default(string), int? sampleCount = default(int?), int? reviewedCount = default(int?), int? qcReviewRate = default(int?), System.DateTime? lastModifiedDate = default(System.DateTime?), System.DateTime? createdDateTime = default(System.DateTime?))
        {
            // Each argument is stored exactly as given, with null as its default, so a caller may
            // set any subset of members and leave the rest unset.
            ProjectId = projectId;
            ScenarioId = scenarioId;
            LabelName = labelName;
            LabelValue = labelValue;
            // The device labels come as one string here, not as a list.
            QuaredexDeviceLabels = quaredexDeviceLabels;
            SampleCount = sampleCount;
            ReviewedCount = reviewedCount;
            // Nothing computes this rate from SampleCount and ReviewedCount above. It holds
            // whatever the caller or the JSON supplies, so it can disagree with them.
            QCReviewRate = qcReviewRate;
            // When these two timestamps are omitted they stay null rather than taking a default
            // date.
            LastModifiedDate = lastModifiedDate;
            CreatedDateTime = createdDateTime;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "projectId")]
        public int? ProjectId { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "scenarioId")]
        public int? ScenarioId { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "labelName")]
        public string LabelName { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "labelValue")]
        public string LabelValue { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "quaredexDeviceLabels")]
        public string QuaredexDeviceLabels { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "sampleCount")]
        public int? SampleCount { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "reviewedCount")]
        public int? ReviewedCount { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "qcReviewRate")]
        public int? QCReviewRate { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "lastModifiedDate")]
        public System.DateTime? LastModifiedDate { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "createdDateTime")]
        public System.DateTime? CreatedDateTime { get; set; }
    }
}
