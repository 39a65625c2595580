/*
 * Lists the channels of an existing file, one view model per channel logger. Each view model gets
 * the folder next to the file that has the file's name without its extension. Next always leads to
 * the run page for the existing file, and there is no previous page.
 */
using System.IO;
using System.Collections.ObjectModel;
using Welsaro.Nomad.BatchScoring.Core;

namespace Welsaro.Nomad.BatchScoring.WPF.ViewModel
{
	public class ExistingConfigPageViewModel : PageViewModelBase
	{
		public ExistingConfigPageViewModel(BatchProcessConfig config)
			: base(config, "Use Existing File")
		{
			CanGetNextPage = true;
			CanGetPreviousPage = false;
			CreateChannels();
		}

		public ObservableCollection<BatchChannelConfigViewModel> ChannelVMs { get; private set; }

		private void CreateChannels()
		{
			ChannelVMs = new ObservableCollection<BatchChannelConfigViewModel>();
			// For example, data\run.log gives the folder data\run.
			DirectoryInfo directory = new DirectoryInfo(Path.Combine(Path.GetDirectoryName(Config.ExistingFile.FilePath),
				Path.GetFileNameWithoutExtension(Config.ExistingFile.FilePath)));
			foreach(var channel in Config.ExistingFile.ChannelLoggers)
				ChannelVMs.Add(new BatchChannelConfigViewModel(directory, channel));
		}

		public override PageViewModelBase GetNextPage()
		{
			return new ExistingRunPageViewModel(Config);
		}

		public override PageViewModelBase GetPreviousPage()
		{
			return null;
		}
	}
}
