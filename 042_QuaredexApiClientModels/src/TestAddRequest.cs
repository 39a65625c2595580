namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Body for adding a test to a project from a test template.
    /// </summary>
    public class TestAddRequest
    {
        /// <summary>
        /// Initializes a new instance of the TestAddRequest class.
        /// </summary>
        public TestAddRequest()
        {
        }

        /// <summary>
        /// Initializes a new instance of the TestAddRequest class.
        /// </summary>
        public TestAddRequest(string name, int templateId, System.DateTime? dueDate = default(System.DateTime?), string testType = default(string))
        {
            Name = name;
            TemplateId = templateId;
            DueDate = dueDate;
            TestType = testType;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "templateId")]
        public int TemplateId { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "dueDate")]
        public System.DateTime? DueDate { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "testType")]
        public string TestType { get; set; }
    }
}
