// Stand-in for the TeldaRia REST API that 037's TeldaRiaAPI calls: project progress and sessions,
// the CP/VQ/delay results of each Quaredex test, cycle exclusions and the Quaredex status sync.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    /// <summary>
    /// Holds its data under the client's routes: "project/{id}/progress", "project/device/{id}/progress",
    /// "project/organization/{orgId}", "project/{id}/sessions" and "quaredextest/{id}/cpcycle" (and the
    /// other results of a test). The tests of a project are those its sessions name.
    /// </summary>
    public class TeldaRiaApiServer : JsonRestServer
    {
        protected override JToken Handle(RecordedRequest request, ref int status)
        {
            var segments = request.Path.Split('/');
            var last = segments[segments.Length - 1];
            var project = segments.Length > 1 ? "project/" + segments[1] : null;
            if (request.Method == "PUT" && segments[0] == "project" && last.EndsWith("cycles"))
            {
                var kind = last.Substring(0, last.Length - 1);
                var key = kind == "cpcycle" ? "cpCycles" : kind == "vqcycle" ? "vqCycles" : "delayCycles";
                var cycles = Cycles(project, kind, key);
                foreach (var change in request.Body["rowChanges"])
                {
                    foreach (var cycle in cycles.Where(c => (long)c["id"] == (long)change["id"]).ToList())
                    {
                        var same = (bool?)request.Body["applyAcrossChannels"] == true ? cycles.Where(c => (int?)c["cycleNumber"] == (int?)cycle["cycleNumber"]) : new[] { cycle };
                        foreach (var c in same)
                        {
                            c["isExcluded"] = change["isExcluded"];
                        }
                    }
                }
                var cp = Cycles(project, "cpcycle", "cpCycles");
                var vq = Cycles(project, "vqcycle", "vqCycles");
                return new JObject
                {
                    ["activeCpDataCount"] = cp.Count(c => (bool?)c["isExcluded"] != true),
                    ["deletedCpDataCount"] = cp.Count(c => (bool?)c["isExcluded"] == true),
                    ["activeVoiceDataCount"] = vq.Count(c => (bool?)c["isExcluded"] != true),
                    ["deletedVoiceDataCount"] = vq.Count(c => (bool?)c["isExcluded"] == true)
                };
            }
            if (request.Method == "POST" && last == "searchcriteria")
            {
                var summary = Find(project + "/" + segments[2]);
                foreach (var chosen in request.Body["projects"])
                {
                    foreach (var p in summary["projectSummary"].Where(p => (int)p["quaredexProjectId"] == (int)chosen["quaredexProjectId"]))
                    {
                        p["isIncluded"] = chosen["isIncluded"];
                    }
                }
                return summary;
            }
            if (request.Method == "POST" && last == "refreshscenarioreviewed")
            {
                var progress = Find(project + "/progress");
                foreach (var overview in progress)
                {
                    overview["reviewedCount"] = Sessions(project).Count(s => (int?)s["scenarioId"] == (int?)overview["scenarioId"] && (bool?)s["isReviewed"] == true);
                }
                return progress;
            }
            if (request.Method == "PUT" && last == "reviewed")
            {
                var sessions = Data.Keys.Where(k => k.EndsWith("/sessions")).ToList().SelectMany(k => Data[k]["sessions"]).Where(s => (string)s["quaredexTestId"] == segments[1]).ToList();
                foreach (var session in sessions)
                {
                    session["isReviewed"] = true;
                }
                return sessions.Count > 0 ? (JToken)true : null;
            }
            if (request.Method == "PUT" && segments[0] == "quaredexintegration")
            {
                return Data[request.Path.Substring(0, request.Path.Length - last.Length - 1)] = int.Parse(last);
            }
            if (request.Method == "DELETE" && segments[0] == "project" && segments.Length == 2)
            {
                var keys = Data.Keys.Where(k => k.StartsWith(project + "/")).ToList();
                foreach (var key in keys)
                {
                    Data.Remove(key);
                }
                var summaries = Data.Keys.Where(k => k.StartsWith("project/organization/")).SelectMany(k => Data[k]["projectSummary"]).Where(p => (string)p["quaredexProjectId"] == segments[1]).ToList();
                foreach (var p in summaries)
                {
                    p.Remove();
                }
                return keys.Count + summaries.Count > 0 ? (JToken)true : null;
            }
            return base.Handle(request, ref status);
        }

        private JToken[] Sessions(string project)
        {
            return Find(project + "/sessions")?["sessions"]?.ToArray() ?? new JToken[0];
        }

        /// <summary>
        /// The cycles of one kind of every test the sessions of the project name.
        /// </summary>
        private JToken[] Cycles(string project, string kind, string key)
        {
            return Sessions(project).Select(s => (string)s["quaredexTestId"]).Distinct()
                .SelectMany(t => Find("quaredextest/" + t + "/" + kind)?[key] ?? new JArray()).ToArray();
        }
    }
}
