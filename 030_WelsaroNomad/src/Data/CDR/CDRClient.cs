using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using Welsaro.Nomad.Data.CDRProxy;
using Welsaro.Components.Messages;
using Newtonsoft.Json;
using Miroria.Components.Shared;

namespace Welsaro.Nomad.Data.CDR
{
    /// <summary>
    /// Static helpers that query the CDR proxy service and narrow the returned calls to the dialled
    /// and calling numbers.
    /// </summary>
    public class CDRClient 
    {

        /// <summary>
        /// Makes the proxy call in GetCDRResults run one at a time across threads.
        /// </summary>
        private static readonly object LockObj = new object();
        /// <summary>
        /// Builds the client from an explicit binding: one minute to send, open and close, ten
        /// minutes to receive. The built-in URI is used only when the setting is null.
        /// </summary>
        public static CDRProxyServiceClient CreateWebServiceInstance()
        {

            var cdrService =  new CDRProxyServiceClient(new BasicHttpBinding()
            {
                SendTimeout = TimeSpan.FromMinutes(1),
                OpenTimeout = TimeSpan.FromMinutes(1),
                CloseTimeout = TimeSpan.FromMinutes(1),
                ReceiveTimeout = TimeSpan.FromMinutes(10),
                AllowCookies = false,
                BypassProxyOnLocal = false,
                HostNameComparisonMode = HostNameComparisonMode.StrongWildcard,
                MessageEncoding = WSMessageEncoding.Text,
                TextEncoding = Encoding.UTF8,
                TransferMode = TransferMode.Buffered,
                UseDefaultWebProxy = true,
                Security =
                {
                    Mode = BasicHttpSecurityMode.None
                }
            }, new EndpointAddress                 (Settings.Default.CDRProxyServiceURI 
                ?? "http://cdrproxy.example/CDRProxyService.svc"));
            return cdrService;
        }

