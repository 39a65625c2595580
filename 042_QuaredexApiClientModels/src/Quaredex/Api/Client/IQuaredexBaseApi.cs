/*
 * Describes the client root: a settable base address, separate serializer settings for requests
 * and responses, credentials, the three operation groups and one direct user lookup by principal
 * name; through IDisposable, disposal is part of the contract.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rest;
using Newtonsoft.Json;
using Quaredex.Api.Client.Models;

namespace Quaredex.Api.Client
{
    /// <summary>
    /// The Quaredex API client: its address, serializer settings, operation groups and the AD user lookup.
    /// </summary>
    public partial interface IQuaredexBaseApi : System.IDisposable
    {
        System.Uri BaseUri { get; set; }

        JsonSerializerSettings SerializationSettings { get; }

        JsonSerializerSettings DeserializationSettings { get; }

        ServiceClientCredentials Credentials { get; }

        IProject Project { get; }

        IDevice Device { get; }

        IUserDirectory UserDirectory { get; }

        Task<HttpOperationResponse<User>> GetADUserWithHttpMessagesAsync(string userPrincipalName, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
