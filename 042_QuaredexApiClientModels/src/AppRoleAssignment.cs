using Microsoft.Rest;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;

namespace Quaredex.Api.Client.Models
{
    public partial class AppRoleAssignment {
        /// <summary>
        /// Initializes a new instance of the AppRoleAssignment class.
        /// </summary>
        public AppRoleAssignment()
        {
          // This is the parameterless form used by deserialization, and all properties stay null.
          CustomInit();
        }

        /// <summary>
        /// Initializes a new instance of the AppRoleAssignment class.
        /// </summary>
        /// <param name="creationTimestamp">Creation time of the appRoles
        /// Assignments.</param>
        /// <param name="id">The unique identifier for the assignments.</param>
        /// <param name="principalDisplayName">The display name of the
        /// principal.</param>
        /// <param name="principalId">The id of the principal.</param>
        /// <param name="principalType">The type of assignment.</param>
        /// <param name="resourceDisplayName">The display name of the
        /// resource.</param>
        /// <param name="resourceId">The unique ID of the associated
        /// resource.</param>
        /// <param name="objectType">The object type of the specified object,
        /// users, or group.</param>
        /// <param name="objectId">The specific id of the object associated
        /// with the switch.</param>
        /// <param name="deletionTimestamp">deletion time of the role
        /// assignment.</param>
        /// <param name="createdOnBehalfOf">The service principal or user that
        /// created the user.</param>
        /// <param name="createdObjects">The collection of directories created
        /// and manages the specified object.</param>
        /// <param name="manager">The direct report manager of the specified
        /// object.</param>
        /// <param name="directReports">Users and contacts that are the direct
        /// report for the specified object.</param>
        /// <param name="members">Users and groups that are the direct member
        /// of the specified object.</param>
        /// <param name="memberOf">Groups that the specified object is a
        /// direct member of.</param>
        /// <param name="owners">The collection of owners of the
        /// object.</param>
        /// <param name="ownedObjects">The collection of the object that are
        /// owned by the object.</param>
        public AppRoleAssignment(System.DateTime? creationTimestamp = default(System.DateTime?), string id = default(string), string principalDisplayName = default(string), string principalId = default(string), string principalType = default(string), string resourceDisplayName = default(string), string resourceId = default(string), string objectType = default(string), string objectId = default(string), System.DateTime? deletionTimestamp = default(System.DateTime?), DirectoryObject createdOnBehalfOf = default(DirectoryObject), IList<DirectoryObject> createdObjects = default(IList<DirectoryObject>), DirectoryObject manager = default(DirectoryObject), IList<DirectoryObject> directReports = default(IList<DirectoryObject>), IList<DirectoryObject> members = default(IList<DirectoryObject>), IList<DirectoryObject> memberOf = default(IList<DirectoryObject>), IList<DirectoryObject> owners = default(IList<DirectoryObject>), IList<DirectoryObject> ownedObjects = default(IList<DirectoryObject>))
        {
            // The timestamps are nullable, so a missing value in JSON stays null instead of
            // becoming DateTime.MinValue.
            CreationTimestamp = creationTimestamp;
            Id = id;
            PrincipalDisplayName = principalDisplayName;
            PrincipalId = principalId;
            PrincipalType = principalType;
            ResourceDisplayName = resourceDisplayName;
            ResourceId = resourceId;
            ObjectType = objectType;
            ObjectId = objectId;
            DeletionTimestamp = deletionTimestamp;
            // The related directory objects and lists are kept by reference. Nothing here copies
            // them or replaces null with an empty list.
            CreatedOnBehalfOf = createdOnBehalfOf;
            CreatedObjects = createdObjects;
            Manager = manager;
            DirectReports = directReports;
            Members = members;
            MemberOf = memberOf;
            Owners = owners;
            OwnedObjects = ownedObjects;
            // The hook is called after all eighteen properties are set.
            CustomInit();
        }

        /// <summary>
        /// Custom initialization logic
        /// </summary>
        partial void CustomInit();

        /// <summary>
        /// Gets or sets creation time of the appRoles Assignments.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "creationTimestamp")]
        public System.DateTime? CreationTimestamp { get; set; }
        
        /// <summary>
        /// Gets or sets the unique identifier for the assignments.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        
        /// <summary>
        /// Gets or sets the display name of the principal.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "principalDisplayName")]
        public string PrincipalDisplayName { get; set; }
        
        /// <summary>
        /// Gets or sets the id of the principal.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "principalId")]
        public string PrincipalId { get; set; }
        
        /// <summary>
        /// Gets or sets the type of assignment.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "principalType")]
        public string PrincipalType { get; set; }
        
        /// <summary>
        /// Gets or sets the display name of the resource.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "resourceDisplayName")]
        public string ResourceDisplayName { get; set; }
        
        /// <summary>
        /// Gets or sets the unique ID of the associated resource.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "resourceId")]
        public string ResourceId { get; set; }
        
        /// <summary>
        /// Gets or sets the object type of the specified object, users, or
        /// group.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "objectType")]
        public string ObjectType { get; set; }
        
        /// <summary>
        /// Gets or sets the specific id of the object associated with the
        /// switch.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "objectId")]
        public string ObjectId { get; set; }
        
        /// <summary>
        /// Gets or sets deletion time of the role assignment.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "deletionTimestamp")]
        public System.DateTime? DeletionTimestamp { get; set; }
        
        /// <summary>
        /// Gets or sets the service principal or user that created the user.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "createdOnBehalfOf")]
        public DirectoryObject CreatedOnBehalfOf { get; set; }
        
        /// <summary>
        /// Gets or sets the collection of directories created and manages the
        /// specified object.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "createdObjects")]
        public IList<DirectoryObject> CreatedObjects { get; set; }
        
        /// <summary>
        /// Gets or sets the direct report manager of the specified object.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "manager")]
        public DirectoryObject Manager { get; set; }
        
        /// <summary>
        /// Gets or sets users and contacts that are the direct report for the
        /// specified object.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "directReports")]
        public IList<DirectoryObject> DirectReports { get; set; }
        
        /// <summary>
        /// Gets or sets users and groups that are the direct member of the
        /// specified object.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "members")]
        public IList<DirectoryObject> Members { get; set; }
        
        /// <summary>
        /// Gets or sets groups that the specified object is a direct member
        /// of.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "memberOf")]
        public IList<DirectoryObject> MemberOf { get; set; }
        
        /// <summary>
        /// Gets or sets the collection of owners of the object.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "owners")]
        public IList<DirectoryObject> Owners { get; set; }
        
        /// <summary>
        /// Gets or sets the collection of the object that are owned by the
        /// object.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ownedObjects")]
        public IList<DirectoryObject> OwnedObjects { get; set; }

    }
}
