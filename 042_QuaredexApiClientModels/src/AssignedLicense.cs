using Microsoft.Rest;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;

namespace Quaredex.Api.Client.Models
{
    public partial class AssignedLicense {
        /// <summary>
        /// Initializes a new instance of the AssignedLicense class.
        /// </summary>
        public AssignedLicense()
        {
          // Both properties stay null when this constructor is used.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the AssignedLicense class.
        /// </summary>
        /// <param name="disabledPlans">License sub-service plans that have
        /// been disabled for the user.</param>
        /// <param name="skuId">The exact identifier for the license Sku, the
        /// size of the license.</param>
        public AssignedLicense(IList<string> disabledPlans = default(IList<string>), string skuId = default(string))
        {
            // DisabledPlans is stored as given. A null list and an empty list remain distinct when
            // serialized.
            DisabledPlans = disabledPlans;
            SkuId = skuId;
            // Partial initialization runs after assignment.
            CustomInit();
        }

        /// <summary>
        /// Custom initialization logic
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets license sub-service plans that have been disabled for
        /// the user.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "disabledPlans")]
        public IList<string> DisabledPlans { get; set; }
        
        /// <summary>
        /// Gets or sets the exact identifier for the license Sku, the size of
        /// the license.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "skuId")]
        public string SkuId { get; set; }

    }
}
