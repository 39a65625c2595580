using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Miroria.Components.Shared;

namespace Welsaro.Components.Tasks.Delay.Model
{
    /// <summary>
    /// Chirp Task, this class is responsible for providing the control of the DelayTask lifecycle.
    /// Responsible for reading in data controlling and sending out measurements using a DelayAPI
    /// </summary>
    public class DelayTask : DelayTaskBase
    {
        #region Fields

        /// <summary>
        /// Progress poll period; the timer fires first after this delay and then repeats at the
        /// same interval.
        /// </summary>
        protected const int TIMER_DELAY_MS = 250;

        private MuseDelayAPI _delayAPI;
        private DelayMeasurementResult _delayMeasurementResult;
        private MeasurementMethod _measurementMethod;
        protected System.Threading.Timer _progressTimer;

        #endregion

        #region Constructors

        public DelayTask(DelayTaskDescriptor taskDescriptor)
            : base(taskDescriptor)
        {
            LogTo = LogManager.GetLogger(string.Format("{0} ", GetType()));
        }

        #endregion

        #region Properties

        protected ILog LogTo
        {
            get; private set;
        }

        #endregion

        protected override void StartTimer()
        {
            // Runs on a thread-pool thread, in parallel with the blocking MeasureDelay call.
            _progressTimer = new System.Threading.Timer(ProgressTimerCallback, null,
                                TIMER_DELAY_MS, TIMER_DELAY_MS);
        }

        protected override void Prime()
        {
        }

