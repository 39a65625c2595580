/*
 * Holds the runtime options of an audio quality run: MOS thresholds and correction switches,
 * null-MOS event detection, user event classifications, the audio server alias and auto-dial. It
 * is a plain property bag, and no setter checks its value.
 */
using Welsaro.Components.MVVM;

namespace Welsaro.Components.Tasks.AudioQuality.Model
{
    public class RuntimeSettings
    {
        public float UpperThreshold { get; set; }
        public float LowerThreshold { get; set; }
        public float AlertThreshold { get; set; }
        public bool MOSCorrectionEnabled { get; set; }
        public bool IsDelayMOSCorrectionEnabled { get; set; }
        
        // null MOS event detection handler
        public bool IsEventDetectionEnabled { get; set; }
        public uint NullMOSEventThreshold { get; set; }
        public string NullMOSEventText { get; set; }

        // User Even Classifications
        public DispatcherCollection<string> UserEventClassifications { get; set; }

        // Audio server
        public string AudioServerAlias { get; set; }

        // Automatically place a call without user input
        public bool AutoDialOnStart { get; set; }

        public RuntimeSettings()
        {
			
        }

        /// <summary>
        /// Sets only the three thresholds and MOS correction. The remaining properties keep their
        /// type defaults of false, zero or null, so UserEventClassifications starts out null.
        /// </summary>
        public RuntimeSettings(float upperThreshold, float lowerThreshold, float alertThreshold, bool mosCorrection)
        {
            UpperThreshold = upperThreshold;
            LowerThreshold = lowerThreshold;
            AlertThreshold = alertThreshold;
            MOSCorrectionEnabled = mosCorrection;
        }
    }
}
