/*
 * Holds four MOS figures: average, standard deviation, maximum and minimum. Each can be set only
 * inside the class, and the constructor takes a list of P862 summary results.
 */
using System.Collections.Generic;

using Welsaro.Components.Messages;

namespace Welsaro.Nomad.ReportGenerator
{
    public class VoiceQualityStats
    {
        #region Constructors

        public VoiceQualityStats(List<P862SummaryResultMessage> messages)
        {
        }

        #endregion
    
        #region Public Properties

        public float AverageMOS { get; private set; }

        public float StdDevMOS { get; private set; }

        public float MaxMOS { get; private set; }

        public float MinMOS { get; private set; }

        #endregion
    }
}