        /// <summary>
        /// Resets measurements associated wtih the Muse DelayAPI
        /// </summary>
        protected override void ResetMeasurements()
        {
            // Device calls:
            // - ResetProgress
            // - CancelMeasurement
            // With these calls in place, all long running operations
            // within the muse device are stopped.
            try
            {
                LogTo.Info("Resetting delay API measurements");

                // ReSharper disable once CompareNonConstrainedGenericWithNull
                if (_delayAPI != null)
                {
                    // Cancelling first lets a thread blocked in MeasureDelay return before the
                    // join below.
                    _delayAPI.ResetProgress();
                    _delayAPI.CancelMeasurement();
                }
            }
            catch (Exception ex)
            {
                LogTo.Error("Resetting Measurement", ex);
            }

            // The _delayThread and _progressTimer need to be disposed and
            // stopped to completion.  The API calls above ended the API's
            // role in the exchange, meaning the _progressTimer service call
            // will receive nothing back from the muse device.  The
            // _delayThread may, however, still be waiting for a response
            // from the muse device, but immediately should receive a
            // cancelled (DelayMeasurementStatus.Canceled) response, or it
            // will receive a Complete response, but either way, we'll join
            // the thread (with a timeout) before releasing the device.
            try
            {
                // ReSharper disable once CompareNonConstrainedGenericWithNull
                if (_progressTimer != null)
                {
                    _progressTimer.Dispose();
                }
            }
            catch (Exception ex)
            {
                LogTo.Error("Timer Dispose", ex);
            }

            try
            {
                // ReSharper disable once CompareNonConstrainedGenericWithNull
                if (_delayThread != null)
                {
                    // Waits at most 5 seconds; after that the device is closed even if the thread
                    // is still inside the native call.
                    _delayThread.Join(5000);
                }
            }
            catch (Exception ex)
            {
                LogTo.Error("DelayThread Join", ex);
            }

            // Calls into the hardware interface may throw; errors here are
            // logged and otherwise ignored so that the channels still get stopped.
            try
            {
                // ReSharper disable once CompareNonConstrainedGenericWithNull
                if (_delayAPI != null)
                {
                    // Repeated after the join so anything started meanwhile is stopped before the
                    // handle is closed.
                    _delayAPI.ResetProgress();
                    _delayAPI.CancelMeasurement();
                    _delayAPI.Close();
                    _delayAPI.Dispose();
                    // Clearing the field makes the timer callback and level setters do nothing
                    // from now on.
                    _delayAPI = null;
                }
            }
            catch (Exception ex)
            {
                LogTo.Error("Reset, CancelMessagure, Close, Dispose", ex);
            }

            try
            {
                foreach (DelayTaskChannel channel in Channels)
                {
                    // Inner try so one failing channel does not stop the rest from being stopped.
                    try
                    {
                        channel.Stop();
                    }
                    catch (Exception ex)
                    {
                        LogTo.Error("Stops Channels", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                LogTo.Error("Resetting delay", ex);
            }
        }

		/// <summary>
		/// Loads a device for use with the task
		/// </summary>
		protected override void LoadDevice()
		{
			// Extract the firmware from the embedded resources
			LibExtractor.ExtractFiles();

			// Releases any device left open by an earlier load before the next one is opened.
			if (_delayAPI != null)
			{
				_delayAPI.Close();
			}

            List<MuseDeviceIdentifier> muses = MuseDelayAPI.EnumerateMuseDevices();

			if (muses.Count <= 0)
			{
                throw new Exception("Failed to find Welsaro hardware");
			}

			_delayAPI = new MuseDelayAPI();

			// Open and initialize the device
			try
			{
                // Always takes the first enumerated device, even when more than one is connected.
                if (!_delayAPI.Open(muses.First()))
				{
					throw new Exception("Failed to open hardware");
				}

			    if (!_delayAPI.LoadFirmware())
			    {
			        throw new Exception("Failed to load device firmware");
			    }

			    if (!_delayAPI.InitializeMeasurement())
                {
                    throw new Exception("Failed to initialize device");
                }
			}
			catch (Exception ex)
			{
                LogTo.Error("Failed to load device", ex);
                // Closes the handle on any failure so the device is not left open; the exception
                // is then rethrown.
                _delayAPI.Close();
                throw;
			}
		}

        protected override void ResetProgress()
        {
            // No null check: LoadDevice must have succeeded before this is called.
            _delayAPI.ResetProgress();
        }

        protected override void SetOutputLevel(byte outputLevel)
        {
            if (_delayAPI != null)
            {
                // Output level is applied to the source channel, which plays the signal.
                _delayAPI.SetOutputLevel(SourceChannelIndex, outputLevel);
            }
        }

        protected override void SetInputLevel(byte inputLevel)
        {
            if (_delayAPI != null)
            {
                // Input level is applied to the destination channel, which records the signal.
                _delayAPI.SetInputLevel(DestinationChannelIndex, inputLevel);
            }
        }

        protected override void SetOutputLevelByChannelIndex(int channelIndex, byte level)
        {
            if (_delayAPI != null)
            {
                _delayAPI.SetOutputLevel(channelIndex, level);
            }
        }

        protected override void SetInputLevelByChannelIndex(int channelIndex, byte level)
        {
            if (_delayAPI != null)
            {
                _delayAPI.SetInputLevel(channelIndex, level);
            }
        }

        public override void Pause()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Runs a single sample with 10 ms spacing and no subtraction, leaving the raw result in
        /// the shared field.
        /// </summary>
        protected override void HackMeasureDelay()
        {
            // Start runs this before LoadDevice opens the device; without one there is nothing to measure.
            if (_delayAPI == null)
            {
                return;
            }

            _delayAPI.MeasureDelay(SourceChannelIndex, DestinationChannelIndex, 1, 10, _taskDescriptor.Threshold / 200.0, _measurementMethod, 0);
            _delayMeasurementResult = _delayAPI.GetMeasurementResult(1);
        }

        /// <summary>
        /// Handles the notification when the progress timer has ticked
        /// </summary>
        /// <param name="data">The data passed to the notification callback</param>
        protected override void ProgressTimerCallback(Object data)
        {
            // The timer can still fire after a reset has cleared the API.
            if (_delayAPI == null)
            {
                return;
            }

			// Get and set the cycle progress on the model
			CycleProgress = _delayAPI.GetProgress();
		}

		/// <summary>
		/// Cancels an active delay measurement
		/// </summary>
		protected override void CancelDelayMeasurement()
		{
			if (_delayAPI != null)
			{
				try
				{
					// Cancel the delay measurement
					_delayAPI.CancelMeasurement();

					// Reset the progress
					_delayAPI.ResetProgress();
				}
				catch (Exception ex)
				{
					LogTo.Error("Exception when canceling delay measurement", ex);
				}
			}
		}

		/// <summary>
		/// Selects which delay measurement method to use, based on the method specified
		/// in the configuration
		/// </summary>
		protected override void SelectMeasurementMethod()
		{
			// Default used when the configured method matches none of the cases below.
			_measurementMethod = MeasurementMethod.SlidingWindow;

		    switch (_taskDescriptor.MeasurementMethod)
		    {
		        case DelayMeasurementMethod.SLIDING_WINDOW:
		            _measurementMethod = MeasurementMethod.SlidingWindow;
		            break;
		        case DelayMeasurementMethod.LEADING_EDGE:
		            _measurementMethod = MeasurementMethod.LeadingEdge;
		            break;
		        case DelayMeasurementMethod.TRAILING_EDGE:
		            _measurementMethod = MeasurementMethod.TrailingEdge;
		            break;
		    }

		    LogTo.InfoFormat("Measurement method: {0}", _measurementMethod);

			// Set the window threshold
			if (_delayAPI.WindowThreshold != _taskDescriptor.WindowThreshold)
			{
				_delayAPI.WindowThreshold = _taskDescriptor.WindowThreshold;
			}
            
			LogTo.InfoFormat("Window threshold: {0}", _delayAPI.WindowThreshold);
		}

		/// <summary>
		/// Executes a new round of delay measurements
		/// </summary>
		protected override void MeasureDelay()
		{
			// Threshold is scaled by 1/200, e.g. a configured 50 becomes 0.25; the final 0 is the
			// minimum delay.
			_delayAPI.MeasureDelay(
				SourceChannelIndex,
				DestinationChannelIndex,
				_taskDescriptor.SamplesPerCycle,
				_taskDescriptor.SampleSpacingMs,
				_taskDescriptor.Threshold / 200.0,
				_measurementMethod,
				0);

            // In the case where the user stops the delay task while the MeasureDelay
            // call is waiting for its return, don't bother trying to process any
            // results.
			if (!_isRunning)
			{
				return;
			}

			LogTo.Info("Retrieving results from API");

			_delayMeasurementResult = _delayAPI.GetMeasurementResult(_taskDescriptor.SamplesPerCycle);

		    for (int i = 0; i < _delayMeasurementResult.Delays.Count(); ++i)
		    {
                // Applied to every sample of the cycle, e.g. 1500 with a constant of 100 gives
                // 1400.
                _delayMeasurementResult.Delays[i] -= _taskDescriptor.DelaySubtractionConstant;
		    }
		}

		/// <summary>
		/// Processes the results of the delay measurement
		/// </summary>
		protected override List<DelayResultMessage> ProcessDelayResults()
		{
			var resultsMessages = new List<DelayResultMessage>();
			LogTo.InfoFormat("Result status: {0}", _delayMeasurementResult.Status);

			// Only a successful cycle produces per-sample messages and real statistics.
			if (_delayMeasurementResult.Status == DelayMeasurementStatus.Success)
			{
				int measurementNumber = 1;

				foreach (double delay in _delayMeasurementResult.Delays)
				{
					var result = new DelayResultMessage(
						new MessageHeader(
                            (uint)_taskDescriptor.SourceChannelIndex,
                            SharedCompnentInfo.Instance.NomadDateTimeUtc),
						(uint)SourceChannelIndex,
						(uint)SourceChannel.OutputLevel,
						(uint)DestinationChannelIndex,
						(uint)DestinationChannel.InputLevel,
						(uint)CurrentCycle,
						(uint)(measurementNumber++),
						(float)delay
					);

					resultsMessages.Add(result);
				}

				var stats = new DelayCycleStatsMessage(
					new MessageHeader(
                            (uint)_taskDescriptor.SourceChannelIndex,
                            SharedCompnentInfo.Instance.NomadDateTimeUtc),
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
					_taskDescriptor.MeasurementMethod
				);

				Channel.AddCycle(new CycleResult(resultsMessages, stats));
				LastStatsMessage = stats;
			}
			else
			{
                // Default for any status not mapped below.
                DelayCycleResult measurementStatus = DelayCycleResult.BAD_SIGNAL;

                switch (_delayMeasurementResult.Status)
                {
                    case DelayMeasurementStatus.Incomplete:
                        measurementStatus = DelayCycleResult.INCOMPLETE;
                        break;

                    case DelayMeasurementStatus.HighSignal:
                        measurementStatus = DelayCycleResult.HIGH_SIGNAL;
                        break;

                    case DelayMeasurementStatus.LowSignal:
                        measurementStatus = DelayCycleResult.LOW_SIGNAL;
                        break;

                    case DelayMeasurementStatus.BadSignal:
                        measurementStatus = DelayCycleResult.BAD_SIGNAL;
                        break;

                    case DelayMeasurementStatus.MuseIOError:
                        measurementStatus = DelayCycleResult.IO_ERROR;
                        break;

                    case DelayMeasurementStatus.SysError:
                        measurementStatus = DelayCycleResult.SYS_ERROR;
                        break;

                    case DelayMeasurementStatus.FileReadError:
                        measurementStatus = DelayCycleResult.FILE_READ_ERROR;
                        break;

                    case DelayMeasurementStatus.FileNotFound:
                        measurementStatus = DelayCycleResult.FILE_NOT_FOUND;
                        break;

                    case DelayMeasurementStatus.Canceled:
                        measurementStatus = DelayCycleResult.CANCELED;
                        break;
                }

                // Failed cycles report zero for every delay statistic; noise and signal levels are
                // still reported.
                var stats = new DelayCycleStatsMessage(
					new MessageHeader(
                            (uint)_taskDescriptor.SourceChannelIndex,
                            SharedCompnentInfo.Instance.NomadDateTimeUtc),
					(uint)SourceChannelIndex,
					(uint)SourceChannel.OutputLevel,
					(uint)DestinationChannelIndex,
					(uint)DestinationChannel.InputLevel,
					(uint)CurrentCycle,
					(uint)_taskDescriptor.SamplesPerCycle,
					(float)0, // mean
					(float)_delayMeasurementResult.NoiseFloorDb,
					(float)_delayMeasurementResult.SignalDb,
					(float)0, // std dev
					(float)0, // min
					(float)0, // max
					(float)0, // median
					measurementStatus,
					_taskDescriptor.MeasurementMethod
				);

				// A failed cycle carries no per-sample results, and an empty list is returned.
				Channel.AddCycle(new CycleResult(null, stats));
				LastStatsMessage = stats;
				LastResults = null;
			}

            return resultsMessages;
		}
    }
}
