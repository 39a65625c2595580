namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// The option chosen when the service asks to confirm a delete, sent as plain text.
    /// </summary>
    public class ConfirmOption
    {
        /// <summary>
        /// Initializes a new instance of the ConfirmOption class.
        /// </summary>
        public ConfirmOption()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ConfirmOption class.
        /// </summary>
        public ConfirmOption(string option = default(string))
        {
            Option = option;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "option")]
        public string Option { get; set; }
    }
}
