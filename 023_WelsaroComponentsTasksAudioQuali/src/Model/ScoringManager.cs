using System;
using System.Collections.Concurrent;
using System.Threading;
using log4net;
using Welsaro.Components.Messages;
using Welsaro.Components.Scoring;
using Welsaro.Components.TaskFramework.Devices;

namespace Welsaro.Components.Tasks.AudioQuality.Model
{
    /// <summary>
    /// Scores the queued recordings one after the other on its own thread, shared by every task
    /// manager. A result goes to the task's CompleteCallback, or else to its channel as the record
    /// cycle of the task's number (the channel's Stop waits for its last cycle's score). Stop ends
    /// the thread after the task in hand; AddTask starts it again.
    /// </summary>
    public class ScoringManager
    {
        private static readonly ILog LogTo = LogManager.GetLogger(typeof(ScoringManager));

        private static readonly Lazy<ScoringManager> _instance = new Lazy<ScoringManager>(() => new ScoringManager());

        private readonly BlockingCollection<ScoreTask> _queue = new BlockingCollection<ScoreTask>();
        private readonly object _threadLock = new object();
        private CancellationTokenSource _stop;
        private Thread _thread;

        public static ScoringManager Instance { get { return _instance.Value; } }

        public string PKey { get; set; }

        /// <summary>At 16 kHz the reference level is adjusted only when this is set; at 8 kHz always.</summary>
        public bool IsSWBPolqaLevelAlignmentEnabled { get; set; }

        public int QueueCount { get { return _queue.Count; } }

        public void AddTask(ScoreTask task)
        {
            _queue.Add(task);

            lock (_threadLock)
            {
                if (_thread == null)
                {
                    _stop = new CancellationTokenSource();
                    _thread = new Thread(Run) { IsBackground = true, Name = "ScoringManager" };
                    _thread.Start(_stop.Token);
                }
            }
        }

        public void Stop()
        {
            lock (_threadLock)
            {
                if (_thread == null)
                    return;
                _stop.Cancel();
                _thread = null;
            }
        }

        private void Run(object state)
        {
            var token = (CancellationToken)state;
            try
            {
                foreach (var task in _queue.GetConsumingEnumerable(token))
                {
                    Score(task);
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        private void Score(ScoreTask task)
        {
            try
            {
                var descriptor = task.Channel.TaskDescriptor as AQTaskDescriptor;
                var sampleRate = descriptor == null || descriptor.SampleRate == AudioSampleRate.Rate8kHz
                    ? ScoringSampleRate.Narrowband : ScoringSampleRate.Wideband;
                var autoAdjustReferenceFile = sampleRate == ScoringSampleRate.Narrowband || IsSWBPolqaLevelAlignmentEnabled;

                var config = new ScoreConfig(task.ReferenceFilePath, task.DegradedFilePath, true, true, true, 1.5F,
                    task.CycleNumber, (uint)task.Channel.AudioChannel.InputLevel, task.TimeStampUTC, sampleRate,
                    task.TransferDirection, task.ScoringModel, PKey, autoAdjustReferenceFile,
                    task.SampleRateConversionOff, task.PolqaVersion ?? "V2.4");

                var result = MOSScoreProvider.GetScore(config);
                result.SummaryResult.WidebandRatio = task.WidebandRatio;

                if (task.CompleteCallback != null)
                    task.CompleteCallback(result.SummaryResult, result.DetailResult);
                else
                    task.Channel.OnRecordCycleCompleted(result.SummaryResult, result.DetailResult, (int)task.CycleNumber);
            }
            catch (Exception ex)
            {
                LogTo.Error(string.Format("Scoring {0} failed", task.DegradedFilePath), ex);
            }
        }
    }
}
