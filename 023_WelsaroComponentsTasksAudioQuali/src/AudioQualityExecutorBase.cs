/*
 * Abstract base for executors that run audio quality cycles on a dedicated main thread. The
 * constructor puts three auto-reset events into MainThreadWaitHandles in the same order as the
 * *_EVENT_INDEX constants, so a subclass thread waiting on the array can tell which signal fired
 * from the index it gets back. Stop does nothing unless IsRunning is true, so a subclass Start has
 * to set it. Stop signals the exit event, stops each channel's active item, and then ends the
 * session. Ending the session waits briefly for MainThread, aborts it and raises
 * ExecutionFinished.
 */
using Welsaro.Components.TaskFramework.Tasks;
using Welsaro.Components.TaskFramework.Tasks.Interfaces;
using Miroria.Components.Shared;
using System;
using System.Collections.Generic;
using Welsaro.Components.Scoring;
using System.Linq;
using System.Threading;

namespace Welsaro.Components.Tasks.AudioQuality
{
   
    public abstract class AudioQualityExecutorBase : IAudioQualityExecutor
    {
        public abstract void Start();
        
        /// <summary>
        /// These indices must match the positions in MainThreadWaitHandles; reordering either one
        /// without the other makes the thread react to the wrong event.
        /// </summary>
        protected const int SOURCE_EVENT_INDEX = 0;
        protected const int RECORD_EVENT_INDEX = 1;
        protected const int THREAD_EXIT_EVENT_INDEX = 2;  

        protected const int CYCLE_TIMER_INTERVAL_MS = 5;

        protected bool IsRunning { get; set; }

        protected object SourceLock { get; private set; }
        protected object RecordLock { get; private set; }
        protected Queue<ITaskWorkItem> Cycles { get; set; }

        protected Thread MainThread { get; set; }

        protected WaitHandle[] MainThreadWaitHandles { get; private set; }
                
        protected DateTime LastDateTime { get; set; }

        protected DateTime RecordCycleTimeStamp { get; set; }

        protected DateTime SourceCycleTimeStamp { get; set; }

        protected AutoResetEvent SourceEvent { get; private set; }
        protected AutoResetEvent RecordEvent { get; private set; }
        protected AutoResetEvent ThreadExitEvent { get; private set; }

        protected object ScoringLock { get; private set; }

        protected List<IAudioQualityChannel> Channels { get; private set; }

        protected Queue<ITaskWorkItem> WorkItems { get; private set; }

        /// <summary>
        /// The channel list and scoring lock come from the caller and are kept by reference. Other
        /// executors or tasks given the same lock serialise scoring on it.
        /// </summary>
        protected AudioQualityExecutorBase(List<IAudioQualityChannel> channels,  object scoringLock)
        {
            this.Channels = channels;            

            this.ScoringLock = scoringLock;

            this.WorkItems = new Queue<ITaskWorkItem>();

            this.SourceEvent = new AutoResetEvent(false);
            this.RecordEvent = new AutoResetEvent(false);
            this.ThreadExitEvent = new AutoResetEvent(false);

            this.Cycles = new Queue<ITaskWorkItem>();

            this.SourceLock = new object();

            this.RecordLock = new object();

            // The order must stay Source, Record, ThreadExit so it matches SOURCE_EVENT_INDEX (0),
            // RECORD_EVENT_INDEX (1) and THREAD_EXIT_EVENT_INDEX (2).
            this.MainThreadWaitHandles = new WaitHandle[] { this.SourceEvent, this.RecordEvent, this.ThreadExitEvent }; 
        }

        #region IAudioQualityExectuer Implemenation
        public event EventHandler<TaskCompletedEventArgs> ExecutionFinished;                 

        /// <summary>
        /// Pausing is not supported and always throws.
        /// </summary>
        public void Pause()
        {
            throw new NotSupportedException();
        }

        public virtual void Stop(bool stoppedExternally)
        {
            if(this.IsRunning)
            {                            
                // The exit event is set before the channel items are stopped, so a main thread
                // blocked on the wait handles wakes on index 2 while the items shut down.
                ThreadExitEvent.Set();                

                foreach (var channel in this.Channels)
                {
                    if (channel.ActiveItem != null)
                    {
                        // Audio cycle items receive the stoppedExternally flag; any other work
                        // item gets the plain parameterless Stop.
                        if (channel.ActiveItem is AudioCycleBase)
                        {
                            (channel.ActiveItem as AudioCycleBase).Stop(stoppedExternally);
                        }
                        else
                        {
                            channel.ActiveItem.Stop();
                        }
                    }
                }
                
                // The session ends before IsRunning is cleared, so a second Stop call made while
                // EndSession runs still sees IsRunning as true.
                this.EndSession();
                
                this.IsRunning = false;
            }
        }
        #endregion

        private void EndSession()
        {            
            if (this.MainThread != null && this.MainThread.IsAlive)
            {
                try
                {
                    // The thread gets up to 250 ms to finish by itself and is then aborted. Any
                    // exception from Join or Abort is swallowed, and MainThread is cleared in the
                    // finally block either way.
                    this.MainThread.Join(TimeSpan.FromMilliseconds(250));
                    this.MainThread.Abort();                    
                }
                catch { }
                finally
                {
                    this.MainThread = null;
                }    
            }

            // ExecutionFinished is raised even when no main thread was alive. It carries the
            // current time from the shared component clock.
            if(this.ExecutionFinished != null)
            {
                this.ExecutionFinished(this, new TaskCompletedEventArgs(SharedCompnentInfo.Instance.NomadDateTimeUtc));
            }
        }

        /// <summary>
        /// Drops the sub-second part of the shared clock's time, so 12:34:56.789 becomes
        /// 12:34:56.000. The DateTime constructor used here leaves the result's Kind as
        /// Unspecified.
        /// </summary>
        protected DateTime GetTimestamp()
        {
            var dt = SharedCompnentInfo.Instance.NomadDateTimeUtc;
            return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
        }        
    }
}
