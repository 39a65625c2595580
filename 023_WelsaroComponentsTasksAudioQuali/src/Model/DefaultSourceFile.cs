using System.IO;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework.Devices;

namespace Welsaro.Components.Tasks.AudioQuality.Model
{
    /// <summary>
    /// The reference recording a task sources by default, in the "Audio Files" folder beside the
    /// assembly: narrowband_ref.wav at 8 kHz; above that, for POLQA the super-wideband reference
    /// recorded at the rate (swb_ref_16kHz.wav, swb_ref_48kHz.wav …), for PESQ wideband_ref.wav.
    /// </summary>
    public class DefaultSourceFile
    {
        private readonly AudioSampleRate _sampleRate;

        public DefaultSourceFile(AudioSampleRate sampleRate)
        {
            _sampleRate = sampleRate;
        }

        public string WhenScoringWith(ScoreModel model)
        {
            string name;
            if (_sampleRate <= AudioSampleRate.Rate8kHz)
                name = "narrowband_ref.wav";
            else if (model == ScoreModel.P862)
                name = "wideband_ref.wav";
            else
                name = string.Format("swb_ref_{0}kHz.wav", (uint)_sampleRate / 1000);
            return Path.Combine(FileHelpers.GetAssemblyDirectory().FullName, "Audio Files", name);
        }
    }

    public static class AudioSampleRateExtensions
    {
        public static DefaultSourceFile DefaultSourceFile(this AudioSampleRate sampleRate)
        {
            return new DefaultSourceFile(sampleRate);
        }
    }
}
