using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Welsaro.Components.TaskFramework.Devices;

namespace Welsaro.Nomad.BatchScoring.Core
{
    /// <summary>
    /// Runs a batch: one channel scoring the degraded files for a new batch, or one channel per
    /// channel of an existing session scoring the WAV files in its "Channel N" folder beside the
    /// session file (each written to BatchScores.txt there). Channels run in parallel;
    /// BatchComplete reports the statistics of all of them once the last one ends.
    /// </summary>
    public class BatchProcessor
    {
        private readonly BatchProcessConfig _config;
        private Task _run;

        public BatchProcessor(BatchProcessConfig config)
        {
            _config = config;
            Channels = new List<BatchChannel>();

            if (config.Mode == BatchScoringMode.USE_EXISTING_FILE && config.ExistingFile != null)
            {
                var sessionDirectory = Path.Combine(Path.GetDirectoryName(config.ExistingFile.FilePath),
                    Path.GetFileNameWithoutExtension(config.ExistingFile.FilePath));
                foreach (var logger in config.ExistingFile.ChannelLoggers)
                {
                    var name = string.Format("Channel {0}", logger.ChannelMetaData.LogicalChannelIndex + 1);
                    var channelDirectory = new DirectoryInfo(Path.Combine(sessionDirectory, name));
                    var files = channelDirectory.Exists ? channelDirectory.GetFiles("*.wav", SearchOption.AllDirectories).Select(file => file.FullName) : Enumerable.Empty<string>();
                    Channels.Add(new BatchChannel(name, config, files.Select(file => new ScoreJob(file, config.ReferenceFileName)),
                        Path.Combine(channelDirectory.FullName, "BatchScores.txt")));
                }
            }
            else
            {
                Channels.Add(new BatchChannel("Batch", config, config.DegradedFiles.Select(file => new ScoreJob(file, config.ReferenceFileName)), config.OutputFileName));
            }
        }

        public event EventHandler<GenericEventArgs<BatchResult>> BatchComplete;

        public List<BatchChannel> Channels { get; private set; }

        public bool IsRunning
        {
            get { return _run != null && !_run.IsCompleted; }
        }

        public void Start()
        {
            if (IsRunning) return;

            var channelRuns = Channels.Select(channel => Task.Run(() => channel.Run())).ToArray();
            _run = Task.WhenAll(channelRuns).ContinueWith(runs =>
            {
                var result = new BatchResult(Channels[0].OutputFileName);
                foreach (var run in channelRuns.Where(run => run.Status == TaskStatus.RanToCompletion))
                {
                    result.P862Stats.Add(run.Result.P862Stats);
                    result.P863Stats.Add(run.Result.P863Stats);
                }
                BatchComplete?.Invoke(this, new GenericEventArgs<BatchResult>(result));
            });
        }

        public void Stop()
        {
            foreach (var channel in Channels) channel.Stop();
        }
    }
}
