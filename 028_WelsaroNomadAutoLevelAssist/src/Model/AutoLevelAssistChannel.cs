using log4net;
using Welsaro.Components.Messages;
using Welsaro.Components.MVVM;
using Welsaro.Components.Tasks.AudioQuality;
using Welsaro.Components.TaskFramework.Devices;
using System;

namespace Welsaro.Nomad.AutoLevelAssist.Model
{
	/// <summary>
	/// Handler to run through the auto-level assist cycles for downlink and uplink on each of the assigned audio quality
	/// channels.
	/// </summary>
	public class AutoLevelAssistChannel : ViewModelBase
	{
		#region Member Variables

		private bool _downlinkOverdrive;
		private bool _isDownlinkDone;
		
		// If we ended up starting the cycle, we are running, if not we are not
		private bool _isRunning;
		private bool _isUplinkDone;

		#endregion

		#region Accessors

		public IAudioQualityChannel AudioQualityChannel { get; private set; }

		public uint ChannelIndex { get; private set; }

		// Results for the channel
		public AutoLevelAssistResult Result { get; private set; }

		// Algorithm for downlink
		public DownlinkAutoLevelAlgorithm DownlinkAlgorithm { get; private set; }

		// Algorithm for uplink
		public UplinkAutoLevelAlgorithm UplinkAlgorithm { get; private set; }

		// Flag to know when we are actually done
		public bool IsDone { get; private set; }

		// This is set to true if an uplink score came in without a result
		public bool MissedUplinkScore { get; private set; }

		// Saved input level in case the user cancels
		public int SavedInputLevel { get; private set; }

		// Saved output level in case the user cancels
		public int SavedOutputLevel { get; private set; }

		#endregion

		#region Events

		// When all done, this handler is called
		public event EventHandler Done;

		// This event is triggered when we miss an uplink score
		public event EventHandler MissedUplink;

		// When we get a score on either uplink /downlink, then this is called
		public event EventHandler CycleDone;

		#endregion

		/// <summary>
		/// Constructor of this channel object, called from the manager
		/// </summary>
		/// <param name="aqChannel">Audio Quality Task Channel to associate with this object</param>
		public AutoLevelAssistChannel(IAudioQualityChannel aqChannel)
		{
			// Update the variables
			// Make sure to handle the AQ Score events
			AudioQualityChannel = aqChannel;
			AudioQualityChannel.OnDownlinkScore += OnDownlinkScore;
			AudioQualityChannel.OnUplinkScore += OnUplinkScore;

			// Save the levels while we are at it...
			SavedInputLevel = AudioQualityChannel.AudioChannel.InputLevel;
			SavedOutputLevel = AudioQualityChannel.AudioChannel.OutputLevel;

			// Clear the AQ statistics to start off
			AudioQualityChannel.DownlinkStats.Initialize();
			AudioQualityChannel.UplinkStats.Initialize();

			// Update both the result and algorithm objects
			ChannelIndex = AudioQualityChannel.LogicalChannelIndex;
			Result = new AutoLevelAssistResult(this);
			DownlinkAlgorithm = new DownlinkAutoLevelAlgorithm(this);
			DownlinkAlgorithm.Done += OnDownlinkDone;
			UplinkAlgorithm = new UplinkAutoLevelAlgorithm(this);
			UplinkAlgorithm.Done += OnUplinkDone;

			// The logger name carries the logical channel index so log output from parallel
			// channels can be told apart.
			LogTo = LogManager.GetLogger($"{GetType()} {AudioQualityChannel.LogicalChannelIndex}");
		}

		protected ILog LogTo { get; private set; }

		#region Methods

		/// <summary>
		/// Start the processing for this channel
		/// </summary>
		public void Start()
		{
			// Don't start if we are already running
			if (_isRunning)
			{
				return;
			}

			// Update the flag so that we can process messages coming in
			// and subscribe to the overdrive events to processing those
			_isRunning = true;
			// Overdrive is subscribed only while running and removed in Stop; the score handlers
			// stay subscribed for the object's lifetime and rely on _isRunning to ignore input.
			AudioQualityChannel.AudioChannel.Overdrive += OnAudioChannelOverdrive;
		}

		/// <summary>
		/// Stop the test (for when its done or the user cancels it) 
		/// </summary>
		public void Stop(bool userCancelled)
		{
			// Don't need to stop if not running
			if (!_isRunning)
			{
				return;
			}

			// Flag to not process anything
			_isRunning = false;

			// If the user cancelled, restore the levels to before we started
			if (userCancelled)
			{
				AudioQualityChannel.AudioChannel.InputLevel = SavedInputLevel;
				AudioQualityChannel.AudioChannel.OutputLevel = SavedOutputLevel;
			}

			// Unsubscribe to overdrive events, which we won't be needing anymore
			// And then notify observers that we are done
			AudioQualityChannel.AudioChannel.Overdrive -= OnAudioChannelOverdrive;
			OnDone();
		}

