using System.IO;
using Welsaro.Components.MVVM;
using Welsaro.Components.TaskFramework.Channels;

namespace Welsaro.Nomad.BatchScoring.WPF.ViewModel
{
	/// <summary>
	/// One channel of an existing session on the "Use Existing File" page: its name and the
	/// folder its recorded files are scored from.
	/// </summary>
	public class BatchChannelConfigViewModel : ViewModelBase
	{
		public BatchChannelConfigViewModel(DirectoryInfo sessionDirectory, TaskChannelLogger channel)
		{
			DisplayName = string.Format("Channel {0}", channel.ChannelMetaData.LogicalChannelIndex + 1);
			ChannelDirectory = Path.Combine(sessionDirectory.FullName, DisplayName);
		}

		public string ChannelDirectory { get; private set; }
	}
}
