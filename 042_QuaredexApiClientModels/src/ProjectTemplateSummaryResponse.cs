/*
 * Gives a project template's identity, path, creation date and a summary of its tests as a
 * JSON-mapped object. Compared with ProjectTemplateDetailsResponse, it adds TemplatePath and
 * CreatedDate but has no devices or labels, and it uses TestTemplateSummaryResponse in place of
 * the detailed test type. All constructor parameters are optional and are assigned unchanged.
 */
namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    public class ProjectTemplateSummaryResponse
    {
        /// <summary>
        /// Initializes a new instance of the ProjectTemplateSummaryResponse
        /// class.
        /// </summary>
        public ProjectTemplateSummaryResponse()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProjectTemplateSummaryResponse
        /// class.
        /// </summary>
        public ProjectTemplateSummaryResponse(int? id = default(int?), string name = default(string), string useCase = default(string), string templatePath = default(string), System.DateTime? createdDate = default(System.DateTime?), IList<TestTemplateSummaryResponse> tests = default(IList<TestTemplateSummaryResponse>))
        {
            Id = id;
            Name = name;
            UseCase = useCase;
            // TemplatePath is also a search field on ProjectTemplateFindRequest and is returned by
            // ProjectTemplateUpdateResponse. Here it is stored as a plain string and is neither
            // checked nor normalised.
            TemplatePath = templatePath;
            CreatedDate = createdDate;
            // Tests keeps the list reference passed in, and a null argument stays null.
            Tests = tests;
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
        [JsonProperty(PropertyName = "useCase")]
        public string UseCase { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "templatePath")]
        public string TemplatePath { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "createdDate")]
        public System.DateTime? CreatedDate { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "tests")]
        public IList<TestTemplateSummaryResponse> Tests { get; set; }
    }
}
