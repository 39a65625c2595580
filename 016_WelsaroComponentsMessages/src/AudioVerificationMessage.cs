using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;

namespace Welsaro.Components.Messages
{
    /// <summary>
    /// Class used to encapsulate Verification data obtained from an audio verification
    /// </summary>
    public class AudioVerificationMessage :
        Message
    {
        /// <summary>
        /// The resulting verification result of the audio verification
        /// </summary>
        public AudioVerificationOutcome Outcome { get; set; }

        /// <summary>
        /// The call id of the call this result represents
        /// </summary>
        public UInt32 CallID { get; set; }

        /// <summary>
        /// Creates a new instance of the AudioVerificationMessage
        /// </summary>
        /// <param name="header"></param>
        /// <param name="callID"></param>
        /// <param name="outcome"></param>
        public AudioVerificationMessage(MessageHeader header, UInt32 callID, AudioVerificationOutcome outcome)
            : base(header, MessageTypes.AUDIO_VERIFICATION)
        {
            CallID = callID;
            Outcome = outcome;
        }

        /// <summary>
        /// Creates a new instance by parsing an unparsed message payload to get its properties
        /// </summary>
        /// <param name="header"></param>
        /// <param name="unparsedMessage"></param>
        public AudioVerificationMessage(MessageHeader header, string unparsedMessage)
            : base(header, MessageTypes.AUDIO_VERIFICATION)
        {
            // Payload order is call id, outcome; a missing outcome field throws
            // IndexOutOfRangeException.
            string[] split = unparsedMessage.Split(',');
            CallID = UInt32.Parse(split[0]);
            // The outcome name must match an enum member's case exactly.
            Outcome = (AudioVerificationOutcome)Enum.Parse(typeof(AudioVerificationOutcome), split[1]);
        }

        public override string GetString(bool includeHeader)
        {
            // The outcome is written by name so the parsing constructor can read it back with
            // Enum.Parse.
            return String.Format(CultureInfo.CreateSpecificCulture("en-US"),
                "{0},{1},{2}",
                    base.GetString(includeHeader),
                CallID,
                Enum.GetName(typeof(AudioVerificationOutcome), Outcome));
        }

        public override List<object> GetObjectList(bool includeHeader)
        {
            List<object> list = new List<object>();
            // The header values are kept as one nested element.
            list.Add(base.GetObjectList(includeHeader));
            list.Add(CallID);
            list.Add(Outcome);
            return list;
        }

        public override IMessage Clone()
        {
            return new AudioVerificationMessage(Header.Clone(), CallID, Outcome);
        }
    }
}
