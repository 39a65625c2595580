namespace Welsaro.Nomad.Data.Reports
{
    /// <summary>
    /// A mobile-side channel and the base-site channel it is paired with (zero-based indexes), by
    /// which the device monitor analysis places the mobile's scores.
    /// </summary>
    public class ChannelPair
    {
        public int MobileSideChannelIndex { get; set; }

        public int BaseSiteChannelIndex { get; set; }
    }
}
