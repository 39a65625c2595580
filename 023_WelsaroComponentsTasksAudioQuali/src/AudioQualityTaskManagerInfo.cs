/*
 * Carries the input that AudioQualityTaskManager.CreateTasks turns into tasks: the channel
 * descriptors, the audio server and landline settings, the runtime settings and the scoring key.
 * The constructor assigns a fresh session GUID and a fresh campaign GUID, plus empty runtime
 * settings, so a new instance is usable without further setup, and callers can overwrite any of
 * these.
 */
using System;
using System.Collections.Generic;
using Welsaro.Components.AudioServer;
using Welsaro.Components.GPS;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.OLSClient;
using Welsaro.Components.Tasks.AudioQuality.Model;

namespace Welsaro.Components.Tasks.AudioQuality
{
    public class AudioQualityTaskManagerInfo
    {
        #region Constructors

        public AudioQualityTaskManagerInfo()
        {
            ChannelDescriptors = new List<AudioQualityChannelDescriptor>();
            SessionGuid = Guid.NewGuid();
            CampaignGuid = Guid.NewGuid();
            RuntimeSettings = new RuntimeSettings();
        }

        #endregion

        #region Properties

        public AudioServerInfo AudioServerInfo { get; set; }
        /// <summary>
        /// The private setter fixes the list instance. Entries are added through the Add methods,
        /// which append in call order and check for neither duplicates nor null.
        /// </summary>
        public List<AudioQualityChannelDescriptor> ChannelDescriptors { get; private set; }

        public TelephonySettings LandlineSettings { get; set; }

        public Guid SessionGuid { get; set; }

        public Guid CampaignGuid { get; set; }

        public object ScoringLock { get; set; }

        public RuntimeSettings RuntimeSettings { get; set; }

        public string PKey { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// A null sequence throws when the foreach begins, and descriptors added before an
        /// exception stay in the list.
        /// </summary>
        public void AddChannelDescriptors(IEnumerable<AudioQualityChannelDescriptor> descriptors)
        {
            foreach (var descriptor in descriptors)
            {
                AddChannelDescriptor(descriptor);
            }
        }

        public void AddChannelDescriptor(AudioQualityChannelDescriptor descriptor)
        {
            ChannelDescriptors.Add(descriptor);
        }

        #endregion
    }
}
