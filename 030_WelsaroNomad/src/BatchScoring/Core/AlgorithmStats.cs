/*
 * Collects score and scoring-time samples for one algorithm in two Stats<float> collectors, and
 * counts results added one at a time. Add merges another instance's collectors into these.
 */
namespace Welsaro.Nomad.BatchScoring.Core
{
	public class AlgorithmStats
	{
		public AlgorithmStats(string displayName)
		{
			DisplayName = displayName;
			TimeStats = new Stats<float>();
			ScoreStats = new Stats<float>();
		}

		public int Count { get; private set; }

		public Stats<float> TimeStats { get; private set; }

		private System.Collections.Generic.List<float> _times = new System.Collections.Generic.List<float>();

		public Stats<float> ScoreStats { get; private set; }

		public string DisplayName { get; private set; }

		/// <summary>
		/// Each call feeds one score and its time to both collectors together, so results added
		/// here stay paired one to one across them.
		/// </summary>
		public void AddResult(float score, float scoreTime)
		{
			ScoreStats.AddValue(score);
			TimeStats.AddValue(scoreTime);
			Count++;
		}

		/// <summary>
		/// Takes in the results of another channel's statistics of the same algorithm.
		/// </summary>
		public void Add(AlgorithmStats other)
		{
			ScoreStats.AddRange(other.ScoreStats);
			TimeStats.AddRange(other.TimeStats);
		}
	}
}
