/*
 * Holds the call-control settings for one channel: attempt count, call mode, duration and wait
 * counted in cycles, an enable flag and the channel index. A copy constructor duplicates all six
 * values.
 */
namespace Welsaro.Components.TaskFramework
{
	public class DTMFCallControlDescriptor
	{
		public uint Attempts { get; set; }
		public Tasks.CallInitMode CallControlType { get; set; }
		public uint DurationCycles { get; set; }
		public bool IsDTMFCallControlEnabled { get; set; }
		public uint LogicalChannelIndex { get; set; }
		public uint WaitTimeCycles { get; set; }

		/// <summary>
		/// Only the mode gets an explicit default, Variable. Counts and the index start at 0, and
		/// the flag starts false.
		/// </summary>
		public DTMFCallControlDescriptor()
		{
			CallControlType = Tasks.CallInitMode.Variable;
		}

		/// <summary>
		/// Copies each value one by one. A null argument throws NullReferenceException.
		/// </summary>
		public DTMFCallControlDescriptor(DTMFCallControlDescriptor dtmfCallControlDescriptor)
		{
			Attempts = dtmfCallControlDescriptor.Attempts;
			CallControlType = dtmfCallControlDescriptor.CallControlType;
			DurationCycles = dtmfCallControlDescriptor.DurationCycles;
			IsDTMFCallControlEnabled = dtmfCallControlDescriptor.IsDTMFCallControlEnabled;
			LogicalChannelIndex = dtmfCallControlDescriptor.LogicalChannelIndex;
			WaitTimeCycles = dtmfCallControlDescriptor.WaitTimeCycles;
		}
	}
}
