/*
 * Base for report channels, holding the logical channel index that subclasses pass in and that
 * stays fixed afterwards.
 */
namespace Welsaro.Nomad.ReportGenerator
{
    public abstract class ReportChannelBase
    {

        #region Constructors

        protected ReportChannelBase(uint logicalChannelIndex)
        {
            LogicalChannelIndex = logicalChannelIndex;
        }

        #endregion

        #region Public Properties

        public uint LogicalChannelIndex { get; private set; }

        #endregion

    }
}
