namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Old and new password of an account.
    /// </summary>
    public class UserProfileChangePassword
    {
        /// <summary>
        /// Initializes a new instance of the UserProfileChangePassword class.
        /// </summary>
        public UserProfileChangePassword()
        {
        }

        /// <summary>
        /// Initializes a new instance of the UserProfileChangePassword class.
        /// </summary>
        public UserProfileChangePassword(string oldPassword = default(string), string newPassword = default(string))
        {
            OldPassword = oldPassword;
            NewPassword = newPassword;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "oldPassword")]
        public string OldPassword { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "newPassword")]
        public string NewPassword { get; set; }
    }
}
