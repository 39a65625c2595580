/*
 * Describes one project in summary form as a JSON-mapped object, and is the element type of the
 * Data list in ProjectFindResponse. Every property is nullable and every constructor parameter is
 * optional, so a summary with only some fields present deserializes without error. No Validate
 * method is defined, so no field is required.
 */
namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;

    public class ProjectSummary
    {
        /// <summary>
        /// Initializes a new instance of the ProjectSummary class.
        /// </summary>
        public ProjectSummary()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProjectSummary class.
        /// </summary>
        public ProjectSummary(int? id = default(int?), string name = default(string), System.DateTime? dueDate = default(System.DateTime?), int? numTests = default(int?), string testingType = default(string), System.DateTime? lastUpdated = default(System.DateTime?), string lastUpdatedString = default(string), double? completionRate = default(double?), double? revisionRate = default(double?), string status = default(string), bool? archived = default(bool?))
        {
            // Unlike ProjectDetailsResponse, where Id and NumTests are non-nullable ints, here
            // they are int?. An absent value therefore comes back as null rather than 0, and
            // readers must check HasValue before using it.
            Id = id;
            Name = name;
            DueDate = dueDate;
            NumTests = numTests;
            TestingType = testingType;
            // LastUpdated and LastUpdatedString are assigned separately, and neither is derived
            // from the other. They can therefore disagree, or one can be null while the other is
            // set.
            LastUpdated = lastUpdated;
            LastUpdatedString = lastUpdatedString;
            // CompletionRate and RevisionRate are copied as given, and no range such as 0 to 1 or
            // 0 to 100 is enforced here.
            CompletionRate = completionRate;
            RevisionRate = revisionRate;
            Status = status;
            // When Archived is null, the archive state is simply unstated, which is distinct from
            // false.
            Archived = archived;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int? Id { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "dueDate")]
        public System.DateTime? DueDate { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "numTests")]
        public int? NumTests { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "testingType")]
        public string TestingType { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "lastUpdated")]
        public System.DateTime? LastUpdated { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "lastUpdatedString")]
        public string LastUpdatedString { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "completionRate")]
        public double? CompletionRate { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "revisionRate")]
        public double? RevisionRate { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "archived")]
        public bool? Archived { get; set; }
    }
}
