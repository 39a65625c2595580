/*
 * Wraps a Bluetooth device and the device it exposes for delay measurement, with two manual-reset
 * events that a channel-event handler signals when the device reports preload done or output done.
 * The constructor checks the chirp file's duration and warns the user if it is not positive, but
 * construction still completes. Both events start unsignaled and, once set, stay signaled until
 * something resets them.
 */
using log4net;
using Welsaro.Components.MVVM.Classes;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Tasks;
using Miroria.Components.Shared;
using System.IO;
using System.Reflection;
using System.Runtime;
using System.Threading;
using System.Windows;

namespace Welsaro.Components.Tasks.Delay.Model
{   
    public class HydraDelayTask
    {
        private Miroria.Components.Hardware.Source.NomadBluetoothDevice _hydraBluetoothDevice;
        private Miroria.Components.Hardware.Source.NomadDevice _hydraDevice;
        
        protected ILog Log { get; private set; }

        private readonly ManualResetEvent _outputDoneEvent = new ManualResetEvent(false);
        private readonly ManualResetEvent _preloadEvent = new ManualResetEvent(false);

        private const int MaxDelay = 1000;

        public HydraDelayTask(DelayTaskDescriptor taskDescriptor, Miroria.Components.Hardware.Source.NomadBluetoothDevice hydraBluetoothDevice)
        {
            _hydraBluetoothDevice = hydraBluetoothDevice;
            _hydraDevice = _hydraBluetoothDevice.NomadDevice;

            // A duration of zero or less is taken to mean the chirp file is missing or unreadable;
            // the message box only warns and does not stop construction.
            if (_hydraDevice.GetDelayMeasurementChirpDuration(_hydraDevice.ChirpFileName) <= 0)
            {
                MessageBox.Show("Chirp file is missing or inaccessible.", "File Missing Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            Log = LogManager.GetLogger($"{GetType()} ");
        }

        /// <summary>
        /// The two checks are independent, so each event type signals only its own event, and any
        /// other event type is ignored.
        /// </summary>
        private void HydraDeviceOnOutputChannelEventReceived(int channel, Miroria.Components.Hardware.Interfaces.OutputChannelEventType eventType)
        {
            if (eventType == Miroria.Components.Hardware.Interfaces.OutputChannelEventType.PreloadDone)
            {
                _preloadEvent.Set();
            }

            if (eventType == Miroria.Components.Hardware.Interfaces.OutputChannelEventType.OutputDone)
            {
                _outputDoneEvent.Set();
            }
        }
    }
}
