using Microsoft.Rest;
using Newtonsoft.Json;

namespace Quaredex.Api.Client.Models
{
    /// <summary>
    /// Information about an audio server
    /// </summary>
    public partial class AudioServerResponse
    {
        /// <summary>
        /// Initializes a new instance of the AudioServerResponse class.
        /// </summary>
        public AudioServerResponse()
        {
            // All capability flags stay null here. Null means "not reported", which callers should
            // not treat as false.
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the AudioServerResponse class.
        /// </summary>
        /// <param name="id">Unique ID for the audio server.</param>
        /// <param name="name">Name of the audio server.</param>
        /// <param name="voiceCapable">Capability flag indicating whether this
        /// audio server will work for voice.</param>
        /// <param name="moCallCapable">Capability flag indicating whether this
        /// audio server can be used to start a call.</param>
        /// <param name="mtCallCapable">Capability flag indicating whether this
        /// audio server can be used to terminate a call.</param>
        public AudioServerResponse(int? id = default(int?), string name = default(string), bool? voiceCapable = default(bool?), bool? moCallCapable = default(bool?), bool? mtCallCapable = default(bool?))
        {
            // The three capability flags are independent nullable booleans. A server may report
            // some and omit others.
            Id = id;
            Name = name;
            VoiceCapable = voiceCapable;
            MoCallCapable = moCallCapable;
            MtCallCapable = mtCallCapable;
            // The hook runs after assignment.
            CustomInit();
        }

        /// <summary>
        /// Custom initialization logic
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets unique ID for the audio server.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int? Id { get; set; }
        
        /// <summary>
        /// Gets or sets name of the audio server.
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
        
        /// <summary>
        /// Gets or sets capability flag indicating whether this audio server
        /// will work for voice.
        /// </summary>
        [JsonProperty(PropertyName = "voiceCapable")]
        public bool? VoiceCapable { get; set; }
        
        /// <summary>
        /// Gets or sets capability flag indicating whether this audio server
        /// can be used to start a call.
        /// </summary>
        [JsonProperty(PropertyName = "moCallCapable")]
        public bool? MoCallCapable { get; set; }
        
        /// <summary>
        /// Gets or sets capability flag indicating whether this audio server
        /// can be used to terminate a call.
        /// </summary>
        [JsonProperty(PropertyName = "mtCallCapable")]
        public bool? MtCallCapable { get; set; }
    }
}