        /// <summary>
        /// Returns null on any proxy failure or when nothing matches. Otherwise it gives one
        /// message per matched call that ended at or after the corrected start time.
        /// numberDialingFrom must not be null, because its Length is read outside the try.
        /// </summary>
        internal static IEnumerable<CDRResultMessage> GetCDRResults(uint channelIndex, 
            string serverAlias, string numberToDial, string numberDialingFrom, 
            DateTime startTimeUtc, DateTime endTimeUtc)
        {

            Call[] calls;
            var results = new List<CDRResultMessage>();

            // Lower bound for accepted times: 5000 days before the current Nomad clock.
            var testTime = SharedCompnentInfo.Instance.NomadDateTimeUtc - TimeSpan.FromDays(5000);

            // Apparently the Call Servers don't allow future dates...
            if (endTimeUtc < testTime ||
                endTimeUtc > SharedCompnentInfo.Instance.NomadDateTimeUtc)
            {
                // End times that are too old and end times in the future both become the current
                // Nomad time.
                var rstime = SharedCompnentInfo.Instance.NomadDateTimeUtc;
                LogTo.ErrorFormat("Invalid endTime defined: {0}, replaced with {1}", endTimeUtc, rstime);
                endTimeUtc = rstime;
            }

            // A start before the lower bound or after the end becomes one week before the end
            // time.
            if (startTimeUtc < testTime || startTimeUtc > endTimeUtc)
            {
                // bit of a grey area
                DateTime proposedStartTime = endTimeUtc - TimeSpan.FromDays(7);
                LogTo.ErrorFormat("Invalid startTime defined: {0}, replaced with {1}", startTimeUtc, proposedStartTime);
                startTimeUtc = proposedStartTime;
            }

            try
            {
                lock (LockObj)
                {
                    // Uses the configuration-based constructor, not the binding built in
                    // CreateWebServiceInstance.
                    var cdr = new CDRProxyServiceClient();
                    try
                    {
                        // The query starts an hour early so calls that began before the window but
                        // ended inside it are fetched. The EndTimeUTC filter below then drops calls
                        // that ended before startTimeUtc.
                        calls = cdr.GetCDRRecords(GetCDRServerAlias(serverAlias),
                            startTimeUtc.Subtract(TimeSpan.FromHours(1)), endTimeUtc, numberToDial);
                    }
                    finally
                    {
                        CloseClient(cdr);
                    }
                }
            }
            catch (FaultException<CDRProxyError> e)
            {
                // When Detail is null the fault is not logged, but null is still returned.
                if (e.Detail != null)
                    LogTo.ErrorFormat("Failed to retrieve CDR: {0}", e.Detail.Description);
                return null;
            }
            catch (Exception e)
            {
                LogTo.Error("exception getting cdr", e);
                return null;
            }

            if (calls == null)
                return null;

            // An empty answer returns null, the same as a failure, so callers cannot tell the two
            // apart.
            if (!calls.Any())
                return null;

            // get a list of the unique ANIs to be found - shouldn't exlcude "" or "no_ani" as these are valid if one calls a VM
            var uniqueANI = calls.Select(i => i.ANI).Distinct().Where(a => (a.Length > 0) && (a != "no_ani")).ToList();

            // Need to find the common set of digits between the ANI and the number we are dialing from 
            int maxHistoricDigits = (from ani in uniqueANI select ani.Length).Concat(new[] { numberDialingFrom.Length }).Min();

            // Find the maximum number of matching characters
            // prefill with number we dailed from - if we don't find any other matches then we  use this
            string numberToMatch = null;
            // Widens the suffix from 4 digits until exactly one ANI ends like numberDialingFrom,
            // and stops when none do. Example: calling number 5551234567 with ANIs 15551234567 and
            // 4441234567. Suffixes of 4 to 7 digits match both, while 8 digits ("51234567")
            // matches only the first. If any ANI is shorter than 4 digits, the loop never runs.
            for (int digits = 4; digits <= maxHistoricDigits; digits++)
            {
                if (!string.IsNullOrEmpty(numberToMatch))
                    break;

                int index = digits;
                var endingDigitMatches = uniqueANI.Where(i => i.Substring(i.Length - index, index).Equals(numberDialingFrom.Substring(numberDialingFrom.Length - index, index))).ToList();
                // Several matches mean the suffix is still ambiguous, so the loop tries one more
                // digit.
                if (endingDigitMatches.Count() == 1)
                {
                    numberToMatch = endingDigitMatches.First();
                    break;
                }
                else if (!endingDigitMatches.Any())
                    break;
            }
            // With no unique ANI, the full calling number is used.
            numberToMatch = numberToMatch ?? numberDialingFrom;

            // Containment, not equality, so an ANI with extra digits around numberToMatch still
            // qualifies.
            IEnumerable<Call> eligibleResults = calls.Where(c => c.ANI.Contains(numberToMatch)).ToList();

            // no results, no point continuing
            if (!eligibleResults.Any())
                return null;

            // sort the results & return
            if (calls.Any())
                results.AddRange(eligibleResults.Where(call => call.EndTimeUTC.HasValue).
                    Where(call => call.EndTimeUTC.Value >= startTimeUtc).
                    Select(call => new CDRResultMessage(
                        new Welsaro.Components.Messages.MessageHeader(channelIndex, call.EndTimeUTC.Value, false, 0, 0, 0),
                        call.DNIS,
                        call.ANI,
                        call.StartTimeUTC,
                        call.EndTimeUTC.Value)));

            return results;
        }

