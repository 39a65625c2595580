/*
 * Receives MOS summary scores one at a time or as a batch, and TransferDirectionNeeded states
 * which audio direction it wants.
 */
using System.Collections.Generic;
using Welsaro.Components.Messages;

namespace Welsaro.Components.Tasks.AudioQuality
{
    public interface IScoreConsumer
    {
        AudioTransferDirection TransferDirectionNeeded { get; }

        void AddScore(MOSSummaryResultBaseMessage score);
        void AddScores(IEnumerable<MOSSummaryResultBaseMessage> scores);
    }
}
