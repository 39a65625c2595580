/*
 * Start, pause and stop an audio-quality run. ExecutionFinished reports completion, and Stop is
 * told whether the halt came from outside.
 */
using System;
using Welsaro.Components.TaskFramework.Tasks;

namespace Welsaro.Components.Tasks.AudioQuality
{
    public interface IAudioQualityExecutor
    {
        event EventHandler<TaskCompletedEventArgs> ExecutionFinished;
        void Start();
        void Pause();
        void Stop(bool stoppedExternally);
    }
}