        // To extract the numberCDRSearchDigits from the client data record & search the retrieved CDR records from Call Server
        // to get the desired CDR. Alternatively the sipServerProxies in the comms object are also checked for the match, hence it si hard to apply numberCDRSearchDigits there.
        public static Call[] SearchCdr(DateTime clientStartTimeUtc, DateTime clientEndTimeUtc, string numberToDial, string numberDialingFrom, int numReferenceDigits, string callServerAlias, TimeSpan? timeout)
        {
            // Only a null or empty numberToDial or callServerAlias throws. Every other failure is
            // logged and returns null.
            string numberToMatch = numberToDial;
            if (string.IsNullOrEmpty(numberToMatch))
            {
                throw new ArgumentNullException("numberToDial");
            }

            if (string.IsNullOrEmpty(callServerAlias))
            {
                throw new ArgumentNullException("callServerAlias");
            }

            CDRProxyServiceClient cdrService = null;
            try
            {
                // Read Call Server Alias, based on the IP, as in cdr database it is stored as such
                string cdrServerAlias = GetCDRServerAlias(callServerAlias, timeout);

                // Keeps the last numReferenceDigits of the dialled number, e.g. 4 on "5551234567"
                // gives "4567". A count above the length throws inside the try, so the method
                // returns null.
                if (numReferenceDigits > 0)
                {
                    numberToMatch = numberToMatch.Substring(numberToMatch.Length - numReferenceDigits, numReferenceDigits);
                }

                cdrService = CreateWebServiceInstance();
                if (cdrService == null)
                {
                    LogTo.Warn("Could not initialize CDRProxy");
                    return null;
                }
                // A caller timeout replaces all four binding timeouts, including the ten-minute
                // receive timeout.
                if (timeout.HasValue)
                {
                    var bn = cdrService.Endpoint.Binding;
                    bn.SendTimeout = timeout.Value;
                    bn.OpenTimeout = timeout.Value;
                    bn.CloseTimeout = timeout.Value;
                    bn.ReceiveTimeout = timeout.Value;
                }

                // CDR Server Proxy can be null if callServerAlias has not been specified for a particular UI, rather has been specified for Connection task itself.
                if (string.IsNullOrEmpty(cdrServerAlias) || string.IsNullOrEmpty(numberToMatch))
                {
                    LogTo.ErrorFormat("Either the call server alias: {0} or number to dial: {1} are invalid. The value in {2}.CallServerAlias:{3} may be at fault", cdrServerAlias, numberToMatch, typeof(CDRClient), callServerAlias);
                    return null;
                }
                LogTo.InfoFormat("Attempting to fetch CDR: Alias: {0}, StartUTC: {1}, EndUTC: {2}, numberDialedMatch(DNIS): {3}",
                    cdrServerAlias, clientStartTimeUtc, clientEndTimeUtc, numberToMatch);

                // FIRST FETCH ALL CDR BY NUMBER DIALED, AND FILTER ON ANI LATER, SINCE DB HAS MANY VALUES LIKE: UNAVAIL, EMPTY, "", TOLLFREE, TOLLFREENOINFO, ETC
                Call[] collectionByNumberDialed = cdrService.GetCDRRecords(
                        cdrServerAlias,
                        clientStartTimeUtc,
                        clientEndTimeUtc,
                        numberToMatch);
                if (collectionByNumberDialed == null || collectionByNumberDialed.Length == 0)
                {
                    LogTo.WarnFormat("CDR: No matching records with NumberToDial={0}", numberToDial);
                    return null;
                }

                // IT IS POSSIBLE TO RECEIVE MORE THAN ONE NUMBER DIALED (AND CALLER ID), BECAUSE NUMBER IS WILDCARDED
                // WE DON'T KNOW EXACTLY HOW THEY DIAL OUT, IT COULD BE A 10 DIGIT NUMBER OR AN 11 (US) DIGIT NUMBER. MORE GENERALLY ANY E.164 NUMBER.
                // SO SEARCH FOR SOMETHING THAT STARTS WITH A 1 OR DOESN'T BUT MAYBE WITH A PLUS.
                // REASON FOR THIS IS BECAUSE DIGIT MANIPULATION CAN OCCUR ON THESE NUMBERS AND SO WE CAN'T DEPEND ON EXACT MATCHING
                if (string.IsNullOrEmpty(numberDialingFrom))
                {
                    // Without a calling number, the dialled-number matches come back unfiltered,
                    // including calls that have no end time.
                    LogTo.InfoFormat("CDR: Matched {0} records with NumberToDial={1} (ANI unfiltered)", collectionByNumberDialed.Length, numberToDial);
                    return collectionByNumberDialed;
                }

                // get a list of the unique ANIs to be found - shouldn't exlcude "" or "no_ani" as these are valid if one calls a VM
                List<string> uniqueANI = (from record in collectionByNumberDialed select record.ANI).Distinct().Where(a => (a.Length > 0) && (a != "no_ani")).ToList();

                // Need to find the common set of digits between the ANI and the number we are dialing from 
                int maxHistoricDigits = (from ani in uniqueANI select ani.Length).Concat(new[] { numberDialingFrom.Length }).Min();

                string aniNumberToMatch = null;
                // Same suffix-widening search as in GetCDRResults.
                for (int digits = 4; digits <= maxHistoricDigits; digits++)
                {
                    if (!string.IsNullOrEmpty(aniNumberToMatch))
                        break;

                    int index = digits;
                    List<string> endingDigitMatches = uniqueANI.Where(i => i.Substring(i.Length - index, index).Equals(numberDialingFrom.Substring(numberDialingFrom.Length - index, index))).ToList();
                    if (endingDigitMatches.Count == 1)
                    {
                        aniNumberToMatch = endingDigitMatches.First();
                        break;
                    }
                    else if (endingDigitMatches.Count == 0)
                        break;
                }
                // Unlike GetCDRResults, the filter below needs the ANI to equal this value exactly
                // and drops calls without an end time.
                if (string.IsNullOrEmpty(aniNumberToMatch)) aniNumberToMatch = numberDialingFrom;

                // IMPORTANT: ToArray() is needed here, so as to ensure that the Expression is evaluated, which is otherwise not, if returning a Lambda Expression in method.
                var resultColl = collectionByNumberDialed.Where(c => c.ANI == aniNumberToMatch).Where(c => c.EndTimeUTC.HasValue).ToArray();
                if (resultColl.Length > 0)
                {
                    LogTo.InfoFormat("CDR: Matched {0} records with aniNumberToMatch={1}, NumberDialingFrom={2}", resultColl.Length, aniNumberToMatch, numberDialingFrom);
                }
                else
                {
                    LogTo.WarnFormat("CDR: No matching records with aniNumberToMatch={0}, NumberDialingFrom={1}", aniNumberToMatch, numberDialingFrom);
                }
                return resultColl;
            }
            catch (Exception e)
            {
                LogTo.Error("Error getting CDR: ", e);
                return null;
            }
            finally
            {
                if (cdrService != null)
                    CloseClient(cdrService);
            }

        }


