/*
 * Run walks Jobs on the calling thread: for each job it builds a ScoreConfig from the batch
 * settings and the job, scores it with MOSScoreProvider and times it. It then adds a successful
 * score to the statistics of the chosen model, writes and flushes the output line and raises
 * CycleComplete. After the loop it sets Status and raises BatchComplete with the same result it
 * returns. Stop only sets a flag checked before each job, and CurrentCycle, PercentDone and Status
 * can be read meanwhile for progress.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using log4net;
using Welsaro.Components.Messages;
using Welsaro.Components.Scoring;
using Welsaro.Components.TaskFramework.Devices;

namespace Welsaro.Nomad.BatchScoring.Core
{
    /// <summary>
    /// Scores its jobs one after the other and writes a line per file to OutputFileName: the
    /// file, the algorithm, the score (empty when scoring failed) and the scoring time in seconds.
    /// </summary>
    public class BatchChannel
    {
        private static readonly ILog LogTo = LogManager.GetLogger(typeof(BatchChannel));
        private readonly BatchProcessConfig _config;
        /// <summary>
        /// Volatile so a Stop from another thread is seen by the loop in Run.
        /// </summary>
        private volatile bool _stopRequested;

        public BatchChannel(string displayName, BatchProcessConfig config, IEnumerable<ScoreJob> jobs, string outputFileName)
        {
            DisplayName = displayName;
            _config = config;
            // A copy, so the jobs are enumerated once and TotalCycles counts this list.
            Jobs = new List<ScoreJob>(jobs);
            OutputFileName = outputFileName;
            Status = "Waiting";
        }

        public event EventHandler<GenericEventArgs<CycleResult>> CycleComplete;
        public event EventHandler<GenericEventArgs<BatchResult>> BatchComplete;

        public string DisplayName { get; private set; }
        public List<ScoreJob> Jobs { get; private set; }
        public string OutputFileName { get; set; }
        public string Status { get; private set; }
        public int CurrentCycle { get; private set; }

        public int TotalCycles
        {
            get { return Jobs.Count; }
        }

        public float PercentDone
        {
            // An empty list reads as 100; with 2 of 8 jobs started it gives 2 / 8 * 100 = 25.
            get { return TotalCycles == 0 ? 100 : (float)CurrentCycle / TotalCycles * 100; }
        }

        public void Stop()
        {
            // The job being scored still finishes and writes its line; Run breaks before the next
            // one.
            _stopRequested = true;
        }

        /// <summary>
        /// Scores every job on the calling thread, until done or stopped, and returns the statistics.
        /// </summary>
        public BatchResult Run()
        {
            // Reset so Run can be called again after a stop; a Stop made before Run starts is
            // therefore cleared.
            _stopRequested = false;
            CurrentCycle = 0;
            Status = "Scoring";
            var result = new BatchResult(OutputFileName);
            // P862 selects the P.862 model; every other option maps to P.863, and Score picks the
            // version from the option.
            var model = _config.ScoreModel == ScoreOption.P862 ? ScoreModel.P862 : ScoreModel.P863;
            var stats = model == ScoreModel.P862 ? result.P862Stats : result.P863Stats;

            // Overwrites an existing output file.
            using (var output = new StreamWriter(OutputFileName, false))
            {
                foreach (var job in Jobs)
                {
                    if (_stopRequested) break;
                    // Incremented before scoring, so it is the 1-based number of the job in
                    // progress and that number goes into its ScoreConfig.
                    CurrentCycle++;

                    var watch = Stopwatch.StartNew();
                    var score = Score(job, model);
                    var seconds = (float)watch.Elapsed.TotalSeconds;
                    // Failed jobs (NaN) still get a line, but they are left out of the statistics.
                    if (!float.IsNaN(score)) stats.AddResult(score, seconds);

                    // One tab-separated line such as path, option, "3.456", "12.300"; the
                    // invariant culture keeps the decimal point a dot.
                    output.WriteLine(string.Join("\t", job.FullFilePath, _config.ScoreModel,
                        float.IsNaN(score) ? string.Empty : score.ToString("0.000", CultureInfo.InvariantCulture),
                        seconds.ToString("0.000", CultureInfo.InvariantCulture)));
                    // Flushed per line, so the file holds every finished job even if the run ends
                    // early.
                    output.Flush();

                    CycleComplete?.Invoke(this, new GenericEventArgs<CycleResult>(new CycleResult(job.FullFilePath, job, score, seconds)));
                }
            }

            // "Stopped" whenever Stop was requested during the run, even while the last job was
            // being scored.
            Status = _stopRequested ? "Stopped" : "Complete";
            BatchComplete?.Invoke(this, new GenericEventArgs<BatchResult>(result));
            return result;
        }

        private float Score(ScoreJob job, ScoreModel model)
        {
            try
            {
                // The version string is "V3" only for P863V3 and "V2.4" for every other option.
                var config = new ScoreConfig(job.ReferenceFilePath, job.FullFilePath, true, true, true, 1.5f, (uint)CurrentCycle, 0,
                    DateTime.UtcNow, _config.SampleRate, AudioTransferDirection.Downlink, model, _config.PKey, false,
                    false, _config.ScoreModel == ScoreOption.P863V3 ? "V3" : "V2.4");
                var scoreResult = MOSScoreProvider.GetScore(config);
                // A null result, a missing summary or an Error classification all give NaN, the
                // value Run treats as a failure.
                return scoreResult == null || scoreResult.SummaryResult == null || scoreResult.SummaryResult.Classification == AudioClassification.Error ? float.NaN : scoreResult.SummaryResult.Score;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and turned into NaN, so one bad file does not end the
                // batch.
                LogTo.Error(string.Format("Failed to score {0}", job.FullFilePath), ex);
                return float.NaN;
            }
        }
    }
}
