/*
 * SendCommand records each command and raises MessageToChannel with it. It then replays, through
 * MessageFromChannel, every scripted line whose key the command starts with, all synchronously on
 * the caller's thread, and returns true. Push raises one line without any command, for events the
 * module sends unasked. WaitFor is the polling helper both module tests import statically.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework.Devices;
using Xunit;

namespace Welsaro.Tests.BTModule
{
    /// <summary>
    /// Stands in for the serial channel of a hands-free module: each command is recorded and
    /// answered with the lines the test scripted for its prefix, the way the module answers.
    /// </summary>
    internal class ScriptedBluetoothChannel : IBluetoothChannel
    {
        /// <summary>
        /// Keys are matched as prefixes, so "DO CALL NUMBER 5551234" replays the "DO CALL NUMBER"
        /// lines. A command matching several keys replays the lines of all of them, and a command
        /// matching none gets no reply.
        /// </summary>
        public readonly Dictionary<string, string[]> Answers = new Dictionary<string, string[]>();
        /// <summary>
        /// Commands are added under a lock; the tests read the list after the calls they check.
        /// </summary>
        public readonly List<string> Commands = new List<string>();

        public event EventHandler<GenericEventArgs<string>> MessageFromChannel;
        public event EventHandler<GenericEventArgs<string>> MessageToChannel;
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<ChannelEventArgs> Overdrive;
        public event EventHandler<ChannelEventArgs> Overrun;
        public event EventHandler<ChannelEventArgs> Underrun;
        public event EventHandler<EventArgs> HangupToneDetected;

        public bool SendCommand(string command)
        {
            lock (Commands) Commands.Add(command);
            MessageToChannel?.Invoke(this, new GenericEventArgs<string>(command));
            // Lines go out in the script's order, each one through Push, so the device sees them
            // as if the module had answered.
            foreach (var line in Answers.Where(a => command.StartsWith(a.Key)).SelectMany(a => a.Value)) Push(line);
            return true;
        }

        public void Push(string line)
        {
            MessageFromChannel?.Invoke(this, new GenericEventArgs<string>(line));
        }

        public static void WaitFor(Func<bool> condition, string what)
        {
            // SpinUntil polls the condition for up to 10000 ms and returns false on timeout, which
            // fails the test with the step's name.
            Assert.True(SpinWait.SpinUntil(condition, 10000), "timed out waiting for " + what);
        }

        /// <summary>
        /// Always ready for a command; the remaining members are inert, holding set values or
        /// returning null, zero or defaults.
        /// </summary>
        public bool CanAcceptCommand() { return true; }
        public void UpdateBluetoothState(BluetoothDeviceState newState) { }
        public void InitializeBT() { }
        public void StopBT() { }
        public void PlayDTMF(string dtmfString) { }
        public void PlaySourceFile(bool enable) { }
        public void Record(bool enable) { }
        public void Initialize() { }
        public void Stop() { }
        public double GetWidebandRatio() { return 0; }

        public int InputSampleSizeBits { get; set; }
        public int OutputSampleSizeBits { get; set; }
        public IBluetoothModule BluetoothModule { get; set; }
        public string RemoteBTAddress { get; set; }
        public string LinkKey { get; set; }
        public int HFPVersion { get; set; }
        public int ChannelIndex { get; set; }
        public int InputLevel { get; set; }
        public int OutputLevel { get; set; }
        public bool IsMDMEnabled { get; set; }
        public bool IsEnabled { get; set; }
        public string DisplayName { get; set; }
        public string SourceFilePath { get; set; }
        public string RecordFilePath { get; set; }
        public bool HasVariableAudioInterface { get { return false; } }
        public AudioInterface HardwareAudioInterface { get; set; }
        public IAudioCaptureBuffer CaptureBuffer { get { return null; } }
        public bool IsToneDetectionEnabled { get; set; }
        public ToneDetectionConfig ToneDetectionConfig { get { return null; } }
        public IAudioDevice AudioDevice { get { return null; } }
        public AudioSampleRate SampleRate { get { return default(AudioSampleRate); } }
    }
}