		/// <summary>
		/// Update the input level on the channel (used as input level changes)
		/// </summary>
		/// <param name="newLevel"></param>
		public void UpdateInputLevel(uint newLevel)
		{
			// Not needed if we are not running
			if (!_isRunning)
			{
				return;
			}

			// Don't assign if the level hasn't changed
			if ((int) newLevel != AudioQualityChannel.AudioChannel.InputLevel)
			{
				LogTo.InfoFormat("Updating input level on channel {0}: {1}", ChannelIndex, newLevel);
				AudioQualityChannel.AudioChannel.InputLevel = (int) newLevel;
			}
		}

		/// <summary>
		/// Update the output level on the channel (used as output level changes)
		/// </summary>
		/// <param name="newLevel"></param>
		public void UpdateOutputLevel(uint newLevel)
		{
			// Not needed if we are not running
			if (!_isRunning)
			{
				return;
			}

			// Don't assign if the level hasn't changed
			if ((int) newLevel != AudioQualityChannel.AudioChannel.OutputLevel)
			{
				LogTo.InfoFormat("Updating output level on channel {0}: {1}",  ChannelIndex, newLevel);
				AudioQualityChannel.AudioChannel.OutputLevel = (int) newLevel;
			}
		}

		private void OnDone()
		{
			// Mark channel as complete and notify observers
			IsDone = true;
			Done?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Called to check if both state machines are done
		/// </summary>
		private void CheckUplinkDownlinkDone()
		{
			// If done, stop the cycle
			if (_isDownlinkDone && _isUplinkDone)
			{
				Stop(false);
			}
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Handler for when an overload event is triggered on the channel
		/// </summary>
		private void OnAudioChannelOverdrive(object sender, ChannelEventArgs e)
		{
			// Must be set and recording to process
			if (!e.IsSet || !AudioQualityChannel.IsRecording)
			{
				return;
			}

			// We will get here as AQ listens to overload events
			// Let's give it some time for the next score to come in and then
			// 'normalize' it
			LogTo.InfoFormat("AutoLevelOverdrive on Channel {0}", ChannelIndex);
			// Only the flag is set here; the overload is attached to the next downlink score that
			// arrives, not to the one in progress.
			_downlinkOverdrive = true;
			DownlinkAlgorithm.SetOverdrive();
		}
		
		/// <summary>
		/// Handler for when we get a downlink score
		/// </summary>
		private void OnDownlinkScore(object sender, GenericEventArgs<MOSSummaryResultBaseMessage> e)
		{
			// Ignore if we aren't running
			if (!_isRunning)
			{
				return;
			}

			var step = DownlinkAlgorithm.CurrentStep;
			// Before the algorithm has taken its first step there is no current step, so the score
			// is credited to the algorithm's start level.
			var level = step?.AudioLevel ?? DownlinkAlgorithm.StartLevel;

			AutoLevelAssistScore score;
			// The overdrive flag is consumed by the first downlink score after an overload, so
			// only that one score is tagged Overdrive; later scores are scored normally until
			// another overload arrives.
			if (_downlinkOverdrive)
			{
				_downlinkOverdrive = false;
				score = new AutoLevelAssistScore(AutoLevelAssistFlags.Overdrive, e.ArgValue, level);
			}
			else
			{
				score = new AutoLevelAssistScore(e.ArgValue as P862SummaryResultMessage, level);
			}

			DownlinkAlgorithm.AddScore(score);
			OnCycleDone();
		}

		/// <summary>
		/// Handler for when we get a uplink score
		/// </summary>
		private void OnUplinkScore(object sender, GenericEventArgs<MOSSummaryResultBaseMessage> e)
		{
			// Ignore if we aren't running
			if (!_isRunning)
			{
				return;
			}

			// Check for a missed score...
			if (e.ArgValue.Score == 0.0F && (e.ArgValue as P862SummaryResultMessage).InsGain == 0.0F)
			{
				MissedUplinkScore = true;
				MissedUplink?.Invoke(this, EventArgs.Empty);

				OnCycleDone();
				return;
			}

			var step = UplinkAlgorithm.CurrentStep;
			// As with downlink, a score that arrives before any uplink step is recorded against
			// the uplink start level.
			var level = step?.AudioLevel ?? UplinkAlgorithm.StartLevel;
			var score = new AutoLevelAssistScore(e.ArgValue as P862SummaryResultMessage, level);

			UplinkAlgorithm.AddScore(score);
			OnCycleDone();
		}

		/// <summary>
		/// Handler to alert the observers that we are done with a cycle
		/// </summary>
		private void OnCycleDone()
		{
			CycleDone?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Handler for when the uplink is done
		/// </summary>
		private void OnUplinkDone(object sender, EventArgs e)
		{
			_isUplinkDone = true;
			CheckUplinkDownlinkDone();
		}

		/// <summary>
		/// Handler for when the downlink is done
		/// </summary>
		private void OnDownlinkDone(object sender, EventArgs e)
		{
			_isDownlinkDone = true;
			CheckUplinkDownlinkDone();
		}

		#endregion
	}
}
