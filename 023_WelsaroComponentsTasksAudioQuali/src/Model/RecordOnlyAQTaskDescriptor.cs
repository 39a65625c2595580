/*
 * Describes a record-only audio quality task whose far end is a source-only task, on a local
 * channel or on a remote unit. Changing the device sets its display label. For a local partner it
 * builds the matching source-only descriptor that points back at this one.
 */
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Tasks;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Welsaro.Components.Tasks.AudioQuality.Model
{
	public class RecordOnlyAQTaskDescriptor : AQTaskDescriptor
	{
		public RecordOnlyAQTaskDescriptor()
		{
			TaskType = TaskType.AQ_RECORD_ONLY;
			AvailableExternalDevices = new ExternalDevice[] { ExternalDevice.LocalSourceOnly, ExternalDevice.RemoteSourceOnly };
		}

		public override void OnSelectedExternalDeviceChanged()
		{
			base.OnSelectedExternalDeviceChanged();
			switch (SelectedExternalDevice)
			{
				case ExternalDevice.LocalSourceOnly:
					// The channel is shown one-based, so index 2 reads "channel 3".
					ExternalDeviceFriendlyName = $"Source Only task on channel {ExternalDeviceChannelIndex + 1U}";
					break;
				case ExternalDevice.RemoteSourceOnly:
					ExternalDeviceFriendlyName = "Source Only task on remote unit";
					break;
			}
		}

		protected RecordOnlyAQTaskDescriptor(Dictionary<string, string> descriptorDefinitions)
			: base(descriptorDefinitions)
		{
		}

		/// <summary>
		/// Does not chain to this(), so this constructor does not assign TaskType or the device
		/// list. RemoteSourceOnly is selected before Parse runs.
		/// </summary>
		protected RecordOnlyAQTaskDescriptor(XElement element)
		{
			SelectedExternalDevice = ExternalDevice.RemoteSourceOnly;
			Parse(element);
		}

		public override TaskDescriptor GetComplimentaryTaskDescriptor(uint localTargetIndex)
		{
			if (SelectedExternalDevice == ExternalDevice.LocalSourceOnly)
			{
				// The partner runs on localTargetIndex with LocalRecordOnly as its device. It
				// copies this task's cycle count, scoring model, reference file and sample rate.
				// Other devices get null.
				return new SourceOnlyAQTaskDescriptor
				{
					ExternalDeviceChannelIndex = localTargetIndex,
					SelectedExternalDevice = ExternalDevice.LocalRecordOnly,
					CycleCount = CycleCount,
					ScoringModel = ScoringModel,
					ReferenceFilePath = ReferenceFilePath,
                    SampleRate = SampleRate
				};
			}

			return null;
		}
	}
}
