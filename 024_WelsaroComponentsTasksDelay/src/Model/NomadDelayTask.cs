/*
 * Supplies the Nomad-specific overrides of DelayTaskBase for one delay measurement cycle: setting
 * channel levels, optionally priming the source channel, calling the device's MeasureLocalDelay
 * and turning its result into messages. MeasureDelay stores its result in _delayMeasurementResult
 * and ProcessDelayResults reads it from there, so within a cycle the two must run in that order. A
 * progress timer adds to CycleProgress about a hundred times across the estimated cycle length
 * held in _duration. Cancellation goes through the _cancelMeasurement byte, which is handed by ref
 * to the device call. ResetMeasurements stops the timer, waits briefly for the delay thread and
 * stops every channel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework.Devices;
using Miroria.Components.Hardware.Interfaces;
using Miroria.Components.Hardware.Source;
using Miroria.Components.Shared;
using log4net;
using DelayMeasurementMethod = Miroria.Components.Hardware.Interfaces.DelayMeasurementMethod;
using HardwareDelayStatus = Miroria.Components.Hardware.Interfaces.DelayMeasurementStatus;

namespace Welsaro.Components.Tasks.Delay.Model
{
    public class NomadDelayTask : DelayTaskBase
    {
        /// <summary>
        /// Margin added to the estimated cycle length in _duration, which the progress timer reads
        /// as milliseconds.
        /// </summary>
        private const int MaxDelay = 1000;

        protected ILog LogTo { get; private set; }
        /// <summary>
        /// Cancel flag, 0 while a measurement runs and 1 after CancelDelayMeasurement; it is passed
        /// by ref to MeasureLocalDelay and checked afterwards to log whether the run was stopped
        /// externally.
        /// </summary>
        private byte _cancelMeasurement;
        private DelayMeasurementMethod _delayMeasurementMethod;
        /// <summary>
        /// Latest device result, written by MeasureDelay or HackMeasureDelay and read by
        /// ProcessDelayResults.
        /// </summary>
        private Miroria.Components.Hardware.Interfaces.DelayMeasurementResult _delayMeasurementResult;
        /// <summary>
        /// Estimated length of one cycle, computed once in the constructor; StartTimer divides it
        /// by 100 to get the tick interval.
        /// </summary>
        private double _duration;
        /// <summary>
        /// Set by NomadDeviceOnOutputChannelEventReceived; Prime blocks on this event and on
        /// _preloadEvent.
        /// </summary>
        private readonly ManualResetEvent _outputDoneEvent = new ManualResetEvent(false);
        private readonly ManualResetEvent _preloadEvent = new ManualResetEvent(false);
        private NomadBluetoothDevice _nomadluetoothDevice;
        private NomadDevice _nomadDevice;
        private System.Timers.Timer _progressTimer;

        public NomadDelayTask(DelayTaskDescriptor taskDescriptor, NomadBluetoothDevice nomadBluetoothDevice)
            : base(taskDescriptor)
        {
            _nomadluetoothDevice = nomadBluetoothDevice;
            _nomadDevice = _nomadluetoothDevice.NomadDevice;
            SetPowerOnChannels(taskDescriptor);
            // A non-positive chirp duration is treated as a missing or unreadable chirp file; the
            // message box only informs the user, and construction carries on with whatever
            // duration was returned.
            if (_nomadDevice.GetDelayMeasurementChirpDuration(_nomadDevice.ChirpFileName) <= 0)
            {
                MessageBox.Show("Chirp file is missing or inaccessible.", "File Missing Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            // Each sample costs one chirp plus the spacing, and MaxDelay is added as margin: for
            // example 5 samples, a chirp duration of 200 and a spacing of 1000 give 5 * (200 +
            // 1000) + 1000 = 7000.
            _duration = _taskDescriptor.SamplesPerCycle * (_nomadDevice.GetDelayMeasurementChirpDuration(_nomadDevice.ChirpFileName) + _taskDescriptor.SampleSpacingMs) + MaxDelay;
            // LogTo is assigned last, so nothing earlier in the constructor may log through it;
            // the logger is named after the runtime type.
            this.LogTo = LogManager.GetLogger(string.Format("{0} ", GetType()));
        }

        private void SetPowerOnChannels(DelayTaskDescriptor taskDescriptor)
        {
            // Both ports are powered only when SharedCompnentInfo.IsKarken is true; otherwise port
            // power is left unchanged.
            if (SharedCompnentInfo.IsKarken)
            {
                _nomadDevice.SetPortPower(taskDescriptor.SourceChannelIndex, true);
                _nomadDevice.SetPortPower(taskDescriptor.DestinationChannelIndex, true);
            }
        }

        protected override void StartTimer()
        {
            // One tick per hundredth of _duration, so CycleProgress reaches about 100 over a full
            // cycle; a _duration of 7000 gives a 70 ms interval. Without a SynchronizingObject,
            // Elapsed runs on a thread-pool thread, and each call creates a new timer.
            _progressTimer = new System.Timers.Timer(_duration / 100);
            _progressTimer.Elapsed += (sender, args) => ProgressTimerCallback(args);
            _progressTimer.Start();
        }

        protected override void LoadDevice()
        {

        }

        protected override void ResetProgress()
        {
            CycleProgress = 0;
        }

        /// <summary>
        /// Plays the primer file once on the source channel before measuring, and only for the Wideband
        /// interface; a missing file just skips priming.
        /// </summary>
        protected override void Prime()
        {
            // A relative path, so it resolves against the process's current directory, not the
            // assembly folder.
            const string delayChirpFile = ".\\Audio Files\\delayprimer.wav";
            // The file check comes before the interface check, so a missing file is logged even
            // when the interface is not Wideband.
            if (!File.Exists(delayChirpFile))
            {
                LogTo.Error("delayprimer.wav is missing");
                return;
            }
            if (_taskDescriptor.AudioInterface != AudioInterface.Wideband)
            {
                return;
            }
            // Both events are reset before subscribing, so a signal left over from an earlier
            // prime cannot release the waits below.
            _preloadEvent.Reset();
            _outputDoneEvent.Reset();
            // Subscribing before the preload call ensures that a PreloadDone raised during the
            // call is not missed.
            _nomadDevice.OutputChannelEventReceived += NomadDeviceOnOutputChannelEventReceived;
            _nomadDevice.PreLoadSourceFile(_taskDescriptor.SourceChannelIndex, delayChirpFile, -1);
            // Output starts only once the preload is confirmed within 15 seconds, and the output
            // then gets up to 30 seconds; a timeout is only logged, and priming ends without an
            // error either way.
            if (_preloadEvent.WaitOne(15000))
            {
                _nomadDevice.StartOutput(_taskDescriptor.SourceChannelIndex);
                if (!_outputDoneEvent.WaitOne(30000))
                {
                    LogTo.Debug("Failed to receive output event when priming delay task");
                }
            }
            else
            {
                LogTo.Debug("Failed to receive preload event when priming delay task");
            }
            // The handler is removed on every path past the interface check, so repeated primes do
            // not stack handlers.
            _nomadDevice.OutputChannelEventReceived -= NomadDeviceOnOutputChannelEventReceived;
        }



        /// <summary>
        /// Sets the matching event for PreloadDone or OutputDone and ignores other event types; the
        /// channel argument is not checked, so an event from any channel releases the waits in
        /// Prime.
        /// </summary>
        private void NomadDeviceOnOutputChannelEventReceived(int channel, OutputChannelEventType eventType)
        {
            if (eventType == OutputChannelEventType.PreloadDone)
            {
                _preloadEvent.Set();
            }
            if (eventType == OutputChannelEventType.OutputDone)
            {
                _outputDoneEvent.Set();
            }
        }

        protected override void ResetMeasurements()
        {
            // Stops the timer first, so no further progress ticks arrive while the rest of the
            // reset runs.
            if (_progressTimer != null)
            {
                _progressTimer.Stop();
                _progressTimer.Dispose();
            }
            if (_delayThread != null)
            {
                // Waits at most 5 seconds for the delay thread; the reset continues even if the
                // thread is still running afterwards.
                _delayThread.Join(5000);
            }
            try
            {
                foreach (var channel in Channels)
                {
                    // Each channel is stopped inside its own try, so one failing Stop does not
                    // leave the remaining channels running; the outer catch also covers failures
                    // while enumerating Channels.
                    try
                    {
                        channel.Stop();
                    }
                    catch { }
                }
            }
            catch { }


        }

        protected override void SetOutputLevel(byte outputLevel)
        {
            LogTo.DebugFormat("Source Channel {0} set to {1}", SourceChannelIndex, _taskDescriptor.AudioInterface);
            // The analog interface is selected before the level is applied: Wideband passes true,
            // and any other interface passes false.
            _nomadDevice.SelectAnalogInterface(SourceChannelIndex, _taskDescriptor.AudioInterface == AudioInterface.Wideband);
            _nomadDevice.SetOutputLevel(SourceChannelIndex, outputLevel);
        }

        protected override void SetInputLevel(byte inputLevel)
        {
            LogTo.DebugFormat("Destination Channel {0} set to {1}", DestinationChannelIndex, _taskDescriptor.AudioInterface);
            // Same order as SetOutputLevel, applied to the destination channel.
            _nomadDevice.SelectAnalogInterface(DestinationChannelIndex, _taskDescriptor.AudioInterface == AudioInterface.Wideband);
            _nomadDevice.SetInputLevel(DestinationChannelIndex, inputLevel);
        }

        protected override void SetOutputLevelByChannelIndex(int channelindex, byte level)
        {
           // Unlike SetOutputLevel, this sets the level on the given channel without selecting an
           // analog interface; the device's return value is only logged.
           var result= _nomadDevice.SetOutputLevel(channelindex, level);
            LogTo.Debug("SetOutputLevel for Channel :"+channelindex + "Result: "+result);
        }

        protected override void SetInputLevelByChannelIndex(int channelindex, byte level)
        {
            var result = _nomadDevice.SetInputLevel(channelindex, level);
            LogTo.Debug("SetInputLevel for Channel :" + channelindex + "Result: " + result);
        }

        public override void Pause()
        {
            // Pausing is not available for this task, so every call throws.
            throw new NotSupportedException();
        }

        protected override void ProgressTimerCallback(object data)
        {
            // Called from the timer's Elapsed handler on a thread-pool thread; each tick adds one.
            CycleProgress++;
        }


        protected override void CancelDelayMeasurement()
        {
            LogTo.Debug("Cancelling delay measurement...");
            // Only sets the flag; MeasureLocalDelay received this field by ref, so it sees the
            // same storage, and MeasureDelay afterwards logs StoppedExternally when the flag is 1.
            _cancelMeasurement = 1;
        }

        /// <summary>
        /// Maps the task's method onto the hardware enum; any value not listed falls back to
        /// SlidingWindow.
        /// </summary>
        protected override void SelectMeasurementMethod()
        {
            _delayMeasurementMethod = DelayMeasurementMethod.SlidingWindow;
            switch (_taskDescriptor.MeasurementMethod)
            {
                case Messages.DelayMeasurementMethod.SLIDING_WINDOW:
                    _delayMeasurementMethod = DelayMeasurementMethod.SlidingWindow;
                    break;
                case Messages.DelayMeasurementMethod.LEADING_EDGE:
                    _delayMeasurementMethod = DelayMeasurementMethod.LeadingEdge;
                    break;
                case Messages.DelayMeasurementMethod.TRAILING_EDGE:
                    _delayMeasurementMethod = DelayMeasurementMethod.TrailingEdge;
                    break;
                case Messages.DelayMeasurementMethod.LEADING_EDGE_ABSOLUTE:
                    _delayMeasurementMethod = DelayMeasurementMethod.LeadingEdgeAbsolute;
                    break;
            }
            LogTo.Info("Measurement method: " + _delayMeasurementMethod);
        }

        /// <summary>
        /// Resets the cancel flag, measures SamplesPerCycle chirps between the source and
        /// destination channels, and adjusts every returned delay; the threshold is scaled by
        /// 1/200, so a descriptor value of 3 is passed as 0.015, and side tone rejection is passed
        /// as 0 when disabled.
        /// </summary>
        protected override void MeasureDelay()
        {
            // Initialize the cancellation flag
            _cancelMeasurement = 0;

            // Determine the side tone rejection duration
            int sideToneDuration = _taskDescriptor.IsSideToneRejectionEnabled ? _taskDescriptor.SideToneDuration : 0;

            // Log the delay measurement parameters
            LogTo.InfoFormat(
                "Delay Measurement Parameters:{0}Chirp File: {1}{0}Spacing: {2}{0}MeasurementCount: {3}{0}edgeThreshold: {4}{0}MeasurementMethod: {5}{0}MinimumDelay: {6}{0}Source Channel: {7}{0}Destination Channel: {8}{0}DelaySubtractionConstant: {9}{0}",
                Environment.NewLine,
                _nomadDevice.ChirpFileName,
                _taskDescriptor.SampleSpacingMs,
                _taskDescriptor.SamplesPerCycle,
                _taskDescriptor.Threshold / 200.0,
                _delayMeasurementMethod,
                sideToneDuration,
                SourceChannelIndex,
                DestinationChannelIndex,
                _taskDescriptor.DelaySubtractionConstant);

            // Perform the local delay measurement
            _delayMeasurementResult = _nomadDevice.MeasureLocalDelay(
                _nomadDevice.ChirpFileName,
                _nomadDevice.DmuFilterFileName,
                _taskDescriptor.SampleSpacingMs,
                _taskDescriptor.SamplesPerCycle,
                _taskDescriptor.Threshold / 200.0,
                _delayMeasurementMethod,
                sideToneDuration,
                SourceChannelIndex,
                DestinationChannelIndex,
                ref _cancelMeasurement,
                null);

            // Apply delay subtraction constant if it's not 0
            if (_taskDescriptor.DelaySubtractionConstant != 0)
            {
                // The constant is subtracted in place before ProcessDelayResults runs, so every
                // per-sample message and statistic uses the adjusted values.
                for (int i = 0; i < _delayMeasurementResult.Delays.Count(); i++)
                {
                    // For example, delays of 120.5 and 118.0 with a constant of 20 become 100.5
                    // and 98.0.
                    _delayMeasurementResult.Delays[i] -= _taskDescriptor.DelaySubtractionConstant;
                }
            }

            // Log the completion status of the measurement
            LogTo.InfoFormat(
                "Delay measurement {0}.",
                _cancelMeasurement == 1 ? "StoppedExternally" : "Completed");
        }

        /// <summary>
        /// On Success, builds one DelayResultMessage per delay plus a DelayCycleStatsMessage; on
        /// any other status, builds only a stats message. Either way the stats message goes to
        /// Channel.AddCycle and LastStatsMessage, and the returned list holds only the per-delay
        /// messages, so it is empty on failure.
        /// </summary>
        protected override List<DelayResultMessage> ProcessDelayResults()
        {
            var returnValue = new List<DelayResultMessage>();
            // Log the result status
            LogTo.Info("Result status: " + _delayMeasurementResult.Status);

            if (_delayMeasurementResult.Status == HardwareDelayStatus.Success)
            {
                // Samples are numbered from 1 within the cycle; the post-increment below passes
                // the current number and then advances it.
                int cycleCounter = 1;

                // Process each delay and create a DelayResultMessage
                foreach (var measuredDelay in _delayMeasurementResult.Delays)
                {
                    // Each message gets its own header, stamped with the Nomad's UTC time at the
                    // moment it is created.
                    var messageHeader = new MessageHeader((uint)_taskDescriptor.SourceChannelIndex, SharedCompnentInfo.Instance.NomadDateTimeUtc, false, 0, 0, 0);
                   
                    var delayResult = new DelayResultMessage(
                        messageHeader,
                        (uint)SourceChannelIndex,
                        (uint)SourceChannel.OutputLevel,
                        (uint)DestinationChannelIndex,
                        (uint)DestinationChannel.InputLevel,
                        (uint)CurrentCycle,
                        (uint)cycleCounter++,
                        (float)measuredDelay);

                    returnValue.Add(delayResult);
                }

                // Average, Min and Max below throw InvalidOperationException on an empty sequence,
                // so a Success result must carry at least one delay; the sample-count field
                // reports SamplesPerCycle, not the number of delays returned.
                var headerDelay = new MessageHeader((uint)_taskDescriptor.SourceChannelIndex, SharedCompnentInfo.Instance.NomadDateTimeUtc, false, 0, 0, 0);
                // Create a summary message for the successful delay measurement

                var cycleResult = new DelayCycleStatsMessage(
                    headerDelay,
                    (uint)SourceChannelIndex,
                    (uint)SourceChannel.OutputLevel,
                    (uint)DestinationChannelIndex,
                    (uint)DestinationChannel.InputLevel,
                    (uint)CurrentCycle,
                    (uint)_taskDescriptor.SamplesPerCycle,
                    (float)_delayMeasurementResult.Delays.Average(),
                    (float)_delayMeasurementResult.NoiseFloorDb,
                    (float)_delayMeasurementResult.SignalDb,
                    (float)GetStdDevDelays(_delayMeasurementResult.Delays),
                    (float)_delayMeasurementResult.Delays.Min(),
                    (float)_delayMeasurementResult.Delays.Max(),
                    (float)GetMedianDelay(_delayMeasurementResult.Delays),
                    DelayCycleResult.SUCCESS,
                    _taskDescriptor.MeasurementMethod);



                // Update channel statistics and last stats message
                Channel.AddCycle(new CycleResult(returnValue, cycleResult));
                // LastResults is not changed on the success path.
                LastStatsMessage = cycleResult;
            }
            else
            {
                // Handle the error cases and determine the appropriate cycle result
                DelayCycleResult measurementErrorCode = DelayCycleResult.INCOMPLETE;

                // Map the measurement status to the corresponding cycle result
                switch (_delayMeasurementResult.Status)
                {
                    // Some hardware statuses share a cycle result: IOError and MuseDisconnected
                    // both map to IO_ERROR, and both chirp-file statuses map to FILE_NOT_FOUND;
                    // any status not listed keeps INCOMPLETE.
                    case HardwareDelayStatus.Incomplete:
                        measurementErrorCode = DelayCycleResult.INCOMPLETE;
                        break;
                    case HardwareDelayStatus.Canceled:
                        measurementErrorCode = DelayCycleResult.CANCELED;
                        break;
                    case HardwareDelayStatus.IOError:
                        measurementErrorCode = DelayCycleResult.IO_ERROR;
                        break;
                    case HardwareDelayStatus.ChirpFileNotFound:
                        measurementErrorCode = DelayCycleResult.FILE_NOT_FOUND;
                        break;
                    case HardwareDelayStatus.ChirpFileReadError:
                        measurementErrorCode = DelayCycleResult.FILE_NOT_FOUND;
                        break;
                    case HardwareDelayStatus.MuseDisconnected:
                        measurementErrorCode = DelayCycleResult.IO_ERROR;
                        break;
                    case HardwareDelayStatus.MuseReset:
                        measurementErrorCode = DelayCycleResult.MUSE_RESET;
                        break;
                    case HardwareDelayStatus.BadSignal:
                        measurementErrorCode = DelayCycleResult.BAD_SIGNAL;
                        break;
                    case HardwareDelayStatus.HighSignal:
                        measurementErrorCode = DelayCycleResult.HIGH_SIGNAL;
                        break;
                    case HardwareDelayStatus.LowSignal:
                        measurementErrorCode = DelayCycleResult.LOW_SIGNAL;
                        break;
                    case HardwareDelayStatus.SysError:
                        measurementErrorCode = DelayCycleResult.SYS_ERROR;
                        break;
                    case HardwareDelayStatus.Success:
                        measurementErrorCode = DelayCycleResult.SUCCESS;
                        break;
                }

                // Average, standard deviation, min, max and median are all sent as 0; only the
                // noise floor and signal level come from the device.
                var headerDelay = new MessageHeader((uint)_taskDescriptor.SourceChannelIndex, SharedCompnentInfo.Instance.NomadDateTimeUtc, false, 0, 0, 0);

                // Create a summary message for the failed delay measurement
                var cycleResult = new DelayCycleStatsMessage(
                    headerDelay,
                    (uint)SourceChannelIndex,
                    (uint)SourceChannel.OutputLevel,
                    (uint)DestinationChannelIndex,
                    (uint)DestinationChannel.InputLevel,
                    (uint)CurrentCycle,
                    (uint)_taskDescriptor.SamplesPerCycle,
                    0,
                    (float)_delayMeasurementResult.NoiseFloorDb,
                    (float)_delayMeasurementResult.SignalDb,
                    0,
                    0,
                    0,
                    0,
                    measurementErrorCode,
                    _taskDescriptor.MeasurementMethod);

                // Update channel statistics and clear last results
                Channel.AddCycle(new CycleResult(null, cycleResult));
                LastStatsMessage = cycleResult;
                // LastResults is cleared only on this failure path.
                LastResults = null;
            }
            return returnValue;
        }


        /// <summary>
        /// Runs a single-sample measurement with a fixed 10 ms spacing, reusing the threshold,
        /// method, side tone and channels of MeasureDelay; it overwrites _delayMeasurementResult
        /// but applies no subtraction constant and logs nothing.
        /// </summary>
        protected override void HackMeasureDelay()
        {
            // Initialize the cancellation flag
            _cancelMeasurement = 0;

            // Determine the side tone rejection duration
            int sideToneDuration = _taskDescriptor.IsSideToneRejectionEnabled ? _taskDescriptor.SideToneDuration : 0;

            // Perform the local delay measurement
            _delayMeasurementResult = _nomadDevice.MeasureLocalDelay(
                _nomadDevice.ChirpFileName,
                _nomadDevice.DmuFilterFileName,
                10,
                1,
                _taskDescriptor.Threshold / 200.0,
                _delayMeasurementMethod,
                sideToneDuration,
                SourceChannelIndex,
                DestinationChannelIndex,
                ref _cancelMeasurement,
                null);

        }
    }
}
