using Microsoft.Rest;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;

namespace Quaredex.Api.Client.Models
{
    public partial class CompanyListResponse {
        /// <summary>
        /// Initializes a new instance of the CompanyListResponse class.
        /// </summary>
        public CompanyListResponse()
        {
          // This empty form is used when deserializing list responses.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the CompanyListResponse class.
        /// </summary>
        /// <param name="id">The company ID.</param>
        /// <param name="orgName">The company name.</param>
        /// <param name="audioServers">List of audio server names.</param>
        /// <param name="administrators">List of administrator usernames.</param>
        /// <param name="reportSiteId">The Report server site id.</param>
        public CompanyListResponse(int? id = default(int?), string orgName = default(string), IList<string> audioServers = default(IList<string>), IList<string> administrators = default(IList<string>), string reportSiteId = default(string))
        {
            // Here AudioServers holds server names, not the numeric IDs used in CompanyAddRequest,
            // so the two lists are not interchangeable.
            Id = id;
            OrgName = orgName;
            AudioServers = audioServers;
            Administrators = administrators;
            // ReportSiteId is a string, unlike the integer company Id.
            ReportSiteId = reportSiteId;
            // CustomInit runs after assignment.
            CustomInit();
        }

        /// <summary>
        /// Custom initialization logic
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets the company ID.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int? Id { get; set; }
        
        /// <summary>
        /// Gets or sets the company name.
        /// </summary>
        [JsonProperty(PropertyName = "orgName")]
        public string OrgName { get; set; }
        
        /// <summary>
        /// Gets or sets list of audio server names.
        /// </summary>
        [JsonProperty(PropertyName = "audioServers")]
        public IList<string> AudioServers { get; set; }
        
        /// <summary>
        /// Gets or sets list of administrator usernames.
        /// </summary>
        [JsonProperty(PropertyName = "administrators")]
        public IList<string> Administrators { get; set; }
        
        /// <summary>
        /// Gets or sets the Report server site id.
        /// </summary>
        [JsonProperty(PropertyName = "reportSiteId")]
        public string ReportSiteId { get; set; }

    }
}
