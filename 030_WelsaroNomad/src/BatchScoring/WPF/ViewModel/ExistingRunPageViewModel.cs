/*
 * Run page for an existing file that shows one row per processor channel. Building the page starts
 * processing. Both navigation targets are null, so the completion request raised by the base class
 * closes the window.
 */
using Welsaro.Nomad.BatchScoring.Core;
using System.Collections.ObjectModel;

namespace Welsaro.Nomad.BatchScoring.WPF.ViewModel
{
	public class ExistingRunPageViewModel : RunPageViewModelBase
	{
		public ExistingRunPageViewModel(BatchProcessConfig config)
			: base(config, "Processing Files")
		{
			CreateChannels();
			// Runs after CreateChannels, so the row view models are subscribed before the first
			// channel events.
			StartStop();
		}

		public ObservableCollection<BatchChannelRunViewModel> Channels { get; private set; }

		public override void StartStop()
		{
			if(Processor.IsRunning)
			{
				Processor.Stop();
				return;
			}
			StartProcessor();
		}

		private void CreateChannels()
		{
			Channels = new ObservableCollection<BatchChannelRunViewModel>();
			foreach(var channel in Processor.Channels)
				Channels.Add(new BatchChannelRunViewModel(channel));
		}

		public override PageViewModelBase GetNextPage()
		{
			return null;
		}

		public override PageViewModelBase GetPreviousPage()
		{
			return null;
		}
	}
}
