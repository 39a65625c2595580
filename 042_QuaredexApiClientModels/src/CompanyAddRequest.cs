using System.Collections;
using System.Collections.Generic;
using Microsoft.Rest;
using Newtonsoft.Json;

namespace Quaredex.Api.Client.Models
{
    /// <summary>
    /// Request info to create new company for use with QuareDex
    /// </summary>
    public partial class CompanyAddRequest
    {
        /// <summary>
        /// Initializes a new instance of the CompanyAddRequest class.
        /// </summary>
        public CompanyAddRequest()
        {
            // This is the empty form used by deserialization.
            CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the CompanyAddRequest class.
        /// </summary>
        /// <param name="companyName">Name of the company to create.</param>
        /// <param name="audioServers">List of audio server IDs that this
        /// company will have access to.</param>
        /// <param name="username">Username of this company administrator. This
        /// will be the email address of the administrator.</param>
        /// <param name="fullname">Full name of this site admin.</param>
        /// <param name="email">Email of this site admin.</param>
        public CompanyAddRequest(string companyName = default(string), IList<int?> audioServers = default(IList<int?>), string username = default(string), string fullname = default(string), string email = default(string))
        {
            // AudioServers holds nullable ints, so null entries can appear in the list and are
            // sent as JSON nulls.
            CompanyName = companyName;
            AudioServers = audioServers;
            // Username is documented to be the administrator's email, yet Email is a separate
            // field. Both are sent as given.
            Username = username;
            Fullname = fullname;
            Email = email;
            // CustomInit runs after every field is set.
            CustomInit();
        }

        /// <summary>
        /// Custom initialization logic
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets name of the company to create.
        /// </summary>
        [JsonProperty(PropertyName = "companyName")]
        public string CompanyName { get; set; }
        
        /// <summary>
        /// Gets or sets list of audio server IDs that this company will have
        /// access to.
        /// </summary>
        [JsonProperty(PropertyName = "audioServers")]
        public IList<int?> AudioServers { get; set; }
        
        /// <summary>
        /// Gets or sets username of this company administrator. This will be
        /// the email address of the administrator.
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
