using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace Welsaro.Components.Messages
{
    /// <summary>
    /// Message used to signal the start of a new Audio Test Cycle
    /// </summary>
    public class AudioCycleStartedMessage :
        Message
    {
        /// <summary>
        /// Cycle Count
        /// </summary>
        public uint CycleNumber { get; private set; }
        /// <summary>
        /// Cycle Start Time UTC
        /// </summary>
        public DateTime TimeStampUTC { get; private set; }
        /// <summary>
        /// Test Direction
        /// </summary>
        public AudioTransferDirection TransferDirection { get; private set; }
        /// <summary>
        /// Test Audio Level
        /// </summary>
        public uint AudioLevel { get; private set; }

        /// <summary>
        /// Creates a new instance of the Audio Cycle Started Message
        /// </summary>
        /// <param name="header"></param>
        /// <param name="timeStampUTC"></param>
        /// <param name="cycleNumber"></param>
        /// <param name="transferDirection"></param>
        /// <param name="audioLevel"></param>
        public AudioCycleStartedMessage(MessageHeader header, DateTime timeStampUTC, uint cycleNumber, AudioTransferDirection transferDirection, uint audioLevel)
            : base(header, MessageTypes.AUDIO_CYCLE_STARTED)
        {
            // Fields are stored as given; no range check is made on the cycle number or audio
            // level.
            TimeStampUTC = timeStampUTC;
            CycleNumber = cycleNumber;
            TransferDirection = transferDirection;
            AudioLevel = audioLevel;
        }

        /// <summary>
        /// Parses the message payload to set the properties of the instance
        /// </summary>
        /// <param name="header"></param>
        /// <param name="unparsedMessage"></param>
        public AudioCycleStartedMessage(MessageHeader header, string unparsedMessage)
            : base(header, MessageTypes.AUDIO_CYCLE_STARTED)
        {
            // Payload order is cycle number, start time, direction, level; fewer than four fields
            // throws IndexOutOfRangeException.
            string[] split = unparsedMessage.Split(',');

            //Cycle Number
            CycleNumber = UInt32.Parse(split[0]);

            //Cycle Start
            DateTime dt;
            // The en-US culture is tried first to match how GetString writes the time; if that
            // fails, the current thread culture is used, which throws FormatException on text
            // neither culture accepts.
            if (DateTime.TryParse(split[1],
                            CultureInfo.CreateSpecificCulture("en-US"),
                            System.Globalization.DateTimeStyles.None,
                            out dt))
                TimeStampUTC = dt;
            else
                TimeStampUTC = DateTime.Parse(split[1]);

            // Enum.Parse here is case-sensitive, and a number in the field is accepted even if it
            // names no defined member.
            TransferDirection = (AudioTransferDirection)Enum.Parse(typeof(AudioTransferDirection), split[2]);
            AudioLevel = UInt32.Parse(split[3]);
        }

        /// <summary>
        /// GetString
        /// </summary>
        /// <returns></returns>
        public override string GetString(bool includeHeader)
        {
            // Written in en-US so the time and numbers read back through the en-US attempt in the
            // parsing constructor.
            return String.Format(CultureInfo.CreateSpecificCulture("en-US"),
                 "{0},{1},{2},{3},{4}",
                 //String Values
                 base.GetString(includeHeader),
                 CycleNumber,
                 TimeStampUTC,
                 Enum.GetName(typeof(AudioTransferDirection), TransferDirection),
                 AudioLevel);
        }
        /// <summary>
        /// Get Object List
        /// </summary>
        /// <param name="includeHeader"></param>
        /// <returns></returns>
        public override List<object> GetObjectList(bool includeHeader)
        {
            List<object> list = new List<object>();
            // The base list is added as one nested element, so this list holds the header values
            // as a single item followed by the data fields.
            list.Add(base.GetObjectList(includeHeader));
            //Data
            list.Add(CycleNumber);
            list.Add(TimeStampUTC);
            list.Add(TransferDirection);
            list.Add(AudioLevel);
            return list;
        }
        /// <summary>
        /// Clone Method
        /// </summary>
        /// <returns></returns>
        public override IMessage Clone()
        {
            return new AudioCycleStartedMessage(Header.Clone(), TimeStampUTC, CycleNumber, TransferDirection, AudioLevel);
        }
    }
}
