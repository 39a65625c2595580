/*
 * Bundles one session and its result sets into a single JSON object: a UxSession plus sixteen
 * lists, one per record type. Json.NET writes or reads it by the attribute names, and on read it
 * fills each list whose key is present and leaves absent keys null. The class does no merging or
 * validation and only groups the collections. Consumers must therefore treat every list, and the
 * session itself, as possibly null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TeldaRia.API.Client.Models
{
    public class UxNomadUploadSession
    {
        public UxNomadUploadSession()
        {
        }

        /// <summary>
        /// Each list argument is stored by reference, not copied, so items added to a caller's list
        /// after construction are included when this object is serialized. Every argument defaults
        /// to null.
        /// </summary>
        public UxNomadUploadSession(UxSession session = default(UxSession), IList<UxSessionFile> sessionFiles = default(IList<UxSessionFile>), IList<UxAudioDevice> audioDevices = default(IList<UxAudioDevice>), IList<UxAudioVerificationResult> audioVerificationResult = default(IList<UxAudioVerificationResult>), IList<UxCDRResult> cdrResults = default(IList<UxCDRResult>), IList<UxCPResult> cpResults = default(IList<UxCPResult>), IList<UxDOOCPass> doocPasses = default(IList<UxDOOCPass>), IList<UxIPCP> ipCps = default(IList<UxIPCP>), IList<UxIPVQ> ipVqs = default(IList<UxIPVQ>), IList<UxPESQResult> pesqResults = default(IList<UxPESQResult>), IList<UxPOLQAResult> polqaResults = default(IList<UxPOLQAResult>), IList<UxRFDataResult> rfResults = default(IList<UxRFDataResult>), IList<UxRTTMCP> rttmCps = default(IList<UxRTTMCP>), IList<UxRTTMVQ> rttmVqs = default(IList<UxRTTMVQ>), IList<UxTestDevice> testDevices = default(IList<UxTestDevice>), IList<UxVQCycle> vqCycle = default(IList<UxVQCycle>), IList<UxDelayCycles> delayCycles = default(IList<UxDelayCycles>))
        {
            this.Session = session;
            SessionFiles = sessionFiles;
            AudioDevices = audioDevices;
            AudioVerificationResult = audioVerificationResult;
            CdrResults = cdrResults;
            CpResults = cpResults;
            DoocPasses = doocPasses;
            IpCps = ipCps;
            IpVqs = ipVqs;
            PesqResults = pesqResults;
            PolqaResults = polqaResults;
            RfResults = rfResults;
            RttmCps = rttmCps;
            RttmVqs = rttmVqs;
            this.TestDevices = testDevices;
            VqCycle = vqCycle;
            DelayCycles = delayCycles;
        }

        /// <summary>
        /// Session is a single object, while every other member is a list. A session with no
        /// records of some kind can carry either an empty list or null for that kind.
        /// </summary>
        [JsonProperty(PropertyName = "session")]
        public UxSession Session { get; set; }

        [JsonProperty(PropertyName = "sessionFiles")]
        public IList<UxSessionFile> SessionFiles { get; set; }

        [JsonProperty(PropertyName = "audioDevices")]
        public IList<UxAudioDevice> AudioDevices { get; set; }

        /// <summary>
        /// The keys audioVerificationResult and vqCycle are singular even though they hold lists;
        /// the JSON names come from these attribute strings, not from the property names.
        /// </summary>
        [JsonProperty(PropertyName = "audioVerificationResult")]
        public IList<UxAudioVerificationResult> AudioVerificationResult { get; set; }

        [JsonProperty(PropertyName = "cdrResults")]
        public IList<UxCDRResult> CdrResults { get; set; }

        [JsonProperty(PropertyName = "cpResults")]
        public IList<UxCPResult> CpResults { get; set; }

        [JsonProperty(PropertyName = "doocPasses")]
        public IList<UxDOOCPass> DoocPasses { get; set; }

        [JsonProperty(PropertyName = "ipCps")]
        public IList<UxIPCP> IpCps { get; set; }

        [JsonProperty(PropertyName = "ipVqs")]
        public IList<UxIPVQ> IpVqs { get; set; }

        [JsonProperty(PropertyName = "pesqResults")]
        public IList<UxPESQResult> PesqResults { get; set; }

        [JsonProperty(PropertyName = "polqaResults")]
        public IList<UxPOLQAResult> PolqaResults { get; set; }

        [JsonProperty(PropertyName = "rfResults")]
        public IList<UxRFDataResult> RfResults { get; set; }

        [JsonProperty(PropertyName = "rttmCps")]
        public IList<UxRTTMCP> RttmCps { get; set; }

        [JsonProperty(PropertyName = "rttmVqs")]
        public IList<UxRTTMVQ> RttmVqs { get; set; }

        [JsonProperty(PropertyName = "testDevices")]
        public IList<UxTestDevice> TestDevices { get; set; }

        [JsonProperty(PropertyName = "vqCycle")]
        public IList<UxVQCycle> VqCycle { get; set; }

        [JsonProperty(PropertyName = "delayCycles")]
        public IList<UxDelayCycles> DelayCycles { get; set; }

    }
}
