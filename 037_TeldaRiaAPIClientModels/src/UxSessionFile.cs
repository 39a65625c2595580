using Newtonsoft.Json;

namespace TeldaRia.API.Client.Models
{
    /// <summary>
    /// Records the file associated with a session.
    /// </summary>
    public partial class UxSessionFile
    {
        /// <summary>
        /// Initializes a new instance of the UxSessionFile class.
        /// </summary>
        public UxSessionFile()
        {
        }

        /// <summary>
        /// Initializes a new instance of the UxSessionFile class.
        /// </summary>
        public UxSessionFile(string sessionFileType = default(string), string fileName = default(string), string fileHash = default(string), string origFileName = default(string), byte[] fileData = default(byte[]))
        {
            // All five values are optional. A session file built with no arguments has every
            // property set to null.
            SessionFileType = sessionFileType;
            FileName = fileName;
            FileHash = fileHash;
            OrigFileName = origFileName;
            // Newtonsoft.Json writes a byte array as a base64 string, so the JSON payload is about
            // a third larger than the raw file. The array is stored by reference, so changes to it
            // after construction are still serialized.
            FileData = fileData;
        }

        /// <summary>
        /// Gets or sets sessionFileType
        /// </summary>
        [JsonProperty(PropertyName = "sessionFileType")]
        public string SessionFileType { get; set; }

        /// <summary>
        /// Gets or sets fileName
        /// </summary>
        [JsonProperty(PropertyName = "fileName")]
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets fileHash
        /// </summary>
        [JsonProperty(PropertyName = "fileHash")]
        public string FileHash { get; set; }

        /// <summary>
        /// Gets or sets origFileName
        /// </summary>
        [JsonProperty(PropertyName = "origFileName")]
        public string OrigFileName { get; set; }

        /// <summary>
        /// Gets or sets fileData
        /// </summary>
        [JsonProperty(PropertyName = "fileData")]
        public byte[] FileData { get; set; }

    }
}
