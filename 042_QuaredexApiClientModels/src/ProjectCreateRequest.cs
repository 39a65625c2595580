namespace Quaredex.Api.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Request body for creating a project. Name and TestingType are required and checked by
    /// Validate; the other three members may stay null.
    /// </summary>
    public class ProjectCreateRequest
    {
        /// <summary>
        /// Initializes a new instance of the ProjectCreateRequest class.
        /// </summary>
        public ProjectCreateRequest()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProjectCreateRequest class.
        /// </summary>
        public ProjectCreateRequest(string name, string testingType, int? projectTemplateId = default(int?), System.DateTime? dueDate = default(System.DateTime?), IList<int?> includedTestTemplates = default(IList<int?>))
        {
            // The constructor stores the arguments without checking them, so a null name or
            // testing type is only caught when Validate runs.
            ProjectTemplateId = projectTemplateId;
            Name = name;
            TestingType = testingType;
            DueDate = dueDate;
            IncludedTestTemplates = includedTestTemplates;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "projectTemplateId")]
        public int? ProjectTemplateId { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "testingType")]
        public string TestingType { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "dueDate")]
        public System.DateTime? DueDate { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "includedTestTemplates")]
        public IList<int?> IncludedTestTemplates { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // Validate stops at the first missing field, so when both are null only Name is
            // reported.
            if (Name == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Name");
            }
            // Only null is rejected here; an empty string passes this check.
            if (TestingType == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "TestingType");
            }
        }
    }
}
