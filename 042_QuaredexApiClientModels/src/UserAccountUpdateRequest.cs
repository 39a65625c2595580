namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    /// <summary>
    /// Body for updating a user account; Roles holds the role ids the account keeps.
    /// </summary>
    public class UserAccountUpdateRequest
    {
        /// <summary>
        /// Initializes a new instance of the UserAccountUpdateRequest class.
        /// </summary>
        public UserAccountUpdateRequest()
        {
        }

        /// <summary>
        /// Initializes a new instance of the UserAccountUpdateRequest class.
        /// </summary>
        public UserAccountUpdateRequest(string realName = default(string), string email = default(string), IList<int?> roles = default(IList<int?>))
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
