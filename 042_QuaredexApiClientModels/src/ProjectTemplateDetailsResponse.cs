/*
 * Represents a project template together with its nested tests, devices and labels as a
 * JSON-mapped object. When it fills the three lists, Newtonsoft.Json builds
 * TestTemplateDetailsResponse, TestDeviceTemplateDetails and ProjectTemplateLabelResponse
 * elements. All values are optional, and no Validate method checks them.
 */
namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    public class ProjectTemplateDetailsResponse
    {
        /// <summary>
        /// Initializes a new instance of the ProjectTemplateDetailsResponse
        /// class.
        /// </summary>
        public ProjectTemplateDetailsResponse()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProjectTemplateDetailsResponse
        /// class.
        /// </summary>
        public ProjectTemplateDetailsResponse(int? id = default(int?), string name = default(string), string useCase = default(string), IList<TestTemplateDetailsResponse> tests = default(IList<TestTemplateDetailsResponse>), IList<TestDeviceTemplateDetails> devices = default(IList<TestDeviceTemplateDetails>), IList<ProjectTemplateLabelResponse> labels = default(IList<ProjectTemplateLabelResponse>))
        {
            Id = id;
            Name = name;
            UseCase = useCase;
            // The three lists are stored by reference, not copied, so later changes to the
            // caller's list show up here. A null argument leaves the property null rather than an
            // empty list.
            Tests = tests;
            Devices = devices;
            // Each label carries its Values as a single string in ProjectTemplateLabelResponse,
            // unlike the IList of strings used by ProjectDataLabel.
            Labels = labels;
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
        [JsonProperty(PropertyName = "tests")]
        public IList<TestTemplateDetailsResponse> Tests { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "devices")]
        public IList<TestDeviceTemplateDetails> Devices { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "labels")]
        public IList<ProjectTemplateLabelResponse> Labels { get; set; }
    }
}
