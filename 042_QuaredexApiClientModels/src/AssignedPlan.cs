using Microsoft.Rest;
using Newtonsoft.Json;

namespace Quaredex.Api.Client.Models
{
    public partial class AssignedPlan {
        /// <summary>
        /// Initializes a new instance of the AssignedPlan class.
        /// </summary>
        public AssignedPlan()
        {
          // This constructor leaves every field null, so a missing assignedTimestamp is not
          // mistaken for a real time.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the AssignedPlan class.
        /// </summary>
        /// <param name="assignedTimestamp">The date and time at which the
        /// license was assigned to this user.</param>
        /// <param name="capabilityStatus">Indicates whether a user's service
        /// license is in a deleted state.</param>
        /// <param name="service">The SKU-specific name of the service that
        /// this plan is associated with.</param>
        /// <param name="servicePlanId">GUID of the license SKU being
        /// assigned.</param>
        public AssignedPlan(System.DateTime? assignedTimestamp = default(System.DateTime?), string capabilityStatus = default(string), string service = default(string), string servicePlanId = default(string))
        {
            // CapabilityStatus and ServicePlanId are plain strings, so no format checks happen at
            // construction.
            AssignedTimestamp = assignedTimestamp;
            CapabilityStatus = capabilityStatus;
            Service = service;
            ServicePlanId = servicePlanId;
            // CustomInit sees the assigned values.
            CustomInit();
        }

        /// <summary>
        /// Custom initialization logic
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets the date and time at which the license was assigned
        /// to this user.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "assignedTimestamp")]
        public System.DateTime? AssignedTimestamp { get; set; }
        
        /// <summary>
        /// Gets or sets indicates whether a user's service license is in a
        /// deleted state.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "capabilityStatus")]
        public string CapabilityStatus { get; set; }
        
        /// <summary>
        /// Gets or sets the SKU-specific name of the service that this plan
        /// is associated with.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "service")]
        public string Service { get; set; }
        
        /// <summary>
        /// Gets or sets GUID of the license SKU being assigned.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "servicePlanId")]
        public string ServicePlanId { get; set; }

    }
}
