namespace Welsaro.Nomad.BatchScoring.Core
{
    /// <summary>
    /// One scored file: its score (NaN when scoring failed) and how long scoring took.
    /// </summary>
    public class CycleResult
    {
        public CycleResult(string filePath, ScoreJob job, float score, float scoreTimeSeconds)
        {
            FilePath = filePath;
            Job = job;
            Score = score;
            ScoreTimeSeconds = scoreTimeSeconds;
        }

        public string FilePath { get; private set; }
        public ScoreJob Job { get; private set; }
        public float Score { get; private set; }
        public float ScoreTimeSeconds { get; private set; }
    }

    /// <summary>
    /// Outcome of a batch: the statistics of each algorithm used and where the scores were written.
    /// </summary>
    public class BatchResult
    {
        public BatchResult(string outputFileName)
        {
            OutputFileName = outputFileName;
            P862Stats = new AlgorithmStats("PESQ");
            P863Stats = new AlgorithmStats("POLQA");
        }

        public string OutputFileName { get; private set; }
        public AlgorithmStats P862Stats { get; private set; }
        public AlgorithmStats P863Stats { get; private set; }
    }

    /// <summary>
    /// A degraded file to score against a reference file.
    /// </summary>
    public class ScoreJob
    {
        public ScoreJob(string fullFilePath, string referenceFilePath)
        {
            FullFilePath = fullFilePath;
            ReferenceFilePath = referenceFilePath;
        }

        public string FullFilePath { get; private set; }
        public string ReferenceFilePath { get; private set; }
    }
}
