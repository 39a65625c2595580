using Microsoft.Rest;
using Newtonsoft.Json;

namespace Quaredex.Api.Client.Models
{
    public partial class AddTemplateNavItemRequest {
        /// <summary>
        /// Initializes a new instance of the AddTemplateNavItemRequest class.
        /// </summary>
        public AddTemplateNavItemRequest()
        {
          // The parameterless constructor leaves every property null. It exists for the JSON
          // deserializer.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the AddTemplateNavItemRequest class.
        /// </summary>
        /// <param name="parentTemplatePath">Path to parent of the new template
        /// navigation item</param>
        /// <param name="name">The name for the new template navigation
        /// item</param>
        /// <param name="category">A backend category in which this template
        /// will be grouped. The full template path is a combination of this
        /// value and the 'name'.</param>
        public AddTemplateNavItemRequest(string parentTemplatePath = default(string), string name = default(string), string category = default(string))
        {
            // The full template path is formed from category and name, so both usually need
            // values. No check is made here.
            ParentTemplatePath = parentTemplatePath;
            Name = name;
            Category = category;
            // CustomInit runs after assignment, so partial code can read the supplied values.
            CustomInit();
        }

        /// <summary>
        /// Custom initialization logic
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets path to parent of the new template navigation item
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "parentTemplatePath")]
        public string ParentTemplatePath { get; set; }
        
        /// <summary>
        /// Gets or sets the name for the new template navigation item
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
        
        /// <summary>
        /// Gets or sets a backend category in which this template will be
        /// grouped. The full template path is a combination of this value and
        /// the 'name'.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "category")]
        public string Category { get; set; }

    }
}
