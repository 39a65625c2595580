/*
 * Final page after a batch run. It shows statistics for P862 and P863, each only when that result
 * holds at least one score, and it can open the output file. Moving forward asks whether to
 * process another batch. Yes builds a fresh configuration page that keeps only the allow flags and
 * PKey. No returns the last page built, which is null unless Yes was chosen earlier, and the host
 * treats a null page as a request to close.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Welsaro.Components.MVVM;
using Welsaro.Nomad.BatchScoring.Core;

namespace Welsaro.Nomad.BatchScoring.WPF.ViewModel
{
	public class BatchResultsViewModel : PageViewModelBase
	{
		public static readonly log4net.ILog LogTo =
			log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		#region Constructor

		private BatchConfigViewModel _configVM;
		public BatchResultsViewModel(BatchProcessConfig config, BatchResult result) :
			base(config, "Results")
		{
			if(result.P862Stats != null && result.P862Stats.ScoreStats.Count > 0)
				P862Stats = new AlgorithmStatsViewModel(result.P862Stats);
			if(result.P863Stats != null && result.P863Stats.ScoreStats.Count > 0)
				P863Stats = new AlgorithmStatsViewModel(result.P863Stats);
			OutputFilePath = result.OutputFileName;
			OpenOutputFileCommand = new RelayCommand(delegate { OpenOutputFile(); });
			CanGetPreviousPage = false;
			CanGetNextPage = true;
		}

		#endregion

		#region Public Properties

		public AlgorithmStatsViewModel P862Stats { get; private set; }
		public AlgorithmStatsViewModel P863Stats { get; private set; }
		public string OutputFilePath { get; private set; }

		#endregion

		#region Commands

		public ICommand OpenOutputFileCommand { get; private set; }

		private void OpenOutputFile()
		{
			try
			{
				// Opens the file with its associated program. Any failure is logged and shown in a
				// message box instead of propagating.
				System.Diagnostics.Process.Start(OutputFilePath);
			}
			catch(Exception ex)
			{
				LogTo.Error("Failed to open output file", ex);
				MessageBox.Show("Failed to open output file", "Error", MessageBoxButton.OK,
					MessageBoxImage.Hand);
			}
		}

		#endregion

		#region Overrides

		public override PageViewModelBase GetNextPage()
		{
			MessageBoxResult result = MessageBox.Show("Do you want to process another batch of files?",
				"Process Again", MessageBoxButton.YesNo, MessageBoxImage.Question);
			if(result == MessageBoxResult.Yes)
			{
				// The first argument is null, and the allow flags are passed in the order P863,
				// P862, P863V3.
				BatchProcessConfig config = new BatchProcessConfig(null, Config.AllowP863, 
					Config.AllowP862, Config.AllowP863V3);
				config.Mode = BatchScoringMode.CREATE_NEW_FILE;
				config.PKey = Config.PKey;
				_configVM = new BatchConfigViewModel(config);
			}
			return _configVM;
		}

		public override PageViewModelBase GetPreviousPage()
		{
			return null;
		}

		#endregion
	}
}
