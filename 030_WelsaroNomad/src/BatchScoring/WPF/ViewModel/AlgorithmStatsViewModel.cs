using Welsaro.Components.MVVM;
using Welsaro.Nomad.BatchScoring.Core;

namespace Welsaro.Nomad.BatchScoring.WPF.ViewModel
{
	/// <summary>
	/// One algorithm's figures on the results page: how many files it scored, its mean, lowest and
	/// highest score and its mean scoring time.
	/// </summary>
	public class AlgorithmStatsViewModel : ViewModelBase
	{
		public AlgorithmStatsViewModel(AlgorithmStats stats)
		{
			DisplayName = stats.DisplayName;
			ScoreCount = stats.ScoreStats.Count;
			MeanScore = stats.ScoreStats.Mean;
			MinScore = stats.ScoreStats.Min;
			MaxScore = stats.ScoreStats.Max;
			MeanScoreTimeSeconds = stats.TimeStats.Mean;
		}

		public int ScoreCount { get; private set; }

		public double MeanScore { get; private set; }

		public float MinScore { get; private set; }

		public float MaxScore { get; private set; }

		public double MeanScoreTimeSeconds { get; private set; }
	}
}
