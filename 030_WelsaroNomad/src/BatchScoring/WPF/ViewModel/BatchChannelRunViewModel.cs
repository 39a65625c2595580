/*
 * Mirrors one BatchChannel on screen. It subscribes to the channel's cycle-complete and
 * batch-complete events and shows a status line built from the channel's status and cycle
 * counters. It also exposes the channel's percent done and keeps a list of job files still waiting
 * to be scored. The list starts with one entry per job, and each completed cycle removes the entry
 * whose path matches the cycle result's file.
 */
using System.Linq;
using MethodTimer;
using Welsaro.Components.MVVM;
using Welsaro.Nomad.BatchScoring.Core;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.TaskFramework.Devices;

namespace Welsaro.Nomad.BatchScoring.WPF.ViewModel
{
	public class BatchChannelRunViewModel : ViewModelBase
	{
		private BatchChannel _channel;

		public BatchChannelRunViewModel(BatchChannel channel)
		{
			_channel = channel;
			_channel.BatchComplete += OnBatchComplete;
			_channel.CycleComplete += OnCycleComplete;
			DisplayName = channel.DisplayName;
			// Requires System.Windows.Application.Current to exist; building this outside a
			// running WPF application fails here.
			FilesToScore = new DispatcherCollection<FileViewModel>(System.Windows.Application.Current.Dispatcher);
			foreach (ScoreJob job in _channel.Jobs)
				FilesToScore.Add(new FileViewModel(job.FullFilePath));
			this.UpdateStatusFromModel();
		}

		private string _status;
		public string Status
		{
			get
			{
				return _status;
			}
			set
			{
				_status = value;
				OnPropertyChanged("Status");
			}
		}

		public float ProgressPercent
		{
			get
			{
				return _channel.PercentDone;
			}
		}

		public DispatcherCollection<FileViewModel> FilesToScore { get; private set; }

		private void UpdateStatusFromModel(CycleResult cycleResult)
		{
			this.UpdateStatusFromModel();
			// Matching is by exact path string. If no entry matches, for example because the same
			// file finishes twice, nothing is removed.
			var file = this.FilesToScore.FirstOrDefault(f => f.FilePath == cycleResult.FilePath);
			if(file != null)
				this.FilesToScore.Remove(file);
		}

		/// <summary>
		/// Produces text such as "Status: Running (Cycle 3 of 10)", with the first part taken from
		/// the channel's status value.
		/// </summary>
		private void UpdateStatusFromModel()
		{
			string status = string.Format("Status: {0} (Cycle {1} of {2})", _channel.Status,
				_channel.CurrentCycle, _channel.TotalCycles);
			this.Status = status;
			// ProgressPercent has no backing field and reads the channel directly, so it must be
			// re-announced here for bindings to refresh.
			OnPropertyChanged("ProgressPercent");
		}

		private void OnCycleComplete(object sender, GenericEventArgs<CycleResult> e)
		{
			this.UpdateStatusFromModel(e.ArgValue);
		}

		private void OnBatchComplete(object sender, GenericEventArgs<BatchResult> e)
		{
			this.UpdateStatusFromModel();
		}

	}
}
