namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    /// <summary>
    /// A product the user may use and the roles the user holds in it.
    /// </summary>
    public class ProductRoleSummary
    {
        /// <summary>
        /// Initializes a new instance of the ProductRoleSummary class.
        /// </summary>
        public ProductRoleSummary()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProductRoleSummary class.
        /// </summary>
        public ProductRoleSummary(string product = default(string), IList<string> roles = default(IList<string>))
        {
            Product = product;
            Roles = roles;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "product")]
        public string Product { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "roles")]
        public IList<string> Roles { get; set; }
    }
}
