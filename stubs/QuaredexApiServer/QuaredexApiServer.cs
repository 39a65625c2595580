// Stand-in for the Quaredex REST API that 042's QuaredexBaseApi calls: projects with their test
// devices, labels, tests and scenarios, device models, the user directory and the AD user lookup.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    /// <summary>
    /// Holds its data under the client's routes: "project", "project/{id}/label", "device",
    /// "device/attributes", "userdirectory", "userdirectory/productroles", "aduser" (arrays of
    /// objects), "project/{id}/completedscenarios". Passwords are kept apart, by account id.
    /// </summary>
    public class QuaredexApiServer : JsonRestServer
    {
        public Dictionary<string, string> Passwords { get; } = new Dictionary<string, string>();

        public string AzureDomain { get; set; } = "quaredex.test";

        protected override JToken Handle(RecordedRequest request, ref int status)
        {
            var segments = request.Path.Split('/');
            var last = segments[segments.Length - 1];
            if (request.Method == "POST" && last == "search")
            {
                return Search((JArray)Find(segments[0]), request.Body);
            }
            if (request.Method == "POST" && last == "refresh")
            {
                return new JObject { ["completedScenarios"] = Find(segments[0] + "/" + segments[1] + "/completedscenarios") };
            }
            if (request.Method == "GET" && segments[0] == "aduser")
            {
                return Find("aduser")?.FirstOrDefault(u => (string)u["userPrincipalName"] == last);
            }
            if (segments[0] == "userdirectory" && segments.Length > 1)
            {
                if (segments[1] == "info")
                {
                    return Find("userdirectory").FirstOrDefault(u => (string)u["name"] == last || (string)u["email"] == last);
                }
                var user = Find("userdirectory/" + segments[1]);
                if (user != null && (last == "reportusername" || last == "azureusername"))
                {
                    var local = ((string)user["email"]).Split('@')[0];
                    if (last == "reportusername")
                    {
                        return user["reportUsername"] = local;
                    }
                    return user["name"] = local + "@" + AzureDomain;
                }
                if (user != null && last == "password")
                {
                    string password;
                    if (Passwords.TryGetValue(segments[1], out password) && password != (string)request.Body["oldPassword"])
                    {
                        status = 400;
                        return new JObject { ["validationError"] = "Password", ["description"] = "The old password does not match.", ["errors"] = new JObject { ["oldPassword"] = "Wrong password" } };
                    }
                    Passwords[segments[1]] = (string)request.Body["newPassword"];
                    return true;
                }
            }
            var result = base.Handle(request, ref status);
            if (result is JObject && (request.Method == "POST" || request.Method == "PUT"))
            {
                var item = (JObject)result;
                var collection = request.Method == "POST" ? last : segments[segments.Length - 2];
                if (collection == "testdevice")
                {
                    item["deviceModel"] = Find("device/" + item["deviceModelId"]);
                    item["deviceCode"] = item["deviceCode"] ?? "TD" + item["id"];
                }
                else if (collection == "device" && item["attributes"] is JObject)
                {
                    // A model's attribute may hold several values; a request gives one each.
                    foreach (var attribute in ((JObject)item["attributes"]).Properties().Where(a => a.Value is JValue))
                    {
                        attribute.Value = new JArray(attribute.Value);
                    }
                }
                else if (collection == "test" && item["testType"] != null)
                {
                    item["type"] = item["testType"];
                }
                else if (collection == "userdirectory" && request.Method == "POST")
                {
                    item["accountId"] = item["id"];
                    item["name"] = item["email"];
                    var orgId = request.Query["orgId"];
                    if (orgId != null)
                    {
                        item["orgId"] = int.Parse(orgId);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The items whose name holds searchText (any case), whose status is status and testingType
        /// testingType when given, and that are not archived unless includeArchived, from startIndex,
        /// at most limit of them, with the count of all matches.
        /// </summary>
        private static JToken Search(JArray items, JToken criteria)
        {
            var text = (string)criteria["searchText"] ?? "";
            var state = (string)criteria["status"];
            var type = (string)criteria["testingType"];
            var archived = (bool?)criteria["includeArchived"] == true;
            var found = items.Where(i => ((string)i["name"]).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0
                && (state == null || (string)i["status"] == state) && (type == null || (string)i["testingType"] == type)
                && (archived || ((string)i["status"] != "Archived" && (bool?)i["archived"] != true))).ToList();
            var page = found.Skip((int?)criteria["startIndex"] ?? 0).Take((int?)criteria["limit"] ?? 500);
            return new JObject { ["data"] = new JArray(page), ["totalResults"] = found.Count };
        }
    }
}
