/*
 * Settings holder for silence detection: an on/off flag, a cycle count and a signed Int32
 * threshold.
 */
using System;

namespace Welsaro.Components.TaskFramework
{
	public class SilenceDetectionDescriptor
	{
		public bool IsSilenceDetectionEnabled { get; set; }
		public uint SilenceThresholdCycles { get; set; }
		public Int32 SilenceThresholddB { get; set; }
	}
}
