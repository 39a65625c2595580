/*
 * Holds the directory user that GetADUserWithHttpMessagesAsync reads from a success reply, with
 * its names, mail, enabled flag and its license, plan, provisioning-error and role-assignment
 * lists. Both constructors leave the object usable: the parameterless one for the JSON reader, the
 * other for code that builds a user by hand. Each property is a reference or nullable type, so a
 * member missing from the reply stays null.
 */
namespace Quaredex.Api.Client.Models
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    /// <summary>
    /// A directory user with the licenses, plans and role assignments given to it.
    /// </summary>
    public class User : DirectoryObject
    {
        /// <summary>
        /// Initializes a new instance of the User class.
        /// </summary>
        public User()
        {
        }

        /// <summary>
        /// Initializes a new instance of the User class.
        /// </summary>
        public User(string userPrincipalName = default(string), string displayName = default(string), string givenName = default(string), string surname = default(string), string mail = default(string), bool? accountEnabled = default(bool?), IList<AssignedLicense> assignedLicenses = default(IList<AssignedLicense>), IList<AssignedPlan> assignedPlans = default(IList<AssignedPlan>), IList<ProvisionedPlan> provisionedPlans = default(IList<ProvisionedPlan>), IList<ProvisioningError> provisioningErrors = default(IList<ProvisioningError>), IList<AppRoleAssignment> appRoleAssignments = default(IList<AppRoleAssignment>))
        {
            // Every parameter defaults to null, so any subset can be passed by name and the rest
            // stay null, the same as an absent JSON member.
            UserPrincipalName = userPrincipalName;
            DisplayName = displayName;
            GivenName = givenName;
            Surname = surname;
            Mail = mail;
            // Nullable, so a reply without accountEnabled stays null instead of reading as false.
            AccountEnabled = accountEnabled;
            // The lists are stored as passed, so a caller holding the same list sees any later
            // change to it.
            AssignedLicenses = assignedLicenses;
            AssignedPlans = assignedPlans;
            ProvisionedPlans = provisionedPlans;
            // Because the client's settings ignore nulls, a JSON null here leaves the property at
            // its default rather than setting it.
            ProvisioningErrors = provisioningErrors;
            AppRoleAssignments = appRoleAssignments;
        }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "userPrincipalName")]
        public string UserPrincipalName { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "givenName")]
        public string GivenName { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "surname")]
        public string Surname { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "mail")]
        public string Mail { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "accountEnabled")]
        public bool? AccountEnabled { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "assignedLicenses")]
        public IList<AssignedLicense> AssignedLicenses { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "assignedPlans")]
        public IList<AssignedPlan> AssignedPlans { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "provisionedPlans")]
        public IList<ProvisionedPlan> ProvisionedPlans { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "provisioningErrors")]
        public IList<ProvisioningError> ProvisioningErrors { get; set; }

        /// <summary>
        /// </summary>
        [JsonProperty(PropertyName = "appRoleAssignments")]
        public IList<AppRoleAssignment> AppRoleAssignments { get; set; }
    }
}
