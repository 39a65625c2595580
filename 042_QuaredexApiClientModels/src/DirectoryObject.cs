namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// An object of the directory, as the directory names and types it.
    /// </summary>
    public class DirectoryObject
    {
        /// <summary>
        /// Initializes a new instance of the DirectoryObject class.
        /// </summary>
        public DirectoryObject()
        {
        }

        /// <summary>
        /// Initializes a new instance of the DirectoryObject class.
        /// </summary>
        public DirectoryObject(string objectType = default(string), string objectId = default(string), System.DateTime? deletionTimestamp = default(System.DateTime?))
        {
            ObjectType = objectType;
            ObjectId = objectId;
            DeletionTimestamp = deletionTimestamp;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "objectType")]
        public string ObjectType { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "objectId")]
        public string ObjectId { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "deletionTimestamp")]
        public System.DateTime? DeletionTimestamp { get; set; }
    }
}
