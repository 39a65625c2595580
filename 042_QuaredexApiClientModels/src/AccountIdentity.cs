namespace Quaredex.Api.Client.Models
{
    /// <summary>
    /// Creates an account identity that has all the roles and product features in
    /// a dictionary.
    /// </summary>
    public partial class AccountIdentity
    {
        /// <summary>
        /// Initializes a new instance of the AccountIdentity class.
        /// </summary>
        public AccountIdentity()
        {
          // CustomInit is a partial hook. If no other part of the class defines it, the compiler
          // removes the call.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the AccountIdentity class.
        /// </summary>
        /// <param name="name">Account name.</param>
        /// <param name="authenticationType">Authentication type like
        /// Application.</param>
        /// <param name="isAuthenticated">Indicates if the account
        /// credentials were validated.</param>
        /// <param name="accountId">Account ID.</param>
        /// <param name="email">The email address.</param>
        /// <param name="realName">The real name.</param>
        /// <param name="reportUsername">The user's Report server
        /// username.</param>
        /// <param name="org">The name organization name.</param>
        /// <param name="orgId">The organization or company ID.</param>
        /// <param name="isDeleted">Indicates if the account is
        /// deleted.</param>
        /// <param name="isLockedOut">Indicates if the account is
        /// locked.</param>
        /// <param name="productFeatures">Features of each of the
        /// products.</param>
        /// <param name="productRoles">Roles for each of the products.</param>
        public AccountIdentity(string name = default(string), string authenticationType = default(string), bool? isAuthenticated = default(bool?), int? accountId = default(int?), string email = default(string), string realName = default(string), string reportUsername = default(string), string org = default(string), int? orgId = default(int?), bool? isDeleted = default(bool?), bool? isLockedOut = default(bool?), System.Collections.Generic.IDictionary<string, System.Collections.Generic.IList<string>> productFeatures = default(System.Collections.Generic.IDictionary<string, System.Collections.Generic.IList<string>>), System.Collections.Generic.IDictionary<string, System.Collections.Generic.IList<string>> productRoles = default(System.Collections.Generic.IDictionary<string, System.Collections.Generic.IList<string>>))
        {
            // Every argument defaults to null, so an identity built with no arguments has all
            // fields unset, not false or zero.
            Name = name;
            AuthenticationType = authenticationType;
            IsAuthenticated = isAuthenticated;
            AccountId = accountId;
            Email = email;
            RealName = realName;
            ReportUsername = reportUsername;
            Org = org;
            OrgId = orgId;
            IsDeleted = isDeleted;
            IsLockedOut = isLockedOut;
            // The dictionaries are stored by reference, so later changes the caller makes to them
            // show through this object.
            ProductFeatures = productFeatures;
            ProductRoles = productRoles;
            // CustomInit runs last, so any partial implementation sees all properties already
            // assigned.
            CustomInit();
        }

        /// <summary>
        /// Custom initialization logic
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets account name.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets authentication type like Application.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "authenticationType")]
        public string AuthenticationType { get; set; }
        
        /// <summary>
        /// Gets or sets indicates if the account credentials were validated.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "isAuthenticated")]
        public bool? IsAuthenticated { get; set; }
        
        /// <summary>
        /// Gets or sets account ID.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "accountId")]
        public int? AccountId { get; set; }
        
        /// <summary>
        /// Gets or sets the email address.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "email")]
        public string Email { get; set; }
        
        /// <summary>
        /// Gets or sets the real name.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "realName")]
        public string RealName { get; set; }
        
        /// <summary>
        /// Gets or sets the user's Report server username.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "reportUsername")]
        public string ReportUsername { get; set; }
        
        /// <summary>
        /// Gets or sets the name organization name.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "org")]
        public string Org { get; set; }
        
        /// <summary>
        /// Gets or sets the organization or company ID.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "orgId")]
        public int? OrgId { get; set; }
        
        /// <summary>
        /// Gets or sets indicates if the account is deleted.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "isDeleted")]
        public bool? IsDeleted { get; set; }
        
        /// <summary>
        /// Gets or sets indicates if the account is locked.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "isLockedOut")]
        public bool? IsLockedOut { get; set; }
        
        /// <summary>
        /// Gets or sets features of each of the products.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "productFeatures")]
        public System.Collections.Generic.IDictionary<string, System.Collections.Generic.IList<string>> ProductFeatures { get; set; }
        
        /// <summary>
        /// Gets or sets roles for each of the products.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "productRoles")]
        public System.Collections.Generic.IDictionary<string, System.Collections.Generic.IList<string>> ProductRoles { get; set; }

    }
}
