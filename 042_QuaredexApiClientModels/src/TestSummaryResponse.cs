namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// One test of a project.
    /// </summary>
    public class TestSummaryResponse
    {
        /// <summary>
        /// Initializes a new instance of the TestSummaryResponse class.
        /// </summary>
        public TestSummaryResponse()
        {
        }

        /// <summary>
        /// Initializes a new instance of the TestSummaryResponse class.
        /// </summary>
        public TestSummaryResponse(int id, string name, string type = default(string), System.DateTime? dueDate = default(System.DateTime?))
        {
            Id = id;
            Name = name;
            Type = type;
            DueDate = dueDate;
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
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "dueDate")]
        public System.DateTime? DueDate { get; set; }
    }
}
