/*
 * Email campaign settings: an on/off flag, the message count, the recipient address and the
 * interval between emails.
 */
namespace Quaredex.DTO.Probe
{
    public class EmailCampaign
    {
        public bool Enabled { get; set; }

        public int NumMessages { get; set; }

        public string ToAddress { get; set; }

        public int IntervalBetweenEmails { get; set; }
    }
}
