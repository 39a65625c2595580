namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Test of a project template, by type and name.
    /// </summary>
    public class TestTemplateDetailsResponse
    {
        /// <summary>
        /// Initializes a new instance of the TestTemplateDetailsResponse class.
        /// </summary>
        public TestTemplateDetailsResponse()
        {
        }

        /// <summary>
        /// Initializes a new instance of the TestTemplateDetailsResponse class.
        /// </summary>
        public TestTemplateDetailsResponse(int id, string testType, string testName)
        {
            Id = id;
            TestType = testType;
            TestName = testName;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "testType")]
        public string TestType { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "testName")]
        public string TestName { get; set; }
    }
}
