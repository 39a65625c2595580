/*
 * Describes a source-only audio quality task, the counterpart of the record-only descriptor. Its
 * far end is a record-only task on a local channel or on a remote unit. Choosing the device sets
 * the display label, and a local partner yields a record-only descriptor that points back at this
 * one.
 */
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Tasks;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Welsaro.Components.Tasks.AudioQuality.Model
{
	public class SourceOnlyAQTaskDescriptor : AQTaskDescriptor
	{
		public SourceOnlyAQTaskDescriptor()
		{
			TaskType = TaskType.AQ_SOURCE_ONLY;
			AvailableExternalDevices = new ExternalDevice[] { ExternalDevice.LocalRecordOnly, ExternalDevice.RemoteRecordOnly };
		}

		public override void OnSelectedExternalDeviceChanged()
		{
			base.OnSelectedExternalDeviceChanged();
			switch (SelectedExternalDevice)
			{
				case ExternalDevice.LocalRecordOnly:
					// The channel number is shown one-based, so index 0 reads "channel 1".
					ExternalDeviceFriendlyName = $"Record Only task on channel {ExternalDeviceChannelIndex + 1U}";
					break;
				case ExternalDevice.RemoteRecordOnly:
					ExternalDeviceFriendlyName = "Record Only task on remote unit";
					break;
			}
		}

		/// <summary>
		/// Skips this(), so this constructor does not set TaskType or AvailableExternalDevices.
		/// RemoteRecordOnly is selected before Parse runs.
		/// </summary>
		protected SourceOnlyAQTaskDescriptor(XElement element)
		{
			SelectedExternalDevice = ExternalDevice.RemoteRecordOnly;
			Parse(element);
		}
		protected SourceOnlyAQTaskDescriptor(Dictionary<string, string> descriptorDefinitions)
			: base(descriptorDefinitions)
		{
		}

		public override TaskDescriptor GetComplimentaryTaskDescriptor(uint localTargetIndex)
		{
			if (SelectedExternalDevice == ExternalDevice.LocalRecordOnly)
			{
				// The partner on localTargetIndex uses LocalSourceOnly. It copies the scoring
				// model, cycle count, reference file, sample rate and POLQA version. Any other
				// device gets null.
				return new RecordOnlyAQTaskDescriptor
				{
					ExternalDeviceChannelIndex = localTargetIndex,
					ScoringModel = ScoringModel,
					SelectedExternalDevice = ExternalDevice.LocalSourceOnly,
					CycleCount = CycleCount,
					ReferenceFilePath = ReferenceFilePath,
                    SampleRate = SampleRate,
					PolqaVersion = PolqaVersion
				};
			}

			return null;
		}
	}
}
