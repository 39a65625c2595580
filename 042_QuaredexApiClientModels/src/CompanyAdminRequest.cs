using Microsoft.Rest;
using Newtonsoft.Json;

namespace Quaredex.Api.Client.Models
{
    /// <summary>
    /// Request info to create a new site admin for a company.
    /// </summary>
    public partial class CompanyAdminRequest
    {
        /// <summary>
        /// Initializes a new instance of the CompanyAdminRequest class.
        /// </summary>
        public CompanyAdminRequest()
        {
            // The parameterless form leaves all three strings null.
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the CompanyAdminRequest class.
        /// </summary>
        /// <param name="username">Username of this site admin. This will be
        /// the email address of the administrator.</param>
        /// <param name="fullname">Full name of this site admin.</param>
        /// <param name="email">Email of this site admin.</param>
        public CompanyAdminRequest(string username = default(string), string fullname = default(string), string email = default(string))
        {
            // No check ties Username to Email, even though the username is documented as the email
            // address.
            Username = username;
            Fullname = fullname;
            Email = email;
            // The partial hook runs last.
            CustomInit();
        }

        /// <summary>
        /// Custom initialization logic
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets username of this site admin. This will be the email
        /// address of the administrator.
        /// </summary>
        [JsonProperty(PropertyName = "username")]
        public string Username { get; set; }
        
        /// <summary>
        /// Gets or sets full name of this site admin.
        /// </summary>
        [JsonProperty(PropertyName = "fullname")]
        public string Fullname { get; set; }
        
        /// <summary>
        /// Gets or sets email of this site admin.
        /// </summary>
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }
    }
}
