/*
 * Carries the optional filter, sort and paging criteria for a project search as a JSON-mapped
 * object. Every constructor parameter defaults to null and is copied unchanged into its property.
 * With no Validate method, nothing is rejected on the client, and any combination, including all
 * fields null, can be serialized.
 */
namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;

    public class ProjectFindRequest
    {
        /// <summary>
        /// Initializes a new instance of the ProjectFindRequest class.
        /// </summary>
        public ProjectFindRequest()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProjectFindRequest class.
        /// </summary>
        public ProjectFindRequest(string searchText = default(string), string status = default(string), string testingType = default(string), bool? includeArchived = default(bool?), string orderBy = default(string), string orderDirection = default(string), int? startIndex = default(int?), int? limit = default(int?), System.DateTime? dueDateStart = default(System.DateTime?), System.DateTime? dueDateEnd = default(System.DateTime?))
        {
            // The search text, status, testing type and ordering fields are plain strings. No set
            // of allowed values is enforced in this class, so a misspelt status or sort direction
            // is passed on exactly as given.
            SearchText = searchText;
            Status = status;
            TestingType = testingType;
            // IncludeArchived is a three-state bool?, so null leaves the choice unstated, which is
            // different from an explicit false.
            IncludeArchived = includeArchived;
            OrderBy = orderBy;
            OrderDirection = orderDirection;
            // StartIndex and Limit are not range-checked, so a negative or zero value is kept as
            // given. For example, StartIndex 40 with Limit 20 asks for the slice after the first
            // forty results only if the receiver reads them that way.
            StartIndex = startIndex;
            Limit = limit;
            // The due-date bounds are independent: either can be set alone, and nothing requires
            // DueDateStart to fall before DueDateEnd.
            DueDateStart = dueDateStart;
            DueDateEnd = dueDateEnd;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "searchText")]
        public string SearchText { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "testingType")]
        public string TestingType { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "includeArchived")]
        public bool? IncludeArchived { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "orderBy")]
        public string OrderBy { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "orderDirection")]
        public string OrderDirection { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "startIndex")]
        public int? StartIndex { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "limit")]
        public int? Limit { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "dueDateStart")]
        public System.DateTime? DueDateStart { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "dueDateEnd")]
        public System.DateTime? DueDateEnd { get; set; }
    }
}
