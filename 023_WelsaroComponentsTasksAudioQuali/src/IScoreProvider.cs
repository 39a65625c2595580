/*
 * Holds a list of score consumers that callers can add to, remove from or clear.
 */
using System.Collections.Generic;

namespace Welsaro.Components.Tasks.AudioQuality
{
    public interface IScoreProvider
    {
        IList<IScoreConsumer> Consumers { get; }

        void AddConsumer(IScoreConsumer consumer);

        void RemoveConsumer(IScoreConsumer consumer);

        void ClearConsumers();
    }
}
