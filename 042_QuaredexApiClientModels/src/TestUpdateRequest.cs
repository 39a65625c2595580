namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Body for updating the settings of a test.
    /// </summary>
    public class TestUpdateRequest
    {
        /// <summary>
        /// Initializes a new instance of the TestUpdateRequest class.
        /// </summary>
        public TestUpdateRequest()
        {
        }

        /// <summary>
        /// Initializes a new instance of the TestUpdateRequest class.
        /// </summary>
        public TestUpdateRequest(string name = default(string), System.DateTime? dueDate = default(System.DateTime?))
        {
            Name = name;
            DueDate = dueDate;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "dueDate")]
        public System.DateTime? DueDate { get; set; }
    }
}