        public static readonly log4net.ILog LogTo = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static void CloseClient(ICommunicationObject client)
        {
            try
            {
                if (client.State == CommunicationState.Faulted)
                    client.Abort();
                else
                    client.Close();
            }
            catch (Exception)
            {
                client.Abort();
            }
        }

        /// <summary>
        /// A call-server alias can be specified, and the connection mediator will consult the NCS
        /// </summary>
        public static string GetCDRServerAlias(string clientAlias)
        {
            return GetCDRServerAlias(clientAlias, null);
        }

        /// <summary>
        /// Returns the alias the CDR database stores for a call server. The UN aliases are fixed,
        /// others are asked of the configuration server, and fixed fallbacks apply if that request
        /// fails or answers empty.
        /// </summary>
        public static string GetCDRServerAlias(string clientAlias, TimeSpan? timeout)
        {
            var sb = new StringBuilder();

            // The configured base URI needs a trailing slash, since "ServerCDRAlias/" is appended
            // directly.
            sb.AppendFormat("{0}ServerCDRAlias/{1}", 
                (Settings.Default.NomadConfigurationServerRequestURI 
                ?? "http://ncs.example/ServerInfo/"),
                clientAlias);

            // Needed for when UI attempts to contact localhost without internet
            switch (clientAlias)
            {
                case "UN":
                    return "cs-un01.example";
                case "UN1":
                    return "cs-un01.example";
                case "UN2":
                    return "cs-un02.example";
            }

            try
            {
                var serializer = new DataContractSerializer(typeof(string));
                var request = System.Net.WebRequest.Create(sb.ToString());
                if (timeout.HasValue)
                    request.Timeout = (int)timeout.Value.TotalMilliseconds;
                using (var response = request.GetResponse())
                {
                    // The response body must be a string serialized by DataContractSerializer.
                    string obj = (string)serializer.ReadObject(response.GetResponseStream());
                    // An empty answer counts as a failure, so the fallback table below is used.
                    if (string.IsNullOrEmpty(obj))
                        throw new Exception();
                    return obj;
                }
            }
            catch (Exception e)
            {
                LogTo.Debug("exception getting cdr alias", e);
                // These fallbacks apply only after the lookup fails; the UN aliases above never
                // reach the server.
                switch (clientAlias)
                {
                    case "US":
                        return "cs-us.example";
                    case "UK":
                        return "cs-uk.example";
                    case "AP":
                        return "cs-ap.example";
                    case "KR":
                        return "cs-kr.example";
                    // These cases are temporary, and act as aliases to help Wireless 2.0 QC Android and Automation environment to switch to Prod Call Servers
                    case "US2":
                        return "cs-us2.example";
                    case "UK1":
                        return "cs-uk1.example";
                    case "AP1":
                        return "cs-ap1.example";
                    case "KR1":
                        return "cs-kr1.example";
                    case "CN1":
                        return "cs-cn1.example";
                }
            }
            // An alias with no fallback is returned as given.
            return clientAlias;
        }


    }
}
