namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    /// <summary>
    /// Body for adding a user account with its role ids.
    /// </summary>
    public class UserAccountAddRequest
    {
        /// <summary>
        /// Initializes a new instance of the UserAccountAddRequest class.
        /// </summary>
        public UserAccountAddRequest()
        {
        }

        /// <summary>
        /// Initializes a new instance of the UserAccountAddRequest class.
        /// </summary>
        public UserAccountAddRequest(string realName = default(string), string email = default(string), IList<int?> roles = default(IList<int?>))
        {
            RealName = realName;
            Email = email;
            Roles = roles;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "realName")]
        public string RealName { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "roles")]
        public IList<int?> Roles { get; set; }
    }
}
