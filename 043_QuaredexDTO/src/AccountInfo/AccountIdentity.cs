/*
 * Account data shaped as a .NET IIdentity, so it can serve as the identity behind a principal. It
 * also carries the account's id, email, names, organisation, deleted and locked-out flags, and a
 * per-product feature map that is serialised through
 * DictionaryKeysAreNotPropertyNamesJsonConverter.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;

namespace Quaredex.DTO.AccountInfo
{
    public class AccountIdentity : IIdentity
    {
        //IIdentity
        public string Name { get; set; } //Name of the User

        public string AuthenticationType { get; set; }

        public bool IsAuthenticated { get; set; }


        //BREntityAccount        
        public int AccountId { get; set; }
        public string Email { get; set; }
        public string RealName { get; set; }
        public string ReportUsername { get; set; }
        public string Org { get; set; }
        public int OrgId { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsLockedOut { get; set; }
        [JsonConverter(typeof(DictionaryKeysAreNotPropertyNamesJsonConverter))]
        public Dictionary<string, List<string>> ProductFeatures { get; set; }

        /// <summary>
        /// Returns true only when the map is set, has the product as a key, and that product's list
        /// holds the feature. For example, with {"Reports":["Export"]}, ("Reports","Export") gives
        /// true, while ("Reports","Import") or a null map gives false.
        /// </summary>
        public bool HasFeature(string product, string featureName)
        {
            if (this.ProductFeatures != null && this.ProductFeatures.ContainsKey(product) && this.ProductFeatures[product].Contains(featureName))
            {
                return true;
            }
            return false;
        }
    }
}
