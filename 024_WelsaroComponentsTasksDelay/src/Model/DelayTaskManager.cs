/*
 * Chooses which delay task implementation to run, based on the audio device, and forwards start
 * and stop to it. Start and Stop return quietly while Task is null, and Channels reads through
 * Task, so CreateTask has to run first.
 */
using Welsaro.Components.TaskFramework.Devices;
using Welsaro.Components.TaskFramework.Tasks;

namespace Welsaro.Components.Tasks.Delay.Model
{
    public class DelayTaskManager
    {
        public DelayTaskBase Task { get; private set; }
        public bool NeedsDevice { get; private set; }

        public System.Collections.Generic.IEnumerable<DelayTaskChannel> Channels { get { return this.Task.Channels; } }

        public void CreateTask(DelayTaskDescriptor taskDescriptor, IAudioDevice audioDevice)
        {
            // When the is-pattern matches, the task is built with the matched device and
            // NeedsDevice is false; any other device, including null, which is never matches, gets
            // a DelayTask and NeedsDevice true.
            if(!(audioDevice is Miroria.Components.Hardware.Source.NomadBluetoothDevice nomadBluetoothDevice))
            {
                NeedsDevice = true;
                Task = new DelayTask(taskDescriptor);
            }
            else
            {
                NeedsDevice = false;
                Task = new NomadDelayTask(taskDescriptor, nomadBluetoothDevice);
            }
        }
        
        public void Start(string logFilePath)
        {
            if (Task == null)
                return;

            Task.Start(logFilePath);
        }
        public void Stop()
        {
            if (Task == null)
                return;
            Task.Stop(true);
        }
    }
}
