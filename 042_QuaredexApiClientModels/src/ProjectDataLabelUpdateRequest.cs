namespace Quaredex.Api.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Update body for a data label. Only Values is required; Name and Options default to null.
    /// </summary>
    public class ProjectDataLabelUpdateRequest
    {
        /// <summary>
        /// Initializes a new instance of the ProjectDataLabelUpdateRequest
        /// class.
        /// </summary>
        public ProjectDataLabelUpdateRequest()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProjectDataLabelUpdateRequest
        /// class.
        /// </summary>
        public ProjectDataLabelUpdateRequest(IList<string> values, string name = default(string), string options = default(string))
        {
            // Name comes second in the constructor signature but is assigned first; the order of
            // assignment does not matter.
            Name = name;
            Values = values;
            Options = options;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "values")]
        public IList<string> Values { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "options")]
        public string Options { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // This is the only check, so a request whose Values is an empty list still passes.
            if (Values == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Values");
            }
        }
    }
}
