/*
 * Pairs the summary and detail messages from one scoring run; both are fixed at construction and
 * may hold P.862 or P.863 messages.
 */
using Welsaro.Components.Messages;

namespace Welsaro.Components.Scoring
{
    public class ScoreResult
    {
        public ScoreResult(MOSSummaryResultBaseMessage summaryResult, MOSDetailResultBaseMessage detailResult)
        {
            this.SummaryResult = summaryResult;
            this.DetailResult = detailResult;
        }

        public MOSSummaryResultBaseMessage SummaryResult { get; private set; }

        public MOSDetailResultBaseMessage DetailResult { get; private set; }
    }
}
