namespace Quaredex.Api.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// A data label as returned with its Id. Id is the only member Validate does not require, so an
    /// instance can still be validated before the server has assigned one.
    /// </summary>
    public class ProjectDataLabel
    {
        /// <summary>
        /// Initializes a new instance of the ProjectDataLabel class.
        /// </summary>
        public ProjectDataLabel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProjectDataLabel class.
        /// </summary>
        public ProjectDataLabel(string name, IList<string> values, string type, int? id = default(int?))
        {
            // All four values are stored as given, with no copy or check; the caller's Values list
            // is kept by reference.
            Id = id;
            Name = name;
            Values = values;
            Type = type;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int? Id { get; set; }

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
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        /// <summary>
        /// Validate the object.
        /// </summary>
        /// <exception cref="ValidationException">
        /// Thrown if validation fails
        /// </exception>
        public virtual void Validate()
        {
            // The checks run in the order Name, Values, Type, and the first null one throws.
            if (Name == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Name");
            }
            // An empty Values list is not null, so it passes.
            if (Values == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Values");
            }
            if (Type == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "Type");
            }
        }
    }
}
