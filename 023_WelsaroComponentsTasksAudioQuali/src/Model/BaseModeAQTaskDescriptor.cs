using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Tasks;

namespace Welsaro.Components.Tasks.AudioQuality.Model
{
    /// <summary>
    /// The base side of a mobile audio-quality task: plays the reference on the channel keyed to the
    /// mobile (MobileAQTaskDescriptor.GetComplimentaryTaskDescriptor makes it); BaseAQTask runs it.
    /// </summary>
    public class BaseModeAQTaskDescriptor : AQTaskDescriptor
    {
        public BaseModeAQTaskDescriptor()
        {
            TaskType = TaskType.AQ_BASE;
            AvailableExternalDevices = new ExternalDevice[] { ExternalDevice.LocalMobile, ExternalDevice.RemoteMobile };
        }
    }
}
