namespace Quaredex.Api.Client.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Same shape as ProjectDataLabel but without Id, so this body never carries an identifier.
    /// </summary>
    public class ProjectDataLabelAddRequest
    {
        /// <summary>
        /// Initializes a new instance of the ProjectDataLabelAddRequest class.
        /// </summary>
        public ProjectDataLabelAddRequest()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProjectDataLabelAddRequest class.
        /// </summary>
        public ProjectDataLabelAddRequest(string name, IList<string> values, string type)
        {
            // The arguments are stored as given; nulls only fail later in Validate.
            Name = name;
            Values = values;
            Type = type;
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
            // An empty list passes; only a null list is rejected.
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
