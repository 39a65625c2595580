/*
 * Holds the From, To and SessionName strings shared by settings; UplinkSettings adds no members.
 */
using ProtoBuf;

namespace Welsaro.Nomad.Data.IPAnalytics
{
    public abstract class Settings
    {
        public string From { get; set; }
        public string To { get; set; }
        public string SessionName { get; set; }
    }
    public class UplinkSettings : Settings
    {
    }
}
