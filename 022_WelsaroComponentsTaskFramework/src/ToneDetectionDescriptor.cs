/*
 * Settings holder for tone detection: an on/off flag, unsigned frequency, duration and ratio
 * values, and a signed minimum power.
 */
using System;

namespace Welsaro.Components.TaskFramework
{
	public class ToneDetectionDescriptor
	{
		public bool IsToneDetectionEnabled { get; set; }
		public uint Frequency { get; set; }
		public uint DurationMS { get; set; }
		public uint PowerRation { get; set; }
		public Int32 MinimumPower { get; set; }
	}
}
