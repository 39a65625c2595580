/*
 * Splits a flat logger list into four voice quality channels with logical indices 0 to 3, each
 * choosing its own loggers from the full list.
 */
using System.Collections.Generic;

using Welsaro.Components.TaskFramework.Channels;

namespace Welsaro.Nomad.ReportGenerator
{
    public class VoiceQualityReport
    {

        #region Constructors

        public VoiceQualityReport(List<TaskChannelLogger> loggers)
        {
            InitChannels(loggers);
        }

        #endregion

        #region Public Properties

        public List<VoiceQualityChannel> Channels { get; private set; }

        #endregion

        #region Private Methods

        private void InitChannels(List<TaskChannelLogger> loggers)
        {
            // Each channel scans every logger, so a logger on index 0 to 3 lands in exactly one
            // channel, and one on index 4 or above appears in none.
            Channels = new List<VoiceQualityChannel>()
			{
				new VoiceQualityChannel(loggers, 0),
				new VoiceQualityChannel(loggers, 1),
				new VoiceQualityChannel(loggers, 2),
				new VoiceQualityChannel(loggers, 3)
			};
        }

        #endregion
    }
}
