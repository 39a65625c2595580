/*
 * Holds the full details of one project as a JSON-mapped object, with each property bound by a
 * JsonProperty attribute to a camel-case field name that Newtonsoft.Json reads and writes. An
 * instance is filled either through the parameterless constructor followed by deserialization or
 * setters, or through the full constructor, which copies each argument straight into its property.
 * Validate then checks that the three required string members are present and throws
 * Microsoft.Rest's ValidationException naming the first one that is null.
 */
namespace Quaredex.Api.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;

    public class ProjectDetailsResponse
    {
        /// <summary>
        /// Initializes a new instance of the ProjectDetailsResponse class.
        /// </summary>
        public ProjectDetailsResponse()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProjectDetailsResponse class.
        /// </summary>
        public ProjectDetailsResponse(int id, string name, int numTests, string testingType, System.DateTime lastUpdated, System.DateTime createdDate, string status, double completionProgress, System.DateTime? dueDate = default(System.DateTime?), double? reviewProgress = default(double?), int? orgId = default(int?))
        {
            // Id, NumTests, LastUpdated, CreatedDate and CompletionProgress are non-nullable value
            // types, so they always hold a value; if a payload omits one, it keeps its type's
            // default, such as 0 for NumTests or DateTime.MinValue for CreatedDate, rather than
            // null.
            Id = id;
            Name = name;
            NumTests = numTests;
            TestingType = testingType;
            LastUpdated = lastUpdated;
            CreatedDate = createdDate;
            // DueDate, ReviewProgress and OrgId are the optional trailing parameters, and leaving
            // them out stores null, which is distinct from a zero progress or an organisation id
            // of 0.
            DueDate = dueDate;
            Status = status;
            CompletionProgress = completionProgress;
            ReviewProgress = reviewProgress;
            OrgId = orgId;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "numTests")]
        public int NumTests { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "testingType")]
        public string TestingType { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "lastUpdated")]
        public System.DateTime LastUpdated { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "createdDate")]
        public System.DateTime CreatedDate { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "dueDate")]
        public System.DateTime? DueDate { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "completionProgress")]
        public double CompletionProgress { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "reviewProgress")]
        public double? ReviewProgress { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "orgId")]
        public int? OrgId { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // The checks run in the order Name, TestingType, Status and stop at the first failure,
            // so an object missing both Name and Status reports only Name. Empty strings pass
            // because only null is tested, and the value-typed members are not checked because
            // they cannot be null.
            if (Name == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Name");
            }
            if (TestingType == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "TestingType");
            }
            if (Status == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Status");
            }
        }
    }
}
